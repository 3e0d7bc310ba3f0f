/*
 * Checks the game object that outlives scene loads: reading and rewriting the tab-separated save
 * of fish per level, unlocking levels in order, the main menu's level panels and their clicks, and
 * the settings sliders whose handle x maps to a mixer volume. The tests share Game.theGame and the
 * save file, so each one first sets up the save data, volumes or screen shake that it relies on.
 * Scene loads land only at the end of a frame, which is why the tests call Host.Frame and
 * Host.Run.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

// Game, its save file, the menu's panels and settings
public class GameTests
{
    static readonly Color lit = new Color(1, 1, 1, 1);
    static readonly Color dim = new Color(.25f, .25f, .25f, .25f);

    static float HandleX(string handle)
    {
        return GameObject.Find("Settings/" + handle).transform.position.x;
    }

    // A touch at a world point, with the camera at rest on the origin
    static string Touch(float x, float y, string phase)
    {
        // The screen is 1920 by 1080 and the camera shows 10 units of height, so one unit is 108
        // pixels from the centre pixel (960, 540); x = 5, y = 2 gives pixel (1500, 756). The
        // invariant culture keeps a dot as the decimal separator.
        return string.Format(CultureInfo.InvariantCulture, "touch {0} {1} {2}", 960 + x * 108, 540 + y * 108, phase);
    }

    static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    [Fact]
    public void GameIsKeptLoadsItsSaveAndDrivesMixerAndCamera()
    {
        // Start is sent by hand so that the kept game reads the save that was just written.
        Game game = Game.theGame;
        File.WriteAllText(SavePath, "GP_Area2_Level0\t1\n");
        Message(game, "Start");
        Assert.Equal(1, game.FishCollectedInLevel("GP_Area2_Level0"));

        Load("GP_Area1_Level1");
        GameObject second = new GameObject("Game");
        second.AddComponent<Game>();
        game.SetMusicVolume(-7);
        game.SetScreenShakeTrauma(1);
        // In this frame the second Game is destroyed and the kept one still answers as theGame;
        // full trauma moves the camera off y = 0.
        Host.Frame();
        Assert.True(game);
        Assert.False(second);
        Assert.Same(game, Game.theGame);
        Assert.True(game.audioMixer.GetFloat("MusicVolume", out float music));
        Assert.Equal(-7, music);
        Assert.NotEqual(0f, Camera.main.transform.position.y);
        // Trauma goes back to 0 so that later tests see a still camera.
        game.SetScreenShakeTrauma(0);
    }

    [Fact]
    public void TheSaveFileSkipsBadLinesKeepsTheBestAndUnlocksInOrder()
    {
        Game game = Game.theGame;
        // The later Level0 line (1) is the one read, and the lines with no tab, a count that is
        // not a number, or an extra field are skipped. Level1 is unlocked by Level0, but Level2
        // stays locked.
        File.WriteAllLines(SavePath, new[] { "GP_Area1_Level0\t2", "no tab", "GP_Area1_Level1\tmany", "GP_Area1_Level2\t1\t1", "GP_Area1_Level0\t1" });
        Message(game, "Start");
        Assert.Equal(1, game.FishCollectedInLevel("GP_Area1_Level0"));
        Assert.True(game.isLevelUnlocked("GP_Area1_Level1"));
        Assert.False(game.isLevelUnlocked("GP_Area1_Level2"));
        Assert.False(game.isLevelUnlocked("GP_Area1_Level3"));

        Load("GP_Area1_Level0");
        game.ReportFishCollected(3);
        // A lower result reported later does not lower the stored best of 3.
        game.ReportFishCollected(0);
        Assert.Equal(3, game.FishCollectedInLevel("GP_Area1_Level0"));
        Assert.Equal("GP_Area1_Level1", game.GetNextLevelName());
        Load("GP_Area1_Level1");
        // Beating a level with no fish still unlocks the next one.
        game.ReportFishCollected(0);
        Assert.True(game.isLevelUnlocked("GP_Area1_Level2"));
        // The file is rewritten from the kept entries only, so the bad lines are dropped.
        Assert.Equal(new[] { "GP_Area1_Level0\t3", "GP_Area1_Level1\t0" }, File.ReadAllLines(SavePath));

        game.lastBeatenLevel = "GP_Area3_Level3";
        Assert.True(game.DidCompleteLastLevel());
        Assert.Equal("", game.GetNextLevelName());
    }

    [Fact]
    public void PanelsShowTheBestFishAndLoadOnlyWhenUnlocked()
    {
        Game.theGame.ResetSaveData();
        Load("GP_Area1_Level0");
        Game.theGame.ReportFishCollected(2);
        Load("MainMenuScreen");
        Assert.Equal(lit, Get<Image>("Panel_Cutscene1/Fish02").color);
        Assert.Equal(dim, Get<Image>("Panel_Cutscene1/Fish03").color);
        Assert.Equal(lit, Get<Image>("Panel_GP_Area1_Level1").color);
        Assert.Equal(new Color32(0xAB, 0xAB, 0xCD, 0xFF), Get<Image>("Panel_GP_Area1_Level2").color);

        // A locked panel plays the bad-press sound and loads nothing.
        Assert.Contains("play Audio_BadButtonPress", Do("click Panel_GP_Area1_Level2 PlayClickSound", "click Panel_GP_Area1_Level2 LoadLevel"));
        Assert.Equal("MainMenuScreen", Scene);
        Assert.Contains("play Audio_ButtonPress", Do("click Panel_Cutscene1 PlayClickSound", "click Panel_Cutscene1 LoadLevel"));
        Assert.Equal("Cutscene1", Scene);
        Do("click Skip LoadLevelByName GP_Area1_Level0");
        Assert.Equal("GP_Area1_Level0", Scene);
    }

    [Fact]
    public void DraggingAHandleSetsTheVolumeAndResetClearsProgress()
    {
        Game.theGame.SetScreenShakeTrauma(0);
        Load("GP_Area1_Level0");
        Game.theGame.ReportFishCollected(1);
        Load("MainMenuScreen");
        // The press starts at the music handle's own x, on the row at y = 2, and drags the handle
        // to x = 5.
        Do(Touch(HandleX("MusicSlider"), 2, "began"), Touch(5, 2, "moved"), Touch(5, 2, "ended"));
        Assert.Equal(5f, HandleX("MusicSlider"), 3);
        Assert.Equal(-3.17f, Game.theGame.GetMusicVolume(), 2);
        Game.theGame.audioMixer.GetFloat("MusicVolume", out float music);
        Assert.Equal(Game.theGame.GetMusicVolume(), music);

        Do("click Settings ResetGameData");
        Assert.Empty(File.ReadAllLines(SavePath));
        Assert.False(Game.theGame.isLevelUnlocked("GP_Area1_Level1"));
    }

    [Fact]
    public void HandlesMapTheVolumeRangeBothWaysAndStayInIt()
    {
        // Set once the old scene's handles are gone, before the new ones start
        SceneManager.LoadScene("MainMenuScreen");
        Host.Frame();
        Game.theGame.SetScreenShakeTrauma(0);
        Game.theGame.SetMusicVolume(Game.minDB);
        Game.theGame.SetSfxVolume(Game.maxDB);
        // Two 0.02 s frames let the handles follow the volumes; the ends of the range put them at
        // x = -3.25 and x = 5.8.
        Host.Run(0.04f);
        Assert.Equal(-3.25f, HandleX("MusicSlider"), 3);
        Assert.Equal(5.8f, HandleX("SFXSlider"), 3);

        string output = Do(Touch(5.8f, -1, "began"), Touch(-8, -1, "moved"), Touch(-8, -1, "ended"));
        // Dragging the SFX handle past the left end clamps it at -3.25 and minDB and leaves the
        // music volume alone.
        Assert.Equal(-3.25f, HandleX("SFXSlider"), 3);
        Assert.Equal(Game.minDB, Game.theGame.GetSfxVolume(), 3);
        Assert.Equal(Game.minDB, Game.theGame.GetMusicVolume(), 3);
        Assert.Contains("play Audio_ButtonPress", output);
    }
}
