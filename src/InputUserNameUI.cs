/*
 * Takes a user name from an input field. When OK is pressed with non-empty text, it hands the name
 * to GameControl and hides this panel. An empty field leaves the panel open.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputUserNameUI : MonoBehaviour
{
	[SerializeField]
	private InputField m_inputName;
    [SerializeField]
    private Button m_buttonOK;
    void Awake()
    {
        m_buttonOK.onClick.AddListener(enterYouName);
    }

    void enterYouName() {
        if (m_inputName.text.Length > 0) {
            ApiSingleton<GameControl>.Api.SaveUserName(m_inputName.text);
            gameObject.SetActive(false);
        }
    }
}
