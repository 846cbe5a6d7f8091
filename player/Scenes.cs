// Placeholder for the scene author: registers the scenes (EngineHost.RegisterScene) and names the
// first one. Replace this file with the real scenes.
public static partial class Scenes
{
    public static string FirstScene = "Loader";

    public static void Register()
    {
    }
}
