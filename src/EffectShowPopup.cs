/*
 * Plays a vertical stretch animation on a popup. Each time the object is enabled, it squashes the
 * height, grows it past full size and then settles it. HidePopup runs the reverse: it bounces
 * slightly taller, shrinks the height to zero and can fade a backdrop image. Both animations move
 * one step per frame, with step counts taken from TIME_EFFECT / TIME_DELTA.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EffectShowPopup : MonoBehaviour
{
    private Image blackBg;

    /// <summary>
    /// Seconds per frame assumed by the animations; dividing a duration by it gives the number of
    /// per-frame steps.
    /// </summary>
    private float TIME_DELTA = 0.02f;
    private float TIME_EFFECT = 0.3f;

    private Vector3 scaleLocal = Vector3.one;

    private void OnAwake ()
    {
        scaleLocal = transform.localScale;
    }
	
	private void OnEnable ()
    {
	    StartCoroutine (animatioShowPopup ());		
	}

    public void HidePopup(Transform BlackImg = null)
    {
		StartCoroutine(animationHidePopup(BlackImg));
	}

    public float getTimeDelayDestroy()
    {
        return TIME_EFFECT;
    }

    private IEnumerator animatioShowPopup()
    {
		Vector3 beginScale = this.transform.localScale;
		// Keeps x and z but sets the height to 0.1, so the popup opens from a thin strip.
		transform.localScale = new Vector3 (beginScale.x, 0.1f, beginScale.z);

        yield return null;
        {
            // With 0.3 s and 0.02 s steps this is 10; the loop runs 10 frames, growing y to 1.05.
            float count = TIME_EFFECT * 2 / 3 / TIME_DELTA;
            // Spreads the remaining growth evenly: from 0.1 over 10 steps, each step adds 0.095.
            float offsetScale = (1.05f - transform.localScale.y) / count;
            float countSize = 0;
            while (countSize < count)
            {
                countSize++;
                transform.localScale += offsetScale * Vector3.up;
                yield return null;
            }
        }
        {
            // 0.3 / 3 / 0.02 = 5 steps, settling y back to 1.
            float count = TIME_EFFECT / 3 / TIME_DELTA;
            float offsetScale = (1 - transform.localScale.y) / count;
            float countSize = 0;
            while (countSize < count)
            {
                countSize++;
                transform.localScale += offsetScale * Vector3.up;
                yield return null;
            }
        }
    }

    private IEnumerator animationHidePopup(Transform BlackImg)
    {
        Debug.Log("Hide Popup BlackImg" + BlackImg);
        if (BlackImg != null)
        {
            blackBg = BlackImg.GetComponent<Image>();
            if (blackBg != null)
            {
                // Tweens the backdrop alpha from its current value to 0 over TIME_EFFECT, passing
                // each value to changeAlphaBackground.
                LeanTween.value(gameObject, changeAlphaBackground, blackBg.color.a, 0, TIME_EFFECT);
            }
        }
		transform.localScale = new Vector3 (1, 1, 1);
        {
            float count = TIME_EFFECT / 3 / TIME_DELTA;
            // Starting from y = 1, 5 steps of 0.02 each raise it to 1.1.
            float offsetScale = (1.1f - transform.localScale.y) / count;
            float countSize = 0;
            while (countSize < count)
            {
                countSize++;
                transform.localScale += offsetScale * Vector3.up;
                yield return null;
            }
        }
        {
            // About 3.3, rounded to 3 steps, shrinking y to 0.
            float count = Mathf.RoundToInt(TIME_EFFECT * 2 / 3 / 3 / TIME_DELTA);
            float offsetScale = (0 - transform.localScale.y) / count;
            float countSize = 0;
            while (countSize < count)
            {
                countSize++;
                transform.localScale += offsetScale * Vector3.up;
                yield return null;
            }
        }
        // Holds the coroutine for another 0.2 s of real time after the shrink.
        yield return new WaitForSecondsRealtime(TIME_EFFECT * 2 / 3);
    }

    void changeAlphaBackground(float value)
    {
		Utilities.ChangeAlphaColor(blackBg, value);
    }

}
