/*
 * Times the shield skill. The enter event starts a coroutine that calls ExitSkillShield after
 * m_Shieldduration. The exit event cancels that timer. The player's death cancels it and calls
 * ExitSkillShield straight away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShieldSkill : MonoBehaviour {

    [SerializeField]
    private float m_Shieldduration;

    [SerializeField]
    private Coroutine m_coroutineShield;

    private void Awake() {
        ApiSingleton<SkillControl>.Api.OnCharacterEnterShield += OnCharacterEnterShield;
        ApiSingleton<SkillControl>.Api.OnCharacterExitShield += OnCharacterExitShield;
        ApiSingleton<GameControl>.Api.onPlayerDeath += onPlayerDeath;
    }

    private void onPlayerDeath() {
        if (m_coroutineShield != null) {
            StopCoroutine(m_coroutineShield);
            m_coroutineShield = null;
        }

        // Called on every death, whether or not a shield was running.
        ApiSingleton<SkillControl>.Api.ExitSkillShield();
    }

    private void OnCharacterEnterShield() {
        // Re-entering restarts the full duration.
        if (m_coroutineShield != null) {
            StopCoroutine(m_coroutineShield);
            m_coroutineShield = null;
        }

        m_coroutineShield = StartCoroutine(doPlayEnterShield());
    }


    private void OnCharacterExitShield() {
        if (m_coroutineShield != null) {
            StopCoroutine(m_coroutineShield);
            m_coroutineShield = null;
        }
    }

    private IEnumerator doPlayEnterShield() {
        yield return new WaitForSeconds(m_Shieldduration);

        ApiSingleton<SkillControl>.Api.ExitSkillShield();
    }



}
