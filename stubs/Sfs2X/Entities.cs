// Stand-in for SmartFoxServer's client entities (Sfs2X.Entities): User, Room and the user manager.
using System.Collections.Generic;

namespace Sfs2X.Entities
{
    public interface User
    {
        int Id { get; }
        string Name { get; }
        bool IsItMe { get; }
    }

    /// <summary>
    /// The real SFSUser also carries user variables, a privilege id and a player id; this stub
    /// keeps only id, name and IsItMe.
    /// </summary>
    public class SFSUser : User
    {
        public int Id { get; }
        public string Name { get; }
        public bool IsItMe { get; }

        public SFSUser(int id, string name, bool isItMe = false)
        {
            Id = id;
            Name = name;
            IsItMe = isItMe;
        }

        public override string ToString() => "[User: " + Name + ", Id: " + Id + "]";
    }

    public interface Room
    {
        int Id { get; }
        string Name { get; }
    }

    public class SFSRoom : Room
    {
        public int Id { get; }
        public string Name { get; }

        public SFSRoom(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public override string ToString() => "[Room: " + Name + ", Id: " + Id + "]";
    }
}

namespace Sfs2X.Entities.Managers
{
    /// <summary>The users this client knows: itself once logged in.</summary>
    public class SFSUserManager
    {
        private readonly Dictionary<int, User> users = new Dictionary<int, User>();

        public User GetUserById(int id) => users.TryGetValue(id, out User u) ? u : null;

        internal void Add(User user) => users[user.Id] = user;
        internal void Clear() => users.Clear();
    }
}
