/*
 * Animates a colored block that rises to block and sinks back by stepping through sprites. Start
 * picks the rise and sink frame arrays from blockColor and shows the still sprite for the starting
 * isBlocking. Update compares isBlocking with wasBlocking and starts the matching coroutine when
 * they differ, while the running flags hold off a restart during playback. A raised or sinking
 * block joins the y-based sorting order, and a lowered one is drawn behind everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Block : MonoBehaviour
{
    public ColorUtilities.BlockColor blockColor = ColorUtilities.BlockColor.Blue;

    float timeBetweenAnims = 0.05f;

    public Sprite orangeUpBlock;
    public Sprite orangeUpToDownTween1;
    public Sprite orangeUpToDownTween2;
    public Sprite orangeDownBlock;
    public Sprite blueUpBlock;
    public Sprite blueUpToDownTween1;
    public Sprite blueUpToDownTween2;
    public Sprite blueDownBlock;
    public Sprite pinkUpBlock;
    public Sprite pinkUpToDownTween1;
    public Sprite pinkUpToDownTween2;
    public Sprite pinkDownBlock;

    SpriteRenderer spriteRenderer;

    Sprite[] downToUpAnim;
    Sprite[] upToDownAnim;

    public bool isBlocking;
    private bool wasBlocking;

    bool downToUpRunning;
    bool upToDownRunning;
    // Start is called before the first frame update
    void Start()
    {
        // The SpriteRenderer lives on a child that must be named BlockSprite.
        spriteRenderer = transform.Find("BlockSprite").GetComponent<SpriteRenderer>();
        
        // Matching the flags here makes the first Update see no change, so the initial state is
        // shown without animating.
        wasBlocking = isBlocking;

        if(blockColor == ColorUtilities.BlockColor.Orange){
            // Each array has three frames, and the rising one plays the same middle tween in
            // reverse.
            upToDownAnim = new Sprite[]{orangeUpBlock, orangeUpToDownTween1, orangeDownBlock};
            downToUpAnim = new Sprite[]{orangeDownBlock, orangeUpToDownTween1, orangeUpBlock};

        }if(blockColor == ColorUtilities.BlockColor.Blue){
            upToDownAnim = new Sprite[]{blueUpBlock, blueUpToDownTween1, blueDownBlock};
            downToUpAnim = new Sprite[]{blueDownBlock, blueUpToDownTween1, blueUpBlock};

        }if(blockColor == ColorUtilities.BlockColor.Pink){
            upToDownAnim = new Sprite[]{pinkUpBlock, pinkUpToDownTween1, pinkDownBlock};
            downToUpAnim = new Sprite[]{pinkDownBlock, pinkUpToDownTween1, pinkUpBlock};
        }

        SetBlockSprite();
    }

    // Update is called once per frame
    void Update()
    {
        // wasBlocking is updated only when a coroutine starts, so a toggle made while the opposite
        // animation runs is retried each frame until that animation ends.
        if(wasBlocking && !isBlocking && !upToDownRunning){
            StartCoroutine("UpToDown");
            wasBlocking = isBlocking;
        }
        if(!wasBlocking && isBlocking && !downToUpRunning){
            StartCoroutine("DownToUp");
            wasBlocking = isBlocking;
        }

        // upToDownRunning keeps a sinking block in y order until its last frame. Example: y = 2.5
        // gives -RoundToInt(2.0 * 5) * 5 = -50.
        if(isBlocking || upToDownRunning){
            //behind of everything, since laser and path port that mean new offset needs to be calcualted here
            spriteRenderer.sortingOrder = -Mathf.RoundToInt((transform.position.y - 0.5f) * 5) * 5;
        }
        else{
            //behind of everything
            spriteRenderer.sortingOrder = -10000;
        }
       
    }

    void SetBlockSprite(){
        if(blockColor == ColorUtilities.BlockColor.Orange){
            spriteRenderer.sprite = isBlocking ? orangeUpBlock : orangeDownBlock;
        }if(blockColor == ColorUtilities.BlockColor.Blue){
            spriteRenderer.sprite = isBlocking ? blueUpBlock : blueDownBlock;
        }if(blockColor == ColorUtilities.BlockColor.Pink){
            spriteRenderer.sprite = isBlocking ? pinkUpBlock : pinkDownBlock;
        }
    }

    IEnumerator DownToUp(){
        downToUpRunning = true;
        foreach(Sprite sprite in downToUpAnim){
            // The wait comes before each frame, so the first sprite shows after 0.05 s and the
            // whole change takes 0.15 s.
            yield return new WaitForSeconds(timeBetweenAnims);
            spriteRenderer.sprite = sprite;
        }
        downToUpRunning = false;
        
    }

    IEnumerator UpToDown(){
        upToDownRunning = true;
        foreach(Sprite sprite in upToDownAnim){
            yield return new WaitForSeconds(timeBetweenAnims);
            spriteRenderer.sprite = sprite;
        }
        upToDownRunning = false;
    }
}
