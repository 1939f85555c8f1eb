/*
 * Reference canvas size of 1620 by 1080; the Vector3 converts implicitly to Vector2, dropping z.
 */
using UnityEngine;

public class ConfigGamePlay
{
    public static Vector2 CANVAS_SIZE = new Vector3(1620, 1080);
}
