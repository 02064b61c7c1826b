using UnityEngine;
using System;

/* Input struct for anim that applies offset */
[Serializable]
public class Anim
{
    private float animSpeed;
    private float animTime;
    private float maxTime;
    private AnimState state;

    public Direction dir; //offset

    [HideInInspector]
    public Vector2 direction; //converted or default if !dir

    public float delay;
    private AnimationCurve anim;

    //Main setup function
    public void Setup(float defaultSpeed, AnimationCurve defaultAnim)
    {
        //Set anim using default input or override
        if (anim == null || anim.length <= 1)
        {
            anim = defaultAnim;
        }

        animSpeed = defaultSpeed;
        animTime -= delay;

        //Calc animation length, curve[len-1]
        maxTime = (anim.length > 1) ? anim[anim.length - 1].time : 0;

        //Calc direction from input dir
        direction = (dir == Direction.ENUM_LENGTH) ? Vector2.left : (dir == Direction.RIGHT ? Vector2.right : (dir == Direction.UP ? Vector2.down : Vector2.up));
    }

    //Internal anim function, updates pos
    public float DoAnim(bool isActive)
    {
        //Sync isActive
        state = (isActive) ? ((state == AnimState.IDLE) ? AnimState.ACTING : state) : ((state == AnimState.ACTIVE) ? AnimState.DEACTING : state);

        if (state == AnimState.ACTING)
        {
            animTime += animSpeed * Time.deltaTime;

            //Sync to anim out of limit; clamp anim time to max
            if (animTime >= (maxTime + delay))
            {
                animTime = maxTime + delay;
                state = AnimState.ACTIVE;
            }
        }
        else if (state == AnimState.DEACTING)
        {
            animTime -= animSpeed * Time.deltaTime;

            //Sync to anim out of limit; clamp anim time to min
            if (animTime <= -delay)
            {
                animTime = -delay;
                state = AnimState.IDLE;
            }
        }

        //Apply animation delay
        return anim.Evaluate(Mathf.Clamp(animTime, 0, maxTime));
    }

    public bool StateEquals(AnimState checkState)
    {
        return checkState == state;
    }
}
