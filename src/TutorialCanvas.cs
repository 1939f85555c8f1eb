/*
 * Calls Init on the direction tutorial from Awake, because that component subscribes only there.
 */
using UnityEngine;

public class TutorialCanvas : MonoBehaviour
{
    [SerializeField] private DirectionTutorial m_directionTutorial;

    private void Awake()
    {
        m_directionTutorial.Init();
    }
}
