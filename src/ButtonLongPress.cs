/*
 * Relays presses on a UI element to whatever is subscribed to onPointerButton, tagging each with
 * the button's ID: pointer down reports true and pointer up reports false, so the listener sees
 * both edges of a press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public enum TYPE_CLICK
{
    PRESS_LEFT_DIRECTION,
    PRESS_RIGHT_DIRECTION,
    PRESS_HIT,
    PRESS_ADD_COOL_DOWN,
    PRESS_MINUS_COOL_DOWN,
}

public class ButtonLongPress : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IUpdateSelectedHandler
{
    public TYPE_CLICK ID;
    public Action<TYPE_CLICK, bool> onPointerButton;

    public void onPointerDown(PointerEventData eventData)
    {
    }
    
    public void OnPointerUp(PointerEventData eventData)
    {
        NotifyOnPointerDown(false);
    }
    
    public void OnPointerDown(PointerEventData eventData)
    {
        NotifyOnPointerDown(true);
    }

    public void OnUpdateSelected(BaseEventData eventData)
    {
    }
    
    private void OnLongPress()
    {
    }

    /// <summary>
    /// Skips the call when nothing has subscribed, so an unwired button does nothing.
    /// </summary>
    public void NotifyOnPointerDown(bool isPress)
    {
        if (onPointerButton != null)
        {
            onPointerButton.Invoke(ID, isPress);
        }
    }
}
