using UnityEngine;

/* Agent with a base image and health bar */
public class BaseAgent : Agent
{
    public int health;
    private int currentHealth;

    //Set health to max
    public override void Start()
    {
        base.Start();
        currentHealth = health;
    }

    //Modify health value
    public void DoDamage(int damage)
    {
        //Already down, the game is ending
        if(currentHealth <= 0) return;

        currentHealth = Mathf.Clamp(currentHealth - damage, 0, health);

        if(currentHealth <= 0)
        {
            //Exit game
            game.eventHandler.Command(new string[] { "EXIT" }, null);
        }
    }

    public override void OnGUI()
    {
        base.OnGUI();

        //Check if health bar visible
        if(game != null && game.eventHandler.showGUI && bar)
        {
            //Draw as image bar
            Rect rect = new Rect(screenPos - barSize / 2 - new Vector2(0, 10), barSize);
            GUI.DrawTexture(rect, bar, ScaleMode.StretchToFill, true, 0, barPrimary, 0, 0);

            rect.size = new Vector2(rect.size.x * ((float)currentHealth / health), rect.size.y);
            GUI.DrawTexture(rect, bar, ScaleMode.StretchToFill, true, 0, barSecondary, 0, 0);
        }
    }
}
