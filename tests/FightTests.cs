/*
 * Plays fights from the game that StartedGame leaves running. Click presses a button by its
 * handler name and steps a frame. RunUntil steps game time until a condition holds or a deadline
 * passes; on failure it reports each animal's state id, attack flag and position. EnterMission
 * clears every tutorial and help flag, records the given number of story wins and walks from the
 * main menu to the preview, and EndPreview drags to start play. Tests end by checking that
 * EngineHost logged no errors.
 */
using System;
using System.IO;
using AdUnionPlugin;
using UnityEngine;
using Xunit;
using State = GameInUIManager.State;

/// <summary>
/// The boars' attack, the stun grenade and the thermal view, the revive and the organ hint;
/// from the start's scene table on a fresh save.
/// </summary>
[Collection("PlayerPrefs")]
public class FightTests : StartedGame
{
    static void Click(string handler)
    {
        // Fails with the handler's name when no active button is wired to it; the following Step
        // lets the press take effect.
        Assert.True(UICamera.Click(handler), "no button for " + handler);
        EngineHost.Step();
    }

    static bool In(State state) => GameInUIManager.Instance.CurrentState == state;

    static void RunUntil(Func<bool> done, float seconds)
    {
        // The deadline is in game time, so it only moves as EngineHost.Step advances it.
        for (float end = Time.time + seconds; !done() && Time.time < end;) EngineHost.Step();
        Assert.True(done(), string.Join(",", ListedUnity<Animal>.List.ConvertAll(a => a.StateMachine.CurrentId + ":" + a.AttackPlayer + a.transform.position)) + " " + GameInUIManager.Instance.CurrentState + " t" + Time.time);
    }

    /// <summary>The story mission after <paramref name="done"/> finished ones (1: A_Level_2, 2: A_Level_3 with its
    /// charging boars), the tutorials and tips behind us: the mission screen, Go, the preview.</summary>
    static LevelManager EnterMission(int done)
    {
        // Marking every HelpState and the energy, attack and battery helps keeps any tutorial from
        // interrupting the fight.
        foreach (GameHelperManager.HelpState step in Enum.GetValues(typeof(GameHelperManager.HelpState))) PlayerDataManager.SetGameHelper(step);
        PlayerDataManager.SetHelpUseEnergy();
        PlayerDataManager.SetHelpAttackState();
        PlayerDataManager.SetHelpUseBattery();
        // Each call counts one Desert story win, so done = 2 leads to A_Level_3.
        for (int i = 0; i < done; i++) PlayerDataManager.AddRegionLevelName("DesertLevelMode");
        Click("UIMainMenu.ClickPlayButton");
        EngineHost.Run(1f);
        Click("UIShowMissionInfo.ClickSelectMissionA");
        Click("UIShowMissionInfo.ClickPlayButton");
        // Four seconds covers loading the level scene into its preview.
        EngineHost.Run(4f);
        return EndPreview();
    }

    static LevelManager EndPreview()
    {
        Assert.True(In(State.GamePreViewState));
        // A drag ends the preview, and a second later play has begun.
        EngineHost.Drag(0, 0);
        EngineHost.Run(1f);
        Assert.True(In(State.GamePlayState));
        return GameManger.Instance.LevelManager;
    }

    /// <summary>The shot alerts the boars; one kill by the rings, then the next attack is lost.</summary>
    static void KillOneThenLose(LevelManager level)
    {
        // The shot alerts the boars. The first attack is won by the rings, and the next attack
        // runs to its end without taps, which loses the level.
        Click("GameInUIControl.ClickShotButton");
        RunUntil(() => In(State.GameAttackState), 30f);
        TapRings();
        RunUntil(() => In(State.GameAttackState), 30f);
        RunUntil(() => !In(State.GameAttackState), 10f);
    }

    [Fact]
    public void ChargingBoarDiesWhenEveryRingIsTappedAndWinsWhenOneBreaks()
    {
        LevelManager level = EnterMission(2);
        Assert.Equal("A_Level_3", level.LevelData.LevelName);
        Click("GameInUIControl.ClickShotButton");
        RunUntil(() => In(State.GameAttackState), 30f);
        // The ring prompt is on screen during the attack.
        Assert.Contains("[UI_touchring_1]", UIRoot.ScreenText());
        TapRings();
        // Tapping every ring kills one boar and returns to play.
        Assert.Equal(1, level.HitCount);
        Assert.True(In(State.GamePlayState));
        RunUntil(() => In(State.GameAttackState), 30f);
        RunUntil(() => !In(State.GameAttackState), 10f);
        // The second attack, left untapped, ends the level as lost.
        Assert.Equal(LevelManager.LevelState.Lost, level.CurrentLeveState);
        RunUntil(() => In(State.GamePreOverState), 10f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ThermalViewRunsOnItsBatteryAndCoolantThenAGrenadeStunsTheChargeAndOneIsBoughtInTheLevel()
    {
        PlayerDataManager.AddCoinsOne(2000);
        LevelManager level = EnterMission(2);
        Sight sight = GameManger.Instance.Player.Weapon.Sight;
        // The first animal's skinned body is the renderer whose material the thermal view swaps.
        Renderer body = ListedUnity<Animal>.List[0].GetComponentInChildren<SkinnedMeshRenderer>();
        Click("GameInUIControl.InfraredOnClick");
        EngineHost.Run(1f);
        Assert.Equal(InfraredManager.ViewMode.Infrared, ViewManager.Instance.ViewMode);
        Assert.Equal("Custom/ThermalBody", body.sharedMaterial.shader.name);
        // Killing the animal makes it cold at once, seen as the shader's _RangeMax.
        ListedUnity<Animal>.List[0].GetComponent<InfraredManager>().AnimalKilled(); // cold at once
        Assert.Equal(0.25f, body.sharedMaterial.GetFloat("_RangeMax"));
        // After 12 s the view is back to default and infrared can no longer be used until a
        // battery is spent.
        EngineHost.Run(12f);
        Assert.Equal(InfraredManager.ViewMode.Default, ViewManager.Instance.ViewMode);
        Assert.False(sight.CanUseInfrared);
        Click("GameInUIControl.ClickUseBattery");
        Assert.Equal(0, PlayerDataManager.GetCurrentBattery());
        EngineHost.Run(1f);
        Click("GameInUIControl.InfraredOnClick");
        // With the battery spent, infrared still runs after 20 s.
        EngineHost.Run(20f);
        Assert.Equal(InfraredManager.ViewMode.Infrared, ViewManager.Instance.ViewMode);
        Click("GameInUIControl.InfraredOnClick");

        Click("GameInUIControl.ClickShotButton");
        // Charging means in the AttackRun state and within 26 units of the camera.
        Predicate<Animal> charging = a => a.StateMachine.CurrentId == (int)Animal.AnimalState.AttackRun
            && Vector3.Distance(a.transform.position, PlayerCamera.Instance.transform.position) < 26f;
        RunUntil(() => ListedUnity<Animal>.List.Exists(charging), 30f);
        Animal boar = ListedUnity<Animal>.List.Find(charging);
        Click("GameInUIControl.ClickUseDrink");
        // The grenade stuns the charging boar within 3 s and uses up the only grenade.
        RunUntil(() => boar.StateMachine.CurrentId == (int)Animal.AnimalState.Stun, 3f);
        Assert.Equal(0, PlayerDataManager.GetCurrentDrink());
        // With none left, the same button opens the in-level buy screen.
        Click("GameInUIControl.ClickUseDrink");
        Assert.True(In(State.GameBuyState));
        Assert.Contains("You don't have any Stun Grenades left.", UIRoot.ScreenText());
        // Buying costs coins, the grenade count still reads 0 afterwards, and play resumes with
        // the buy panel hidden.
        Click("UIGameInBuy.ClickBuy");
        Assert.Equal(1000, PlayerDataManager.GetCurrentCoinsOne());
        Assert.Equal(0, PlayerDataManager.GetCurrentDrink());
        Assert.True(In(State.GamePlayState));
        Assert.False(GameInUIManager.Instance.m_BuyObject.activeInHierarchy);
        // A boar's approach puts the gun away in the frame the throw starts, before the grenade is in the hand.
        Player player = GameManger.Instance.Player;
        RunUntil(() => player.Weapon.State == (int)WeaponState.SPECIAL, 3f);
        // Changes weapon while the throw is under way; the test only requires that this logs no
        // errors.
        player.ChangeWeapon(0.2f);
        EngineHost.Run(1f);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>A grenade thrown from the scope brings the gun back to the scope; after a counter it stays at the hip, the
    /// blood shown at the axe's blood point.</summary>
    [Fact]
    public void ACounterLeavesTheGunAtTheHipWithTheBloodAtTheAxe()
    {
        EnterMission(2);
        Player player = GameManger.Instance.Player;
        // Enters the scope before throwing, so the gun must return to the scope after the throw.
        Click("GameInUIControl.ClickSightButton");
        EngineHost.Run(1f);
        Click("GameInUIControl.ClickUseDrink");
        RunUntil(() => player.IsInSight, 5f);
        EngineHost.Run(0.5f);
        Click("GameInUIControl.ClickShotButton");
        RunUntil(() => In(State.GameAttackState), 30f);
        TapRings();
        // Finds the blood effect among the PoolManager's children by name.
        Func<Transform> blood = () => Array.Find(PoolManager.Instance.GetComponentsInChildren<Transform>(), t => t.name.Contains("AnimalBloodEffect"));
        RunUntil(() => blood() != null, 1f);
        // The blood appears at the near weapon's blood point, and two seconds later the player is
        // idle at the hip.
        Assert.Equal(player.NearWeapon.BloodFXPointTransform.position, blood().position);
        EngineHost.Run(2f);
        Assert.True(player.IsIdle);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BackButtonClosesTheCoinShopOfAShortBuyThenTheBuyScreen()
    {
        // Spending the start grenade makes the first use open the buy screen.
        PlayerDataManager.UseCurrentDrink();
        EnterMission(1);
        Click("GameInUIControl.ClickUseDrink");
        // Buying without enough coins opens the coin shop on top of the buy screen.
        Click("UIGameInBuy.ClickBuy");
        Assert.True(UITopMenu.Instance.uibuyCoins_0.gameObject.activeInHierarchy);
        Click("UITopMenu.ClickBackButton");
        Assert.False(UITopMenu.Instance.uibuyCoins_0.gameObject.activeInHierarchy);
        // The second Back closes the buy screen, and time runs at normal scale again.
        Click("UITopMenu.ClickBackButton");
        Assert.True(In(State.GamePlayState));
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory, InlineData("ClickUse"), InlineData("ClickBuyUse"), InlineData("ClickAds")]
    public void RevivedAfterFailingWithASummonerOwnedBoughtForDiamondsOrForAVideo(string option)
    {
        // Only the ClickUse case owns a summoner; the others pay in diamonds or by watching a
        // video.
        if (option == "ClickUse") PlayerDataManager.AddSummoner(1);
        LevelManager level = EnterMission(2);
        KillOneThenLose(level);
        RunUntil(() => In(State.GamePreOverState), 10f);
        // The revive screen shows the owned count or the 10-diamond price.
        Assert.Contains(option == "ClickUse" ? "x 1 left." : "\"10\"", UIRoot.ScreenText());
        Click("UIUseSummoner." + option);
        if (option == "ClickAds") Assert.True(AdVedioCallBack.Instance.Watched());
        EngineHost.Run(5f);
        // The revive restarts the same level through its preview, keeping the one kill made before
        // the loss.
        level = EndPreview();
        Assert.Equal("A_Level_3", level.LevelData.LevelName);
        Assert.Equal(LevelManager.LevelState.Playing, level.CurrentLeveState);
        Assert.Equal(1, level.HitCount);
        Assert.Contains("(1/3)", UIRoot.ScreenText());
        Assert.Equal(0, PlayerDataManager.GetSummoner());
        // Only buying spends the 10 diamonds the other cases keep, and no summoner remains in any
        // case.
        Assert.Equal(option == "ClickBuyUse" ? 0 : 10, PlayerDataManager.GetCurrentCoinsTwo());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FailedTutorialMissionShowsTheOrganHint()
    {
        // A_Level_2 is left to time out; 130 s of game time covers reaching the help-over state.
        LevelManager level = EnterMission(1);
        RunUntil(() => In(State.GameHelpOverState), 130f);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<UIOrganTipsDialog>());
        // Closing the organ hint removes the dialog and leaves the game-over state.
        Click("UIOrganTipsDialog.ClickCloseDialog");
        EngineHost.Step();
        Assert.Null(UnityEngine.Object.FindObjectOfType<UIOrganTipsDialog>());
        Assert.True(In(State.GameOverState));
        Assert.Empty(EngineHost.Errors);
    }
}
