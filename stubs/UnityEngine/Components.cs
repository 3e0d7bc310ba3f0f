// Stand-in for the Unity engine: renderers, animation, sound, particles, 2D physics bodies and the grid. They hold their state; nothing is drawn and sounds are printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Blank placeholder art
    public class Sprite : Object
    {
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public bool flipX;
        public int sortingOrder;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public float speed = 1;
        public string state;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void PlayInFixedTime(string stateName, int layer, float fixedTime)
        {
            state = stateName;
        }
    }

    public class AudioSource : Behaviour
    {
        public void Play()
        {
            Console.WriteLine("play " + gameObject.name);
        }

        public void Stop()
        {
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class Rigidbody2D : Component
    {
        // Moves x and y at once
        public void MovePosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    // A box of size centred on the position
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    // Cells of 1 x 1
    public class GridLayout : Behaviour
    {
        public Vector3Int WorldToCell(Vector3 position)
        {
            return new Vector3Int((int)Math.Floor(position.x), (int)Math.Floor(position.y), 0);
        }

        // The cell's corner
        public Vector3 CellToWorld(Vector3Int cell)
        {
            return new Vector3(cell.x, cell.y, 0);
        }
    }

    public class Grid : GridLayout
    {
    }

    public struct BoundsInt
    {
        public int xMin;
        public int yMin;
        public int xMax;
        public int yMax;
    }
}
