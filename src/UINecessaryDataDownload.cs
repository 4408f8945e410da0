/*
 * Downloads the packs for the player's current weapon and vision when they cannot be loaded yet,
 * and shows progress while they download. InitDialog or a retry through Yes calls StartDownload,
 * which fills assetList and passes it to AssetManager with DownLoadFinish as the callback. Update
 * redraws progress from that same list every frame. On failure, the dialog's Yes retries and No
 * cancels.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class UINecessaryDataDownload : MonoBehaviour {
   public UILabel DownloadLabel;
   public UISprite SpritefgPreogress;

   public UILabel ButtonLabel;

   private AssetBase currentAsset;
   private bool downloadFinished = false;

   private Vector3 weaponPosition = new Vector3(-3.155223f, 0.7630245f, 1.417437f);
   private Vector3 weaponRotation = new Vector3(359.9283f, 222.3534f, 88.88901f);
   private StringBuilder progressBuilder = new StringBuilder(512);
   private List<AssetBase> assetList = new List<AssetBase>();

   #region 恢复默认的武器
   private void LoadWeapon() {
      string currentWeapon = PlayerDataManager.GetCurrentUseWeapon();
      WeaponTableData weaponTableData = DataManager.GetWeaponTableData(currentWeapon);

      SingletonUnity<MenuUIManager>.Instance.CreateWeapon(weaponTableData, weaponPosition, weaponRotation, 1f);
   }
   #endregion

   /// <summary>
   /// On SUCCEED the weapon model is respawned and the button becomes a plain close. Any state
   /// other than SUCCEED or CANCEL opens dialog 0, whose callbacks are Yes and No.
   /// </summary>
   private void DownLoadFinish(AssetManager.PackDownLoadState downLoadState) {
      if (downLoadState == AssetManager.PackDownLoadState.SUCCEED) {
         LoadWeapon();
         downloadFinished = true;
         ButtonLabel.text = "OK";
      } else if (downLoadState != AssetManager.PackDownLoadState.CANCEL) {
         SingletonUnity<MenuUIManager>.Instance.OpenDialog(Yes, No, 0);
      }
   }

   private void UpdateDownLoadProgress() {
      // Setting the length to zero reuses the builder's buffer each frame.
      this.progressBuilder.Length = 0;
      // Byte counts are divided by 1048576 to give MB. For example, 5242880 of 10485760 bytes
      // shows "5.0MB / 10.0MB" and fills the bar to 0.5.
      float totalMB = SingletonDontDestoryUnity<AssetManager>.Instance.GetToTalSize(this.assetList) / 1048576f;
      float loadedMB = SingletonDontDestoryUnity<AssetManager>.Instance.GetToTalProgress(this.assetList) / 1048576f;
      this.progressBuilder.AppendFormat("{0:F1}MB / {1:F1}MB", loadedMB, totalMB);
      this.DownloadLabel.text = this.progressBuilder.ToString();
      this.SpritefgPreogress.fillAmount = loadedMB / totalMB;
   }

   #region 取消
   public void ClickCancel() {

      // Once the download has succeeded, this only closes the dialog. Otherwise it cancels the
      // download, resets weapon and vision to defaults, and LoadWeapon spawns the default weapon.
      if (downloadFinished) {
         Destroy(gameObject);
      } else {
          SingletonDontDestoryUnity<AssetManager>.Instance.CancelDownLoad(assetList);
         // Destroy takes effect at the end of the frame, so the calls below still run.
         Destroy(gameObject);
         PlayerDataManager.SetDefaultUseWeapon();
         PlayerDataManager.SetDefaultUseVision();

         LoadWeapon();
      }
      SingletonUnity<MenuUIManager>.Instance.RemoveDialog((int)UIUpdateAssets.UIDialogType.CheckingAssets);
   }



   #endregion
   #region 确认

   public void Yes(object param) {
      StartDownload();
   }

   #endregion

   private void StartDownload() {
      // Clearing first means a retry rebuilds the list instead of adding the same assets twice.
      this.assetList.Clear();
      #region 武器的参数下载
      string currentWeapon = PlayerDataManager.GetCurrentUseWeapon();
      WeaponTableData weaponTableData = DataManager.GetWeaponTableData(currentWeapon);
      string assetName = weaponTableData.CurrentData.weaponName;

      // Only assets that cannot be loaded yet are queued. The vision is looked up in the weapon
      // table and queued by the same rule.
      if (!SingletonDontDestoryUnity<AssetManager>.Instance.IsCanLoadAsset(assetName)) {
         this.currentAsset = SingletonDontDestoryUnity<AssetManager>.Instance.GetAsset(assetName);
         this.assetList.Add(this.currentAsset);
      }
      #endregion

      currentWeapon = PlayerDataManager.GetCurrentUseVision();
      weaponTableData = DataManager.GetWeaponTableData(currentWeapon);
      assetName = weaponTableData.CurrentData.weaponName;
      if (!SingletonDontDestoryUnity<AssetManager>.Instance.IsCanLoadAsset(assetName)) {
         this.currentAsset = SingletonDontDestoryUnity<AssetManager>.Instance.GetAsset(assetName);
         this.assetList.Add(this.currentAsset);
      }

      SingletonDontDestoryUnity<AssetManager>.Instance.DownLoadLoseFiles(this.assetList, DownLoadFinish);
      // ClickCancel treats the dialog as mid-download until DownLoadFinish reports success.
      this.downloadFinished = false;
   }

   #region 取消
   public void No(object param) {
      ClickCancel();
   }
   #endregion

   public void InitDialog() {
      StartDownload();
   }

    void Update() {
        UpdateDownLoadProgress();
    }
}
