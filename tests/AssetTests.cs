/*
 * Drives the pack download path end to end: each test gets fresh temporary prefs and data folders
 * through environment variables, starts the stub asset server (or a one-shot TCP listener) and
 * publishes its address in ASSET_URL_HEAD. The test then builds the menu's root objects and steps
 * the engine until the download dialog or an error dialog shows up. The asserts look at what ends
 * up on disk under packRoot, at the shown weapon model and at the saved choices. Dispose kills any
 * running server, and ServerDownAsksAgainAndYesRetries calls it mid-test to take the server away.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// Packs from the asset server (stubs/AssetServer/serve.sh, started here on a free port)
/// through AssetManager, DownLoadManager, FileDownLoad and FileDecompress, in a fresh pack folder.
/// </summary>
[Collection("PlayerPrefs")]
public class AssetTests : IDisposable
{
    /// <summary>
    /// The running serve.sh process, or null when none is running; Serve sets it and Dispose clears
    /// it.
    /// </summary>
    Process server;
    /// <summary>
    /// The pack folder under the temporary persistent data path; the tests expect packs in version
    /// folders under it, such as "0001/Weapon".
    /// </summary>
    readonly string packRoot;

    public AssetTests()
    {
        // A new temporary folder per test instance, so neither prefs nor packs carry over from an
        // earlier test.
        string tmp = Directory.CreateTempSubdirectory("asset-tests-").FullName;
        Environment.SetEnvironmentVariable("UNITY_PREFS_PATH", Path.Combine(tmp, "prefs"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(tmp, "data"));
        // Built from the same "data" folder given in UNITY_PERSISTENT_DATA_PATH, so the file
        // asserts look where the downloads land.
        packRoot = Path.Combine(tmp, "data", AssetManager.RootFolder);
        EngineHost.Reset();
        GameManger.currentActivity = AndroidJavaObject.Activity;
        // Drops any DataManager left by an earlier test in the shared collection.
        Singleton<DataManager>.ClearInstance();
    }

    public void Dispose()
    {
        // WaitForExit lets the process end before the next Serve, which may reuse its port.
        // Setting the field to null makes a second call a no-op, which happens when a test has
        // already called Dispose itself; tests that never serve skip it entirely.
        if (server != null) { server.Kill(); server.WaitForExit(); server = null; }
    }

    /// <summary>
    /// Walks up from the test binary folder until one holds stubs/AssetServer. If no parent has it,
    /// GetDirectoryName eventually returns null and Path.Combine throws.
    /// </summary>
    static string AssetServer()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "AssetServer"))) dir = Path.GetDirectoryName(dir);
        return Path.Combine(dir, "stubs", "AssetServer");
    }

    string Serve(string port = "0")
    {
        // Runs serve.sh through sh with the port as its argument; stdout is redirected so the port
        // the server announces can be read back.
        server = Process.Start(new ProcessStartInfo("sh", new[] { Path.Combine(AssetServer(), "serve.sh"), port }) { RedirectStandardOutput = true });
        // Blocks until the server prints its first line and takes the digits after "port". With
        // the default "0" this is how the caller learns the real port; passing a known port back
        // reopens the same address.
        port = Regex.Match(server.StandardOutput.ReadLine(), @"port (\d+)").Groups[1].Value;
        // The trailing slash matters: callers append paths such as
        // RootFolder/VersionFolder/Weapon/... directly.
        Environment.SetEnvironmentVariable("ASSET_URL_HEAD", "http://127.0.0.1:" + port + "/");
        return port;
    }

    /// <summary>The menu scene's root objects, as the start builds them.</summary>
    static void Menu()
    {
        // All managers share one GameObject named "Managers", added in the order the start uses.
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<GameManger>();
        Scenes.Audio();
        managers.AddComponent<DownLoadManager>();
        managers.AddComponent<AssetManager>();
        UnityEngine.Object.Instantiate(Resources.Load("MenuUIRoot"));
    }

    /// <summary>
    /// At most 600 steps with a 5 ms sleep each, about three seconds of wall time, which gives the
    /// server process and file I/O real time between frames. The last check is returned, so a
    /// timeout reaches Assert.True as false.
    /// </summary>
    static bool RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
        {
            EngineHost.Step();
            System.Threading.Thread.Sleep(5);
        }
        return done();
    }

    /// <summary>
    /// Returns null when no live object has the component.
    /// </summary>
    static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType(typeof(T)) as T;

    static void ShowsFetchedWeapon()
    {
        UINecessaryDataDownload dialog = Find<UINecessaryDataDownload>();
        // The dialog's button turning to "OK" is the sign that the fetch has finished.
        Assert.True(RunUntil(() => dialog.ButtonLabel.text == "OK"));
        // One more frame before the progress bar and the model are checked.
        EngineHost.Step();
        Assert.Equal(1f, dialog.SpritefgPreogress.fillAmount);
        Assert.NotNull(GameObject.Find("rifle_auto(Clone)").transform.FindChild("muzzleParent"));
    }

    [Fact]
    public void MissingWeaponPackIsFetchedUnpackedCheckedAndShown()
    {
        Serve();
        // The fresh pack folder lacks rifle_auto, so choosing it makes the menu start fetch it.
        PlayerPrefs.SetString("UseWeapon", "rifle_auto");
        Menu();
        Assert.True(RunUntil(() => Find<UINecessaryDataDownload>() != null));
        ShowsFetchedWeapon();
        Assert.True(File.Exists(Path.Combine(packRoot, "0001", "Weapon", "rifle_auto.unity3d")));
        // Only the unpacked file may stay; the _zip download must be gone after decompression.
        Assert.False(File.Exists(Path.Combine(packRoot, "0001", "Weapon", "rifle_auto.unity3d_zip")));
        Assert.NotNull(Singleton<WeaponFactroy>.Instance.LoadAsset("rifle_auto").transform.FindChild("muzzleParent"));
    }

    /// <summary>A server that ends the body by closing, with no Content-Length, as HTTP/1.0 allows.</summary>
    [Fact]
    public void PackServedWithoutContentLengthIsFetchedWhole()
    {
        // The body is the same zip file that serve.sh serves from its packs/V001 folder.
        byte[] body = File.ReadAllBytes(Path.Combine(AssetServer(), "packs", "V001", "Weapon", "rifle_auto.unity3d_zip"));
        // Port 0 lets the OS pick a free port, which is read back below from LocalEndpoint.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Serves exactly one connection. It skips the request headers up to the blank line and
        // writes a bare status line followed by the zip, with no headers at all. Disposing the
        // client closes the socket, and that close is the only end-of-body signal the downloader
        // gets.
        Task.Run(() =>
        {
            using TcpClient client = listener.AcceptTcpClient();
            NetworkStream stream = client.GetStream();
            StreamReader request = new StreamReader(stream);
            // ReadLine gives an empty string at the blank line and null if the stream closes, so
            // either one ends the loop.
            while (!string.IsNullOrEmpty(request.ReadLine())) { }
            stream.Write(Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\n\r\n").Concat(body).ToArray());
        });
        Environment.SetEnvironmentVariable("ASSET_URL_HEAD", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
        PlayerPrefs.SetString("UseWeapon", "rifle_auto");
        Menu();
        Assert.True(RunUntil(() => Find<UINecessaryDataDownload>() != null));
        ShowsFetchedWeapon();
        listener.Stop();
    }

    [Fact]
    public void ReusedDownloaderFetchesItsSecondPackWhole()
    {
        // Built by hand as RootFolder/VersionFolder under the served port, so FileDownLoad is
        // exercised without AssetManager.
        string head = "http://127.0.0.1:" + Serve() + "/" + AssetManager.RootFolder + "/" + AssetManager.VersionFolder + "/";
        // One FileDownLoad serves both packs. The second file is compared byte for byte as well,
        // so anything the first download leaves behind would show up as a mismatch.
        FileDownLoad download = new FileDownLoad();
        foreach (string pack in new[] { "Weapon/rifle_auto.unity3d_zip", "Scene/advanced_scene.unity3d_zip" })
        {
            download.DownLoadFile(head + pack, Path.Combine(packRoot, pack));
            // IsDownLoading turning false marks the end of each download before its bytes are
            // compared.
            Assert.True(RunUntil(() => !download.IsDownLoading));
            Assert.Equal(File.ReadAllBytes(Path.Combine(AssetServer(), "packs", "V001", pack)), File.ReadAllBytes(Path.Combine(packRoot, pack)));
        }
    }

    [Fact]
    public void ServerDownAsksAgainAndYesRetries()
    {
        string port = Serve();
        // Killing the server right after learning its port leaves ASSET_URL_HEAD pointing at an
        // address where nothing listens.
        Dispose();
        PlayerPrefs.SetString("UseWeapon", "rifle_auto");
        Menu();
        Assert.True(RunUntil(() => Find<UiDialog>() != null));
        // The failed fetch must not leave a weapon model behind.
        Assert.Null(GameObject.Find("rifle_auto(Clone)"));
        // Restarting on the same port keeps the ASSET_URL_HEAD already set valid for the retry.
        Serve(port);
        Find<UiDialog>().ClickYes();
        ShowsFetchedWeapon();
    }

    [Fact]
    public void WrongMd5FailsAndNoFallsBackToTheDefaultWeapon()
    {
        Serve();
        PlayerPrefs.SetString("UseWeapon", "rifle_auto");
        Menu();
        // Set after Menu but before any step runs, so the catalogue entry carries a digest the
        // downloaded pack cannot match.
        SingletonDontDestoryUnity<AssetManager>.Instance.GetAsset("rifle_auto").Md5 = "0";
        Assert.True(RunUntil(() => Find<UiDialog>() != null));
        // A pack that fails the check is not kept as a .unity3d file.
        Assert.False(File.Exists(Path.Combine(packRoot, "0001", "Weapon", "rifle_auto.unity3d")));
        // Answering No closes the download dialog and resets both the weapon and the vision; the
        // rifle_bolt model is shown instead.
        Find<UiDialog>().ClickNo();
        EngineHost.Step();
        Assert.Null(Find<UINecessaryDataDownload>());
        Assert.Equal(PlayerDataManager.DefaultWeapon, PlayerDataManager.GetCurrentUseWeapon());
        Assert.Equal(PlayerDataManager.DefaultVision, PlayerDataManager.GetCurrentUseVision());
        Assert.NotNull(GameObject.Find("rifle_bolt(Clone)"));
    }

    [Fact]
    public void MissionWaitsForItsRegionPacksThenStarts()
    {
        Serve();
        // Choosing the Advanced region before the menu is built means starting a mission needs
        // that region's packs, such as Scene/advanced_scene.
        PlayerDataManager.SetCurrentRegionState("Advanced");
        Menu();
        // Not asserted; the state is set directly next anyway.
        RunUntil(() => MenuUIManager.Instance.CurrentUIState == MenuUIManager.UIState.MainMenuState);
        MenuUIManager.Instance.SetState(MenuUIManager.UIState.ShowMissionState);
        EngineHost.Step();
        Find<UIShowMissionInfo>().ClickPlayButton();
        // Right after Play the level data is still unset, because the start waits for the region's
        // packs first.
        Assert.Null(GameManger.Instance.LevelManager.LevelData);
        Assert.True(RunUntil(() => GameManger.Instance.LevelManager.LevelData != null));
        Assert.Equal("Advanced", GameManger.Instance.LevelManager.LevelData.RegionName);
        Assert.True(File.Exists(Path.Combine(packRoot, "0001", "Scene", "advanced_scene.unity3d")));
    }

    [Fact]
    public void FilesTheCatalogueDoesNotKnowAreDeletedAtStart()
    {
        string kept = Path.Combine(packRoot, "0001", "Weapon", "rifle_auto.unity3d");
        // The strays are an unknown name in the current version folder and a known name in another
        // version folder ("0000"). The content written is never read by the asserts.
        string[] stray = { Path.Combine(packRoot, "0001", "Weapon", "old_gun.unity3d"), Path.Combine(packRoot, "0000", "Weapon", "rifle_auto.unity3d") };
        foreach (string f in stray.Append(kept))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(f));
            File.WriteAllText(f, "{}");
        }
        // No engine step follows, so the deletion is expected while the component is being added.
        new GameObject("Managers").AddComponent<AssetManager>();
        Assert.True(File.Exists(kept));
        // The predicate overload: no stray path may still exist.
        Assert.DoesNotContain(stray, File.Exists);
    }
}
