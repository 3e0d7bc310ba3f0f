/*
 * Turns arrow keys, on-screen d-pad taps or touch swipes into single grid steps. Update only
 * records the requested direction in currentSwipe, and FixedUpdate consumes it once. MovePlayer
 * then starts a coroutine that checks the target tile with TileController and slides the
 * Rigidbody2D there over MOVE_TIME. PlayerController reads currentDir, firstSwipeDone and
 * isMoveRoutineRunning, and calls MovePlayer for conveyor pushes.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// swipeDir is the direction waiting for FixedUpdate; startPos and startTime record where and when
/// a touch began. The constructor clears any pending direction.
/// </summary>
struct SwipeData
{
    public SwipeDirection swipeDir;
    public Vector2 startPos;
    public float startTime;

    public SwipeData(Vector2 startPos, float startTime)
    {
        this.swipeDir = SwipeDirection.None;  
        this.startPos = startPos;
        this.startTime = startTime;
    }
}

public class PlayerSwipeMovement : MonoBehaviour
{
    // Movement
    public float speed = 1.5f;
    /// <summary>
    /// FixedUpdate drops a direction that arrives within 0.01 s of the previous move instead of
    /// delaying it.
    /// </summary>
    private float timeBetweenMove = 0.01f; // the amount of time between inputs
    public bool isDpadInput;
    /// <summary>
    /// Set by a d-pad hit and cleared only when no finger is on screen, so holding a button gives
    /// one step.
    /// </summary>
    private bool isButtonDown;
    public bool firstSwipeDone = false;

    // Audio
    public AudioSource playerWalkAudio;
    AudioSource audioError;

    // GameObjects
    GameObject dpadUp;
    GameObject dpadDown;
    GameObject dpadLeft;
    GameObject dpadRight;

    float timeOfLastMove;

    // controllers
    public Vector2 currentDir;
    SwipeData currentSwipe; // Controls the touch

    // components
    Rigidbody2D rb;
    TileController tileController;
    PlayerController pc;

    private const float MOVE_TIME = 0.15f;
    public bool isMoveRoutineRunning;
    public const float MIN_SWIPE_DISTANCE = 0.01f;

    // Start is called before the first frame update
    void Start()
    {
        tileController = GameObject.Find("TileController").GetComponent<TileController>();
        rb = GetComponent<Rigidbody2D>();
        pc = GetComponent<PlayerController>();

        dpadUp = GameObject.Find("Dpad/Up");
        dpadDown = GameObject.Find("Dpad/Down");
        dpadLeft = GameObject.Find("Dpad/Left");
        dpadRight = GameObject.Find("Dpad/Right");

        audioError = GameObject.Find("Audio_Error").GetComponent<AudioSource>();
    }

    /// <summary>
    /// Both axes are divided by the screen width, so they share one unit. On a 1080-pixel-wide
    /// screen, MIN_SWIPE_DISTANCE of 0.01 is about 10.8 pixels.
    /// </summary>
    SwipeDirection GetSwipeDirection(Touch t)
    {
        // convert touch position to relative position
        Vector2 touchPos = new Vector2(t.position.x / Screen.width, t.position.y / Screen.width);

        // releative distance of touch points
        Vector2 direction = new Vector2(touchPos.x - currentSwipe.startPos.x, touchPos.y - currentSwipe.startPos.y);

        // minimal distance for swipe
        if(direction.magnitude < MIN_SWIPE_DISTANCE) {return SwipeDirection.None;}

        // checks if the horizontal distance is greater than the vertical distance
        if(Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
        {
            return direction.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
        }
        else
        {
            // Also reached on ties, so an exactly diagonal swipe counts as vertical.
            return direction.y > 0 ? SwipeDirection.Up : SwipeDirection.Down;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // Keys are read only when there are no touches. If several keys go down in one frame, the
        // last check wins, so Left beats Right, Down and Up.
        if (Input.touches.Length == 0) {
            if (Input.GetKeyDown(KeyCode.UpArrow)) {
                currentSwipe.swipeDir = SwipeDirection.Up;
            }
            if (Input.GetKeyDown(KeyCode.DownArrow)) {
                currentSwipe.swipeDir = SwipeDirection.Down;
            }
            if (Input.GetKeyDown(KeyCode.RightArrow)) {
                currentSwipe.swipeDir = SwipeDirection.Right;
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow)) {
                currentSwipe.swipeDir = SwipeDirection.Left;
            }
        }

        if (Input.touches.Length != 0)
        {
            Touch t = Input.GetTouch(0);
            // D-pad taps are ignored while a step is animating or a press is latched.
            if (isDpadInput && !isMoveRoutineRunning && !isButtonDown)
            {
                // Each button is tested as an axis-aligned box centred on its world position,
                // sized by its lossyScale, against the touch converted to world space.
                Vector3 touchPos = Camera.main.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, 0));
                // up button
                Vector3 dpadUpOffset = new Vector3(dpadUp.transform.lossyScale.x / 2, dpadUp.transform.lossyScale.y / 2);
                Vector3 dpadUpStart = dpadUp.transform.position - dpadUpOffset;
                Vector3 dpadUpEnd = dpadUp.transform.position + dpadUpOffset;
                // down button
                Vector3 dpadDownOffset = new Vector3(dpadDown.transform.lossyScale.x / 2, dpadDown.transform.lossyScale.y / 2);
                Vector3 dpadDownStart = dpadDown.transform.position - dpadDownOffset;
                Vector3 dpadDownEnd = dpadDown.transform.position + dpadDownOffset;
                // left button
                Vector3 dpadLeftOffset = new Vector3(dpadLeft.transform.lossyScale.x / 2, dpadLeft.transform.lossyScale.y / 2);
                Vector3 dpadLeftStart = dpadLeft.transform.position - dpadLeftOffset;
                Vector3 dpadLeftEnd = dpadLeft.transform.position + dpadLeftOffset;
                // right button
                Vector3 dpadRightOffset = new Vector3(dpadRight.transform.lossyScale.x / 2, dpadRight.transform.lossyScale.y / 2);
                Vector3 dpadRightStart = dpadRight.transform.position - dpadRightOffset;
                Vector3 dpadRightEnd = dpadRight.transform.position + dpadRightOffset;
                // check for input

                if (touchPos.x > dpadUpStart.x && touchPos.y > dpadUpStart.y && touchPos.x < dpadUpEnd.x && touchPos.y < dpadUpEnd.y) {
                    currentSwipe.swipeDir = SwipeDirection.Up;
                    isButtonDown = true;
                }

                if (touchPos.x > dpadDownStart.x && touchPos.y > dpadDownStart.y && touchPos.x < dpadDownEnd.x && touchPos.y < dpadDownEnd.y) {
                    currentSwipe.swipeDir = SwipeDirection.Down;
                    isButtonDown = true;
                }

                if (touchPos.x > dpadLeftStart.x && touchPos.y > dpadLeftStart.y && touchPos.x < dpadLeftEnd.x && touchPos.y < dpadLeftEnd.y) {
                    currentSwipe.swipeDir = SwipeDirection.Left;
                    isButtonDown = true;
                }

                // Bounds are strict. If boxes overlap, the last matching test, Right, wins.
                if (touchPos.x > dpadRightStart.x && touchPos.y > dpadRightStart.y && touchPos.x < dpadRightEnd.x && touchPos.y < dpadRightEnd.y) {
                    currentSwipe.swipeDir = SwipeDirection.Right;
                    isButtonDown = true;
                }
            }
            else if (!isDpadInput)
            {
                // Swipe mode measures only the first touch, from its Began position to its Ended
                // position, so nothing moves until the finger lifts.
                if (t.phase == TouchPhase.Began) {
                    
                    Vector2 startPosition = new Vector2(t.position.x / Screen.width, t.position.y / Screen.width);
                    float startTime = Time.time;

                    currentSwipe = new SwipeData(startPosition, startTime);
                } else if (t.phase == TouchPhase.Ended) {
                    SwipeDirection swipeDir = GetSwipeDirection(t);
                    currentSwipe.swipeDir = swipeDir;
                }
            }
        }
        else
        {
            if (isDpadInput)
            {
                isButtonDown = false;
            }
        }
    }

    void FixedUpdate()
    {
        Vector2 Direction = Vector2.zero;

        if (Time.time - timeOfLastMove < timeBetweenMove) {
            currentSwipe.swipeDir = SwipeDirection.None;
            return;
        }
        
        // Each branch clears swipeDir, so one input yields at most one step.
        if (currentSwipe.swipeDir == SwipeDirection.Down)
        {
            currentSwipe.swipeDir = SwipeDirection.None;
            Direction = new Vector2(0, -1);
        }
        else if (currentSwipe.swipeDir == SwipeDirection.Left)
        {
            currentSwipe.swipeDir = SwipeDirection.None;
            Direction = new Vector2(-1, 0);
        }
        else if (currentSwipe.swipeDir == SwipeDirection.Up)
        {
            currentSwipe.swipeDir = SwipeDirection.None;
            Direction = new Vector2(0, 1);
        }
        else if (currentSwipe.swipeDir == SwipeDirection.Right)
        {
            currentSwipe.swipeDir = SwipeDirection.None;
            Direction = new Vector2(1, 0);
        }
        if (Direction == Vector2.zero) {
            return;
        }
        timeOfLastMove = Time.time;
        MovePlayer(Direction);
    }

    /// <summary>
    /// Conveyor pushes also enter here while this component is disabled. It does nothing once the
    /// player is dead. Otherwise it sets currentDir and firstSwipeDone before the step is
    /// validated, so they change even when the step is refused.
    /// </summary>
    public void MovePlayer(Vector2 direction)
    {
        if (pc.isDead) {
            return;
        }
        currentDir = direction.normalized;
        firstSwipeDone = true;
        StartCoroutine("MovePlayerRoutine", direction);
    }

    /// <summary>
    /// A call made while a step is running exits at once, so that input is dropped.
    /// </summary>
    private IEnumerator MovePlayerRoutine(Vector2 direction)
    {
        if (isMoveRoutineRunning) {
            yield break;
        }

        float elapsedTime = 0f;

        Vector2 deltaPosition = direction * speed;
        Vector2 oldPosition = new Vector2(transform.position.x, transform.position.y);
        Vector2 newPosition = oldPosition + deltaPosition;
        // Snaps the target to the nearest 0.5. For example, x = 1.3 + 1.5 = 2.8; doubled this is
        // 5.6, which rounds to 6, giving 3.0.
        newPosition.x = Mathf.Round(newPosition.x * 2) / 2;
        newPosition.y = Mathf.Round(newPosition.y * 2) / 2;

        Vector3Int gridPosition = tileController.GetTileFromWorldState(newPosition);
        // A refused step plays the error sound and leaves isMoveRoutineRunning false.
        if (!tileController.CanStepOnTile(gridPosition, direction)) {
            audioError.Play(); // Play error
            yield break;
        }
        
        if (!pc.conveyorRoutineRunning) {
            playerWalkAudio.Play();
        }
        isMoveRoutineRunning = true;

        // Interpolates linearly once per physics step. With a 0.02 s step, the loop runs eight
        // times and the last step reaches 0.16 / 0.15 ≈ 1.07 of the distance; the final
        // MovePosition then sets the rounded target.
        while (elapsedTime < MOVE_TIME)
        {
            yield return new WaitForFixedUpdate();

            elapsedTime += Time.fixedDeltaTime;
            Vector2 newDeltaPosition = (elapsedTime / MOVE_TIME) * deltaPosition;
            Vector2 currentPosition = oldPosition + newDeltaPosition;
            rb.MovePosition(currentPosition);
        }
        rb.MovePosition(newPosition);
        
        isMoveRoutineRunning = false;
    }

}
