// Stand-in for the Unity engine: tilemaps, UI images, scene loading, the audio mixer and events.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Tilemaps
{
    // Blank placeholder tiles, told apart by name
    public class TileBase : Object
    {
    }

    public class Tile : TileBase
    {
    }

    public class Tilemap : Component
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        // The Grid on the parent
        public GridLayout layoutGrid
        {
            get { return transform.parent.GetComponent<GridLayout>(); }
        }

        // The box around the cells that hold tiles; max is exclusive
        public BoundsInt cellBounds
        {
            get
            {
                // Bounds are worked out from the occupied cells on every read and z stays 0,
                // whereas Unity keeps its bounds until CompressBounds is called.
                if (tiles.Count == 0)
                {
                    return new BoundsInt();
                }
                return new BoundsInt
                {
                    xMin = tiles.Keys.Min(c => c.x),
                    yMin = tiles.Keys.Min(c => c.y),
                    xMax = tiles.Keys.Max(c => c.x) + 1,
                    yMax = tiles.Keys.Max(c => c.y) + 1
                };
            }
        }

        public TileBase GetTile(Vector3Int position)
        {
            return tiles.TryGetValue(position, out TileBase tile) ? tile : null;
        }

        public bool HasTile(Vector3Int position)
        {
            return tiles.ContainsKey(position);
        }

        // null clears the cell
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
            {
                tiles.Remove(position);
            }
            else
            {
                tiles[position] = tile;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene activeScene;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        // Takes effect at the end of the frame
        public static void LoadScene(string sceneName)
        {
            Host.sceneToLoad = sceneName;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored, so this always returns true; Unity returns false for a parameter the
        /// mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return values.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
    }
}
