using UnityEngine;

//Steam achievements and stats (on the "Steam" object)
public class SteamStat : MonoBehaviour {
	//gold earned in the checkpoint
	public void GoldCountAchievement(int gold) {
	}

	public void CompleteLevel(int level) {
	}
}
