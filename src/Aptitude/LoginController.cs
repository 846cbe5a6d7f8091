/*
 * Login runs as a round trip through SFSConnect: the button handler saves or drops the remembered
 * name, starts the login panel's loader animation and hands the credentials to SFSConnect.Login
 * with two callbacks. On success, OnLogin fills GameController and opens the lobby. On failure,
 * OnLoginError shows the message. Either way the loader animation is stopped. Start must have run
 * for the remembered name to appear and for OnLogout to hear SFSConnect's logout event.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Aptitude
{
    /// <summary>
    /// Logs the player in with the login panel's fields, fills GameController with the user's
    /// balance and assigned games, and opens the lobby. "Remember me" keeps the name in PlayerPrefs.
    /// </summary>
    public class LoginController : MonoBehaviour
    {
        public InputField usernameField;
        public InputField passwordField;
        public Toggle rememberMe;

        private const string RememberKey = "username";

        void Start()
        {
            // The checkbox is switched on only when a name was remembered, so the next click keeps
            // remembering it until the player unticks it.
            if (PlayerPrefs.HasKey(RememberKey))
            {
                usernameField.text = PlayerPrefs.GetString(RememberKey);
                rememberMe.isOn = true;
            }
            SFSConnect.Instance.onLogout += OnLogout;
        }

        public void OnLoginButtonClick()
        {
            // The name is trimmed before it is stored and sent, so " ann " is remembered and
            // logged in as "ann". The password is sent as typed.
            string userName = usernameField.text.Trim();
            if (rememberMe.isOn)
            {
                PlayerPrefs.SetString(RememberKey, userName);
            }
            else
            {
                PlayerPrefs.DeleteKey(RememberKey);
            }
            UIManager.Instance.login.GetComponent<Login>().PlayLoaderAnim();
            // userName is captured in the lambda, so OnLogin records the trimmed name that was
            // sent, even if the field is edited before the reply arrives.
            SFSConnect.Instance.Login(userName, passwordField.text, data => OnLogin(userName, data), OnLoginError);
        }

        private void OnLogin(string userName, ISFSObject data)
        {
            GameController controller = GameController.Instance;
            controller.userName = userName;
            controller.balance = data.GetInt("balance");
            // The list is emptied first so that a second login does not keep the previous user's
            // games alongside the new ones.
            controller.assginedGames.Clear();
            foreach (string game in data.GetSFSArray("games"))
            {
                controller.assginedGames.Add(game);
            }
            // The password is cleared only on success; after an error it stays in the field for
            // another try.
            passwordField.text = string.Empty;
            UIManager.Instance.login.GetComponent<Login>().StopLoaderAnim();
            UIManager.Instance.UpdateBalance(controller.balance);
            UIManager.Instance.lobby.GetComponent<LobbyCS>().OnLobbyJoined();
        }

        private void OnLoginError(string message)
        {
            UIManager.Instance.login.GetComponent<Login>().StopLoaderAnim();
            UIManager.Instance.ShowAlertDialog(message);
        }

        /// <summary>
        /// Back to the login panel once the server confirms the logout.
        /// </summary>
        private void OnLogout()
        {
            UIManager.Instance.EnableHeader(false);
            UIManager.Instance.RestLoginAndLobby(true, false);
            UIManager.Instance.login.GetComponent<Login>().EnableBtnHolderBg(true);
        }
    }
}
