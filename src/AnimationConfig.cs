/*
 * Serializable settings pairing a character type with its run animation name and speed.
 */
using UnityEngine;

[System.Serializable]
public class AnimationConfig
{
    public CHARACTER_TYPE CharacterType;
    public string RunAnimName;
    /// <summary>
    /// The Unity inspector limits this to 0–10; code can still assign other values.
    /// </summary>
    [Range(0, 10)]
    public float RunSpeedAnim;
}
