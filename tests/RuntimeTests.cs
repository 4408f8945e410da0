/*
 * Builds nodes, animals, effects and weapons the way a loaded level would, then runs engine frames
 * and checks state machine ids, paths and ammo counts. Each test gets a fresh prefs path, a reset
 * engine, a cleared DataManager and empty ListedUnity registries of Animal and Node. Those
 * registries are static and would otherwise hold objects from earlier tests. Nodes are made
 * inactive and wired through reflection before they are activated. Animals and weapons run on the
 * first Desert level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's state machines and node search, built the way the level builds them; the hunt's effects.
/// </summary>
[Collection("PlayerPrefs")]
public class RuntimeTests
{
    public RuntimeTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PREFS_PATH", Path.Combine(Path.GetTempPath(), "runtime-tests-" + Guid.NewGuid().ToString("N")));
        EngineHost.Reset();
        GameManger.currentActivity = AndroidJavaObject.Activity;
        Singleton<DataManager>.ClearInstance();
        ListedUnity<Animal>.Clear();
        ListedUnity<Node>.Clear();
    }

    static void Set(object o, string field, object value)
    {
        // Finds the field by name, public or not. An unknown name makes GetField return null, so
        // SetValue throws a NullReferenceException.
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
    }

    /// <summary>
    /// An inactive object whose serialized fields are set before it wakes, as a scene would.
    /// </summary>
    static Node MakeNode(string name, float x, float z, Node.LevelState levelState, params Node[] connections)
    {
        var go = new GameObject(name);
        // The node stays inactive until a test activates it, so it wakes only after its level
        // state and connections are set.
        go.active = false;
        go.transform.position = new Vector3(x, 0f, z);
        Node node = go.AddComponent<Node>();
        node.levelState = levelState;
        Set(node, "connection", connections);
        return node;
    }

    [Fact]
    public void NavPathTakesTheCheapestRouteToTheWantedState()
    {
        Node start = MakeNode("start", 0, 0, Node.LevelState.NearState);
        Node shortWay = MakeNode("short", 10, 0, Node.LevelState.MiddleState);
        Node longWay = MakeNode("long", 0, 30, Node.LevelState.MiddleState);
        Node exit = MakeNode("exit", 20, 0, Node.LevelState.InOutState);
        Node island = MakeNode("island", 50, 50, Node.LevelState.FarState);
        // The nodes refer to one another, so their connections can only be set once all of them
        // exist.
        Set(start, "connection", new[] { shortWay, longWay });
        Set(shortWay, "connection", new[] { start, exit });
        Set(longWay, "connection", new[] { start, exit });
        Set(exit, "connection", new[] { shortWay, longWay });
        foreach (Node n in new[] { start, shortWay, longWay, exit, island }) n.gameObject.active = true;

        // The route through short costs 10 + 10 = 20. The route through long costs 30 + √(20² +
        // 30²) ≈ 30 + 36.1 = 66.1. So the cheaper path goes start, short, exit.
        Assert.Equal(new[] { start, shortWay, exit }, NavPath.GetPath(start, (int)Node.LevelState.InOutState));
        // Only the island is in FarState, and no connection reaches it, so there is no path.
        Assert.Null(NavPath.GetPath(start, (int)Node.LevelState.FarState));
    }

    /// <summary>
    /// The game scripts holding the first Desert level, as the level menu leaves them.
    /// </summary>
    static void MakeLevel()
    {
        GameManger gm = new GameObject("GameScripts").AddComponent<GameManger>();
        gm.LevelManager.LevelData = DataManager.GetLevelDataList("Desert", LevelData.MissionMode.LevelMode)[0];
    }

    static Animal MakeAnimal()
    {
        MakeLevel();
        var go = new GameObject("deer");
        go.AddComponent<SphereCollider>();
        Animation animation = go.AddComponent<Animation>();
        foreach (string clip in new[] { "Idle1", "Vigilance", "Walk", "Run", "Stun" })
            animation.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
        Animal animal = go.AddComponent<Animal>();
        animal.SetAnimalData(DataManager.GetAnimData(GameManger.Instance.LevelManager.LevelData.target));
        return animal;
    }

    [Fact]
    public void AnAlarmedAnimalTurnsAlertAndAStunStopsIt()
    {
        Animal animal = MakeAnimal();
        // Before any SetState the machine's current id is -1.
        Assert.Equal(-1, animal.StateMachine.mCurrentId);
        animal.StateMachine.SetState((int)Animal.AnimalState.Idle);
        // From Idle, Notify(0) moves the machine to Alert, with a Vigilance state object.
        // Notify(2) then moves it to Stun.
        animal.StateMachine.Notify(0);
        Assert.Equal((int)Animal.AnimalState.Alert, animal.StateMachine.CurrentId);
        Assert.IsType<Vigilance>(animal.CurrentState);
        animal.StateMachine.Notify(2);
        Assert.Equal((int)Animal.AnimalState.Stun, animal.StateMachine.CurrentId);
    }

    /// <summary>A stun entered with arguments wears off as one entered without.</summary>
    [Fact]
    public void AStunEnteredWithArgumentsWearsOffIntoAlert()
    {
        new GameObject("UI").AddComponent<UIRoot>();
        new GameObject("View").AddComponent<ViewManager>();
        Animal animal = MakeAnimal();
        animal.StateMachine.SetState((int)Animal.AnimalState.Idle);
        // The extra argument 1 is passed on entering Stun.
        animal.StateMachine.SetState((int)Animal.AnimalState.Stun, 1);
        // Steps at most 90 frames, stopping as soon as the animal leaves Stun.
        for (int i = 0; i < 90 && animal.StateMachine.CurrentId == (int)Animal.AnimalState.Stun; i++) EngineHost.Step();
        Assert.Equal((int)Animal.AnimalState.Alert, animal.StateMachine.CurrentId);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>A close neighbour on either side pushes a walker away from it.</summary>
    [Fact]
    public void AWalkerIsPushedAwayFromACloseNeighbourOnEitherSide()
    {
        Animal walker = MakeAnimal();
        // The neighbour is a copy of the walker, placed 1 unit to either side. The push has to
        // point away from it: +x when it is at -1, -x when it is at +1.
        Animal neighbour = UnityEngine.Object.Instantiate(walker);
        var adjustor = new ObjectAdjustor(5f, new List<Animal> { walker, neighbour });
        neighbour.Position = new Vector3(-1f, 0f, 0f);
        Assert.True(adjustor.CalculateDirection(walker).x > 0.1f);
        neighbour.Position = new Vector3(1f, 0f, 0f);
        Assert.True(adjustor.CalculateDirection(walker).x < -0.1f);
    }

    /// <summary>An animal on a detour (a round obstacle on layer 10 gives no corner) that passes its node
    /// aims at the next node, not back at the one passed.</summary>
    [Fact]
    public void ADetourPastANodeAimsAtTheNextNode()
    {
        Animal animal = MakeAnimal();
        // Nodes at x = 0, 10 and 20 form a line. The rocks at 5 and 16 lie on the way to each of
        // the later nodes.
        Node[] line = { MakeNode("a", 0, 0, Node.LevelState.NearState), MakeNode("b", 10, 0, Node.LevelState.MiddleState), MakeNode("c", 20, 0, Node.LevelState.InOutState) };
        foreach (Node n in line) n.gameObject.active = true;
        foreach (float x in new[] { 5f, 16f })
        {
            var rock = new GameObject("rock") { layer = 10 };
            rock.transform.position = new Vector3(x, 0f, 0f);
            rock.AddComponent<SphereCollider>();
        }
        var navigation = new NodeNavigation(animal, line, line[2], VectorXZ.zero);
        Assert.Equal(new Vector3(10f, 0f, 0f), navigation.ArrivalPosition);
        // Moving to x = 12 puts the animal past b, so recalculating moves the target on to c.
        animal.Position = new Vector3(12f, 0f, 0f);
        navigation.CalculateDirection(animal);
        Assert.Equal(new Vector3(20f, 0f, 0f), navigation.ArrivalPosition);
    }

    [Fact]
    public void AnAlarmedAnimalFleesAtRunningSpeedToAnExitAndLeaves()
    {
        new GameObject("UI").AddComponent<UIRoot>();
        new GameObject("View").AddComponent<ViewManager>();
        Node start = MakeNode("start", 0, 0, Node.LevelState.NearState);
        Node exit = MakeNode("exit", 20, 0, Node.LevelState.InOutState, start);
        Set(start, "connection", new[] { exit });
        start.gameObject.active = exit.gameObject.active = true;
        // Two nodes joined both ways. InitNode runs once both are active.
        NodeManager.Instance.InitNode();
        Animal animal = MakeAnimal();
        animal.SetPlace(start);
        Animal exited = null;
        Action<Animal> onExited = a => exited = a;
        // The event is static, so the handler is removed in finally. Otherwise it would keep
        // running into later tests.
        Messager.onAnimalExited += onExited;
        try
        {
            EngineHost.Step();
            animal.Notify(0);
            Assert.Equal((int)Animal.AnimalState.Alert, animal.StateMachine.CurrentId);
            // Waits up to 300 frames for the alarmed animal to start fleeing.
            for (int i = 0; i < 300 && !animal.IsFleeing; i++) EngineHost.Step();
            Assert.True(animal.IsFleeing);
            Assert.Same(exit, animal.TargetNode);
            // The flight speed must be within 10% of the animal's running speed.
            Assert.InRange(animal.MaxSpeed, 0.9f * animal.AnimalData.maxSpeedRun, 1.1f * animal.AnimalData.maxSpeedRun);
            EngineHost.Run(10f);
            Assert.Same(animal, exited);
            // Reaching the exit raises onAnimalExited with the animal and leaves it inactive.
            Assert.False(animal.gameObject.active);
        }
        finally { Messager.onAnimalExited -= onExited; }
    }

    /// <summary>The blood splash of a lost attack, shown again from its pool, replays its stages on their
    /// times; a particle effect runs on; a tip trigger without a collider gets one.</summary>
    [Fact]
    public void EffectsReplayAndRunOnAndATipTriggerGetsItsCollider()
    {
        var splash = new GameObject("BloodEffect") { active = false };
        BloodEffect blood = splash.AddComponent<BloodEffect>();
        var tweens = new List<UITweener>();
        // Each stage field gets its own disabled TweenAlpha through reflection, in field order, so
        // the list lines up with the assert below.
        foreach (string field in new[] { "FirstTweener1", "FirstTweener2", "SecondTweener1", "SecondTweener2", "SecondTweener3", "ThirdTweener1", "ThirdTweener2", "UIWidgerTweener" })
        {
            UITweener tween = new GameObject(field).AddComponent<TweenAlpha>();
            tween.enabled = false;
            Set(blood, field, tween);
            tweens.Add(tween);
        }
        blood.SetTime(0f, 0.5f, 1f, 1.5f);
        // Shown twice, as a pooled effect would be, to check that the second showing replays its
        // stages from the start.
        for (int shown = 0; shown < 2; shown++)
        {
            splash.active = true;
            EngineHost.Run(0.2f);
            // At 0.2 s only the two first-stage tweens are enabled. The 3 s run then goes past
            // every stage time before the splash is hidden again.
            Assert.Equal(new[] { true, true, false, false, false, false, false, false }, tweens.ConvertAll(t => t.enabled));
            EngineHost.Run(3f);
            splash.active = false;
        }

        ParticleSystem smoke = new GameObject("smoke").AddComponent<ParticleSystem>();
        // With ParticaleAnimator attached, the particle system's time has reached about 1 s after
        // one second of frames.
        smoke.gameObject.AddComponent<ParticaleAnimator>();
        EngineHost.Run(1f);
        Assert.InRange(smoke.time, 0.9f, 1.1f);

        // After one frame, a tip object with no collider of its own has a trigger collider.
        var tip = new GameObject("node_5Tip");
        tip.AddComponent<TrigerTips>();
        EngineHost.Step();
        Assert.True(tip.GetComponent<Collider>().isTrigger);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// A weapon built from its row, held by a player whose Awake (it loads the weapon asset) has not run.
    /// </summary>
    static Weapon MakeWeapon(string name)
    {
        MakeLevel();
        Scenes.Audio();
        // The reticle is given four objects, and a camera carries PlayerCamera, before the weapon
        // is built.
        new GameObject("SightReticle").AddComponent<SightReticle>().ReticleFour = new[] { new GameObject(), new GameObject(), new GameObject(), new GameObject() };
        new GameObject("Camera").AddComponent<Camera>().gameObject.AddComponent<PlayerCamera>();
        var holder = new GameObject("Player");
        holder.active = false;
        var go = new GameObject(name);
        Animation animation = go.AddComponent<Animation>();
        foreach (string clip in new[] { "Takeout", "Idle", "Shoot", "PullBolt", "BeloadedStart", "Beloaded", "BeloadedEnd", "DartleStart", "DartleEnd" })
            animation.AddClip(new AnimationClip { length = 0.5f }, clip);
        Weapon weapon = go.AddComponent<Weapon>();
        // The holder was made inactive, so the Player added to it does not wake.
        weapon.Player = holder.AddComponent<Player>();
        weapon.InitWeapon(DataManager.GetWeaponTableData(name).CurrentData);
        return weapon;
    }

    /// <summary>
    /// Raises the event each frame until the weapon leaves its state, then runs frames until it is idle
    /// again; lists each state and round count met on the way.
    /// </summary>
    static string Cycle(Weapon weapon, Weapon.EventState evt)
    {
        int from = weapon.State;
        // Raises the event again every frame, for at most 100 frames, until the state changes.
        for (int i = 0; i < 100 && weapon.State == from; i++) { weapon.SetCurrentState(evt); EngineHost.Step(); }
        var seen = new List<string>();
        // Records each new "state rounds" entry for at most 300 frames until the weapon is IDLE
        // again. The empty-list check makes sure at least one frame is recorded. The final state
        // is then appended.
        for (int i = 0; i < 300 && (seen.Count == 0 || weapon.State != (int)WeaponState.IDLE); i++)
        {
            string now = (WeaponState)weapon.State + " " + weapon.BulletCount;
            if (seen.Count == 0 || seen[seen.Count - 1] != now) seen.Add(now);
            EngineHost.Step();
        }
        seen.Add((WeaponState)weapon.State + " " + weapon.BulletCount);
        return string.Join(", ", seen);
    }

    [Theory]
    [InlineData("rifle_bolt", "ONE_SHOT 4, RECHAMBER 4, IDLE 4", "LOAD 3, LOAD 4, LOAD 5, IDLE 5")]
    [InlineData("rifle_auto", "TIME_SHOT 19, IDLE 19", "LOAD 18, IDLE 20")]
    public void AWeaponFiresAndReloadsByItsMagazine(string name, string shot, string reload)
    {
        Weapon weapon = MakeWeapon(name);
        // Taking the weapon out shows IN and then IDLE, both at a full magazine.
        Assert.Equal("IN " + weapon.MagazineCapacity + ", IDLE " + weapon.MagazineCapacity, Cycle(weapon, Weapon.EventState.WeaponIn));
        Assert.Equal(shot, Cycle(weapon, Weapon.EventState.Shoot));
        // The second shot is not checked; it only empties a round so the reload has something to
        // fill.
        Cycle(weapon, Weapon.EventState.Shoot);
        Assert.Equal(reload, Cycle(weapon, Weapon.EventState.Load));
    }
}
