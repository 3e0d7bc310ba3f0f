/*
 * Sets up the end-of-level screen. It lights fish sprites from the count that the shared Game
 * object kept for the level just played. It hides the Next button when Game reports no following
 * level, and in that case LoadNextLevel does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelWinScreen : MonoBehaviour
{
    GameObject fish01;
    GameObject fish02;
    GameObject fish03;
    GameObject buttonMenu;
    GameObject buttonNextLevel;
    string nextSceneName = "";
    
    void Start()
    {
        fish01 = transform.Find("Fish01").gameObject;
        fish02 = transform.Find("Fish02").gameObject;
        fish03 = transform.Find("Fish03").gameObject;
        buttonMenu = transform.Find("Button_Menu").gameObject;
        buttonNextLevel = transform.Find("Button_Next").gameObject;

        Game.theGame.PrintGameState();
        // The count is the one recorded for the last level played, not a per-level lookup. For
        // example, 3 lights all three sprites and 1 lights only the first.
        int fishCollected = Game.theGame.lastNumberOfFish;
        Color activeShow = new Color(1f,1f,1f,1f);
        Color backShow = new Color(.25f,.25f,.25f,.25f);


        fish01.GetComponent<SpriteRenderer>().color = fishCollected>=1 ? activeShow : backShow;
        fish02.GetComponent<SpriteRenderer>().color = fishCollected>=2 ? activeShow : backShow;
        fish03.GetComponent<SpriteRenderer>().color = fishCollected==3 ? activeShow : backShow;

        nextSceneName = Game.theGame.GetNextLevelName();
        if (nextSceneName == "") {
            buttonNextLevel.SetActive(false);
        }
    }

    
    void Update()
    {
        
    }

    public void LoadNextLevel() 
    {
        if (nextSceneName != "") {
            SceneManager.LoadScene(nextSceneName);
        }
    }
}
