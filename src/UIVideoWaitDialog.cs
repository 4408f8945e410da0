/*
 * Waits up to five seconds of real time for an ad to become available, polling GameManger every
 * half second. When an ad is ready it pops itself from the top menu and shows the ad; on timeout
 * it only pops itself. Closing destroys the object.
 */
using System;
using UnityEngine;
public class UIVideoWaitDialog : MonoBehaviour
{
	private float lastCheckTime;
	private float timeoutTime;
	public void OpenDialog()
	{
		NGUITools.SetActive(base.gameObject, true);
		// realtimeSinceStartup ignores Time.timeScale, so the wait keeps running while the game is
		// paused.
		this.timeoutTime = (this.lastCheckTime = Time.realtimeSinceStartup);
		this.timeoutTime += 5f;
	}
	public void CloseDialog()
	{
		UnityEngine.Object.Destroy(base.gameObject);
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
		if (this.timeoutTime >= Time.realtimeSinceStartup)
		{
			// The ad is checked every half second; each check resets that time.
			if (this.lastCheckTime + 0.5f <= Time.realtimeSinceStartup)
			{
				this.lastCheckTime = Time.realtimeSinceStartup;
				if (SingletonDontDestoryUnity<GameManger>.Instance.CanShowUnityAds())
				{
					this.ClickCloseDialog();
					SingletonDontDestoryUnity<GameManger>.Instance.ShowUnityAds();
				}
			}
		}
		else
		{
			this.ClickCloseDialog();
		}
	}
}
