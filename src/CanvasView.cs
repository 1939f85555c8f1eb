/*
 * Prepares the gameplay canvas on Awake: vSync is turned off and the button at
 * pnlControl/btnControl is found and wired to OnJump.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasView : MonoBehaviour
{
    public STATE_ACTION_PLAYER stateCurrent;
    public Button _btnControl;
    private void Awake()
    {
        setupGameplay();
        initComponent();
        registerAction();
    }

    private void setupGameplay()
    {
        // With vSyncCount 0, the frame rate no longer waits on the display refresh.
        QualitySettings.vSyncCount = 0;
    }

    private void initComponent()
    {
        // The path is relative to this transform; if nothing matches, Find returns null and
        // GetComponent fails.
        _btnControl = transform.Find("pnlControl/btnControl").GetComponent<Button>();
        this._btnControl.onClick.AddListener(this.OnJump);
    }

    private void registerAction()
    {
    }

    private void OnDestroy()
    {
    }

    public void CreateView()
    {
    }

    void OnJump()
    {

    }

    void testView()
    {

    }
}
