// Stand-in for UNET (UnityEngine.Networking), part of the Unity engine: identities, NetworkBehaviour's sync-var and
// command/RPC plumbing, and the attributes. There is no weaver: [Command]/[ClientRpc] methods run where they are called.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public struct NetworkInstanceId
    {
        public NetworkInstanceId(uint value) { Value = value; }
        public uint Value { get; }
        public override string ToString() { return Value.ToString(); }
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        [NonSerialized] internal NetworkInstanceId id;
        [NonSerialized] internal bool localPlayer;
        [NonSerialized] internal NetworkConnection owner;

        public NetworkInstanceId netId { get { return id; } }
        public bool isLocalPlayer { get { return localPlayer; } }
        public NetworkConnection connectionToClient { get { return owner; } }
    }

    public class NetworkStartPosition : MonoBehaviour { }

    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);
        static readonly Dictionary<int, CmdDelegate> commands = new Dictionary<int, CmdDelegate>(), rpcs = new Dictionary<int, CmdDelegate>();
        [NonSerialized] uint dirtyBits;

        NetworkIdentity identity { get { return GetComponent<NetworkIdentity>(); } }
        public bool isLocalPlayer { get { return identity.isLocalPlayer; } }
        /// <summary>In host mode inside one process every object lives on the server while it runs.</summary>
        public bool isServer { get { return NetworkServer.active; } }
        public NetworkConnection connectionToClient { get { return identity.connectionToClient; } }
        protected uint syncVarDirtyBits { get { return dirtyBits; } }
        protected bool syncVarHookGuard { get; set; }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (EqualityComparer<T>.Default.Equals(value, fieldValue)) return;
            dirtyBits |= dirtyBit;
            fieldValue = value;
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { commands[cmdHash] = func; }
        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { rpcs[cmdHash] = func; }

        /// <summary>A command reaches the server of this process, if one runs; a remote server is not rebuilt.</summary>
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (NetworkServer.active) Deliver(commands, writer);
            else Debug.LogError("Send command attempted with no server running: " + cmdName);
        }

        /// <summary>An RPC runs on this host's own client, the one client of this process.</summary>
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (NetworkClient.active) Deliver(rpcs, writer);
        }

        void Deliver(Dictionary<int, CmdDelegate> table, NetworkWriter writer)
        {
            var reader = new NetworkReader(writer.ToArray());
            reader.ReadInt16();
            reader.ReadInt16();
            int hash = (int)reader.ReadPackedUInt32();
            reader.ReadNetworkId();
            if (table.TryGetValue(hash, out CmdDelegate func)) func(this, reader);
        }
    }

    public static class NetworkCRC
    {
        public static void RegisterBehaviour(string name, int channel) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }
}

namespace UnityEngine.Networking.Match
{
    /// <summary>The match-making session, ended by NetworkManager.StopMatchMaker; no match-making service is rebuilt.</summary>
    public class NetworkMatch : MonoBehaviour { }
}
