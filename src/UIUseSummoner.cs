/*
 * Offers ways to replay the current level's scene: spend an owned summoner, buy one for 10 of the
 * second currency, or watch a video ad. Each successful path pops the dialog from the top menu,
 * calls SetUseAgain(true), stores the level's scene name in GameManger, unloads resources and
 * loads the Empty scene. Cancelling pops the dialog and moves the game to its over state.
 */
using UnityEngine;
public class UIUseSummoner : MonoBehaviour
{
	public UILabel LevelInfo;
	public GameObject UiContainer1;
	public UILabel Container1LabelInfo;
	public GameObject UiContainer2;
	public UILabel showPriceLable;
	public GameObject AdsObject;
	/// <summary>
	/// With no summoners left, the ads option is hidden when the same level is revived again;
	/// summonerAdLevelName stores the last level where it was offered.
	/// </summary>
	private void ShowInfo()
	{
		LevelManager levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
		this.LevelInfo.text = StringUtil.GetPlayingObjectInfoStr(levelManager);
		this.showPriceLable.text = 10.ToString();
		if (PlayerDataManager.GetSummoner() <= 0)
		{
			if (PlayerDataManager.summonerAdLevelName == levelManager.LevelData.LevelName && this.AdsObject != null)
			{
				NGUITools.SetActive(this.AdsObject, false);
			}
			PlayerDataManager.summonerAdLevelName = levelManager.LevelData.LevelName;
		}
	}
	/// <summary>
	/// With summoners in hand, the count label is filled and UiContainer2 hidden; with none,
	/// UiContainer1 is hidden.
	/// </summary>
	public void OpenDialog()
	{
		NGUITools.SetActive(base.gameObject, true);
		if (PlayerDataManager.GetSummoner() > 0)
		{
			this.Container1LabelInfo.text = "x " + PlayerDataManager.GetSummoner().ToString() + " left.";
			NGUITools.SetActive(this.UiContainer2, false);
		}
		else
		{
			NGUITools.SetActive(this.UiContainer1, false);
		}
		this.ShowInfo();
	}
	public void CloseDialog()
	{
		NGUITools.SetActive(base.gameObject, false);
	}
	/// <summary>
	/// The dialog is popped before the game switches to GameOverState.
	/// </summary>
	public void ClickCancel()
	{
		SingletonUnity<UITopMenu>.Instance.CloseDialog();
		SingletonUnity<GameInUIManager>.Instance.SetState(GameInUIManager.State.GameOverState);
	}
	public void ClickBuyUse()
	{
		// UseCoinsTwo returns a negative number when the balance is short, and its negation is the
		// shortfall. A result of -4 opens the second-currency shop at the first pack holding more
		// than 4.
		int result = PlayerDataManager.UseCoinsTwo(10);
		if (result < 0)
		{
			SingletonUnity<UITopMenu>.Instance.OpenBuyCoinDialog(1, -result);
			SingletonUnity<UITopMenu>.Instance.SetEnableOptions(false);
			return;
		}
		SingletonUnity<UITopMenu>.Instance.CloseDialog();
		Singleton<AchievementManager>.Instance.AddAchievementSummoner();
		LevelManager levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
		LevelData levelData = levelManager.LevelData;
		// The Empty scene is loaded last, after the scene name is stored and resources are
		// unloaded.
		PlayerDataManager.SetUseAgain(true);
		SingletonDontDestoryUnity<GameManger>.Instance.LoadSceneName = levelData.ScenceName;
		SingletonDontDestoryUnity<GameManger>.Instance.UnloadResources();
		SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.PropUseEvents, GameManger.SummonerBuy, levelData.LevelName);
		UnityEngine.Application.LoadLevel("Empty");
	}
	public void ClickUse()
	{
		SingletonUnity<UITopMenu>.Instance.CloseDialog();
		PlayerDataManager.UseSummoner();
		Singleton<AchievementManager>.Instance.AddAchievementSummoner();
		LevelManager levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
		LevelData levelData = levelManager.LevelData;
		PlayerDataManager.SetUseAgain(true);
		SingletonDontDestoryUnity<GameManger>.Instance.LoadSceneName = levelData.ScenceName;
		SingletonDontDestoryUnity<GameManger>.Instance.UnloadResources();
		SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.PropUseEvents, GameManger.SummonerUse, levelData.LevelName);
		UnityEngine.Application.LoadLevel("Empty");
	}
	/// <summary>
	/// The ads option: a rewarded video, then AdsUse once it has been watched.
	/// </summary>
	public void ClickAds()
	{
		Adunion4Unity.Instance.ShowVideoAd("18");
		AdVedioCallBack.Instance.SetCallback(AdsUse);
	}
	/// <summary>
	/// Same restart as ClickUse, but no summoner is consumed and no achievement is added.
	/// </summary>
	public void AdsUse()
	{
		SingletonUnity<UITopMenu>.Instance.CloseDialog();
		LevelManager levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
		LevelData levelData = levelManager.LevelData;
		PlayerDataManager.SetUseAgain(true);
		SingletonDontDestoryUnity<GameManger>.Instance.LoadSceneName = levelData.ScenceName;
		SingletonDontDestoryUnity<GameManger>.Instance.UnloadResources();
		SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.PropUseEvents, GameManger.SummonerUse, levelData.LevelName);
		UnityEngine.Application.LoadLevel("Empty");
	}
}
