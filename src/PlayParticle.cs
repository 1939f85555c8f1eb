/*
 * Plays every child particle system of a pooled hazard effect. While moving is on, it scrolls the
 * effect down each frame at MapGenerate's current speed. Once no child system is playing, it
 * returns the effect to its SpawnPool. GameControl's onMoveHazard event turns the movement on and
 * off.
 */
using UnityEngine;
using PathologicalGames;
public class PlayParticle : MonoBehaviour
{
    private ParticleSystem[] m_listParticle;
    [SerializeField]
    private SpawnPool m_hazardPools;
    private bool m_isMove = false;

    private void Awake()
    {
        m_listParticle = GetComponentsInChildren<ParticleSystem>();
        ApiSingleton<GameControl>.Api.onMoveHazard += onMoveHazard;
    }

    private void onMoveHazard(bool isMove)
    {
        m_isMove = isMove;
    }

    public void PlayEffect(SpawnPool hazardPools)
    {
        // Movement is switched on here, and the pool is stored so that DisableObject can hand the
        // effect back to it.
        m_isMove = true;
        this.m_hazardPools = hazardPools;
        foreach (ParticleSystem item in m_listParticle)
        {
            item.Play();
        }
    }

    private void Update()
    {
        if (m_isMove)
        {
            float speed = MapGenerate.Api.SpeedCurrent;
            // The sign is negative so the effect moves down; a speed of 5 with a 0.02 s frame
            // moves it by -0.1 units.
            float deltaMovement = Time.deltaTime * speed * -1f;
            transform.position = transform.position + new Vector3(0, deltaMovement, 0);
            // The despawn check runs only while moving, so a paused effect stays in the scene even
            // after its particles end.
            if (allParticlesStopped())
            {
                DisableObject();
            }
        }
    }

    /// <summary>
    /// Virtual so that a subclass can change what happens once the particles finish.
    /// </summary>
    protected virtual void DisableObject()
    {
        m_hazardPools.Despawn(transform);
    }

    private bool allParticlesStopped()
    {
        foreach (ParticleSystem item in m_listParticle)
        {
            if (item.isPlaying)
            {
                return false;
            }
        }
        return true;
    }

}
