/*
 * Declares three scene-opening modes, numbered from zero, with Single as the default value.
 */
using System;
using UnityEngine;

public enum OpenSceneMode
{
    Single,
    Additive,
    AdditiveWithoutLoading
}
