/*
 * Shows a top-up offer when the player is short of a currency. OpenDialog picks the first of six
 * packs whose count exceeds the shortfall and fills the icon, count and price from arrays indexed
 * by that pack, and ClickEnough buys it. Type 0 uses the cash pack counts and purchase indices
 * 0–5; any other type uses the diamond counts and 6–11. The video-ads widget is forced visible
 * while the dialog is open, and CloseDialog restores its earlier visibility.
 */
using UnityEngine;

public class UIBuyCoinDialog : MonoBehaviour
{
	public UILabel buyNameLabel;
	public UILabel enoughLabel;
	public UISprite enoughIconSprite;
	public UILabel enoughCountLabel;
	public UILabel enoughDollarlabel;
	private int currencyType;
	private bool videoAdsWasShown;
	private string[] diamondIcons = new string[]
	{
		"moneyshop_shuijing_1",
		"moneyshop_shuijing_2",
		"moneyshop_shuijing_3",
		"moneyshop_shuijing_4",
		"moneyshop_shuijing_5",
		"moneyshop_shuijing_6"
	};
	private string[] cashIcons = new string[]
	{
		"moneyshop_papaermoney_1",
		"moneyshop_papaermoney_2",
		"moneyshop_papaermoney_3",
		"moneyshop_papaermoney_4",
		"moneyshop_papaermoney_5",
		"moneyshop_papaermoney_6"
	};
	private string[] priceTexts = new string[]
	{
		"$1.99 BUY",
		"$4.99 BUY",
		"$9.99 BUY",
		"$19.99 BUY",
		"$49.99 BUY",
		"$99.99 BUY"
	};
	private int selectedIndex = 5;
	private int otherIndex = 5;

	public void CloseDialog()
	{
		SingletonUnity<UITopMenu>.Instance.ShowVideAds(videoAdsWasShown);
		NGUITools.SetActive(gameObject, false);
	}

	public void OpenDialog(int type, int amount)
	{
		NGUITools.SetActive(gameObject, true);
		videoAdsWasShown = false;
		if (SingletonUnity<UITopMenu>.Instance.gameObject_2 != null)
		{
			// Records whether the ads widget was active before forcing it on, so CloseDialog can
			// put it back.
			videoAdsWasShown = SingletonUnity<UITopMenu>.Instance.gameObject_2.active;
			SingletonUnity<UITopMenu>.Instance.ShowVideAds(true);
		}
		currencyType = type;
		// Index 5 is the fallback, so a shortfall that no pack exceeds offers the last pack.
		selectedIndex = 5;
		otherIndex = 5;
		if (type == 0)
		{
			for (int i = 0; i < 6; i++)
			{
				// The comparison is strict: a pack exactly equal to the shortfall is skipped in
				// favour of the next one.
				if (PlayerDataManager.CoinsOnePackCounts[i] > amount)
				{
					selectedIndex = i;
					break;
				}
			}
			enoughIconSprite.spriteName = cashIcons[selectedIndex];
			UISpriteData cashSprite = enoughIconSprite.GetAtlasSprite();
			// Resizes the sprite to its atlas frame, since the pack icons can differ in size.
			enoughIconSprite.width = cashSprite.width;
			enoughIconSprite.height = cashSprite.height;
			enoughCountLabel.text = PlayerDataManager.CoinsOnePackCounts[selectedIndex].ToString();
			enoughDollarlabel.text = priceTexts[selectedIndex];
			buyNameLabel.text = "You need more CASH";
			return;
		}
		for (int j = 0; j < 6; j++)
		{
			if (PlayerDataManager.CoinsTwoPackCounts[j] > amount)
			{
				selectedIndex = j;
				break;
			}
		}
		enoughIconSprite.spriteName = diamondIcons[selectedIndex];
		UISpriteData diamondSprite = enoughIconSprite.GetAtlasSprite();
		enoughIconSprite.width = diamondSprite.width;
		enoughIconSprite.height = diamondSprite.height;
		buyNameLabel.text = "You need more DIAMOND";
		enoughCountLabel.text = PlayerDataManager.CoinsTwoPackCounts[selectedIndex].ToString();
		enoughDollarlabel.text = priceTexts[selectedIndex];
	}

	public void ClickEnough()
	{
		if (currencyType == 0)
		{
			SingletonDontDestoryUnity<GameManger>.Instance.Purchase(selectedIndex);
			return;
		}
		// Diamond packs follow the six cash products in the purchase numbering, hence the offset
		// of 6.
		SingletonDontDestoryUnity<GameManger>.Instance.Purchase(selectedIndex + 6);
	}

	public void ClickBiggerDiscount()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
