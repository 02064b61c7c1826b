using UnityEngine;

public class Toggle : Interactable
{
    public Theme themeFalse; //overwrite
    public Texture2D active;
    [HideInInspector]
    public Vector2 activeSize;
    public Texture2D inactive;
    [HideInInspector]
    public Vector2 inactiveSize;

    //Current state of interactable
    private bool value;

    //Public getter / setter
    public bool GetValue() { return value;  }
    public void SetValue(bool inVal) { value = inVal; }

    public override void Start()
    {
        base.Start();

        // sprite must be assigned, since its size defines the hit and draw rect.
        element = new Rect(position, new Vector2(sprite.width, sprite.height));

        //Calc icon sizes IF ref !null
        activeSize = (active) ? new Vector2(active.width, active.height) : new Vector2();
        inactiveSize = (inactive) ? new Vector2(inactive.width, inactive.height) : new Vector2();
    }

    public override void Trigger(Vector2 localMousePos)
    {
        // Trigger fires every frame the button is pressed or held. Flipping only on release
        // toggles once per click.
        if (HitInfo.state == TriggerState.UP)
        {
            value = !value;
        }
    }

    public override void Draw()
    {
        //Draw button image (+ colored if false)
        if (!value) base.Draw(themeFalse);
        else base.Draw();

        //Draw check image from pos on non-null ref
        Texture2D tex = (value) ? active : inactive;
        if (tex)
        {
            //Calc local pos
            Vector2 iconSize = (value) ? activeSize : inactiveSize;
            // The icon is centred in the element. For example, a 100x40 element with a 20x20 icon
            // puts the icon at offset (40, 10).
            Vector2 iconPos = element.position + (element.size / 2) - (iconSize / 2);

            GUI.DrawTexture(new Rect(iconPos, iconSize), tex);
        }
    }
}
