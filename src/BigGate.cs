/*
 * An obstacle with the base Hazard damage and scrolling. Its Init starts it moving at once and
 * keeps its current position.
 */
using UnityEngine;

public class BigGate : Hazard {

    public override void Init(Vector3 beginPoint, Vector3 endPoint, BUILDING_SIDE buildingSide) {
        m_beginPoint = beginPoint;
        m_endPoint = endPoint;
        m_buildingSide = buildingSide;
        gameObject.active = true;
        m_isMove = true;
    }

}
