/*
 * Keeps one object alive across scene loads that holds the two volume levels, the camera shake
 * state and the best fish count recorded for each level. It also writes those fish records to a
 * tab-separated save file. Awake makes the first instance persistent and reachable through
 * theGame, and later copies destroy themselves; Start then loads the save file. Each frame, Update
 * pushes both volumes into the mixer and moves the main camera by a random shake offset. Callers
 * report a finished level through ReportFishCollected, and the unlock and next-level queries
 * follow the order of levelNames.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
public class Game : MonoBehaviour
{
    public UnityEngine.Audio.AudioMixer audioMixer;

    /// <summary>
    /// Volumes are in decibels. The settings sliders map minDB..maxDB onto their track, so -16
    /// places a slider about 59% of the way along. The setters do not clamp.
    /// </summary>
    private float sfxDB = -16f;
    private float musicDB = -16f;
    public const float minDB = -40f;
    public const float maxDB = 0.4f;

    
    /// <summary>
    /// AddScreenShakeTrauma raises this and it falls by 0.2 per second. It is clamped to 0..1 each
    /// frame, so a full trauma of 1 fades out over 5 seconds.
    /// </summary>
    private float screenShakeTrauma = 0;
    private const float SCREENSHAKE_DEPLETION_PER_SEC = 0.2f;
    private const float SCREENSHAKE_MAX = 5f;
    private Vector3 cameraRestingPosition = new Vector3(0, 0, -10);

    /// <summary>
    /// Levels in play order. Next-level and unlock checks step through this list by index, and the
    /// last entry is the one DidCompleteLastLevel tests for.
    /// </summary>
    private List<string> levelNames = new List<string> { "GP_Area1_Level0", "GP_Area1_Level1", "GP_Area1_Level2", "GP_Area1_Level3",
                                                        "GP_Area2_Level0", "GP_Area2_Level1", "GP_Area2_Level2", "GP_Area2_Level3",
                                                        "GP_Area3_Level0", "GP_Area3_Level1", "GP_Area3_Level2", "GP_Area3_Level3" };
    //Persistent data between scenes
    Dictionary<string, int> levelFish = new Dictionary<string, int>(); // Level Name -> Number of Fish Collected
    /// <summary>
    /// Hold the scene name and this run's count from the latest ReportFishCollected call.
    /// lastNumberOfFish is not the best count kept in levelFish.
    /// </summary>
    [HideInInspector] public string lastBeatenLevel = "";
    [HideInInspector] public int lastNumberOfFish;

    [HideInInspector] public static Game theGame;

    /// <summary>
    /// This is static, so it outlives destroyed copies. It is never reset, so only the first Game
    /// instance ever becomes theGame.
    /// </summary>
    static bool created = false;

    private void Start()
    {
        LoadGame();
    }

    private void Update()
    {
        UpdateAudioMixer();
        UpdateCamera();
    }
    
    // Called each frame
    public void UpdateCamera()
    {
        Camera gameCam = Camera.main;

        // Set to default position
        gameCam.transform.position = cameraRestingPosition;

        // SCREENSHAKE
        float shake = screenShakeTrauma * screenShakeTrauma * SCREENSHAKE_MAX;
        // Shake grows with the square of trauma: trauma 0.5 gives 0.25 × 5 = 1.25 units each way,
        // and trauma 1 gives 5 units. The offset uses the trauma from before this frame's
        // depletion and clamp.
        float offsetX = Random.Range(-shake, shake);
        float offsetY = Random.Range(-shake, shake);

        // trauma depletion
        screenShakeTrauma -= SCREENSHAKE_DEPLETION_PER_SEC * Time.deltaTime;
        screenShakeTrauma = Mathf.Clamp(screenShakeTrauma, 0, 1);

        // Only z is kept from the resting position, so the camera jitters around x = 0, y = 0.
        gameCam.transform.position = new Vector3(offsetX, offsetY, gameCam.transform.position.z);
    }

    // Sound
    public void SetSfxVolume(float db)
    {
        sfxDB = db;
    }

    public float GetSfxVolume()
    {
        return sfxDB;
    }

    public void SetMusicVolume(float db)
    {
        musicDB = db;
    }

    public float GetMusicVolume()
    {
        return musicDB;
    }

    public void UpdateAudioMixer()
    {
        // These are written every frame, so the mixer's exposed MusicVolume and SFXVolume
        // parameters always follow the latest values, including those set from the settings
        // sliders.
        audioMixer.SetFloat("MusicVolume", musicDB);
        audioMixer.SetFloat("SFXVolume", sfxDB);
    }

    // saving and loading

    public void ResetSaveData()
    {
        // Only the fish records are replaced; volumes and lastBeatenLevel stay as they are. Saving
        // right away rewrites the file with no records.
        levelFish = new Dictionary<string, int>();
        SaveGame();
    }

    // get the name of the level that comes after the current level (as decided by the level names list order)
    public string GetNextLevelName()
    {
        // IndexOf gives -1 when lastBeatenLevel is not in the list (for example, at start-up), so
        // the first level is returned. After the last level the index is 12, equal to the count,
        // and an empty name is returned.
        int indexOfNextLevel = levelNames.IndexOf(lastBeatenLevel) + 1;
        if (indexOfNextLevel >= levelNames.Count)
        {
            return "";
        }
        return levelNames[indexOfNextLevel];
    }

    public bool DidCompleteLastLevel()
    {
        if (lastBeatenLevel == "GP_Area3_Level3")
        {
            return true;
        }
        return false;
    }

    public bool isLevelUnlocked(string sceneName)
    {
        // The first level is always open. Any other level opens once the level before it in
        // levelNames has a record in levelFish, even a record of zero fish.
        if (sceneName == "GP_Area1_Level0")
        {
            return true;
        }
        int indexOfPreviousLevel = levelNames.IndexOf(sceneName) - 1;
        string previousLevelName = levelNames[indexOfPreviousLevel];
        return levelFish.ContainsKey(previousLevelName);
    }

    public int FishCollectedInLevel(string sceneName)
    {
        PrintGameState();
        // A level never reported gives 0, the same as a level finished with no fish.
        if (!levelFish.ContainsKey(sceneName))
        {
            return 0;
        }
        return levelFish[sceneName];
    }

    public void ReportFishCollected(int numFishCollected) {
        // Saving Data between scenes
        string sceneName = SceneManager.GetActiveScene().name;
        if (levelFish.ContainsKey(sceneName))
        {
            // Only a higher count replaces the stored one, so levelFish holds each level's best
            // result.
            if(numFishCollected > levelFish[sceneName])
            {
                levelFish[sceneName] = numFishCollected;
            }
        }
        else
        {
            levelFish.Add(sceneName, numFishCollected);
        }

        lastNumberOfFish = numFishCollected;
        lastBeatenLevel = sceneName;

        print("Level Won");
        PrintGameState();

        SaveGame();
    }

    private void SaveGame()
    {
        // File.CreateText replaces any existing file, so the whole record set is rewritten. Each
        // line holds the level name, a tab and the count.
        StreamWriter file = File.CreateText(Application.persistentDataPath + "/SaveData.save");
        foreach (KeyValuePair<string, int> entry in levelFish)
        {
            file.WriteLine(entry.Key + "\t" + entry.Value.ToString());
        }
        file.Close();

        print("Data Saved");
        print(Application.persistentDataPath + "/SaveData.save");
    }

    private void LoadGame()
    {
        if (File.Exists(Application.persistentDataPath + "/SaveData.save"))
        {
            Dictionary<string, int> loadedFish = new Dictionary<string, int>();
            foreach (string line in File.ReadAllLines(Application.persistentDataPath + "/SaveData.save"))
            {
                string[] parts = line.Split('\t');
                int fishCount;
                // Lines without exactly two tab-separated parts, or with a non-numeric count, are
                // skipped. A level listed twice keeps its last value.
                if (parts.Length == 2 && int.TryParse(parts[1], out fishCount))
                {
                    loadedFish[parts[0]] = fishCount;
                }
            }
            // levelFish is replaced only after the whole file is read. Without a file, the current
            // records are kept.
            levelFish = loadedFish;

            Debug.Log("Game data loaded!");
            PrintGameState();
        }
        else
        {
            Debug.Log("There is no save data!");
        }
    }

    public void PrintGameState() {
        Debug.Log(GetInstanceID());
        Debug.Log("{ ");
        foreach (KeyValuePair<string, int> entry in levelFish)
        {
            Debug.Log(entry.Key + " " + entry.Value.ToString() + "\n");
        }
        Debug.Log(" }");
    }

    public void AddScreenShakeTrauma(float trauma)
    {
        screenShakeTrauma += trauma;
    }

    public void SetScreenShakeTrauma(float trauma)
    {
        screenShakeTrauma = trauma;
    }

    private void Awake()
    {
        // A Game brought in by a later scene load finds created set and destroys its own object,
        // so the first instance remains the one reachable through theGame.
        if (created)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            theGame = this;
            created = true;
        }
    }
}
