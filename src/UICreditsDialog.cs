/*
 * Closes the credits dialog by destroying it and deregistering dialog 10.
 */
using UnityEngine;

public class UICreditsDialog : MonoBehaviour
{
	public void ClickClose()
	{
		Object.Destroy(base.gameObject);
		SingletonUnity<MenuUIManager>.Instance.RemoveDialog(10);
	}
}
