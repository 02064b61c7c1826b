using UnityEngine;

public class Button : Interactable
{
    //Optional elements
    public Texture2D icon;
    [HideInInspector]
    public Vector2 iconSize;
    private GUIStyle fontStyle; //local copy for processing
    public string text; //optional, can be empty (else no display)
    public int textSize; //optional, <= 0 ignored

    //Button functional states
    private bool active;
    public string command;

    //Stops button triggers for interactiveness
    private bool isDisabled;

    public void SetIcon(Texture2D iconIn)
    {
        icon = iconIn;

        if (icon)
        {
            iconSize = new Vector2(icon.width, icon.height);
        }
    }

    public void SetText(string textIn)
    {
        text = textIn;
    }

    public bool Active()
    {
        return active;
    }

    public void Reset()
    {
        active = false;
    }

    public void Enable()
    {
        isDisabled = false;
    }

    public void Disable()
    {
        isDisabled = true;
    }

    public override void Start()
    {
        base.Start();

        element = new Rect(position, new Vector2(sprite.width, sprite.height));
        SetIcon(icon);

        //Apply default style on non-zero size
        fontStyle = new GUIStyle(eventHandler.textStyle);
        if (textSize > 0) fontStyle.fontSize = textSize;
    }

    public override void Trigger(Vector2 localMousePos)
    {
        //Only check if button is enabled
        if (!isDisabled)
        {
            if (HitInfo.state == TriggerState.UP) active = true;
        }
    }

    public override void Draw()
    {
        //Hide + fade button image out
        if (isDisabled)
        {
            base.Draw(ButtonState.INACTIVE);
        }
        else
        {
            base.Draw();
        }

        //Draw icon from center on non-null ref
        if (icon)
        {
            //Calc local pos
            Vector2 iconPos = element.position + element.size / 2 - iconSize / 2;

            GUI.DrawTexture(new Rect(iconPos, iconSize), icon);
        }

        if (text.Length > 0)
        {
            //Draw centred text
            GUI.Label(new Rect(element.position, element.size), text, fontStyle);
        }
    }
}
