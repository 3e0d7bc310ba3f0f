/*
 * Lets the player drag two slider handles by touch to set music and sound-effect volume, mapping
 * each handle's x position linearly onto Game's decibel range. Start places both handles from the
 * volumes Game already holds. This must happen before Update first runs, because Update writes the
 * handle positions back into Game every frame. Update follows the first touch: a touch that begins
 * inside a handle's Bounds box grabs that handle, later phases drag it along the track, and
 * lifting the finger releases it. Releasing the SFX handle plays the button sound.
 */
using UnityEngine;

public class SettingsController : MonoBehaviour
{
    /// <summary>
    /// World x limits of the handle track: sliderMinX maps to Game.minDB and sliderMaxX to
    /// Game.maxDB.
    /// </summary>
    private float sliderMaxX = 5.8f;
    private float sliderMinX = -3.25f;

    private GameObject musicSlider;
    private Transform musicSliderBounds;
    private GameObject sfxSlider;
    private Transform sfxSliderBounds;
    /// <summary>
    /// These are set when a touch begins on a handle and cleared when that touch ends or is
    /// cancelled. While either is set, a new touch start grabs nothing.
    /// </summary>
    private bool musicSliderHeld = false;
    private bool sfxSliderHeld = false;

    private AudioSource buttonPressAudio;
    // Start is called before the first frame update
    void Start()
    {
        // Children are found by name, so this object needs MusicSlider and SFXSlider children,
        // each with its own Bounds child.
        musicSlider = transform.Find("MusicSlider").gameObject;
        musicSliderBounds = musicSlider.transform.Find("Bounds");

        sfxSlider = transform.Find("SFXSlider").gameObject;
        sfxSliderBounds = sfxSlider.transform.Find("Bounds");

        float sfxDb = Game.theGame.GetSfxVolume();
        float musicDb = Game.theGame.GetMusicVolume();

        // Setting the visual sliders to the correct volume
        float sfxPercentPos = (sfxDb - Game.minDB) / (Game.maxDB - Game.minDB);
        // This is the inverse of the mapping in Update. The default -16 dB gives (-16 + 40) / 40.4
        // ≈ 0.594, so x ≈ 9.05 × 0.594 - 3.25 ≈ 2.13.
        float musicPercentPos = (musicDb - Game.minDB) / (Game.maxDB - Game.minDB);
        float sfxNewPos = (sliderMaxX - sliderMinX) * sfxPercentPos + sliderMinX;
        float musicNewPos = (sliderMaxX - sliderMinX) * musicPercentPos + sliderMinX;
        sfxSlider.transform.position = new Vector3(sfxNewPos, sfxSlider.transform.position.y, sfxSlider.transform.position.z);
        musicSlider.transform.position = new Vector3(musicNewPos, musicSlider.transform.position.y, musicSlider.transform.position.z);

        // Found by name in the scene. It is played when the SFX handle is released, so the player
        // hears the new effect level.
        buttonPressAudio = GameObject.Find("Audio_ButtonPress").GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Only the first touch is read; other fingers are ignored.
        if (Input.touches.Length > 0)
        {
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                if (musicSliderHeld == false && sfxSliderHeld == false)
                {
                    // Each Bounds child is treated as a box centred on its position, with half its
                    // world scale as the half-size. Because it is a child of the handle, the grab
                    // area moves with the handle.
                    Vector3 touchPos = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0));
                    Vector3 sliderBounds = new Vector3(musicSliderBounds.transform.lossyScale.x / 2, musicSliderBounds.transform.lossyScale.y / 2);
                    Vector3 musicBoundsMin = musicSliderBounds.transform.position - sliderBounds;
                    Vector3 musicBoundsMax = musicSliderBounds.transform.position + sliderBounds;
                    sliderBounds = new Vector3(sfxSliderBounds.transform.lossyScale.x / 2, sfxSliderBounds.transform.lossyScale.y / 2);
                    Vector3 sfxBoundsMin = sfxSliderBounds.transform.position - sliderBounds;
                    Vector3 sfxBoundsMax = sfxSliderBounds.transform.position + sliderBounds;

                    // Edges are excluded. If the two boxes overlap, one touch can grab both
                    // handles.
                    if (touchPos.x > musicBoundsMin.x
                        && touchPos.y > musicBoundsMin.y
                        && touchPos.x < musicBoundsMax.x
                        && touchPos.y < musicBoundsMax.y)
                    {
                        musicSliderHeld = true;
                    }
                    if (touchPos.x > sfxBoundsMin.x
                        && touchPos.y > sfxBoundsMin.y
                        && touchPos.x < sfxBoundsMax.x
                        && touchPos.y < sfxBoundsMax.y)
                    {
                        sfxSliderHeld = true;
                    }
                }
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (sfxSliderHeld)
                    buttonPressAudio.Play();
                sfxSliderHeld = false;
                musicSliderHeld = false;
            }
            else
            {
                // Every other phase (Moved, Stationary) drags the held handle. If both
                // are held, only SFX moves.
                Vector3 touchPos = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0));
                if (sfxSliderHeld)
                {
                    Vector3 position = sfxSlider.transform.position;
                    float newX = touchPos.x;
                    // The handle follows only the finger's x, held inside the track; y and z stay
                    // fixed.
                    newX = Mathf.Clamp(newX, sliderMinX, sliderMaxX);
                    sfxSlider.transform.position = new Vector3(newX, position.y, position.z);
                }
                else if (musicSliderHeld)
                {
                    Vector3 position = musicSlider.transform.position;
                    float newX = touchPos.x;
                    newX = Mathf.Clamp(newX, sliderMinX, sliderMaxX);
                    musicSlider.transform.position = new Vector3(newX, position.y, position.z);
                }
            }
        }

        // most of this is a transformation from one range to another
        float percentPosSFX = (sfxSlider.transform.position.x - sliderMinX) / (sliderMaxX - sliderMinX);
        float percentPosMusic = (musicSlider.transform.position.x - sliderMinX) / (sliderMaxX - sliderMinX);

        // This runs every frame even without a touch, so Game's volumes always mirror the handle
        // positions while this screen is active. For example, x = 2.13 gives (2.13 + 3.25) / 9.05
        // ≈ 0.594, and -40 + 40.4 × 0.594 ≈ -16 dB.
        float sfxSliderVol = (Game.maxDB - Game.minDB) * percentPosSFX + Game.minDB;
        float musicSliderVol = (Game.maxDB - Game.minDB) * percentPosMusic + Game.minDB;

        Game.theGame.SetSfxVolume(sfxSliderVol);
        Game.theGame.SetMusicVolume(musicSliderVol);
    }

    public void ResetGameData()
    {
        // Only the fish records are cleared and saved; volumes stay as they are.
        Game.theGame.ResetSaveData();
    }
}
