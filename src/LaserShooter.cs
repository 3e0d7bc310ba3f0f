/*
 * Fires a laser every frame from the shooter's tile in the direction its z rotation faces,
 * stopping at the first cell TileController says blocks lasers. Start snaps the rotation to a
 * quarter turn and caches the beam sprite's starting position and y scale. A rotation off the
 * quarter turns leaves the direction None, and Update then returns before touching the beam. The
 * walk records the free cells and the end cell for the two getters, and the distance it counts
 * sets the beam length and the particle position.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaserShooter : MonoBehaviour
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
    public SpriteRenderer laserShotSprite;
    TileController tileController;
    ParticleSystem particles;

    Vector3Int laserEndTile;
    private List<Vector3Int> laserTiles = new List<Vector3Int>();

    Vector3 startPosition;
    float startYScale;

    /// <summary>
    /// Shifts the beam start 0.32 units out from the shooter and lengthens any nonzero beam by
    /// 0.18.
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
        laserEndTile = stepTile; //exit at zero dist


        if (laserDirection == LaserDir.Up)
        {
            directionTile = Vector3Int.up;
            // Rotations 0, 180, 90 and 270 turn the sprite's local y axis up, down, left and
            // right, so scaling y stretches it along the beam.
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
        // This sentinel stays if no blocking cell appears within 100 steps, and dist then ends at
        // 100.
        laserEndTile = new Vector3Int(1000,1000,1000);
        // dist counts free cells, so a blocker in the very next cell gives dist 0 and a
        // zero-length beam.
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

        bool wall = tileController.isTileWallOrBlock(laserEndTile); 

        bool specialCase = laserDirection == LaserDir.Down && wall;

        // Example: three free cells downward onto a wall give 3 - 0.25 + 0.18 = 2.93.
        if (dist > 0 && specialCase)
            dist -= 0.25f;


        //LaserOffset
        if (dist > 0)
            dist += startOffset;

        // From the end cell's middle, the branches below pull the particles back toward the
        // shooter by 0.45, or up by 0.8 when a downward beam hits a wall.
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
        float curWidth = minWidth + ( Mathf.Sin(Time.time * 10f) + 1) * 0.5f * (maxWidth - minWidth);
        // Length example: dist 3.18 with startYScale 1 gives a y scale of 6.36.
        laserShot.transform.localScale = new Vector3(curWidth,dist*startYScale*2f,transform.localScale.z);

        float minAlpha = 0.6f;
        float maxAlpha = 1f;
        // Alpha goes between 0.6 and 1 with a period of 2π/8, about 0.79 s, and the width above
        // uses 2π/10, about 0.63 s.
        float alpha = minAlpha + ( Mathf.Sin(Time.time * 8f) + 1) * 0.5f * (maxAlpha - minAlpha);
        laserShotSprite.color = new Color(1,1,1, alpha);
        
    }

    /// <summary>
    /// Returns the live list, so its contents change on the next Update.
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
