/*
 * Turns a horizontal swipe on this widget into ClickLeft or ClickRight messages sent to target.
 * Only the touch that started the press is tracked. A move beyond 30 scaled pixels fires a single
 * message, either during the drag or on release; rightward movement sends ClickLeft and leftward
 * movement sends ClickRight.
 */
using UnityEngine;

public class UIDrag : MonoBehaviour
{
	private bool isPressed;
	private Vector2 pressPosition;
	public GameObject target;
	private bool released = true;
	private int touchId = -1;
	private string rightMessage = "ClickRight";
	private string leftMessage = "ClickLeft";

	private void OnPress(bool pressed)
	{
		if (pressed)
		{
			// A second finger pressed while one is already tracked is ignored.
			if (!isPressed)
			{
				touchId = UICamera.currentTouchID;
				isPressed = true;
				released = false;
				pressPosition = UICamera.GetTouch(touchId).pos;
			}
		}
		else if (isPressed && touchId == UICamera.currentTouchID)
		{
			// The 30-pixel threshold is multiplied by GetScreenScaleRec().x; e.g. a factor of 2
			// needs a 60-pixel move.
			if (UICamera.GetTouch(touchId).pos.x - pressPosition.x > 30f * MyGlobalDefine.GetScreenScaleRec().x)
			{
				target.SendMessage(leftMessage, SendMessageOptions.DontRequireReceiver);
			}
			else if (UICamera.GetTouch(touchId).pos.x - pressPosition.x < -30f * MyGlobalDefine.GetScreenScaleRec().x)
			{
				target.SendMessage(rightMessage, SendMessageOptions.DontRequireReceiver);
			}
			isPressed = false;
		}
	}

	private void OnDrag(Vector2 delta)
	{
		if (isPressed && touchId == UICamera.currentTouchID)
		{
			if (UICamera.GetTouch(touchId).pos.x - pressPosition.x > 30f * MyGlobalDefine.GetScreenScaleRec().x)
			{
				target.SendMessage(leftMessage, SendMessageOptions.DontRequireReceiver);
				// Clearing isPressed here stops the release check from sending a second message
				// for the same swipe.
				isPressed = false;
			}
			else if (UICamera.GetTouch(touchId).pos.x - pressPosition.x < -30f * MyGlobalDefine.GetScreenScaleRec().x)
			{
				target.SendMessage(rightMessage, SendMessageOptions.DontRequireReceiver);
				isPressed = false;
			}
		}
	}
}
