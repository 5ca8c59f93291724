// Stand-in for UNET's NetworkManager, NetworkServer, NetworkClient and NetworkConnection (UnityEngine.Networking): host mode
// inside one process. StartClient with no server of this process stays unconnected: a remote transport is not rebuilt.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        public int connectionId;
        internal NetworkClient localClient;
        internal GameObject player;
    }

    public class NetworkClient
    {
        public static bool active { get; internal set; }
        internal readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        internal NetworkConnection toServer;

        public NetworkConnection connection { get; internal set; }
        public bool isConnected { get { return toServer != null; } }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }
        public bool Send(short msgType, MessageBase msg)
        {
            // Reaches only the server of this process, and its handler runs before Send returns;
            // UNET sends over the transport. Here Send gives false with no connection, no server
            // or no handler for the type.
            return isConnected && NetworkServer.active && NetworkMessage.Deliver(NetworkServer.handlers, msgType, msg, toServer);
        }
    }

    public static class NetworkServer
    {
        internal static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        internal static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
        internal static readonly List<GameObject> spawned = new List<GameObject>();
        static uint nextId;

        public static bool active { get; internal set; }
        public static bool localClientActive { get; internal set; }

        internal static void Reset()
        {
            active = localClientActive = false;
            handlers.Clear();
            connections.Clear();
            spawned.Clear();
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }

        public static bool SendToClient(int connectionId, short msgType, MessageBase msg)
        {
            NetworkConnection conn = connections.FirstOrDefault(c => c.connectionId == connectionId);
            return conn != null && conn.localClient != null && NetworkMessage.Deliver(conn.localClient.handlers, msgType, msg, conn.localClient.connection);
        }

        public static void Spawn(GameObject obj)
        {
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            // An object without a NetworkIdentity is still recorded, with no id, where UNET logs
            // an error and does not spawn it; nothing is sent to clients here.
            if (identity != null) identity.id = new NetworkInstanceId(++nextId);
            spawned.Add(obj);
        }

        public static void Destroy(GameObject obj) { Object.Destroy(obj); }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            NetworkIdentity identity = player.GetComponent<NetworkIdentity>();
            if (conn == null || identity == null) return false;
            identity.owner = conn;
            identity.localPlayer = conn.localClient != null;
            conn.player = player;
            Spawn(player);
            return true;
        }

        /// <summary>The new object becomes the connection's player (its local player on the host's own connection).</summary>
        public static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            if (conn != null && conn.player != null) conn.player.GetComponent<NetworkIdentity>().localPlayer = false;
            return AddPlayerForConnection(conn, player, playerControllerId);
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public GameObject playerPrefab;
        public List<GameObject> spawnPrefabs = new List<GameObject>();
        public NetworkMatch matchMaker;
        [System.NonSerialized] public NetworkClient client;

        public int numPlayers { get { return NetworkServer.connections.Count(c => c.player != null); } }

        internal static void ResetAll()
        {
            NetworkServer.Reset();
            NetworkClient.active = false;
            singleton = null;
        }

        void Awake() { singleton = this; }

        /// <summary>The server starts, then its own client connects to it and, as in UNET, asks for its player.</summary>
        public NetworkClient StartHost()
        {
            // Connecting and asking for the player both happen inside this call, while in UNET the
            // local client connects on a later update.
            NetworkServer.Reset();
            NetworkServer.active = true;
            OnStartServer();
            client = new NetworkClient { connection = new NetworkConnection() };
            var onServer = new NetworkConnection { localClient = client };
            client.toServer = onServer;
            NetworkServer.connections.Add(onServer);
            NetworkServer.localClientActive = NetworkClient.active = true;
            OnClientConnect(client.connection);
            return client;
        }

        public NetworkClient StartClient()
        {
            client = new NetworkClient { connection = new NetworkConnection() };
            NetworkClient.active = true;
            return client;
        }

        /// <summary>Ends server and client and removes what the server spawned.</summary>
        public void StopHost()
        {
            foreach (GameObject obj in NetworkServer.spawned) Destroy(obj);
            NetworkServer.Reset();
            StopClient();
        }

        public void StopClient()
        {
            NetworkClient.active = false;
            client = null;
        }

        public void StopMatchMaker()
        {
            if (matchMaker != null) Destroy(matchMaker);
            matchMaker = null;
        }

        public virtual void OnStartServer() { }

        public virtual void OnClientConnect(NetworkConnection conn)
        {
            if (client != null && client.isConnected) OnServerAddPlayer(client.toServer, 0);
        }

        /// <summary>Spawns playerPrefab at a start position as the connection's player.</summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            // A prefab without a NetworkIdentity is still instantiated and then refused by
            // AddPlayerForConnection, where UNET logs an error before instantiating anything.
            if (playerPrefab == null) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager."); return; }
            NetworkStartPosition[] starts = FindObjectsOfType<NetworkStartPosition>();
            Transform start = starts.Length == 0 ? null : starts[Random.Range(0, starts.Length)].transform;
            GameObject player = start == null ? Instantiate(playerPrefab, Vector3.zero, Quaternion.identity)
                : Instantiate(playerPrefab, start.position, start.rotation);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }
    }
}
