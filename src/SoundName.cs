/*
 * Static clip-name strings for sound effects, the main theme and five gameplay tracks, so sounds
 * are referred to by name rather than by asset reference.
 */
using UnityEngine;

public class SoundName{

	public static string Coin ="coin";
	public static string Appear ="Appear";
    public static string MainSound = "Bonkers-for-Arcades";
    public static string Tap = "Lamp-Switch_On";
    public static string Win = "starAudio2";
    public static string Gameplay1 = "Guitar-Mayhem";
    public static string Gameplay2 = "Guitar-Mayhem-2";
    public static string Gameplay3 = "Guitar-Mayhem-5";
    public static string Gameplay4 = "Guitar-Mayhem-6";
    public static string Gameplay5 = "Guitar-Mayhem-7";
    public static string Explosion = "Explosion";
    public static string Strafe = "Swishe_banner";
    public static string PowerUp = "PowerUp21";
}
