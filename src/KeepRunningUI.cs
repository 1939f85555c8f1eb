/*
 * Drives the offer to keep running through a rewarded video. OnKeepRunning shows the panel. Keep
 * asks the ads component to play a video and passes keepRunning as its callback. That callback
 * logs an analytics event, continues the run with PlayerKeepRunning(true) and hides the panel.
 * Close ends the offer with PlayerKeepRunning(false). The score line follows OnUpdateScore.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeepRunningUI : MonoBehaviour
{
    [SerializeField] private Button m_btnKeepRunning;
    [SerializeField] private Button m_btnClose;
    [SerializeField] private Text m_txtScore;
    [SerializeField] private GameObject m_mainObj;

    private void Awake()
    {
        initComponent();
        registerAction();
    }

    private void initComponent()
    {
        m_btnKeepRunning.onClick.AddListener(OnKeep);
        m_btnClose.onClick.AddListener(OnClose);
        // Only the inner panel is hidden, so this component stays active and keeps its event
        // subscriptions.
        m_mainObj.SetActive(false);
    }

    private void OnKeep()
    {
        // The panel stays open until the ads component invokes keepRunning.
        MonoSingleton<GoogleMobileAdsDemoScript>.Api.CallBackShowVideo(keepRunning);
    }

    private void OnClose()
    {
        ApiSingleton<GameControl>.Api.PlayerKeepRunning(false);
        m_mainObj.SetActive(false);
    }

    private void registerAction()
    {
        ApiSingleton<GameControl>.Api.OnKeepRunning += OnKeepRunning;
        ApiSingleton<GameControl>.Api.OnUpdateScore += OnUpdateScore;
    }

    private void OnDestroy()
    {
        ApiSingleton<GameControl>.Api.OnKeepRunning -= OnKeepRunning;
        ApiSingleton<GameControl>.Api.OnUpdateScore -= OnUpdateScore;
    }

    private void OnUpdateScore(long score)
    {
        // The score sits in a rich-text colour tag, so the Text must have rich text enabled.
        m_txtScore.text = "SCORE <color=#03B050FF>" + SupportPokerUtility.GoldShowComma(score) + "</color>";
    }


    private void keepRunning()
    {
        Firebase.Analytics.FirebaseAnalytics.LogEvent("Keep_Running_By_Video_Ads_Completed");
        ApiSingleton<GameControl>.Api.PlayerKeepRunning(true);
        m_mainObj.SetActive(false);
    }

    private void OnKeepRunning()
    {
        m_mainObj.SetActive(true);
    }
}
