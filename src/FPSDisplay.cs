/*
 * Shows a draggable frame-rate readout that stays alive across scene loads. Update adds timeScale
 * / deltaTime and counts frames. Every frequency seconds, the FPS coroutine averages that sum,
 * formats it to nbDecimal places, picks a colour and resets the counters. OnGUI then draws the
 * latest text in a window.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Utilities/HUDFPS")]
public class FPSDisplay : MonoBehaviour
{
    public Rect  startRect    = new Rect(10, 10, 75, 50);
    public bool  updateColor  = true;
    public bool  allowDrag    = true;
    public float frequency    = 0.5F;
    public int   nbDecimal    = 1;

    Color color    = Color.white;
    string sFPS    = string.Empty;
    float accum;
    int frames;

    GUIStyle style;

    void Awake()
    {
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        StartCoroutine(FPS());
    }

    void Update()
    {
        // Dividing timeScale by deltaTime makes the rate follow game speed; frames with zero
        // deltaTime add nothing but still count.
        accum += Time.deltaTime > 0 ? Time.timeScale / Time.deltaTime : 0;
        ++frames;
    }

    IEnumerator FPS()
    {
        while (true)
        {
            float fps = accum / frames;
            sFPS = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));

            color = (fps >= 30) ? Color.green : ((fps > 10) ? Color.red : Color.yellow);

            accum = 0.0F;
            frames = 0;

            yield return new WaitForSeconds(frequency);
        }
    }

    void OnGUI()
    {
        if (style == null)
        {
            style = new GUIStyle(GUI.skin.label);
            style.normal.textColor = Color.white;
            style.alignment = TextAnchor.MiddleCenter;
        }

        GUI.color = updateColor ? color : Color.white;
        // GUI.Window returns the rectangle after any drag, so storing it keeps the window where
        // the user left it.
        startRect = GUI.Window(0, startRect, DoMyWindow, string.Empty);
    }

    void DoMyWindow(int windowID)
    {
        GUI.Label(new Rect(0, 0, startRect.width, startRect.height), sFPS + " FPS", style);
        if (allowDrag) GUI.DragWindow(new Rect(0, 0, Screen.width, Screen.height));
    }
}
