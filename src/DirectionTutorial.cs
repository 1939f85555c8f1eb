/*
 * Points a tutorial arrow in the direction the player should swipe. Nothing is subscribed until
 * Init is called from outside, because the class has no Awake. Init also hides the arrow. Starting
 * the tutorial shows it pointing left. Next-step numbers 1, 2 and 3 turn it right, up and down,
 * and exiting cancels its tweens and hides it. Each direction is set by replacing rotation and
 * scale outright, so the result never depends on the previous direction.
 */
using System.Collections;
using UnityEngine;

    public class DirectionTutorial : MonoBehaviour
    {
        public enum DIRECTION_MOVE
        {
            DIRECTION_X_LEFT,
            DIRECTION_X_RIGHT,
            DIRECTION_Y_UP,
            DIRECTION_Y_DOWN
        }



        public void Init()
        {
            ApiSingleton<GameControl>.Api.OnStartTutorial += OnStartTutorial;
            ApiSingleton<GameControl>.Api.OnExitTutorial += OnExitTutorial;
            ApiSingleton<GameControl>.Api.OnNextTutorial += OnNextTutorial;
            gameObject.SetActive(false);
        }

        private void OnNextTutorial(int obj)
        {
            // Every request is logged at error level, including numbers with no case below, which
            // change nothing.
            Debug.LogError("Request tutorial " + obj);
            switch (obj)
            {
                case 1:
                    StartCoroutine(ExcuteDirection(DIRECTION_MOVE.DIRECTION_X_RIGHT));
                    break;
                case 2:
                    StartCoroutine(ExcuteDirection(DIRECTION_MOVE.DIRECTION_Y_UP));
                    break;
                case 3:
                    StartCoroutine(ExcuteDirection(DIRECTION_MOVE.DIRECTION_Y_DOWN));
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
            StartCoroutine(ExcuteDirection(DIRECTION_MOVE.DIRECTION_X_LEFT));
        }

        private IEnumerator ExcuteDirection(DIRECTION_MOVE direction)
        {
            // Any tween on this object is stopped before it is reoriented.
            LeanTween.cancel(gameObject);
            switch (direction)
            {
                case DIRECTION_MOVE.DIRECTION_X_LEFT:
                    transform.localEulerAngles = new Vector3(0, 0, 0);
                    // Left is the right-facing identity pose mirrored by a negative x scale, not a
                    // 180 degree rotation, so the art is flipped rather than turned upside down.
                    transform.localScale = new Vector3(-1, 1, 1);
                    break;
                case DIRECTION_MOVE.DIRECTION_X_RIGHT:
                    transform.localEulerAngles = new Vector3(0, 0, 0);
                    transform.localScale = Vector3.one;
                    break;
                case DIRECTION_MOVE.DIRECTION_Y_UP:
                    // Right is the identity pose, so a z rotation of +90 points the arrow up and
                    // -90 points it down.
                    transform.localEulerAngles = new Vector3(0, 0, 90);
                    transform.localScale = Vector3.one;
                    break;
                case DIRECTION_MOVE.DIRECTION_Y_DOWN:
                    transform.localEulerAngles = new Vector3(0, 0, -90);
                    transform.localScale = Vector3.one;
                    break;
            }
            // All work happens before this first yield, so the change is applied within
            // StartCoroutine and the coroutine ends one frame later.
            yield return null;

        }


    }
