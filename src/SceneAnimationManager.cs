/*
 * A singleton that drives the opening scene's Animator and the preview characters. PlayAnimation
 * enables the Animator and plays the clip named by m_animationState. EndBeginSceneGame starts
 * template generation and then disables the Animator. PlayRunAnim starts a new run and hides the
 * characters one second later, and enabling the object shows them again.
 */
using System.Collections;
using UnityEngine;

public class SceneAnimationManager : MonoSingleton<SceneAnimationManager>
{
    [SerializeField]
    private Animator m_mainAnim;
    [SerializeField]
    private AnimationClip m_animationState;
    [SerializeField]
    private GameObject[] m_characters;

    private void Awake()
    {
    }

    public void PlayAnimation()
    {
        m_mainAnim.enabled = true;
        m_mainAnim.Play(m_animationState.name);
    }

    private void OnEnable()
    {
        activeCharacter(true);
    }

    public void EndBeginSceneGame()
    {
        GameControl.Api.StartGenerateTemplate();
        m_mainAnim.enabled = false;
    }

    public void PlayRunAnim()
    {
        GameControl.Api.StartNewRun();
        StartCoroutine(doDisableObject());
    }

    IEnumerator doDisableObject()
    {
        yield return new WaitForSeconds(1f);
        activeCharacter(false);
    }

    public void activeCharacter(bool isActive)
    {
        foreach (var item in m_characters)
        {
            item.SetActive(isActive);
        }
    }
}
