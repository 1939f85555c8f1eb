/*
 * Declares plain enumerations for characters, obstacles, payments, shop content, player actions
 * and game states; none sets explicit values, so each member is numbered from zero in declaration
 * order.
 */
using UnityEngine;

public enum CHARACTER_TYPE
{
    NONE,
    COP,
    RACER,
    FIREMAN,
    KNIGHT,
    LUCHADOR,
    NINJA,
    ROBOT,
    SOLDIER,
    ZOMBIE
}

public enum Obstacle
{
    Pile,
    Cylinder,
    Stairs,
    SmallGate
}

public enum CLICK_BUTTON_SOUND
{
    TAP,
    /// <summary>
    /// TAP is listed first, so an unset field of this type defaults to TAP, not NONE.
    /// </summary>
    NONE
}
public enum TYPE_PAYMENT
{
    GOLD,
    INAPP,
    GOLD_OR_INAPP,
    ADS_VIDEO
}
public enum TYPE_CONTENT
{
    CHARACTER,
    ADS,
    THEME,
    COIN
}

public enum SELECT_CHARACTER
{
    NEXT, PREV
}

public enum DIRECTION_SHOP
{
    LEFT, RIGHT
}

public enum STATE_ACTION_PLAYER
{
    NONE,
    RUN_LEFT,
    RUN_RIGHT,
    LOW_JUMP,
    SLIDER,
    JUMPING
}

public enum BUILDING_SIDE
{
    NONE, LEFT, RIGHT
}

public enum STATE_IN_GAME
{
    LOADGAME,
    LOBBY,
    GAMEPLAY,
    PAUSE_GAMEPLAY
}

public enum AXIS_ROTATION
{
    Z, X, Y
}
