/*
 * Calls GameManager.singleton.Pause(false) to unpause as soon as a pointer presses this UI
 * element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_Continue : MonoBehaviour, IPointerDownHandler {
    public void OnPointerDown(PointerEventData eventData) {
        GameManager.singleton.Pause(false);
    }
}
