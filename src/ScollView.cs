/*
 * Scrolls the renderer's main texture vertically while isRun is set. The offset is speedCurrent
 * times total elapsed time; for example, 0.1 at 20 s gives 2.
 */
using UnityEngine;

public class ScollView : MonoBehaviour {
    public bool isRun = false;
    public float speedCurrent;

    private void FixedUpdate() {
        if (isRun) {
            Vector2 backgroundOffset = new Vector2(0, speedCurrent * Time.time);

            GetComponent<Renderer>().material.mainTextureOffset = backgroundOffset;
        }
    }
}
