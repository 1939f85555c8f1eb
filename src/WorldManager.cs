/*
 * Shows and hides the lobby in response to game-control events. Awake subscribes to start-game and
 * back-to-lobby. Starting play hides the lobby after a delay, and going back to the lobby shows it
 * again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WorldManager : MonoSingleton<WorldManager>
{
    [SerializeField]
    GameObject m_Lobby;

    void Awake() {
        initComponent ();
        registerAction ();
    }

    void initComponent() {
        ApiSingleton<GameControl>.Api.onStartGame += onStartGame;
        ApiSingleton<GameControl>.Api.onBackToLobby += onBackToLobby;
    }

    void registerAction() {
    }

    void OnDestroy() {
    }

    public void CreateView() {
    }

    private void onBackToLobby() {
        // Cancels any pending hide, so the delayed coroutine cannot turn off a lobby that was just
        // reopened.
        StopAllCoroutines ();
        m_Lobby.SetActive (true);
    }

    void onStartGame (CHARACTER_TYPE typeHero)
    {
        // Lobby stays visible for one second after play starts; a back-to-lobby call inside that
        // second stops the coroutine.
        StartCoroutine (doDisableLobby ());
    }

    IEnumerator doDisableLobby() {
        // WaitForSeconds uses scaled time, so a slowed or paused timeScale lengthens this delay.
        yield return new WaitForSeconds (1f);
        m_Lobby.SetActive (false);
    }

    void testView() {
    }
}
