/*
 * Animates a tutorial hand that demonstrates the swipe to perform. Awake subscribes to the
 * tutorial events and hides the hand. Starting shows it with a leftward swipe. Next-step numbers
 * 1, 2 and 3 switch it to right, up and down, and exiting cancels its tween and hides it. Each
 * direction snaps the hand to a start point on one axis, then loops a tween to the opposite point.
 */
using System.Collections;
using UnityEngine;

public class HandTutorial : MonoBehaviour
{
    public enum DIRECTION_MOVE
    {
        DIRECTION_X_LEFT,
        DIRECTION_X_RIGHT,
        DIRECTION_Y_UP,
        DIRECTION_Y_DOWN
    }

    //Defined: 0.04 = time/ distance
    private const float RATIO_DISTANCE_TIME = 0.04f;//s/m


    private DIRECTION_MOVE direction;
    /// <summary>
    /// Duration in seconds of one sweep of the hand.
    /// </summary>
    [SerializeField] private float TIME_MOVE = 0.4f;
    /// <summary>
    /// Distance from the centre to each end of a sweep, in local units.
    /// </summary>
    [SerializeField] private float OFFSET = 10f;

    private void Awake()
    {
        ApiSingleton<GameControl>.Api.OnStartTutorial += OnStartTutorial;
        ApiSingleton<GameControl>.Api.OnExitTutorial += OnExitTutorial;
        ApiSingleton<GameControl>.Api.OnNextTutorial += OnNextTutorial;
        gameObject.SetActive(false);
    }

    private void OnNextTutorial(int obj)
    {
        // Every request is logged at error level; numbers other than 1 to 3 leave the current
        // animation running.
        Debug.LogError("Request tutorial " + obj);
        switch (obj)
        {
            case 1:
                StartCoroutine(ExcuteHand(DIRECTION_MOVE.DIRECTION_X_RIGHT));
                break;
            case 2:
                StartCoroutine(ExcuteHand(DIRECTION_MOVE.DIRECTION_Y_UP));
                break;
            case 3:
                StartCoroutine(ExcuteHand(DIRECTION_MOVE.DIRECTION_Y_DOWN)); 
                break;
        }
    }

    private void OnExitTutorial()
    {
        LeanTween.cancel(gameObject);
        gameObject.SetActive(false);
    }

    private void OnStartTutorial()
    {
        gameObject.SetActive(true);
        StartCoroutine(ExcuteHand(DIRECTION_MOVE.DIRECTION_X_LEFT));
    }

    private IEnumerator ExcuteHand(DIRECTION_MOVE direction)
    {
        // The previous looping tween must stop, or it would keep moving the hand from its old
        // start point.
        LeanTween.cancel(gameObject);
        switch (direction)
        {
            case DIRECTION_MOVE.DIRECTION_X_LEFT:
                transform.localPosition = new Vector3(OFFSET,0,0);
                // With OFFSET 10 the hand runs from x = 10 to x = -10 in TIME_MOVE seconds, and
                // setLoopClamp jumps back to the start to repeat.
                LeanTween.moveLocalX(gameObject, -OFFSET, TIME_MOVE).setLoopClamp();
                break;
            case DIRECTION_MOVE.DIRECTION_X_RIGHT:
                transform.localPosition = new Vector3(-OFFSET, 0, 0);
                LeanTween.moveLocalX(gameObject, OFFSET, TIME_MOVE).setLoopClamp();
                break;
            case DIRECTION_MOVE.DIRECTION_Y_UP:
                transform.localPosition = new Vector3(0, -OFFSET,0);
                LeanTween.moveLocalY(gameObject, OFFSET, TIME_MOVE).setLoopClamp();
                break;
            case DIRECTION_MOVE.DIRECTION_Y_DOWN:
                // The downward swipe starts at y = 2·OFFSET and ends at -2·OFFSET, twice the span
                // of the other directions: 40 units rather than 20 when OFFSET is 10.
                transform.localPosition = new Vector3(0, 2*OFFSET, 0);
                LeanTween.moveLocalY(gameObject, -2*OFFSET, TIME_MOVE).setLoopClamp();
                break;
        }
        yield return null;

    }


}
