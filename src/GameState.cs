/*
 * Holds the current in-game state in one serialized field, which is read and written through a
 * property with no checks.
 */
using UnityEngine;

public class GameState : MonoSingleton<GameState>
{
    [SerializeField]
    private STATE_IN_GAME stateGameCurrent;

    public STATE_IN_GAME StateGameCurrent
    {
        get
        {
            return stateGameCurrent;
        }

        set
        {
            stateGameCurrent = value;
        }
    }
}
