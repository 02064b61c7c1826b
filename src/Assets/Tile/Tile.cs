/*
 * Holds one grid cell's coordinate, terrain type string, decor string and the GameObject spawned
 * for it.
 */
using UnityEngine;

public class Tile
{
    public Vector2 coord;
    public string terrain;
    public string decor;
    public GameObject tile;

    public Tile(Vector2 coord_in, GameObject tile_in, string terrain_in = "", string decor_in = "")
    {
        coord = coord_in;
        terrain = terrain_in;
        decor = decor_in;
        tile = tile_in;
    }
}
