/*
 * Shows the contents and price of one package and handles buying it. MenuUIManager drives it
 * through events subscribed in Awake. Entering SpecilaPackageInfoState stores the package from
 * param1, fills the labels in InitInfo and builds one grid row per reward in InitItem; leaving
 * that state destroys those rows. ClickBuy picks between viewing an owned package, a real-money
 * purchase and paying with the second coin currency.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class UIPackageInfo : MonoBehaviour {
   public UIGrid uiGrid;
   public UIScrollView uiScrollView;
   public UICenterOnChild uiCenterOnChild;

   public UILabel PackageNameLabel;
   public UILabel CostLabel;//字体描述几块钱

   public UISprite DiamondIcon;
   public UILabel DiamondUILabel;

   public UISprite OrginalIcon;
   public UILabel OrginalPrice;

   private PackageData packageData;
   private List<GameObject> itemList = new List<GameObject>();

   /// <summary>
   /// Indexed by PackageData.dollarCost, so that value must stay within 0 to 3. For example,
   /// dollarCost 2 displays "$9.99".
   /// </summary>
   private float[] dollarPrices = new float[]
	{
		0f,
		4.99f,
		9.99f,
		19.99f
	};

   private void Awake() {
      SingletonUnity<MenuUIManager>.Instance.ExitState += this.ExitState;
      SingletonUnity<MenuUIManager>.Instance.EnterFourParmState += this.EnterState;
   }

   private void OnDestroy() {
      // Unsubscribes only while the MenuUIManager singleton is still created.
      if (SingletonUnity<MenuUIManager>.IsCreated) {
         SingletonUnity<MenuUIManager>.Instance.ExitState -= this.ExitState;
         SingletonUnity<MenuUIManager>.Instance.EnterFourParmState -= this.EnterState;
      }
   }

   private void ExitState(MenuUIManager.UIState state, int value) {
      if (state == MenuUIManager.UIState.SpecilaPackageInfoState) {
         // Unity reports destroyed objects as null, so rows that are already gone are skipped.
         for (int i = 0; i < this.itemList.Count; i++) {
            if (this.itemList[i] != null) {
               Destroy(this.itemList[i]);
            }
         }
         this.itemList.Clear();
      }
   }

   public void UpdatePackInfo(PackageData data) {
      // Refreshes only when the same PackageData instance is on screen; any other package is
      // ignored.
      if (data == this.packageData) {
         this.InitInfo();
      }
   }

   private void EnterState(MenuUIManager.UIState state, MenuUIManager.UIState previousState, object param1, object param2) {
      if (state == MenuUIManager.UIState.SpecilaPackageInfoState) {
         // A null param1 keeps the previously stored package, so re-entering without one
         // redisplays the last package.
         if (param1 != null) {
            this.packageData = (PackageData)param1;
         }
         SingletonUnity<UITopMenu>.Instance.SetEnableOptions(false);
         SingletonUnity<UITopMenu>.Instance.ShowVideAds(true);
         this.InitInfo();
         this.InitItem();
      }
   }


   private void InitInfo() {
      PackageNameLabel.text = this.packageData.packageName;

      // Three display modes, in order of priority. Owned packages show View. Packages with a
      // dollarCost of 0 or more show a dollar price. All others show a diamond price with the
      // original price.
      if (this.packageData.isHaveBuy)
      {
          CostLabel.text = "View";
          // Among owned packages, only those with a weapon hide the diamond icon; the rest leave
          // it as it was.
          if (!string.IsNullOrEmpty(this.packageData.weaponName))
          {
              NGUITools.SetActive(this.DiamondIcon.gameObject, false);
          }
          
      }
      else if (this.packageData.dollarCost > -1)
      {
          NGUITools.SetActive(this.DiamondIcon.gameObject, false);
          this.CostLabel.text = "$" + this.dollarPrices[this.packageData.dollarCost];
          this.OrginalPrice.text = "$ " + this.packageData.originalP;
          this.OrginalIcon.enabled = false;
      }
      else
      { 
          NGUITools.SetActive(this.CostLabel.gameObject, false);
          this.DiamondUILabel.text = this.packageData.diamondCost.ToString();
          this.OrginalPrice.text = this.packageData.originalP.ToString();
          this.OrginalIcon.enabled = true;
      }

   }


   /// <summary>
   /// ClickBuy treats a negative result as a shortfall.
   /// </summary>
   public int UseTwoCoins(int amount) {
      return PlayerDataManager.UseCoinsTwo(amount);
   }


   public void ClickBuy() {
      if (this.packageData.isHaveBuy) {
          // The weapon shop opens at the package's weapon class, with the package passed as the
          // second parameter.
          int weaponClass = this.packageData.weaponClass;

          SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopShowWeaponState, MenuUIManager.UIState.UnknowState, (object)weaponClass, (object)this.packageData);
         
      } else if (packageData.dollarCost >-1) {

          // The purchase index depends only on whether the name contains Newbie: 12 if it does, 13
          // otherwise.
          if (this.packageData.packageName.Contains("Newbie"))
          {
              SingletonDontDestoryUnity<GameManger>.Instance.Purchase(12);
          }
          else 
          {
              SingletonDontDestoryUnity<GameManger>.Instance.Purchase(13);
          }
               
      } else 
      {
         int num = this.UseTwoCoins(this.packageData.diamondCost);
         // Negating the result gives the shortfall. For example, -30 opens buy-coin dialog 1 for
         // 30, and the purchase stops there.
         if (num < 0) {
            SingletonUnity<UITopMenu>.Instance.OpenBuyCoinDialog(1, -num);
            return;
         }
         // The package name identifies the purchase; the weapon name is used only when the package
         // name is empty.
         if (!string.IsNullOrEmpty(this.packageData.packageName)) {
            SingletonUnity<MenuUIManager>.Instance.PackageBuyOk(this.packageData.packageName);
         } else {
            SingletonUnity<MenuUIManager>.Instance.PackageBuyOk(this.packageData.weaponName);
         }
      }
   }


   private void AddBuyPackage(PackageData data) {
      if (!string.IsNullOrEmpty(this.packageData.weaponName)) {
         PlayerDataManager.SaveWeaponState(this.packageData.weaponName, 1L);
      }

      if (this.packageData.drinkCount > 0) {
         PlayerDataManager.AddDrink(this.packageData.drinkCount);
      }

      if (this.packageData.batteryCount > 0) {
         PlayerDataManager.AddBattery(this.packageData.batteryCount);
      }

      if (this.packageData.summonerCount > 0) {
         PlayerDataManager.AddSummoner(this.packageData.summonerCount);
      }

      if (this.packageData.diamondCount > 0) {
         PlayerDataManager.AddConisTwo(this.packageData.diamondCount);
      }

      if (this.packageData.CoinCount > 0) {
         PlayerDataManager.AddCoinsOne(this.packageData.CoinCount);
      }
   }


   private void InitItem() {
      this.itemList.Clear();
      GameObject original = Resources.Load("PackageInfoItem") as GameObject;
      int itemIndex = 0;
      if (!string.IsNullOrEmpty(this.packageData.weaponName)) {
         // Rows follow the reward order below, so the Nth row present is named ItemN. For example,
         // a package with only a weapon and coins gives Item0 for the weapon and Item1 for the
         // coins.
         GameObject row = NGUITools.AddChild(this.uiGrid.gameObject, original);
         row.name = "Item" + itemIndex++;
         this.itemList.Add(row);
         PackageInfoItem item = row.GetComponent<PackageInfoItem>();
         // The second Init argument selects the reward kind: 0 weapon, 1 drink, 2 battery, 3
         // summoner, 4 diamonds, 5 coins.
         item.Init(this.packageData, 0);
      }

      if (this.packageData.drinkCount > 0) {
         GameObject row = NGUITools.AddChild(this.uiGrid.gameObject, original);
         row.name = "Item" + itemIndex++;
         this.itemList.Add(row);
         PackageInfoItem item = row.GetComponent<PackageInfoItem>();
         item.Init(this.packageData, 1);
      }

      if (this.packageData.batteryCount > 0) {
         GameObject row = NGUITools.AddChild(this.uiGrid.gameObject, original);
         row.name = "Item" + itemIndex++;
         this.itemList.Add(row);
         PackageInfoItem item = row.GetComponent<PackageInfoItem>();
         item.Init(this.packageData, 2);
      }
      if (this.packageData.summonerCount > 0) {
         GameObject row = NGUITools.AddChild(this.uiGrid.gameObject, original);
         row.name = "Item" + itemIndex++;
         this.itemList.Add(row);
         PackageInfoItem item = row.GetComponent<PackageInfoItem>();
         item.Init(this.packageData, 3);
      }
      if (this.packageData.diamondCount > 0) {
         GameObject row = NGUITools.AddChild(this.uiGrid.gameObject, original);
         row.name = "Item" + itemIndex++;
         this.itemList.Add(row);
         PackageInfoItem item = row.GetComponent<PackageInfoItem>();
         item.Init(this.packageData, 4);
      }
      if (this.packageData.CoinCount > 0) {
         GameObject row = NGUITools.AddChild(this.uiGrid.gameObject, original);
         row.name = "Item" + itemIndex++;
         this.itemList.Add(row);
         PackageInfoItem item = row.GetComponent<PackageInfoItem>();
         item.Init(this.packageData, 5);
      }
      // Both calls run after all rows exist, so the grid lays out every row before the scroll view
      // is reset.
      this.uiGrid.Reposition();
      this.uiScrollView.ResetPosition();
   }
}
