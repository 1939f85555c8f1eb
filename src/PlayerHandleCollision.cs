/*
 * Switches the player between a capsule collider and a sphere collider when GameControl raises
 * events, and reports trigger contacts to Hazard components. Starting on a building, restarting
 * and freeing an action enable the capsule, a non-default player action enables the sphere, and
 * death disables both. A Hazard is looked up on the hit collider or its grandparent. It receives a
 * world point built from the character's local position and the active collider's size.
 */
using UnityEngine;

public class PlayerHandleCollision : MonoBehaviour
{
	[SerializeField]
	private CapsuleCollider m_capsuleCollider;
	[SerializeField]
	private SphereCollider m_sphereCollider;

	private void Awake()
	{
		initComponent();
		registerAction();
	}

	private void initComponent()
	{
		m_capsuleCollider.GetComponent<CapsuleCollider>();
		m_sphereCollider.GetComponent<SphereCollider>();
	}

	private void registerAction()
	{
		// OnDestroy removes these subscriptions again.
		ApiSingleton<GameControl>.Api.onCallPlayerAction += onCallPlayerAction;
		ApiSingleton<GameControl>.Api.onFreeAction += onFreeAction;
		ApiSingleton<GameControl>.Api.onPlayerDeath += onPlayerDeath;
		ApiSingleton<GameControl>.Api.OnRestartRunGame += OnRestartRunGame;
		ApiSingleton<GameControl>.Api.onStartRunOnBuilding += onStartRunOnBuilding;

	}

	private void OnDestroy()
	{
		ApiSingleton<GameControl>.Api.onCallPlayerAction -= onCallPlayerAction;
		ApiSingleton<GameControl>.Api.onFreeAction -= onFreeAction;
		ApiSingleton<GameControl>.Api.onPlayerDeath -= onPlayerDeath;
		ApiSingleton<GameControl>.Api.OnRestartRunGame -= OnRestartRunGame;
		ApiSingleton<GameControl>.Api.onStartRunOnBuilding -= onStartRunOnBuilding;
	}


	public void CreateView()
	{
	}

	private void onStartRunOnBuilding()
	{
		ChangaStatePlayer(true);
	}

	private void OnRestartRunGame(STATE_ACTION_PLAYER obj)
	{
		ChangaStatePlayer(true);

	}

	private void onPlayerDeath()
	{
		m_capsuleCollider.enabled = false;
		m_sphereCollider.enabled = false;
	}

	private void onCallPlayerAction(STATE_ACTION_PLAYER action)
	{
		// The default enum value leaves both colliders as they are.
		if (action != default(STATE_ACTION_PLAYER))
		{
			ChangaStatePlayer(false);
		}
	}

	private void onFreeAction()
	{
		ChangaStatePlayer(true);
	}

	/// <summary>
	/// Afterwards exactly one collider is on: the capsule while running, the sphere otherwise.
	/// </summary>
	private void ChangaStatePlayer(bool isRun)
	{
		if (isRun)
		{
			m_capsuleCollider.enabled = true;
			m_sphereCollider.enabled = false;
		}else{
			m_capsuleCollider.enabled = false;
			m_sphereCollider.enabled = true;
		}
	}

	/// <summary>
	/// Raises the main child's local position by the capsule height, or by the sphere radius when
	/// the capsule is off. It then shifts it 10 units right and converts it through this transform.
	/// The shift is the only difference from getPositionExactlyCurrent.
	/// </summary>
	public Vector3 getPositionCurrent()
	{
		var temp = MonoSingleton<RunningManView>.Api.mainChild.localPosition;
		if (m_capsuleCollider.enabled) {
			temp += m_capsuleCollider.height * Vector3.up;
		} else {
			temp += m_sphereCollider.radius * Vector3.up;
		}

		temp += 10 * Vector3.right;

		return transform.TransformPoint(temp);
	}

	public Vector3 getPositionExactlyCurrent() {
		var temp = MonoSingleton<RunningManView>.Api.mainChild.localPosition;
		if (m_capsuleCollider.enabled) {
			temp += m_capsuleCollider.height * Vector3.up;
		} else {
			temp += m_sphereCollider.radius * Vector3.up;
		}

		return transform.TransformPoint(temp);
	}

	private void OnTriggerEnter(Collider collision) {
		// Checks the hit collider first, then its parent's parent. A collider with neither is
		// ignored.
		Hazard hazard = collision.GetComponent<Hazard>();
		if (hazard == null)
		{
			var parentTransform = collision.transform.parent;
			if (parentTransform != null && parentTransform.parent != null)
			{
				hazard = parentTransform.parent.GetComponent<Hazard>();
			}
		}

		if (hazard != null)
		{
			// The hazard gets that point raised two more units.
			hazard.OnCollsitionPlayer(getPositionCurrent() + Vector3.up*2);
		}
	}

	private void OnTriggerExit(Collider collision) {
		Hazard hazard = collision.GetComponent<Hazard>();
		if (hazard == null)
		{
			var parentTransform = collision.transform.parent;
			if (parentTransform != null && parentTransform.parent != null)
			{
				hazard = parentTransform.parent.GetComponent<Hazard>();
			}
		}

		if (hazard != null)
		{
			hazard.OnCollsitionExitPlayer(getPositionCurrent() + Vector3.up*2);
		}
	}
}
