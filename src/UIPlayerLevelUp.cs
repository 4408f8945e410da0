/*
 * Level-up popup that shows the new level and its reward, plays its animation and sound, and
 * closes itself through UITopMenu 2.5 seconds later.
 */
using UnityEngine;

public class UIPlayerLevelUp : MonoBehaviour {
   public UILabel ShowInfo;
   public UILabel ShowRewardInfo;

   public void OpenDialog() {
      NGUITools.SetActive(gameObject, true);
      this.gameObject.animation.Play();
      ShowInfo.text = PlayerDataManager.GetPlayerLevel().ToString();
      this.ShowRewardInfo.text = "+" + PlayerDataManager.GetPlayerLevelupReward().ToString();
      SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.UI_Level_Up);
      // Invoke looks up ClickoK by name, so renaming that method stops the auto-close.
      base.Invoke("ClickoK", 2.5f);
                    
   }

   public void CloseDialog() {
      NGUITools.SetActive(gameObject, false);
   }

   public void ClickoK() {
      SingletonUnity<UITopMenu>.Instance.CloseDialog();
   }
}
