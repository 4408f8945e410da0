/*
 * Plays clips through the AudioManager that Scenes.Audio builds, with each clip backed by a small
 * pack file that Pack writes and registers in AssetManager's AssetBundles catalogue, so no server
 * is needed. EngineHost.Run advances game time so fades, stops and pitch changes happen on
 * schedule. Source finds a sound by the name of the clip it currently holds, which is how the
 * tests check whether a source was reused without state from its previous clip.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start's AudioManager (Scenes.Audio) playing clips from packs (one pack file per clip, written here and
/// entered in AssetManager's catalogue), its events run by the player loop.
/// </summary>
[Collection("PlayerPrefs")]
public class AudioTests
{
    /// <summary>
    /// Field initializers run before the constructor body, so the folder exists when the
    /// environment variables are set.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory("audio-tests-").FullName;
    readonly AudioManager audio;

    public AudioTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PREFS_PATH", Path.Combine(folder, "prefs"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(folder, "data"));
        EngineHost.Reset();
        // AssetManager must exist before Pack, which adds to AssetManager.Instance's catalogue.
        new GameObject("Managers").AddComponent<AssetManager>();
        audio = Scenes.Audio();
        // bgm lasts 5 seconds and shot lasts 1, the lengths the timing asserts below depend on.
        Pack("bgm", 5);
        Pack("shot", 1);
    }

    AssetBase Pack(string name, int length)
    {
        BundleAsset pack = new BundleAsset { Name = name, AssetsType = AssetsType.AssetBundles, LocalPath = Path.Combine(folder, name) };
        // For bgm this writes { "bgm": { "$type": "AudioClip", "length": 5 } }: the clip's name as
        // key, its type, and its length.
        File.WriteAllText(pack.LocalPath, "{ \"" + name + "\": { \"$type\": \"AudioClip\", \"length\": " + length + " } }");
        AssetManager.Instance.GetAssetByName(AssetsType.AssetBundles).Add(name, pack);
        return pack;
    }

    /// <summary>
    /// First throws when no source holds the clip, so a missing sound fails the test here.
    /// </summary>
    static AudioSource Source(string clip) => UnityEngine.Object.FindObjectsOfType<AudioSource>().First(s => s.clip != null && s.clip.name == clip);

    [Fact]
    public void MusicFadesInThenOutOverItsLastSeconds()
    {
        // The asserts fit a 1 s fade-in and a 2 s fade-out: at 0.5 s the volume is about half, at
        // 2.5 s it is full, and at 4 s the 5 s clip has 1 s of its 2 s fade-out left, so it is
        // about half again. By 5.2 s the clip has ended.
        audio.PlayMusic("bgm", false, 1f, 2f);
        EngineHost.Run(0.5f);
        Assert.InRange(Source("bgm").volume, 0.4f, 0.6f);
        EngineHost.Run(2f);
        Assert.InRange(Source("bgm").volume, 0.9f, 1f);
        EngineHost.Run(1.5f);
        Assert.True(Source("bgm").isPlaying);
        Assert.InRange(Source("bgm").volume, 0.4f, 0.6f);
        EngineHost.Run(1.2f);
        Assert.False(Source("bgm").isPlaying);
    }

    [Fact]
    public void ResumePlaysOnlyTheLoopsPlayingAtTheLastPause()
    {
        audio.PlayMusic("bgm", true);
        EngineHost.Run(1f);
        audio.Pause();
        audio.Resume();
        Assert.True(Source("bgm").isPlaying);
        // After Stop, the next Pause records no playing loop, so the following Resume must leave
        // bgm silent.
        audio.Stop("bgm");
        audio.Pause();
        audio.Resume();
        Assert.False(Source("bgm").isPlaying);
    }

    [Fact]
    public void ReusedSourceTakesNoLoopOrPitchFromItsLastClip()
    {
        audio.PlayMusic("bgm", true);
        audio.Stop("bgm");
        audio.PlaySoundAdjustPitch("shot", 1f, 2f, 0.5f);
        // Two seconds is past the 1 s shot, so it still playing would mean the loop flag survived
        // from bgm.
        EngineHost.Run(2f);
        Assert.False(Source("shot").isPlaying);
        audio.PlaySound("bgm");
        Assert.Equal(1f, Source("bgm").pitch);
    }

    [Fact]
    public void ReusedSourceIsLeftByTheEventsOfItsLastClip()
    {
        // Starts the shot with timed changes pending. By 1.5 s the shot has ended, so bgm takes a
        // free source, and after another frame its volume must still be 1, untouched by the shot's
        // leftover events.
        audio.PlaySound("shot", false, 3f, 0f, 0f);
        EngineHost.Run(1.5f);
        audio.PlaySound("bgm");
        EngineHost.Step();
        Assert.Equal(1f, Source("bgm").volume);
        audio.StopAll();
        // The same check for pitch: the shot's pitch change must not reach the bgm played after
        // it.
        audio.PlaySoundAdjustPitch("shot", 0.5f, 1f, 4f);
        EngineHost.Run(2.5f);
        audio.PlaySound("bgm");
        EngineHost.Step();
        Assert.Equal(1f, Source("bgm").pitch);
    }

    [Fact]
    public void PackClipUsedAgainIsUnloadedLast()
    {
        // Twelve clips are loaded in all. Loading clip0 again after clip5 makes it more recent
        // than clip1 to clip5, so it stays loaded when older clips are unloaded.
        AssetBase first = Pack("clip0", 1);
        audio.GetClips("clip0");
        for (int i = 1; i <= 11; i++)
        {
            Pack("clip" + i, 1);
            audio.GetClips("clip" + i);
            if (i == 5) audio.GetClips("clip0");
        }
        Assert.True(first.IsLoaded);
    }
}
