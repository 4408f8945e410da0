using UnityEngine;

public class UIFiveStarDialog : MonoBehaviour
{
	public void CloseDialog()
	{
		Object.Destroy(base.gameObject);
	}

	public void ClickoK()
	{
		SingletonUnity<UITopMenu>.Prop_0.CloseDialog();
		// Records the rating choice before opening the store page.
		PlayerDataManager.SetShowFiveStarState(1);
		SingletonDontDestoryUnity<GameManger>.Prop_0.DirectToMarket();
		SingletonDontDestoryUnity<GameManger>.Prop_0.FlurrySend(GameManger.string_35);
	}

	public void ClickNo()
	{
		SingletonUnity<UITopMenu>.Prop_0.CloseDialog();
	}
}
