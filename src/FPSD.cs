/*
 * Draws a smoothed frame time and frame rate in the top-left corner with immediate-mode GUI, using
 * unscaled time so timeScale changes do not affect it.
 */
using UnityEngine;

public class FPSD : MonoBehaviour {
    float deltaTime = 0.0f;
    // Use this for initialization
    void Awake () {
      
    }
	
	// Update is called once per frame
	void Update () {
        // Moves the average 10% of the way toward each new frame time, e.g. 0.020 with a frame of
        // 0.010 becomes 0.019.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;


    }
    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
      

        GUIStyle style = new GUIStyle();
        
        // Label height and font size are 2% of screen height in integer math, e.g. 1080 gives 21.
        Rect rect = new Rect(0, 0, w, h * 2 / 100);


        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;


        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
    
}
