/*
 * Turns pointer events into stick input: a drag moves the knob image, clamped within maxRadius of
 * its start, and subclasses get the offset divided by maxRadius. On release the knob snaps back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// On-screen stick: the drag from the centre, clamped to maxRadius, gives an axis of length up to 1.
/// </summary>
public abstract class BaseJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
	public Image centerJoystick;
	public float maxRadius = 100f;

	protected RectTransform rectTransform;
	protected Vector3 startCenterPosition;
	protected Vector2 lastCenterPosition;

	public void Start()
	{
		startCenterPosition = centerJoystick.rectTransform.position;
	}

	public void OnPointerDown(PointerEventData data)
	{
		TouchBegan(data);
	}

	public void OnDrag(PointerEventData data)
	{
		// For example, with maxRadius 100 and a drag 250 px to the right, the offset is (100, 0)
		// and the axis is (1, 0).
		Vector2 offset = Vector2.ClampMagnitude(data.position - (Vector2)startCenterPosition, maxRadius);
		centerJoystick.rectTransform.position = startCenterPosition + new Vector3(offset.x, offset.y, 0f);
		TouchMoved(data, offset / maxRadius);
	}

	public void OnPointerUp(PointerEventData data)
	{
		centerJoystick.rectTransform.position = startCenterPosition;
		// This passes the knob's start position, not where the pointer was released.
		TouchEnded(data, startCenterPosition);
	}

	public abstract void TouchBegan(PointerEventData data);

	public abstract void TouchMoved(PointerEventData data, Vector2 axis);

	public abstract void TouchEnded(PointerEventData data, Vector3 pos);
}
