/*
 * Checks lasers on GP_Area1_Level1. It covers which cells a shooter's beam covers and where the
 * beam ends, a redirector that fires only while lit, the cat blocking a beam, and a beam killing
 * the cat. It also covers the exit door opening while a beam reaches the receiver, and how levers,
 * FlipColors and up and down tile counts decide which colour blocks are raised. Host.Run advances
 * time in 0.02 s frames so that beams and sprites catch up after a change.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Play;

// Lasers, the receiver and door, levers and colours
public class LaserTests
{
    /// <summary>
    /// A redirector with no beam reports this far cell as its end.
    /// </summary>
    static readonly Vector3Int none = new Vector3Int(1000, 1000, 1000);

    [Fact]
    public void AShooterFiresToTheFirstBlockingTile()
    {
        Load("GP_Area1_Level1");
        LaserShooter shooter = Get<LaserShooter>("LaserShooter");
        // The beam covers the cells up to the first blocking tile; that tile is reported
        // separately as the end and is left out of the list.
        Assert.Equal(new List<Vector3Int> { Cell(1, 3), Cell(2, 3) }, shooter.GetLaserTilesPositions());
        Assert.Equal(Cell(3, 3), shooter.GetLaserEndTilePosition());
        Assert.Equal(2.18f, GameObject.Find("LaserShooter/LaserShot").transform.localScale.y, 3);
        Vector3 particles = GameObject.Find("LaserShooter/LaserParticles").transform.position;
        // Cells are one unit wide with centres on half units, as the cat at (2.5, 3.5) standing in
        // Cell(2, 3) shows, so x = 3.05 lies just inside the end cell.
        Assert.Equal(3.05f, particles.x, 3);
        Assert.Equal(3.5f, particles.y, 3);
        Assert.True(Get<ParticleSystem>("LaserShooter/LaserParticles").isPlaying);
    }

    [Fact]
    public void ARedirectorFiresOnlyWhileLit()
    {
        Load("GP_Area1_Level1");
        LaserRedirector redirector = Get<LaserRedirector>("LaserRedirector");
        Assert.Empty(redirector.GetLaserTilesPositions());
        Assert.Equal(none, redirector.GetLaserEndTilePosition());

        // With blue flipped, the shooter's beam ends at (8, 3), and the now lit redirector fires
        // up through (8, 4) to (8, 5).
        Tiles.FlipColors(new[] { ColorUtilities.BlockColor.Blue });
        Host.Run(0.04f);
        Assert.Equal(Cell(8, 3), Get<LaserShooter>("LaserShooter").GetLaserEndTilePosition());
        Assert.Equal(new List<Vector3Int> { Cell(8, 4) }, redirector.GetLaserTilesPositions());
        Assert.Equal(Cell(8, 5), redirector.GetLaserEndTilePosition());

        // A second blue flip blocks the path again, and the redirector goes back to having no
        // beam.
        Tiles.FlipColors(new[] { ColorUtilities.BlockColor.Blue });
        Host.Run(0.04f);
        Assert.Empty(redirector.GetLaserTilesPositions());
        Assert.Equal(none, redirector.GetLaserEndTilePosition());
    }

    [Fact]
    public void TheCatStopsABeamUntilItsDeathLetsItThrough()
    {
        Load("GP_Area1_Level1");
        GameObject.Find("Player").transform.position = new Vector3(2.5f, 3.5f, 0);
        // A cat standing in a beam cell blocks the beam until lasersPassThrough is set.
        Assert.True(Tiles.DoesTileBlockLasers(Cell(2, 3)));
        Get<PlayerController>("Player").lasersPassThrough = true;
        Assert.False(Tiles.DoesTileBlockLasers(Cell(2, 3)));
    }

    [Fact]
    public void ABeamKillsAndReloads()
    {
        Load("GP_Area1_Level1");
        // The moves leave the cat dead in beam cell (1, 3), with the laser death sound and a
        // back-facing sprite. Three seconds later the level reloads with the cat at (0, 1).
        string output = Do("right", "up", "up");
        Assert.True(Get<PlayerController>("Player").isDead);
        Assert.Equal(Cell(1, 3), PlayerCell);
        Assert.Contains("play Audio_LaserDeath", output);
        Assert.StartsWith("LaserDeathBack", Get<SpriteRenderer>("Player/Sprite").sprite.name);
        Do("wait 3");
        Assert.Equal(Cell(0, 1), PlayerCell);
    }

    [Fact]
    public void TheDoorOpensWhileABeamEndsOnTheReceiver()
    {
        Load("GP_Area1_Level1");
        ExitDoor door = Get<ExitDoor>("ExitDoor");
        Animator animator = Get<Animator>("ExitDoor");
        Assert.True(door.GetLockedState());
        Assert.Equal("Door_Close_Idle", animator.state);

        Tiles.FlipColors(new[] { ColorUtilities.BlockColor.Blue });
        // Three frames let the beam reach the receiver, which unlocks the door and starts it
        // opening; half a second later the door is open.
        Host.Run(0.06f);
        Assert.False(door.GetLockedState());
        Assert.True(animator.GetBool("IsOpening"));
        Do("wait 0.5");
        Assert.True(animator.GetBool("IsOpen"));

        Tiles.FlipColors(new[] { ColorUtilities.BlockColor.Blue });
        // Blocking the beam again locks the door and starts it closing.
        Host.Run(0.06f);
        Assert.True(door.GetLockedState());
        Assert.True(animator.GetBool("IsClosing"));
    }

    [Fact]
    public void LeversFlipTilesBlocksAndLevers()
    {
        Load("GP_Area1_Level1");
        // Four steps right pull the lever: pink at (1, 2) rises, blue at (3, 0) sinks and the blue
        // block stops blocking.
        Assert.Contains("play Audio_Lever", Do("right", "right", "right", "right"));
        TileController tiles = Tiles;
        Assert.Equal("PinkUp", tiles.floorTilemap.GetTile(Cell(1, 2)).name);
        Assert.Equal("BlueDown", tiles.floorTilemap.GetTile(Cell(3, 0)).name);
        Block blue = Get<Block>("BlueBlock");
        Assert.False(blue.isBlocking);
        // The block's sprite and sorting order update only once frames run.
        Host.Run(0.04f);
        Assert.Equal("blueDownBlock", GameObject.Find("BlueBlock/BlockSprite").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(-10000, GameObject.Find("BlueBlock/BlockSprite").GetComponent<SpriteRenderer>().sortingOrder);
        Assert.False(Get<TwoColorLever>("TwoColorLever").isLeft);

        // Pulling the two-colour lever lowers the orange block and changes the prototype lever's
        // sprite; any exception text in the output fails the test.
        string output = Do("right", "down", "right");
        Assert.DoesNotContain("Exception", output);
        Assert.False(Get<Block>("OrangeBlock").isBlocking);
        Assert.Equal("LeverDown", Get<SpriteRenderer>("LeverPrototyping").sprite.name);
    }

    [Fact]
    public void FlipColorsTurnsOnlyTheMatchingLevers()
    {
        Load("GP_Area1_Level1");
        TileController tiles = Tiles;
        TwoColorLever lever = Get<TwoColorLever>("TwoColorLever");
        Block orange = Get<Block>("OrangeBlock");

        tiles.FlipColors(new[] { ColorUtilities.BlockColor.Orange });
        // Flipping orange alone also turns this lever and sinks the pink tile at (1, 2).
        Assert.False(orange.isBlocking);
        Assert.True(lever.isLeft);
        Assert.Equal("PinkDown", tiles.floorTilemap.GetTile(Cell(1, 2)).name);

        tiles.FlipColors(new[] { ColorUtilities.BlockColor.Pink, ColorUtilities.BlockColor.Blue });
        Assert.False(lever.isLeft);
        Assert.Equal("PinkUp", tiles.floorTilemap.GetTile(Cell(1, 2)).name);

        // With orange as both of its colours, one orange flip turns the lever once, not twice, and
        // raises the orange block again.
        lever.colorToFlip1 = ColorUtilities.BlockColor.Orange;
        lever.colorToFlip2 = ColorUtilities.BlockColor.Orange;
        tiles.FlipColors(new[] { ColorUtilities.BlockColor.Orange });
        Assert.True(lever.isLeft);
        Assert.True(orange.isBlocking);
    }

    [Fact]
    public void ColourQueriesAnswerForTheLevel()
    {
        // These colour lookups need no scene; None maps to noneColor, whatever the status.
        Assert.Equal(ColorUtilities.pinkIdicatorOn, ColorUtilities.GetColorFromBlockColorAndStatus(ColorUtilities.BlockColor.Pink, true));
        Assert.Equal(ColorUtilities.blueIdicatorOff, ColorUtilities.GetColorFromBlockColorAndStatus(ColorUtilities.BlockColor.Blue, false));
        Assert.Equal(ColorUtilities.orangeIdicatorOn, ColorUtilities.GetColorFromBlockColorAndStatus(ColorUtilities.BlockColor.Orange, true));
        Assert.Equal(ColorUtilities.noneColor, ColorUtilities.GetColorFromBlockColorAndStatus(ColorUtilities.BlockColor.None, true));

        Load("GP_Area1_Level1");
        TileController tiles = Tiles;
        Assert.True(tiles.isBlockColorActive(ColorUtilities.BlockColor.Blue));
        Assert.False(tiles.isBlockColorActive(ColorUtilities.BlockColor.Pink));
        Assert.True(tiles.isBlockColorActive(ColorUtilities.BlockColor.None));
        Assert.True(tiles.IsWallTile(Cell(0, 2)));
        Assert.False(tiles.IsWallTile(Cell(1, 1)));
        Assert.True(tiles.CheckIfDeathTile(Cell(0, 0)));
        // Besides (0, 0), the beam cell (1, 3) and its end (3, 3) are death tiles, while floor (1,
        // 1) is not.
        Assert.True(tiles.CheckIfDeathTile(Cell(1, 3)));
        Assert.True(tiles.CheckIfDeathTile(Cell(3, 3)));
        Assert.False(tiles.CheckIfDeathTile(Cell(1, 1)));
    }

    [Fact]
    public void AColourIsActiveWhileItsUpsAreAtLeastItsDowns()
    {
        Load("GP_Area1_Level1");
        TileController tiles = Tiles;
        // Blue: the raised tile and the raised block against the downs added here
        tiles.floorTilemap.SetTile(Cell(5, 1), tiles.blueDownTile);
        tiles.floorTilemap.SetTile(Cell(5, 0), tiles.blueDownTile);
        // Two downs against the two ups leave blue active, so a tie counts as active.
        Assert.True(tiles.isBlockColorActive(ColorUtilities.BlockColor.Blue));
        tiles.floorTilemap.SetTile(Cell(3, 1), tiles.blueDownTile);
        Assert.False(tiles.isBlockColorActive(ColorUtilities.BlockColor.Blue));
        Get<Block>("BlueBlock").isBlocking = false;
        tiles.floorTilemap.SetTile(Cell(3, 1), tiles.blueUpTile);
        tiles.floorTilemap.SetTile(Cell(5, 1), tiles.blueUpTile);
        // With the block lowered, raising (3, 1) and (5, 1) makes blue active again.
        Assert.True(tiles.isBlockColorActive(ColorUtilities.BlockColor.Blue));
    }
}
