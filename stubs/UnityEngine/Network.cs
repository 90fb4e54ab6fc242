// Stand-in for Unity 4's legacy networking, loopback: no socket is opened; this machine is player 0, RPCs run here when their target includes it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPCAttribute : Attribute { }

	public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }

	public enum NetworkConnectionError
	{
		NoError = 0,
		ConnectionFailed = 15
	}

	public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }
	public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }

	public struct NetworkPlayer
	{
		internal int index;

		internal NetworkPlayer(int index) { this.index = index; }

		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public struct NetworkViewID
	{
		internal int id;

		internal NetworkViewID(int id) { this.id = id; }

		public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
		public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
		public override bool Equals(object o) { return o is NetworkViewID && ((NetworkViewID)o).id == id; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return "AllocatedID: " + id; }
	}

	public class NetworkView : Behaviour
	{
		NetworkViewID id = Network.AllocateViewID();
		internal NetworkPlayer ownerPlayer;

		public NetworkViewID viewID { get { return id; } set { id = value; } }
		public NetworkPlayer owner { get { return ownerPlayer; } }
		public bool isMine { get { return ownerPlayer == Network.player; } }

		// The view with that id among the scene's objects, or null.
		public static NetworkView Find(NetworkViewID viewID)
		{
			foreach (GameObject go in PlayerLoop.SceneObjects())
				foreach (Component c in go.components)
					if (c is NetworkView && !c.destroyed && ((NetworkView)c).id == viewID) return (NetworkView)c;
			return null;
		}

		// Runs the [RPC] method here when the target includes this machine; what is meant for others is dropped.
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer)) Run(name, args);
		}
		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			if (target == Network.player) Run(name, args);
		}

		void Run(string name, object[] args)
		{
			args = args ?? new object[0];
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = Find(c.GetType(), name, args.Length);
				if (m == null) continue;
				received = true;
				try { m.Invoke(c, args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				catch (ArgumentException e) { Debug.LogException(e); }
			}
			if (!received) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + go.name + "'");
		}

		// The [RPC] method of that name taking that many arguments.
		static MethodInfo Find(Type t, string name, int argCount)
		{
			for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || !m.IsDefined(typeof(RPCAttribute), true)) continue;
					if (m.GetParameters().Length == argCount) return m;
				}
			return null;
		}
	}

	public static class Network
	{
		static int lastViewID, lastPlayer;

		public static NetworkPeerType peerType { get; private set; }
		public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
		public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
		public static NetworkPlayer player { get { return new NetworkPlayer(0); } }
		public static bool isMessageQueueRunning = true;
		public static string natFacilitatorIP = "";
		public static int natFacilitatorPort = 50005;

		public static NetworkViewID AllocateViewID() { return new NetworkViewID(++lastViewID); }

		// This machine becomes the server; OnServerInitialized is sent at the end of the frame.
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			peerType = NetworkPeerType.Server;
			PlayerLoop.AtEndOfFrame(delegate { SendToAll("OnServerInitialized", null, false); });
			return NetworkConnectionError.NoError;
		}

		// No server answers at any address: OnFailedToConnect is sent at the end of the frame.
		public static NetworkConnectionError Connect(string ip, int remotePort)
		{
			peerType = NetworkPeerType.Connecting;
			PlayerLoop.AtEndOfFrame(delegate
			{
				peerType = NetworkPeerType.Disconnected;
				SendToAll("OnFailedToConnect", NetworkConnectionError.ConnectionFailed, true);
			});
			return NetworkConnectionError.NoError;
		}
		public static NetworkConnectionError Connect(string guid) { return Connect(guid, 0); }

		public static void Disconnect() { Disconnect(200); }
		public static void Disconnect(int timeout)
		{
			bool wasConnected = isServer || isClient;
			peerType = NetworkPeerType.Disconnected;
			if (wasConnected) SendToAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected, true);
		}

		// Instantiates the prefab here and gives each NetworkView of the copy a new view id.
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			Object copy = Object.Instantiate(prefab, position, rotation);
			GameObject go = copy as GameObject ?? ((Component)copy).gameObject;
			foreach (NetworkView v in go.GetComponentsInChildren<NetworkView>(true))
			{
				v.viewID = AllocateViewID();
				v.ownerPlayer = player;
			}
			return copy;
		}

		public static void Destroy(GameObject go) { Object.Destroy(go); }

		// No RPC is buffered here: there is nothing to remove.
		public static void RemoveRPCs(NetworkViewID viewID) { }
		public static void RemoveRPCs(NetworkPlayer player) { }
		// No other player's objects are ever here: there is nothing of theirs to destroy.
		public static void DestroyPlayerObjects(NetworkPlayer player) { }

		// The far side of the loopback, which the tests drive: a player joins this server, or leaves it.
		public static NetworkPlayer Join()
		{
			NetworkPlayer p = new NetworkPlayer(++lastPlayer);
			SendToAll("OnPlayerConnected", p, true);
			return p;
		}
		public static void Leave(NetworkPlayer p) { SendToAll("OnPlayerDisconnected", p, true); }

		// Sends a message to every MonoBehaviour of the scene's active objects.
		static void SendToAll(string method, object arg, bool hasArg)
		{
			foreach (GameObject go in PlayerLoop.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && c.awoken) PlayerLoop.Call(c, method, arg, hasArg);
		}

		internal static void Reset()
		{
			peerType = NetworkPeerType.Disconnected;
			isMessageQueueRunning = true;
			lastViewID = 0;
			lastPlayer = 0;
		}
	}

	// The master server lists no host.
	public static class MasterServer
	{
		public static string ipAddress = "";
		public static int port = 23466;

		public static void RegisterHost(string gameTypeName, string gameName) { }
	}

	// No address answers a ping: done at once, time -1.
	public sealed class Ping
	{
		public Ping(string address) { }

		public bool isDone { get { return true; } }
		public int time { get { return -1; } }
	}
}
