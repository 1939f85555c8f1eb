/*
 * Static 2D vector helpers that treat Vector3 arguments as their x and y only. They cover
 * differences, lengths, angle conversions, cosines between vectors, scaling and rotation. They
 * also adjust velocities by lengthening a vector by a fixed distance, shrinking it in proportion
 * to distance moved, or scaling it so its larger component reaches a limit. Most results pass
 * through the one-argument getFloat, which returns its value unchanged. The two-argument getFloat
 * rounds to n decimals and is used by CompareVector and rotationVectorByDir.
 */
using System;
using UnityEngine;

public class UtilityPhysic : MonoBehaviour
{
    /// <summary>
    /// Returns the vector from p1 to p2, that is, p2 minus p1. The overloads accept a Vector3 at
    /// either end and drop its z.
    /// </summary>
    public static Vector2 getVector(Vector2 p1, Vector2 p2)
    {
        return new Vector2(p2.x - p1.x, p2.y - p1.y);
    }

    public static Vector2 getVector(Vector3 p1, Vector2 p2)
    {
        return new Vector2(p2.x - p1.x, p2.y - p1.y);
    }

    public static Vector2 getVector(Vector2 p1, Vector3 p2)
    {
        return new Vector2(p2.x - p1.x, p2.y - p1.y);
    }

    public static Vector2 getVector(Vector3 p1, Vector3 p2)
    {
        return new Vector2(p2.x - p1.x, p2.y - p1.y);
    }

    public static float getDegree(float alpha)
    {
        // Converts radians to degrees.
        return (alpha * 180 / Mathf.PI);
    }

    public static float getK(Vector2 p, float dis)
    {
        // Returns the factor k that scales p to length dis. For p = (3, 4) and dis = 10, k = 2. A
        // zero p divides by zero.
        return getFloat(Mathf.Sqrt(dis * dis / (p.x *p.x + p.y * p.y)));
    }

    public static Vector2 getPointByK(Vector2 p, Vector2 pN, float k)
    {
        // Moves p by k times pN, so with k from getK(pN, dis) the result lies dis away from p
        // along pN.
        return new Vector2(getFloat(k * pN.x + p.x), getFloat(k * pN.y + p.y));
    }

    public static float getRadian(float alpha)
    {
        return getFloat(alpha * Mathf.PI / 180);
    }

    public static float distance(Vector2 p )
    {
        return getFloat(Mathf.Sqrt(p.x * p.x + p.y * p.y));
    }

    public static float distance(Vector2 p1, Vector2 p2)
    {
        var x = p1.x - p2.x;
        var y = p1.y - p2.y;
        return getFloat(Mathf.Sqrt(x * x + y * y));
    }

    public static float getFloat(float value)
    {
        // Returns the value unchanged, so wrapping a result in this call alters nothing.
        return value;
    }

    public static float getFloat(float value, int n)
    {
        // Rounds to n decimals with midpoints away from zero. For example, getFloat(2.25f, 1)
        // gives 2.3 and getFloat(-2.25f, 1) gives -2.3.
        return (float)Math.Round(value * Mathf.Pow(10, n), MidpointRounding.AwayFromZero) / Mathf.Pow(10, n);
    }

    public static Vector2 getMidPoint(Vector2 start, Vector2 end)
    {
        return new Vector2((end.x + start.x) / 2, (end.y + start.y) / 2);
    }

    /// <summary>
    /// Takes the unsigned angle between dir and vt, from 0 to 180 degrees via Acos, and rotates vt
    /// counterclockwise by it about origin. Because endPoint minus origin is vt, origin cancels
    /// out. For vt = (1, 0) and dir = (0, 1) the result is (0, 1), but vt = (0, 1) and dir = (1, 0)
    /// gives (-1, 0).
    /// </summary>
    public static Vector2 rotationVector(Vector2 vt, Vector2 dir, Vector2 origin)
    {
        var cosbetta = getCosBy2Vector(dir, vt);
        var angle = getDegree(Mathf.Acos(cosbetta));
        Debug.Log("goc alpha " + angle + " cos alpha " + cosbetta + " alpha " + Mathf.Acos(cosbetta));
        var endPoint = origin + vt;
        // Mathf.Cos and Mathf.Sin take radians, so the angle in degrees is converted back.
        float rad = angle * Mathf.Deg2Rad;
        float dx = (endPoint.x - origin.x) * Mathf.Cos(rad) - (endPoint.y - origin.y) * Mathf.Sin(rad) + origin.x;
        float dy = (endPoint.x - origin.x) * Mathf.Sin(rad) + (endPoint.y - origin.y) * Mathf.Cos(rad) + origin.y;
        return getVector(origin, new Vector2(dx, dy));
    }
    public static Vector2 rotationVectorByDir(Vector2 vt, Vector2 dir, Vector2 origin)
    {
        // Gives vt's length the direction of dir. The angle to the horizontal is 0 to 90 degrees,
        // and the signs of dir restore the quadrant, with 0 counted as positive. For vt = (3, 4)
        // and dir = (-1, 1) the result is (-3.5355, 3.5355), and a zero dir yields NaN.
        var dis = distance(vt);
        var rad = getAlphaByVector(dir);
        int signX = dir.x >= 0 ? 1 : -1;
        int signY = dir.y >= 0 ? 1 : -1;
        Vector2 resultVector = Vector2.zero;
        resultVector.x = getFloat(dis * Mathf.Cos(rad) * signX, 4);
        resultVector.y = getFloat(dis * Mathf.Sin(rad) * signY, 4);
        return resultVector;
    }

    public static float getAlphaByVector(Vector2 velocity)
    {
        var cosbetta = 0f;
        // Compares against whichever horizontal direction matches x's sign, so the angle lies in 0
        // to pi/2. Both (1, 1) and (-1, 1) give pi/4, and a zero vector gives NaN.
        if (velocity.x >= 0)
        {
            cosbetta = getCosBy2Vector(velocity, new Vector2(10, 0));
        }
        else
        {
            cosbetta = getCosBy2Vector(velocity, new Vector2(-10, 0));
        }
        return Mathf.Acos(cosbetta);
    }

    /// <summary>
    /// A mutable static returned by GetDeltaTime, so assigning it changes the value every caller
    /// gets.
    /// </summary>
    public static float DELTA_TIME = 0.02f;

    /// <summary>
    /// Lengthens v1 by disPerMon along its own direction, and the sign of disPerMon is ignored. For
    /// v1 = (3, 4) and disPerMon = 5, k1 is 0.75, x2 is 16, y is 4 and x is 3, giving (6, 8). A
    /// zero vector is left unchanged.
    /// </summary>
    public static void calculationAddVelocityMonster(ref Vector2 v1, float disPerMon)
    {
        if (v1.y != 0)
        {
            var k1 = Mathf.Abs(v1.x / v1.y);

            var x2 = disPerMon * disPerMon / (k1 * k1 + 1);

            var y = Mathf.Sqrt(x2);

            var x = y * k1;

            x = v1.x > 0 ? x : -x;
            y = v1.y > 0 ? y : -y;

            var tx = v1.x == 0 ? 0 : v1.x + x;
            var ty = v1.y == 0 ? 0 : v1.y + y;
            v1.Set(tx, ty);
        }
        else if (v1.x != 0)
        {
            // Reached only when y is zero, so k1 is 0 and the whole length goes to x. For (2, 0)
            // with a distance of 3 the result is (5, 0), while y stays 0.
            var k1 = Mathf.Abs(v1.y / v1.x);

            var x2 = disPerMon * disPerMon / (k1 * k1 + 1);

            var y = Mathf.Sqrt(x2);

            var x = y * k1;

            x = v1.y > 0 ? x : -x;
            y = v1.x > 0 ? y : -y;

            var tx = v1.x == 0 ? 0 : v1.x + y;
            var ty = v1.y == 0 ? 0 : v1.y + x;
            v1.Set(tx, ty);
        }
    }

    public static void calculatorVelocityByDistance(float maxDis, float disMove, ref Vector2 outVel)
    {
        // Scales outVel by 1 minus disMove/maxDis. For maxDis = 10 and disMove = 2.5, (4, 0)
        // becomes (3, 0). A disMove larger than maxDis reverses the vector, and a maxDis of 0
        // divides by zero.
        var dis = getFloat(disMove / maxDis);
        var tempVt = new Vector2(getFloat(outVel.x * dis), getFloat(outVel.y * dis));
        outVel.Set(outVel.x - tempVt.x, outVel.y - tempVt.y);
    }

    public static Vector2 translationalPosition(Vector2 p1, Vector2 vt)
    {
        return new Vector2(p1.x + vt.x, p1.y + vt.y);
    }

    public static Vector2 coverntVelocityByMaxDis(Vector2 vtForce, float maxForceForXY)
    {
        // Scales the vector so its larger-magnitude component has magnitude |maxForceForXY|,
        // keeping its direction. Ties use y. For (6, -3) with a limit of 2, k is 1/3, giving (2,
        // -1). A zero vector leaves k at 0 and returns zero.
        var k = 0.0f;
        if (Mathf.Abs(vtForce.x) > Mathf.Abs(vtForce.y))
        {
            if (vtForce.x != 0)
            {
                k = getFloat(Mathf.Abs(maxForceForXY / vtForce.x));
            }
        }
        else
        {
            if (vtForce.y != 0)
            {
                k = getFloat(Mathf.Abs(maxForceForXY / vtForce.y));
            }
        }

        return new Vector2(getFloat(vtForce.x * k), getFloat(k * vtForce.y));
    }

    public static void mulVectorByXY(ref Vector2 v1, Vector2 v2)
    {
        // Multiplies each component by the absolute value of v2's component, so v1 keeps its
        // signs.
        v1.Set(getFloat(v1.x * Mathf.Abs(v2.x)), getFloat(v1.y * Mathf.Abs(v2.y)));
    }

    public static void mulVectorByK(ref Vector2 v1, float k)
    {
        v1.Set(getFloat(v1.x * k), getFloat(v1.y * k));
    }

    //---------------------- get cos between two vector 2 -------------------------------
    public static float getCosBy2Vector(Vector2 p1, Vector2 p2)
    {
        // Returns the dot product divided by both lengths. A zero-length argument makes this 0/0,
        // which is NaN.
        return  (p1.x * p2.x + p1.y * p2.y) / (Mathf.Sqrt(p1.x * p1.x +p1.y * p1.y) * Mathf.Sqrt(p2.x * p2.x + p2.y * p2.y));
    }

    public static void calPosOfLinear(Vector2 pos)
    {

    }

    public static bool CompareVector(Vector2 a, Vector2 b)
    {
        // Counts vectors as equal when both components round to the same single decimal. (1.04, 2)
        // matches (0.96, 2) because both round to 1.0, but 1.04 and 1.06 round to 1.0 and 1.1 and
        // do not match.
        if (getFloat(a.x, 1) == getFloat(b.x, 1) && getFloat(a.y, 1) == getFloat(b.y, 1))
        {
            return true;
        }

        return false;
    }

    public static float GetDeltaTime()
    {
        return DELTA_TIME;
    }
}
