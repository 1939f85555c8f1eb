/*
 * Plays the end-of-game transition. Awake hides the background panels and records their layout
 * positions. On OnShowEndGame, doPlayEndGame puts each panel back at its recorded position, shows
 * it and slides it to the local origin over m_timeShowEnd. After that time it calls BackToLobby,
 * waits one frame and hides the panels again.
 */
using System.Collections;
using UnityEngine;

public class EndGameUI : MonoBehaviour
{
    [SerializeField] private RectTransform[] m_background;
    [SerializeField] private float m_timeDelayShowEnd = 0;
    [SerializeField] private float m_timeShowEnd = 0;

    private Vector3[] m_beginBackground;
	void Awake ()
    {
        activeBackground(false);
        m_beginBackground = new Vector3[m_background.Length];
        for (int i = 0; i < m_background.Length; i++)
        {
            // Start positions come from the scene layout and are taken once, so every later
            // showing starts from the same place.
            m_beginBackground[i] = m_background[i].localPosition;
        }
        registerAction();
    }

    private void registerAction()
    {
        ApiSingleton<GameControl>.Api.OnShowEndGame += OnShowEndGame;
    }

    private void OnShowEndGame()
    {
        StartCoroutine(doPlayEndGame());
    }

    private void activeBackground(bool isActive)
    {
        for (int i = 0; i < m_background.Length; i++)
        {
            m_background[i].gameObject.SetActive(isActive);
            if (isActive)
            {
                m_background[i].localPosition = m_beginBackground[i];
            }
        }
    }

    public IEnumerator doPlayEndGame()
    {   
        activeBackground(true);
        for (int i = 0; i < m_background.Length; i++)
        {
            LeanTween.moveLocal(m_background[i].gameObject, Vector3.zero, m_timeShowEnd);
        }
        // The wait matches the tween length, so the return to the lobby comes as the panels reach
        // the origin.
        yield return new WaitForSeconds(m_timeShowEnd);       
        ApiSingleton<GameControl>.Api.BackToLobby();
        // One frame passes between BackToLobby and hiding, so the panels are still visible while
        // that call takes effect.
        yield return null;
        activeBackground(false);
    }
}
