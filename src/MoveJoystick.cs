/*
 * Fixed joystick for the hero: touch sets it active, drags map the axis onto the XZ plane, and
 * release zeroes the direction.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MoveJoystick : BaseJoystick
{
	public override void TouchBegan(PointerEventData data) 
	{
		GameManager.instance.hero.isJoystickActive = true;
		OnDrag (data);
	}

	public override void TouchMoved(PointerEventData data, Vector2 axis)
	{
		GameManager.instance.hero.joystickDir = new Vector3(axis.x, 0f, axis.y);
	}

	public override void TouchEnded(PointerEventData data, Vector3 pos)
	{
		GameManager.instance.hero.joystickDir = Vector3.zero;
		GameManager.instance.hero.isJoystickActive = false;
	}
}
