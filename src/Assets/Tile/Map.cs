/*
 * Stores a map's tile types as texture pixels, each pixel's RGB hex string naming the type at that
 * coordinate. The copy constructor duplicates the source texture, so SetTypeAtCoord edits only the
 * copy; ContainsCoord bounds coordinates before pixel access.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Map
{
    public int id;
    public Texture2D tex;
    [HideInInspector]
    public Vector2 size;

    public TextAsset waves;
    [HideInInspector]
    public BaseAgent baseAgent;

    public bool editing; //logic flag

    //Tiles keyed by coord
    public Dictionary<Vector2, Tile> tiles = new Dictionary<Vector2, Tile>();

    public Map(Map mapIn)
    {
        DuplicateTex(mapIn.tex);
        waves = mapIn.waves;

        editing = mapIn.editing;
    }

    //Replicate an input texture2D then bind to new ref
    private void DuplicateTex(Texture2D texIn)
    {
        tex = new Texture2D(texIn.width, texIn.height, texIn.format, false);
        Graphics.CopyTexture(texIn, tex);

        // ContainsCoord checks coordinates against size, which mirrors the texture's pixel
        // dimensions.
        size = new Vector2(tex.width, tex.height);
    }

    //Returns true if has ref to texture position
    public bool ContainsCoord(Vector2 coord)
    {
        // Valid coordinates run from 0 to size minus one, so a 16x16 texture rejects x = 16.
        if (coord.x < 0) return false;
        if (coord.x >= size.x) return false;

        if (coord.y < 0) return false;
        if (coord.y >= size.y) return false;

        return true;
    }

    public string GetTypeAtCoord(Vector2 coord)
    {
        return ToType(tex.GetPixel((int)coord.x, (int)coord.y));
    }

    public void SetTypeAtCoord(Tile tile, string type)
    {
        SetTypeAtCoord(tile.coord, type);
    }

    public void SetTypeAtCoord(Vector2 coord, string type)
    {
        Color col;
        // ToType yields bare hex such as "FF0000", and the "#" prefix restores HTML colour form
        // for parsing.
        ColorUtility.TryParseHtmlString("#" + type, out col);
        tex.SetPixel((int)coord.x, (int)coord.y, col);
    }

    private string ToType(Color col)
    {
        return ColorUtility.ToHtmlStringRGB(col);
    }
}
