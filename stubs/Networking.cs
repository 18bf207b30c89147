// Stand-in for Unity's UNET high-level networking (UnityEngine.Networking), in-process only: a host
// is the server and its local client in this process; a lone client has no transport and stays
// connecting until stopped. Messages are written to bytes and read back by the peer's handler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>
    /// These are only marker attributes, and nothing in this stub reads them. A [Command] or
    /// [ClientRpc] method runs as a plain local call, and a [SyncVar] field is never sent, whereas
    /// UNET's weaver rewrites such members into network messages and setters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute { public string hook; }
    [AttributeUsage(AttributeTargets.Method)] public class ServerAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class NetworkSettingsAttribute : Attribute { public float sendInterval; }

    public class NetworkWriter
    {
        readonly MemoryStream s = new MemoryStream();
        public void Write(byte value) => s.WriteByte(value);
        public void Write(bool value) => s.WriteByte(value ? (byte)1 : (byte)0);
        public void Write(ushort value) { s.WriteByte((byte)value); s.WriteByte((byte)(value >> 8)); }
        /// <summary>
        /// The length prefix is a packed integer here, while UNET's writer uses a two-byte count,
        /// so the byte layout does not match UNET's.
        /// </summary>
        public void Write(string value)
        {
            var b = Encoding.UTF8.GetBytes(value ?? "");
            WritePackedUInt32((uint)b.Length); s.Write(b, 0, b.Length);
        }
        // Seven bits a byte, low first; the high bit says another byte follows.
        public void WritePackedUInt32(uint value)
        {
            for (; value >= 0x80; value >>= 7) s.WriteByte((byte)(value | 0x80));
            s.WriteByte((byte)value);
        }
        public byte[] ToArray() => s.ToArray();
    }

    public class NetworkReader
    {
        readonly byte[] b; int pos;
        public NetworkReader(byte[] buffer) { b = buffer; }
        public byte ReadByte() => pos < b.Length ? b[pos++] : throw new EndOfStreamException();
        public bool ReadBoolean() => ReadByte() != 0;
        public ushort ReadUInt16() => (ushort)(ReadByte() | ReadByte() << 8);
        public string ReadString()
        {
            int n = (int)ReadPackedUInt32();
            if (pos + n > b.Length) throw new EndOfStreamException();
            pos += n; return Encoding.UTF8.GetString(b, pos - n, n);
        }
        public uint ReadPackedUInt32()
        {
            uint v = 0;
            for (int shift = 0; ; shift += 7) { byte x = ReadByte(); v |= (uint)(x & 0x7F) << shift; if (x < 0x80) return v; }
        }
    }

    public abstract class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer) { }
        public virtual void Deserialize(NetworkReader reader) { }
    }

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;
        public T ReadMessage<T>() where T : MessageBase, new() { var m = new T(); m.Deserialize(reader); return m; }
    }
    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class NetworkConnection
    {
        public int connectionId;
        internal NetworkConnection peer;
        internal Dictionary<short, NetworkMessageDelegate> handlers;
        /// <summary>
        /// Delivery is synchronous: the peer's handler runs inside this call. The method returns
        /// false when the peer is missing or has no handler for msgType, whereas UNET hands the
        /// bytes to its transport.
        /// </summary>
        public bool Send(short msgType, MessageBase msg)
        {
            var w = new NetworkWriter(); msg.Serialize(w);
            if (peer == null || !peer.handlers.TryGetValue(msgType, out var h)) return false;
            h(new NetworkMessage { msgType = msgType, conn = peer, reader = new NetworkReader(w.ToArray()) });
            return true;
        }
    }

    public class NetworkClient
    {
        public static bool active { get; internal set; }
        internal readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        public NetworkConnection connection { get; internal set; }
        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;
    }

    public class PlayerController { public GameObject gameObject; }
    public static class ClientScene { public static List<PlayerController> localPlayers = new List<PlayerController>(); }

    public static class NetworkServer
    {
        public static bool active { get; internal set; }
        public static bool localClientActive { get; internal set; }
        public static List<NetworkConnection> connections = new List<NetworkConnection>();
        internal static Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        internal static HashSet<NetworkIdentity> spawned = new HashSet<NetworkIdentity>();
        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) => handlers[msgType] = handler;

        public static void Spawn(GameObject obj)
        {
            var id = obj ? obj.GetComponent<NetworkIdentity>() : null;
            if (!active || id == null || id.isServer) return;
            id.isServer = true; id.isClient = localClientActive;
            spawned.Add(id);
            foreach (var b in obj.GetComponents<NetworkBehaviour>()) if (b) b.OnStartServer();
            if (id.isClient) foreach (var b in obj.GetComponents<NetworkBehaviour>()) if (b) b.OnStartClient();
            if (id.isLocalPlayer) foreach (var b in obj.GetComponents<NetworkBehaviour>()) if (b) b.OnStartLocalPlayer();
            if (obj) id.RebuildObservers(true);
        }
        public static void Destroy(GameObject obj)
        {
            var id = obj.GetComponent<NetworkIdentity>();
            if (id != null)
            {
                foreach (var b in obj.GetComponents<NetworkBehaviour>()) b.OnNetworkDestroy();
                spawned.Remove(id);
                ClientScene.localPlayers.RemoveAll(p => p.gameObject == obj);
            }
            Object.Destroy(obj);
        }
        /// <summary>
        /// Unlike UNET, which returns false when the object has no NetworkIdentity, this stub
        /// always returns true. Without a NetworkIdentity, the assignment to connectionToClient
        /// throws.
        /// </summary>
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            var id = player.GetComponent<NetworkIdentity>();
            id.connectionToClient = conn;
            if (localClientActive && conn.connectionId == 0)
            {
                id.isLocalPlayer = true;
                ClientScene.localPlayers.Add(new PlayerController { gameObject = player });
            }
            Spawn(player);
            return true;
        }
        // Server start: the scene's networked objects come alive and are spawned.
        internal static void SpawnObjects()
        {
            foreach (var g in UnityHost.objects.Where(g => g.sceneObject && !g.destroyed).ToList()) { g.SetActive(true); Spawn(g); }
        }
        internal static void Shutdown()
        {
            foreach (var id in spawned.ToList())
                if (id.gameObject.sceneObject) id.isServer = id.isClient = false;
                else Object.Destroy(id.gameObject);
            spawned.Clear(); connections.Clear(); handlers.Clear();
            active = localClientActive = false;
        }
        internal static void Reset()
        {
            active = localClientActive = NetworkClient.active = false;
            spawned.Clear(); connections.Clear(); handlers.Clear(); ClientScene.localPlayers.Clear();
        }
    }

    public class NetworkIdentity : MonoBehaviour
    {
        public bool isServer { get; internal set; }
        public bool isClient { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        public NetworkConnection connectionToClient { get; internal set; }
        public HashSet<NetworkConnection> observers { get; private set; } = new HashSet<NetworkConnection>();
        public void RebuildObservers(bool initialize)
        {
            var set = new HashSet<NetworkConnection>();
            bool custom = false;
            foreach (var b in GetComponents<NetworkBehaviour>()) custom |= b.OnRebuildObservers(set, initialize);
            observers = custom ? set : new HashSet<NetworkConnection>(NetworkServer.connections);
        }
    }

    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity Id => GetComponent<NetworkIdentity>();
        public bool isServer => Id.isServer;
        public bool isLocalPlayer => Id.isLocalPlayer;
        public NetworkConnection connectionToClient => Id.connectionToClient;
        protected uint syncVarDirtyBits { get; private set; }
        protected bool syncVarHookGuard { get; set; }
        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (EqualityComparer<T>.Default.Equals(value, fieldValue)) return;
            fieldValue = value; SetDirtyBit(dirtyBit);
        }
        public void SetDirtyBit(uint dirtyBit) => syncVarDirtyBits |= dirtyBit;
        public void ClearAllDirtyBits() => syncVarDirtyBits = 0;
        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnNetworkDestroy() { }
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
        public virtual float GetNetworkSendInterval() => 0.1f;
        public virtual bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initialize) => false;
    }

    public abstract class SyncListStruct<T> : IEnumerable<T> where T : struct
    {
        readonly List<T> items = new List<T>();
        public int Count => items.Count;
        public T this[int i] { get => items[i]; set => items[i] = value; }
        /// <summary>
        /// Items are only appended to the local list. Unlike UNET's SyncListStruct, no change is
        /// marked dirty or sent to clients.
        /// </summary>
        public void Add(T item) => items.Add(item);
        public void AddInternal(T item) => items.Add(item);
        public void Clear() => items.Clear();
        public T GetItem(int i) => items[i];
        public abstract void SerializeItem(NetworkWriter writer, T item);
        public abstract T DeserializeItem(NetworkReader reader);
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public GameObject playerPrefab;
        public List<GameObject> spawnPrefabs = new List<GameObject>();
        public string networkAddress = "localhost";
        public NetworkClient client;
        public bool isNetworkActive => NetworkServer.active || NetworkClient.active;
        void Awake() => singleton = this;

        public bool StartServer()
        {
            if (NetworkServer.active) return false;
            NetworkServer.active = true;
            OnStartServer();
            NetworkServer.SpawnObjects();
            return true;
        }
        public NetworkClient StartClient()
        {
            client = new NetworkClient();
            NetworkClient.active = true;
            OnStartClient(client);
            return client;
        }
        // The local client's connection reaches both sides on the next frame.
        public NetworkClient StartHost()
        {
            StartServer();
            var c = StartClient();
            NetworkServer.localClientActive = true;
            var toClient = new NetworkConnection { handlers = NetworkServer.handlers };
            var toServer = new NetworkConnection { handlers = c.handlers, peer = toClient };
            toClient.peer = toServer; c.connection = toServer;
            NetworkServer.connections.Add(toClient);
            UnityHost.next.Add(() =>
            {
                if (client != c || !NetworkServer.active) return;
                OnServerConnect(toClient);
                OnClientConnect(toServer);
            });
            return c;
        }
        public void StopServer() { if (!NetworkServer.active) return; OnStopServer(); NetworkServer.Shutdown(); }
        public void StopClient()
        {
            if (!NetworkClient.active) return;
            NetworkClient.active = NetworkServer.localClientActive = false;
            ClientScene.localPlayers.Clear();
            client = null;
            OnStopClient();
        }
        public void StopHost() { StopServer(); StopClient(); }

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnStopClient() { }
        public virtual void OnServerConnect(NetworkConnection conn) { }
        public virtual void OnClientConnect(NetworkConnection conn) { }
    }
}

namespace UnityEngine.Networking.NetworkSystem { public class EmptyMessage : MessageBase { } }
namespace UnityEngine.Networking.PlayerConnection { public class PlayerConnection : ScriptableObject { } }
