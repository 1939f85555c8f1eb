// Stand-in for Lean Touch's swipe detection (Carlos Wilkes' package; not available here): there
// are no real fingers, so the player reports a finished swipe with Swipe(screenDelta). Each
// LeanFingerSwipe filters by its own angle like the real component (angle measured clockwise
// from up: 0 up, 90 right, 180 down, 270 left, within AngleThreshold degrees) and fires OnSwipe
// with a LeanFinger (src reads nothing from it).
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Lean.Touch
{
    public class LeanFinger
    {
    }

    public class LeanFingerSwipe : MonoBehaviour
    {
        [Serializable]
        public class FingerEvent : UnityEvent<LeanFinger>
        {
        }

        public bool CheckAngle;
        public float Angle;
        public float AngleThreshold = 90f;
        public FingerEvent OnSwipe = new FingerEvent();

        // Reports a finished swipe of screenDelta pixels; true when this component fired OnSwipe.
        public bool Swipe(Vector2 screenDelta)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            if (CheckAngle)
            {
                double angle = Math.Atan2(screenDelta.x, screenDelta.y) * 180.0 / Math.PI;
                double delta = (Angle - angle) % 360.0;
                if (delta > 180.0)
                {
                    delta -= 360.0;
                }
                else if (delta <= -180.0)
                {
                    delta += 360.0;
                }
                if (delta < AngleThreshold * -0.5f || delta >= AngleThreshold * 0.5f)
                {
                    return false;
                }
            }
            OnSwipe.Invoke(new LeanFinger());
            return true;
        }
    }
}
