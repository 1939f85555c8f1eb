/*
 * Static tag strings for identifying collider objects by their tag.
 */
using UnityEngine;

public class GAME_TAG_COLLIDER
{


    public static string COIN = "coin";

    public static string ICEDRIFT = "icerift";
}
