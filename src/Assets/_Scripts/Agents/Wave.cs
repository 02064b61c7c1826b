/*
 * Tracks one wave: a queue of mob prefab names still to spawn, a spawn timer, and the live
 * MobAgents it spawned. WaveHandler advances the timer and calls SpawnMob. Mobs join through
 * AddMob and leave through DeleteMob. CheckOver turns running off once both the name queue and the
 * agent list are empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Wave
{
    public int index;
    /// <summary>
    /// Grows by 100 per second in WaveHandler.Update and is compared with timerMax.
    /// </summary>
    public float timer;
    public float timerMax = 60;

    public Queue<string> mobs = new Queue<string>();
    [HideInInspector]
    public List<MobAgent> agents = new List<MobAgent>();

    public bool running = true;

    public Wave(int indexIn, List<string> mobsIn, float timerMaxIn)
    {
        index = indexIn;
        timerMax = timerMaxIn;
        mobs = new Queue<string>(mobsIn);
    }

    public string SpawnMob()
    {
        // The timer is reset only when a name is handed out; an empty queue returns string.Empty.
        if (mobs != null && mobs.Count > 0) {
            timer = 0;
            return mobs.Dequeue();
        }
        return string.Empty;
    }

    public float GetDistanceToMob(MobAgent mob, Vector2 coord)
    {
        Vector3 mobCoord = mob.transform.position;
        return Vector2.Distance(new Vector2(mobCoord.x, mobCoord.z), coord);
    }

    public MobAgent FindNearestMob(Vector2 coord, float range = -1)
    {
        MobAgent closest = null;
        float closestDist = 0;
        foreach (MobAgent agent in agents) {
            float dist = GetDistanceToMob(agent, coord);
            // A range of -1 means no limit; returns null when no agent qualifies.
            if (range != -1)
                if (dist > range)
                    continue;
            if (closest == null || dist < closestDist) {
                closest = agent;
                closestDist = dist;
            }
        }
        return closest;
    }

    public List<MobAgent> FindAgentsInRadius(Vector2 coord, float range)
    {
        List<MobAgent> mobsInRange = new List<MobAgent>();
        foreach (MobAgent agent in agents) {
            float dist = GetDistanceToMob(agent, coord);
            // Inclusive: a mob exactly range away counts.
            if (dist <= range)
                mobsInRange.Add(agent);
        }

        return mobsInRange;
    }

    public void AddMob(MobAgent agent)
    {
        if (!agents.Contains(agent))
            agents.Add(agent);
    }

    public void DeleteMob(MobAgent agent)
    {
        if (agents.Contains(agent))
            agents.Remove(agent);
    }

    public void CheckOver()
    {
        // Example: no names left but 2 live agents keeps running true.
        if (mobs != null && (mobs.Count > 0 || agents.Count > 0))
            running = true;
        else
            running = false;
    }
}
