/*
 * Checks play on a level from start to finish: picking up fish, winning and saving the best count,
 * the win screen and the step to the next level or to the end screen. It also covers tutorials
 * that hold the cat until their last step, the restart, menu and quit buttons, and sprites that
 * change with time and with the cat's place. The tests drive scenes through Play's helpers and
 * read the shared Game.theGame and its save file.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

// Fish, finishing a level, tutorials, buttons and looks
public class LevelTests
{
    /// <summary>
    /// A route through GP_Area1_Level1 that collects its three fish and ends in the win screen, as
    /// the win test asserts.
    /// </summary>
    static readonly string[] winPath = { "right", "right", "right", "right", "down", "right", "up", "up", "down", "right", "wait 1", "up", "down", "right" };

    [Fact]
    public void AFishCountsOnceAndIsGoneAfterTwoSeconds()
    {
        Load("GP_Area1_Level1");
        GameObject fish = GameObject.Find("Fish");
        // These five moves pick up the fish: the count becomes 1, and only the first UI slot gets
        // a sprite.
        Assert.Contains("play Audio_FishPickup", Do("right", "right", "right", "right", "down"));
        Assert.Equal(1, Get<LevelController>("LevelController").GetFishCollected());
        Assert.Equal("Fish", Get<Image>("Fish1").sprite.name);
        Assert.Null(Get<Image>("Fish2").sprite);
        Assert.True(fish.transform.Find("Fish_Particles").GetComponent<ParticleSystem>().isPlaying);

        // Stepping off and back does not count the fish again, and the fish is destroyed two
        // seconds after pickup.
        Do("up", "down");
        Assert.Equal(1, Get<LevelController>("LevelController").GetFishCollected());
        Do("wait 2");
        Assert.False(fish);
    }

    [Fact]
    public void TheOpenDoorEndsTheLevelAndSavesTheBestFish()
    {
        // The save is cleared so that the saved line can only come from this run.
        Game.theGame.ResetSaveData();
        Load("GP_Area1_Level1");
        Do(winPath);
        Assert.Equal("LevelWinScreen", SceneManager.GetActiveScene().name);
        Assert.Contains("GP_Area1_Level1\t3", File.ReadAllLines(SavePath));
        Assert.Equal(3, Game.theGame.FishCollectedInLevel("GP_Area1_Level1"));
    }

    [Fact]
    public void TheWinScreenLightsTheRunsFishAndLoadsTheNextLevel()
    {
        Load("GP_Area1_Level2");
        LevelController level = Get<LevelController>("LevelController");
        level.FishCollected();
        level.FishCollected();
        level.LevelCompleted();
        // Two frames let the win screen load; its icons light the two fish of this run and dim the
        // rest.
        Host.Run(0.04f);
        Assert.Equal(new Color(1, 1, 1, 1), Get<SpriteRenderer>("WinScreen/Fish02").color);
        Assert.Equal(new Color(.25f, .25f, .25f, .25f), Get<SpriteRenderer>("WinScreen/Fish03").color);
        Do("click WinScreen LoadNextLevel");
        Assert.Equal("GP_Area1_Level3", SceneManager.GetActiveScene().name);

        // After the last level the end screen loads, and the win screen has no Next
        Load("GP_Area3_Level3");
        Get<LevelController>("LevelController").LevelCompleted();
        Host.Frame();
        Assert.Equal("EndScreen", SceneManager.GetActiveScene().name);
        Load("LevelWinScreen");
        Assert.Null(GameObject.Find("WinScreen/Button_Next"));
    }

    [Fact]
    public void TutorialsHoldTheCatUntilTheirLastStep()
    {
        Load("GP_Area1_Level0");
        // The exit icon keeps its place under a tutorial that is not at x = 0
        GameObject.Find("Tutorial").transform.position = new Vector3(2, 0, 0);
        // The move made during the first step is ignored, and a tutorial moved to x = 2 carries
        // its exit icon to x = 2.
        Do("right", "click Tutorial ClickNext");
        Assert.Equal(2f, GameObject.Find("Tutorial/TutorialPart2/exit_0").transform.position.x);
        Do("click Tutorial ClickNext");
        // Level0's tutorial has three steps: after the second step the cat still cannot move and
        // the cover remains.
        Assert.Equal(Cell(0, 1), PlayerCell);
        Assert.True(GameObject.Find("Cover"));
        // The third step frees the cat, so the next move reaches (1, 1), and the cover is gone.
        Do("click Tutorial ClickNext", "right");
        Assert.Equal(Cell(1, 1), PlayerCell);
        Assert.Null(GameObject.Find("Cover"));
    }

    [Fact]
    public void LaterTutorialsHaveTwoStepsAndSkipEndsAnyAtOnce()
    {
        foreach (string level in new[] { "GP_Area2_Level0", "GP_Area3_Level0" })
        {
            Load(level);
            // After the first step swipe movement is still off; the second step turns it on and
            // removes the tutorial.
            Do("click Tutorial ClickNext");
            Assert.False(Get<PlayerSwipeMovement>("Player").enabled);
            Do("click Tutorial ClickNext");
            Assert.True(Get<PlayerSwipeMovement>("Player").enabled);
            Assert.Null(GameObject.Find("Tutorial"));
        }
        Load("GP_Area1_Level0");
        // Skipping at the first step frees the cat and removes the cover at once.
        Do("click Tutorial ClickSkip");
        Assert.True(Get<PlayerSwipeMovement>("Player").enabled);
        Assert.Null(GameObject.Find("Cover"));
    }

    [Fact]
    public void ButtonsRestartLoadReturnToTheMenuAndQuit()
    {
        Load("GP_Area1_Level1");
        // Restart puts the moved cat back at its start (0, 1).
        Do("right", "click Restart ReloadCurrentLevel");
        Assert.Equal(Cell(0, 1), PlayerCell);
        Do("click Restart LoadLevelByName GP_Area2_Level1");
        Assert.Equal("GP_Area2_Level1", SceneManager.GetActiveScene().name);
        Do("click Menu MainMenu");
        Assert.Equal("MainMenuScreen", SceneManager.GetActiveScene().name);
        Do("click Quit CloseGameNow");
        // Quit only raises the flag that the host reads.
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void LooksFollowTimeAndPlace()
    {
        Load("GP_Area1_Level1");
        Assert.True(GameObject.Find("Player/BeginningCat"));
        Assert.False(Get<SpriteRenderer>("Player/Sprite").enabled);
        Assert.Equal("Wall1", Get<SpriteRenderer>("Wall").sprite.name);
        Assert.Equal(-25, Get<SpriteRenderer>("Player/Sprite").sortingOrder);
        // These looks change with time, so only ranges are checked.
        Assert.InRange(Get<SpriteRenderer>("ExitDoor/Shine").color.a, 0f, 0.33f);
        Assert.InRange(GameObject.Find("Background").transform.localScale.x, 1.3f, 1.4f);
        Assert.InRange(GameObject.Find("Player/BeginningCat").transform.localScale.x, 0.5f, 1f);

        Do("right", "up");
        // Moving removes the starting cat, shows the walking sprite and changes its sorting order
        // with its place.
        Assert.Null(GameObject.Find("Player/BeginningCat"));
        Assert.True(Get<SpriteRenderer>("Player/Sprite").enabled);
        Assert.Equal(-50, Get<SpriteRenderer>("Player/Sprite").sortingOrder);
    }
}
