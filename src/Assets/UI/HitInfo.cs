using UnityEngine;

public class HitInfo
{
    public static TriggerState state;
    public static Vector2 mousePos;
    public static bool updated;
    public static bool hitUI = false; //shared ui flag

    public static void Update()
    {
        //Calc once per frame and cache for all
        if (!updated)
        {
            //Reset flag
            hitUI = false;

            //Translated mouse pos, in Unity Screen space is bottom left
            mousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

            updated = true;
        }
    }

    public static void LateUpdate()
    {
        updated = false;
    }
}
