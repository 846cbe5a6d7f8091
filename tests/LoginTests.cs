/*
 * Exercises the login panel, the lobby, the password dialog, Exit, and the messages the server
 * sends while a game is open, all through a PlayerSession. Each test logs in or opens a game,
 * drives the scene by clicks, keys, typed text and methods called by path, and waits for the texts
 * or panels that should follow. Server commands such as transfer_points, stop and lag change what
 * the server sends. Waits are used where the scene changes only after the server answers.
 */
using Aptitude;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Log in, lobby, password, log out and the server's pushes, through the main scene.
/// </summary>
public class LoginTests
{
    [Fact]
    public void LogInOpensTheLobbyWithOnlyTheAssignedGames()
    {
        using (var session = new PlayerSession())
        {
            // player2 has 2000 and is not assigned JJ1. The lobby hides JJ1 only after the login
            // answer arrives, so the test waits for it while TC1 and STW1 stay shown.
            session.LogIn("player2", "pass2");
            Assert.True(session.WaitForShown("Canvas/header/balanceTxt: 2000"));
            Assert.True(session.WaitFor(() => !session.Find("Canvas/lobby/games/JJ1").activeSelf));
            Assert.True(session.Find("Canvas/lobby/games/TC1").activeSelf);
            Assert.True(session.Find("Canvas/lobby/games/STW1").activeSelf);
            Assert.False(session.Find("Canvas/login").activeSelf);
        }
    }

    [Fact]
    public void WrongPasswordOrEmptyNameIsRefusedOnTheLoginPanel()
    {
        using (var session = new PlayerSession())
        {
            session.LogIn("demo", "wrong");
            Assert.True(session.WaitForShown("Canvas/alertDialog/msgTxt: Invalid user name or password"));
            session.Run("click Canvas/alertDialog/okBtn");
            // An empty name is also refused with an alert, and the login panel stays in front of
            // the lobby.
            session.LogIn("", "demo123");
            Assert.True(session.WaitFor(() => session.Find("Canvas/alertDialog").activeSelf));
            Assert.True(session.Find("Canvas/login").activeSelf);
            Assert.False(session.Find("Canvas/lobby").activeSelf);
        }
    }

    [Fact]
    public void RememberMeFillsTheNameAfterARestart()
    {
        using (var session = new PlayerSession())
        {
            Assert.True(session.WaitFor(() => session.Find("Canvas/login/rememberMe") != null));
            session.Run("click Canvas/login/rememberMe");
            session.LogIn();
            Assert.True(session.WaitFor(() => session.Find("Canvas/lobby").activeSelf));
            // After the restart the name field must show the name that was remembered; "show"
            // prints a field's text in brackets.
            session.Restart();
            Assert.True(session.WaitForShown("Canvas/login/usernameField: [demo]", 20));
        }
    }

    [Fact]
    public void TabMovesAlongTheFieldsAndSignUpOpensItsPanel()
    {
        using (var session = new PlayerSession())
        {
            // Focus starts on the login button, and each Tab moves it one field along.
            Assert.True(session.WaitFor(() => EventSystem.current.currentSelectedGameObject?.name == "loginButton", 20));
            session.Run("key Tab");
            Assert.Equal("usernameField", EventSystem.current.currentSelectedGameObject.name);
            session.Run("key Tab");
            Assert.Equal("passwordField", EventSystem.current.currentSelectedGameObject.name);
            session.Run("call Canvas/login Login OnSignUp");
            Assert.True(session.Find("Canvas/signupPanel").activeSelf);
        }
    }

    [Fact]
    public void ChangePasswordRefusesAWrongOldOneAndTheNewOneLogsIn()
    {
        using (var session = new PlayerSession())
        {
            session.LogIn();
            Assert.True(session.WaitFor(() => session.Find("Canvas/lobby").activeSelf));
            session.Run("call Canvas/passwordDialog GameObject SetActive true");
            session.Run("type Canvas/passwordDialog/oldPasswordField nope");
            session.Run("type Canvas/passwordDialog/newPasswordField fresh1");
            session.Run("call Canvas/passwordDialog PasswordDialog OnChangePassword");
            // A wrong old password is refused and the dialog stays open, so the same fields are
            // typed again with the right old password.
            Assert.True(session.WaitForShown("Canvas/alertDialog/msgTxt: " + Constants.PASSWORD_CHANGED_INVALID));
            session.Run("type Canvas/passwordDialog/oldPasswordField demo123");
            session.Run("type Canvas/passwordDialog/newPasswordField fresh1");
            session.Run("call Canvas/passwordDialog PasswordDialog OnChangePassword");
            Assert.True(session.WaitForShown("Canvas/alertDialog/msgTxt: " + Constants.PASSWORD_CHANGED_MSG));
            Assert.False(session.Find("Canvas/passwordDialog").activeSelf);
            // Exit logs out, and the login with the new password proves the change reached the
            // server.
            session.Run("call Canvas GameManager Exit");
            session.LogIn("demo", "fresh1");
            Assert.True(session.WaitFor(() => session.Find("Canvas/lobby").activeSelf));
        }
    }

    [Fact]
    public void ExitLogsOutFromTheLobbyAndQuitsFromTheLoginPanel()
    {
        using (var session = new PlayerSession())
        {
            session.LogIn();
            Assert.True(session.WaitFor(() => session.Find("Canvas/lobby").activeSelf));
            session.Run("call Canvas GameManager Exit");
            Assert.True(session.WaitFor(() => session.Find("Canvas/login").activeSelf));
            Assert.False(session.Find("Canvas/lobby").activeSelf);
            Assert.False(EngineHost.QuitRequested);
            // Exit from the lobby only logs out. On the login panel the same Exit asks the host to
            // quit.
            session.Run("call Canvas GameManager Exit");
            Assert.True(EngineHost.QuitRequested);
        }
    }

    [Fact]
    public void TransferAndStopReachTheOpenGame()
    {
        using (var session = new PlayerSession())
        {
            session.OpenGame("TC1");
            Assert.True(session.WaitForShown("Canvas/header/balanceTxt: 10000"));
            // The server's points transfer raises the header balance by 500, and the open TC1 game
            // shows the message in its own text.
            session.Server.Command("transfer_points demo 500");
            Assert.True(session.WaitForShown("Canvas/header/balanceTxt: 10500"));
            Assert.Contains("Rs.500 has be added to your balance.", session.Run("show Canvas/Game90/txtMsg"));
            // Stopping the room shows the connection alert, the retry panel and the login panel
            // together.
            session.Server.Command("stop TC1");
            Assert.True(session.WaitForShown("Canvas/alertDialog/msgTxt: Unable to connect server..."));
            Assert.True(session.Find("Canvas/retryConPanel").activeSelf);
            Assert.True(session.Find("Canvas/login").activeSelf);
        }
    }

    [Fact]
    public void LagUnderFiveSecondsCorrectsTheTimerAndOverFiveTearsDown()
    {
        using (var session = new PlayerSession())
        {
            session.Server.Command("lag 2000");
            session.OpenGame("TC1");
            // The timer just before and just after the lag is handled: the lag's seconds come off it.
            int before = 0;
            // The check records gameTime on each poll until lagProcessed turns true, so before
            // holds the last value read before the lag was handled.
            Assert.True(session.WaitFor(() =>
            {
                if (GameController.Instance.lagProcessed) return true;
                before = UIManager.Instance.gameTime;
                return false;
            }, 15));
            // A 2000 ms lag must take about two to four seconds off the timer, without raising the
            // retry panel.
            Assert.InRange(before - UIManager.Instance.gameTime, 2, 4);
            Assert.False(session.Find("Canvas/retryConPanel").activeSelf);
        }
        using (var session = new PlayerSession())
        {
            // A 6000 ms lag is over five seconds, so the client gives up the connection and shows
            // the retry panel with the connection alert.
            session.Server.Command("lag 6000");
            session.OpenGame("TC1");
            Assert.True(session.WaitFor(() => session.Find("Canvas/retryConPanel").activeSelf, 20));
            Assert.Contains("Unable to connect server...", session.Run("show Canvas/alertDialog"));
        }
    }
}
