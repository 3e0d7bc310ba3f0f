/*
 * Runs a three-step tutorial that blocks player movement until it ends. Start disables the
 * PlayerSwipeMovement on the "Player" object and shows the cover. Each Update animates the current
 * step's icon along a sine wave. ClickNext only queues an advance, which Update applies on its
 * next frame by swapping which part is active. After step 3, or at once on ClickSkip, the object
 * is destroyed, movement is re-enabled and the cover is hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tutorial_Area1 : MonoBehaviour
{

    private PlayerSwipeMovement playerSwipeMovement;

    /// <summary>
    /// World x range for the step 1 swipe icon.
    /// </summary>
    float indicatorXMin = -3.0f;
    float indicatorXMax = 2.0f;
    /// <summary>
    /// Indicator x from the previous frame, used to tell rightward from leftward motion; the first
    /// frame compares against 0.
    /// </summary>
    float lastXIndicator = 0f;

    float exitYMin = -4f;
    float exitYMax = -2.5f;

    float fishYMin = -2f;
    float fishYMax = -0.5f;

    /// <summary>
    /// Values 1 to 3 are the steps; any other value runs the cleanup branch on the next Update.
    /// </summary>
    int tutorialState = 1;

    private GameObject tutorialPart1;
    private GameObject tutorialPart2;
    private GameObject tutorialPart3;

    private SpriteRenderer tutorialPart1Icon;
    private SpriteRenderer tutorialPart2Icon;
    private SpriteRenderer tutorialPart3Icon;

    public GameObject cover;
    /// <summary>
    /// Set by ClickNext and consumed in Update, so a step change happens inside the frame loop
    /// rather than in the button callback.
    /// </summary>
    bool queueChangeState = false;

    // Start is called before the first frame update
    void Start()
    {
        tutorialPart1 = transform.Find("TutorialPart1").gameObject;
        tutorialPart2 = transform.Find("TutorialPart2").gameObject;
        tutorialPart3 = transform.Find("TutorialPart3").gameObject;

        tutorialPart1.SetActive(true);
        tutorialPart2.SetActive(true);
        tutorialPart3.SetActive(true);

        tutorialPart1Icon = tutorialPart1.transform.Find("SwipeIndicator").GetComponent<SpriteRenderer>();
        tutorialPart2Icon = tutorialPart2.transform.Find("exit_0").GetComponent<SpriteRenderer>();
        tutorialPart3Icon = tutorialPart3.transform.Find("Fish").GetComponent<SpriteRenderer>();

        // Icons start hidden; each one is enabled in Update only once its step runs.
        tutorialPart1Icon.enabled = false;
        tutorialPart2Icon.enabled = false;
        tutorialPart3Icon.enabled = false;

        // Only part 1 stays active, so only step 1 shows at start.
        tutorialPart2.SetActive(false);
        tutorialPart3.SetActive(false);

        // GameObject.Find needs an active object named "Player" here; swiping stays off until the
        // tutorial ends.
        playerSwipeMovement = GameObject.Find("Player").GetComponent<PlayerSwipeMovement>();
        playerSwipeMovement.enabled = false;

        cover.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        // t oscillates between 0 and 1. For example, at Time.time 0 the sine is 0, so t is 0.5.
        float t = (Mathf.Sin(Time.time * 4.25f) + 1.0f) / 2.0f;

        if(tutorialState == 1)
        {
            // Interpolates from indicatorXMin to indicatorXMax: t 0 gives -3, t 1 gives 2 and t
            // 0.5 gives -0.5.
            float xIndicator = (indicatorXMax - indicatorXMin) * t + indicatorXMin;

            tutorialPart1Icon.transform.position = new Vector3(xIndicator, tutorialPart1Icon.transform.position.y, 0.0f);

            // While x is decreasing the icon is hidden, so it is seen only while sweeping
            // rightward.
            if(xIndicator < lastXIndicator)
            {
                tutorialPart1Icon.enabled = false;
            }
            else
            {
                tutorialPart1Icon.color = new Color(1, 1, 1, 1);
                tutorialPart1Icon.enabled = true;

                // In the lower half of the sweep the icon fades in with alpha = t / 0.5, so t 0.25
                // gives alpha 0.5; from t 0.5 upward it stays opaque.
                if(t < 0.5f)
                {
                    float alpha = t / 0.5f;
                    tutorialPart1Icon.color = new Color(1, 1, 1, alpha);
                }
            }

            lastXIndicator = xIndicator;

            // A queued click is applied after this frame's animation, hiding part 1 and showing
            // part 2.
            if(queueChangeState)
            {
                queueChangeState = false;
                tutorialState++;

                tutorialPart1.SetActive(false);
                tutorialPart2.SetActive(true);
            }
        }
        else if(tutorialState == 2)
        {
            // Maps the same t to a local y between -4 and -2.5, for example t 0.5 gives -3.25;
            // step 2 moves in local space while steps 1 and 3 move in world space.
            float yIndicator = (exitYMax - exitYMin) * t + exitYMin;

            tutorialPart2Icon.transform.localPosition = new Vector3(tutorialPart2Icon.transform.localPosition.x, yIndicator, 0.0f);
            tutorialPart2Icon.enabled = true;

            if(queueChangeState)
            {
                queueChangeState = false;
                tutorialState++;

                tutorialPart2.SetActive(false);
                tutorialPart3.SetActive(true);
            }
        }
        else if(tutorialState == 3)
        {
            // The fish icon bobs in world y between -2 and -0.5.
            float yIndicator = (fishYMax - fishYMin) * t + fishYMin;

            tutorialPart3Icon.transform.position = new Vector3(tutorialPart3Icon.transform.position.x, yIndicator, 0.0f);
            tutorialPart3Icon.enabled = true;

            if (queueChangeState)
            {
                queueChangeState = false;
                tutorialState++;

                // No part is shown after step 3, and the next Update reaches the cleanup branch.
                tutorialPart3.SetActive(false);
            }
        }
        else
        {
            // Destroy takes effect at the end of the frame, so the two lines below still run.
            Destroy(gameObject);
            playerSwipeMovement.enabled = true;
            cover.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ends the tutorial at once from any step, with the same cleanup as the last Update branch.
    /// </summary>
    public void ClickSkip()
    {
        Destroy(gameObject);
        playerSwipeMovement.enabled = true;
        cover.gameObject.SetActive(false);

    }
    /// <summary>
    /// Only sets a flag, so several clicks before the next Update still advance a single step.
    /// </summary>
    public void ClickNext()
    {
        queueChangeState = true;
    }
}
