using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen fade; shows itself before fading in and hides only after the fade out finishes.
/// </summary>
public class BlackBackGroundUI : MonoBehaviour {

    private RectTransform rect;
    private Image img;

	// Use this for initialization
	void Awake ()
    {
        rect = (RectTransform)transform;
        img = GetComponent<Image>();
        gameObject.SetActive(false);
        registerAction();
    }

    private void registerAction()
    {
        ApiSingleton<GameControl>.Api.OnEnableBlackBackground += OnEnableBlackBackground;
    }


    private void OnEnableBlackBackground(bool isEnable)
    {
        if (isEnable)
        {
            gameObject.SetActive(true);
            // A fade out still running is cancelled, so its end does not hide the background
            // again. A later fade out does not cancel this fade in and runs alongside it.
            LeanTween.cancel(gameObject);
            LeanTween.alpha(rect, 1, 1f);
        }
        else
        {
            LeanTween.alpha(rect, 0, 1f).setOnComplete(Completed);
        }
    }


    private void Completed()
    {
        gameObject.SetActive(false);
    }



}
