/*
 * A pickup that heals instead of harming. On its first contact with the player it plays the
 * power-up sound, spawns the explosion effect, heals the player by m_bloodHealing and despawns.
 */
using UnityEngine;

public class Bandage : Hazard
{

    [SerializeField]
    private int m_bloodHealing;

    /// <summary>
    /// Unlike the base Init, this leaves the position as it is and sets m_isMove, so Update starts
    /// scrolling the pickup at once.
    /// </summary>
    public override void Init(Vector3 beginPoint, Vector3 endPoint, BUILDING_SIDE buildingSide) {
        m_beginPoint = beginPoint;
        m_endPoint = endPoint;
        m_buildingSide = buildingSide;
        gameObject.active = true;
        m_isMove = true;
    }

    public override void OnCollsitionPlayer(Vector3 position) {
        if (!isCollision) {
            isCollision = true;

            MonoSingleton<SoundManager>.Api.PlaySound(SoundName.PowerUp);
            OnExplosion(position);
            HealingBloodToPlayer();
            DisableObject(0);
        }
    }

    public void HealingBloodToPlayer() {
        ApiSingleton<SkillControl>.Api.HealingBloodPlayer(m_bloodHealing);
    }


}
