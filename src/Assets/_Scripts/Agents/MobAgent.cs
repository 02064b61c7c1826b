/*
 * Moves a spawned mob along a grid route from PathFinder, takes damage and draws a fading health
 * bar. Start records the wave that is current at spawn and computes the route. Update walks the
 * queue one coordinate at a time. Once the queue is empty and the mob stands on game.target, it
 * deletes itself and damages the base. Every deletion removes the mob from its wave's list, which
 * is what lets that wave finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MobAgent : Agent
{
    public int health;
    int currentHealth;
    public int power;
    public float moveSpeed;

    float healthTimer;
    public float healthTimerMax;
    public float healthTimerFade;

    Wave wave;

    Queue<Vector2> path;

    public override void Start()
    {
        base.Start();
        currentHealth = health;
        wave = game.waveHandler.currentWave;
        UpdatePath();
    }

    public override void Update()
    {
        base.Update();

        // Counts down 100 units per second and never leaves [0, healthTimerMax]. DoDamage resets
        // it to the maximum, so the bar reappears on each hit.
        healthTimer = Mathf.Clamp(healthTimer - (Time.deltaTime * 100), 0, healthTimerMax);

        // A null path, meaning no route was found, leaves the mob standing still.
        if (path != null) {
            if (path.Count > 0) {
                Vector2 nextCoord = path.Peek();
                Vector3 currentPos = transform.position, nextPos = new Vector3(nextCoord.x, 0, nextCoord.y);
                transform.position = Vector3.MoveTowards(currentPos, nextPos, moveSpeed * Time.deltaTime);

                Vector3 dirVect = nextPos - currentPos;
                Vector2 dirNor = new Vector2(dirVect.x, dirVect.z).normalized;
                // Vector2.Angle is unsigned, from 0 to 180 degrees measured from +x, so the sign
                // of the z step does not change the yaw.
                float angle = Vector2.Angle(new Vector2(1, 0), dirNor);
                transform.rotation = Quaternion.Euler(new Vector3(90, angle, 90));

                // MoveTowards lands exactly on the target once it is within one step, so this test
                // is met and the next coordinate becomes the goal.
                if (Vector3.Distance(transform.position, nextPos) == 0)
                    path.Dequeue();
            }
            else {
                if (GetCoord() == game.target)
                    Delete(false);
            }
        }
    }

    public void DoDamage(int damage)
    {
        // Clamped to [0, health], so a negative damage heals but never above health.
        currentHealth = Mathf.Clamp(currentHealth - damage, 0, health);
        healthTimer = healthTimerMax;
        if (currentHealth <= 0)
            Delete(true);
    }

    public void Delete(bool resultOfDamage)
    {
        // Reaching the target, rather than being killed, costs the base this mob's power.
        if (!resultOfDamage)
            game.map.baseAgent.DoDamage(power);
        wave.DeleteMob(this);
        Destroy(gameObject);
    }

    public void UpdatePath()
    {
        path = PathFinder.FindPath(game.map, GetCoord(), game.target);
    }

    public override void OnGUI()
    {
        base.OnGUI();

        float healthAlpha = 1.0f;
        // The bar is fully opaque until healthTimer falls below healthTimerFade, then fades
        // linearly; with healthTimerFade 50 and healthTimer 25 it is drawn at alpha 0.5.
        if (healthTimer < healthTimerFade)
            healthAlpha = healthTimer / healthTimerFade;
        barPrimary.a = barSecondary.a = healthAlpha;

        if (healthAlpha <= 0)
            return;

        if (game != null && game.eventHandler.showGUI && bar) {
            Rect rect = new Rect(screenPos - (barSize / 2) - new Vector2(0, 10), barSize);
            GUI.DrawTexture(rect, bar, ScaleMode.StretchToFill, true, 0, barPrimary, 0, 0);

            // The overlay width is scaled by the health fraction; 30 of 60 health draws it at half
            // the full width.
            rect.size = new Vector2(rect.size.x * ((float)currentHealth / health), rect.size.y);
            GUI.DrawTexture(rect, bar, ScaleMode.StretchToFill, true, 0, barSecondary, 0, 0);
        }
    }
}
