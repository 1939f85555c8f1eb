/*
 * Runs the top HUD. It shows current gold and opens and closes a settings panel that pauses play
 * during gameplay. It also slides the top panel in between two marker positions and flashes an
 * image red on a death test. Awake looks up some controls by path, subscribes to GameControl, then
 * asks it to announce the current gold. That request must come after subscribing, or the first
 * gold value would not reach the text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TopCanvasUI : MonoBehaviour
{
    [SerializeField] private RectTransform m_pnlTop;
    [SerializeField] private Text TextGoldCurrent;
    [SerializeField] private Button ButtonSetting;
    [SerializeField] private Button ButtonExit;
    [SerializeField] private Button ButtonBackground;
    [SerializeField] private Image ImageDeathTest;
    [SerializeField] private RectTransform PanelSettings;
    [SerializeField] private RectTransform m_pnlTopBegin;
    [SerializeField] private RectTransform m_pnlTopEnd;

    private Coroutine m_doDeath = null;

    private void Awake()
    {
        initComponent();
        registerAction();
        ApiSingleton<GameControl>.Api.NotifyOnUpdateGoldCurrent();
    }

    private void initComponent()
    {
        // These paths must match the child hierarchy exactly, and the results replace any
        // references set in the inspector. ButtonBackground is not looked up, so it must be
        // assigned there.
        TextGoldCurrent = transform.Find("[Panel] TopPanel/[Image] PanelGold/[Text] Gold").GetComponent<Text>();
        ButtonSetting = transform.Find("[Panel] TopPanel/[Button] Setting").GetComponent<Button>();
        ButtonExit = transform.Find("[Panel] Setting/[Panel] Main/[Button] Exit").GetComponent<Button>();
    }

    private void registerAction()
    {
        ButtonSetting.onClick.AddListener(OnShowSettings);
        ButtonExit.onClick.AddListener(OnExitSettings);
        // A click on the background closes settings the same way as the Exit button.
        ButtonBackground.onClick.AddListener(OnExitSettings);

        ApiSingleton<GameControl>.Api.onUpdateGoldCurrent += onUpdateGoldCurrent;
        ApiSingleton<GameControl>.Api.OnActiveUIPanelTop += OnActiveUIPanelTop;
        ApiSingleton<GameControl>.Api.onPlayerDeathTest += onPlayerDeathTest;
    }

    private void OnDestroy()
    {
        ApiSingleton<GameControl>.Api.onUpdateGoldCurrent -= onUpdateGoldCurrent;
        ApiSingleton<GameControl>.Api.OnActiveUIPanelTop -= OnActiveUIPanelTop;
        ApiSingleton<GameControl>.Api.onPlayerDeathTest -= onPlayerDeathTest;
    }



    public void CreateView()
    {

    }

    private void onPlayerDeathTest()
    {
        // Stopping the earlier flash keeps its delayed reset to white from cutting the new flash
        // short.
        if (m_doDeath != null)
        {
            StopCoroutine(m_doDeath);
        }
        m_doDeath = StartCoroutine(doDeath());
    }

    private void OnActiveUIPanelTop(bool isActive)
    {
        if (isActive)
        {
            EnablePanelTop();
        }else
        {
            DisablePanelTop();
        }
    }

    private void OnShowSettings()
    {
        PanelSettings.gameObject.SetActive(true);
        // The game is paused only during gameplay; opening settings in other states leaves the
        // time scale alone.
        if (MonoSingleton<GameState>.Api.StateGameCurrent == STATE_IN_GAME.GAMEPLAY)
        {
            MonoSingleton<GameTime>.Api.TimeScale = 0;
        }
    }

    private void OnExitSettings()
    {
        PanelSettings.gameObject.SetActive(false);
        if (MonoSingleton<GameState>.Api.StateGameCurrent == STATE_IN_GAME.GAMEPLAY)
        {
            // Time is restored to 1 only in gameplay, the same check used when pausing.
            MonoSingleton<GameTime>.Api.TimeScale = 1;
        }
    }

    private void onUpdateGoldCurrent(long goldCurrent)
    {
        // Zero or negative gold is shown as "0"; other amounts go through GoldConvertThousand.
        TextGoldCurrent.text = goldCurrent <= 0 ? 0 + string.Empty : SupportPokerUtility.GoldConvertThousand(goldCurrent);
    }

    private void EnablePanelTop()
    {
        m_pnlTop.gameObject.SetActive(true);
        // The panel jumps to the begin marker, then slides along x only to the end marker after a
        // 0.2 s delay over 0.5 s; y stays at the begin marker's value.
        m_pnlTop.localPosition = m_pnlTopBegin.localPosition;
        LeanTween.moveLocalX(m_pnlTop.gameObject, m_pnlTopEnd.localPosition.x, 0.5f).setDelay(0.2f);
    }

    private void DisablePanelTop()
    {
        // Hiding is immediate, with no tween.
        m_pnlTop.gameObject.SetActive(false);
    }
    



    private void testView()
    {


    }
    private IEnumerator doDeath()
    {
        ImageDeathTest.color = Color.red;
        yield return new WaitForSeconds(0.5f);
        ImageDeathTest.color = Color.white;
    }
}
