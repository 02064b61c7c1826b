using UnityEngine;

public class Decor : Interactable
{
    //Optional elements
    public Texture2D icon;
    [HideInInspector]
    public Vector2 iconSize;
    private GUIStyle fontStyle; //local copy for processing
    public string text; //optional, can be empty (else no display)
    public int textSize; //optional, <= 0 ignored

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

    public override void Start()
    {
        base.Start();

        element = new Rect(position, new Vector2(sprite.width, sprite.height));
        SetIcon(icon);

        //Apply default style on non-zero size
        fontStyle = new GUIStyle(eventHandler.textStyle);
        if (textSize > 0) fontStyle.fontSize = textSize;
    }

    public override void Draw()
    {
        //Draw button image
        base.Draw(ButtonState.IDLE);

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
