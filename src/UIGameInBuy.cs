/*
 * Shows a purchase dialog for one of two consumables that the player has run out of, then
 * completes the purchase. OpenDialog must run first, because it sets the type and price that
 * ClickBuy reads later. ClickBuy charges that price, adds one of the item and sends the matching
 * use message to the in-game UI. If the charge fails, the coin-purchase dialog opens with the
 * shortfall instead.
 */
using UnityEngine;

public class UIGameInBuy : MonoBehaviour
{
    public UISprite iconSprite;
    private int curType;
    public UILabel showInfoLable;
    public UILabel showInfoDetailInfoLabel;
    public UILabel priceLabel;
    private int needMoney;

    public void OpenDialog(int type)
    {
        // Type 0 selects the grenade branch; any other value, not only 1, selects the coolant
        // branch.
        curType = type;
        NGUITools.SetActive(gameObject, true);
        if (curType == 0)
        {
            iconSprite.spriteName = "UI_dailybonus_4";
            needMoney = 2000;
            priceLabel.text = needMoney.ToString() + " BUY";
            showInfoLable.text = "You don't have any Stun Grenades left.";
            showInfoDetailInfoLabel.text = "Stun Grenade is designed to make a loud noise to make animals dizzy.";
        }
        else
        {
            iconSprite.spriteName = "UI_dailybonus_2";
            needMoney = 800;
            priceLabel.text = needMoney.ToString() + " BUY";
            showInfoLable.text = "You don't have any Efficient Coolant left.";
            showInfoDetailInfoLabel.text = "Efficient Coolant can instantly cool your overheated TVG and make Thermal Vision available immediately.";
        }
        // Sizes the icon to its atlas sprite's own width and height, because the two sprite names
        // can differ in size.
        UISpriteData data = iconSprite.GetAtlasSprite();
        iconSprite.width = data.width;
        iconSprite.height = data.height;
        return;
    }
    public void CloseDialog()
    {
        NGUITools.SetActive(gameObject, false);
        return;
    }

    public void ClickBuy()
    {
        // A negative result is read as the shortfall. For example, -300 means 300 more coins are
        // needed, and that amount is passed on as a positive number.
        int result = PlayerDataManager.UseCoinsOne(needMoney);
        if (result < 0)
        {
            SingletonUnity<UITopMenu>.Instance.OpenBuyCoinDialog(0, -result);
        }
        else
        {
            LevelData currentLevelData = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData;
            // The dialog is closed before the purchased item is added and immediately used through
            // the "ClickUse..." message.
            SingletonUnity<UITopMenu>.Instance.CloseDialog();
            if (curType == 0)
            {
                PlayerDataManager.AddDrink(1);
                SingletonUnity<GameInUIManager>.Instance.SendGameInUIMessage("ClickUseDrink");
                SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.PropUseEvents, GameManger.DrinkBuy, currentLevelData.LevelName);
            }
            else
            {
                PlayerDataManager.AddBattery(1);
                SingletonUnity<GameInUIManager>.Instance.SendGameInUIMessage("ClickUseBattery");
                SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.PropUseEvents, GameManger.BatteryBuy, currentLevelData.LevelName);
            }
        }
        return;
    }

    public void ClickNo()
    {
        SingletonUnity<UITopMenu>.Instance.CloseDialog();
    }

	void Start()
    {
	}
	
	void Update()
    {
	}
}
