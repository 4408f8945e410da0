// The scene table: in Unity each scene file holds its root objects; here each scene is the few lines that make them.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    /// <summary>The first scene (build index 0): the persistent managers and the menu.</summary>
    public const string First = "Start";

    public static void Register()
    {
        EngineHost.RegisterScene(First, () =>
        {
            GameObject managers = new GameObject("GameManger");
            managers.active = false;
            GameManger game = managers.AddComponent<GameManger>();
            game.CameraMotionCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            game.BulletMotionCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            managers.AddComponent<AssetManager>();
            managers.AddComponent<DownLoadManager>();
            managers.active = true;
            Audio();
            Menu();
        });
        EngineHost.RegisterScene("Main", Menu);
        EngineHost.RegisterScene("Empty", () => new GameObject("Empty").AddComponent<EmptyScene>());
        HashSet<string> levels = new HashSet<string>();
        foreach (LevelData level in DataReader.LoadList<LevelData>("Level"))
            if (levels.Add(level.ScenceName)) EngineHost.RegisterScene(level.ScenceName, Level);
    }

    /// <summary>Registers the table and loads the first scene, as the player does at launch.</summary>
    public static void Launch()
    {
        EngineHost.DebugBuild = false;
        Register();
        EngineHost.LoadLevel(First);
    }

    /// <summary>The first scene's AudioManager, its clip list set as the inspector sets it (empty: the clips are art
    /// that is not here) before its Awake reads it.</summary>
    public static AudioManager Audio()
    {
        GameObject audio = new GameObject("AudioManager");
        audio.active = false;
        AudioManager manager = audio.AddComponent<AudioManager>();
        manager.AudioSourceArray = new AudioClip[0];
        audio.active = true;
        return manager;
    }

    static void Menu() => Object.Instantiate(Resources.Load("MenuUIRoot"));

    static void Level()
    {
        GameObject camera = new GameObject("PlayerCamera");
        camera.active = false;
        camera.AddComponent<Camera>();
        // The truck that PlayerCamera drives along the path (a blank model), given before its Awake reads it; its collider
        // and kinematic body pass through the layout's triggers.
        GameObject truck = new GameObject("Truck");
        new GameObject("Model").transform.parent = truck.transform;
        truck.AddComponent<BoxCollider>();
        truck.AddComponent<Rigidbody>().isKinematic = true;
        camera.AddComponent<PlayerCamera>().carTransform = truck.transform;
        camera.active = true;
        SightReticle reticle = new GameObject("SightReticle").AddComponent<SightReticle>();
        reticle.ReticleFour = new GameObject[4];
        reticle.ReticleSprite = new UISprite[4];
        for (int i = 0; i < 4; i++)
        {
            reticle.ReticleFour[i] = new GameObject("Reticle" + i);
            reticle.ReticleFour[i].transform.parent = reticle.transform;
            reticle.ReticleSprite[i] = reticle.ReticleFour[i].AddComponent<UISprite>();
        }
        GameObject showCase = new GameObject("ShowCase");
        new GameObject("Look").transform.parent = showCase.transform;
        showCase.AddComponent<ShowCase>();
        if (SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData.gameMode != LevelData.GameMode.Hunt_Mode)
            new GameObject("SpecialLevelManager").AddComponent<SpecialLevelManager>().SpeedCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        new GameObject("UILoadControl").AddComponent<UILoadControl>();
    }
}
