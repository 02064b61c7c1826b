using UnityEngine;
using System;

[Serializable]
public class ButtonWeight
{
    public HorizontalWeight horiz;
    public VerticalWeight vert;
}

/// <summary>
/// Base for screen-space UI elements. position is an offset from the edge or centre that weight
/// selects.
/// </summary>
public class Interactable : MonoBehaviour
{
    [HideInInspector]
    public EventHandler eventHandler;    

    public string ID;

    //Fixed based on screen size, (x,y) (horiz,vert)
    public ButtonWeight weight;
    public Vector2 position;

    [HideInInspector]
    public Rect element;

    //Active if trig cond true
    public TriggerCond triggerCond;

    [HideInInspector]
    public ButtonState state;
    public Anim anim; //visual anim

    //Visual / rendering elements
    public Texture2D sprite; //default texture2D
    public Theme theme; //idle,hover,active, otherwise disabled (is default)

    //Internal copy of public settings, to modify static inputs (position, etc.)
    public virtual void Start()
    {
        eventHandler = FindObjectOfType<EventHandler>();
        anim.Setup(eventHandler.animSpeed, eventHandler.defaultAnim);
    }

    /// <summary>
    /// The HitInfo.updated guard stops every interactable from repeating the shared refresh in the
    /// same frame.
    /// </summary>
    public virtual void Update()
    {
        //Require calc to be only calc'd once
        if (!HitInfo.updated)
        {
            HitInfo.Update();
        }

        GetPosition();
        GetState();
    }

    public virtual void LateUpdate()
    {
        HitInfo.LateUpdate();
    }

    //Internal get screen-scaled position
    public void GetPosition()
    {
        //Cache temp vector
        Vector2 resPos = position;

        //Scale pos by weight using elemSize
        if (weight.horiz == HorizontalWeight.RIGHT)
        {
            // For RIGHT, x is the gap between the element's right edge and the screen edge. For
            // example, width 1920, element 200 and x 20 give 1700.
            resPos.x = Screen.width - element.size.x - resPos.x;
        }
        else if (weight.horiz == HorizontalWeight.CENTRE)
        {
            // Screen.width / 2 is integer division, so a width of 1921 gives 960.
            resPos.x += (Screen.width / 2) - (element.size.x / 2);
        }

        //Scale pos by weight using elemSize
        if (weight.vert == VerticalWeight.BOTTOM)
        {
            resPos.y = Screen.height - element.size.y - resPos.y;
        }
        else if (weight.vert == VerticalWeight.CENTRE)
        {
            resPos.y += (Screen.height / 2) - (element.size.y / 2);
        }

        //Get animation position
        float animMod = anim.DoAnim(triggerCond.Equals(eventHandler.currentCond));
        Vector2 animPos = new Vector2(animMod * anim.direction.x * Screen.width, animMod * anim.direction.y * Screen.height); //[0,1] (clamped) * direction

        //Mod result pos
        resPos += animPos;

        //Cache result
        element.position = resPos;
    }

    public void GetState()
    {
        // Elements with IDLE animation neither claim the cursor nor change state.
        if (anim.StateEquals(AnimState.IDLE)) return;

        //Contains cursor + is not overwritten
        if (!HitInfo.hitUI)
        {
            if (element.Contains(HitInfo.mousePos))
            {
                // The first element in update order that contains the cursor claims it. Overlapped
                // elements updated later become IDLE, even if this one is not ACTIVE.
                HitInfo.hitUI = true;

                //Event state updating when space active
                if (anim.StateEquals(AnimState.ACTIVE))
                {
                    //Get position relative to element for child element cases
                    Vector2 localMousePos = HitInfo.mousePos - element.position;

                    // Down must be tested before held, because GetMouseButton is also true on the
                    // press frame. On the release frame held is false, so Up is reached.
                    if (Input.GetMouseButtonDown(0))
                    {
                        HitInfo.state = TriggerState.DOWN;
                        Trigger(localMousePos);
                        state = ButtonState.ACTIVE;
                    }
                    else if (Input.GetMouseButton(0))
                    {
                        HitInfo.state = TriggerState.ACTIVE;
                        Trigger(localMousePos);
                        state = ButtonState.ACTIVE;
                    }
                    else if (Input.GetMouseButtonUp(0))
                    {
                        HitInfo.state = TriggerState.UP;
                        Trigger(localMousePos);
                        state = ButtonState.ACTIVE;
                    }
                    else
                    {
                        HitInfo.state = TriggerState.IDLE;
                        state = ButtonState.HOVER;
                    }
                }
                else state = ButtonState.IDLE;
            }
            else state = ButtonState.IDLE;
        }
        else state = ButtonState.IDLE;
    }

    //Trigger off element state
    public virtual void Trigger(Vector2 localMousePos)
    {
        //Do nothing
    }

    //Optional internal draw implementation
    public virtual void Draw()
    {
        Draw(state, theme);
    }

    public virtual void Draw(ButtonState defState)
    {
        Draw(defState, theme);
    }

    public virtual void Draw(Theme defTheme)
    {
        Draw(state, defTheme);
    }

    public virtual void Draw(ButtonState defState, Theme defTheme)
    {
        // The tint comes from the theme for the given state and is alpha blended over the rect.
        GUI.DrawTexture(element, sprite, ScaleMode.ScaleAndCrop, true, 0, defTheme.Evaluate(defState), 0, 0);
    }
}
