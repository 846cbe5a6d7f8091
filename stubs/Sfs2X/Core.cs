// Stand-in for SmartFoxServer's client event types (Sfs2X.Core): BaseEvent, SFSEvent and the listener delegate.
using System.Collections.Generic;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public string Type { get; set; }
        public IDictionary<string, object> Params { get; set; }

        public BaseEvent(string type, IDictionary<string, object> args = null)
        {
            Type = type;
            Params = args ?? new Dictionary<string, object>();
        }

        public override string ToString() => Type + " " + string.Join(", ", Params);
    }

    /// <summary>
    /// Only the event types the program uses are defined here; the SFSEvent of Sfs2X has many more,
    /// such as room and user variable updates.
    /// </summary>
    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string LOGOUT = "logout";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string PING_PONG = "pingPong";
        public const string USER_EXIT_ROOM = "userExitRoom";

        public SFSEvent(string type, IDictionary<string, object> args = null) : base(type, args) { }
    }
}
