/*
 * Pulses and sways its object each frame. Scale swings between 0.5 and 1.0 (0.75 ± 0.25), and
 * rotation swings ±15° about z at twice that rate.
 */
using UnityEngine;

public class PlayerStarHighlight : MonoBehaviour
{
    public float scaleMagnifier = 0.25f;
    public float rotationSpeed = 2.0f;
    public float maxRotation = 15f;

    // Update is called once per frame
    void Update()
    {
        float timeSin = Mathf.Sin(Time.time);
        Vector3 newScale = new Vector3(
            timeSin * scaleMagnifier + 0.75f,
            timeSin * scaleMagnifier + 0.75f,
            1
        );
        transform.localScale = newScale;

        transform.rotation = Quaternion.Euler(0,0,maxRotation * Mathf.Sin(Time.time * rotationSpeed));
    }
}
