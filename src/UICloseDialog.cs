/*
 * Exit confirmation dialog. On Start it requests a full-screen ad and lays out the buttons, spread
 * further apart vertically when GameManger reports a small full-screen ad ready. CloseScreen
 * animates them back to the compact layout over half a second, and Escape acts as No only while no
 * ad is flagged. Yes saves and quits; No and More Game destroy the dialog and deregister dialog 6.
 */
using UnityEngine;

public class UICloseDialog : MonoBehaviour
{
	public UIAnchor NameLabelAnchor;

	public UIAnchor YesAnchor;

	public UIAnchor NoAnchor;

	public UIAnchor MoreGameAnchor;

	private float animProgress;

	private bool adShown;

	private int animState = -1;

	private void ShowExitScreen()
	{
		adShown = SingletonDontDestoryUnity<GameManger>.Instance.IsFulScreenSmallReady();
		// adShown also blocks Escape in Update until the closing animation clears it.
		if (adShown)
		{
			NameLabelAnchor.relativeOffset = new Vector2(0f, 0.35f);
			YesAnchor.relativeOffset = new Vector2(-0.2225f, -0.38f);
			NoAnchor.relativeOffset = new Vector2(0.2225f, -0.38f);
			MoreGameAnchor.relativeOffset = new Vector2(0f, -0.38f);
			SingletonDontDestoryUnity<GameManger>.Instance.ShowFullScreenExit();
		}
		else
		{
			NameLabelAnchor.relativeOffset = new Vector2(0f, 0.1f);
			YesAnchor.relativeOffset = new Vector2(-0.2225f, -0.1f);
			NoAnchor.relativeOffset = new Vector2(0.2225f, -0.1f);
			MoreGameAnchor.relativeOffset = new Vector2(0f, -0.1f);
		}
		animState = -1;
		animProgress = 0f;
	}

	private void Start()
	{
		Debug.Log("+++ exit ");
		Adunion4Unity.Instance.ShowFullScreenAd("10");
		this.name = "UICloseDialog";
		ShowExitScreen();
	}

	public void CloseScreen()
	{
		animState = 0;
	}

	private void Update()
	{
		if (animState == 0)
		{
			// Progress advances at 2 per second, lerping from the ad layout (0.35 / −0.38) to the
			// compact one (0.1 / −0.1); it clamps at 1, and clearing adShown then re-enables
			// Escape.
			animProgress += Time.deltaTime * 2f;
			if (animProgress > 1f)
			{
				animProgress = 1f;
				animState = -1;
				adShown = false;
			}
			float offsetY = Mathf.Lerp(0.35f, 0.1f, animProgress);
			NameLabelAnchor.relativeOffset = new Vector2(0f, offsetY);
			offsetY = Mathf.Lerp(-0.38f, -0.1f, animProgress);
			YesAnchor.relativeOffset = new Vector2(-0.2225f, offsetY);
			NoAnchor.relativeOffset = new Vector2(0.2225f, offsetY);
			MoreGameAnchor.relativeOffset = new Vector2(0f, offsetY);
		}
		else if (!adShown && Input.GetKeyDown(KeyCode.Escape))
		{
			ClickNo();
		}
	}

	public void ClickMoreGame()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.DisableFullScreenExit();
		Object.Destroy(base.gameObject);
		SingletonUnity<MenuUIManager>.Instance.RemoveDialog(6);
		SingletonDontDestoryUnity<GameManger>.Instance.DirectToMoreGame();
	}

	public void ClickYes()
	{
		// Registers the notification and cancels downloads before saving and quitting.
		SingletonDontDestoryUnity<GameManger>.Instance.RegisterLocalNotification();
		SingletonDontDestoryUnity<DownLoadManager>.Instance.CancelAllDownload();
		PlayerDataManager.Save();
		Application.Quit();
	}

	public void ClickNo()
	{
		SingletonDontDestoryUnity<GameManger>.Instance.DisableFullScreenExit();
		Object.Destroy(base.gameObject);
		SingletonUnity<MenuUIManager>.Instance.RemoveDialog(6);
	}
}
