/*
 * Tests for walking, cracking tiles, falling into holes and conveyor belts, each driven through
 * the Play helpers. A test first loads a scene with Load, then sends text commands with Do, then
 * checks the player's cell, its components, tilemap tiles or the console text that Do captured.
 * Every test shares the globally loaded scene, and Play turns off parallel test runs, so each test
 * must call Load before any Do, Get or Tiles call.
 */
using UnityEngine;
using Xunit;
using static Play;

// Moving, crumbling, falling and the belts
public class MoveTests
{
    [Fact]
    public void KeysSwipesAndThePadMoveTheCat()
    {
        Load("GP_Area1_Level1");
        // One right step from the start cell (0,1) gives (1,1) and turns the sprite to its side
        // view.
        Do("right");
        Assert.Equal(Cell(1, 1), PlayerCell);
        Assert.True(Get<SpriteRenderer>("Player/Sprite").flipX);
        Assert.True(Get<Animator>("Player/Sprite").GetBool("isSide"));

        // A touch pressed at y 500 and released at y 700 counts as a swipe and moves the cat one
        // cell up, from (1,1) to (1,2), with the back view.
        Do("touch 500 500 began", "touch 500 700 ended");
        Assert.Equal(Cell(1, 2), PlayerCell);
        Assert.True(Get<Animator>("Player/Sprite").GetBool("isBack"));

        Load("GP_Area3_Level1");
        // In this scene a single touch that only begins is enough to move the cat to (1,1).
        Do("touch 312 216 began");
        Assert.Equal(Cell(1, 1), PlayerCell);
    }

    [Fact]
    public void ARefusedStepPlaysTheErrorSound()
    {
        Load("GP_Area1_Level1");
        // From the start cell (0,1), "up" is refused: the error sound plays and the cat stays put.
        Assert.Contains("play Audio_Error", Do("up"));
        Assert.Equal(Cell(0, 1), PlayerCell);
    }

    [Fact]
    public void CanStepOnTileRefusesEachBlocker()
    {
        Load("GP_Area1_Level1");
        TileController tiles = Tiles;
        Assert.False(tiles.CanStepOnTile(Cell(0, 2), Vector2.up));     // wall
        Assert.False(tiles.CanStepOnTile(Cell(3, 0), Vector2.down));   // raised blue tile
        Assert.False(tiles.CanStepOnTile(Cell(3, 3), Vector2.up));     // raised block
        Assert.False(tiles.CanStepOnTile(Cell(9, 1), Vector2.right));  // locked door
        Assert.False(tiles.CanStepOnTile(Cell(8, 3), Vector2.right));  // redirector
        Assert.False(tiles.CanStepOnTile(Cell(8, 5), Vector2.up));     // receiver
        Assert.False(tiles.CanStepOnTile(Cell(6, 1), Vector2.left));   // belt against its forbidden side
        Assert.True(tiles.CanStepOnTile(Cell(6, 1), Vector2.right));
        Assert.True(tiles.CanStepOnTile(Cell(1, 2), Vector2.up));      // lowered pink tile
        // A hole counts as steppable, so the move goes ahead and the death is handled later.
        Assert.True(tiles.CanStepOnTile(Cell(0, 0), Vector2.down));    // a hole is a death, not a refusal

        // A new object tagged "Laser" at this world point makes cell (5,1) refuse entry.
        GameObject laser = new GameObject("Laser");
        laser.tag = "Laser";
        laser.transform.position = new Vector3(5.5f, 1.5f, 0);
        Assert.False(tiles.CanStepOnTile(Cell(5, 1), Vector2.right));

        // Flipping Blue and Pink swaps which colour is raised, so every result above reverses.
        tiles.FlipColors(new[] { ColorUtilities.BlockColor.Blue, ColorUtilities.BlockColor.Pink });
        Assert.False(tiles.CanStepOnTile(Cell(1, 2), Vector2.up));     // pink now raised
        Assert.True(tiles.CanStepOnTile(Cell(3, 0), Vector2.down));
        Assert.True(tiles.CanStepOnTile(Cell(3, 3), Vector2.up));
    }

    [Fact]
    public void LeavingACrackedTileCracksItFurther()
    {
        Load("GP_Area1_Level1");
        // Three right steps pass over (2,1); leaving it lowers its crack from three to CrackTwo
        // and moves the camera off x 0.
        string output = Do("right", "right", "right");
        Assert.Equal(Cell(3, 1), PlayerCell);
        Assert.Equal("CrackTwo", Tiles.crackTilemap.GetTile(Cell(2, 1)).name);
        Assert.Contains("play Audio_TileCrack", output);
        Assert.NotEqual(0f, Camera.main.transform.position.x);
    }

    [Fact]
    public void CracksStepDownThreeTwoOneGone()
    {
        Load("GP_Area1_Level1");
        TileController tiles = Tiles;
        // Each call lowers the crack one stage and returns true; the third call removes the tile.
        // Later calls, and calls on the uncracked cell (1,1), return false.
        Assert.True(tiles.DownGradeTile(Cell(2, 1)));
        Assert.Equal("CrackTwo", tiles.crackTilemap.GetTile(Cell(2, 1)).name);
        Assert.True(tiles.DownGradeTile(Cell(2, 1)));
        Assert.Equal("CrackOne", tiles.crackTilemap.GetTile(Cell(2, 1)).name);
        Assert.True(tiles.DownGradeTile(Cell(2, 1)));
        Assert.False(tiles.IsTileAtPosition(Cell(2, 1)));
        Assert.False(tiles.DownGradeTile(Cell(2, 1)));
        Assert.False(tiles.DownGradeTile(Cell(1, 1)));

        // The one-away crack falls as the cat leaves it, and the hole kills
        Load("GP_Area1_Level1");
        // The path (1,1), (1,0), (2,0), back to (1,0) leaves the one-crack tile at (2,0), which
        // then falls.
        Assert.Contains("play Audio_TileFall", Do("right", "down", "right", "left"));
        Assert.False(Tiles.IsTileAtPosition(Cell(2, 0)));
        Do("right");
        Assert.True(Get<PlayerController>("Player").isDead);
    }

    [Fact]
    public void FallingIntoAHoleKillsAndReloads()
    {
        Load("GP_Area1_Level1");
        string output = Do("down");
        PlayerController player = Get<PlayerController>("Player");
        Assert.True(player.isDead);
        Assert.Contains("play Audio_FallDeath", output);
        Assert.StartsWith("FallingDeath", Get<SpriteRenderer>("Player/Sprite").sprite.name);
        Assert.False(Get<PlayerSwipeMovement>("Player").enabled);

        // After 3 seconds the scene reloads. The old PlayerController is destroyed, so it tests
        // false, and a new live player stands at (0,1).
        Do("wait 3");
        Assert.False(player);
        Assert.False(Get<PlayerController>("Player").isDead);
        Assert.Equal(Cell(0, 1), PlayerCell);
    }

    [Fact]
    public void BeltsCarryTheCat()
    {
        Load("GP_Area1_Level1");
        // Six right steps put the cat on the belt at (6,1); within one second it is carried to
        // (8,1) and swiping works again.
        Do("right", "right", "right", "right", "right", "right");
        Assert.Contains("play Audio_Conveyor", Do("wait 1"));
        Assert.Equal(Cell(8, 1), PlayerCell);
        Assert.True(Get<PlayerSwipeMovement>("Player").enabled);
    }

    [Fact]
    public void TurnedBeltsAndShootersWorkThatWay()
    {
        foreach (float angle in new[] { 90f, 180f, 270f })
        {
            // Unlike Load, this runs one frame before the rotation is set, so the later frames run
            // with the turned objects.
            UnityEngine.SceneManagement.SceneManager.LoadScene("GP_Area1_Level1");
            Host.Frame();
            GameObject.Find("ConveyorBelt").transform.eulerAngles = new Vector3(0, 0, angle);
            GameObject.Find("LaserShooter").transform.eulerAngles = new Vector3(0, 0, angle);
            Host.Run(0.04f);

            // Rotating +x gives the push direction, for example (0,1) at 90 degrees. Rounding
            // clears float noise, so at 180 degrees the first laser cell from (0,3) is (-1,3).
            Vector2 way = Quaternion.Euler(0, 0, angle) * new Vector3(1, 0, 0);
            ConveyorBelt belt = Get<ConveyorBelt>("ConveyorBelt");
            Assert.Equal(way, belt.GetPushDirectionVectorOriented());
            Assert.False(Tiles.CanStepOnTile(Cell(6, 1), -1 * way));

            LaserShooter shooter = Get<LaserShooter>("LaserShooter");
            Vector3Int first = Cell(0 + Mathf.RoundToInt(way.x), 3 + Mathf.RoundToInt(way.y));
            Assert.True(shooter.GetLaserTilesPositions().Contains(first) || shooter.GetLaserEndTilePosition() == first);
        }
    }
}
