using UnityEngine;
using System.Collections.Generic;
using System;

/* Struct that supports composites of similar icons */
[Serializable]
public class TileType
{
    public string type;
    public bool composite; //decal / multi ID storage
    public List<GameObject> quads;
    public bool traversable; //Used for enemy behavior in pathfinding

    //ID bound lookup function, accessor
    public GameObject GetQuad(string ID)
    {
        //Only for composite fields
        if (composite)
        {
            //Look through quads for correct ID bind
            foreach (GameObject quad in quads)
            {
                if(quad.name == ID)
                {
                    return quad;
                }
            }
        }
        else if(quads.Count > 0)
        {
            //Return default element
            return quads[0];
        }

        return null;
    }
}

/* Wrapper that enables nested list input in inspector */
[Serializable]
public class TypeList
{
    public List<TileType> types = new List<TileType>();

    public TileType GetType(string query)
    {
        foreach (TileType type in types)
        {
            if (type.type == query) return type;
        }

        return null;
    }

    public bool ValidType(string check)
    {
        if (GetType(check) != null) return true;
        return false;
    }
}

/* Intermediate class that supports composite loading of tiles */
public class Quad
{
    public string quad;
    public string id;

    public Quad(string quad_in, string id_in)
    {
        quad = quad_in;
        id = id_in;
    }
}
