/*
 * Configures the app at startup and toggles the lobby panel. Awake limits the render height to
 * 1280, keeps the screen awake, targets 60 fps and subscribes to start-game and back-to-lobby
 * events. Start then plays the main background sound. Starting a game hides the lobby after the
 * scene-change delay, and returning to the lobby shows it at once.
 */
using UnityEngine;
using System.Collections;

public class MainCanvasManager : MonoBehaviour
{
    private const float HEIGHT_RESOLUTION = 1280;
    [SerializeField]
    private GameObject m_lobbyPanel;
    private void Awake()
    {
        calculotionScreen();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        setShowDebug();
        initComponent();
        registerAction();
    }

    private void Start()
    {
        SoundManager.Api.PlayBg(SoundName.MainSound, true, false);
    }
    private void initComponent()
    {
    }

    private void registerAction()
    {
        GameControl.Api.onStartGame+= onStartGame;
        GameControl.Api.onBackToLobby += onBackToLobby;
    }

    private void OnDestroy()
    {
    }

    public void CreateView()
    {
    }

    private void onBackToLobby()
    {
        m_lobbyPanel.SetActive(true);
    }

    private void onStartGame(CHARACTER_TYPE typeHero)
    {
        StartCoroutine(doChangeScene());
    }

    IEnumerator doChangeScene()
    {
        // The lobby stays visible through the transition delay and is hidden only afterward.
        yield return new WaitForSeconds(GameTime.Api.TimeChangeSceneLoobyToGameplay);
        m_lobbyPanel.SetActive(false);
    }


    private void setShowDebug()
    {
    }

    void calculotionScreen()
    {
        Vector2 screen = Utilities.GetMainGameViewSize();
        float aspectRatio = screen.x / screen.y;
        // A 1440x2560 view has aspect 0.5625 and is taller than 1280, so it becomes 720x1280.
        // Views 1280 or shorter keep their size.
        if (screen.y > HEIGHT_RESOLUTION)
        {
            int realWidth = (int)(HEIGHT_RESOLUTION * aspectRatio);
            Screen.SetResolution(realWidth, (int)HEIGHT_RESOLUTION, false);
        }
        Screen.fullScreen = true;
    }
}
