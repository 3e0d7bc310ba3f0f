/*
 * Stores a conveyor's push direction and the sides it may not be entered from, both in the belt's
 * unrotated frame. Start turns the z rotation into a quarter-turn angle once, and the Oriented
 * getters rotate the plain vectors by that angle to give world directions. A rotation that is not
 * a quarter turn leaves orientation at 0, so the oriented and plain vectors then match.
 */
using UnityEngine;


public class ConveyorBelt : MonoBehaviour
{
    public enum Dir
    {
        Up, Down, Left, Right
    }

    public Dir pushDirection;
    public Dir[] forbiddenEnterFromDirections;

   

    /// <summary>
    /// Degrees about z, one of 0, 90, 180 or 270, set once in Start.
    /// </summary>
    float orientation;

    void Start()
    {
        Vector2 directionVec;

        //Initial Direction
        directionVec = new Vector2(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad),
            Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad));
        directionVec.Normalize();

        // Vector2 equality is tolerant, so the rotated vector matches at every quarter turn.
        if (directionVec == Vector2.up)
            orientation = 90;
        if (directionVec == Vector2.left)
            orientation = 180;
        if (directionVec == Vector2.down)
            orientation = 270;
        if (directionVec == Vector2.right)
            orientation = 0;


    }

    Vector2 orientVector(Vector2 directionVec)
    {
        // Example: orientation 90 turns Vector2.right (1, 0) into (0, 1).
        return Quaternion.Euler(0, 0, orientation) * directionVec;
    }



    public Vector2 GetPushDirectionVector()
    {
        return DirToVector(pushDirection);
    }

    public Vector2[] GetForbiddenEnterFromVectors()
    {
        // Holds one vector per listed direction, in the same order, and an empty list gives an
        // empty array.
        Vector2[] vectors = new Vector2[forbiddenEnterFromDirections.Length];

        for (int i = 0; i < forbiddenEnterFromDirections.Length; i++)
        {
            vectors[i] = DirToVector(forbiddenEnterFromDirections[i]);
        }

        return vectors;
    }

    private Vector2 DirToVector(Dir dir)
    {
        // Stays zero only for a value outside the four named directions.
        Vector2 vec = new Vector2();

        if (dir == Dir.Up)
            vec = Vector2.up;
        if (dir == Dir.Down)
            vec = Vector2.down;
        if (dir == Dir.Left)
            vec = Vector2.left;
        if (dir == Dir.Right)
            vec = Vector2.right;

        return vec;
    }


    //Oriented by the belt's rotation
    public Vector2 GetPushDirectionVectorOriented()
    {
        return orientVector(GetPushDirectionVector());
    }

    public Vector2[] GetForbiddenEnterFromVectorsOriented()
    {
        Vector2[] vectors = GetForbiddenEnterFromVectors();
        Vector2[] orientedVectors = new Vector2[vectors.Length];

        for (int i = 0; i < vectors.Length; i++)
        {
            orientedVectors[i] = orientVector(vectors[i]);
        }

        return orientedVectors;
    }

}
