// Stand-in for SmartFoxServer's client requests (Sfs2X.Requests): each builds the wire message it sends.
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    /// <summary>
    /// Real Sfs2X requests validate their arguments before sending, so an empty extension command
    /// raises a validation error there; here nothing is checked before sending.
    /// </summary>
    public interface IRequest
    {
        /// <summary>The wire message (see Sfs2X.Protocol.SFSWire) this request sends.</summary>
        ISFSObject ToMessage();
    }

    public class LoginRequest : IRequest
    {
        private readonly string userName, password, zoneName;
        private readonly ISFSObject parameters;

        public LoginRequest(string userName, string password, string zoneName) : this(userName, password, zoneName, null) { }
        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
        {
            this.userName = userName;
            this.password = password;
            this.zoneName = zoneName;
            this.parameters = parameters;
        }

        public ISFSObject ToMessage()
        {
            SFSObject m = new SFSObject();
            m.PutText("m", "login");
            m.PutUtfString("user", userName ?? "");
            m.PutUtfString("password", password ?? "");
            m.PutUtfString("zone", zoneName ?? "");
            if (parameters != null) m.PutSFSObject("params", parameters);
            return m;
        }
    }

    public class LogoutRequest : IRequest
    {
        public ISFSObject ToMessage()
        {
            SFSObject m = new SFSObject();
            m.PutText("m", "logout");
            return m;
        }
    }

    /// <summary>Joins a room by name (string) or id (int); the room joined before is left.</summary>
    public class JoinRoomRequest : IRequest
    {
        private readonly object id;

        /// <summary>
        /// The real constructor also takes a password, a room to leave and a spectator flag; here
        /// none of these can be given.
        /// </summary>
        public JoinRoomRequest(object id) { this.id = id; }

        public ISFSObject ToMessage()
        {
            SFSObject m = new SFSObject();
            m.PutText("m", "join");
            if (id is int roomId) m.PutInt("id", roomId);
            else if (id is Room room) m.PutInt("id", room.Id);
            else m.PutUtfString("name", id?.ToString() ?? "");
            return m;
        }
    }

    public class LeaveRoomRequest : IRequest
    {
        private readonly Room room;

        public LeaveRoomRequest() { }
        public LeaveRoomRequest(Room room) { this.room = room; }

        public ISFSObject ToMessage()
        {
            SFSObject m = new SFSObject();
            m.PutText("m", "leave");
            if (room != null) m.PutInt("room", room.Id);
            return m;
        }
    }

    /// <summary>A command for the server extension: of the zone, or of a room when one is given.</summary>
    public class ExtensionRequest : IRequest
    {
        private readonly string extCmd;
        private readonly ISFSObject parameters;
        private readonly Room room;

        public ExtensionRequest(string extCmd, ISFSObject parameters) : this(extCmd, parameters, null) { }
        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room)
        {
            this.extCmd = extCmd;
            this.parameters = parameters;
            this.room = room;
        }

        public ISFSObject ToMessage()
        {
            SFSObject m = new SFSObject();
            m.PutText("m", "ext");
            m.PutUtfString("cmd", extCmd);
            m.PutInt("room", room != null ? room.Id : -1);
            m.PutSFSObject("params", parameters ?? new SFSObject());
            return m;
        }
    }
}
