using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Tilemaps;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CrumbleTest
{
    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent;
        return obj.AddComponent<T>();
    }

    [Fact]
    public void CrossingACrackedTileStepsItDown()
    {
        Application.persistentDataPath = System.IO.Path.GetTempPath();
        Add<Game>("Game").audioMixer = new AudioMixer();
        Add<Camera>("Camera").gameObject.tag = "MainCamera";
        GameObject grid = Add<Grid>("Grid").gameObject;
        TileController tiles = Add<TileController>("TileController");
        tiles.floorTilemap = Add<Tilemap>("Floor", grid.transform);
        tiles.crackTilemap = Add<Tilemap>("Cracks", grid.transform);
        foreach (string field in new[] { "pinkUpTile", "pinkDownTile", "blueUpTile", "blueDownTile", "orangeUpTile", "orangeDownTile", "crackOneAway", "crackTwoAway", "crackThreeAway" })
        {
            typeof(TileController).GetField(field).SetValue(tiles, new Tile { name = field });
        }
        tiles.wallTiles = new Tile[0];
        for (int x = 0; x < 3; x++)
        {
            tiles.floorTilemap.SetTile(new Vector3Int(x, 0, 0), new Tile { name = "Floor" });
        }
        tiles.crackTilemap.SetTile(new Vector3Int(1, 0, 0), tiles.crackThreeAway);
        foreach (string name in new[] { "FallDeath", "LaserDeath", "SadMeow", "Conveyor", "TileCrack", "TileFall", "Error" })
        {
            Add<AudioSource>("Audio_" + name);
        }
        GameObject player = new GameObject("Player");
        player.transform.localPosition = new Vector3(0.5f, 0.5f, 0);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<PlayerSwipeMovement>().speed = 1;
        player.GetComponent<PlayerSwipeMovement>().playerWalkAudio = Add<AudioSource>("Audio_Walk");
        player.AddComponent<PlayerController>();
        Add<Animator>("Sprite", player.transform).gameObject.AddComponent<SpriteRenderer>();
        Add<SpriteRenderer>("BeginningCat", player.transform);

        for (int i = 0; i < 2; i++)
        {
            Input.PressKey(KeyCode.RightArrow);
            Host.Run(0.25f);
        }

        Assert.Equal(new Vector3Int(2, 0, 0), tiles.GetTileFromWorldState(player.transform.position));
        Assert.Equal(tiles.crackTwoAway, tiles.crackTilemap.GetTile(new Vector3Int(1, 0, 0)));
    }
}
