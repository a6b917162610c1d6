/*
 * Spins a target transform slowly around its local Y axis and lets the user turn it by dragging
 * horizontally on this UI element. Start registers drag, pointer-down and pointer-up handlers on
 * the object's EventTrigger at runtime. The isTouch flag set by those handlers pauses the
 * automatic spin while a pointer is held down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Rotate3DObject : MonoBehaviour
{
    public Transform rotateObject;
    public float speedRotate = 20;
    private bool isTouch = false;

    void Start ()
    {
        // Needs an EventTrigger on the same GameObject; the new entries are appended to any
        // already configured there.
        EventTrigger trigger = GetComponent<EventTrigger>();

        EventTrigger.Entry dragEntry = new EventTrigger.Entry();
        dragEntry.eventID = EventTriggerType.Drag;
        dragEntry.callback.AddListener((data) => { OnDrag((PointerEventData)data); });
        trigger.triggers.Add(dragEntry);

        EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry();
        pointerDownEntry.eventID = EventTriggerType.PointerDown;
        pointerDownEntry.callback.AddListener((data) => { OnPointerDown((PointerEventData)data); });
        trigger.triggers.Add(pointerDownEntry);

        EventTrigger.Entry pointerUpEntry = new EventTrigger.Entry();
        pointerUpEntry.eventID = EventTriggerType.PointerUp;
        pointerUpEntry.callback.AddListener((data) => { OnPointerUp((PointerEventData)data); });
        trigger.triggers.Add(pointerUpEntry);
    }

    private void Update()
    {
        if (!isTouch && rotateObject)
        {
            // Adds speedRotate degrees per second; e.g. at 20 the object makes one full turn in 18
            // seconds.
            rotateObject.transform.localEulerAngles = new Vector3(rotateObject.transform.localEulerAngles.x, rotateObject.transform.localEulerAngles.y + speedRotate * Time.deltaTime, rotateObject.transform.localEulerAngles.z);
        }
    }

    public void OnDrag(PointerEventData data)
    {
        if (rotateObject)
        {
            // Uses the pointer's horizontal pixel movement directly as degrees, so a 10-pixel drag
            // to the right changes the Y angle by -10.
            rotateObject.transform.localEulerAngles = new Vector3(rotateObject.transform.localEulerAngles.x, rotateObject.transform.localEulerAngles.y - data.delta.x, rotateObject.transform.localEulerAngles.z);
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        isTouch = true;
    }

    public void OnPointerUp(PointerEventData data)
    {
        isTouch = false;
    }
}
