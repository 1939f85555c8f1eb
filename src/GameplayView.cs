/*
 * Relays player run actions announced by GameControl back to it with a target position and a
 * direction. On RUN_RIGHT it passes the pointRight child's position with 1, and on RUN_LEFT
 * pointLeft's with -1. initComponent must run before any action arrives, since both points start
 * null.
 */
using UnityEngine;
using Dreamteck.Splines;

public class GameplayView : MonoBehaviour
{
    public float Time_Move_Item ;

    private Transform pointLeft;
    private Transform pointRight;

    public GameObject[] coinPrefabs;
    public GameObject[] BarrierPrefabs;

    void Awake()
    {
    }

    void Start()
    {
    }

    private void initComponent()
    {
        // Searches direct children by exact name, so both must exist under this transform.
        pointLeft = transform.Find("pointLeft");
        pointRight = transform.Find("pointRight");
    }


    private void registerAction()
    {
        // OnDestroy removes this same handler, so the singleton keeps no reference to a destroyed
        // view.
        ApiSingleton<GameControl>.Api.onCallPlayerAction += OnPlayerActionJump;
    }

    void OnDestroy()
    {
        ApiSingleton<GameControl>.Api.onCallPlayerAction -= OnPlayerActionJump;
    }

    public void CreateView()
    {

    }

    private void OnPlayerActionJump(STATE_ACTION_PLAYER stateCurrent)
    {
        playerJump(stateCurrent);

    }

    private void playerJump(STATE_ACTION_PLAYER stateCurrent)
    {
        // Only the two run states notify; any other state does nothing.
        switch (stateCurrent)
        {
            case STATE_ACTION_PLAYER.RUN_RIGHT:
                ApiSingleton<GameControl>.Api.NotifyOnPlayerAction(pointRight.position, 1, stateCurrent);
            break;

            case STATE_ACTION_PLAYER.RUN_LEFT:
                ApiSingleton<GameControl>.Api.NotifyOnPlayerAction(pointLeft.position, -1, stateCurrent);
            break;
        }

    }

    private void CompletedCoinMove(object obj)
    {
        // The callback argument arrives as object and is cast to GameObject before destruction.
        Destroy((GameObject)obj);
    }

    private void CompletedIcecriftMove(object obj)
    {
        Destroy((GameObject)obj);
    }

    private void testView()
    {
    }

}
