/*
 * Floating joystick: on touch its background jumps to the touch point, clamped to accessMoveRect,
 * and returns to its starting spot on release. Hero input matches MoveJoystick, but guarded
 * against a missing GameManager or hero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MoveJoystick2 : BaseJoystick
{
	public RectTransform accessMoveRect;
	public Image bkgJoystick;

	private Vector3 startBkgPosition;
	private CanvasScaler canvasScaler;

    public void Start()
    {
    	base.Start();
		startBkgPosition = bkgJoystick.rectTransform.position;
		rectTransform = bkgJoystick.GetComponent<RectTransform>();
		// Half the background's on-screen width; a width of 200 at lossy scale 0.5 gives a radius
		// of 50.
		maxRadius = rectTransform.sizeDelta.x * rectTransform.lossyScale.x / 2f;
		MenuInGame menu = FindObjectOfType<MenuInGame>();
		if(menu) {
			// TouchBegan reads this scaler's transform scale.
			canvasScaler = menu.GetComponent<CanvasScaler>();
		}
    }

	public override void TouchBegan(PointerEventData data) 
	{
		float scale = canvasScaler.transform.localScale.x;
		// Each axis is clamped to half the rect's size times the canvas scale around its position.
		// With x at 500, width 600 and scale 1, the bounds are 200..800, so a touch at 900 becomes
		// 800.
		float posX = Mathf.Min(
			Mathf.Max(data.position.x, accessMoveRect.position.x - accessMoveRect.sizeDelta.x * 0.5f*scale),
			accessMoveRect.position.x + accessMoveRect.sizeDelta.x * 0.5f*scale);
		float posY = Mathf.Min(
			Mathf.Max(data.position.y, accessMoveRect.position.y - accessMoveRect.sizeDelta.y * 0.5f*scale),
			accessMoveRect.position.y + accessMoveRect.sizeDelta.y * 0.5f*scale);

		bkgJoystick.rectTransform.position = new Vector3(posX, 
			posY, bkgJoystick.rectTransform.position.z);

		// Recorded after the background moves, so drag offsets are measured from the new spot.
		startCenterPosition = centerJoystick.rectTransform.position;
		lastCenterPosition = Vector2.zero;

		if(GameManager.instance && GameManager.instance.hero)
			GameManager.instance.hero.isJoystickActive = true;
		OnDrag (data);
	}

	public override void TouchMoved(PointerEventData data, Vector2 axis)
	{
		if(GameManager.instance && GameManager.instance.hero)
			GameManager.instance.hero.joystickDir = new Vector3(axis.x, 0f, axis.y);
	}

	public override void TouchEnded(PointerEventData data, Vector3 pos)
	{
		if(GameManager.instance && GameManager.instance.hero) {
			GameManager.instance.hero.joystickDir = Vector3.zero;
			GameManager.instance.hero.isJoystickActive = false;
		}

		bkgJoystick.rectTransform.position = startBkgPosition;
	}
}
