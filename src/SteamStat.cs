using UnityEngine;
using Steamworks;

//Steam achievements and stats (on the "Steam" object)
public class SteamStat : MonoBehaviour {
	//gold earned over all the games that gives ACH_GOLD
	public int goldForAchievement = 10000;

	//gold earned in the checkpoint: added to the stat "stat_gold"
	public void GoldCountAchievement(int gold) {
		int total;
		SteamUserStats.GetStat("stat_gold", out total);
		total += gold;
		SteamUserStats.SetStat("stat_gold", total);

		if(total >= goldForAchievement){
			SteamUserStats.SetAchievement("ACH_GOLD");
		}
		SteamUserStats.StoreStats();
	}

	public void CompleteLevel(int level) {
		SteamUserStats.SetAchievement("ACH_LEVEL_" + level);
		SteamUserStats.StoreStats();
	}
}
