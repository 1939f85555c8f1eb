using UnityEngine;

/// <summary>
/// Log handler.
/// </summary>
public class LogHandler : MonoBehaviour
{

    /// <summary>
    /// Enable the UI log.
    /// </summary>
    void OnEnable()
    {
        // The threaded event also delivers logs from background threads, and the handler only
        // appends text.
        UnityEngine.Application.logMessageReceivedThreaded += HandleLog;
        // Keeps the log overlay alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Disable the UI log.
    /// </summary>
    void OnDisable()
    {
        UnityEngine.Application.logMessageReceivedThreaded -= HandleLog;
    }

    /// <summary>
    /// Handles the log.
    /// </summary>
    /// <param name="logString">Log string.</param>
    /// <param name="stackTrace">Stack trace.</param>
    /// <param name="type">Type.</param>
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Every message and its stack trace are appended, and the text keeps growing until Clear
        // is pressed. Messages come from any thread, so the text changes under a lock.
        lock (_outputLock)
        {
            _output = _output + logString + "\n";
            _output = _output + stackTrace + "\n";
        }
    }

    private string _output = string.Empty;
    private readonly object _outputLock = new object();
    private Vector2 _scrollPosition = Vector2.zero;
    private bool _isShow = false;

    public void OnGUI()
    {
        // Drawn only while shown: key L switches it, setShowLog shows it.
        if (!_isShow)
        {
            return;
        }
        // The area starts 50 px down to leave room for the Clear button at the top right.
        GUILayout.BeginArea(new Rect(20, 50, Screen.width - 20, Screen.height - 70));
        _scrollPosition = GUILayout.BeginScrollView(_scrollPosition,
            GUILayout.Width(Screen.width - 40), GUILayout.Height(Screen.height - 70));
        GUI.color = Color.white;
        GUILayout.Label(_output);
        GUI.color = Color.white;
        GUILayout.EndScrollView();
        GUILayout.EndArea();
        if (GUI.Button(new Rect(Screen.width - 100, 0, 100, 50), "Clear"))
        {
            lock (_outputLock)
            {
                _output = string.Empty;
            }
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            _isShow = !_isShow;
        }
    }

    /// <summary>
    /// Sets the show log.
    /// </summary>
    public void setShowLog()
    {
        _isShow = true;
    }
}
