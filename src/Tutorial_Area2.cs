/*
 * Runs a two-step tutorial with the same flow. Start hides the second part, shows the cover and
 * disables PlayerSwipeMovement. Update animates the current demo sprite and applies advances
 * queued by ClickNext, and finishing or skipping destroys the object and restores movement. In
 * step 2 the demo also swaps sprites after two seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tutorial_Area2 : MonoBehaviour
{

    private PlayerSwipeMovement playerSwipeMovement;

    float Demo1YMin = -1.25f;
    float Demo1YMax = 0.5f;

    float Demo2XMin = -0.5f;
    float Demo2XMax = 0.5f;

    /// <summary>
    /// Values 1 and 2 are the steps; any other value runs the cleanup branch.
    /// </summary>
    int tutorialState = 1;

    /// <summary>
    /// Seconds spent in step 2, summed from Time.deltaTime; counting starts only when step 2 is
    /// reached and the timer is never reset.
    /// </summary>
    float tutorialPart2Timer = 0;

    private GameObject tutorialPart1;
    private GameObject tutorialPart2;

    private SpriteRenderer tutorialPart1Icon;
    private SpriteRenderer tutorialPart2Icon;

    /// <summary>
    /// demo2Part1 shows for the first two seconds of step 2, and demo2Part2 shows after that.
    /// </summary>
    public Sprite demo2Part1;
    public Sprite demo2Part2;

    public GameObject cover;
    bool queueChangeState = false;

    // Start is called before the first frame update
    void Start()
    {
        tutorialPart1 = transform.Find("TutorialPart1").gameObject;
        tutorialPart2 = transform.Find("TutorialPart2").gameObject;

        tutorialPart1.SetActive(true);
        tutorialPart2.SetActive(true);

        tutorialPart1Icon = tutorialPart1.transform.Find("LaserDemo1").GetComponent<SpriteRenderer>();
        tutorialPart2Icon = tutorialPart2.transform.Find("LaserDemo2").GetComponent<SpriteRenderer>();

        // Only part 1 stays active at start; unlike Tutorial_Area1, the icon renderers are left
        // enabled.
        tutorialPart2.SetActive(false);

        cover.gameObject.SetActive(true);

        playerSwipeMovement = GameObject.Find("Player").GetComponent<PlayerSwipeMovement>();
        playerSwipeMovement.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {       
        if(tutorialState == 1)
        {
            // Step 1 oscillates faster than step 2. It maps t to a local y between -1.25 and 0.5,
            // so t 0.5 gives -0.375.
            float t = (Mathf.Sin(Time.time * 2.25f) + 1.0f) / 2.0f;

            float yIndicator = (Demo1YMax - Demo1YMin) * t + Demo1YMin;

            tutorialPart1Icon.transform.localPosition = new Vector3(tutorialPart1Icon.transform.localPosition.x, yIndicator, 0.0f);

            if (queueChangeState)
            {
                queueChangeState = false;
                tutorialState++;

                tutorialPart1.SetActive(false);
                tutorialPart2.SetActive(true);
            }
        }
        else if(tutorialState == 2)
        {
            // At speed 1.25 one full sweep takes about 2π/1.25 ≈ 5.03 s, moving the demo in world
            // x between -0.5 and 0.5.
            float t = (Mathf.Sin(Time.time * 1.25f) + 1.0f) / 2.0f;

            float xIndicator = (Demo2XMax - Demo2XMin) * t + Demo2XMin;

            tutorialPart2Icon.transform.position = new Vector3(xIndicator, tutorialPart2Icon.transform.position.y, 0.0f);

            tutorialPart2Timer += Time.deltaTime;

            // The two checks are complementary, so exactly one sprite is set each frame; at
            // exactly 2.0 s the second sprite is chosen.
            if(tutorialPart2Timer < 2)
            {
                tutorialPart2Icon.sprite = demo2Part1;
            }
            if(tutorialPart2Timer >= 2)
            {
                tutorialPart2Icon.sprite = demo2Part2;
            }

            if (queueChangeState)
            {
                queueChangeState = false;
                tutorialState++;

                tutorialPart2.SetActive(false);
            }
        }
        else
        {
            // Same cleanup as ClickSkip, reached once the state passes 2.
            Destroy(gameObject);
            playerSwipeMovement.enabled = true;
            cover.gameObject.SetActive(false);
        }
    }

    public void ClickSkip()
    {
        Destroy(gameObject);
        playerSwipeMovement.enabled = true;
        cover.gameObject.SetActive(false);

    }
    public void ClickNext()
    {
        // Only queues the advance; Update applies it on its next frame.
        queueChangeState = true;
    }
}
