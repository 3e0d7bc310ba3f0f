/*
 * Answers tile questions for a grid puzzle: whether a cell can be entered, whether it kills,
 * whether a laser crosses or is stopped there, and whether a colour is in its raised state. It
 * also changes the level by wearing down cracked floor and flipping coloured tiles, blocks and
 * levers. Cells use floorTilemap's grid coordinates, and scene objects such as walls, blocks,
 * doors, conveyor belts and laser parts are matched to cells by converting their world positions
 * with GetTileFromWorldState. Most queries search the scene by tag on every call, so they reflect
 * current positions without any cached state. Tiles are compared by asset name, not by reference.
 */
using System.Collections.Generic;
using UnityEngine.Tilemaps;
using UnityEngine;

public class TileController : MonoBehaviour
{
    /// <summary>
    /// Floor tiles that can never be walked on: the three raised colour tiles and every wall tile.
    /// The list is filled in Start and compared by name in CanStepOnTile.
    /// </summary>
    private List<Tile> forbiddenTiles = new List<Tile>();

    /// <summary>
    /// Holds the floor. A cell with no tile here counts as a death cell in
    /// CheckIfDeathFromEmptyTile.
    /// </summary>
    public Tilemap floorTilemap;

    /// <summary>
    /// Overlay marking cracked floor cells. The tile at a cell shows how many more downgrades
    /// remove that floor.
    /// </summary>
    public Tilemap crackTilemap;

    // 
    // OPENABLE TILES
    //
    public Tile pinkUpTile;
    /// <summary>
    /// Each colour has an up tile, which blocks walking and lasers, and a down tile, which can be
    /// walked on. FlipColors swaps between the two.
    /// </summary>
    public Tile pinkDownTile;
    public Tile blueUpTile;
    public Tile blueDownTile;
    public Tile orangeUpTile;
    public Tile orangeDownTile;


    // 
    // CRACK TILE
    //
    public Tile crackOneAway;
    /// <summary>
    /// Crack stages count down from three to two to one, and then the floor goes. DownGradeTile
    /// moves a cell one stage.
    /// </summary>
    public Tile crackTwoAway;
    public Tile crackThreeAway;

    //
    // WALL TILE
    //
    public Tile[] wallTiles;

    // Start is called before the first frame update

    void Start()
    {
        // CanStepOnTile only refuses these tiles once Start has run.
        forbiddenTiles.Add(pinkUpTile);
        forbiddenTiles.Add(orangeUpTile);
        forbiddenTiles.Add(blueUpTile);

        foreach(Tile wallTile in wallTiles)
        {
            forbiddenTiles.Add(wallTile);
        }
    }

    //
    // GENERAL TILE FUNCTIONS
    //

    public Vector3Int GetTileFromWorldState(Vector2 worldPos)
    {
        // The Vector2 becomes a Vector3 with z = 0, so only x and y decide the cell.
        return floorTilemap.layoutGrid.WorldToCell(worldPos);
    }

    public Vector3 GetWorldFromTileState(Vector3Int tilePos)
    {
        // CellToWorld gives the world position of the cell's origin corner, not its centre.
        return floorTilemap.layoutGrid.CellToWorld(tilePos);
    }

    public string GetTileNameFromTileCoords(Vector3Int tileCoords)
    {
        if(floorTilemap.GetTile(tileCoords) == null)
        {
            return "";
        }
        return floorTilemap.GetTile(tileCoords).name;
    }

    /// <summary>
    /// True for any floor tile, including raised colour tiles and wall tiles.
    /// </summary>
    public bool IsTileAtPosition(Vector3Int tileCoords)
    {
        if (floorTilemap.GetTile(tileCoords) == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Moves a cracked cell one stage toward removal and returns whether anything changed. A
    /// one-away cell loses both its floor and crack tiles, so CheckIfDeathFromEmptyTile then
    /// reports it. A two-away cell becomes one-away, and three-away becomes two-away. Cells without
    /// a crack tile return false and stay as they are.
    /// </summary>
    public bool DownGradeTile(Vector3Int posToDowngrade)
    {
        TileBase posToDowngradeTile = crackTilemap.GetTile(posToDowngrade);
        if (!posToDowngradeTile)
        {
            return false;
        }
        // Each stage check returns at once, so a cell moves at most one stage per call.
        if (posToDowngradeTile.name == crackOneAway.name)
        {
            // Delete tile from cracktilemap and tilemap
            floorTilemap.SetTile(posToDowngrade, null);
            crackTilemap.SetTile(posToDowngrade, null);
            return true;
        }
        if (posToDowngradeTile.name == crackTwoAway.name)
        {
            // Convert TWO_AWAY to ONE_AWAY
            crackTilemap.SetTile(posToDowngrade, crackOneAway);
            return true;
        }
        if (posToDowngradeTile.name == crackThreeAway.name)
        {
            // Convert THREE_AWAY to TWO_AWAY
            crackTilemap.SetTile(posToDowngrade, crackTwoAway);
            return true;
        }
        // Reached when the crack tile's name matches none of the three stages.
        return false;
    }

    
    // returns true if the tile is a tile that a laser will pass through
    public bool CheckIfLaserTile(Vector3Int tilePos)
    {
        // Every laser shooter is asked for its current path and its end cell, and a cell in either
        // counts as a laser cell.
        GameObject[] laserShooters = GameObject.FindGameObjectsWithTag("LaserShooter");
        foreach(GameObject laserShooter in laserShooters)
        {
            LaserShooter shooter = laserShooter.GetComponent<LaserShooter>();
            List<Vector3Int> laserLocations = shooter.GetLaserTilesPositions();
            Vector3Int laserEndLocation = shooter.GetLaserEndTilePosition();
            if (laserEndLocation == tilePos)
            {
                return true;
            }
            if (laserLocations.Contains(tilePos))
            {
                return true;
            }
        }

        // Redirectors are checked the same way, so cells on a redirected beam count as laser cells
        // too.
        GameObject[] laserRedirectors = GameObject.FindGameObjectsWithTag("LaserRedirector");
        foreach (GameObject laserRedirector in laserRedirectors)
        {
            LaserRedirector lr = laserRedirector.GetComponent<LaserRedirector>();
            List<Vector3Int> laserLocations = lr.GetLaserTilesPositions();
            Vector3Int laserEndLocation = lr.GetLaserEndTilePosition();
            if (laserEndLocation == tilePos)
            {
                return true;
            }
            if (laserLocations.Contains(tilePos))
            {
                return true;
            }
        }
        return false;
    }

    // returns true if the tile is the end of a laser
    public bool CheckIfLaserEndTile(Vector3Int tilePos)
    {
        // Same search as CheckIfLaserTile, but only end cells count; cells the beam passes through
        // are ignored.
        GameObject[] laserShooters = GameObject.FindGameObjectsWithTag("LaserShooter");
        foreach (GameObject laserShooter in laserShooters)
        {
            LaserShooter shooter = laserShooter.GetComponent<LaserShooter>();
            Vector3Int laserEndLocation = shooter.GetLaserEndTilePosition();
            if (laserEndLocation == tilePos)
            {
                return true;
            }
        }

        GameObject[] laserRedirectors = GameObject.FindGameObjectsWithTag("LaserRedirector");
        foreach (GameObject laserRedirector in laserRedirectors)
        {
            LaserRedirector lr = laserRedirector.GetComponent<LaserRedirector>();
            Vector3Int laserEndLocation = lr.GetLaserEndTilePosition();
            if (laserEndLocation == tilePos)
            {
                return true;
            }
        }
        return false;
    }

    // returns true if the tile is a laser tile or if the tile is an empty tile
    public bool CheckIfDeathTile(Vector3Int tilePos)
    {
        // The empty-floor check runs first because it needs no scene search. Either cause alone is
        // enough.
        if (CheckIfDeathFromEmptyTile(tilePos))
        {
            return true;
        }
        if (CheckIfDeathFromLaser(tilePos))
        {
            return true;
        }
        return false;
    }

    // returns true if the tile has no actual tiles on it
    public bool CheckIfDeathFromEmptyTile(Vector3Int tilePos)
    {
        // Only the floor tilemap is checked, so a cell never painted or removed by DownGradeTile
        // counts as deadly whatever objects stand there.
        if (!floorTilemap.HasTile(tilePos))
        {
            return true;
        }
        return false;
    }

    public bool CheckIfDeathFromLaser(Vector3Int tilePos)
    {
        GameObject[] laserShooters = GameObject.FindGameObjectsWithTag("LaserShooter");
        foreach (GameObject laserShooter in laserShooters)
        {
            // check if it collides with laserShooter lasers
            LaserShooter shooter = laserShooter.GetComponent<LaserShooter>();
            if (shooter.GetLaserTilesPositions().Contains(tilePos))
            {
                return true;
            }
        }
        // CheckIfLaserTile covers the path and end cells of shooters and redirectors alike, so
        // standing on a laser's end cell is deadly too.
        if (CheckIfLaserTile(tilePos))
        {
            return true;
        }
        return false;
    }

    // returns true if the tile is a wall tile
    public bool IsWallTile(Vector3Int tilePos)
    {
        // Only Wall-tagged objects are checked here, not the wall tiles painted into the floor
        // tilemap.
        GameObject[] walls = GameObject.FindGameObjectsWithTag("Wall");
        foreach (GameObject wallGameObject in walls)
        {
            if (GetTileFromWorldState(wallGameObject.transform.position) == tilePos)
            {
                return true;
            }
        }
        return false;
    }

    //
    // PLAYER CONTROLLER TILE FUNCTIONS
    //

    // returns true if a player can step on a tile
    // Can be used for when the player walks onto a tile or maybe
    // used by the player in order to see if a jump onto a certain
    // tile is possible
    public bool CanStepOnTile(Vector3Int tilePos, Vector2 direction)
    {
        // Raised colour tiles and wall tiles refuse entry by name. An empty cell passes this check
        // and every later one, so moving onto a hole is allowed here and the death checks decide
        // what follows.
        for (int i = 0; i < forbiddenTiles.Count; i++)
        {
            if (floorTilemap.GetTile(tilePos) && floorTilemap.GetTile(tilePos).name == forbiddenTiles[i].name)
                return false;
        }

        // conveyor belt tiles
        GameObject[] conveyorBelts = GameObject.FindGameObjectsWithTag("ConveyorBelt");
        // A conveyor belt on the cell refuses entry only when the move direction equals one of the
        // vectors from GetForbiddenEnterFromVectorsOriented; other directions may enter.
        foreach (GameObject conveyorBelt in conveyorBelts)
        {
            Vector3Int conveyorBeltPosition = GetTileFromWorldState(conveyorBelt.transform.position);
            if (conveyorBeltPosition != tilePos)
            {
                continue;
            }
            Vector2[] forbiddenVectors = conveyorBelt.GetComponent<ConveyorBelt>().GetForbiddenEnterFromVectorsOriented();
            foreach (Vector2 forbiddenVector in forbiddenVectors)
            {
                if (forbiddenVector == direction)
                {
                    return false;
                }
            }
        }

        GameObject[] exitDoors = GameObject.FindGameObjectsWithTag("ExitDoor");
        foreach (GameObject exitDoorGameObject in exitDoors)
        {
            Vector3Int exitDoorPosition = GetTileFromWorldState(exitDoorGameObject.transform.position);
            ExitDoor exitDoor = exitDoorGameObject.GetComponent<ExitDoor>();
            if (exitDoorPosition != tilePos)
            {
                continue;
            }
            // An exit door blocks only while locked; an unlocked door cell can be walked onto.
            if (exitDoor.GetLockedState())
            {
                return false;
            }
        }

        // Laser redirectors, laser receivers and Laser-tagged objects always occupy their cell.
        GameObject[] laserRedirectors = GameObject.FindGameObjectsWithTag("LaserRedirector");
        foreach (GameObject laserRedirector in laserRedirectors)
        {
            Vector3Int rdPosition = GetTileFromWorldState(laserRedirector.transform.position);
            if (rdPosition == tilePos)
            {
                return false;
            }
        }

        GameObject[] lrs = GameObject.FindGameObjectsWithTag("LaserReceiver");
        foreach (GameObject lr in lrs)
        {
            Vector3Int lrPosition = GetTileFromWorldState(lr.transform.position);
            if (lrPosition == tilePos)
            {
                return false;
            }
        }

        GameObject[] lasers = GameObject.FindGameObjectsWithTag("Laser");
        foreach (GameObject laser in lasers)
        {
            Vector3Int laserPosition = GetTileFromWorldState(laser.transform.position);
            if (laserPosition == tilePos)
            {
                return false;
            }
        }

        GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
        foreach (GameObject blockGameObject in blocks)
        {
            Block block = blockGameObject.GetComponent<Block>();
            Vector3Int blockPosition = GetTileFromWorldState(block.transform.position);
            // Blocks stop movement only while isBlocking is set, which FlipColors toggles by
            // colour.
            if (blockPosition == tilePos && block.isBlocking)
            {
                return false;
            }
        }

        GameObject[] walls = GameObject.FindGameObjectsWithTag("Wall");
        foreach (GameObject wallGameObject in walls)
        {
            Vector3Int wallPosition = GetTileFromWorldState(wallGameObject.transform.position);
            if (wallPosition == tilePos)
                return false;
        }

        // Reached only when no check refused the cell.
        return true;
    }
    // returns true this tile will block lasers
    public bool DoesTileBlockLasers(Vector3Int tilePos)
    {
        // The floor tile stops the beam if it is a wall tile or one of the raised colour tiles;
        // down tiles let it through.
        string tileName = GetTileNameFromTileCoords(tilePos);

        foreach(Tile wallTile in wallTiles)
        {
            if(wallTile.name == tileName)
            {
                return true;
            }
        }

        if (orangeUpTile.name == tileName)
        {
            return true;
        }

        if (blueUpTile.name == tileName)
        {
            return true;
        }

        if (pinkUpTile.name == tileName)
        {
            return true;
        }

        // Scene objects follow: blocking blocks, redirectors, receivers and walls each stop the
        // beam on their own cell.
        GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
        foreach (GameObject blockGameObject in blocks)
        {
            Block block = blockGameObject.GetComponent<Block>();
            Vector3Int blockPosition = GetTileFromWorldState(block.transform.position);
            if (blockPosition == tilePos && block.isBlocking)
            {
                return true;
            }
        }

        GameObject[] laserRedirectors = GameObject.FindGameObjectsWithTag("LaserRedirector");
        foreach (GameObject laserRedirector in laserRedirectors)
        {
            LaserRedirector lr = laserRedirector.GetComponent<LaserRedirector>();
            Vector3Int lrPosition = GetTileFromWorldState(lr.transform.position);
            if (tilePos == lrPosition)
            {
                return true;
            }
        }

        GameObject[] lrs = GameObject.FindGameObjectsWithTag("LaserReceiver");
        foreach (GameObject lrGameObject in lrs)
        {
            LaserReceiver lr = lrGameObject.GetComponent<LaserReceiver>();
            Vector3Int lrPosition = GetTileFromWorldState(lr.transform.position);
            if (tilePos == lrPosition)
            {
                return true;
            }
        }

        GameObject[] walls = GameObject.FindGameObjectsWithTag("Wall");
        foreach (GameObject wallGameObject in walls)
        {
            Vector3Int wallPosition = GetTileFromWorldState(wallGameObject.transform.position);
            if (wallPosition == tilePos)
                return true;
        }

        // The player stops the beam too, unless PlayerController.lasersPassThrough is set. Only
        // the first Player-tagged object found is checked.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Vector3Int playerPosition = GetTileFromWorldState(player.transform.position);
        if (playerPosition == tilePos && !player.GetComponent<PlayerController>().lasersPassThrough)
        {
            return true;
        }
        return false;
    }

    // returns is there is a wall or block at the given tile
    public bool isTileWallOrBlock(Vector3Int tilePos)
    {
        // Unlike CanStepOnTile and DoesTileBlockLasers, this counts a block whether or not
        // isBlocking is set.
        GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
        foreach (GameObject blockGameObject in blocks)
        {
            Vector3Int blockPosition = GetTileFromWorldState(blockGameObject.transform.position);
            if (blockPosition == tilePos)
            {
                return true;
            }
        }

        GameObject[] walls = GameObject.FindGameObjectsWithTag("Wall");
        foreach (GameObject wallGameObject in walls)
        {
            Vector3Int wallPosition = GetTileFromWorldState(wallGameObject.transform.position);
            if (wallPosition == tilePos)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Decides by majority whether a colour is in its active (up) state. It counts that colour's up
    /// tiles and blocking blocks against its down tiles and non-blocking blocks. Ties count as
    /// active, so a colour with no tiles or blocks is active, and BlockColor.None always is.
    /// Example: 2 blue up tiles, 3 blue down tiles and 1 blocking blue block give 3 against 3, so
    /// blue is active.
    /// </summary>
    public bool isBlockColorActive(ColorUtilities.BlockColor blockColor)
    {
        if (blockColor == ColorUtilities.BlockColor.None)
        {
            return true;
        }

        //activeTileCount = tile/block that stops movement and can't be walked over (the 'up' type )
        //inactiveTileCount = tile/block that activate triggers and can be walked over (the 'down' type )
        int activeTileCount = 0;
        int inactiveTileCount = 0;
        // The cellBounds maximums are exclusive, and only layer z = 0 is scanned.
        for (int x = floorTilemap.cellBounds.xMin; x < floorTilemap.cellBounds.xMax; x++)
        {
            for (int y = floorTilemap.cellBounds.yMin; y < floorTilemap.cellBounds.yMax; y++)
            {
                TileBase currentTile = floorTilemap.GetTile(new Vector3Int(x, y, 0));

                if (currentTile != null)
                {
                    if (currentTile.name == blueDownTile.name && blockColor == ColorUtilities.BlockColor.Blue)
                    {
                        inactiveTileCount += 1;
                    }
                    if (currentTile.name == blueUpTile.name && blockColor == ColorUtilities.BlockColor.Blue)
                    {
                        activeTileCount += 1;
                    }
                    if (currentTile.name == pinkDownTile.name && blockColor == ColorUtilities.BlockColor.Pink)
                    {
                        inactiveTileCount += 1;
                    }
                    if (currentTile.name == pinkUpTile.name && blockColor == ColorUtilities.BlockColor.Pink)
                    {
                        activeTileCount += 1;
                    }
                    if (currentTile.name == orangeDownTile.name && blockColor == ColorUtilities.BlockColor.Orange)
                    {
                        inactiveTileCount += 1;
                    }
                    if (currentTile.name == orangeUpTile.name && blockColor == ColorUtilities.BlockColor.Orange)
                    {
                        activeTileCount += 1;
                    }
                }
            }
        }
        // Blocks of the colour add to the same counts, with isBlocking standing in for up or down.
        GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
        foreach (GameObject blockGameObject in blocks)
        {
            Block block = blockGameObject.GetComponent<Block>();
            if (block.blockColor == blockColor)
            {
                if (block.isBlocking)
                {
                    activeTileCount += 1;
                }
                else
                {
                    inactiveTileCount += 1;
                }
            }
        }

        return activeTileCount >= inactiveTileCount;
    }

    // Update is called once per frame
    void Update()
    {

    }



    /// <summary>
    /// Switches every listed colour between its up and down state. Floor tiles are swapped for
    /// their counterpart, blocks of those colours toggle isBlocking, and levers whose colour pair
    /// matches the list toggle isLeft. Lever matching reads the first and last entries, so the list
    /// needs at least one colour.
    /// </summary>
    public void FlipColors(ColorUtilities.BlockColor[] colorsToFlip)
    {
        // for every tile in the floor tilemap
        for (int x = floorTilemap.cellBounds.xMin; x < floorTilemap.cellBounds.xMax; x++)
        {
            for (int y = floorTilemap.cellBounds.yMin; y < floorTilemap.cellBounds.yMax; y++) 
            {
                // The tile is read once, before the colour loop. The down-to-up and up-to-down
                // checks below both test this original tile, so a cell swapped in this pass is not
                // swapped back.
                TileBase currentTile = floorTilemap.GetTile(new Vector3Int(x, y, 0));

                // checks that the tile is not empty
                if (currentTile != null)
                {
                    // for every color that we are flipping
                    for (int colorToFlipIndex = 0; colorToFlipIndex < colorsToFlip.Length; colorToFlipIndex++)
                    {
                        // if we are flipping the blue color and the "down" tile is that blue tile, swap the current tile for the "up" tile
                        if (currentTile.name == blueDownTile.name && colorsToFlip[colorToFlipIndex] == ColorUtilities.BlockColor.Blue)
                        {
                            floorTilemap.SetTile(new Vector3Int(x, y, 0), blueUpTile);
                        }
                        if (currentTile.name == blueUpTile.name && colorsToFlip[colorToFlipIndex] == ColorUtilities.BlockColor.Blue)
                        {
                            floorTilemap.SetTile(new Vector3Int(x, y, 0), blueDownTile);
                        }
                        if (currentTile.name == pinkDownTile.name && colorsToFlip[colorToFlipIndex] == ColorUtilities.BlockColor.Pink)
                        {
                            floorTilemap.SetTile(new Vector3Int(x, y, 0), pinkUpTile);
                        }
                        if (currentTile.name == pinkUpTile.name && colorsToFlip[colorToFlipIndex] == ColorUtilities.BlockColor.Pink)
                        {
                            floorTilemap.SetTile(new Vector3Int(x, y, 0), pinkDownTile);
                        }
                        if (currentTile.name == orangeDownTile.name && colorsToFlip[colorToFlipIndex] == ColorUtilities.BlockColor.Orange)
                        {
                            floorTilemap.SetTile(new Vector3Int(x, y, 0), orangeUpTile);
                        }
                        if (currentTile.name == orangeUpTile.name && colorsToFlip[colorToFlipIndex] == ColorUtilities.BlockColor.Orange)
                        {
                            floorTilemap.SetTile(new Vector3Int(x, y, 0), orangeDownTile);
                        }
                    }
                }
            }
        }

        // for every "block" object in the game
        GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
        foreach (GameObject blockGameObject in blocks)
        {
            Block block = blockGameObject.GetComponent<Block>();
            for (int colorToFlipIndex = 0; colorToFlipIndex < colorsToFlip.Length; colorToFlipIndex++)
            {
                // Each match toggles isBlocking, which CanStepOnTile, DoesTileBlockLasers and
                // isBlockColorActive all read.
                if (block.blockColor == colorsToFlip[colorToFlipIndex])
                {
                    // if it it a color to flip, then flip the color
                    block.isBlocking = !block.isBlocking;
                }
            }
        }
        // for every lever
        GameObject[] levers = GameObject.FindGameObjectsWithTag("Lever");
        foreach (GameObject currentLeverGameObject in levers)
        {
            // The pair is the first and the last entry, in either order, so a one-colour flip
            // matches a lever whose two colours are both that colour.
            TwoColorLever currentLever = currentLeverGameObject.GetComponent<TwoColorLever>();
            // if it matches one of the two colors that we are flipping, flip the lever
            if ((currentLever.colorToFlip1 == colorsToFlip[0] && currentLever.colorToFlip2 == colorsToFlip[colorsToFlip.Length - 1])
                || (currentLever.colorToFlip1 == colorsToFlip[colorsToFlip.Length - 1] && currentLever.colorToFlip2 == colorsToFlip[0]))
            {
                // Only the lever's isLeft flag changes; its colours stay fixed. With a list of
                // three or more colours, only the first and last are compared against the lever's
                // pair.
                currentLever.isLeft = !currentLever.isLeft;
            }
        }
    }
}
