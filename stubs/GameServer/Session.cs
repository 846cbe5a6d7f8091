// Stand-in for SmartFoxServer's client session: one loopback TCP connection speaking the wire format of
// Sfs2X.Protocol.SFSWire, read on its own thread and written from an outbox.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;

namespace GameServer
{
    public class Session
    {
        private readonly Server server;
        private readonly TcpClient client;
        private readonly BlockingCollection<string> outbox = new BlockingCollection<string>();

        public int Id { get; }
        /// <summary>The logged-in user, or null.</summary>
        public UserRecord User { get; internal set; }
        /// <summary>The joined room, or null.</summary>
        public GameRoom Room { get; internal set; }

        internal Session(Server server, TcpClient client, int id)
        {
            this.server = server;
            this.client = client;
            Id = id;
        }

        internal void Start()
        {
            client.NoDelay = true;
            new Thread(ReadLoop) { IsBackground = true, Name = "session " + Id + " reader" }.Start();
            new Thread(WriteLoop) { IsBackground = true, Name = "session " + Id + " writer" }.Start();
        }

        public string Who => User != null ? User.name : "#" + Id;

        public void Send(ISFSObject message)
        {
            if (!outbox.IsAddingCompleted)
            {
                try { outbox.Add(SFSWire.Encode(message)); }
                catch (InvalidOperationException) { }
            }
        }

        /// <summary>An extension response: cmd and params, of a room or (room null) of the zone.</summary>
        public void SendExt(string cmd, ISFSObject p, GameRoom room)
        {
            SFSObject m = new SFSObject();
            m.PutText("m", "ext");
            m.PutUtfString("cmd", cmd);
            m.PutInt("room", room != null ? room.Id : -1);
            m.PutSFSObject("params", p);
            server.Log("-> " + Who + (room != null ? " [" + room.Code + "] " : " ") + cmd + " " + Short(p));
            Send(m);
        }

        internal static string Short(ISFSObject p)
        {
            string s = SFSWire.Encode(p);
            return s.Length > 240 ? s.Substring(0, 240) + "..." : s;
        }

        private void ReadLoop()
        {
            try
            {
                StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0) continue;
                    SFSObject m;
                    try { m = SFSWire.Decode(line); }
                    catch (FormatException e)
                    {
                        server.Log("<- " + Who + " bad message: " + e.Message);
                        continue;
                    }
                    server.Handle(this, m);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            Close();
        }

        private void WriteLoop()
        {
            try
            {
                StreamWriter writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\n" };
                foreach (string line in outbox.GetConsumingEnumerable())
                {
                    writer.WriteLine(line);
                    if (outbox.Count == 0) writer.Flush();
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
            Close();
        }

        internal void Close()
        {
            outbox.CompleteAdding();
            try { client.Close(); } catch (Exception) { }
            server.Dropped(this);
        }
    }
}
