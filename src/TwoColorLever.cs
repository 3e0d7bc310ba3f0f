/*
 * A lever that, whenever a 2D trigger collider enters it, plays a sound and asks TileController to
 * flip one or two block colors. Its sprite animation is driven separately by isLeft: Update
 * compares it with the last value seen and, on a change, starts a coroutine that steps through
 * seven frames. The lever's own code never sets isLeft; it only reacts to changes in it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TwoColorLever : MonoBehaviour
{
    /// <summary>
    /// Public but hidden from the Inspector; Update watches it for changes.
    /// </summary>
    [HideInInspector]
    public bool isLeft = true;

    private SpriteRenderer spriteRenderer;
    private SpriteRenderer baseSpriteRenderer;

    public Sprite leverLeftSprite;
    public Sprite leverLeftToRightTween1;
    public Sprite leverLeftToRightTween2;
    public Sprite leverLeftToRightTween3;
    public Sprite leverLeftToRightTween4;
    public Sprite leverLeftToRightTween5;
    public Sprite leverRightSprite;

    /// <summary>
    /// Delay before each frame, so seven frames take at least about 0.105 s.
    /// </summary>
    private float timeBetweenAnims = 0.015f;

    /// <summary>
    /// Last isLeft value acted on; starting it equal to isLeft means no animation plays on the
    /// first frame.
    /// </summary>
    private bool wasLeft;

    public ColorUtilities.BlockColor colorToFlip1;
    public ColorUtilities.BlockColor colorToFlip2;

    TileController tileController;

    public AudioSource leverAudio;

    private Sprite[] leftToRightAnim;
    private Sprite[] rightToLeftAnim;

    // Start is called before the first frame update
    void Start()
    {
        wasLeft = isLeft;

        tileController = GameObject.Find("TileController").GetComponent<TileController>();

        spriteRenderer = transform.Find("LeverSprite").GetComponent<SpriteRenderer>();
        // The sprite always starts at the left pose, whatever isLeft holds.
        spriteRenderer.sprite = leverLeftSprite;

        baseSpriteRenderer = transform.Find("BaseSprite").GetComponent<SpriteRenderer>();

        leftToRightAnim = new Sprite[]{ leverLeftSprite, leverLeftToRightTween1, leverLeftToRightTween2, leverLeftToRightTween3, leverLeftToRightTween4, leverLeftToRightTween5, leverRightSprite };
        // Same frames in reverse order.
        rightToLeftAnim = new Sprite[] { leverRightSprite, leverLeftToRightTween5, leverLeftToRightTween4, leverLeftToRightTween3, leverLeftToRightTween2, leverLeftToRightTween1, leverLeftSprite };
    }

    // Update is called once per frame
    void Update()
    {
        // Each branch records the new value, so a coroutine starts once per change; a change
        // during an animation starts the other coroutine while the first is still running.
        if(wasLeft && isLeft == false)
        {
            StartCoroutine("LeftToRight");
            wasLeft = isLeft;
        }
        if (wasLeft == false && isLeft)
        {
            StartCoroutine("RightToLeft");
            wasLeft = isLeft;
        }

        // Keeps the base drawn just behind the lever sprite; for example, lever order 5 gives base
        // 4.
        baseSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder - 1;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        leverAudio.Play();

        // Equal colors are sent as a single entry, so the same color is not passed twice.
        if(colorToFlip1 == colorToFlip2)
        {
            tileController.FlipColors(new ColorUtilities.BlockColor[] { colorToFlip1 });
        }
        else
        {
            tileController.FlipColors(new ColorUtilities.BlockColor[] { colorToFlip1, colorToFlip2 });
        }
    }

    IEnumerator LeftToRight()
    {
        // Waits before each frame, so frame 0, the current pose, is set only after the first
        // delay.
        for(int i = 0; i < 7; i++)
        {
            yield return new WaitForSeconds(timeBetweenAnims);
            spriteRenderer.sprite = leftToRightAnim[i];
        }
    }

    IEnumerator RightToLeft()
    {
        for (int i = 0; i < 7; i++)
        {
            yield return new WaitForSeconds(timeBetweenAnims);
            spriteRenderer.sprite = rightToLeftAnim[i];
        }
    }
}
