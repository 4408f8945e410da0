/*
 * Dialog that leaves only the current level's organ visible by hiding the other two entries of
 * Organs. On close it plays the fail sound and moves the in-game UI to the game-over state.
 */
using UnityEngine;


public class UIOrganTipsDialog : MonoBehaviour {
   private LevelData levelData;
   public UILabel TipsLabel;
   public GameObject[] Organs;

   public void OpenDialog() {
      NGUITools.SetActive(gameObject, true);
      this.levelData = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData;
      if (!string.IsNullOrEmpty(this.levelData.OrgameName)) {
         // Organs needs at least three entries, ordered Lung, Heart, Brain. Any other or empty
         // name leaves all of them active.
         if (this.levelData.OrgameName == "Lung") {
            this.Organs[1].SetActiveRecursively(false);
            this.Organs[2].SetActiveRecursively(false);
         } else if (this.levelData.OrgameName == "Heart") {
            this.Organs[0].SetActiveRecursively(false);
            this.Organs[2].SetActiveRecursively(false);
         } else if (this.levelData.OrgameName == "Brain") {
            this.Organs[0].SetActiveRecursively(false);
            this.Organs[1].SetActiveRecursively(false);
         }
      }
   }

   public void CloseDialog() {
      SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.UI_Fail, 0.5f, 0f);
      Destroy(gameObject);
      SingletonUnity<GameInUIManager>.Instance.SetState(GameInUIManager.State.GameOverState);
   }

   public void ClickCloseDialog() {
      SingletonUnity<UITopMenu>.Instance.CloseDialog();
   }

    void Start() {

    }

    void Update() {

    }
}
