/*
 * Scene-loading helpers for UI events: load a scene by name, or reload the active scene by its own
 * name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadLevel : MonoBehaviour
{
    public void LoadLevelByName(string levelString)
    {
        SceneManager.LoadScene(levelString);
    }

    public void ReloadCurrentLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
