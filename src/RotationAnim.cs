/*
 * Spins the object about the chosen axis by offsetRotate degrees per step while it is enabled.
 * Enabling starts a fresh coroutine after a random delay of up to 0.2 s, and disabling stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

using PathologicalGames;

public class RotationAnim : MonoBehaviour {

    [SerializeField]
    private float offsetRotate = 3f;

    private Coroutine rotationCoroutine;


    [SerializeField]
    private AXIS_ROTATION axisRotation;

    private void Awake()
    {
        initComponent();
        registerAction();
    }

    private void initComponent()
    {

    }

    private void registerAction()
    {
   
    }
    private void OnEnable() {
        // Stops any previous coroutine first, so only one rotation loop runs.
        if (rotationCoroutine != null)
        {
            StopCoroutine(rotationCoroutine);
        }

        rotationCoroutine = StartCoroutine(DoAnimationRotate());
    }

    private void OnDisable() {
        if (rotationCoroutine != null)
        {
            StopCoroutine(rotationCoroutine);
        }
    }

    private void OnDestroy()
    {

    }

    public void CreateView()
    {

    }

    private IEnumerator DoAnimationRotate() {
        // The random start offset staggers copies enabled in the same frame.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.2f));

        while (true) {

            // An axis value with no case rotates nothing, but the loop keeps waiting.
            switch (axisRotation)
            {
                case AXIS_ROTATION.Z:
                    transform.Rotate(new Vector3(0, 0, offsetRotate));
                    break;
                case AXIS_ROTATION.Y:
                    transform.Rotate(new Vector3(0, offsetRotate, 0));
                    break;
                case AXIS_ROTATION.X:
                    transform.Rotate(new Vector3(offsetRotate, 0, 0));
                    break;
            }


            // Waits about one frame, so the angle is per step, not per second. For example, 3
            // degrees at 60 steps per second is roughly 180 degrees per second.
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    private void testView()
    {

    }
}
