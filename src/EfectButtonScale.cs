/*
 * Enlarges the object by 1.2 while a pointer is held on it, and pointer up divides by the same
 * factor to undo the growth.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EfectButtonScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {   
	public void OnPointerDown (PointerEventData evt)
	{
        transform.localScale = transform.localScale * 1.2f;
	}

    public void OnPointerUp(PointerEventData evt)
    {
        transform.localScale = transform.localScale/1.2f;
    }
}
