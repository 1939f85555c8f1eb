/*
 * Plain data holder pairing an Obstacle value with a scene Transform.
 */
using UnityEngine;

public class TutorialStep
{
    public Obstacle StepType;
    public Transform Track;
}
