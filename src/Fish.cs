/*
 * A collectible fish that bobs over its start height until something enters its trigger. The first
 * entry plays the sound and particles, hides the sprite, adds to LevelController's count and fills
 * the top-panel icon for that new count. The object is destroyed two seconds later, and isActive
 * blocks a second pickup in that window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Fish : MonoBehaviour
{
    public AudioSource coinPickupAudio;
    private bool isActive;
    private SpriteRenderer spriteRenderer;
    private LevelController levelController;

    private Image fish1;
    private Image fish2;
    private Image fish3;
    public Sprite fish;
    
    private float baseY;

    private ParticleSystem fishEffect;

    // Start is called before the first frame update
    void Start()
    {
        isActive = true;
        spriteRenderer = transform.GetComponent<SpriteRenderer>();
        levelController = GameObject.Find("LevelController").GetComponent<LevelController>();
		baseY = transform.position.y;
        
        // The three icon Images are found by name, so Fish1 to Fish3 must exist in the scene.
        fish1 = GameObject.Find("Fish1").GetComponent<Image>();
        fish2 = GameObject.Find("Fish2").GetComponent<Image>();
        fish3 = GameObject.Find("Fish3").GetComponent<Image>();

        fishEffect = transform.Find("Fish_Particles").GetComponent<ParticleSystem>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (isActive)
        {
            isActive = false;
            coinPickupAudio.Play();
            spriteRenderer.enabled = false;
            // The count is raised before UpdateSprites reads it, so the icon filled is the one for
            // this fish.
            levelController.FishCollected();
            fishEffect.Play();
            UpdateSprites();
            StartCoroutine("WaitSeconds");
            
        }
    }

    IEnumerator WaitSeconds()
    {
        // permits the particle system to complete its trajectory before destroying the coin
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }

    // Change coin position to vibrate
    void Update()
    {
        // The offset swings ±0.1 units around baseY with a period of 2π/3, about 2.1 s.
        float newY = Mathf.Sin(Time.time * 3f);
        float dist = 0.1f;
		if(spriteRenderer){
			var position = spriteRenderer.gameObject.transform.position;
			spriteRenderer.transform.position = new Vector3(position.x,
                baseY + newY * dist ,position.z);
        }
    }

    // Updates the fish icons on the top panel
    private void UpdateSprites()
    {
        int fishCollected = levelController.GetFishCollected();

        // A count of 1, 2 or 3 fills the matching icon, and any other count changes none.
        if (fishCollected == 1)
        {
            fish1.sprite = fish;
        }
        if (fishCollected == 2)
        {
            fish2.sprite = fish;
        }
        if (fishCollected == 3)
        {
            fish3.sprite = fish;
        }
    }
}
