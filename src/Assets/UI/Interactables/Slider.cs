using UnityEngine;

public class Slider : Interactable
{
    public Texture2D slider;
    [HideInInspector]
    public Vector2 sliderSize;
    public Texture2D grabber;
    [HideInInspector]
    public Vector2 grabberSize;

    //Current state of interactable
    private float value;

    //Public getter / setter, supporting modified interpolation
    public float GetValue()
    {
        //Calc inverse lerp using local var
        float mod = (value - 0.5f);
        // This stretches the stored value around 0.5. The clamped stored range maps onto the ends:
        // 0.08 gives about -0.0002, clamped to 0, and 0.92 gives about 1.0002, clamped to 1.
        mod = Mathf.Clamp((mod * 1.191f) + 0.5f, 0f, 1f);

        return mod;
    }

    public void SetValue(float inVal)
    {
        // Inverse of GetValue. An input of 1 stores about 0.9198 and 0 stores about 0.0802. The
        // stored value is not clamped here, only in Update or Trigger.
        inVal -= 0.5f;
        inVal /= 1.191f; 
        inVal += 0.5f;
        value = inVal;
    }

    public override void Start()
    {
        base.Start();

        element = new Rect(position, new Vector2(sprite.width, sprite.height));

        //Calc slider image + grabber sizes IF ref !null
        sliderSize = (slider) ? new Vector2(slider.width, slider.height) : new Vector2();
        grabberSize = (grabber) ? new Vector2(grabber.width, grabber.height) : new Vector2();
    }

    public override void Update()
    {
        base.Update();

        if (!anim.StateEquals(AnimState.IDLE))
        {
            value = Mathf.Clamp(value, 0.08f, 0.92f);
        }
    }

    public override void Trigger(Vector2 localMousePos)
    {
        //Map position to value
        value = Mathf.Clamp(localMousePos.x / sliderSize.x, 0.08f, 0.92f);
    }

    public override void Draw()
    {
        //Draw button image
        base.Draw(ButtonState.IDLE);

        //Draw slider image from pos on non-null ref
        if (slider)
        {
            GUI.DrawTexture(new Rect(element.position, sliderSize), slider);
        }

        //Draw grabber image from pos on non-null ref
        if (grabber)
        {
            //Calc local pos (x == value), y is centered
            Vector2 grabberPos = element.position - (grabberSize / 2) + new Vector2(element.size.x * value, element.size.y / 2);

            GUI.DrawTexture(new Rect(grabberPos, grabberSize), grabber);
        }
    }
}
