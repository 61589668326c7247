// Replacement for the third-party on-screen joystick SimpleTouchController (no registry serves it):
// written from its callers in src/, not from its source. A finger pressed on the stick and dragged
// gives its offset from the press point over the stick's reach, held inside the unit circle.
using UnityEngine;
using UnityEngine.EventSystems;

public class SimpleTouchController : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    // How far, in screen pixels, the finger must move from where it pressed to push the stick fully.
    public float reach = 100f;
    private bool touched;
    private Vector2 press;
    private Vector2 offset;

    public Vector2 GetTouchPosition
    {
        get { return touched ? offset : Vector2.zero; }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        touched = true;
        press = eventData.position;
        offset = Vector2.zero;
    }

    public void OnDrag(PointerEventData eventData)
    {
        offset = (eventData.position - press) / reach;
        if (offset.magnitude > 1f)
        {
            offset = offset.normalized;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        touched = false;
        offset = Vector2.zero;
    }

    private void OnDisable()
    {
        touched = false;
        offset = Vector2.zero;
    }
}
