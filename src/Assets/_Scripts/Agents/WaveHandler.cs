/*
 * Loads the level's waves from the text in game.map.waves and runs them one at a time.
 * StartNextWave dequeues a wave and disables the READY button. Update then spawns from that wave
 * each time its timer reaches timerMax. When CheckOver reports the wave finished, Update
 * re-enables READY and clears currentWave. It must sit on the same GameObject as GameHandler,
 * whose map and eventHandler Start reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaveHandler : MonoBehaviour
{
    private GameHandler game;
    private Button readyButton;
    private Decor waveCounter;

    [HideInInspector]
    public Wave currentWave;
    public List<GameObject> mobPrefabs = new List<GameObject>();
    public Queue<Wave> waves = new Queue<Wave>();

    int waveCount;

    void Start()
    {
        game = gameObject.GetComponent<GameHandler>();
        readyButton = (Button)game.eventHandler.FindElementWithID("READY");
        waveCounter = (Decor)game.eventHandler.FindElementWithID("WAVECOUNTER");
        // LoadWaves needs game to be set first; waveCount keeps the total for the counter text.
        LoadWaves();
        waveCount = waves.Count;
        waveCounter.SetText("1 / " + waveCount);
    }

    void Update()
    {
        if (currentWave != null) {
            currentWave.CheckOver();
            if (currentWave.running) {
                currentWave.timer += Time.deltaTime * 100;
                // Once the name queue is empty the timer is no longer reset, so this runs every
                // frame but spawns nothing until the live mobs are gone.
                if (currentWave.timer >= currentWave.timerMax)
                    SpawnMob();
            }
            else {
                readyButton.Enable();
                currentWave = null;
            }
        }
    }

    public void LoadWaves()
    {
        List<Wave> localWaves = new List<Wave>();
        int waveCount = 0;

        // Waves are separated by a CRLF blank line. Within a block, a line starting "[timer]" sets
        // timerMax, each "[mob]" line appends one name, and other lines are ignored. Example:
        // lines "[timer] 120", "[mob] A", "[mob] A" give a wave of two A mobs spawned 1.2 seconds
        // apart.
        string[] wavePaks = game.map.waves.text.Split(new string[] { "\r\n\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string wavePak in wavePaks) {
            List<string> mobs = new List<string>();
            float timerMax = 0.0f;

            string[] data = wavePak.Split(new string[] { "\r\n", "\n", "\r" }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in data) {
                string[] param = line.Split(' ');
                if (param[0] == "[timer]")
                    float.TryParse(param[1], out timerMax);
                else if (param[0] == "[mob]")
                    mobs.Add(param[1]);
            }

            localWaves.Add(new Wave(waveCount, mobs, timerMax));
            waveCount++;
        }

        waves = new Queue<Wave>(localWaves);
    }

    public void StartNextWave()
    {
        if (waves.Count > 0) {
            readyButton.Disable();
            currentWave = waves.Dequeue();
            waveCounter.SetText((currentWave.index + 1) + " / " + waveCount);
        }
        else
            game.eventHandler.Command(new string[] { "NEXT" }, null);
    }

    public void SpawnMob()
    {
        if (currentWave != null) {
            string name = currentWave.SpawnMob();
            if (name != string.Empty) {
                GameObject mob = GetMob(name);
                if (mob) {
                    // One instance per spawn coordinate, so each dequeued name spawns as many mobs
                    // as game.spawn holds; an unknown name is still consumed.
                    foreach (Vector2 pos in game.spawn) {
                        GameObject mobGO = Instantiate(mob, new Vector3(pos.x, 0.0f, pos.y), mob.transform.rotation);
                        mobGO.transform.parent = game.transform;
                        currentWave.AddMob(mobGO.GetComponent<MobAgent>());
                    }
                }
            }
        }
    }

    public GameObject GetMob(string name)
    {
        foreach (GameObject mob in mobPrefabs) {
            if (mob.name == name)
                return mob;
        }

        return null;
    }

    public void UpdatePaths()
    {
        if (currentWave != null) {
            // Run after map edits so live mobs route around the new terrain from where they stand.
            foreach (MobAgent agent in currentWave.agents)
                agent.UpdatePath();
        }
    }
}
