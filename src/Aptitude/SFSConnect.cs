/*
 * One SmartFox client is wrapped here. Login stores the credentials and callbacks, then either
 * sends the login on a live connection or builds a new client, registers its listeners and
 * connects; OnConnection sends the stored login once the connection is up. No handler runs until
 * Update calls ProcessEvents, so every callback and public event fires on the main thread during
 * Update. The send methods use the current client, which is null before the first Login and after
 * a failed or lost connection.
 */
using System;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

namespace Aptitude
{
    /// <summary>
    /// Owns the SmartFox client: connects and logs in, joins game rooms, sends extension requests
    /// to the joined room and hands the server's replies on. Events are dispatched in Update, on
    /// the main thread.
    /// </summary>
    public class SFSConnect : MonoBehaviour
    {
        public string host = "127.0.0.1";
        public int port = 9933;
        public string zone = "TimerGames";
        /// <summary>
        /// This is the interval handed to EnableLagMonitor after each login; lag readings then
        /// arrive through onPingPong.
        /// </summary>
        public int lagInterval = 4;

        public event Action<string, ISFSObject> onExtensionResponse;
        public event Action<int> onPingPong;
        public event Action onLogout;

        private SmartFox sfs;
        private string loginName;
        private string loginPassword;
        /// <summary>
        /// Only the latest Login call's callbacks are kept, so each new call replaces those of an
        /// earlier one.
        /// </summary>
        private Action<ISFSObject> loginDone;
        private Action<string> loginFailed;

        private static SFSConnect sfsConnect;

        /// <summary>
        /// Looked up once and cached; if no SFSConnect is in the scene, this returns null.
        /// </summary>
        public static SFSConnect Instance
        {
            get
            {
                if (sfsConnect == null)
                {
                    sfsConnect = FindObjectOfType<SFSConnect>();
                }
                return sfsConnect;
            }
        }

        void Update()
        {
            if (sfs != null)
            {
                // ProcessEvents delivers the events SmartFox has queued; without this call, none
                // of the listeners below would run.
                sfs.ProcessEvents();
            }
        }

        /// <summary>
        /// Connects first when needed; the login request goes out once the connection is up.
        /// </summary>
        public void Login(string userName, string password, Action<ISFSObject> onDone, Action<string> onFailed)
        {
            loginName = userName;
            loginPassword = password;
            loginDone = onDone;
            loginFailed = onFailed;
            // With a live connection the login is sent at once, and the listeners registered
            // earlier stay in place.
            if (sfs != null && sfs.IsConnected)
            {
                sfs.Send(new LoginRequest(loginName, loginPassword, zone));
                return;
            }
            // A fresh client is built whenever the old one is missing or disconnected, so after a
            // lost connection the next Login reconnects from scratch.
            sfs = new SmartFox();
            sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
            sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
            sfs.AddEventListener(SFSEvent.LOGOUT, OnLogout);
            sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
            sfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnRoomJoinError);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
            sfs.AddEventListener(SFSEvent.PING_PONG, OnPingPong);
            sfs.Connect(host, port);
        }

        private void OnConnection(BaseEvent evt)
        {
            if ((bool)evt.Params["success"])
            {
                sfs.Send(new LoginRequest(loginName, loginPassword, zone));
            }
            else
            {
                Debug.Log("connection failed");
                // Dropping the client makes Update stop processing and makes the next Login build
                // and connect a new one.
                sfs = null;
                loginFailed?.Invoke("Unable to connect server...");
            }
        }

        private void OnConnectionLost(BaseEvent evt)
        {
            Debug.Log("connection lost: " + evt.Params["reason"]);
            // The client is dropped as on a failed connect, but no login callback is told; the
            // next Login reconnects.
            sfs = null;
        }

        private void OnLogin(BaseEvent evt)
        {
            // The lag monitor is started on each successful login, before the caller's callback
            // runs.
            sfs.EnableLagMonitor(true, lagInterval, 10);
            loginDone?.Invoke((ISFSObject)evt.Params["data"]);
        }

        private void OnLoginError(BaseEvent evt)
        {
            loginFailed?.Invoke((string)evt.Params["errorMessage"]);
        }

        private void OnLogout(BaseEvent evt)
        {
            onLogout?.Invoke();
        }

        private void OnRoomJoin(BaseEvent evt)
        {
            // The joined room's name selects which game UIManager opens.
            UIManager.Instance.OpenGame(((Room)evt.Params["room"]).Name);
        }

        private void OnRoomJoinError(BaseEvent evt)
        {
            UIManager.Instance.ShowAlertDialog((string)evt.Params["errorMessage"]);
        }

        private void OnExtensionResponse(BaseEvent evt)
        {
            onExtensionResponse?.Invoke((string)evt.Params["cmd"], (ISFSObject)evt.Params["params"]);
        }

        private void OnPingPong(BaseEvent evt)
        {
            onPingPong?.Invoke((int)evt.Params["lagValue"]);
        }

        public User GetUserById(int userId)
        {
            return sfs.UserManager.GetUserById(userId);
        }

        public void JoinRoom(string roomName)
        {
            sfs.Send(new JoinRoomRequest(roomName));
        }

        public void LeaveRoom()
        {
            sfs.Send(new LeaveRoomRequest());
        }

        public void SendExtensionRequest(string cmd, ISFSObject data)
        {
            // The request is addressed to the last joined room, so a JoinRoom has to have
            // succeeded first.
            sfs.Send(new ExtensionRequest(cmd, data, sfs.LastJoinedRoom));
        }

        public void SendLogoutRequest()
        {
            sfs.Send(new LogoutRequest());
        }

        public void OnApplicationQuit()
        {
            // Disconnects only a live client; with no client or a dropped one there is nothing to
            // close.
            if (sfs != null && sfs.IsConnected)
            {
                sfs.Disconnect();
            }
        }
    }
}
