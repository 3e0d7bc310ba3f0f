/*
 * Acts as a lever. Whenever any 2D collider enters its trigger, it plays a sound, asks the scene's
 * TileController to flip one or two block colors, and swaps its sprite between up and down.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static ColorUtilities;

public class LeverPrototyping : MonoBehaviour
{
    TileController tileController;
    public Sprite leverUpSprite;
    public Sprite leverDownSprite;
    public BlockColor colorToFlip1;
    public BlockColor colorToFlip2;
    public AudioSource leverAudio;

    void Start()
    {
        tileController = GameObject.Find("TileController").GetComponent<TileController>();
    }

    void Update()
    {
        
    }
    

    void OnTriggerEnter2D(Collider2D collision) {
        leverAudio.Play();
        // When both colors are equal, they are sent as a one-element array so the same color is
        // listed only once.
        if (colorToFlip1 == colorToFlip2) {
            tileController.FlipColors(new[] { colorToFlip1 });
        } else {
            tileController.FlipColors(new[] { colorToFlip1, colorToFlip2 });
        }
        
        if (GetComponent<SpriteRenderer>().sprite == leverDownSprite) {
            GetComponent<SpriteRenderer>().sprite = leverUpSprite;
        } else {
            GetComponent<SpriteRenderer>().sprite = leverDownSprite;
        }
    }
}
