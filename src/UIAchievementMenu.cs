/*
 * Listens to MenuUIManager's state events from Awake until OnDestroy. Entering AchievementState
 * turns off the top menu options, picks the starting index and calls Show. Show redraws all three
 * labels from DataManager's list and from AchievementManager's progress and states. The arrow and
 * claim buttons change index or claim, then redraw through Show. index is the only state kept
 * between calls, and it is brought into range only inside Show.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Achievement screen of AchievementState: every achievement with its progress, and the one
/// selected (first the first one done and not claimed) with its reward and a claim.
/// </summary>
public class UIAchievementMenu : MonoBehaviour
{
    public UILabel ListLabel;
    public UILabel TitleLabel;
    public UILabel RewardLabel;

    private int index;

    private void Awake()
    {
        SingletonUnity<MenuUIManager>.Instance.ExitState += this.ExitState;
        SingletonUnity<MenuUIManager>.Instance.EnterFourParmState += this.EnterState;
    }

    private void ExitState(MenuUIManager.UIState state, int value)
    {
    }

    private void EnterState(MenuUIManager.UIState state, MenuUIManager.UIState previousState, object param1, object param2)
    {
        if (state == MenuUIManager.UIState.AchievementState)
        {
            SingletonUnity<UITopMenu>.Instance.SetEnableOptions(false);
            List<AchievementData> list = DataManager.GetAchievementDataList();
            this.index = 0;
            // Walking backwards makes the last match win, so index lands on the lowest position
            // with state 1, or stays 0 if there is none; states 2,1,0,1 give index 1.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (Singleton<AchievementManager>.Instance.GetState(list[i]) == 1)
                {
                    this.index = i;
                }
            }
            this.Show();
        }
    }

    private void Show()
    {
        List<AchievementData> list = DataManager.GetAchievementDataList();
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < list.Count; i++)
        {
            // Progress is capped at the target, so 12 of 10 shows as 10/10.
            text.AppendLine(list[i].title + "  " + Mathf.Min(Singleton<AchievementManager>.Instance.GetProgress(list[i]), list[i].count) + "/" + list[i].count);
        }
        this.ListLabel.text = text.ToString();
        if (list.Count == 0)
        {
            return;
        }
        // The arrows can push index to -1 or past the end; clamping stops at the ends rather than
        // wrapping, and storing the result keeps extra clicks from piling up.
        this.index = Mathf.Clamp(this.index, 0, list.Count - 1);
        AchievementData achievement = list[this.index];
        // GetState is used as an index: 0 shows no suffix, 1 shows CLAIM, 2 shows CLAIMED.
        string[] states = { "", "CLAIM", "CLAIMED" };
        this.TitleLabel.text = achievement.title + ": " + achievement.desc + "  " + states[Singleton<AchievementManager>.Instance.GetState(achievement)];
        this.RewardLabel.text = (achievement.rewardCoins > 0 ? achievement.rewardCoins + " cash " : string.Empty) + (achievement.rewardDiamonds > 0 ? achievement.rewardDiamonds + " diamonds" : string.Empty);
    }

    public void ClickLeft()
    {
        this.index--;
        this.Show();
    }

    public void ClickRight()
    {
        this.index++;
        this.Show();
    }

    public void ClickClaim()
    {
        if (Singleton<AchievementManager>.Instance.ClaimAchievement(DataManager.GetAchievementDataList()[this.index]))
        {
            this.Show();
        }
    }

    private void OnDestroy()
    {
        if (SingletonUnity<MenuUIManager>.IsCreated)
        {
            SingletonUnity<MenuUIManager>.Instance.ExitState -= this.ExitState;
            SingletonUnity<MenuUIManager>.Instance.EnterFourParmState -= this.EnterState;
        }
    }
}
