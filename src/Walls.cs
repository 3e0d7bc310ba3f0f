/*
 * Picks a wall's sprite once at Start from wallType. Type1 and Type2 use their assigned sprites,
 * and Invisible clears the sprite so nothing is drawn.
 */
using UnityEngine;

public class Walls : MonoBehaviour
{
    public Sprite wallSprite1;
    public Sprite wallSprite2;

    public WallType wallType = WallType.Type1;

    private SpriteRenderer spriteRenderer;

    void Start()
    {
        // Uses the first SpriteRenderer found on this object or its children.
        spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();

        UpdateWallSprite();
    }

    
    /// <summary>
    /// Called only from Start, so changing wallType later does not change the sprite.
    /// </summary>
    void UpdateWallSprite()
    {
        switch (wallType)
        {
            case WallType.Type1:
                spriteRenderer.sprite = wallSprite1;
                break;
            case WallType.Type2:
                spriteRenderer.sprite = wallSprite2;
                break;
            case WallType.Invisible:
                spriteRenderer.sprite = null;
                break;
            default:
                break;
        }
    }
}

public enum WallType
{
    Type1,
    Type2,
    Invisible
}
