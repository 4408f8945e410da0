/*
 * Options panel that shows and toggles four stored settings: music, sound and two notification
 * slots. Each click handler flips the stored value through PlayerDataManager and then calls
 * UpdateState. UpdateState redraws every toggle from storage, so the panel shows what was saved.
 * OpenDialog activates the panel and refreshes it, and the music toggle also starts or stops the
 * menu music.
 */
using UnityEngine;

public class UIOptions : MonoBehaviour {
   public UISprite MusicSprite;
   public UILabel MusicLabel;


   public UISprite SoundSprite;
   public UILabel SoundLabel;

   public UISprite NotificationSprite;
   public UILabel NotificationLabel;

   public UISprite NotificationSprite2;
   public UILabel NotificationLabel2;

   /// <summary>
   /// Each setting drives one sprite/label pair. ON uses the Options_ON sprite with blue text (0,
   /// 0.33, 1); OFF uses Options_OFF with white text.
   /// </summary>
   private void UpdateState() {
      if (PlayerDataManager.ReadMusic()) {
         this.MusicSprite.spriteName = "Options_ON";
         this.MusicLabel.text = "ON";
         this.MusicLabel.color = new Color(0f, 0.33f, 1f);
      } else {
         this.MusicSprite.spriteName = "Options_OFF";
         this.MusicLabel.text = "OFF";
         this.MusicLabel.color = Color.white;
      }
      if (PlayerDataManager.ReadSound()) {
         this.SoundSprite.spriteName = "Options_ON";
         this.SoundLabel.text = "ON";
         this.SoundLabel.color = new Color(0f, 0.33f, 1f);
      } else {
         this.SoundSprite.spriteName = "Options_OFF";
         this.SoundLabel.text = "OFF";
         this.SoundLabel.color = Color.white;
      }

      // Slot 0 drives the first notification toggle and slot 1 the second; ClickNotify and
      // ClickNotify2 save to the same indices.
      if (PlayerDataManager.ReadNotification(0) ) {
         this.NotificationSprite.spriteName = "Options_ON";
         this.NotificationLabel.text = "ON";
         this.NotificationLabel.color = new Color(0f, 0.33f, 1f);
      } else {
         this.NotificationSprite.spriteName = "Options_OFF";
         this.NotificationLabel.text = "OFF";
         this.NotificationLabel.color = Color.white;
      }

      if (PlayerDataManager.ReadNotification(1)) {
         this.NotificationSprite2.spriteName = "Options_ON";
         this.NotificationLabel2.text = "ON";
         this.NotificationLabel2.color = new Color(0f, 0.33f, 1f);
      } else {
         this.NotificationSprite2.spriteName = "Options_OFF";
         this.NotificationLabel2.text = "OFF";
         this.NotificationLabel2.color = Color.white;
      }
   }

   #region  Music
   public void ClickMusic() {
      PlayerDataManager.SaveMusic(!PlayerDataManager.ReadMusic());
      this.UpdateState();
      // The value is read back after saving, so playback follows the stored setting. Off stops the
      // menu music; on plays it again with the arguments true and 1.
      if (!PlayerDataManager.ReadMusic()) {
         SingletonDontDestoryUnity<AudioManager>.Instance.Stop(AudioManager.Menu_Music);
      } else {
         SingletonDontDestoryUnity<AudioManager>.Instance.PlayMusic(AudioManager.Menu_Music, true, 1f);
      }
   }

   #endregion

   #region Sound
   public void ClickSound() {
      PlayerDataManager.SaveSound(!PlayerDataManager.ReadSound());
      this.UpdateState();
   }

   #endregion
   #region Notification
   public void ClickNotify() {
      PlayerDataManager.SaveNotification(0, !PlayerDataManager.ReadNotification(0));
      this.UpdateState();
   }

   public void ClickNotify2() {
      PlayerDataManager.SaveNotification(1, !PlayerDataManager.ReadNotification(1));
      this.UpdateState();
   }


   #endregion
   #region  Credits
   public void ClickCredits() {
      // Opens dialog type 10 with no Yes or No callbacks.
      SingletonUnity<MenuUIManager>.Instance.OpenDialog(null, null, 10);
   }
   #endregion

   public void OpenDialog() {
      NGUITools.SetActive(gameObject, true);
      // Refreshing after activation makes the toggles reflect any settings stored while the panel
      // was hidden.
      this.UpdateState();
   }

   public void CloseDialog() {
      NGUITools.SetActive(gameObject, false);
   }

    void Start() {

    }

    void Update() {
    }
}
