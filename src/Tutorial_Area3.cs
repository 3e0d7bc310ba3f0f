/*
 * Runs a two-step tutorial with the same flow as Tutorial_Area2, minus the sprite swap. Demo 1
 * bobs vertically in local space and demo 2 sweeps horizontally in world space. ClickNext queues a
 * step change that Update applies, and finishing or ClickSkip destroys the object, re-enables
 * PlayerSwipeMovement and hides the cover.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tutorial_Area3 : MonoBehaviour
{
    private PlayerSwipeMovement playerSwipeMovement;

    /// <summary>
    /// Local y range for demo 1, a span of one unit.
    /// </summary>
    float Demo1YMin = -1.5f;
    float Demo1YMax = -0.5f;

    /// <summary>
    /// World x range for demo 2, centered on 0.
    /// </summary>
    float Demo2XMin = -1.0f;
    float Demo2XMax = 1.0f;

    int tutorialState = 1;

    private GameObject tutorialPart1;
    private GameObject tutorialPart2;

    private SpriteRenderer tutorialPart1Icon;
    private SpriteRenderer tutorialPart2Icon;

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

        tutorialPart2.SetActive(false);

        // The cover stays up until the tutorial finishes or is skipped.
        cover.gameObject.SetActive(true);

        playerSwipeMovement = GameObject.Find("Player").GetComponent<PlayerSwipeMovement>();
        playerSwipeMovement.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {       
        if(tutorialState == 1)
        {
            // At speed 4.25 a full cycle takes about 1.48 s; t 1 puts the demo at y -0.5.
            float t = (Mathf.Sin(Time.time * 4.25f) + 1.0f) / 2.0f;

            float yIndicator = (Demo1YMax - Demo1YMin) * t + Demo1YMin;

            tutorialPart1Icon.transform.localPosition = new Vector3(tutorialPart1Icon.transform.localPosition.x, yIndicator, 0.0f);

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
            // Slower cycle of about 2.79 s; t 0.5 centers the demo at x 0.
            float t = (Mathf.Sin(Time.time * 2.25f) + 1.0f) / 2.0f;

            float xIndicator = (Demo2XMax - Demo2XMin) * t + Demo2XMin;

            tutorialPart2Icon.transform.position = new Vector3(xIndicator, tutorialPart2Icon.transform.position.y, 0.0f);

            if (queueChangeState)
            {
                queueChangeState = false;
                tutorialState++;

                // tutorialState is now 3, so the next Update runs the cleanup branch.
                tutorialPart2.SetActive(false);
            }
        }
        else
        {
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
        queueChangeState = true;
    }
}
