/*
 * Emits a laser from the redirector's tile along its z rotation, but only while TileController
 * reports a laser ending on that tile. Start snaps the rotation to one of four directions and
 * caches the beam sprite's start position and y scale. Each Update walks cells outward to the
 * first laser-blocking one and keeps the free cells and the end cell for the getters. It then sets
 * the beam's rotation, length, width and alpha, and places the impact particles.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaserRedirector : MonoBehaviour
{
    public enum LaserDir
    {
        None,
        Up,
        Down,
        Left,
        Right
    }

    private LaserDir laserDirection;
    public GameObject laserShot;
    TileController tileController;
    ParticleSystem particles;
    public SpriteRenderer laserShotSprite;

    Vector3Int laserEndTile;
    private List<Vector3Int> laserTiles = new List<Vector3Int>();

    Vector3 startPosition;
    float startYScale;

    /// <summary>
    /// The beam sprite is placed 0.5 - 0.18 = 0.32 units toward the firing direction, and 0.18 is
    /// added back to any nonzero beam length.
    /// </summary>
    float startOffset = 0.18f; //negative
    void Start()
    {
        startYScale = laserShot.transform.localScale.y;
        startPosition = laserShot.transform.position;

        tileController = GameObject.Find("TileController").GetComponent<TileController>();

        laserShotSprite = laserShot.GetComponent<SpriteRenderer>();

        Vector2 directionVec;

        //Initial Direction
        directionVec = new Vector2(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad),
            Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad));
        directionVec.Normalize();

        particles = transform.Find("LaserParticles").GetComponent<ParticleSystem>();
        

        // Vector2 equality is tolerant, so the rotated vector matches at every quarter turn.
        if (directionVec == Vector2.up)
            laserDirection = LaserDir.Up;
        if (directionVec == Vector2.left)
            laserDirection = LaserDir.Left;
        if (directionVec == Vector2.down)
            laserDirection = LaserDir.Down;
        if (directionVec == Vector2.right)
            laserDirection = LaserDir.Right;
    }


    void Update()
    {

        Vector3Int directionTile;

        Vector3Int stepTile = tileController.GetTileFromWorldState(transform.position);
        // If laserDirection is None, Update returns below with the end cell left at the
        // redirector's own cell.
        laserEndTile = stepTile; //exit at zero dist


        if (laserDirection == LaserDir.Up)
        {
            directionTile = Vector3Int.up;
            // Each rotation points the sprite's local up axis along the beam, which is why the y
            // scale sets its length.
            laserShot.transform. eulerAngles = new Vector3(0,0,0);
            laserShot.transform.position = startPosition + new Vector3(0, 0.5f-startOffset, 0);
        }
        else if (laserDirection == LaserDir.Down)
        {
            directionTile = Vector3Int.down;
            laserShot.transform. eulerAngles = new Vector3(0,0,180);
            laserShot.transform.position = startPosition + new Vector3(0, -0.5f+startOffset, 0);
        }
        else if (laserDirection == LaserDir.Left)
        {
            directionTile = Vector3Int.left;
            laserShot.transform. eulerAngles = new Vector3(0,0,90);
            laserShot.transform.position = startPosition + new Vector3(-0.5f+startOffset, 0, 0);
        }
        else if (laserDirection == LaserDir.Right)
        {
            directionTile = Vector3Int.right;
            laserShot.transform.eulerAngles = new Vector3(0,0,270);
            laserShot.transform.position = startPosition + new Vector3(0.5f-startOffset, 0, 0);
        }
        else
            return;

        float dist = 0;
        laserTiles.Clear();
        // This far-off sentinel is kept when no blocking cell is found or the redirector is unlit.
        laserEndTile = new Vector3Int(1000,1000,1000);

        // Example: facing right on cell (0,0) with a blocker at (4,0), cells 1 to 3 are added and
        // the loop breaks with dist 3 and the end cell at (4,0).
        if(tileController.CheckIfLaserEndTile(stepTile)){

            for (; dist < 100; dist += 1)
        {
            stepTile += directionTile;
            if (tileController.DoesTileBlockLasers(stepTile))
            {
                laserEndTile = stepTile;
                break;
            }
            laserTiles.Add(stepTile);
        }
        }else
        {
            dist = 0;
        }

        bool wall = tileController.isTileWallOrBlock(laserEndTile); 

        // A downward beam ending on a wall or block is shortened by 0.25, so dist 3 becomes 3 -
        // 0.25 + 0.18 = 2.93.
        bool specialCase = laserDirection == LaserDir.Down && wall;

        if (dist > 0 && specialCase)
            dist -= 0.25f;


        //LaserOffset
        if (dist > 0)
            dist += startOffset;

        // From the end cell's middle, the particles are pulled 0.45 back toward the redirector, or
        // moved up 0.8 for a downward beam ending on a wall.
        particles.transform.position = tileController.GetWorldFromTileState(laserEndTile) + new Vector3(0.5f, 0.5f, 0); //middle of block


        if (laserDirection == LaserDir.Right)
        {
            particles.transform.position -= new Vector3(0.45f, 0, 0);
        }
        if (laserDirection == LaserDir.Left)
        {
            particles.transform.position -= new Vector3(-0.45f, 0, 0);
        }
        if (laserDirection == LaserDir.Up)
        {
            particles.transform.position -= new Vector3(0, 0.45f, 0);
        }
        if (laserDirection == LaserDir.Down && wall)
        {
            particles.transform.position -= new Vector3(0, -0.8f, 0);
        }
        if (laserDirection == LaserDir.Down && !wall)
        {
            particles.transform.position -= new Vector3(0, -0.45f, 0);
        }


        if(!particles.isPlaying)
            particles.Play();

        //laser scaling
        float minWidth = 0.2f;
        float maxWidth = 0.25f;
        // Width swings between 0.2 and 0.25 with a period of about 0.63 s, and alpha below swings
        // between 0.6 and 1 about every 0.79 s.
        float curWidth = minWidth + ( Mathf.Sin(Time.time * 10f) + 1) * 0.5f * (maxWidth - minWidth);
        // With dist 0 the y scale is zero, so an unlit redirector shows no beam.
        laserShot.transform.localScale = new Vector3(curWidth,dist*startYScale*2f,transform.localScale.z);

        float minAlpha = 0.6f;
        float maxAlpha = 1f;
        float alpha = minAlpha + ( Mathf.Sin(Time.time * 8f) + 1) * 0.5f * (maxAlpha - minAlpha);
        laserShotSprite.color = new Color(1,1,1, alpha);

    }

    /// <summary>
    /// Returns the same list that each Update clears and refills, so it holds the latest frame's
    /// cells.
    /// </summary>
    public List<Vector3Int> GetLaserTilesPositions()
    {
        return laserTiles;
    }
    public Vector3Int GetLaserEndTilePosition()
    {
        return laserEndTile;
    }

}
