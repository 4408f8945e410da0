using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 4: the game's state machines and node search, built the way the level builds them.
/// </summary>
[Collection("PlayerPrefs")]
public class RuntimeTests
{
    public RuntimeTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PREFS_PATH", Path.Combine(Path.GetTempPath(), "runtime-tests-" + Guid.NewGuid().ToString("N")));
        EngineHost.Reset();
        GameManger.androidJavaObject_0 = AndroidJavaObject.Activity;
        Singleton<DataManager>.ClearInstance();
        ListedUnity<Animal>.Clear();
        ListedUnity<Node>.Clear();
    }

    static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
    }

    /// <summary>
    /// An inactive object whose serialized fields are set before it wakes, as a scene would.
    /// </summary>
    static Node MakeNode(string name, float x, float z, Node.LevelState levelState, params Node[] connections)
    {
        var go = new GameObject(name);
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
        Set(start, "connection", new[] { shortWay, longWay });
        Set(shortWay, "connection", new[] { start, exit });
        Set(longWay, "connection", new[] { start, exit });
        Set(exit, "connection", new[] { shortWay, longWay });
        foreach (Node n in new[] { start, shortWay, longWay, exit, island }) n.gameObject.active = true;

        Assert.Equal(new[] { start, shortWay, exit }, NavPath.GetPath(start, (int)Node.LevelState.InOutState));
        Assert.Null(NavPath.GetPath(start, (int)Node.LevelState.FarState));
    }

    static Animal MakeAnimal()
    {
        new GameObject("GameManger").AddComponent<GameManger>();
        var go = new GameObject("deer");
        go.AddComponent<SphereCollider>();
        Animation animation = go.AddComponent<Animation>();
        foreach (string clip in new[] { "Idle1", "Vigilance", "Walk", "Stun" })
            animation.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
        return go.AddComponent<Animal>();
    }

    [Fact]
    public void AnAlarmedAnimalTurnsAlertThenFleesAndAStunStopsIt()
    {
        Animal animal = MakeAnimal();
        Assert.Equal(-1, animal.StateMachine_0.mCurrentId);
        animal.StateMachine_0.SetState((int)Animal.AnimalState.Idle);
        animal.StateMachine_0.Notify(0);
        Assert.Equal((int)Animal.AnimalState.Alert, animal.StateMachine_0.Int32_0);
        Assert.IsType<Vigilance>(animal.FSMState_0);
        animal.StateMachine_0.Notify(2);
        Assert.Equal((int)Animal.AnimalState.Stun, animal.StateMachine_0.Int32_0);
    }
}
