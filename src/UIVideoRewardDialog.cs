/*
 * Shows a video ad reward and grants it on close: type 1 gives 2 of the second currency, and any
 * other type gives 150 of the first. The top menu closes it as id 16, and CloseDialog destroys the
 * object and adds the amount.
 */
using System;
using UnityEngine;
public class UIVideoRewardDialog : MonoBehaviour
{
	private int rewardType;
	public UILabel NumLabel;
	public UISprite IconSprite;
	public void OpenDialog(int type)
	{
		this.rewardType = type;
		NGUITools.SetActive(base.gameObject, true);
		if (this.rewardType == 1)
		{
			this.NumLabel.text = "x" + 2.ToString();
			this.IconSprite.spriteName = "moneyshop_shuijing_1";
			return;
		}
		this.NumLabel.text = "x" + 150.ToString();
		this.IconSprite.spriteName = "moneyshop_papaermoney_1";
	}
	public void CloseDialog()
	{
		// Destroy takes effect at the end of the frame, so rewardType is still readable below.
		UnityEngine.Object.Destroy(base.gameObject);
		if (this.rewardType == 1)
		{
			PlayerDataManager.AddConisTwo(2);
			return;
		}
		PlayerDataManager.AddCoinsOne(150);
	}
	public void ClickCloseDialog()
	{
		SingletonUnity<UITopMenu>.Instance.CloseDialog();
	}
	private void Start()
	{
	}
	private void Update()
	{
	}
}
