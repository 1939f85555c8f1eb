/*
 * Drives a scrolling sky-cloud effect from GameControl events. Starting the run on the building
 * activates the cloud and tweens its alpha from 0 to m_cloudChange over m_cloudChangeTime. Player
 * death switches its vertical scroll speed, and a restart restores the normal speed. Returning to
 * the lobby hides the cloud, restores its speed and sets its alpha to 0. A second effect has
 * handlers to hide it and set its alpha.
 */
using UnityEngine;

public class EnvironmentManager : MonoSingleton<EnvironmentManager>
{

    //Environmet
    [Header("Environmet")]
    [SerializeField]
    _2dxFX_SkyCloud m_cloudEvi;
    [SerializeField]
    float m_cloudChange;
    [SerializeField]
    float m_cloudChangeTime;
    [SerializeField]
    float m_speedWhenDeath;
    [SerializeField]
    float m_speedNormal;


    [Header("SCENE TIMELIFE")]
    [SerializeField]
    _2dxFX_Teleportation m_SceneFilmEvi;
    [SerializeField]
    float m_filmChange;
    [SerializeField]
    float m_filmChangeTime;

    private void Awake()
    {
        initComponent();
        registerAction();
    }

    private void initComponent()
    {

    }

    //========================

    private void registerAction()
    {
        ApiSingleton<GameControl>.Api.onStartRunOnBuilding += onStartRunOnBuilding;
        ApiSingleton<GameControl>.Api.onPlayerDeath += onPlayerDeath;
        ApiSingleton<GameControl>.Api.onBackToLobby += onBackToLobby;
        ApiSingleton<GameControl>.Api.OnRestartRunGame += OnRestartRunGame;
    }

    // unregister when Object destroy
    private void OnDestroy()
    {

    }

    public void CreateView()
    {

    }

    void OnRestartRunGame(STATE_ACTION_PLAYER action)
    {
        m_cloudEvi._AutoScrollSpeedY = m_speedNormal;
    }

    void onBackToLobby()
    {
        // Alpha is reset to 0 so the next fade starts from fully transparent, which matches the
        // tween's start value.
        m_cloudEvi.gameObject.SetActive(false);
        m_cloudEvi._AutoScrollSpeedY = m_speedNormal;
        m_cloudEvi._Alpha = 0;
    }

    void onStartRunOnBuilding()
    {
        changeCloud();
    }
    void onPlayerDeath()
    {
        m_cloudEvi._AutoScrollSpeedY = m_speedWhenDeath;
    }


    void changeCloud()
    {
        // The object is activated before the tween, so the fade is visible from its first frame.
        m_cloudEvi.gameObject.SetActive(true);
        // LeanTween calls updateCloudChange every frame with a value moving from 0 to
        // m_cloudChange over m_cloudChangeTime seconds.
        LeanTween.value(gameObject, updateCloudChange, 0, m_cloudChange, m_cloudChangeTime);
    }

    void updateCloudChange(float value)
    {
        m_cloudEvi._Alpha = value;
    }

    public void EnableSceneFilm()
    {
    }

    public void DisableSceneFilm()
    {
    }

    void OnCompletdFilm()
    {
        // Hides the film effect object.
        m_SceneFilmEvi.gameObject.SetActive(false);
    }

    void updateFilmChange(float value)
    {
        // Receives a tweened value and writes it to the film effect's alpha.
        m_SceneFilmEvi._Alpha = value;
    }
}
