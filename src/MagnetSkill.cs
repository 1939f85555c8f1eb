/*
 * Drives a sphere trigger used as a coin magnet. The enter-magnet event enables the collider for
 * m_magnetDuration and then asks SkillControl to exit the skill. The exit event or the player's
 * death stops that timer and disables the collider. Any coin entering the enabled sphere is
 * flagged through IsCollectCoin, and Coin then pulls it toward the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagnetSkill : MonoBehaviour {
    [SerializeField]
    private float m_magnetDuration;

    private SphereCollider m_sphereCollider;

    private Coroutine m_coroutineMagnet;

    private void Awake() {
        m_sphereCollider = GetComponent<SphereCollider>();
        // The collider starts disabled, so no coin is flagged before the skill begins.
        m_sphereCollider.enabled = false;

        ApiSingleton<SkillControl>.Api.OnCharacterEnterMagnet += OnCharacterEnterMagnet;
        ApiSingleton<SkillControl>.Api.OnCharacterExitMagnet += OnCharacterExitMagnet;

        ApiSingleton<GameControl>.Api.onPlayerDeath += onPlayerDeath;
    }

    private void onPlayerDeath() {
        if (m_coroutineMagnet != null) {
            StopCoroutine(m_coroutineMagnet);
            m_coroutineMagnet = null;
        }

        m_sphereCollider.enabled = false;
    }

    private void OnCharacterExitMagnet() {
        if (m_coroutineMagnet != null) {
            StopCoroutine(m_coroutineMagnet);
            m_coroutineMagnet = null;
        }

        m_sphereCollider.enabled = false;
    }

    private void OnCharacterEnterMagnet() {
        // Re-entering cancels the running timer, so the new activation gets the full duration.
        if (m_coroutineMagnet != null) {
            StopCoroutine(m_coroutineMagnet);
            m_coroutineMagnet = null;
        }

        m_coroutineMagnet = StartCoroutine(doStartMagnetSkill());
    }

    private IEnumerator doStartMagnetSkill() {
        m_sphereCollider.enabled = true;
        yield return new WaitForSeconds(m_magnetDuration);

        ApiSingleton<SkillControl>.Api.ExitSkillMagnet();
    }

    private void OnTriggerEnter(Collider other) {
        // Every object tagged CoinStandard must carry a Coin component, otherwise GetComponent
        // returns null here.
        if (other.tag == "CoinStandard") {
            other.GetComponent<Coin>().IsCollectCoin = true;
        }
    }
}
