/*
 * Builds every scene the game can load, in place of scene files and inspector wiring. Boot
 * registers one builder per scene name with Host and asks for the main menu; each builder then
 * creates objects through Make, adds the game's components and fills their public fields with
 * named blank art, tilemaps and audio sources. Level lays the one shared character map into floor
 * and crack tiles and hands each cell letter to Place, which creates the matching object at that
 * cell's centre, then adds the tutorial on level 0 and the d-pad in area 3. levelNames, filled by
 * Boot, is read again by MainMenu to make the level panels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part: builds each scene the scripts load, the way a scene and its inspector
/// would fill it. Art is blank, named placeholders.
/// </summary>
public static class Scenes
{
    // Rows from y = 5 down to y = 0, cells x 0..9
    static readonly string[] map =
    {
        "_ _ _ _ _ _ _ _ R _",
        "_ _ _ _ _ _ _ _ _ _",
        "> . . b . . . . ^ _",
        "# p . . . F . . F _",
        "P . 3 . L . c c . E",
        "_ . 1 B F . o O . _",
    };

    static readonly List<string> levelNames = new List<string>();

    // Creates the kept Game and camera, registers every scene and loads the menu
    public static void Boot()
    {
        GameObject game = new GameObject("Game");
        game.AddComponent<Game>().audioMixer = new AudioMixer { name = "Mixer" };
        GameObject camera = Make("Main Camera", 0, 0, null, "MainCamera");
        camera.AddComponent<Camera>();
        // DontDestroyOnLoad keeps the camera through every scene load that follows.
        Object.DontDestroyOnLoad(camera);

        for (int area = 1; area <= 3; area++)
        {
            for (int level = 0; level <= 3; level++)
            {
                // Copies for the lambda: a for-loop variable is one variable shared by all
                // iterations, so capturing area and level directly would give every builder the
                // final values 4 and 4.
                int a = area;
                int l = level;
                // Twelve names, GP_Area1_Level0 to GP_Area3_Level3, in area then level order; the
                // last entry is the one just added.
                levelNames.Add("GP_Area" + area + "_Level" + level);
                Host.RegisterScene(levelNames[levelNames.Count - 1], () => Level(a, l));
            }
        }
        // A builder runs inside Host's scene load after the previous scene's objects are gone, so
        // it only has to create objects.
        Host.RegisterScene("MainMenuScreen", MainMenu);
        Host.RegisterScene("Cutscene1", () => Make("Skip", 0, 0).AddComponent<LoadLevel>());
        Host.RegisterScene("LevelWinScreen", WinScreen);
        Host.RegisterScene("EndScreen", () => Make("Menu", 0, 0).AddComponent<MainMenuButton>());
        SceneManager.LoadScene("MainMenuScreen");
        // These frames let the requested load take place and the menu's behaviours start before
        // Main reads the first command.
        Host.Run(0.1f);
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are offsets from the parent; with no
    /// parent they are world coordinates.
    /// </summary>
    static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged")
    {
        GameObject obj = new GameObject(name);
        obj.tag = tag;
        obj.transform.parent = parent;
        obj.transform.localPosition = new Vector3(x, y, 0);
        return obj;
    }

    /// <summary>
    /// Each call creates a new instance, so two calls with one name give two distinct objects.
    /// </summary>
    static T Art<T>(string name) where T : Object, new()
    {
        return new T { name = name };
    }

    static SpriteRenderer Renderer(string name, Transform parent)
    {
        return Make(name, 0, 0, parent).AddComponent<SpriteRenderer>();
    }

    static AudioSource Audio(string name)
    {
        return Make(name, 0, 0).AddComponent<AudioSource>();
    }

    /// <summary>
    /// Names are the prefix plus an index from 0: Frames("FallingDeath", 4) gives FallingDeath0 to
    /// FallingDeath3.
    /// </summary>
    static List<Sprite> Frames(string name, int count)
    {
        List<Sprite> frames = new List<Sprite>();
        for (int i = 0; i < count; i++)
        {
            frames.Add(Art<Sprite>(name + i));
        }
        return frames;
    }

    static void MainMenu()
    {
        Panel("Panel_Cutscene1", "Cutscene1");
        // Skips the first name, GP_Area1_Level0, so the menu gets the cutscene panel plus eleven
        // level panels; Boot must have filled levelNames first.
        foreach (string level in levelNames.GetRange(1, levelNames.Count - 1))
        {
            Panel("Panel_" + level, level);
        }
        GameObject settings = Make("Settings", 0, 0);
        settings.AddComponent<SettingsController>();
        // Each slider is a child of Settings with one child named Bounds; neither gets a slider
        // component, only the hierarchy.
        Make("Bounds", 0, 0, Make("MusicSlider", 0, 2, settings.transform).transform);
        Make("Bounds", 0, 0, Make("SFXSlider", 0, -1, settings.transform).transform);
        Make("Quit", 0, 0).AddComponent<QuitGame>();
        Audio("Audio_ButtonPress");
        Audio("Audio_BadButtonPress");
    }

    /// <summary>
    /// A menu panel: an Image and a LevelPanel aimed at sceneToLoad, with three child Images named
    /// Fish01 to Fish03.
    /// </summary>
    static void Panel(string name, string sceneToLoad)
    {
        GameObject panel = Make(name, 0, 0);
        panel.AddComponent<Image>();
        panel.AddComponent<LevelPanel>().sceneToLoad = sceneToLoad;
        for (int i = 1; i <= 3; i++)
        {
            Make("Fish0" + i, 0, 0, panel.transform).AddComponent<Image>();
        }
    }

    static void WinScreen()
    {
        GameObject screen = Make("WinScreen", 0, 0);
        for (int i = 1; i <= 3; i++)
        {
            Renderer("Fish0" + i, screen.transform);
        }
        Make("Button_Menu", 0, 0, screen.transform).AddComponent<MainMenuButton>();
        Make("Button_Next", 0, 0, screen.transform);
        // Added last, once the three Fish renderers and both buttons are children; Button_Next is
        // only an empty child.
        screen.AddComponent<LevelWinScreen>();
    }

    static void Level(int area, int level)
    {
        GameObject grid = Make("Grid", 0, 0);
        grid.AddComponent<Grid>();
        // The TileController gets both tilemaps and every coloured and cracked tile; the map pass
        // writes into the same tilemaps through these fields.
        TileController tiles = Make("TileController", 0, 0).AddComponent<TileController>();
        tiles.floorTilemap = Make("Floor", 0, 0, grid.transform).AddComponent<Tilemap>();
        tiles.crackTilemap = Make("Cracks", 0, 0, grid.transform).AddComponent<Tilemap>();
        tiles.pinkUpTile = Art<Tile>("PinkUp");
        tiles.pinkDownTile = Art<Tile>("PinkDown");
        tiles.blueUpTile = Art<Tile>("BlueUp");
        tiles.blueDownTile = Art<Tile>("BlueDown");
        tiles.orangeUpTile = Art<Tile>("OrangeUp");
        tiles.orangeDownTile = Art<Tile>("OrangeDown");
        tiles.crackOneAway = Art<Tile>("CrackOne");
        tiles.crackTwoAway = Art<Tile>("CrackTwo");
        tiles.crackThreeAway = Art<Tile>("CrackThree");
        tiles.wallTiles = new Tile[] { Art<Tile>("WallTile") };
        // Plain floor for every floor cell that is not p or B; it is not handed to the
        // TileController.
        Tile floor = Art<Tile>("Floor");

        Make("LevelController", 0, 0).AddComponent<LevelController>();
        // These sources are only created and named; walk, lever and fish pickup are the ones
        // handed to scene objects.
        foreach (string name in new[] { "FallDeath", "LaserDeath", "SadMeow", "Conveyor", "TileCrack", "TileFall", "Error" })
        {
            Audio("Audio_" + name);
        }
        AudioSource walk = Audio("Audio_Walk");
        AudioSource lever = Audio("Audio_Lever");
        AudioSource fishPickup = Audio("Audio_FishPickup");
        for (int i = 1; i <= 3; i++)
        {
            Make("Fish" + i, 0, 0).AddComponent<Image>();
        }
        Make("Background", 0, 0).AddComponent<BG_Scale>();
        Make("Restart", 0, 0).AddComponent<LoadLevel>();
        Make("Menu", 0, 0).AddComponent<MainMenuButton>();

        // y runs 0 to 5 over the six rows, x 0 to 9 over the ten letters of a row.
        for (int y = 0; y < map.Length; y++)
        {
            for (int x = 0; x < 10; x++)
            {
                // Rows are stored top first and letters sit two characters apart, so cell (0, 1)
                // reads map[4][0], which is P, and cell (9, 1) reads map[4][18], which is E.
                char cell = map[5 - y][x * 2];
                Vector3Int position = new Vector3Int(x, y, 0);
                // Every letter but _, >, ^ and R gets a floor tile, so walls, blocks, levers and
                // the player's start stand on floor while laser parts and empty cells have none.
                if ("_>^R".IndexOf(cell) < 0)
                {
                    // p gives pinkDownTile and B blueUpTile; neither letter places an object, they
                    // only choose the floor tile.
                    tiles.floorTilemap.SetTile(position, cell == 'p' ? tiles.pinkDownTile : cell == 'B' ? tiles.blueUpTile : floor);
                }
                // Cracks go on their own layer over the floor: 3 gives crackThreeAway at (2, 1)
                // and 1 gives crackOneAway at (2, 0).
                if (cell == '3' || cell == '1')
                {
                    tiles.crackTilemap.SetTile(position, cell == '3' ? tiles.crackThreeAway : tiles.crackOneAway);
                }
                // Objects go at the cell centre: cell (0, 1) puts the player at (0.5, 1.5), which
                // a 1 x 1 grid floors back to cell (0, 1).
                Place(cell, x + 0.5f, y + 0.5f, area, walk, lever, fishPickup);
            }
        }

        // Only level 0 of each area has a tutorial.
        if (level == 0)
        {
            Tutorial(area);
        }
        // Area 3 adds an on-screen d-pad at (-7, -3), and Place gives the player d-pad input in
        // the same area.
        if (area == 3)
        {
            GameObject dpad = Make("Dpad", -7, -3);
            string[] names = { "Up", "Down", "Left", "Right" };
            Vector2[] offsets = { Vector2.up, Vector2.down, Vector2.left, Vector2.right };
            for (int i = 0; i < 4; i++)
            {
                // Each button sits one unit out along its direction, so Left is at (-1, 0) from
                // the Dpad, scaled to 0.9.
                Make(names[i], offsets[i].x, offsets[i].y, dpad.transform).transform.localScale = new Vector3(0.9f, 0.9f, 1);
            }
        }
    }

    // The scene object that a map letter stands for
    static void Place(char cell, float x, float y, int area, AudioSource walk, AudioSource lever, AudioSource fishPickup)
    {
        if (cell == 'P')
        {
            GameObject player = Make("Player", x, y, null, "Player");
            player.AddComponent<Rigidbody2D>();
            // The player is the only object built here with a Rigidbody2D, so Host tests trigger
            // overlaps against it alone. Its half-unit box meets a 1 x 1 box only when the centres
            // are under (0.5 + 1) / 2 = 0.75 apart on both axes, so it touches objects in its own
            // cell and never those one cell away.
            player.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            PlayerSwipeMovement movement = player.AddComponent<PlayerSwipeMovement>();
            movement.speed = 1;
            movement.playerWalkAudio = walk;
            // D-pad input only in area 3, matching the Dpad that Level builds there.
            movement.isDpadInput = area == 3;
            PlayerController controller = player.AddComponent<PlayerController>();
            // Eight frames for each laser death direction, four for the fall.
            controller.laserDeathFrontAnim = Frames("LaserDeathFront", 8);
            controller.laserDeathBackAnim = Frames("LaserDeathBack", 8);
            controller.laserDeathSideAnim = Frames("LaserDeathSide", 8);
            controller.fallingDeathAnim = Frames("FallingDeath", 4);
            SpriteRenderer sprite = Renderer("Sprite", player.transform);
            sprite.gameObject.AddComponent<Animator>();
            sprite.gameObject.AddComponent<DynamicSorting>();
            Renderer("BeginningCat", player.transform).gameObject.AddComponent<PlayerStarHighlight>();
        }
        else if (cell == '#')
        {
            // A wall is an object tagged Wall; the tile pass has still laid floor under it.
            GameObject wall = Make("Wall", x, y, null, "Wall");
            wall.AddComponent<SpriteRenderer>();
            Walls walls = wall.AddComponent<Walls>();
            walls.wallSprite1 = Art<Sprite>("Wall1");
            walls.wallSprite2 = Art<Sprite>("Wall2");
        }
        else if (cell == 'b' || cell == 'O')
        {
            // b makes the blue block at (3, 3) and O the orange one at (7, 0), both tagged Block
            // and blocking.
            GameObject obj = Make(cell == 'b' ? "BlueBlock" : "OrangeBlock", x, y, null, "Block");
            Renderer("BlockSprite", obj.transform);
            Block block = obj.AddComponent<Block>();
            block.blockColor = cell == 'b' ? ColorUtilities.BlockColor.Blue : ColorUtilities.BlockColor.Orange;
            block.isBlocking = true;
            foreach (string color in new[] { "orange", "blue", "pink" })
            {
                foreach (string part in new[] { "UpBlock", "UpToDownTween1", "UpToDownTween2", "DownBlock" })
                {
                    // Fills the twelve sprite fields by name, such as blueUpToDownTween1; every
                    // colour and part pair must be a public field of Block, or GetField gives null
                    // and SetValue throws.
                    typeof(Block).GetField(color + part).SetValue(block, Art<Sprite>(color + part));
                }
            }
        }
        else if (cell == 'L')
        {
            GameObject obj = Make("TwoColorLever", x, y, null, "Lever");
            obj.AddComponent<BoxCollider2D>();
            Renderer("LeverSprite", obj.transform);
            Renderer("BaseSprite", obj.transform);
            TwoColorLever twoColorLever = obj.AddComponent<TwoColorLever>();
            // Set to blue and pink, the colours of the tiles chosen for B and p.
            twoColorLever.colorToFlip1 = ColorUtilities.BlockColor.Blue;
            twoColorLever.colorToFlip2 = ColorUtilities.BlockColor.Pink;
            twoColorLever.leverAudio = lever;
            twoColorLever.leverLeftSprite = Art<Sprite>("LeverLeft");
            twoColorLever.leverRightSprite = Art<Sprite>("LeverRight");
        }
        else if (cell == 'o')
        {
            GameObject obj = Make("LeverPrototyping", x, y);
            obj.AddComponent<BoxCollider2D>();
            obj.AddComponent<SpriteRenderer>();
            LeverPrototyping leverPrototyping = obj.AddComponent<LeverPrototyping>();
            // Both colours are orange, the colour of the block made for O.
            leverPrototyping.colorToFlip1 = ColorUtilities.BlockColor.Orange;
            leverPrototyping.colorToFlip2 = ColorUtilities.BlockColor.Orange;
            leverPrototyping.leverAudio = lever;
            leverPrototyping.leverUpSprite = Art<Sprite>("LeverUp");
            leverPrototyping.leverDownSprite = Art<Sprite>("LeverDown");
        }
        else if (cell == 'c')
        {
            ConveyorBelt belt = Make("ConveyorBelt", x, y, null, "ConveyorBelt").AddComponent<ConveyorBelt>();
            belt.pushDirection = ConveyorBelt.Dir.Right;
            // Belts at (6, 1) and (7, 1), both pushing right with Left as the forbidden entry
            // direction.
            belt.forbiddenEnterFromDirections = new[] { ConveyorBelt.Dir.Left };
        }
        else if (cell == 'F')
        {
            // Fish sit at (4, 0), (5, 2) and (8, 2); the default 1 x 1 box lets the player's
            // trigger pass find them.
            GameObject obj = Make("Fish", x, y);
            obj.AddComponent<SpriteRenderer>();
            obj.AddComponent<BoxCollider2D>();
            Make("Fish_Particles", 0, 0, obj.transform).AddComponent<ParticleSystem>();
            Fish fish = obj.AddComponent<Fish>();
            fish.coinPickupAudio = fishPickup;
            fish.fish = Art<Sprite>("Fish");
        }
        else if (cell == 'E')
        {
            GameObject door = Make("ExitDoor", x, y, null, "ExitDoor");
            door.AddComponent<Animator>();
            door.AddComponent<BoxCollider2D>();
            ExitDoor exitDoor = door.AddComponent<ExitDoor>();
            // Both clips are half a second long and carry only a name and length.
            exitDoor.Opening = new AnimationClip { name = "Opening", length = 0.5f };
            exitDoor.Closing = new AnimationClip { name = "Closing", length = 0.5f };
            Renderer("Shine", door.transform).gameObject.AddComponent<ExitShining>();
        }
        else if (cell == '>' || cell == '^')
        {
            // > makes the shooter at (0, 3) at 0 degrees and ^ the redirector at (8, 3) turned 90
            // degrees; each is tagged with its own name and stands on no floor.
            GameObject obj = Make(cell == '>' ? "LaserShooter" : "LaserRedirector", x, y, null, cell == '>' ? "LaserShooter" : "LaserRedirector");
            obj.transform.eulerAngles = new Vector3(0, 0, cell == '>' ? 0 : 90);
            SpriteRenderer shot = Renderer("LaserShot", obj.transform);
            // The beam child is 0.2 by 0.5 and is handed to the shooter or redirector as
            // laserShot.
            shot.transform.localScale = new Vector3(0.2f, 0.5f, 1);
            Make("LaserParticles", 0, 0, obj.transform).AddComponent<ParticleSystem>();
            if (cell == '>')
            {
                obj.AddComponent<LaserShooter>().laserShot = shot.gameObject;
            }
            else
            {
                obj.AddComponent<LaserRedirector>().laserShot = shot.gameObject;
            }
        }
        else if (cell == 'R')
        {
            // The receiver at (8, 5), in the redirector's column two cells up.
            GameObject obj = Make("LaserReceiver", x, y, null, "LaserReceiver");
            obj.AddComponent<SpriteRenderer>();
            LaserReceiver receiver = obj.AddComponent<LaserReceiver>();
            receiver.recieverNormalSprite = Art<Sprite>("ReceiverNormal");
            receiver.recieverRedSprite = Art<Sprite>("ReceiverRed");
        }
    }

    // The area's tutorial with its parts, icons and cover
    static void Tutorial(int area)
    {
        GameObject tutorial = Make("Tutorial", 0, 0);
        // Area 1 gets three parts and the other areas two, each TutorialPartN child holding one
        // renderer named after its icon.
        string[] icons = area == 1 ? new[] { "SwipeIndicator", "exit_0", "Fish" } : new[] { "LaserDemo1", "LaserDemo2" };
        for (int i = 0; i < icons.Length; i++)
        {
            Renderer(icons[i], Make("TutorialPart" + (i + 1), 0, 0, tutorial.transform).transform);
        }
        // The cover is a root object, not a child of Tutorial, and goes to whichever tutorial
        // component the area gets.
        GameObject cover = Make("Cover", 0, 0);
        if (area == 1)
        {
            tutorial.AddComponent<Tutorial_Area1>().cover = cover;
        }
        else if (area == 2)
        {
            Tutorial_Area2 tutorialArea2 = tutorial.AddComponent<Tutorial_Area2>();
            tutorialArea2.cover = cover;
            tutorialArea2.demo2Part1 = Art<Sprite>("Demo2Part1");
            tutorialArea2.demo2Part2 = Art<Sprite>("Demo2Part2");
        }
        else
        {
            // Area 3 shares the two laser icons with area 2 but gets Tutorial_Area3 and no demo
            // sprites.
            tutorial.AddComponent<Tutorial_Area3>().cover = cover;
        }
    }
}
