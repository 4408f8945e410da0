/*
 * Shop category menu that opens the weapon list for a chosen class and runs the shop steps of the
 * tutorial. On entering ShopMenuState it hides options and video ads in the top menu.
 * CheckGameHelper then picks which tutorial panel to highlight, based on the helper state and the
 * previous menu state. Each class button switches MenuUIManager to ShopShowWeaponState with its
 * class index. The F button also ends the thermal tutorial step when that step is showing.
 */
using UnityEngine;


public class UIShopMenu : MonoBehaviour {
   public GameObject RifleButtonGameObject;
   public GameObject TvGButtonGameObject;

   private bool stateFlag = false;

   private void Awake() {
      SingletonUnity<MenuUIManager>.Instance.ExitState += this.ExitState;
      SingletonUnity<MenuUIManager>.Instance.EnterFourParmState += this.EnterState;
   }

   private void ExitState(MenuUIManager.UIState state, int value) {
   }

   private void EnterState(MenuUIManager.UIState state, MenuUIManager.UIState previousState, object param1, object param2) {
      if (state == MenuUIManager.UIState.ShopMenuState) {
         SingletonUnity<UITopMenu>.Instance.SetEnableOptions(false);
         SingletonUnity<UITopMenu>.Instance.ShowVideAds(false);

         this.CheckGameHelper(previousState);
      }
   }

   private void CheckGameHelper(MenuUIManager.UIState previousState) {
      // While SHOT_STATE is active, coming back from the weapon list highlights the top menu with
      // lockLevel 1. Arriving any other way highlights the rifle button with lockLevel 2.
      if (SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.SHOT_STATE)) {
         if (previousState == MenuUIManager.UIState.ShopShowWeaponState) {
            SingletonUnity<GameHelperManager>.Instance.AddPanel(SingletonUnity<UITopMenu>.Instance.gameObject_1, 14);
            SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.SHOT_STATE_EQUIP_WEAPON_RETURN_2_STATE);
            SingletonUnity<UITopMenu>.Instance.lockLevel = 1;

         } else {
            SingletonUnity<GameHelperManager>.Instance.AddPanel(this.RifleButtonGameObject, 14);
            SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.SHOT_STATE_SELECT_TYPE_STATE);
            SingletonUnity<UITopMenu>.Instance.lockLevel = 2;
         }
      } else if (PlayerDataManager.instanceTips) {
         PlayerDataManager.instanceTips = false;
         SingletonUnity<UITopMenu>.Instance.lockLevel = 2;
         SingletonUnity<GameHelperManager>.Instance.AddPanel(this.TvGButtonGameObject, 14);
         SingletonUnity<GameHelperManager>.Instance.ShowHelpState(GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_GO_TVG_STATE);

      }

      // This check runs after both branches above and hides the TVG button while THERMAL_STATE is
      // active.
      if (SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.THERMAL_STATE)) {
         NGUITools.SetActive(this.TvGButtonGameObject, false);
      }
   }

   private void OnDestroy() {
      // Unsubscribes only while MenuUIManager is still created.
      if (SingletonUnity<MenuUIManager>.IsCreated) {
         SingletonUnity<MenuUIManager>.Instance.ExitState -= this.ExitState;
         SingletonUnity<MenuUIManager>.Instance.EnterFourParmState -= this.EnterState;
      }
   }
   #region 更换排序
   public void ClickWeaponClassA() {
       // Class indices do not follow the button letters: A to D pass 0 to 3, E passes 6, F passes
       // 4 and G passes 5.
       SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopShowWeaponState, 0, 0);
   }

   public void ClickWeaponClassB() {

       SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopShowWeaponState, 1, 0);
   }

   public void ClickWeaponClassC() {

       SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopShowWeaponState, 2, 0);

   }

   public void ClickWeaponClassD() {
       SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopShowWeaponState, 3, 0);
   }

   public void ClickWeaponClassE()
   {
       SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopShowWeaponState, 6, 0);
   }

   public void ClickWeaponClassF()
   {
       SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopShowWeaponState, 4, 0);

       // If the tutorial is waiting on this button, its panel, background, dialog and hand are
       // removed, and lockLevel returns to 0.
       if (SingletonUnity<GameHelperManager>.Instance.IsHelpIndexState(GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_GO_TVG_STATE))
       {
           SingletonUnity<UITopMenu>.Instance.lockLevel = 0;
           SingletonUnity<GameHelperManager>.Instance.RemovePanel(this.TvGButtonGameObject, 10);
           SingletonUnity<GameHelperManager>.Instance.SetBkGameObject(false);
           SingletonUnity<GameHelperManager>.Instance.SetDialogEnable(false);
           SingletonUnity<GameHelperManager>.Instance.SetHandEnable(false);
       }
   }

   public void ClickWeaponClassG()
   {
       SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopShowWeaponState, 5, 0);
   }
   #endregion
}
