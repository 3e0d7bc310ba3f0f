/*
 * Drives the exit door's Animator between open and closed, and completes the level when something
 * enters its trigger while unlocked. SetLockedState stores the state. Called with
 * calledDuringFirstUpdate true, it jumps straight to an idle pose. Otherwise it sets IsClosing or
 * IsOpening, and a coroutine swaps that bool for IsClose or IsOpen once the matching clip's length
 * has passed. Start must run before SetLockedState, since it caches the Animator and the clip
 * lengths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class ExitDoor : MonoBehaviour
{
    LevelController levelController;
    Animator animator;

    /// <summary>
    /// True until the first animated SetLockedState call, which seeds the IsClose or IsOpen bool
    /// for the starting state.
    /// </summary>
    bool isInitial = true;
    float openingLength;
    float closingLength;
    public AnimationClip Opening;
    public AnimationClip Closing;
    // Start is called before the first frame update
    void Start()
    {
        levelController = GameObject.Find("LevelController").GetComponent<LevelController>();
        animator = gameObject.GetComponent<Animator>();
        openingLength = Opening.length;
        closingLength = Closing.length;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // A locked door ignores whatever enters the trigger.
        if (!locked)
        {
            levelController.LevelCompleted();
        }
    }
    bool locked;
    bool closingRunning;
    bool openingRunning;
    public void SetLockedState(bool lockedState, bool calledDuringFirstUpdate)
    {

        locked = lockedState;
        if (calledDuringFirstUpdate)
        {
            // Playing the idle state at time 0 skips any transition, so the level opens in the
            // right pose.
            if (locked)
            {
                animator.PlayInFixedTime("Door_Close_Idle", 0, 0f);
            }
            else
            {
                animator.PlayInFixedTime("Door_Idle", 0, 0f);
            }
        }
        else
        {
            animator.speed = 1;
            if (locked && isInitial)
            {
                animator.SetBool("IsClose", true);
            }
            else if(!locked && isInitial)
            {
                animator.SetBool("IsOpen", true);
            }
            isInitial = false;

            // The Running flags stop a new transition coroutine while one is pending; each is
            // cleared when its coroutine ends.
            if (locked && !closingRunning)
            {
                // A repeated lock while a close is pending does nothing, since closingRunning is
                // still set.
                animator.SetBool("IsClosing", true);
                animator.SetBool("IsOpen", false);
                closingRunning = true;
                // Each transition waits for the length of its own clip.
                StartCoroutine(IsClosingFinish(closingLength));




            }
            else if (!locked && !openingRunning)
            {

                animator.SetBool("IsOpening", true);
                animator.SetBool("IsClose", false);
                openingRunning = true;
                StartCoroutine(IsOpeningFinish(openingLength));


            }
        }
    }

    public bool GetLockedState()
    {
        return locked;
    }

    IEnumerator IsClosingFinish(float Length)
    {
        yield return new WaitForSeconds(Length);
        animator.SetBool("IsClosing", false);
        animator.SetBool("IsClose", true);
        closingRunning = false;
    }
    IEnumerator IsOpeningFinish(float Length)
    {
        yield return new WaitForSeconds(Length);
        animator.SetBool("IsOpening", false);
        animator.SetBool("IsOpen", true);
        openingRunning = false;
    }
}
