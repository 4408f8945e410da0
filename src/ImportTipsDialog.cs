/*
 * Shows a timed offer to skip a wait, paid in coins through ClickYes or by a video through
 * ClickAds. OpenDialog stores the callbacks and the deadline. Update then redraws the countdown,
 * recomputes the coin cost each frame and commits for free at zero. _isCommit keeps CloseDialog
 * from calling funcCancel once any option has committed.
 */
using UnityEngine;
using System.Text;
using System;

public class ImportTipsDialog : MonoBehaviour
{
	public UILabel CostLabel;

	public UILabel ShowTimeLable;

	public UILabel LabelTitlel;

	private float _showTime;

	private int _costCount;

	private Action<object> funcOk;

	private Action<object> funcCancel;
	
	private bool _isCommit;

	public GameObject UISHowPart;
	private DateTime _finishTime;
	private StringBuilder _sb = new StringBuilder(256);
	
	private int _lastCostCount = -1;
	public void ClickYes()
	{
		// A negative result is taken as a shortfall. Its negation goes to the coin shop, and the
		// dialog stays open with nothing committed.
		int result = PlayerDataManager.UseCoinsTwo(_costCount);

		if (result < 0) 
		{			
			UITopMenu.Instance.OpenBuyCoinDialog(1, -result);
			return;
		}

        if (funcOk != null)
        {
            funcOk(result);
        }
		// This is set before the close request, so CloseDialog, if it then runs, skips funcCancel.
		_isCommit = true;

		UITopMenu.Instance.CloseDialog();
	}

	/// <summary>
	/// The video option: a rewarded video, then ClickAdsOk once it has been watched.
	/// </summary>
	public void ClickAds()
	{
		Adunion4Unity.Instance.ShowVideoAd("18");
		AdVedioCallBack.Instance.SetCallback(ClickAdsOk);
	}

	public void ClickAdsOk()
	{
		if (funcOk != null)
		{
			funcOk(0);
		}
		_isCommit = true;
		
		UITopMenu.Instance.CloseDialog();
	}

	public void OpenDialog(Action<object> okAction, Action<object> cancelAction, params object[] ps)
	{
		_isCommit = false;

		NGUITools.SetActive(gameObject, true);
		
        // ps must hold a string title, an int cost and an int duration in seconds, in that order.
        // Any other types or a shorter array throw here.
        LabelTitlel.text = (string)ps[0];
		_costCount = (int)ps[1];

		CostLabel.text = _costCount.ToString();
		_showTime = (int)ps[2];
		funcOk = okAction;
		funcCancel = cancelAction;

		_finishTime = DateTime.UtcNow.AddSeconds(_showTime);
		
	}

	public void CloseDialog()
	{
		if (!_isCommit && funcCancel != null)
		{
			funcCancel(0);
		}
		NGUITools.SetActive(gameObject, false);
	}

	public void ClickWaiting()
	{
		UITopMenu.Instance.CloseDialog();
		UITopMenu.Instance.ShowNotifyTips(1);
	}

	public void UpdateCoins(float seconds)
	{
		// This is one coin per started minute: 59.5 s floors to 59, and (59+60)/60 = 1, while 60 s
		// gives 2. The label is rewritten only when the value changes.
		_lastCostCount = (Mathf.FloorToInt(seconds) + 60) / 60;
		if (_lastCostCount != _costCount)
		{
			_costCount = _lastCostCount;
			_sb.Length = 0;
			CostLabel.text = _sb.AppendFormat("{0}", _costCount).ToString();
		}
	}
	void Update () {
		// A negative duration skips the countdown. Setting -1 after expiry stops ClickAdsOk from
		// firing again on the next frame.
		if (ShowTimeLable != null && _showTime >= 0)
		{
			if (_finishTime >= DateTime.UtcNow)
			{
                TimeSpan ts = _finishTime - DateTime.UtcNow;
                _sb.Length = 0;
				ShowTimeLable.text = _sb.AppendFormat("ARRIVES IN {0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds).ToString();
                UpdateCoins((float)ts.TotalSeconds);
			}
			else
			{
				// Expiry commits free, as an elapsed timer does with no dialog open.
				ClickAdsOk();				
				_showTime = -1;
				return;
			}
		}
        
		if (UITopMenu.Instance.CoinShopOnTop)
		{
			if (UISHowPart.active)
				UISHowPart.SetActiveRecursively(false);
		}
		else
		{
			if (!UISHowPart.active)
				UISHowPart.SetActiveRecursively(true);
		}
	}
}
