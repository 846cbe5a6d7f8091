// Stand-in for SmartFoxServer's client (Sfs2X.SmartFox): talks to the GameServer stand-in over loopback
// TCP, one wire message a line (Sfs2X.Protocol.SFSWire). A reader thread queues events; only
// ProcessEvents, called by the game each frame, applies them and calls the listeners.
// Server messages ("m"): login_ok {id, name, data}, login_error {message, code}, logout_ok,
// join_ok {id, name}, join_error {message, code}, leave_ok {id, name}, ext {cmd, room, params}, pong {seq}.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Managers;
using Sfs2X.Protocol;
using Sfs2X.Requests;

namespace Sfs2X
{
    public class SmartFox
    {
        private readonly object sync = new object();
        private readonly Queue<(BaseEvent evt, Action apply)> queue = new Queue<(BaseEvent, Action)>();
        private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        private readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
        private readonly Dictionary<int, long> pingsSent = new Dictionary<int, long>();

        private TcpClient client;
        private StreamWriter writer;
        private bool connecting;
        private volatile bool connected;
        private bool lostQueued;
        private Timer lagTimer;
        private int pingSeq;

        public SmartFox() { }

        public bool IsConnected => connected;
        public User MySelf { get; private set; }
        public Room LastJoinedRoom { get; private set; }
        public SFSUserManager UserManager { get; } = new SFSUserManager();

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                if (!listeners.TryGetValue(eventType, out var list)) listeners[eventType] = list = new List<EventListenerDelegate>();
                if (!list.Contains(listener)) list.Add(listener);
            }
        }

        public void RemoveEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                if (listeners.TryGetValue(eventType, out var list)) list.Remove(listener);
            }
        }

        public void RemoveAllEventListeners()
        {
            lock (listeners) listeners.Clear();
        }

        /// <summary>Connects on a background thread; CONNECTION tells the outcome ("success").</summary>
        public void Connect(string host, int port)
        {
            lock (sync)
            {
                if (connected || connecting) return;
                connecting = true;
            }
            Thread t = new Thread(() => ConnectAndRead(host, port)) { IsBackground = true, Name = "Sfs2X reader" };
            t.Start();
        }

        private void ConnectAndRead(string host, int port)
        {
            TcpClient c = new TcpClient();
            try
            {
                c.NoDelay = true;
                c.Connect(host, port);
            }
            catch (Exception e)
            {
                c.Dispose();
                lock (sync) connecting = false;
                Enqueue(new SFSEvent(SFSEvent.CONNECTION, new Dictionary<string, object>
                    { { "success", false }, { "errorMessage", e.Message } }));
                return;
            }
            NetworkStream stream = c.GetStream();
            lock (sync)
            {
                client = c;
                writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
                connecting = false;
                connected = true;
                lostQueued = false;
            }
            Enqueue(new SFSEvent(SFSEvent.CONNECTION, new Dictionary<string, object> { { "success", true } }));

            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length > 0) Receive(SFSWire.Decode(line));
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            // A connection closed from either side ends here with reason "unknown"; the real
            // client also reports "idle", "kick" and "ban" from the server, and this stub never
            // does.
            Lost(c, "unknown");
        }

        /// <summary>Closes the connection; CONNECTION_LOST with reason "manual" follows once.</summary>
        public void Disconnect()
        {
            TcpClient c;
            lock (sync) c = client;
            if (c != null) Lost(c, "manual");
        }

        private void Lost(TcpClient c, string reason)
        {
            lock (sync)
            {
                if (client != c) return;
                client = null;
                writer = null;
                connected = false;
                StopLagTimer();
                if (lostQueued) return;
                lostQueued = true;
            }
            try { c.Close(); } catch (Exception) { }
            Enqueue(new SFSEvent(SFSEvent.CONNECTION_LOST, new Dictionary<string, object> { { "reason", reason } }), () =>
            {
                MySelf = null;
                LastJoinedRoom = null;
                rooms.Clear();
                UserManager.Clear();
            });
        }

        public void Send(IRequest request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            if (!Write(request.ToMessage()))
            {
                Console.Error.WriteLine("[Sfs2X] not connected: " + request.GetType().Name + " not sent");
            }
        }

        private bool Write(ISFSObject message)
        {
            string line = SFSWire.Encode(message);
            lock (sync)
            {
                if (writer == null) return false;
                try
                {
                    writer.WriteLine(line);
                    return true;
                }
                catch (IOException) { return false; }
                catch (ObjectDisposedException) { return false; }
            }
        }

        /// <summary>
        /// Pings the server every interval seconds while enabled; each answer queues PING_PONG with the
        /// measured round trip in milliseconds ("lagValue"). queueSize is accepted and not used: every
        /// answer reports its own round trip.
        /// </summary>
        public void EnableLagMonitor(bool enabled, int interval = 4, int queueSize = 10)
        {
            lock (sync)
            {
                StopLagTimer();
                if (enabled && connected)
                {
                    int ms = Math.Max(1, interval) * 1000;
                    lagTimer = new Timer(_ => SendPing(), null, 0, ms);
                }
            }
        }

        private void StopLagTimer()
        {
            lagTimer?.Dispose();
            lagTimer = null;
            lock (pingsSent) pingsSent.Clear();
        }

        private void SendPing()
        {
            int seq = Interlocked.Increment(ref pingSeq);
            lock (pingsSent) pingsSent[seq] = Stopwatch.GetTimestamp();
            SFSObject m = new SFSObject();
            m.PutText("m", "ping");
            m.PutInt("seq", seq);
            Write(m);
        }

        /// <summary>Runs on the reader thread: turns a server message into a queued event.</summary>
        private void Receive(SFSObject m)
        {
            switch (m.GetText("m"))
            {
                case "login_ok":
                {
                    SFSUser me = new SFSUser(m.GetInt("id"), m.GetUtfString("name"), true);
                    ISFSObject data = m.GetSFSObject("data") ?? new SFSObject();
                    Enqueue(new SFSEvent(SFSEvent.LOGIN, new Dictionary<string, object> { { "user", me }, { "data", data } }), () =>
                    {
                        MySelf = me;
                        UserManager.Add(me);
                    });
                    break;
                }
                case "login_error":
                    Enqueue(new SFSEvent(SFSEvent.LOGIN_ERROR, new Dictionary<string, object>
                        { { "errorMessage", m.GetUtfString("message") }, { "errorCode", m.GetShort("code") } }));
                    break;
                case "logout_ok":
                    lock (sync) StopLagTimer();
                    Enqueue(new SFSEvent(SFSEvent.LOGOUT), () =>
                    {
                        MySelf = null;
                        LastJoinedRoom = null;
                        rooms.Clear();
                        UserManager.Clear();
                    });
                    break;
                case "join_ok":
                {
                    SFSRoom room = new SFSRoom(m.GetInt("id"), m.GetUtfString("name"));
                    Enqueue(new SFSEvent(SFSEvent.ROOM_JOIN, new Dictionary<string, object> { { "room", room } }), () =>
                    {
                        // Only the room just joined is remembered; the real client's room manager
                        // also lists the rooms of the groups it subscribes to and keeps each
                        // joined room until it is left.
                        rooms.Clear();
                        rooms[room.Id] = room;
                        LastJoinedRoom = room;
                    });
                    break;
                }
                case "join_error":
                    Enqueue(new SFSEvent(SFSEvent.ROOM_JOIN_ERROR, new Dictionary<string, object>
                        { { "errorMessage", m.GetUtfString("message") }, { "errorCode", m.GetShort("code") } }));
                    break;
                case "leave_ok":
                {
                    int id = m.GetInt("id");
                    var args = new Dictionary<string, object> { { "user", null }, { "room", new SFSRoom(id, m.GetUtfString("name")) } };
                    Enqueue(new SFSEvent(SFSEvent.USER_EXIT_ROOM, args), () =>
                    {
                        args["user"] = MySelf;
                        if (rooms.TryGetValue(id, out Room known)) args["room"] = known;
                        rooms.Remove(id);
                        if (LastJoinedRoom != null && LastJoinedRoom.Id == id) LastJoinedRoom = null;
                    });
                    break;
                }
                case "ext":
                {
                    int roomId = m.GetInt("room");
                    var args = new Dictionary<string, object>
                    {
                        { "cmd", m.GetUtfString("cmd") },
                        { "params", m.GetSFSObject("params") ?? new SFSObject() },
                        { "sourceRoom", roomId },
                        { "room", null },
                    };
                    Enqueue(new SFSEvent(SFSEvent.EXTENSION_RESPONSE, args), () =>
                    {
                        if (rooms.TryGetValue(roomId, out Room r)) args["room"] = r;
                    });
                    break;
                }
                case "pong":
                {
                    long now = Stopwatch.GetTimestamp();
                    long sent;
                    lock (pingsSent)
                    {
                        if (!pingsSent.Remove(m.GetInt("seq"), out sent)) break;
                    }
                    // The real client's lagValue averages the last queueSize answers; here it is
                    // this single round trip in whole milliseconds, rounded down.
                    int lag = (int)((now - sent) * 1000 / Stopwatch.Frequency);
                    Enqueue(new SFSEvent(SFSEvent.PING_PONG, new Dictionary<string, object> { { "lagValue", lag } }));
                    break;
                }
            }
        }

        private void Enqueue(BaseEvent evt, Action apply = null)
        {
            lock (queue) queue.Enqueue((evt, apply));
        }

        /// <summary>Applies and dispatches the queued events on the caller's thread, in order.</summary>
        public void ProcessEvents()
        {
            while (true)
            {
                (BaseEvent evt, Action apply) item;
                lock (queue)
                {
                    if (queue.Count == 0) return;
                    item = queue.Dequeue();
                }
                item.apply?.Invoke();
                EventListenerDelegate[] targets;
                lock (listeners)
                {
                    targets = listeners.TryGetValue(item.evt.Type, out var list) ? list.ToArray() : Array.Empty<EventListenerDelegate>();
                }
                foreach (EventListenerDelegate l in targets) l(item.evt);
            }
        }
    }
}
