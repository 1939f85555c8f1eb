/*
 * A poison hazard. On first contact it applies poison through SkillControl with m_damage, and
 * plays no sound or explosion. It keeps scrolling after the hit until it reaches its end point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pile : Hazard
{
    [SerializeField]
    private float m_timeAttackPoision;

    public override void Init(Vector3 beginPoint, Vector3 endPoint, BUILDING_SIDE buildingSide) {
        m_beginPoint = beginPoint;
        m_endPoint = endPoint;
        m_buildingSide = buildingSide;
        gameObject.active = true;
        m_isMove = true;
    }

    /// <summary>
    /// Unlike the base, this does not despawn, so the object stays in place after the hit.
    /// </summary>
    public override void OnCollsitionPlayer(Vector3 position) {
        if (!isCollision) {
            isCollision = true;
            ApiSingleton<SkillControl>.Api.AttackPoision(m_damage);
        }
    }

    /// <summary>
    /// Replaces the base despawn. It stops this object's coroutines, returns it to the pool and
    /// resets the hit flag.
    /// </summary>
    protected override void DisableObject(float disResidual) {
        StopAllCoroutines();
        MonoSingleton<MapGenerate>.Api.DeSpawnPoolHazard(transform);
        isCollision = false;
    }

    public override void OnCollsitionExitPlayer(Vector3 position) {

    }

    private IEnumerator doAttackPoistion() {
        yield return new WaitForSeconds(m_timeAttackPoision);
        ApiSingleton<SkillControl>.Api.AttackPoision(m_damage);
    }

}
