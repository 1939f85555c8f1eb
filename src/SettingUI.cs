/*
 * Binds the settings panel. On Awake, the effect and sound toggles take their state from
 * SoundManager's mute flags. Toggle changes are written back through SetMuteEffect and
 * SetMuteSound, and two buttons open external links.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingUI : MonoBehaviour
{
    public const string URL_STORE = "http://play.google.com/store/apps/details?id=com.talrotoSt.heroChar";
    public const string URL_FANFACE = "https://www.facebook.com/TalrotoStudio/";

    [SerializeField] private Toggle m_tgEffect;
    [SerializeField] private Toggle m_tgSound;
    [SerializeField] private Button m_btnRateGame;
    [SerializeField] private Button m_btnFanface;

    void Awake()
    {
        // Setting isOn before the listeners are added keeps the stored value from being sent back
        // to SoundManager.
        m_tgEffect.isOn = SoundManager.Api._isMuteEffect;
        m_tgSound.isOn = SoundManager.Api._isMuteSound;
        m_tgEffect.onValueChanged.AddListener(ActiveEffect);
        m_tgSound.onValueChanged.AddListener(ActiveSound);
        m_btnRateGame.onClick.AddListener(RateGame);
        m_btnFanface.onClick.AddListener(Fanface);
    }

    void RateGame()
    {
        Application.OpenURL(URL_STORE);
    }

    void Fanface()
    {
        Application.OpenURL(URL_FANFACE);
    }

    void ActiveEffect(bool isValue)
    {
        SoundManager.Api.SetMuteEffect(isValue);
    }

    void ActiveSound(bool isValue)
    {
        SoundManager.Api.SetMuteSound(isValue);
    }
}
