/*
 * Runs the end-of-level screen. Start takes the LevelManager from GameManger and fills the result
 * panels and reward labels through ShowInfo. It then picks exactly one branch (truck tutorial,
 * shot tutorial, thermal tip, or normal play) to mark helper states and schedule popups. Each
 * frame, UpdateNum counts the total-score label up from m_intValue toward m_intTarget. The organ
 * bonuses are shown one by one on two tweened labels, and each one raises the target as it
 * appears. While a popup coroutine is pending, is_showLevelUp is set, and every button handler
 * returns without acting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using AdUnionPlugin;

public class GameEndControl : MonoBehaviour
{
	public UILabel UITotalScoreLabel;
	public UILabel UIObjectiveLabel;//任务成功或者失败
	public UISprite UIResoultIconSprite;	 // 显示游戏的结果
	public GameObject UINextObject; // 成功时显示的面板
	public GameObject UIWeaponStoreObject;	// 新手引导按钮武器面板
	public GameObject UIRetryObject; //失败时显示的面板
	public UIButton uiretryButton;
	
	private LevelManager levelManager;
		
	public ParticleSystem rewardParticleSystem;
	
	public UILabel animaNumLabel1;
	public UILabel animaNumLabel2;
	
	public UILabel OrganBonusLabel;
	public UILabel QualityRewardLabel;
	
	/// <summary>
	/// Score currently displayed; UpdateNum moves it toward m_intTarget.
	/// </summary>
	private int m_intValue;
	/// <summary>
	/// Total the display counts toward; the bonus entries and the quality reward are added to it.
	/// </summary>
	private int m_intTarget;
	/// <summary>
	/// Per-frame increment, sized so the current gap closes in about 30 frames and never less than
	/// 1 per frame.
	/// </summary>
	private int m_intStep;
	UITweener[] uitweeners1 ;
	UITweener[] uitweeners2 ;
	
	
	/// <summary>
	/// Shared cursor into allStr/allNum, advanced by both GetNext1 and GetNext2, so each bonus
	/// entry is shown exactly once across the two labels; it is only ever incremented.
	/// </summary>
	private int animaIndex = 0;
	private bool is_ThremalTips;
	/// <summary>
	/// Set while a level-up, five-star or upgrade popup is waiting; the exit, upgrade, store, retry
	/// and continue handlers return immediately while it is true.
	/// </summary>
	private bool is_showLevelUp;
	/// <summary>
	/// allStr and allNum are parallel lists: the same index pairs a bonus line with its amount, in
	/// heart, brain, lung order, holding only bonuses above zero.
	/// </summary>
	private List<string> allStr = new List<string>() ;
	private List<int> allNum = new List<int>();
	/// <summary>
	/// Reused by UpdateNum to build the label text without creating a new builder every frame.
	/// </summary>
	private StringBuilder sb = new StringBuilder(128);
	private float m_retryTime = -1f;
	public void ShowInfo()
	{
		// 成功失败
		if(levelManager.CurrentLeveState != LEVELSTATE.SUCCESS)
		{
			// 显示失败			
			UIResoultIconSprite.spriteName ="Mission_result_Failed";
			UINextObject.SetActiveRecursively(false);
			UIRetryObject.SetActiveRecursively(true);
		}
		else
		{
			// 显示成功			
			UIResoultIconSprite.spriteName ="Mission_result_Complete";
			UINextObject.SetActiveRecursively(true);
			UIRetryObject.SetActiveRecursively(false);
		}
		levelManager.GetReward();
		
		QualityRewardLabel.text = levelManager.GetQualityReward().ToString();
		OrganBonusLabel.text = (levelManager.GetHeartReward()+levelManager.GetBrainReward()+levelManager.GetLungReward()).ToString(); ;
		
		// Display and target start equal at the level reward, so nothing counts until the target
		// is raised below.
		m_intValue = levelManager.GetLevelReward();		
		m_intTarget = m_intValue;
		
		UITotalScoreLabel.text = m_intValue.ToString();
		
		UIObjectiveLabel.text = StringUtil.GetObjectInfoStr(levelManager);
		
		allStr.Clear();
		allNum.Clear();
		if(levelManager.GetHeartReward()>0)
		{
			allStr.Add("+ " + levelManager.GetHeartReward().ToString()+" Heart Bonus");
			allNum.Add(levelManager.GetHeartReward());
		}
		if(levelManager.GetBrainReward()>0)
		{
			allStr.Add("+ " + levelManager.GetBrainReward().ToString()+" Brain Bonus");
			allNum.Add(levelManager.GetBrainReward());
		}
		if(levelManager.GetLungReward()>0)
		{
			allStr.Add("+ " + levelManager.GetLungReward().ToString()+" Lung Bonus");
			allNum.Add(levelManager.GetLungReward());
		}
		// Bonus tweens are started before the quality reward is added. Example: level reward 500
		// and quality 300 give target 800 and step max(300/30,1)=10, so the count takes 30 frames,
		// and later bonuses are added by AddTarget.
		PlayAnim(1.2f);
        m_intTarget += levelManager.GetQualityReward();
		m_intStep = Mathf.Max((m_intTarget - m_intValue) / 30, 1);
	}
	
	void InitNoUseInfo(LevelData levelData)
	{
	}
	
	/// <summary>
	/// A positive Interval becomes the tween delay; zero or negative falls back to 0.05 s. Each
	/// tween is rewound before playing so it can be replayed.
	/// </summary>
	public void PlayTweener(UITweener[] uiTweens, float Interval)
	{
		for (int i = 0; i < uiTweens.Length; i++) {
			if(Interval > 0)
			{
				uiTweens[i].delay = Interval;
			}
			else
			{
				uiTweens[i].delay = 0.05f;
			}
			uiTweens[i].ResetToBeginning();
			uiTweens[i].PlayForward();
		}
	}
	
	/// <summary>
	/// With two or more bonuses, label1 starts after Interval and label2 0.6 s later. Each label's
	/// first tween calls the parameterless GetNext when it finishes, showing the next entry
	/// immediately. Example with three bonuses: entry 0 appears at 1.2 s, entry 1 at 1.8 s, and
	/// entry 2 on whichever tween finishes first. With one bonus, only label1 plays and no finish
	/// callback is added.
	/// </summary>
	private void PlayAnim(float Interval)
	{
		if(allNum.Count > 1)
		{
			uitweeners1 = animaNumLabel1.GetComponents<UITweener>();
			EventDelegate.Add (uitweeners1[0].onFinished, GetNext1);
			GetNext1(Interval);
			
			uitweeners2 = animaNumLabel2.GetComponents<UITweener>();
			EventDelegate.Add (uitweeners2[0].onFinished, GetNext2);
			GetNext2(Interval + 0.6f);
		}
		else if(allNum.Count > 0)
		{
			uitweeners1 = animaNumLabel1.GetComponents<UITweener>();
			GetNext1(Interval);
		}
	}	
	
	/// <summary>
	/// Adds the step and clamps to the target. Example: value 790, step 10, target 795 gives 800,
	/// which is clamped to 795, so the exact total is always reached.
	/// </summary>
	private void UpdateNum()
	{
		if (m_intValue != m_intTarget) {
			m_intValue += m_intStep;
			if (m_intValue > m_intTarget) {
				m_intValue = m_intTarget;
			}
			sb.Length = 0;
			sb.Append(m_intValue);
			UITotalScoreLabel.text = sb.ToString();			
		} 		
	}
	
	void Update()
	{
		UpdateNum();
	}
	/// <summary>
	/// A positive Interval defers the amount through AddTarget so the score climbs when the line
	/// appears. Zero, the value passed from the finish callback, adds it at once and keeps the
	/// current m_intStep.
	/// </summary>
	void GetNext1(float Interval)
	{
		if(animaIndex < allStr.Count)
		{
			animaNumLabel1.text = allStr[animaIndex];
			if(Interval > 0)
			{
				StartCoroutine(AddTarget(Interval,allNum[animaIndex]));
			}
			else
			{
				m_intTarget += allNum[animaIndex];
			}
			PlayTweener(uitweeners1,Interval);
			animaIndex ++;
		}
	}
	
	/// <summary>
	/// After the delay, adds the amount and resizes the step over the remaining gap; for example, a
	/// gap of 150 gives 5 per frame.
	/// </summary>
	IEnumerator AddTarget(float Interval, int target)
	{
		yield return new WaitForSeconds(Interval);
		m_intTarget += target;
		m_intStep = Mathf.Max((m_intTarget - m_intValue) / 30, 1);
	}
	
	/// <summary>
	/// Parameterless form registered on the tween's onFinished list; it shows the next entry with
	/// no delay.
	/// </summary>
	void GetNext1()
	{
		GetNext1(0);
	}
	
	void GetNext2(float Interval)
	{
		if(animaIndex < allStr.Count)
		{
			animaNumLabel2.text = allStr[animaIndex];
			if(Interval > 0)
			{				
				StartCoroutine(AddTarget(Interval,allNum[animaIndex]));
			}
			else
			{
				m_intTarget += allNum[animaIndex];
			}
			PlayTweener(uitweeners2,Interval);
			animaIndex ++;
		}
	}
	
	void GetNext2()
	{
		GetNext2(0);
	}
	
	
	/// <summary>
	/// Keeps lockLevel at 2 and the buttons blocked until 0.8 s after the dialog opens, when full
	/// energy, the level-up reward and the new level are applied.
	/// </summary>
	IEnumerator WaitTimeShowLevelUp(float waitTime)
	{
		is_showLevelUp = true;
		UITopMenu.Instance.lockLevel=2;
		yield return new WaitForSeconds(waitTime);
		UITopMenu.Instance.OpenLevelUpDialog();
		yield return new WaitForSeconds(0.8f);
		PlayerDataManager.AddFullEnergy();
		PlayerDataManager.AddPlayerLevelupReward();
		UITopMenu.Instance.ShowPlayerLevel();
		is_showLevelUp = false;
		UITopMenu.Instance.lockLevel=0;
	}
	
	/// <summary>
	/// Opens the five-star tip after the wait and records the given index through
	/// SetShowFiveStarState.
	/// </summary>
	IEnumerator WaitTimeShowFiveStar(float waitTime,int index)
	{
		is_showLevelUp = true;
		UITopMenu.Instance.lockLevel=2;
		yield return new WaitForSeconds(waitTime);
		UITopMenu.Instance.OpenFiveStarTips();
		PlayerDataManager.SetShowFiveStarState(index);
		is_showLevelUp = false;
		UITopMenu.Instance.lockLevel=0;
	}
	
	/// <summary>
	/// After the upgrade tip opens, RemoveGameFaiure is called, which the failure count checked in
	/// Start depends on.
	/// </summary>
	IEnumerator WaitTimeShowUpgrade(float waitTime)
	{
		is_showLevelUp = true;
		UITopMenu.Instance.lockLevel=2;
		yield return new WaitForSeconds(waitTime);
		UITopMenu.Instance.OpenUpgradeTips();
		PlayerDataManager.RemoveGameFaiure();
		is_showLevelUp = false;
		UITopMenu.Instance.lockLevel=0;	
	}
	
	
	void Start ()
	{
		Debug.Log("+++ game end");
		Adunion4Unity.Instance.ShowFullScreenAd("10");
		is_showLevelUp = false;
		
		levelManager=GameManger.Instance.LevelManager;				
		
		ShowInfo();
		
		UITopMenu.Instance.SetEnableOptions(false);
		AchievementManager.Instance.showAchievement();
		// On every third game end the full-screen view is shown and the counter returns to 0.
		PlayerDataManager.gameOverPlayCount++;
		if (PlayerDataManager.gameOverPlayCount == 3) {
			GameManger.Instance.ShowGameInFullScreen();
			PlayerDataManager.gameOverPlayCount = 0;
		}
		
		// Only the first matching branch runs: truck tutorial, then shot tutorial, then thermal
		// tip, otherwise normal play.
		if (GameHelperManager.Instance.GetHelperState (GameHelperManager.HelpState.TRUCK_STATE)) {
			if (levelManager.CurrentLeveState != LEVELSTATE.SUCCESS) {
				// 失败
				GameHelperManager.Instance.ShowHelpState (GameHelperManager.HELPINDEXSTATE.TRUCK_SHOT_FAIL_STATE);
				GameHelperManager.Instance.AddPanel (this.UIRetryObject, 14);
			} else {
				PlayerDataManager.AddPlayerValue(levelManager.LevelData.playerValue);
				if(UITopMenu.IsCreated)
				{
					UITopMenu.Instance.ShowPlayerProgress();
				}
				// 成功
				GameHelperManager.Instance.ShowHelpState (GameHelperManager.HELPINDEXSTATE.TRUCK_SHOT_WON_STATE);
				GameHelperManager.Instance.AddPanel (this.UINextObject, 14);
				// When EnumNewBall is 0, the truck tutorial is marked done only once the mission
				// progress exceeds 1; otherwise it is marked done at once.
				if(GameManger.EnumNewBall == 0)
				{
					int missionNumValue =  PlayerDataManager.GetWorldMissionNumProgress(levelManager.LevelData.RegionName,levelManager.LevelData.missionMode);
					if(missionNumValue >1)
					{
						PlayerDataManager.SetGameHelper (GameHelperManager.HelpState.TRUCK_STATE);
					}
				}
				else
				{
					PlayerDataManager.SetGameHelper (GameHelperManager.HelpState.TRUCK_STATE);
				}
			}
			UITopMenu.Instance.lockLevel=2;
			GameInUIManager.Instance.m_bPressBack=true;
		} else if (GameHelperManager.Instance.GetHelperState (GameHelperManager.HelpState.SHOT_STATE)) {
			PlayerDataManager.SetGameHelper (GameHelperManager.HelpState.SHOT_STATE);
			if (levelManager.CurrentLeveState == LEVELSTATE.SUCCESS) {
				// A true return from AddPlayerValue schedules the level-up popup and sends an XP
				// event tagged with a region--mode--level string; the five-star tip is checked
				// only when that returns false.
				if (PlayerDataManager.AddPlayerValue(levelManager.LevelData.playerValue)) {
					// 升级了 奖励触发
					StartCoroutine(WaitTimeShowLevelUp(1.0f));
				string tempStr = levelManager.LevelData.RegionName + "--" + levelManager.LevelData.missionMode
						+ "--" + levelManager.LevelData.LevelName;
					GameManger.Instance.FlurrySend(GameManger.XPEvents,
											"Level"+PlayerDataManager.GetPlayerLevel().ToString(), tempStr);
				}														
				else if(PlayerDataManager.GetShowFiveStarState(0))
				{
					StartCoroutine(WaitTimeShowFiveStar(1.0f,0));
				}
				if(UITopMenu.IsCreated)
				{
					UITopMenu.Instance.ShowPlayerProgress();
				}
			}
			UITopMenu.Instance.lockLevel=0;
			GameInUIManager.Instance.m_bPressBack=false;
		} else if (GameHelperManager.Instance.IsHelpIndexState (GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_SHOT_STATE)) {
			// 热成像 弹出
			if (PlayerDataManager.ReadThremalTips ()) {
				is_ThremalTips = true;
				UITopMenu.Instance.lockLevel=2;
				GameInUIManager.Instance.m_bPressBack=is_ThremalTips;
				GameHelperManager.Instance.AddPanel (this.UIWeaponStoreObject, 14);
				GameHelperManager.Instance.ShowHelpState (GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_GO_WEAPON_STATE);	
				PlayerDataManager.instanceTips = true;
				PlayerDataManager.SaveThremalTips ();
				PlayerDataManager.SetGameHelper (GameHelperManager.HelpState.THERMAL_STATE);
			} else {
				PlayerDataManager.SetGameHelper (GameHelperManager.HelpState.THERMAL_STATE);
				UITopMenu.Instance.lockLevel=0;
				is_ThremalTips = false;
				GameInUIManager.Instance.m_bPressBack=is_ThremalTips;
			}
		} else {
			if (levelManager.CurrentLeveState == LEVELSTATE.SUCCESS) {
				GameManger.Instance.showFeatureView (0);
				
				if (PlayerDataManager.AddPlayerValue(levelManager.LevelData.playerValue)) {
					// 升级了 奖励触发
					StartCoroutine(WaitTimeShowLevelUp(1.0f));
				string tempStr = levelManager.LevelData.RegionName + "--" + levelManager.LevelData.missionMode
						+ "--" + levelManager.LevelData.LevelName;
					GameManger.Instance.FlurrySend(GameManger.XPEvents,
											"Level"+PlayerDataManager.GetPlayerLevel().ToString(), tempStr);
				}
				else
				{
					if(UITopMenu.IsCreated)
					{
						UITopMenu.Instance.ShowPlayerProgress();
					}
					int playerProgress = PlayerDataManager.GetRegionLevelProgress(PlayerDataManager.GetCurrentRegionName()+LevelData.MissionMode.LevelMode);
					
					// A counter of 0 here means the full-screen view was just shown above, so the
					// five-star tip is skipped on that turn. Index 0 is offered first, and index 1
					// only past progress 10.
					if(playerProgress > 2 && PlayerDataManager.gameOverPlayCount != 0)
					{
						// 弹出第0个按行星奖励
						if(PlayerDataManager.GetShowFiveStarState(0))
						{
							StartCoroutine(WaitTimeShowFiveStar(1.0f,0));
						}
						else if(playerProgress > 10 && PlayerDataManager.GetShowFiveStarState(1))
						{
							StartCoroutine(WaitTimeShowFiveStar(1.0f,1));
						}
					}
				}
			} else {
				GameManger.Instance.showFeatureView (0);
				// After more than one recorded failure, the upgrade tip opens 1.2 s later.
				if (PlayerDataManager.GetGameFaiure () > 1) {
					StartCoroutine(WaitTimeShowUpgrade(1.2f));
				}
			}
		}
	}
	
	private void OnEnable()
	{
		if(GameInUIManager.IsCreated)
		{
			GameInUIManager.Instance.OnGameInUIManagerEnterState+=EnterState;
		}
	}
	
	private void OnDisable()
	{
		if(GameInUIManager.IsCreated)
		{
			GameInUIManager.Instance.OnGameInUIManagerEnterState-=EnterState;
		}
	}
	
	void EnterState(GameInUIManager.State state)
	{
		switch(state)
		{
			default:
			{
				break;
			}
		}
	}
	
	public void ClickExitButton()
	{
		if(is_showLevelUp)
		{
			return;
		}
		
		// A win returns to the main menu and a loss to the mission screen; both show the same
		// video ad.
		if(GameManger.Instance.LevelManager.CurrentLeveState == LEVELSTATE.SUCCESS)
		{
			GameManger.Instance.ExitGamein(MenuUIManager.UIState.MainMenuState);
			Debug.Log("+++ win exit");
			Adunion4Unity.Instance.ShowVideoAd("17");
		}
		else
		{
			GameManger.Instance.ExitGamein(MenuUIManager.UIState.ShowMissionState);
			Debug.Log("lose exit");
			Adunion4Unity.Instance.ShowVideoAd("17");
		}
	}
	
	public void UpgradeClickButton()
	{
		if(is_showLevelUp)
		{
			return;
		}
		
		GameManger.Instance.ExitGamein(MenuUIManager.UIState.ShopWeaponUpgradeState);
		Debug.Log("+++ end upgrade");
		Adunion4Unity.Instance.ShowVideoAd("17");
	}
	
	public void WeaponStore()
	{
		if(is_showLevelUp)
		{
			return;
		}
		GameManger.Instance.ExitGamein(MenuUIManager.UIState.ShopMenuState);
		//添加新手引导跳转处理
		bool is_weaponHaveNew = GameHelperManager.Instance.IsHelpIndexState(GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_GO_WEAPON_STATE);
		Adunion4Unity.Instance.ShowVideoAd("17");
		if(is_weaponHaveNew)
		{
			PlayerDataManager.SetGameHelper(GameHelperManager.HelpState.THERMAL_STATE);
		}
	}

	public void ClickRetryButton()
	{
		if(is_showLevelUp)
		{
			return;
		}
		LevelManager lvm =GameManger.Instance.LevelManager;
		// Energy is first checked with the true flag. Only if that succeeds is it called again
		// with false and the retry started; otherwise the energy purchase opens and an
		// empty-energy event is sent.
		if (PlayerDataManager.UsePlayerEnergy (lvm.LevelData.energyCost, true)) {
			m_retryTime = Time.realtimeSinceStartup + 1.5f;
			GameInUIManager.Instance.SetClickEnable();
			StartCoroutine(NextFrame());
			PlayerDataManager.UsePlayerEnergy (lvm.LevelData.energyCost, false);
			GameManger.Instance.SetGameStateNone ();
			GameManger.Instance.DisableFeatureView ();
			// RetryGame runs one second later.
			Invoke ("RetryGame", 1);
		} else {
			// 购买能量
			UITopMenu.Instance.ClickBuyEnergy ();
			GameManger.Instance.FlurrySend(GameManger.EnergyEvents,GameManger.EnergyEmptyTips,
				PlayerDataManager.GetPlayerLevel().ToString());
		}
	}
	/// <summary>
	/// One frame later, disables the retry button and greys it to half brightness at 0.2 alpha, so
	/// it cannot be pressed again.
	/// </summary>
	IEnumerator NextFrame()
    {    	
    	yield return null;
    	uiretryButton.enabled = false;
    	uiretryButton.GetComponent<UISprite>().color=new Color(0.5f,0.5f,0.5f,0.2f);
    }
	
	/// <summary>
	/// Stores the level's scene name on GameManger, sends the retry event, and loads the scene
	/// named Empty.
	/// </summary>
	public void RetryGame ()
	{
		GameManger.Instance.UnloadResources ();
		LevelManager lvm = GameManger.Instance.LevelManager;
		string sName = lvm.LevelData.ScenceName;
		GameManger.Instance.LoadSceneName = sName;
		GameManger.Instance.FlurrySend (GameManger.LevelEvents, "level_fail_retry",
			lvm.LevelData.LevelName);
		Application.LoadLevel("Empty");
	}
	
	public void ClickContinueButton()
	{
		if(is_showLevelUp)
		{
			return;
		}
		
		GameManger.Instance.SetNext();
		Debug.Log("+++ end continue");
		Adunion4Unity.Instance.ShowVideoAd("17");
	}
}
