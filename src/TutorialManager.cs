/*
 * Works out which action the tutorial expects from the obstacles its trigger touches. Starting
 * enables the object and clears the list of obstacles already seen. Entering a new obstacle maps
 * its tag to an expected action. While a non-coin collider stays in the trigger with an action
 * expected, the vertical distance to the player is measured. Inside the safe distance,
 * DetalTimeCurrent shrinks and IsWaitingAction is set. Reset restores the distance,
 * DetalTimeCurrent and expected action, while other code reads the public fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoSingleton<TutorialManager>
{
    public bool IsPlayingTutorial = false;

    private int m_stepTutorial = 0;

    public STATE_ACTION_PLAYER StateTutorialCollision = STATE_ACTION_PLAYER.NONE;
    /// <summary>
    /// Distance below which the player is treated as close enough to act.
    /// </summary>
    [SerializeField] private float m_distanceSafeAction;
    private float m_distanceTarget = 0;//Distance Target to Player
    public bool IsWaitingAction = false;
    /// <summary>
    /// Slow-down factor: 1 after a reset, shrinking while the player is close to an obstacle.
    /// </summary>
    public float DetalTimeCurrent;
    public List<Transform> listCollision;


    private void Awake()
    {
        ApiSingleton<GameControl>.Api.OnStartTutorial += OnStartTutorial;
        ApiSingleton<GameControl>.Api.OnResetStateTutorial += OnResetStateTutorial;
        ApiSingleton<GameControl>.Api.OnExitTutorial += OnExitTutorial;
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        ApiSingleton<GameControl>.Api.OnStartTutorial -= OnStartTutorial;
        ApiSingleton<GameControl>.Api.OnResetStateTutorial -= OnResetStateTutorial;
        ApiSingleton<GameControl>.Api.OnExitTutorial -= OnExitTutorial;
    }

    private void OnExitTutorial()
    {
        IsPlayingTutorial = false;
        gameObject.SetActive(false);
    }

    private void OnResetStateTutorial()
    {
        m_distanceTarget = 0;
        DetalTimeCurrent = 1f;
        StateTutorialCollision = STATE_ACTION_PLAYER.NONE;
    }

    private void OnStartTutorial()
    {
        IsPlayingTutorial = true;
        gameObject.SetActive(true);
        // A fresh list each start means obstacles seen in an earlier run count again.
        listCollision = new List<Transform>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Each obstacle sets the expected action at most once, and any other tag is still recorded
        // as seen without changing the action.
        if (listCollision.Contains(other.transform))
        {
            return;
        }

        switch (other.tag)
        {
            case "Minnor":
                StateTutorialCollision = STATE_ACTION_PLAYER.RUN_LEFT;
                break;
            case "Cylinder":            
                StateTutorialCollision = STATE_ACTION_PLAYER.RUN_RIGHT;
                break;
            case "Stairs":
                StateTutorialCollision = STATE_ACTION_PLAYER.LOW_JUMP;
                break;
            case "SmallGate":
                StateTutorialCollision =  STATE_ACTION_PLAYER.SLIDER;
                break;
            default:
                break;
        }
        listCollision.Add(other.transform);
    }


    public float GetDistanceTargetPosition()
    {
        return m_distanceTarget;
    }

    public bool IsCheckMacthAction()
    {
        // Right after a reset the distance is 0, so this returns true whenever the safe distance
        // is not negative.
        return m_distanceTarget <= m_distanceSafeAction;
    }

    private void OnTriggerStay(Collider other)
    {
        // Coins are skipped so they cannot overwrite the measured distance.
        if (other.tag == "CoinStandard")
        {
            return;
        }
        if (StateTutorialCollision != STATE_ACTION_PLAYER.NONE)
        {
            // Obstacle height minus player height, so an obstacle below the player gives a
            // negative distance that always counts as close.
            m_distanceTarget = other.transform.position.y - MonoSingleton<RunningManView>.Api.Transform.position.y;
            if (m_distanceTarget < m_distanceSafeAction)
            {
                // Runs on each physics step while close, so the factor decays 1, 0.9, 0.81 and so
                // on, nearing but never reaching zero.
                DetalTimeCurrent -= (DetalTimeCurrent / 10f);
                IsWaitingAction = true;
            }
        }

    }



}
