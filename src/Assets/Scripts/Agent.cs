using UnityEngine;

/* Entity that has 3D location and exists in game world */
public class Agent : MonoBehaviour
{
    [HideInInspector]
    public GameHandler game;

    [HideInInspector]
    public Vector2 screenPos;
    public Texture2D bar;
    [HideInInspector]
    public Vector2 barSize;
    public Color barPrimary;
    public Color barSecondary;

    public virtual void Start()
    {
        //Find instance of GameHandler
        game = GameHandler.FindObjectOfType<GameHandler>();

        //Calc size of display bar
        if(bar) barSize = new Vector2(bar.width, bar.height);
    }

    public virtual void Update() { }
    public virtual void FixedUpdate() { }

    //Return 2D coord vector
    public Vector2 GetCoord()
    {
        // World x and z are rounded to whole cells and height is ignored, so world z becomes the
        // coord's y. For example, (2.6, 5, -0.4) gives (3, 0).
        return new Vector2(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z));
    }

    public virtual void OnGUI()
    {
        //Convert to screenspace
        screenPos = Camera.main.WorldToScreenPoint(transform.position);
        // WorldToScreenPoint measures y up from the bottom, but GUI rects measure y down from the
        // top, so y is flipped before OnGUI draws use it.
        screenPos.y = Screen.height - screenPos.y;
    }
}
