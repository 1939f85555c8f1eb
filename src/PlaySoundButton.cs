/*
 * Plays a UI sound the moment a pointer presses this element. Only the TAP type maps to a sound;
 * other values play nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlaySoundButton : MonoBehaviour, IPointerDownHandler {
    public CLICK_BUTTON_SOUND soundType;

    public void OnPointerDown(PointerEventData data) {
        switch (soundType) {
            case CLICK_BUTTON_SOUND.TAP:
                MonoSingleton<SoundManager>.Api.PlaySound(SoundName.Tap);
                break;
        }
    }
}
