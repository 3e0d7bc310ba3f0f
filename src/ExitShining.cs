using UnityEngine;

public class ExitShining : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    float currentTime = 0;
    void FixedUpdate()
    {
        currentTime += Time.fixedDeltaTime;
        // GetComponent runs every physics step; alpha goes as a triangle wave from 0.33 to 0 and
        // back over 2 seconds.
        gameObject.GetComponent<SpriteRenderer>().color = 
        new Color(1,1,1,Mathf.Abs(currentTime%2 - 1) * 0.33f );
    }
}
