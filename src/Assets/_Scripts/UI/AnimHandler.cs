/*
 * Plays an animation curve forward and back over a timer, driven by state changes made from
 * outside. ACTING advances the timer to the curve's last key time and settles at ACTIVE. DEACTING
 * rewinds the timer to zero, settles at REST and sets looped. Start must run first to cache the
 * key times, and the curve needs at least one key.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnimHandler
{
    public State state;

    float timer;
    public AnimationCurve anim;
    List<float> keyTimes = new List<float>();

    public float animSpeed;

    public bool looped;

    public AnimHandler()
    {

    }

    public void Start()
    {
        foreach (Keyframe keyframe in anim.keys)
            keyTimes.Add(keyframe.time);
    }

    public void Update()
    {
        if (state == State.REST || state == State.ACTIVE)
            return;

        if (state == State.ACTING) {
            timer += animSpeed * Time.deltaTime;
            if (timer >= keyTimes[keyTimes.Count - 1]) {
                timer = keyTimes[keyTimes.Count - 1];
                state = State.ACTIVE;
            }
        }
        else {
            timer -= animSpeed * Time.deltaTime;
            if (timer <= 0.0f) {
                timer = 0.0f;
                state = State.REST;
                // Nothing here clears looped, so it stays true after the first full rewind.
                looped = true;
            }
        }
    }

    public float Evaluate()
    {
        return anim.Evaluate(timer);
    }
}
