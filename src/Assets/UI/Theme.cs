using UnityEngine;
using System;

[Serializable]
public class Theme : MonoBehaviour
{
    public Color idle;
    public Color hover;
    public Color active;
    public Color disabled; //used if theme cond !met

    //Default process function returns color based on input state
    public Color Evaluate(ButtonState state)
    {
        if (state == ButtonState.IDLE) return idle;
        else if (state == ButtonState.HOVER) return hover;
        else if (state == ButtonState.ACTIVE) return active;

        //Disabled also when ButtonState.INACTIVE
        return disabled;
    }
}
