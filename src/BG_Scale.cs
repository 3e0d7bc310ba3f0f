/*
 * Pulses the object's x and y scale between 1.3 and 1.4 along a sine wave, one cycle about every
 * 25 seconds.
 */
using UnityEngine;

public class BG_Scale : MonoBehaviour
{
    float minScale = 1.3f;
    float maxScale = 1.4f;

    void Update()
    {
        float scaleDif = maxScale - minScale;
        float t = (Mathf.Sin(Time.time*0.25f) + 1)*0.5f;
        float newScale = scaleDif*t + minScale;

        Vector3 newScaleVec = new Vector3(newScale, newScale, 1f);
        transform.localScale = newScaleVec;
    }
}
