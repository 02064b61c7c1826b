using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One entry per tile type. In harvestInfo the costs are gains, and in buildInfo they are charges.
/// </summary>
[Serializable]
public class ModInfo
{
    public string tileType; //terrain type
    public int rockCost;
    public int woodCost;
}

public class GameHandler : MonoBehaviour
{
    [HideInInspector]
    public EventHandler eventHandler;
    [HideInInspector]
    public MapHandler mapHandler;
    [HideInInspector]
    public WaveHandler waveHandler;
    [HideInInspector]
    public Map map;

    //Map info list
    public List<Vector2> spawn;
    public Vector2 target; 

    //Users currency, playable map resources
    public int rockInv;
    public int woodInv;
    public Decor rockDecor;
    public Decor woodDecor;

    //Lists of available build, harvesting, info
    public List<ModInfo> harvestInfo = new List<ModInfo>();
    public List<ModInfo> buildInfo = new List<ModInfo>();

    void Start()
    {
        eventHandler = FindObjectOfType<EventHandler>();

        // A missing ID gives null, which the Update checks skip. An element with that ID that is
        // not a Decor makes the cast throw.
        rockDecor = (Decor)eventHandler.FindElementWithID("STATUS ROCK");
        woodDecor = (Decor)eventHandler.FindElementWithID("STATUS WOOD");
    }

    void Update()
    {
        //Bind to text interactables
        if (rockDecor != null)
        {
            rockDecor.SetText(rockInv.ToString());
        }

        if (woodDecor != null)
        {
            woodDecor.SetText(woodInv.ToString());
        }
    }

    public void StartGame(Map mapIn)
    {
        map = new Map(mapIn);

        // EventHandler calls StartGame right after Instantiate, before this object's Start has
        // run, so these references are resolved here as well.
        eventHandler = FindObjectOfType<EventHandler>();
        mapHandler = gameObject.GetComponent<MapHandler>();
        waveHandler = gameObject.GetComponent<WaveHandler>();

        //Pass cost info to UI elements
        foreach(ModInfo info in harvestInfo)
        {
            //Bind specific decor elements to gains of this harvest
            Decor rockDecor = (Decor)eventHandler.FindElementWithID("CLEAR ROCK " + info.tileType);
            Decor woodDecor = (Decor)eventHandler.FindElementWithID("CLEAR WOOD " + info.tileType);

            //Update values (unstable approach)
            if (rockDecor != null)
            {
                rockDecor.SetText(info.rockCost.ToString());
            }

            if (woodDecor != null)
            {
                woodDecor.SetText(info.woodCost.ToString());
            }
        }

        foreach (ModInfo info in buildInfo)
        {
            //Bind specific decor elements to costs of this build
            Decor rockDecor = (Decor)eventHandler.FindElementWithID("PLACE ROCK " + info.tileType);
            Decor woodDecor = (Decor)eventHandler.FindElementWithID("PLACE WOOD " + info.tileType);

            //Update values (unstable approach)
            if (rockDecor != null)
            {
                rockDecor.SetText(info.rockCost.ToString());
            }

            if (woodDecor != null)
            {
                woodDecor.SetText(info.woodCost.ToString());
            }
        }
    }

    public void EndGame()
    {
        mapHandler.ClearMap();

        //Stop the ended game, only its map clears away (then destroys it)
        enabled = false;
        waveHandler.enabled = false;
        if (waveHandler.currentWave != null)
        {
            foreach (MobAgent agent in waveHandler.currentWave.agents) agent.enabled = false;
        }
    }

    public void Harvest(string tile)
    {
        ModInfo info = GetModInfo(tile, harvestInfo);

        if(info != null)
        {
            //Calculate change in resources
            rockInv += info.rockCost;
            woodInv += info.woodCost;
        }

        mapHandler.rangeIndicator.GetComponent<Renderer>().enabled = false;
        mapHandler.EditTerrain("000000");
    }

    public void Build(string tile)
    {
        ModInfo info = GetModInfo(tile, buildInfo);

        if (info != null)
        {
            //Calculate change in resources
            if(info.rockCost > rockInv || info.woodCost > woodInv)
            {
                return; //Cant build
            }

            rockInv -= info.rockCost;
            woodInv -= info.woodCost;
        }
        else return; //Cant build

        mapHandler.rangeIndicator.GetComponent<Renderer>().enabled = false;
        mapHandler.EditTerrain(tile);
    }

    //Helper function to find the desired mod given a terrain type
    public ModInfo GetModInfo(string tileType, List<ModInfo> list)
    {
        // The first entry with an equal tileType wins, so later duplicates are ignored. Returns
        // null when there is no match.
        foreach(ModInfo info in list)
        {
            if (info.tileType == tileType) return info;
        }

        return null;
    }
}
