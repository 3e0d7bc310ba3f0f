using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Counts fish for the current level and loads the next screen when the door is reached.
/// </summary>
public class LevelController : MonoBehaviour
{
    private int numFishCollected;

    // Each time the player grabs a fish
    public void FishCollected()
    {
        numFishCollected += 1;
    }

    // When the player is victorious it informs the game and loads the next scene
    public void LevelCompleted()
    {
        // Reports the count before choosing the scene, which relies on Game.theGame outliving the
        // scene load.
        Game.theGame.ReportFishCollected(numFishCollected);

        bool lastLevel = Game.theGame.DidCompleteLastLevel();

        print("ID ON INSTANCE CALLED "+Game.theGame.GetInstanceID());

        print("SCENE SWICH");

        // After the last level EndScreen loads; otherwise LevelWinScreen loads.
        if (lastLevel)
        {
            SceneManager.LoadScene("EndScreen");
        }
        else
        {
            SceneManager.LoadScene("LevelWinScreen");
        }
    }
    public int GetFishCollected()
    {
        return numFishCollected;
    }
}
