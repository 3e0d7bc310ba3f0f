/*
 * Runs the player's life on the tile grid each frame. It shows a starting star until the first
 * move and drives the animator from PlayerSwipeMovement's direction and busy flag. It also
 * downgrades each tile the player leaves, carries the player along conveyor belts, and asks
 * TileController about laser and fall deaths. Conveyor pushes call PlayerSwipeMovement.MovePlayer
 * while swipe input is disabled, and conveyorRoutineRunning is read there to skip the walk sound.
 * Death freezes the controllers, plays a frame-by-frame animation, and reloads the scene after
 * three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    // Controllers
    TileController tileController;
    PlayerSwipeMovement playerSwipeMovement;

    // Components
    SpriteRenderer spriteRenderer;
    Animator anim;
    Rigidbody2D rb2d;
    BoxCollider2D boxCollider;

    GameObject playerStar;


    /// <summary>
    /// These death frames are played by hand. Each laser list needs at least eight sprites, because
    /// LaserDeathAnim reads indexes up to 7.
    /// </summary>
    public List<Sprite> laserDeathFrontAnim;
    public List<Sprite> laserDeathBackAnim;
    public List<Sprite> laserDeathSideAnim;
    public List<Sprite> fallingDeathAnim;

    /// <summary>
    /// Seconds to wait before each conveyor push.
    /// </summary>
    private float conveyorBeltMoveInterval = 0.1f;
    private float fallingDeathTimeBetweenFrames = 0.1f;

    /// <summary>
    /// Stays false until Update first sees a grid cell. That first change only stores the position,
    /// because lastGridPosition still holds its default (0,0,0) and there is no tile behind the
    /// player yet.
    /// </summary>
    public bool takenFirstMove;
    
    Vector3Int lastGridPosition;
    /// <summary>
    /// Collected once in Start, so only belts present at that moment are checked.
    /// </summary>
    GameObject[] conveyorBelts;

    public AudioSource fallDeathAudio;
    AudioSource laserDeathAudio;
    AudioSource sadMeowAudio;
    AudioSource conveyorAudio;
    AudioSource tileCrackAudio;
    AudioSource tileFallAudio;

    public enum DeathType
    {
        Laser,
        Falling
    }
    
    [HideInInspector] public bool lasersPassThrough;
    public bool isDead;

    /// <summary>
    /// True while Conveyor is moving the player. Update uses it to pause the animator, and
    /// PlayerSwipeMovement uses it to skip the walk sound.
    /// </summary>
    public bool conveyorRoutineRunning;

    // Start is called before the first frame update
    public void Start()
    {
        // Grab controllers
        tileController = GameObject.Find("TileController").GetComponent<TileController>();
        playerSwipeMovement = GetComponent<PlayerSwipeMovement>();

        // Grab components
        spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        anim = spriteRenderer.GetComponent<Animator>();
        boxCollider = this.gameObject.GetComponent<BoxCollider2D>();
        rb2d = this.gameObject.GetComponent<Rigidbody2D>();
        conveyorBelts = GameObject.FindGameObjectsWithTag("ConveyorBelt");

        fallDeathAudio = GameObject.Find("Audio_FallDeath").GetComponent<AudioSource>();
        laserDeathAudio = GameObject.Find("Audio_LaserDeath").GetComponent<AudioSource>();
        sadMeowAudio = GameObject.Find("Audio_SadMeow").GetComponent<AudioSource>();
        conveyorAudio = GameObject.Find("Audio_Conveyor").GetComponent<AudioSource>();
        tileCrackAudio = GameObject.Find("Audio_TileCrack").GetComponent<AudioSource>();
        tileFallAudio = GameObject.Find("Audio_TileFall").GetComponent<AudioSource>();


        // The star child is shown in place of the player sprite until the first swipe; Update then
        // swaps them back.
        playerStar = transform.Find("BeginningCat").gameObject;
        playerStar.SetActive(true);
        spriteRenderer.enabled = false;

        // Relies on currentDir already holding the starting facing, because PlayerSwipeMovement
        // only writes it when a move is made.
        if (playerSwipeMovement.currentDir == Vector2.right) {
            playerStar.transform.localScale = new Vector3(
                -playerStar.transform.localScale.x,
                playerStar.transform.localScale.y,
                playerStar.transform.localScale.z
            );
        }

    }

    // Update is called once per frame
    public void Update()
    {
        // After death, the death coroutines set the sprite, so per-frame animation and tile checks
        // stop here.
        if (isDead) {
            return;
        }

        if (playerSwipeMovement.firstSwipeDone) {
            playerStar.SetActive(false);
            spriteRenderer.enabled = true;
        }

        bool isIdle = !playerSwipeMovement.isMoveRoutineRunning;

        // The animator is paused rather than stopped, so the current frame holds and resumes from
        // the same place.
        if (isIdle || conveyorRoutineRunning) {
            anim.speed = 0f;
        } else {
            anim.speed = 1f;
        }
        // These branches run only while moving, so an idle player keeps its last facing flags and
        // flip.
        if (playerSwipeMovement.currentDir == Vector2.right && !isIdle) {
            spriteRenderer.flipX = true;
            anim.SetBool("isSide", true);
            anim.SetBool("isFront", false);
            anim.SetBool("isBack", false);
        } else if (playerSwipeMovement.currentDir == Vector2.left && !isIdle) {
            spriteRenderer.flipX = false;
            anim.SetBool("isSide", true);
            anim.SetBool("isFront", false);
            anim.SetBool("isBack", false);
        } else if (playerSwipeMovement.currentDir == Vector2.up && !isIdle) {
            spriteRenderer.flipX = false;
            anim.SetBool("isSide", false);
            anim.SetBool("isFront", false);
            anim.SetBool("isBack", true);
        } else if (playerSwipeMovement.currentDir == Vector2.down && !isIdle) {
            spriteRenderer.flipX = false;
            anim.SetBool("isSide", false);
            anim.SetBool("isFront", true);
            anim.SetBool("isBack", false);
        }

        Vector3Int gridPosition = tileController.GetTileFromWorldState(transform.position);
        // Tiles are downgraded when the player leaves them, not on entry: the old cell goes to
        // DownGradeTile. The sound depends on whether a tile still remains there: a crack if one
        // remains, a fall if it is gone.
        if (lastGridPosition != gridPosition) {
            if (takenFirstMove) {
                bool downgraded = tileController.DownGradeTile(lastGridPosition);
                if (downgraded) {
                    Game.theGame.SetScreenShakeTrauma(0.1f);
                    if (!tileController.IsTileAtPosition(lastGridPosition)) {
                        tileFallAudio.Play();
                    } else {
                        tileCrackAudio.Play();
                    }
                }
            } else {
                takenFirstMove = true;
            }
            
            
            lastGridPosition = gridPosition;
        }

        // Runs every frame while the player stands on a belt. Conveyor's own guard makes each
        // repeated start return at once.
        foreach (GameObject conveyorBelt in conveyorBelts) {
            Vector3Int cBeltPosition = tileController.GetTileFromWorldState(conveyorBelt.transform.position);
            if (gridPosition == cBeltPosition) {
                StartCoroutine("Conveyor", conveyorBelt); 
            }
        }

        // Both checks look at the current cell after any downgrade above.
        bool deathFromEmptyTile = tileController.CheckIfDeathFromEmptyTile(gridPosition);
        bool deathFromLaser = tileController.CheckIfDeathFromLaser(gridPosition);

        // Both checks can be true together; the laser death then takes the place of the fall.
        if ((deathFromEmptyTile || deathFromLaser) && !isDead) {
            Game.theGame.SetScreenShakeTrauma(0.2f);
            isDead = true;

            if (deathFromLaser) {
                laserDeathAudio.Play();
                sadMeowAudio.Play();
                StartCoroutine(Death(PlayerController.DeathType.Laser));
            }
            else if (deathFromEmptyTile) {
                fallDeathAudio.Play();
                StartCoroutine(Death(PlayerController.DeathType.Falling));
            }
        }
    }

    /// <summary>
    /// Repeats one push per round: wait 0.1 s, step in the belt's push direction, wait a physics
    /// step, then continue only if the player's cell now holds a belt, using that belt's direction.
    /// Swipe input is disabled for the whole ride and re-enabled on normal exit; the death exit
    /// returns without re-enabling it.
    /// </summary>
    IEnumerator Conveyor(GameObject currentBelt)
    {
        if (conveyorRoutineRunning) {
            yield break;
        }
        conveyorRoutineRunning = true;
        playerSwipeMovement.enabled = false;
        bool isRunning = true;
        ConveyorBelt currentConveyor = currentBelt.GetComponent<ConveyorBelt>();
        
        while(isRunning) {
            if (isDead) {
                conveyorAudio.Stop();
                yield break;
            }
            yield return new WaitForSeconds(conveyorBeltMoveInterval);
            playerSwipeMovement.MovePlayer(currentConveyor.GetPushDirectionVectorOriented());
            conveyorAudio.Play();
            yield return new WaitForFixedUpdate();

            isRunning = false;

            Vector3Int gridPosition = tileController.GetTileFromWorldState(transform.position);

            foreach (GameObject conveyorBelt in conveyorBelts) {
                Vector3Int cBeltPosition = tileController.GetTileFromWorldState(conveyorBelt.transform.position);
                if (gridPosition == cBeltPosition) {
                    isRunning = true;
                    currentConveyor = conveyorBelt.GetComponent<ConveyorBelt>();
                    break;
                }
            }
        }

        playerSwipeMovement.enabled = true;
        conveyorRoutineRunning = false;
        conveyorAudio.Stop();
    }

    
    /// <summary>
    /// Captures the facing first, then disables the collider, animator, TileController and swipe
    /// input. It runs the matching death animation alongside and reloads the active scene after 3
    /// s.
    /// </summary>
    IEnumerator Death(DeathType deathType)
    {
        Vector2 currentDir = playerSwipeMovement.currentDir;
        boxCollider.enabled = false;
        anim.enabled = false;
        tileController.enabled = false;
        playerSwipeMovement.enabled = false;

        if (deathType == DeathType.Laser) {
            StartCoroutine("LaserDeathAnim", currentDir);
        }
        if (deathType == DeathType.Falling) {
            StartCoroutine("FallingDeathAnim");
        }
        yield return new WaitForSeconds(3);
        Scene scene = SceneManager.GetActiveScene();
        SceneManager.LoadScene(scene.name);
        conveyorAudio.Stop();
    }

    /// <summary>
    /// The frame list is chosen by the facing at death, with right reusing the side frames
    /// mirrored. It flickers frames 0 and 1 three times at 0.1 s each, then shows frames 3 to 7
    /// about 0.0667 s apart. currentDir must be one of the four unit directions.
    /// </summary>
    IEnumerator LaserDeathAnim(Vector2 currentDir)
    {
        List<Sprite> laserDeathAnim = new List<Sprite>();
        if (currentDir == Vector2.right) {
            laserDeathAnim = laserDeathSideAnim;
            spriteRenderer.flipX = true;
        }
        if (currentDir == Vector2.left) {
            laserDeathAnim = laserDeathSideAnim;
        }
        if (currentDir == Vector2.up) {
            laserDeathAnim = laserDeathBackAnim;
        }
        if (currentDir == Vector2.down) {
            laserDeathAnim = laserDeathFrontAnim;
        }

        spriteRenderer.sprite = laserDeathAnim[0];
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.sprite = laserDeathAnim[1];
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.sprite = laserDeathAnim[0];
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.sprite = laserDeathAnim[1];
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.sprite = laserDeathAnim[0];
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.sprite = laserDeathAnim[1];
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.sprite = laserDeathAnim[3];
        yield return new WaitForSeconds(0.0667f);
        spriteRenderer.sprite = laserDeathAnim[4];
        yield return new WaitForSeconds(0.0667f);
        // Turns true between frames 4 and 5, about 0.73 s in (6 × 0.1 + 2 × 0.0667 ≈ 0.733).
        lasersPassThrough = true;
        spriteRenderer.sprite = laserDeathAnim[5];
        yield return new WaitForSeconds(0.0667f);
        spriteRenderer.sprite = laserDeathAnim[6];
        yield return new WaitForSeconds(0.0667f);
        spriteRenderer.sprite = laserDeathAnim[7];
    }

    /// <summary>
    /// Shows each frame for fallingDeathTimeBetweenFrames (0.1 s), then hides the player.
    /// </summary>
    IEnumerator FallingDeathAnim()
    {
        foreach (Sprite item in fallingDeathAnim)
        {
            spriteRenderer.sprite = item;
            yield return new WaitForSeconds(fallingDeathTimeBetweenFrames);
        }
        spriteRenderer.enabled = false;
    }
}
