// Stand-in for Steamworks.NET: the Steam client isn't running here. SteamUserStats keeps achievements and stats
// in memory so they read back; SteamFriends has no friends; SteamMatchmaking finds no lobby.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public struct CSteamID
	{
		public ulong m_SteamID;

		public CSteamID(ulong id) { m_SteamID = id; }

		public static readonly CSteamID Nil = new CSteamID(0);
		public static bool operator ==(CSteamID a, CSteamID b) { return a.m_SteamID == b.m_SteamID; }
		public static bool operator !=(CSteamID a, CSteamID b) { return !(a == b); }
		public override bool Equals(object o) { return o is CSteamID && this == (CSteamID)o; }
		public override int GetHashCode() { return m_SteamID.GetHashCode(); }
		public override string ToString() { return m_SteamID.ToString(); }
	}

	public enum EFriendFlags { k_EFriendFlagImmediate = 4 }

	public struct FriendGameInfo_t
	{
		public ulong m_gameID;
		public CSteamID m_steamIDLobby;
	}

	public struct LobbyMatchList_t
	{
		public uint m_nLobbiesMatching;
	}

	public delegate void APIDispatchDelegate<T>(T result, bool ioFailure);

	// The answer to a Steam call; no call is made here, so it never comes.
	public class CallResult<T>
	{
		readonly APIDispatchDelegate<T> handler;

		CallResult(APIDispatchDelegate<T> handler) { this.handler = handler; }

		public static CallResult<T> Create(APIDispatchDelegate<T> handler) { return new CallResult<T>(handler); }
	}

	public static class SteamFriends
	{
		/// <summary>
		/// The operating system's user name here, where Steam gives the player's Steam persona
		/// name.
		/// </summary>
		public static string GetPersonaName() { return Environment.UserName; }
		public static int GetFriendCount(EFriendFlags flags) { return 0; }
		public static CSteamID GetFriendByIndex(int i, EFriendFlags flags) { return CSteamID.Nil; }
		public static bool GetFriendGamePlayed(CSteamID friend, out FriendGameInfo_t info)
		{
			info = new FriendGameInfo_t();
			return false;
		}
		public static string GetFriendPersonaName(CSteamID friend) { return ""; }
	}

	public static class SteamUtils
	{
		public static uint GetAppID() { return 0; }
	}

	public static class SteamMatchmaking
	{
		public static CSteamID GetLobbyByIndex(int i) { return CSteamID.Nil; }
		public static string GetLobbyData(CSteamID lobby, string key) { return ""; }
	}

	public static class SteamUserStats
	{
		static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
		static readonly HashSet<string> achievements = new HashSet<string>();

		/// <summary>
		/// Any name succeeds here, while Steam returns false for a stat the app does not define.
		/// </summary>
		public static bool SetStat(string name, int value) { stats[name] = value; return true; }
		public static bool GetStat(string name, out int value) { return stats.TryGetValue(name, out value); }
		public static bool SetAchievement(string name) { achievements.Add(name); return true; }
		public static bool GetAchievement(string name, out bool achieved)
		{
			achieved = achievements.Contains(name);
			return true;
		}
		/// <summary>
		/// Nothing is uploaded: values last only for this run, unlike Steam, which sends them to
		/// its servers.
		/// </summary>
		public static bool StoreStats() { return true; }
	}
}
