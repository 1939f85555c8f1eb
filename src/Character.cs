/*
 * Controls one character model in the scene: it swaps the mesh's shader between a locked look and
 * an unlocked look, and plays idle and dance clips. On Awake it finds its SkinnedMeshRenderer and
 * Animation, then subscribes to GameControl's unlock event. It removes that subscription in
 * OnDestroy. EnableAnimation starts a looping idle clip and a coroutine that repeatedly waits a
 * random time, plays one random dance once, and then falls back to idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
	[SerializeField]
	private Shader m_activeShader;
	[SerializeField]
	private Shader m_unlockShader;

	[SerializeField]
	SkinnedMeshRenderer meshRenderer;
	[SerializeField]
	bool m_isUnlock;
	public CHARACTER_TYPE CharacterType;

	[SerializeField]
	Animation m_Anim;
	[SerializeField]
	string[] m_mainDanceAnimation;
	[SerializeField]
	string m_mainIdelAnimation;
	[SerializeField]
	float m_minTimeStartDance;
	[SerializeField]
	float m_maxTimeStartDance;


	private void Awake()
	{
		initComponent();
		registerAction();
	}

	private void initComponent()
	{
		meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		m_Anim = GetComponent<Animation>();
	}

	//========================

	private void registerAction()
	{
		ApiSingleton<GameControl>.Api.onUnLockNewCharacter += onUnLockNewCharacter;
	}



	// unregister when Object destroy
	private void OnDestroy()
	{
		ApiSingleton<GameControl>.Api.onUnLockNewCharacter -= onUnLockNewCharacter;
	}

	public void CreateView()
	{

	}

	private void onUnLockNewCharacter(CharacterResourceInfo characterInfo)
	{
		// Every Character instance hears the unlock event, so this check limits the shader change
		// to the model whose type matches.
		if (characterInfo.characterType == this.CharacterType)
		{
			activeCharacter(true);
		}
	}



	// =============

	public void EnableAnimation()
	{
		playIdelAnim();
		StartCoroutine(DoDance());
	}

	IEnumerator DoDance()
	{
		// With an empty dance list the coroutine ends at once and the model stays on the looping
		// idle clip.
		if (m_mainDanceAnimation.Length > 0)
		{
			while (true)
			{
				// dance animation
				yield return new WaitForSeconds(Random.Range(m_minTimeStartDance, m_maxTimeStartDance));
				// The int overload of Random.Range excludes its upper bound, so a list of 3 names
				// yields an index of 0, 1 or 2.
				string dance = m_mainDanceAnimation[Random.Range(0, m_mainDanceAnimation.Length)];
				var animCurrent = m_Anim[dance];
				animCurrent.speed = 1;
				animCurrent.wrapMode = WrapMode.Once;
				m_Anim.Play(dance);
				// Resetting normalizedTime after Play makes the dance start from its first frame
				// even if it played before.
				animCurrent.normalizedTime = 0;
				// The wait ends once 90% of the one-shot clip has played, and idle is restarted at
				// that point.
				while (animCurrent.normalizedTime < 0.9f)
				{
					yield return null;
				}
				playIdelAnim();
			}
		}
	}

	void playIdelAnim()
	{
		var animIdel = m_Anim[m_mainIdelAnimation];
		animIdel.speed = 1;
		animIdel.wrapMode = WrapMode.Loop;
		m_Anim.Play(m_mainIdelAnimation);
	}

	public bool IsUnLockCharacter
	{
		// Setting the flag also applies the matching shader at once; reading it has no side
		// effect.
		set
		{
			m_isUnlock = value;
			activeCharacter(m_isUnlock);
		}
		get
		{
			return m_isUnlock;
		}
	}


	void activeCharacter(bool isUnlock)
	{
		// True selects m_activeShader and false selects m_unlockShader, so the names describe the
		// look, not the argument.
		if (isUnlock)
		{
			meshRenderer.material.shader = m_activeShader;
		}
		else
		{
			meshRenderer.material.shader = m_unlockShader;
		}
	}

	void testView()
	{

	}
}
