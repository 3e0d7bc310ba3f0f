using UnityEngine;

public class DynamicSorting : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
        InitSpriteRenderer();
    }

    // Update is called once per frame
    void Update()
    {
        SortInLayer();
    }

    void InitSpriteRenderer()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void SortInLayer()
    {
        // A larger y gives a lower order, so sprites further down draw on top; each 0.2 units of
        // height is one step of 5.
        spriteRenderer.sortingOrder = -Mathf.RoundToInt((transform.position.y - 0.5f) * 5) * 5;
    }
}
