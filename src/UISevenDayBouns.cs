/*
 * Seven-day login bonus dialog. InitDialog marks earlier days as collected and shows today's
 * reward. A negative day instead opens the already-claimed view for the stored bonus count. The
 * first ClickOK animates today's mark, saves the claim, grants the reward and reports it through
 * FlurrySend; the second destroys the dialog and removes it from MenuUIManager. rewardIcons and
 * rewardCounts share the day index.
 */
using UnityEngine;

public class UISevenDayBouns : MonoBehaviour {
   public UISprite[] GetSprites;
   public UISprite[] GetSpriteIcons;
   public UILabel[] TodayLabels;
   public UITexture[] TodayTextures;
   public UISprite currentGetSpriteIcon;
    public UILabel currentGetInfoLabel;
    public UILabel buttonLabelInfo;
    public UILabel claimLabel;

   /// <summary>
   /// Set to 0 before today's reward is claimed and 1 after; ClickOK branches on it.
   /// </summary>
   private int claimState;
   private int dayIndex;
   public float WaitTime = 0.5f;

   private Color todayColor = new Color(0.17f, 0.5f, 0f, 0.5f);

   string[] rewardIcons = new string[]
	{
		"UI_dailybonus_5",
		"UI_dailybonus_2",
		"UI_dailybonus_4",
		"UI_dailybonus_5",
		"UI_dailybonus_5",
		"UI_dailybonus_1",
			"UI_dailybonus_3"
	};
   /// <summary>
   /// Each amount pairs with the reward kind AddSevenReward grants for that day. For example, day 0
   /// adds 800 coins of type one.
   /// </summary>
   int[] rewardCounts = new int[]
	{
		800,
		4,
		3,
			1000,
			1500,
         3,
         3,
	};

   public void ClickOK() {
      if (claimState == 0) {
            this.buttonLabelInfo.text = "CLOSE";
            this.claimLabel.enabled = true;
            this.Wait(dayIndex);
            this.claimState = 1;
            PlayerDataManager.SaveSevenDayReward();
            this.AddSevenReward(dayIndex);
            SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.SevenDayReward, "Reward Day", dayIndex.ToString());
      } else {
         Destroy(gameObject);
         SingletonUnity<MenuUIManager>.Instance.RemoveDialog((int)UIUpdateAssets.UIDialogType.SevenDayBouns);
      }
   }

   public void AddSevenReward(int day) {
      // Days outside 0 to 6 match no case and grant nothing.
      switch (day) {
         case 0:
               PlayerDataManager.AddCoinsOne(rewardCounts[0]);
                  break;

         case 1:

               PlayerDataManager.AddBattery(rewardCounts[1]);
                  break;

         case 2:
               PlayerDataManager.AddDrink(rewardCounts[2]);
                  break;

         case 3:
               PlayerDataManager.AddCoinsOne(rewardCounts[3]);
                  break;
         case 4:
                  PlayerDataManager.AddCoinsOne(rewardCounts[4]);
                  break;
         case 5:
                  PlayerDataManager.AddSummoner(rewardCounts[5]);
                  break;
         case 6:
                  PlayerDataManager.AddConisTwo(rewardCounts[6]);
                  break;
      }
   }

   public void InitDialog(int day) {
      this.claimState = 0;
      // A negative day means the bonus was already claimed: the stored count replaces it, and the
      // dialog opens in its close state.
      if (day < 0) {
         this.claimState = 1;
         day = PlayerDataManager.GetBounsCount();
         this.buttonLabelInfo.text = "CLOSE";
         this.claimLabel.enabled = true;
      } else {
         this.buttonLabelInfo.text = "CLAIM NOW!";
         this.claimLabel.enabled = false;
      }

      // Counts above 6 clamp to the last day. For example, day 3 marks days 0 to 2 with dimmed
      // icons and shows x1000 as today's reward.
      this.dayIndex = Mathf.Clamp(day, 0, 6);
      for (int i = 0; i < 7; i++) {
         if (i < this.dayIndex) {
            this.GetSprites[i].enabled = true;
            this.GetSpriteIcons[i].alpha = 0.35f;
         } else {
            this.GetSprites[i].enabled = false;
         }
      }
      this.SetGetShow(this.dayIndex);
      // In the claimed view, today is marked as collected too.
      if (this.claimState == 1) {
         this.GetSprites[this.dayIndex].enabled = true;
         this.GetSpriteIcons[this.dayIndex].alpha = 0.35f;
      }
   }

   public void SetGetShow(int day) {
        this.TodayLabels[day].text = "Today";
        this.TodayLabels[day].color = this.todayColor;
        this.TodayTextures[day].color = this.todayColor;
        this.currentGetInfoLabel.text = "x" + rewardCounts[day];
        this.currentGetSpriteIcon.spriteName = rewardIcons[day];

        // Only the width is scaled, by the aspect ratio relative to 800 by 480. A 1280x720 screen
        // gives about 1.067, so a 100-wide sprite becomes 107 wide and keeps its atlas height.
        float atlasSizeTimes = (float)Screen.width / Screen.height * 480f;
        float atlasSpaceTime = atlasSizeTimes / 800f;
        UISpriteData spriteData = this.currentGetSpriteIcon.GetAtlasSprite();

        int iconWidth = Mathf.CeilToInt(spriteData.width * atlasSpaceTime);
        int iconHeight = Mathf.CeilToInt(spriteData.height);

        this.currentGetSpriteIcon.width = iconWidth;
        this.currentGetSpriteIcon.height = iconHeight;

   }

   private void Wait(int day) {
      this.GetSprites[day].enabled = true;
      this.GetSprites[day].gameObject.animation.Play();
   }

    void Start() {

    }

    void Update() {

    }
}
