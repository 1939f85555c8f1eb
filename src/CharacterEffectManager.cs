/*
 * Shows particle effects on the character in response to game and skill events. Awake hides all
 * four particle objects and subscribes six handlers, and OnDestroy removes the same six. Poison
 * and coin effects run once each time: a coroutine shows the particle, waits until it stops
 * playing and hides it. A repeated event stops the stored coroutine before starting a new one.
 * Shield and magnet stay visible from their enter event until their exit event.
 */
using UnityEngine;
using System.Collections;

public class CharacterEffectManager : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem m_shieldParticle;
    [SerializeField]
    private ParticleSystem m_poisonParticle;
    [SerializeField]
    private ParticleSystem m_mangnetParticle;
    Coroutine m_poisonCoroutine;
    Coroutine m_collectGold;
    [SerializeField] private ParticleSystem m_coinParticle;
    private void Awake()
    {
        initComponent();
        registerAction();
    }

    private void initComponent()
    {
        // Everything starts hidden, so only events make an effect appear.
        m_coinParticle.gameObject.SetActive(false);
        m_shieldParticle.gameObject.SetActive(false);
        m_poisonParticle.gameObject.SetActive(false);
        m_mangnetParticle.gameObject.SetActive(false);
    }

    private void registerAction()
    {
        GameControl.Api.onCollectGold += OnCollectGold;
        SkillControl.Api.OnCharacterPoison += OnCharacterPoison;
        SkillControl.Api.OnCharacterEnterShield += OnCharacterEnterShield;
        SkillControl.Api.OnCharacterExitShield += OnCharacterExitShield;
        SkillControl.Api.OnCharacterEnterMagnet += OnCharacterEnterMagnet;
        SkillControl.Api.OnCharacterExitMagnet += OnCharacterExitMagnet;
    }

    private void OnDestroy()
    {
        GameControl.Api.onCollectGold -= OnCollectGold;
        SkillControl.Api.OnCharacterPoison -= OnCharacterPoison;
        SkillControl.Api.OnCharacterEnterShield -= OnCharacterEnterShield;
        SkillControl.Api.OnCharacterExitShield -= OnCharacterExitShield;
        SkillControl.Api.OnCharacterEnterMagnet -= OnCharacterEnterMagnet;
        SkillControl.Api.OnCharacterExitMagnet -= OnCharacterExitMagnet;
    }

    private void OnCharacterPoison()
    {
        // Stopping the earlier coroutine keeps two loops from both managing the same particle.
        if (m_poisonCoroutine != null)
        {
            StopCoroutine(m_poisonCoroutine);
        }
        m_poisonCoroutine = StartCoroutine(doPlayPoison());
    }

    IEnumerator doPlayPoison()
    {
        // Mirrors the effect on X toward the character's side: Mathf.Sign gives -1 for negative x
        // and 1 otherwise, including 0.
        m_poisonParticle.transform.localScale = new Vector3(Mathf.Sign(RunningManView.Api.Transform.position.x), 1, 1);
        m_poisonParticle.gameObject.SetActive(true);
        m_poisonParticle.Play();
        while (m_poisonParticle.isPlaying)
        {
            yield return null;
        }
        m_poisonParticle.gameObject.SetActive(false);
        // A null handle means no poison effect is running.
        m_poisonCoroutine = null;
    }

    private void OnCollectGold()
    {
        if (m_collectGold != null)
        {
            StopCoroutine(m_collectGold);
        }
        m_collectGold = StartCoroutine(showParticleCollectGold());
    }

    IEnumerator showParticleCollectGold()
    {
        m_coinParticle.gameObject.SetActive(true);
        // Stopping before Play restarts the burst from its beginning instead of continuing the
        // current one.
        if (m_coinParticle.isPlaying)
        {
            m_coinParticle.Stop();
        }
        m_coinParticle.Play();

        while (m_coinParticle.isPlaying)
        {
            yield return null;
        }

        m_coinParticle.gameObject.SetActive(false);
    }

    private void OnCharacterEnterShield()
    {
        m_shieldParticle.gameObject.SetActive(true);
        // Same restart-from-start rule as the coin burst, so a repeated enter event replays the
        // shield from its beginning.
        if (m_shieldParticle.isPlaying)
        {
            m_shieldParticle.Stop();
        }
        m_shieldParticle.Play();
    }

    private void OnCharacterExitShield()
    {
        // Stopping and then deactivating removes the shield at once instead of letting its
        // particles fade out.
        m_shieldParticle.Stop();
        m_shieldParticle.gameObject.SetActive(false);
    }
    private void OnCharacterExitMagnet()
    {
        m_mangnetParticle.Stop();
        m_mangnetParticle.gameObject.SetActive(false);
    }

    private void OnCharacterEnterMagnet()
    {
        m_mangnetParticle.gameObject.SetActive(true);
        if (m_mangnetParticle.isPlaying)
        {
            m_mangnetParticle.Stop();
        }

        m_mangnetParticle.Play();
    }
}
