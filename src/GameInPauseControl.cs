/*
 * These are the pause menu handlers. Entering the pause state fills the objective label, hides the
 * sight reticle, shows a full-screen ad and opens a feature view. Continue returns from pause, and
 * exit shows a video ad, restores the time scale and leaves the level. Retry checks and charges
 * energy, then dims the retry button one frame later. One real-time second after that, Update
 * calls RetryGame, which reloads the level by way of the "Empty" scene.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameInPauseControl : MonoBehaviour
{
    public UILabel ObjectLabel;
    public UIButton uiretryButton;
    /// <summary>
    /// A value of -1 means no retry is pending. A positive value is the realtimeSinceStartup moment
    /// at which Update fires RetryGame.
    /// </summary>
    private float retryTime = -1f;

    public GameInPauseControl()
    {
    }

    public void GameInPauseExit()
    {
        Debug.Log("+++ pause exit");
        Adunion4Unity.Instance.ShowVideoAd("16");
        PlayerDataManager.playCount++;
        // The time scale is set back to normal before leaving the level.
        Time.timeScale = 1f;
        SingletonDontDestoryUnity<GameManger>.Instance.ExitGamein();
    }

    public void ClicRetry()
    {
        LevelManager levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
        // UsePlayerEnergy is called twice with the same cost: first with true as the gate here,
        // then with false below, once the retry is committed.
        if (PlayerDataManager.UsePlayerEnergy(levelManager.LevelData.energyCost, true))
        {
            PlayerDataManager.playCount++;
            // realtimeSinceStartup keeps advancing while Time.timeScale is 0, so the one-second
            // delay still runs out during pause.
            this.retryTime = Time.realtimeSinceStartup + 1f;
            base.StartCoroutine(this.NextFrame());
            SingletonUnity<GameInUIManager>.Instance.SetClickEnable();
            PlayerDataManager.UsePlayerEnergy(levelManager.LevelData.energyCost, false);
            SingletonDontDestoryUnity<GameManger>.Instance.SetGameStateNone();
            SingletonDontDestoryUnity<GameManger>.Instance.DisableFeatureView();
            return;
        }
        // When there is not enough energy, this opens the buy-energy dialog and logs an event
        // tagged with the player level.
        SingletonUnity<UITopMenu>.Instance.ClickBuyEnergy();
        SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.EnergyEvents, GameManger.EnergyEmptyTips, PlayerDataManager.GetPlayerLevel().ToString());
    }

    private IEnumerator NextFrame()
    {
        // The retry button is disabled and dimmed to grey at 0.2 alpha on the next frame rather
        // than right away.
        yield return null;
        this.uiretryButton.enabled = (false);
        this.uiretryButton.GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f, 0.2f);
    }

    public void RetryGame()
    {
        Time.timeScale = 1f;
        SingletonDontDestoryUnity<GameManger>.Instance.UnloadResources();
        LevelManager levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
        string levelName = levelManager.LevelData.ScenceName;                
        // The level's scene name is stored on GameManger before the "Empty" scene is loaded in
        // place of the level itself.
        SingletonDontDestoryUnity<GameManger>.Instance.LoadSceneName = levelName;
        SingletonDontDestoryUnity<GameManger>.Instance.FlurrySend(GameManger.LevelEvents, "level_pause_retry", levelManager.LevelData.LevelName);
        Application.LoadLevel("Empty");
    }

    public void ClickContineButton()
    {
        SingletonUnity<GameInUIManager>.Instance.ReturnPause();
        SingletonDontDestoryUnity<GameManger>.Instance.DisableFeatureView();
    }

    private void ShowInfo()
    {
        LevelManager levelManager = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager;
        string ObjectLog = StringUtil.GetPlayingObjectInfoStr(levelManager);
        ObjectLabel.text = ObjectLog;
        SingletonDontDestoryUnity<GameManger>.Instance.Player.Weapon.SightReticle.SetVisual(false);
    }

    private void OnEnable()
    {
        if (SingletonUnity<GameInUIManager>.IsCreated)
        {
            SingletonUnity<GameInUIManager>.Instance.OnGameInUIManagerEnterState += this.EnterState;
        }
    }

    private void OnDisable()
    {
        if (SingletonUnity<GameInUIManager>.IsCreated)
        {
            SingletonUnity<GameInUIManager>.Instance.OnGameInUIManagerEnterState -= this.EnterState;
        }
    }

    private void Update()
    {
        // The 0 < check skips the -1 sentinel. Resetting retryTime to -1 afterwards makes
        // RetryGame run only once per retry.
        if (0f < retryTime && retryTime <= Time.realtimeSinceStartup)
        {
            RetryGame();
            retryTime = -1f;
        }
    }

    private void EnterState(GameInUIManager.State state)
    {
        if (state != GameInUIManager.State.GamePauseState)
        {
        }
        else
        {
            ShowInfo();
            SingletonUnity<UITopMenu>.Instance.SetEnableOptions(false);
            Debug.Log("+++ pause fullads");
            Adunion4Unity.Instance.ShowFullScreenAd("10");
            SingletonDontDestoryUnity<GameManger>.Instance.showFeatureView(1);
        }
    }
}
