/*
 * Checks that animal reactions go through the intended members. Each test starts with a fresh
 * prefs path, a reset engine, a cleared DataManager singleton and a GameManger on the first Desert
 * level. MakeAnimal builds an animal with a collider, the listed one-second clips and the animal
 * data of the level's target, already in Idle.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Members of like names, where the wrong one would still compile. Each test goes through the
/// game's classes with a GameManger holding the first Desert level.
/// </summary>
[Collection("PlayerPrefs")]
public class NamesTests
{
    static readonly string[] Clips = { "Breathe_Heartbeat", "Idle1", "Vigilance", "Run", "Walk", "Stun" };

    public NamesTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PREFS_PATH", Path.Combine(Path.GetTempPath(), "names-tests-" + Guid.NewGuid().ToString("N")));
        EngineHost.Reset();
        GameManger.currentActivity = AndroidJavaObject.Activity;
        // The singleton is cleared so that level and animal data reload for this test's reset
        // engine.
        Singleton<DataManager>.ClearInstance();
        GameManger gm = new GameObject("GameScripts").AddComponent<GameManger>();
        gm.LevelManager.LevelData = DataManager.GetLevelDataList("Desert", LevelData.MissionMode.LevelMode)[0];
    }

    static Animal MakeAnimal()
    {
        GameObject go = new GameObject("animal");
        go.AddComponent<SphereCollider>();
        Animation animation = go.AddComponent<Animation>();
        foreach (string clip in Clips)
            animation.AddClip(new AnimationClip { length = 1f }, clip);
        Animal animal = go.AddComponent<Animal>();
        animal.SetAnimalData(DataManager.GetAnimData(GameManger.Instance.LevelManager.LevelData.target));
        // Starting in Idle gives the explosion a state to move the animal out of.
        animal.StateMachine.SetState((int)Animal.AnimalState.Idle);
        return animal;
    }

    [Fact]
    public void AnExplosionAlertsAnIdleAnimal()
    {
        // The explosion is raised with the asset, audio and pool managers in place.
        new GameObject("Assets").AddComponent<AssetManager>();
        Scenes.Audio();
        new GameObject("Pool").AddComponent<PoolManager>();
        EffectManager effects = new GameObject("Effects").AddComponent<EffectManager>();
        Animal animal = MakeAnimal();
        effects.OnExplosion(Vector3.zero, "Effect/explosion");
        Assert.Equal((int)Animal.AnimalState.Alert, animal.StateMachine.CurrentId);
    }

    [Fact]
    public void AHitThatLeavesHealthIsNoKill()
    {
        new GameObject("View").AddComponent<ViewManager>();
        Animal animal = MakeAnimal();
        // AllShotInfo built before the hit reports no kill; one built after NotifyHit reports a
        // kill.
        Assert.False(new LevelManager.AllShotInfo(animal).isKill);
        animal.NotifyHit();
        Assert.True(new LevelManager.AllShotInfo(animal).isKill);
    }
}
