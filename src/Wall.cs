/*
 * An obstacle whose Init starts it scrolling and sets its scale to XScale wide, 1 high and 0.5
 * deep, replacing any prefab scale.
 */
using UnityEngine;

public class Wall : Hazard
{
    public float XScale;
    public override void Init(Vector3 beginPoint, Vector3 endPoint, BUILDING_SIDE buildingSide)
    {
        m_beginPoint = beginPoint;
        m_endPoint = endPoint;
        m_buildingSide = buildingSide;
        gameObject.active = true;
        m_isMove = true;

        transform.localScale = new Vector3(XScale, 1f, 0.5f);
    }

}
