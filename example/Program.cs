// The host's part: in Unity the engine loads the first scene and runs the loop. Here the start registers the scene
// table, loads the first scene and runs the player loop at EngineHost's fixed step, fed by typed commands:
//   click <Component>.<Method> [n]  press the n-th (default: first) button wired to that handler
//   key <KeyCode>                   press a key                                  wait <seconds>  run the game that long
//   drag <dx> <dy>                  drag on the screen (aim)                     watched         a rewarded video was watched
//   screen                          print the screen stand-in
//   quit
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using AdUnionPlugin;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // The packs' URL head points at the asset server stand-in on this machine, never at the host the game names.
        if (Environment.GetEnvironmentVariable("ASSET_URL_HEAD") == null) Environment.SetEnvironmentVariable("ASSET_URL_HEAD", "http://127.0.0.1:8000/");
        Scenes.Launch();
        Wait(1f);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 0) continue;
            switch (word[0])
            {
                case "click":
                    // A tap is delivered inside a frame, as NGUI does: a level load it asks for waits for the frame's end.
                    bool delivered = false;
                    EngineHost.Step(() => delivered = UICamera.Click(word[1], word.Length > 2 ? int.Parse(word[2]) : 1));
                    if (!delivered) Console.WriteLine("no button for " + word[1]);
                    break;
                case "key":
                    EngineHost.KeyDown(Enum.Parse<KeyCode>(word[1], true));
                    EngineHost.Step();
                    break;
                case "drag":
                    EngineHost.MouseMove(Screen.width / 2, Screen.height / 2);
                    EngineHost.Drag(Number(word[1]), Number(word[2]));
                    break;
                case "wait":
                    Wait(Number(word[1]));
                    break;
                case "screen":
                    Console.Write(UIRoot.ScreenText());
                    break;
                case "watched":
                    if (!AdVedioCallBack.Instance.Watched()) Console.WriteLine("no video is playing");
                    EngineHost.Step();
                    break;
                case "quit":
                    return 0;
                default:
                    Console.WriteLine("commands: click <Component>.<Method> [n], key <KeyCode>, drag <dx> <dy>, wait <seconds>, screen, watched, quit");
                    break;
            }
        }
        return 0;
    }

    /// <summary>Runs the game that long in real time, as a player does: downloads go on meanwhile.</summary>
    static void Wait(float seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        for (int n = 1; n <= Math.Max(1, (int)Math.Round(seconds / EngineHost.FrameTime)); n++)
        {
            EngineHost.Step();
            Thread.Sleep(Math.Max(0, (int)(n * EngineHost.FrameTime * 1000 - clock.ElapsedMilliseconds)));
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
}
