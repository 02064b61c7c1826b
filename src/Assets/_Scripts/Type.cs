using UnityEngine.Events;
using UnityEngine;

// Animation enum
public enum AnimState
{
    IDLE = 0,
    ACTING,
    ACTIVE,
    DEACTING
}

// Texture/Button state enum
public enum ButtonState
{
    IDLE = 0,
    HOVER,
    ACTIVE,
    INACTIVE
}

// Direction enums used for panels and elements
public enum Direction
{
    LEFT = 0,
    RIGHT,
    UP,
    DOWN,
    ENUM_LENGTH
}

public enum HorizontalWeight
{
    LEFT = 0,
    RIGHT,
    CENTRE = 2
}

// Animation state enum
public enum State
{
    REST = 0,
    ACTING,
    DEACTING,
    ACTIVE
}

// When a trigger is pressed and released
public enum TriggerState
{
    IDLE = 0,
    DOWN,
    ACTIVE,
    UP
}

// UI state enum
public enum UIState
{
    ANY = 0,
    LOADING,
    MENU,
    MENU_OPTIONS,
    PLAYING,
    PLAYING_END,
    PAUSED,
    PAUSED_OPTIONS,
    NONE,
    ENUM_LENGTH
}

public enum VerticalWeight
{
    TOP = 0,
    BOTTOM,
    CENTRE = 2
}
