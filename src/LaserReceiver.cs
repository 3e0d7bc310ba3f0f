/*
 * Each frame, asks TileController whether a laser ends on the receiver's tile. When that answer
 * changes, it unlocks or locks the exit door and animates the sprite between the normal and red
 * looks. The first Update sets the door and sprite directly and passes true to SetLockedState, so
 * the door snaps to an idle pose. Later changes pass false and play a six-frame coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LaserReceiver : MonoBehaviour
{
    TileController tileController;
    ExitDoor exitDoor;
    float timeBetweenAnims = 0.02f;

    public UnityEvent recieverActivated;
    public UnityEvent reciverDeactivated;
    SpriteRenderer spriteRenderer;

    /// <summary>
    /// Cleared at the end of the first Update, so the direct setup runs once.
    /// </summary>
    bool firstUpdate = true;
    public Sprite recieverNormalSprite;
    public Sprite recieverNormalToRedTween1;
    public Sprite recieverNormalToRedTween2;
    public Sprite recieverNormalToRedTween3;
    public Sprite recieverNormalToRedTween4;

    public Sprite recieverRedSprite;

    Sprite[] normalToRedAnim;
    Sprite[] redToNormalAnim;

    // Start is called before the first frame update
    void Start()
    {
        tileController = GameObject.Find("TileController").GetComponent<TileController>();
        exitDoor = GameObject.Find("ExitDoor").GetComponent<ExitDoor>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        
        spriteRenderer.sprite = recieverRedSprite;
        normalToRedAnim = new Sprite[]{recieverNormalSprite, 
            recieverNormalToRedTween1, recieverNormalToRedTween2, recieverNormalToRedTween3, recieverNormalToRedTween4, recieverRedSprite};

            // The same frames as normalToRedAnim, in reverse order.
            redToNormalAnim = new Sprite[]{recieverRedSprite,
            recieverNormalToRedTween4, recieverNormalToRedTween3, recieverNormalToRedTween2, recieverNormalToRedTween1, recieverNormalSprite};
    }

    bool wasEndTileLastFrame;
    // Update is called once per frame
    void Update()
    {
        // The receiver's world position is turned into a tile cell before the lookup.
        Vector3Int tilePosition = tileController.GetTileFromWorldState(transform.position);
        bool isTileEndTile = tileController.CheckIfLaserEndTile(tilePosition);

        if(isTileEndTile){
        
            // Acts only on the frame a laser starts ending here, not on every frame it stays.
            if(!wasEndTileLastFrame || firstUpdate){
                if(firstUpdate){
                    exitDoor.SetLockedState(false, firstUpdate);
                    spriteRenderer.sprite = recieverNormalSprite;
                }else{
                exitDoor.SetLockedState(false, firstUpdate);
                 StartCoroutine("RedToNormal");
                }
            }
        }

        if(!isTileEndTile){

            // The same edge test, for the laser leaving the tile.
            if(wasEndTileLastFrame || firstUpdate){
                if(firstUpdate){
                    spriteRenderer.sprite = recieverRedSprite;
                    exitDoor.SetLockedState(true, firstUpdate);
                }else{
                StartCoroutine("NormalToRed");
                exitDoor.SetLockedState(true, firstUpdate);
                }
            }
        }

        wasEndTileLastFrame = isTileEndTile;
        firstUpdate = false;

    }

    IEnumerator NormalToRed(){
        foreach(Sprite sprite in normalToRedAnim){
            // Each frame waits 0.02 s first, so the six frames take 0.12 s in all.
            yield return new WaitForSeconds(timeBetweenAnims);
            spriteRenderer.sprite = sprite;
        }
    }

    IEnumerator RedToNormal(){
        foreach(Sprite sprite in redToNormalAnim){
            yield return new WaitForSeconds(timeBetweenAnims);
            spriteRenderer.sprite = sprite;
        }
    }
}
