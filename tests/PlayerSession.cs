using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the player does, in this process: the server stand-in on free ports with a
/// fresh copy of its data and a short round, the engine pointed at it, the player's scenes, and the
/// player's console with game time kept in step with real time.
/// </summary>
public sealed class PlayerSession : IDisposable
{
    public readonly Server Server = new Server();
    public readonly PlayerConsole Console = new PlayerConsole(s => EngineHost.Run(s));
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "client-tests-" + Guid.NewGuid().ToString("N"));

    public PlayerSession(bool startServer = true, string version = "1.0", int roundSeconds = 30, double revealSeconds = 2)
    {
        Directory.CreateDirectory(Folder);
        string data = Path.Combine(Folder, "users.json");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "users.json"), data);
        int httpPort = 1;
        if (startServer)
        {
            var ports = Server.Start(new ServerSettings { Port = 0, HttpPort = 0, DataPath = data, Save = false, Quiet = true,
                RoundSeconds = roundSeconds, RevealSeconds = revealSeconds, PowerChance = 0 });
            Scenes.ServerPort = ports.SfsPort;
            httpPort = ports.HttpPort;
        }
        EngineHost.Reset();
        EngineHost.Log = s => { };
        EngineHost.RealTimePacing = true;
        EngineHost.HttpProxy = "http://127.0.0.1:" + httpPort;
        EngineHost.PlayerPrefsPath = Path.Combine(Folder, "playerprefs.txt");
        EngineHost.ApplicationVersion = version;
        Scenes.PrinterDir = Path.Combine(Folder, "slips");
        Scenes.Register();
        EngineHost.LoadScene(Scenes.FirstScene);
    }

    /// <summary>
    /// Quits and starts the program again, keeping its PlayerPrefs file.
    /// </summary>
    public void Restart()
    {
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.LoadScene(Scenes.FirstScene);
    }

    public string Run(string command) => Console.Execute(command);

    public GameObject Find(string path) => EngineHost.FindByPath(path);

    public bool WaitFor(Func<bool> condition, float seconds = 10) => EngineHost.RunUntil(condition, seconds);

    /// <summary>
    /// Lets the game run until "show" lists the given text.
    /// </summary>
    public bool WaitForShown(string text, float seconds = 10) => WaitFor(() => Run("show").Contains(text), seconds);

    /// <summary>
    /// Waits for the login panel, types the name and password and presses Return.
    /// </summary>
    public void LogIn(string user = "demo", string password = "demo123")
    {
        Assert.True(WaitFor(() => Find("Canvas/login") != null && Find("Canvas/login").activeInHierarchy, 20));
        Run("type Canvas/login/usernameField " + user);
        Run("type Canvas/login/passwordField " + password);
        Run("key Return");
    }

    /// <summary>
    /// Logs in and opens a game from the lobby as the scene's game button does; returns once the
    /// server's init has reached the screen.
    /// </summary>
    public GameObject OpenGame(string room, string user = "demo", string password = "demo123")
    {
        LogIn(user, password);
        Assert.True(WaitFor(() => Find("Canvas/lobby").activeInHierarchy));
        Run("call Canvas/lobby LobbyCS gamePlayBtnPressed " + room);
        Assert.True(WaitFor(() => UIManager.Instance.game != null && !string.IsNullOrEmpty(Aptitude.GameController.Instance.spinID)));
        return UIManager.Instance.game;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Server.Stop();
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}
