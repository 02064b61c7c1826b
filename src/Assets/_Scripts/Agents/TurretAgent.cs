/*
 * A turret fills a fire timer on each physics step. When the timer is full, it damages the nearest
 * mob within range in the current wave, then damages every mob the wave reports within aoeRange of
 * that target. The timer resets only after a hit, so a charged turret fires on the first step a
 * mob comes in range. OnGUI draws the timer as a charge bar.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurretAgent : Agent
{
    public int power;
    public float fireRate;
    float fireTimer;
    public float range;

    public int aoePower;
    public float aoeRange;

    Vector2 coord;

    public override void Start()
    {
        base.Start();
        coord = GetCoord();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        // The timer gains 100 units per second of physics time and is capped at fireRate, so a
        // fireRate of 50 fires at most every 0.5 seconds.
        fireTimer = Mathf.Clamp(fireTimer + (Time.fixedDeltaTime * 100), 0, fireRate);

        if (fireTimer >= fireRate)
            Shoot();
    }

    void Shoot()
    {
        if (game.waveHandler.currentWave != null) {
            MobAgent agent = game.waveHandler.currentWave.FindNearestMob(coord, range);
            if (agent != null) {
                agent.DoDamage(power);

                if (aoeRange > 0) {
                    // The target's world x and z become the 2D centre for the splash search.
                    Vector2 agentCoord = new Vector2(agent.transform.position.x, agent.transform.position.z);
                    List<MobAgent> agentsInRange = game.waveHandler.currentWave.FindAgentsInRadius(agentCoord, aoeRange);
                    foreach (MobAgent agentInRange in agentsInRange) {
                        agentInRange.DoDamage(aoePower);
                    }
                }

                // With no wave or no target, the timer stays full and the turret keeps trying each
                // step.
                fireTimer = 0;
            }
        }
    }

    public override void OnGUI()
    {
        base.OnGUI();

        if (game != null && game.eventHandler.showGUI && bar) {
            Rect rect = new Rect(screenPos - (barSize / 2) - new Vector2(0, 10), barSize);
            GUI.DrawTexture(rect, bar, ScaleMode.StretchToFill, true, 0, barPrimary, 0, 0);

            // The bar's width scales by fireTimer / fireRate, so a timer at 25 of 50 fills half
            // the bar.
            rect.size = new Vector2(rect.size.x * (fireTimer / fireRate), rect.size.y);
            GUI.DrawTexture(rect, bar, ScaleMode.StretchToFill, true, 0, barSecondary, 0, 0);
        }
    }
}
