/*
 * Keeps a session's settings on an object that survives scene loads; NetworkManager finds it by
 * name to decide whether to host or join.
 */
using UnityEngine;

public class GameParams : MonoBehaviour {

	public static class CustomGameMode {
		public const int _WantedLevel = 1;
	}

	public int diff;
	public bool coop;
	public bool isServer = true;
	public bool openGame;
	/// <summary>
	/// A numeric value is read as a Steam lobby unless directConnect is set; otherwise it is the
	/// address joined.
	/// </summary>
	public string serverIp = string.Empty;
	public bool directConnect;
	public int chapterStart = 1;
	public int checkPointStart;
	public string playerName = string.Empty;

	//custom game (coop)
	public int custoHeart = 3;
	public int custoWeaponType;
	public int custoWeaponQuality;
	public int custoGameMode;
	public int custoMoneyDrop = 1;
	public int custoCamera;
	public int custoBulletKinetic;
	public int custoBaseStats;
	public int custoGravity;
	public int custoNight;
	public int custoRandomSpawn;
	public int custoInertia = 1;

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}
}
