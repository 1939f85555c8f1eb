/*
 * A transition effect. On enable it hides the top UI panel and fills a grid with copies of Block.
 * Each copy fades, rotates and shrinks after a delay that depends on its position, then destroys
 * itself. The panel is shown again after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneSwitcher : MonoBehaviour
{
    public GameObject Block;
    public float PlayTime = 0.5f;

    private void OnEnable()
    {
        ApiSingleton<GameControl>.Api.NotifyOnActiveUIPanelTop(false);

        // y runs from -4.84 to 5.16 in 11 rows, and x runs from 2.5 to -2.5 in 6 columns, giving
        // 66 blocks.
        for (float y = -4.84f; y <= 5.84f; ++y)
        {
            for (float x = 2.5f; x >= -2.5f; --x)
            {
                GameObject go = GameObject.Instantiate(Block);
                go.transform.parent = transform;
                go.transform.localPosition = new Vector3(x, y, 10);

                // For example, x 2.5 and y -4.84 give 0.75 + 0.484 = 1.234 s. x -2.5 and y 0.16
                // give 0.266 s.
                float delay = (x + 5) * 0.1f + Mathf.Abs(y) * 0.1f;
                LeanTween.alpha(go, 0, PlayTime).setDelay(delay);
                LeanTween.rotateAroundLocal(go, Vector3.forward, -90 * (y / 2.0f), PlayTime).setDelay(delay);
                // Only the scale tween destroys the block, when it completes.
                LeanTween.scale(go, new Vector3(0.5f, 0.5f, 0.5f), PlayTime).setDelay(delay).setDestroyOnComplete(true);
            }
        }

        StartCoroutine(doEnableUI());
    }

    private IEnumerator doEnableUI() {
        yield return new WaitForSeconds(1f);
        ApiSingleton<GameControl>.Api.NotifyOnActiveUIPanelTop(true);
    }
}
