// The player's scenes: the root objects and scripts that the first scene ("Loader") and the main
// scene ("wheel") hold, the settings that point the program at this machine, and the short table of
// values only a scene would hold. Everything else comes from the engine stand-in's placeholders.
using System;
using UnityEngine;

public static partial class Scenes
{
    public static string FirstScene = "Loader";

    // Settings (the player reads them from the environment, the tests set them).
    public static string ServerHost = "127.0.0.1";
    public static int ServerPort = 9933;
    public static string PrinterDir = "slips";
    public static INPUT_TYPE InputType = INPUT_TYPE.KEYBOARD;

    public static void ReadEnvironment()
    {
        string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        if (!string.IsNullOrEmpty(port)) ServerPort = int.Parse(port);
        string printer = Environment.GetEnvironmentVariable("PRINTER_DIR");
        if (!string.IsNullOrEmpty(printer)) PrinterDir = printer;
        string input = Environment.GetEnvironmentVariable("INPUT_TYPE");
        if (!string.IsNullOrEmpty(input)) InputType = (INPUT_TYPE)Enum.Parse(typeof(INPUT_TYPE), input, true);
    }

    public static void Register()
    {
        Printer.SlipPrinter.Folder = PrinterDir;
        EngineHost.RegisterScene("Loader", BuildLoader);
        EngineHost.RegisterScene("wheel", BuildWheel);
        RegisterSceneValues();
    }

    static void BuildLoader()
    {
        new GameObject("Loader").AddComponent<Loader>();
        new GameObject("AssetLoader").AddComponent<AssetLoader>();
    }

    static partial void RegisterSceneValues();
    static partial void BuildWheelScene();

    static void BuildWheel()
    {
        BuildWheelScene();
    }
}
