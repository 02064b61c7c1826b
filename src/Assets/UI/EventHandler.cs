using UnityEngine;
using System;
using System.Collections.Generic;

/* Conditional data struct that stores UI state + pattern */
[Serializable]
public class CurrentCond
{
    //Contains all possible states, game should cache on load
    public UIState state;
    public string tileType; //tile type

    //Default constructor
    public CurrentCond(UIState state_in, string tileType_in)
    {
        state = state_in;
        tileType = tileType_in;
    }
}

/* Trigger data struct that stores OR(states) && OR(types) */
[Serializable]
public class TriggerCond
{
    public List<UIState> states = new List<UIState>(); //order agnostic
    public List<string> tileTypes = new List<string>(); //string bind to any ID

    //Default inits to universal, for safe construction in inspector
    public TriggerCond()
    {
        // ENUM_LENGTH and "*" act as wildcards, so a default-built trigger matches every
        // condition.
        states = new List<UIState>(new UIState[] { UIState.ENUM_LENGTH });
        tileTypes = new List<string>(new string[] { "*" });
    }

    //Default constructor
    public TriggerCond(List<UIState> states_in, List<string> tileTypes_in)
    {
        // The lists are stored as given. A null list makes Equals throw when it iterates.
        states = states_in;
        tileTypes = tileTypes_in;
    }

    /*
     * Internal check that validates both members as universal OR-ed sets,
     * supports binding to ENUM_LENGTH as a wild list.
     */
    public bool Equals(CurrentCond cond)
    {
        // Both lists must contain a matching entry. An empty list never matches. This overloads
        // Equals for CurrentCond and does not override object.Equals.
        bool stateMatches = false, typeMatches = false;

        //Universal fail OR
        foreach(UIState state in states)
        {
            if(state == UIState.ENUM_LENGTH || state == cond.state)
            {
                stateMatches = true;
                break;
            }
        }

        //Universal fail OR
        foreach (string type in tileTypes)
        {
            if (type == "*" || type == cond.tileType)
            {
                typeMatches = true;
                break;
            }
        }

        return stateMatches && typeMatches;
    }
}

public class EventHandler : MonoBehaviour
{
    public List<Map> maps = new List<Map>();

    public GameObject gamePrefab; //For dynamic instantiates
    private GameHandler game;
    public int mapNum;

    public AnimationCurve defaultAnim;
    public CurrentCond currentCond; //Only change elements accordingly when this var changes
    public bool showGUI = true;
    public float animSpeed = 0.8f;
    public GUIStyle textStyle;

    //Simple data struct that mirrors registered elements
    private List<Interactable> elements = new List<Interactable>();
    public Interactable FindElementWithID(string check)
    {
        foreach (Interactable element in elements)
        {
            // The first registered element with the ID wins. Returns null if none has it.
            if (element.ID == check) return element;
        }

        return null;
    }

    /* Internal change state functions */
    void Start()
    {
        //Cache existing interactables
        foreach(Transform child in transform)
        {
            // Only direct children are scanned, and only once. Interactables nested deeper or
            // added later are never registered, drawn or found by ID.
            elements.AddRange(child.GetComponents<Interactable>());
        }

        //Begin in start menu
        currentCond.state = UIState.MENU; //startmenu
    }

    //Internal update function
    void Update()
    {
       // game is null until PLAY, so in menus tileType keeps its last value.
       if(game != null && game.map != null)
       {
            //Modify tileType var based on current active decals
            if(game.mapHandler.activeTile != null)
            {
                currentCond.tileType = game.mapHandler.activeTile.terrain;
            }
            else
            {
                currentCond.tileType = string.Empty;
            }
       }

        foreach (Interactable element in elements)
        {
            //Calc any functional output
            if(element is Button)
            {
                Button button = (Button)element;
                if(button.Active())
                {
                    //Button command to parsed v (reset if success)
                    if (Command(button.command.Split(' '), button)) button.Reset();
                }
            }
        }
    }

    //Extended command to parse commands
    public bool Command(string[] command, Button button = null)
    {
        // An empty list throws on command[0]. An empty command string still yields one empty token
        // and returns false.
        return Command(new List<string>(command), button);
    }

    //Main (list) implementation of a parsing command protocol
    public bool Command(List<string> command, Button button = null)
    {
        //Command is button with singular string text
        if (command[0] == "PLAY")
        {
            // Recognised commands return true even when the current state ignores them, so the
            // button still resets.
            if (currentCond.state == UIState.MENU)
            {
                //Only from main-menu
                currentCond.state = UIState.PLAYING;

                //Instantiate game object with default map
                game = GameObject.Instantiate(gamePrefab).GetComponent<GameHandler>();
                // mapNum indexes maps, so it must stay below maps.Count.
                game.StartGame(maps[mapNum]);
            }
            else if (currentCond.state == UIState.PAUSED)
            {
                //Only from pause menu
                currentCond.state = UIState.PLAYING;
            }

            return true;
        }
        else if (command[0] == "PAUSE")
        {
            if (currentCond.state == UIState.PLAYING)
            {
                //Only from playing
                currentCond.state = UIState.PAUSED;
            }

            return true;
        }
        else if (command[0] == "RETURN")
        {
            if (currentCond.state == UIState.MENU_OPTIONS)
            {
                //Only from main-menu
                currentCond.state = UIState.MENU;
            }
            else if (currentCond.state == UIState.PAUSED_OPTIONS)
            {
                //Only from pause menu
                currentCond.state = UIState.PAUSED;
            }

            return true;
        }
        else if (command[0] == "RELOAD")
        {
            // The old game is ended before its replacement is created, and this field then points
            // only at the new one.
            if (currentCond.state == UIState.PAUSED)
            {
                //Only from pause menu
                currentCond.state = UIState.PLAYING;

                //Process end (clear any decals) -> reinstantiate game object
                game.EndGame();
                game = GameObject.Instantiate(gamePrefab).GetComponent<GameHandler>();
                game.StartGame(maps[mapNum]);
            }

            return true;
        }
        else if (command[0] == "OPTIONS")
        {
            if (currentCond.state == UIState.MENU)
            {
                //Only from main-menu
                currentCond.state = UIState.MENU_OPTIONS;
            }
            else if(currentCond.state == UIState.PAUSED)
            {
                //Only from pause menu
                currentCond.state = UIState.PAUSED_OPTIONS;
            }

            return true;
        }
        else if (command[0] == "EXIT")
        {
            //Handle behavior for in-game exit
            if (currentCond.state == UIState.PAUSED || currentCond.state == UIState.PLAYING)
            {
                //Return to menu
                currentCond.state = UIState.MENU;
                // Resetting mapNum makes the next PLAY start from the first map again.
                game.EndGame();
                mapNum = 0;
            }
            else if (currentCond.state == UIState.MENU)
            {
                //Only from start menu
                Application.Quit();
            }

            return true;
        }
        else if(command[0] == "NEXT")
        {
            //Past the last map, end the game as exit does
            if (mapNum + 1 >= maps.Count) return Command(new string[] { "EXIT" }, button);

            //Process end (clear any decals) -> reinstantiate game object
            game.EndGame();
            ++mapNum;
            game = GameObject.Instantiate(gamePrefab).GetComponent<GameHandler>();
            game.StartGame(maps[mapNum]);
            return true;
        }

        //Command is button one-word and second argument
        else if (command[0] == "PLACE")
        {
            // PLACE and CLEAR need a second token, or command[1] throws. They also assume PLAY has
            // already created a game.
            game.Build(command[1]);
            return true;
        }

        else if (command[0] == "CLEAR")
        {
            game.Harvest(command[1]);
            return true;
        }

        else if (command[0] == "READY")
        {
            game.waveHandler.StartNextWave();
            return true;
        }

        //Command unresolved
        return false;
    }

    //Helper function to ensure UI renders on top of all elements
    private void OnGUI()
    {
        if (showGUI)
        {
            foreach (Interactable element in elements)
            {
                //Draw elements from child interactables
                if(!element.anim.StateEquals(AnimState.IDLE)) element.Draw();
            }
        }
    }
}
