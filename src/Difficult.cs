/*
 * Maps a travelled distance to a difficulty value through an inspector AnimationCurve. Distances
 * beyond the last key are clamped to that key's value, and the latest result is kept in
 * CurrentDiffcult.
 */
using UnityEngine;

public class Difficult : MonoSingleton<Difficult>
{
    [SerializeField]
    private AnimationCurve m_difficult;
    private float m_maxDistanceDifficult;
    public float CurrentDiffcult;

    void Start()
    {
        m_maxDistanceDifficult = m_difficult[m_difficult.length - 1].time;
    }

    void Update()
    {

    }

    public float getDifficultFollowDistance(float distance)
    {
        if (m_maxDistanceDifficult < distance)
            CurrentDiffcult = m_difficult[m_difficult.length - 1].value;
        else
            CurrentDiffcult = m_difficult.Evaluate(distance);
        return CurrentDiffcult;
    }
}
