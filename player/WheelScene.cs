// The main scene "wheel": its root objects and the scripts on them, with the references a scene
// holds between them. Panels and texts nothing here names come from placeholders.
using Aptitude;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The lobby's game buttons, named by game code (LobbyCS shows those assigned to the user).
    static readonly string[] GameCodes = { "TC1", "DC1", "STW1", "JJ1", "SC1", "FC1", "RT1", "AB1" };

    /// <summary>
    /// The wheel scene is built in a fixed order: first the connection object, with host and port
    /// copied from the settings; then the Canvas carrying GameManager, UIManager and their panels;
    /// and last the Main Camera with GameController and LoginController. Only the login panel
    /// starts active.
    /// </summary>
    static partial void BuildWheelScene()
    {
        var sfs = new GameObject("SFSConnect").AddComponent<SFSConnect>();
        // The settings are copied when the scene is built, so ReadEnvironment has to run before
        // this for an environment port to take effect.
        sfs.host = ServerHost;
        sfs.port = ServerPort;
        new GameObject("AudioManager").AddComponent<AudioManager>();

        var canvas = new GameObject("Canvas");
        canvas.AddComponent<GameManager>();
        var ui = canvas.AddComponent<UIManager>();
        // The chained assignment sets all three print flags to true.
        ui.Print = ui.claimPrint = ui.cancelPrint = true;
        ui.inputType = InputType;

        var login = Panel(canvas, "login", true).AddComponent<Login>();
        login.usernameField = Child(login.gameObject, "usernameField").AddComponent<InputField>();
        // The password field is kept only in this local, because Login has no slot for it; it
        // reaches LoginController below.
        var password = Child(login.gameObject, "passwordField").AddComponent<InputField>();
        login.rememberMe = Child(login.gameObject, "rememberMe").AddComponent<Toggle>();
        login.loginButton = Child(login.gameObject, "loginButton").AddComponent<Button>();
        ui.login = login.gameObject;
        ui.signupPanel = Panel(canvas, "signupPanel", false);
        ui.lobby = Panel(canvas, "lobby", false);
        var lobby = ui.lobby.AddComponent<LobbyCS>();
        var games = Child(ui.lobby, "games");
        // The buttons follow GameCodes' order, so gameButtons[1] is the "DC1" child of "games".
        lobby.gameButtons = new GameObject[GameCodes.Length];
        for (int i = 0; i < GameCodes.Length; i++)
        {
            lobby.gameButtons[i] = Child(games, GameCodes[i]);
        }
        ui.header = Panel(canvas, "header", false);
        ui.header.AddComponent<Header>();
        ui.bulletinBoard = Panel(canvas, "bulletinBoard", false);
        ui.bulletinBoard.AddComponent<BulletinBoard>();
        ui.passwordDialog = Panel(canvas, "passwordDialog", false);
        ui.passwordDialog.AddComponent<PasswordDialog>();
        ui.frontPanel = Panel(canvas, "frontPanel", false);
        ui.retryConPanel = Panel(canvas, "retryConPanel", false);
        ui.alertDialog = Panel(canvas, "alertDialog", false);
        ui.alertDialog.AddComponent<AlertDialog>();

        var camera = new GameObject("Main Camera");
        camera.AddComponent<GameController>();
        var loginController = camera.AddComponent<LoginController>();
        // LoginController gets the very InputField and Toggle components that Login holds, so both
        // scripts read the same fields.
        loginController.usernameField = login.usernameField;
        loginController.passwordField = password;
        loginController.rememberMe = login.rememberMe;
    }

    /// <summary>
    /// The panel is created even when inactive, so UIManager holds a reference it can switch on
    /// later.
    /// </summary>
    static GameObject Panel(GameObject parent, string name, bool active)
    {
        var panel = Child(parent, name);
        panel.SetActive(active);
        return panel;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // Only the parent is set; names need not be unique among siblings.
        child.transform.SetParent(parent.transform);
        return child;
    }
}
