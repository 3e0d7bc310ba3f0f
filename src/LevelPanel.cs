/*
 * Sets up one level-select panel. On Start it reads progress from the shared Game object, lights
 * up to three fish icons, and tints the panel when the level is locked. LoadLevel and
 * PlayClickSound then branch on the unlock flag cached at Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelPanel : MonoBehaviour
{
    GameObject fish01;
    GameObject fish02;
    GameObject fish03;
    public string sceneToLoad;
    public bool isLevelUnlocked;

    void Start()
    {
        fish01 = transform.Find("Fish01").gameObject;
        fish02 = transform.Find("Fish02").gameObject;
        fish03 = transform.Find("Fish03").gameObject;
        Game.theGame.PrintGameState();
        // The Cutscene1 panel shows the fish count and unlock state of GP_Area1_Level0, but
        // LoadLevel still opens Cutscene1 itself.
        string sceneToLoadViaGame = sceneToLoad;
        if (sceneToLoad == "Cutscene1") {
            sceneToLoadViaGame = "GP_Area1_Level0";
        }
        int fishCollected = Game.theGame.FishCollectedInLevel(sceneToLoadViaGame);
        Color activeShow = new Color(1f,1f,1f,1f);
        Color backShow = new Color(.25f,.25f,.25f,.25f);

        // Icons fill in order: a count of 0 dims all three and 2 lights the first two. The third
        // icon lights only when the count equals exactly 3.
        fish01.GetComponent<Image>().color = fishCollected>=1 ? activeShow : backShow;
        fish02.GetComponent<Image>().color = fishCollected>=2 ? activeShow : backShow;
        fish03.GetComponent<Image>().color = fishCollected==3 ? activeShow : backShow;

        isLevelUnlocked = Game.theGame.isLevelUnlocked(sceneToLoadViaGame);
        if (!isLevelUnlocked) {
            GetComponent<Image>().color = new Color32(0xAB, 0xAB, 0xCD, 0xFF);
        }
    }

    public void LoadLevel()
    {
        if (isLevelUnlocked) {
            SceneManager.LoadScene(sceneToLoad);
        }
    }

    public void PlayClickSound()
    {
        AudioSource buttonpress;
        if (isLevelUnlocked) {
            buttonpress = GameObject.Find("Audio_ButtonPress").GetComponent<AudioSource>();
        } else {
            buttonpress = GameObject.Find("Audio_BadButtonPress").GetComponent<AudioSource>();
        }
        buttonpress.Play();
    }
}
