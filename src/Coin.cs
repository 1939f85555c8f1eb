/*
 * A coin scrolls down with the map like any hazard and adds one gold when collected. Direct
 * contact collects it, unless the magnet has flagged it through IsCollectCoin. A flagged coin also
 * moves toward the player's current position each frame. LateUpdate then collects it once it is
 * within 0.2 units. Despawning clears the flag, so a pooled coin comes back unmagnetised.
 */
using UnityEngine;

public class Coin : Hazard
{
    [SerializeField]
    private float speed;

    /// <summary>
    /// Set by MagnetSkill when the coin enters the magnet sphere. It is cleared on collection or
    /// despawn.
    /// </summary>
    public bool IsCollectCoin = false;

    public override void Init(Vector3 beginPoint, Vector3 endPoint, BUILDING_SIDE buildingSide) {


        m_beginPoint = beginPoint;
        m_endPoint = endPoint;
        m_buildingSide = buildingSide;
        gameObject.active = true;

        m_isMove = true;
    }

    public override void Update() {
        if (m_isMove) {
            float mapSpeed = MonoSingleton<MapGenerate>.Api.SpeedCurrent;

            float tempDis = Time.deltaTime * mapSpeed * -1;
            Vector3 nextPoint = transform.position + new Vector3(0, tempDis, 0);

            //Update Position
            transform.position = nextPoint;

            // While magnetised, the end-point check below is skipped. A pulled coin is then
            // removed only by reaching the player.
            if (IsCollectCoin) {
                //Magnet collect all coin in map

                float step = this.speed * Time.deltaTime;

                Vector3 playerPosition = MonoSingleton<RunningManView>.Api.Transform
                                                    .GetComponent<PlayerHandleCollision>()
                                                    .getPositionExactlyCurrent();

                // MoveTowards never overshoots the target. For example, speed 10 at a 0.02 s frame
                // moves at most 0.2 units toward the player. The scroll applied above is added on
                // top.
                m_transform.position = Vector3.MoveTowards(m_transform.position, playerPosition, step);

            } else if (nextPoint.y <= m_endPoint.y) {
                // The overshoot is zero or negative. For example, an end y of -10 and a next y of
                // -10.3 pass -0.3.
                float residual = nextPoint.y - m_endPoint.y;
                DisableObject(residual);
            }
        }
    }

    //magnet skill
    private void collectCoin() {

    }


    /// <summary>
    /// Runs every frame whether or not the coin is moving or magnetised, so any coin within 0.2
    /// units of the player is collected here.
    /// </summary>
    public void LateUpdate() {

        Vector3 playerPosition = MonoSingleton<RunningManView>.Api.Transform
                                            .GetComponent<PlayerHandleCollision>()
                                            .getPositionExactlyCurrent();

        if (Vector3.Distance(playerPosition, m_transform.position) < 0.2f) {
            IsCollectCoin = false;

            //This Score
            ApiSingleton<GameControl>.Api.AddNewGold(1);
            ApiSingleton<GameControl>.Api.NotifyOnCollectGold();
            DisableObject(0);
        }
    }

    /// <summary>
    /// A magnetised coin is counted only by the LateUpdate distance check, not by this contact
    /// path.
    /// </summary>
    public override void OnCollsitionPlayer(Vector3 position) {

        //Add score
        if (!isCollision && !IsCollectCoin) {
            isCollision = true;

            //This Score
            ApiSingleton<GameControl>.Api.AddNewGold(1);
            ApiSingleton<GameControl>.Api.NotifyOnCollectGold();
            DisableObject(0);
        }
    }


    /// <summary>
    /// Empty override, so collecting a coin spawns no explosion effect.
    /// </summary>
    public override void OnExplosion(Vector3 position) {

    }

    /// <summary>
    /// The base despawn runs first, then the magnet flag is cleared for the next pooled use.
    /// </summary>
    protected override void DisableObject(float disResidual) {
        base.DisableObject(disResidual);
        IsCollectCoin = false;
    }
}
