// The player: runs the program for a person at a terminal - registers the scenes, loads the first,
// runs the frame loop in real time and executes the commands typed on standard input (PlayerConsole).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    const double FrameSeconds = 0.02;
    static readonly Stopwatch s_clock = Stopwatch.StartNew();
    static double s_lastFrame;

    public static int Main(string[] args)
    {
        EngineHost.HttpProxy = null;
        var version = Environment.GetEnvironmentVariable("APP_VERSION");
        if (!string.IsNullOrEmpty(version)) EngineHost.ApplicationVersion = version;
        Scenes.Register();
        EngineHost.LoadScene(Scenes.FirstScene);

        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true, Name = "stdin" };
        reader.Start();

        var console = new PlayerConsole(RunFor);
        s_lastFrame = s_clock.Elapsed.TotalSeconds;
        // One command at most between two frames; "wait N" keeps frames going for N seconds before
        // the next command is taken. End of input quits once the commands before it are done.
        while (!EngineHost.QuitRequested)
        {
            if (lines.TryTake(out var command))
            {
                var output = console.Execute(command);
                if (!string.IsNullOrEmpty(output)) Console.WriteLine(output);
            }
            else if (lines.IsCompleted)
            {
                EngineHost.Quit();
                break;
            }
            if (!EngineHost.QuitRequested) NextFrame();
        }
        // Unity tears the scene down on quit: OnDisable and OnDestroy.
        EngineHost.Reset();
        return 0;
    }

    // One frame about every 20 ms, stepped with the real time elapsed since the last one.
    static void NextFrame()
    {
        double now = s_clock.Elapsed.TotalSeconds;
        double due = s_lastFrame + FrameSeconds;
        if (now < due)
        {
            Thread.Sleep(TimeSpan.FromSeconds(due - now));
            now = s_clock.Elapsed.TotalSeconds;
        }
        float delta = (float)(now - s_lastFrame);
        s_lastFrame = now;
        EngineHost.Step(delta);
    }

    static void RunFor(float seconds)
    {
        double end = s_clock.Elapsed.TotalSeconds + seconds;
        while (!EngineHost.QuitRequested && s_clock.Elapsed.TotalSeconds < end) NextFrame();
    }
}
