/*
 * Caches the Ground layer index and the Hero and Ground layer masks during static initialization.
 */
using UnityEngine;

public class GameLayer
{


    private const string GROUND_NAME = "Ground";


    public static int layerGroundInt = LayerMask.NameToLayer(GROUND_NAME);

    public static LayerMask LAYER_HERO = LayerMask.GetMask(new string[] { "Hero" });
    public static LayerMask LAYER_GROUND = LayerMask.GetMask(new string[] { GROUND_NAME });
}
