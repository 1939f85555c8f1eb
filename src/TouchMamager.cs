/*
 * Turns swipes from four LeanFingerSwipe components into game commands according to the current
 * GameState. In the lobby, left and right swipes cycle characters, with left giving NEXT and right
 * giving PREV. In gameplay they run left and right, and up and down swipes trigger a low jump and
 * a slide. In any other state, and for up or down in the lobby, swipes do nothing. The state is
 * read on each swipe, so a state change applies from the next gesture.
 */
using Lean.Touch;
using UnityEngine;

public class TouchMamager : MonoSingleton<TouchMamager>
{
    [SerializeField] private LeanFingerSwipe leftSwipe;
    [SerializeField] private LeanFingerSwipe rightSwipe;
    [SerializeField] private LeanFingerSwipe upSwipe;
    [SerializeField] private LeanFingerSwipe downSwipe;

    private void Awake()
    {
        initComponent();
        registerAction();
    }

    private void initComponent()
    {
        // Each listener is added once in Awake and none is removed in OnDestroy.
        leftSwipe.OnSwipe.AddListener(OnLeftSwipe);
        rightSwipe.OnSwipe.AddListener(OnRightSwipe);
        upSwipe.OnSwipe.AddListener(OnUpSwipe);
        downSwipe.OnSwipe.AddListener(OnDownSwipe);
    }

    private void registerAction()
    {

    }

    private void OnDestroy()
    {

    }



    public void CreateView()
    {

    }

    private void OnLeftSwipe(LeanFinger finger)
    {
        // The state is read twice, so a left swipe has an effect only in LOBBY or GAMEPLAY.
        if (MonoSingleton<GameState>.Api.StateGameCurrent == STATE_IN_GAME.LOBBY)
        {
            ApiSingleton<GameControl>.Api.SelectCharacter(SELECT_CHARACTER.NEXT);
        }else if (MonoSingleton<GameState>.Api.StateGameCurrent == STATE_IN_GAME.GAMEPLAY)
        {
            ApiSingleton<GameControl>.Api.ActionPlayer(STATE_ACTION_PLAYER.RUN_LEFT);
        }
    }

    private void OnRightSwipe(LeanFinger finger)
    {
        if (MonoSingleton<GameState>.Api.StateGameCurrent == STATE_IN_GAME.LOBBY)
        {
            ApiSingleton<GameControl>.Api.SelectCharacter(SELECT_CHARACTER.PREV);
        }
        else if (MonoSingleton<GameState>.Api.StateGameCurrent == STATE_IN_GAME.GAMEPLAY)
        {
            ApiSingleton<GameControl>.Api.ActionPlayer(STATE_ACTION_PLAYER.RUN_RIGHT);
        }
    }

    private void OnUpSwipe(LeanFinger finger)
    {
        // Vertical swipes have no lobby meaning and act only during gameplay.
        if (MonoSingleton<GameState>.Api.StateGameCurrent == STATE_IN_GAME.GAMEPLAY)
        {
            ApiSingleton<GameControl>.Api.ActionPlayer(STATE_ACTION_PLAYER.LOW_JUMP);
        }
    }

    private void OnDownSwipe(LeanFinger finger)
    {
        if (MonoSingleton<GameState>.Api.StateGameCurrent == STATE_IN_GAME.GAMEPLAY)
        {
            ApiSingleton<GameControl>.Api.ActionPlayer(STATE_ACTION_PLAYER.SLIDER);
        }
    }



    private void testView()
    {


    }
}
