/*
 * Mission briefing dialog that lists recommended or required gear before a level. ShowTips stores
 * the level, highlights the current region's effect and enables or disables Accept depending on
 * whether the gear is mandatory. It then fills the requirement rows through
 * UpdateShowMissionSpecial, which reads bit flags from LevelRequireManager. The button handlers
 * use the stored level and the indexUIRequire slots set during that fill to pick a shop state, and
 * AcceptClick starts loading the level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMissionTips : MonoBehaviour{
    private LevelData level;
    public GameObject AcceptObject;

    /// <summary>
    /// Holds the bit flags from UpdateLevelGunState; ClickGunButton tests bit 5 in them later.
    /// </summary>
    private int currentUseWeapons = 0;
    public GameObject[] UIRequireObject;
    public UIAnchor[] UIRequireObjectAnchor;
    public UILabel[] UIRequireshowLabel;
    public UISprite[] UIRequireIcon;

    public GameObject UiContainer;
    public UIAnchor uiContainerAnchor;
    public GameObject[] ItemContainer;
    public GameObject[] effectObject;
    public UISprite[] IconTips;
    public UILabel[] InfoLabel;
    public UILabel damgeSpecLabel;
    public UIButton acceptButton;
    public UILabel acceptButtomLabel;
    public UILabel showInfoLabel;

    /// <summary>
    /// One entry per requirement row, where 0 is weapon, 1 is goggles and 2 is truck. Click
    /// handlers pass the entry plus 1 to the upgrade state. The reset loop indexes this array by
    /// UIRequireObject.Length, so it needs at least that many entries.
    /// </summary>
    private int[] indexUIRequire = new int[2];

    private Vector2 objectlMiddleAnchor = new Vector2(-0.016f, -0.07083333f);
    private Vector2 objectlLeftAnchor = new Vector2(0.09625f, -0.07083333f);

    /// <summary>
    /// Indexed by the number of shown items minus one: one item gives an offset of 0.125 and four
    /// give 0.0.
    /// </summary>
    private Vector2[] objectLeftAnchor = new Vector2[]{
        new Vector2(0.125f,0),
        new Vector2(0.08375f,0),
        new Vector2(0.04125f,0),
        new Vector2(0.0f,0),
    };

    UIWidget panel;

    public void InitEffect()
    {
        // Effect objects match the region list by position. Every effect is hidden first, so none
        // shows when no region name matches.
        List<RegionData> list = DataManager.GetRegionDataList();
        string region = PlayerDataManager.GetCurrentRegionName();

        for (int j = 0; j < effectObject.Length; j++)
        {
            effectObject[j].SetActiveRecursively(false);
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].RegionName == region)
            {
                effectObject[i].SetActiveRecursively(true);
                break;
            }
        }
    }

    public void ShowTips(LevelData level, UIWidget panel)
    {
        this.level = level;
        this.gameObject.SetActiveRecursively(true);

        InitEffect();

            // Optional gear keeps Accept enabled with a warning; mandatory gear disables Accept
            // and greys its label.
            if (!level.isMustSpecilaRequire)
            {
                this.acceptButton.isEnabled = true;



                this.acceptButtomLabel.color = Color.white;
                this.showInfoLabel.text = "This mission will be difficult without the recommended gear.";
            }
            else
            {
                acceptButtomLabel.color = new Color(0.22745098f,0.23921569f, 0.25490198f, 0.61960787f);

                this.acceptButton.isEnabled = false;
                this.showInfoLabel.text = "This mission requires the following gear.";
            }

            UpdateShowMissionSpecial(level);


            // CancleClick restores this view through showFeatureView(1).
            SingletonDontDestoryUnity<GameManger>.Instance.DisableFeatureView();

        this.panel = panel;
        // The panel passed in stays hidden while the tips are shown.
        this.panel.gameObject.SetActiveRecursively(false);
    }

    public void UpdateShowMissionSpecial(LevelData level)
    {
        for (int i = 0; i < this.UIRequireObject.Length; i++)
        {
            NGUITools.SetActive(UIRequireObject[i], false);
            indexUIRequire[i] = 0;
        }
        for (int i = 0; i < this.ItemContainer.Length; i++)
        {
            NGUITools.SetActive(ItemContainer[i], false);
        }
         int showIndexWeapon = 0;
         int quipmentShowIndex = 0;
        currentUseWeapons = Singleton<LevelRequireManager>.Instance.UpdateLevelGunState(level); ;
        this.damgeSpecLabel.text = string.Empty;
        // Bit 5 switches the label to "Weapon Change"; bits 1, 2, 3 and 6 add damage, stability,
        // zoom and magazine item rows. For example, bits 1, 2 and 5 give "Weapon Change", a damage
        // row with the required type name and a stability row.
        if (currentUseWeapons > 0)
        {
            NGUITools.SetActive(UIRequireObject[showIndexWeapon], true);
            if ((currentUseWeapons & (0x00001 << 5)) != 0)
            {
                UIRequireshowLabel[showIndexWeapon].text = "Weapon Change";
            }
            else
            {
                UIRequireshowLabel[showIndexWeapon].text = "Weapon Upgrade";
            }
            UIRequireIcon[showIndexWeapon].spriteName = "mainmission_suggested_A";
            indexUIRequire[showIndexWeapon] = 0;
            showIndexWeapon++;

            string iconTipString = string.Empty;

            if ((currentUseWeapons & (0x00001 << 1)) != 0)
            {
                this.damgeSpecLabel.text = string.Empty;
                if ((currentUseWeapons & (0x00001 << 5)) != 0)
                {
                    iconTipString = level.requireTypeOne;
                    this.damgeSpecLabel.text = level.requireTypeOneValue.ToString();
                }
                else
                {
                    iconTipString = level.requireTypeOneValue.ToString();
                }
                NGUITools.SetActive(ItemContainer[quipmentShowIndex], true);
                InfoLabel[quipmentShowIndex].text = iconTipString;
                IconTips[quipmentShowIndex].spriteName = "UI_infoicon_damage";
                quipmentShowIndex++;
            }
            if ((currentUseWeapons & (0x00001 << 2)) != 0)
            {
                NGUITools.SetActive(ItemContainer[quipmentShowIndex], true);
                // Stability is shown as one minus the required value in percent, so 0.3 shows as
                // about 70%.
                InfoLabel[quipmentShowIndex].text = (1-level.requireTypeTwoValue).ToString("p0");
                IconTips[quipmentShowIndex].spriteName = "UI_infoicon_stability";
                quipmentShowIndex++;
            }
            if ((currentUseWeapons & (0x00001 << 3)) != 0)
            {
                NGUITools.SetActive(ItemContainer[quipmentShowIndex], true);
                InfoLabel[quipmentShowIndex].text = level.requireTypeThirdValue.ToString();
                IconTips[quipmentShowIndex].spriteName = "UI_infoicon_zoom";
                quipmentShowIndex++;
            }
            if ((currentUseWeapons & (0x00001 << 6)) != 0)
            {
                NGUITools.SetActive(ItemContainer[quipmentShowIndex], true);
                InfoLabel[quipmentShowIndex].text = level.requireTypeThirdValue.ToString();
                IconTips[quipmentShowIndex].spriteName = "UI_infoicon_magzinesize";
                quipmentShowIndex++;
            }
        }
        int currentSpecial = Singleton<LevelRequireManager>.Instance.UpdateOtherState(level);
        ;
        {

            if (currentSpecial > 0)
            {
                NGUITools.SetActive(UIRequireObject[showIndexWeapon], true);
                // Only one special row is shown, checked in order: goggles (bit 4), then truck
                // balance (bit 7), then truck smoothness (bit 8).
                if ((currentSpecial & (0x00001 << 4)) != 0)
                {
                    indexUIRequire[showIndexWeapon] = 1;
                    UIRequireshowLabel[showIndexWeapon].text = "Goggles Upgrade";
                    UIRequireIcon[showIndexWeapon].spriteName = "mainmissionsup_sugB";
                    NGUITools.SetActive(ItemContainer[quipmentShowIndex], true);
                    InfoLabel[quipmentShowIndex].text = level.requireTypeFourValue.ToString() + "s";
                    IconTips[quipmentShowIndex].spriteName = "UI_infoicon_Thermaltime";
                    quipmentShowIndex++;
                }
                else if ((currentSpecial & (0x00001 << 7)) != 0)
                {
                    NGUITools.SetActive(ItemContainer[quipmentShowIndex], true);
                    indexUIRequire[showIndexWeapon] = 2;
                    UIRequireshowLabel[showIndexWeapon].text = "Truck Upgrade";
                    UIRequireIcon[showIndexWeapon].spriteName = "mainmissionsup_sugC";
                    InfoLabel[quipmentShowIndex].text = (1 - level.requireTypeFourValue).ToString("p0");
                    IconTips[quipmentShowIndex].spriteName = "UI_infoicon_carbalence";
                    quipmentShowIndex++;
                }
                else if ((currentSpecial & (0x00001 << 8)) != 0)
                {
                    NGUITools.SetActive(ItemContainer[quipmentShowIndex], true);
                    indexUIRequire[showIndexWeapon] = 2;
                    UIRequireshowLabel[showIndexWeapon].text = "Truck Upgrade";
                    UIRequireIcon[showIndexWeapon].spriteName = "mainmissionsup_sugC";
                    InfoLabel[quipmentShowIndex].text = (1 - level.requireTypeFourValue).ToString("p0");
                    IconTips[quipmentShowIndex].spriteName = "UI_infoicon_carsmooth";
                    quipmentShowIndex++;
                }
                // showIndexWeapon ends as the number of requirement rows shown, 0 to 2.
                showIndexWeapon++;
            }
        }
        // One row uses the left offset and two use the middle offset; with no rows, the anchor
        // keeps its previous offset.
        if (showIndexWeapon == 1)
        {
            UIRequireObjectAnchor[0].relativeOffset = objectlLeftAnchor;
        }
        else if (showIndexWeapon == 2)
        {
            UIRequireObjectAnchor[0].relativeOffset = objectlMiddleAnchor;
        }

        // Container offset depends on how many item rows show; with none it is left as it was.
        if (quipmentShowIndex > 0)
        {
            uiContainerAnchor.relativeOffset = objectLeftAnchor[quipmentShowIndex - 1];
        }

    }

    //关闭当前 窗口
    public void CloseDialog()
    {
        NGUITools.SetActive(this.gameObject, false);
        this.gameObject.SetActiveRecursively(false);
        SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShowWeaponState);
    }
    public void CancleClick()
    {
        SingletonUnity<UITopMenu>.Instance.CloseDialog();
        SingletonDontDestoryUnity<GameManger>.Instance.showFeatureView(1);
    }

    public void ClickGunButton()
    {
        SingletonUnity<UITopMenu>.Instance.CloseDialog();
        // Bit 5 means a weapon change is suggested. If the check manager confirms it, the shop
        // opens on the recommended weapon and part; otherwise the upgrade screen opens for the
        // first slot.
        if ((currentUseWeapons & (0x00001 << 5)) != 0)
        {
            
            string curWeapon = PlayerDataManager.GetCurrentUseWeapon();
            WeaponTableData _weaponTable =DataManager.GetWeaponTableData(curWeapon);
            if (Singleton<WeaponIntelligenceCheckManager>.Instance.CheckNeedChangeWeapon(level, _weaponTable))
            {
                int recommendID = Singleton<WeaponIntelligenceCheckManager>.Instance.RecommendWeaponID;
                int recommendPartID = Singleton<WeaponIntelligenceCheckManager>.Instance.RecommendWeaponPartID;
                SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopShowWeaponState, recommendID, recommendPartID);
            } 
            else
            {
                SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopWeaponUpgradeState, level, indexUIRequire[0] + 1);
            }
        }
        else
        {
            SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopWeaponUpgradeState, level, indexUIRequire[0] + 1);
        }
    }

    public void ClickOtherButton()
    {
        SingletonUnity<UITopMenu>.Instance.CloseDialog();
        // Opens the upgrade screen for the second row's category: goggles or truck.
        SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopWeaponUpgradeState, level, indexUIRequire[1] + 1);
    }

    public void AcceptClick()
    {
        // Disables the back button and shows the loading dialog before handing the stored level to
        // the game manager.
        SingletonUnity<MenuUIManager>.Instance.SetBackButtonEnable(false);
        SingletonUnity<MenuUIManager>.Instance.AddDialog((int)UIUpdateAssets.UIDialogType.LoadLevel);
        SingletonDontDestoryUnity<GameManger>.Instance.SetLevel(level);
        // Stopping earlier coroutines keeps only one pending NextFrame.
        StopAllCoroutines();
        StartCoroutine(NextFrame());
    }

    /// <summary>
    /// Greys and disables Accept one frame after the click, so it cannot start the level again.
    /// </summary>
    IEnumerator NextFrame()
    {
        yield return null;
        this.acceptButtomLabel.color = new Color(0.22745098f, 0.23921569f, 0.25490198f, 0.61960787f);
        this.acceptButton.isEnabled = false;
    }
}
