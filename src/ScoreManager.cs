/*
 * A persistent score panel. It is hidden at start and slides from m_startPoin to m_endPoin when a
 * run starts. It snaps back and hides again on return to the lobby. Each score event recomputes
 * CurrentScore from distance and coins, shows it, and rebroadcasts it through GameControl.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoSingleton<ScoreManager> {
    public long RatioScoreMet;
    public long RatioScoreCoin;

    public long CurrentScore;

    [SerializeField]
    private Text m_txtScore;

    [SerializeField]
    private RectTransform m_startPoin, m_endPoin;
    private RectTransform m_transform;
    private CanvasGroup m_canvas;

    void Start()
    {
        // Keeps the panel across scene loads.
        DontDestroyOnLoad(this);
        m_canvas = GetComponent<CanvasGroup>();
        m_transform = (RectTransform)transform;
        ApiSingleton<GameControl>.Api.OnCalculateScore += OnCalculateScore;
        ApiSingleton<GameControl>.Api.onStartRunOnBuilding += onStartRunOnBuilding;
        ApiSingleton<GameControl>.Api.onBackToLobby += onBackToLobby;

        // Hides the panel by transparency while the object stays active.
        m_canvas.alpha = 0;
    }

    private void onBackToLobby() {
        m_transform.localPosition = m_startPoin.localPosition;
        m_canvas.alpha = 0;
    }

    private void onStartRunOnBuilding() {
        ShowPanel();
    }

    private void OnCalculateScore(long met, long coin) {
        // For example, met 120 and coin 5, with ratios 1 and 10, give 170.
        CurrentScore = met * RatioScoreMet + coin * RatioScoreCoin;
        m_txtScore.text = CurrentScore + "";

        ApiSingleton<GameControl>.Api.NotifyOnUpdateScore(CurrentScore);
    }

    public void UpdateScore() {

    }
    public void ShowPanel() {
        m_canvas.alpha = 1;
        gameObject.SetActive(true);
        m_transform.localPosition = m_startPoin.localPosition;
        LeanTween.moveLocal(gameObject, m_endPoin.localPosition, 0.5f).setDelay(0.2f);
    }
}
