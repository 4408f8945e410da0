/*
 * Rating prompt. OK closes through UITopMenu, stores state 1 with SetShowFiveStarState, opens the
 * market and logs RateClick; No only closes, and CloseDialog destroys the object directly.
 */
using UnityEngine;

public class UIFiveStarDialog : MonoBehaviour
{
	public void CloseDialog()
	{
		Object.Destroy(base.gameObject);
	}

	public void ClickoK()
	{
		SingletonUnity<UITopMenu>.Instance.CloseDialog();
		PlayerDataManager.SetShowFiveStarState(1);
		SingletonDontDestoryUnity<GameManger>.Instance.DirectToMarket();
		SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.RateClick);
	}

	public void ClickNo()
	{
		SingletonUnity<UITopMenu>.Instance.CloseDialog();
	}
}
