/*
 * Two-page shop with six cash packs on page 0 (NumLable slots 0–5) and six diamond packs on page 1
 * (slots 6–11). Each page is positioned by a UIAnchor whose relativeOffset.x is 0 when on screen
 * and ±1 when parked off screen. ClickLeft and ClickRight start a slide that LateUpdate animates;
 * when it finishes, currentPage flips and the video-ads control is told which currency type to
 * offer. The two-argument OpenDialog also tags the first pack that covers the need as ENOUGH and
 * every later pack on that page with its bonus. The Click* handlers map the twelve buttons to
 * purchase indices 0–11.
 */
using UnityEngine;

public class UIBuyCoins : MonoBehaviour
{
	public UIAnchor[] BuyConisItemAnchor;
	private int currentPage;
	private int slideDirection;
	private float slideOffset;
	public UILabel[] NumLable;
	private bool videoAdsWasShown;
	private int unusedValue;
	/// <summary>
	/// Cached from the ads widget on open; CloseDialog resets its type to 0.
	/// </summary>
	private VideoAdsMoneyControl videoAdsMoneyControl;
	
	/// <summary>
	/// Indexed by label slot 0–11, so both pages carry the same six bonus strings; [65ea37]…[-] is
	/// NGUI colour markup.
	/// </summary>
	private string[] bonusTexts = new string[]
		{ 
			" [65ea37][+0%][-]",
			" [65ea37][+4%][-]",
			" [65ea37][+20%][-]",
			" [65ea37][+30%][-]",
			" [65ea37][+36%][-]",
			" [65ea37][+40%][-]",
			" [65ea37][+0%][-]",
			" [65ea37][+4%][-]",
			" [65ea37][+20%][-]",
			" [65ea37][+30%][-]",
			" [65ea37][+36%][-]",
			" [65ea37][+40%][-]"
		};

	public void OpenDialog(int type, int enoughIndex)
	{
		if (SingletonUnity<UITopMenu>.Instance.gameObject_2 != null)
		{
			// Earlier visibility is recorded only when the dialog was inactive, so reopening while
			// already open does not overwrite it with the forced-on state.
			if (!base.gameObject.active)
			{
				videoAdsWasShown = SingletonUnity<UITopMenu>.Instance.gameObject_2.active;
			}
			SingletonUnity<UITopMenu>.Instance.ShowVideAds(true);
			videoAdsMoneyControl = SingletonUnity<UITopMenu>.Instance.gameObject_2.GetComponent<VideoAdsMoneyControl>();
			if (videoAdsMoneyControl != null)
			{
				// Page 1 maps to ads type 1 and every other value to 2, the same mapping UpdateAds
				// applies after a slide.
				if (type == 1)
				{
					videoAdsMoneyControl.SetCurrentType(1);
				}
				else
				{
					videoAdsMoneyControl.SetCurrentType(2);
				}
			}
		}
		else
		{
			videoAdsWasShown = false;
		}
		slideDirection = 0;
		currentPage = type;
		// Converts the pack index into a label slot; e.g. type 1 with enoughIndex 2 gives slot 8.
		enoughIndex = currentPage * 6 + enoughIndex;
		NGUITools.SetActive(base.gameObject, true);
		BuyConisItemAnchor[currentPage].relativeOffset = Vector2.zero;
		// The page not shown is parked one screen width to the right.
		BuyConisItemAnchor[1 - currentPage].relativeOffset = new Vector2(1f, 0f);
		if (type == 1)
		{
			for (int i = 6; i < 12; i++)
			{
				// Slots before the ENOUGH pack show plain counts, and slots after it append their
				// bonus text.
				if (i < enoughIndex)
				{
					NumLable[i].text = PlayerDataManager.CoinsTwoPackCounts[i - 6].ToString();
				}
				else if (i == enoughIndex)
				{
					NumLable[i].text = PlayerDataManager.CoinsTwoPackCounts[i - 6].ToString() + " [65ea37][ENOUGH][-]";
				}
				else
				{
					NumLable[i].text = PlayerDataManager.CoinsTwoPackCounts[i - 6].ToString() + bonusTexts[i];
				}
			}
			// The other page is filled with plain counts and no tags.
			for (int j = 0; j < 6; j++)
			{
				NumLable[j].text = PlayerDataManager.CoinsOnePackCounts[j].ToString();
			}
		}
		else
		{
			for (int k = 0; k < 6; k++)
			{
				if (k < enoughIndex)
				{
					NumLable[k].text = PlayerDataManager.CoinsOnePackCounts[k].ToString();
				}
				else if (k == enoughIndex)
				{
					NumLable[k].text = PlayerDataManager.CoinsOnePackCounts[k].ToString() + " [65ea37][ENOUGH][-]";
				}
				else
				{
					NumLable[k].text = PlayerDataManager.CoinsOnePackCounts[k].ToString() + bonusTexts[k];
				}
			}
			for (int l = 6; l < 12; l++)
			{
				NumLable[l].text = PlayerDataManager.CoinsTwoPackCounts[l - 6].ToString();
			}
		}
	}

	/// <summary>
	/// Opens on the given page without any ENOUGH or bonus tags; all twelve labels show plain
	/// counts.
	/// </summary>
	public void OpenDialog(int type)
	{
		if (SingletonUnity<UITopMenu>.Instance.gameObject_2 != null)
		{
			if (!base.gameObject.active)
			{
				videoAdsWasShown = SingletonUnity<UITopMenu>.Instance.gameObject_2.active;
			}
			SingletonUnity<UITopMenu>.Instance.ShowVideAds(true);
			videoAdsMoneyControl = SingletonUnity<UITopMenu>.Instance.gameObject_2.GetComponent<VideoAdsMoneyControl>();
			if (videoAdsMoneyControl != null)
			{
				if (type == 1)
				{
					videoAdsMoneyControl.SetCurrentType(1);
				}
				else
				{
					videoAdsMoneyControl.SetCurrentType(2);
				}
			}
		}
		else
		{
			videoAdsWasShown = false;
		}
		slideDirection = 0;
		currentPage = type;
		NGUITools.SetActive(base.gameObject, true);
		BuyConisItemAnchor[currentPage].relativeOffset = Vector2.zero;
		BuyConisItemAnchor[1 - currentPage].relativeOffset = new Vector2(1f, 0f);
		for (int i = 0; i < 12; i++)
		{
			if (i < 6)
			{
				NumLable[i].text = PlayerDataManager.CoinsOnePackCounts[i].ToString();
			}
			else
			{
				NumLable[i].text = PlayerDataManager.CoinsTwoPackCounts[i - 6].ToString();
			}
		}
	}

	public void CloseDialog()
	{
		if (videoAdsMoneyControl != null)
		{
			videoAdsMoneyControl.SetCurrentType(0);
		}
		SingletonUnity<UITopMenu>.Instance.ShowVideAds(videoAdsWasShown);
		NGUITools.SetActive(gameObject, false);
	}

	public void ClickLeft()
	{
		// Starts from the current offset, so a click during a slide continues from where it is;
		// the other page is placed one width to the left, and both then move right.
		slideOffset = BuyConisItemAnchor[currentPage].relativeOffset.x;
		BuyConisItemAnchor[1 - currentPage].relativeOffset = new Vector2(-1f + slideOffset, 0f);
		slideDirection = 1;
	}

	public void ClickRight()
	{
		// Mirror of ClickLeft: the other page is placed one width to the right, and both move
		// left.
		slideOffset = BuyConisItemAnchor[currentPage].relativeOffset.x;
		BuyConisItemAnchor[1 - currentPage].relativeOffset = new Vector2(1f + slideOffset, 0f);
		slideDirection = -1;
	}

	private void Start()
	{
	}

	public void ClickMoneyOne()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.Purchase(0);
	}

	public void ClickMoneyTwo()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.Purchase(1);
	}

	public void ClickMoneyThird()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.Purchase(2);
	}

	public void ClickMoneyFour()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.Purchase(3);
	}

	public void ClickMoneyFive()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.Purchase(4);
	}

	public void ClickMoneySix()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.Purchase(5);
	}

	public void ClickDiamondOne()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.Purchase(6);
	}

	public void ClickDiamondTwo()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.Purchase(7);
	}

	public void ClickDiamondThird()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.Purchase(8);
	}

	public void ClickDiamondFour()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.Purchase(9);
	}

	public void ClickDiamondFive()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.Purchase(10);
	}

	public void ClickDiamondSix()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.Purchase(11);
	}

	private void UpdateAds()
	{
		if (videoAdsMoneyControl != null)
		{
			if (currentPage == 1)
			{
				videoAdsMoneyControl.SetCurrentType(1);
				return;
			}
			videoAdsMoneyControl.SetCurrentType(2);
		}
	}

	private void LateUpdate()
	{
		switch (slideDirection)
		{
		case -1:
			// Moves 2 units per second of RealTime.deltaTime, so a full one-width slide takes half
			// a second; the offset is clamped at −1 on the last frame.
			slideOffset -= RealTime.deltaTime * 2f;
			if (slideOffset < -1f)
			{
				slideDirection = 0;
				slideOffset = -1f;
			}
			BuyConisItemAnchor[currentPage].relativeOffset = new Vector2(slideOffset, 0f);
			BuyConisItemAnchor[1 - currentPage].relativeOffset = new Vector2(1f + slideOffset, 0f);
			// Once the slide completes, the incoming page becomes current and the ads type follows
			// it.
			if (slideDirection == 0)
			{
				currentPage = 1 - currentPage;
				UpdateAds();
			}
			break;
		case 1:
			slideOffset += RealTime.deltaTime * 2f;
			if (slideOffset > 1f)
			{
				slideDirection = 0;
				slideOffset = 1f;
			}
			BuyConisItemAnchor[currentPage].relativeOffset = new Vector2(slideOffset, 0f);
			BuyConisItemAnchor[1 - currentPage].relativeOffset = new Vector2(slideOffset - 1f, 0f);
			if (slideDirection == 0)
			{
				currentPage = 1 - currentPage;
				UpdateAds();
			}
			break;
		}
	}
}
