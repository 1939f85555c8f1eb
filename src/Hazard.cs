/*
 * Base for every scrolling object. While m_isMove is set, Update moves it down by MapGenerate's
 * current speed each frame. Once it passes m_endPoint, it despawns into the pool and reports the
 * overshoot. On the first player contact it plays the explosion sound, spawns a particle from the
 * effect pool, damages the player through SkillControl and despawns. OnEnable subscribes to
 * GameControl.onMoveHazard and DisableObject unsubscribes, so that event can pause or resume every
 * live hazard.
 */
using PathologicalGames;
using UnityEngine;

public class Hazard : MonoBehaviour
{
    public BUILDING_SIDE m_buildingSide;

    protected Transform m_transform;
    public Vector3 m_beginPoint, m_endPoint;
    [SerializeField]
    protected int m_damage;
    protected bool m_isMove;

    [SerializeField] private string m_effectPool = "EffectHazardPool";
    [SerializeField] private SpawnPool m_hazardPools;
    protected string m_particleExplosion = "EffectExplosion";

    protected bool isCollision;

    /// <summary>
    /// Tracks the onMoveHazard subscription, so a pooled object adds the handler once per
    /// activation and removes it on despawn.
    /// </summary>
    private bool m_isregister = false;

    void Start()
    {
        m_transform = transform;
        m_hazardPools = PoolManager.Pools[m_effectPool];
    }

    /// <summary>
    /// The base version places the object at beginPoint but leaves m_isMove untouched. The
    /// subclasses' overrides instead set m_isMove and skip the repositioning.
    /// </summary>
    public virtual void Init(Vector3 beginPoint, Vector3 endPoint, BUILDING_SIDE buildingSide) {
        m_beginPoint = beginPoint;
        m_endPoint = endPoint;
        m_buildingSide = buildingSide;
        gameObject.active = true;
        transform.position = m_beginPoint;

    }

    public virtual void OnEnable() {

        if (!m_isregister) {
            m_isregister = true;
            ApiSingleton<GameControl>.Api.onMoveHazard += onMoveHazard;
        }

    }

    private void onMoveHazard(bool isMove) {
        m_isMove = isMove;
    }

    public virtual void Update()
    {
        if (m_isMove) {
            float speed = MonoSingleton<MapGenerate>.Api.SpeedCurrent;

            // Negative, because hazards travel down. For example, speed 5 at a 0.02 s frame moves
            // y by -0.1.
            float tempDis = Time.deltaTime * speed * -1;
            Vector3 nextPoint = transform.position + new Vector3(0, tempDis, 0);

            //Update Position
            transform.position = nextPoint;

            if (nextPoint.y <= m_endPoint.y) {
                // The overshoot is zero or negative. For example, end y -10 and next y -10.1 give
                // -0.1, which overrides such as Building forward.
                float residual = nextPoint.y - m_endPoint.y;
                DisableObject(residual);
            }
        }

    }

    public virtual void OnCollsitionPlayer(Vector3 position)
    {
        if (!isCollision)
        {
            // Blocks repeated hits from the same contact until DisableObject resets the flag.
            isCollision = true;

            MonoSingleton<SoundManager>.Api.PlaySound(SoundName.Explosion);



            OnExplosion(position);
            AttackDamagePlayer();
            DisableObject(0);
        }
    }

    public virtual void OnCollsitionExitPlayer(Vector3 position)
    {

    }

    protected virtual void DisableObject(float disResidual)
    {

        MonoSingleton<MapGenerate>.Api.DeSpawnPoolHazard(transform);

        isCollision = false;

        if (m_isregister) {
            m_isregister = false;
            ApiSingleton<GameControl>.Api.onMoveHazard -= onMoveHazard;
        }

    }

    public virtual void OnExplosion(Vector3 position)
    {

        // Looks the pool up here if the field is still null.
        if (m_hazardPools == null) {
            m_hazardPools = PoolManager.Pools[m_effectPool];
        }

        if (m_hazardPools != null) {
            Transform tempObject = m_hazardPools.Spawn(m_particleExplosion);

            tempObject.transform.position = position;

            tempObject.GetComponent<PlayParticle>().PlayEffect(m_hazardPools);
        }
    }


    public void AttackDamagePlayer() {

        ApiSingleton<SkillControl>.Api.AttackDamagePlayer(m_damage);
    }
}
