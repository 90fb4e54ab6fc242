using UnityEngine;

//the local player's score, combo and mission clock
public class MyCharacter : MonoBehaviour {

	//total score, label ("heart", "donzelle", "whiteflag", ...), world position of the pop-up, points added
	public delegate void UIEventHandler11(int score, string msg, Vector3 worldPos, int val);
	public static event UIEventHandler11 onScoreChange;
	//combo, label ("" = no pop-up), world position of the pop-up, points added
	public delegate void UIEventHandler12(int combo, string msg, Vector3 worldPos, int val);
	public static event UIEventHandler12 onComboChange;
	//what is left of the combo's time, 1 to 0
	public delegate void UIEventHandler13(float f);
	public static event UIEventHandler13 onSetComboMarker;

	//hit chain, reset by a missed shot
	public int chain;
	public int missedShot;
	public int shotFired;
	//the score multiplier, 1 and up
	public int combo = 1;
	public int highestCombo;
	public int nDeath;
	public int checkPointDeath;
	//the mission clock runs
	public bool missionRunning;
	//seconds before the combo drops by one
	public float comboTime = 5f;
	//consecutive hits that raise the combo
	public int chainForCombo = 5;

	int score;
	int checkPointScore;
	float missionTime;
	float lastComboTime;
	int lastHitShot = -1;

	void Update() {
		if(!missionRunning){
			return;
		}
		missionTime += Time.deltaTime;
		if(combo > 1){
			float left = 1f - (Time.time - lastComboTime)/comboTime;
			if(left <= 0){
				combo--;
				lastComboTime = Time.time;
				if(onComboChange != null) onComboChange(combo, "", transform.position, 0);
				left = 1f;
			}
			if(onSetComboMarker != null) onSetComboMarker(left);
		}
	}

	public void StartMission(int level) {
		score = 0;
		checkPointScore = 0;
		missionTime = 0;
		combo = 1;
		highestCombo = 1;
		chain = 0;
		missedShot = 0;
		shotFired = 0;
		nDeath = 0;
		checkPointDeath = 0;
		missionRunning = true;
		if(onScoreChange != null) onScoreChange(score, "", transform.position, 0);
		if(onComboChange != null) onComboChange(combo, "", transform.position, 0);
	}

	public void StopMission() {
		missionRunning = false;
	}

	public void SaveCheckPointScore() {
		checkPointScore = score;
	}

	//back to the score the checkpoint started with (the checkpoint restarts)
	public void LoadCheckPointScore() {
		score = checkPointScore;
		ResetCombo();
		if(onScoreChange != null) onScoreChange(score, "", transform.position, 0);
	}

	public void AddPointNoCombo(int points, string msg, Vector3 worldPos) {
		score += points;
		if(onScoreChange != null) onScoreChange(score, msg, worldPos, points);
	}

	//points times the combo
	public void AddPoint(int points, string msg, Vector3 worldPos) {
		AddPointNoCombo(points*combo, msg, worldPos);
	}

	public void IncreaseCombo(int n, string msg, Vector3 worldPos) {
		combo += n;
		if(combo > highestCombo) highestCombo = combo;
		lastComboTime = Time.time;
		if(onComboChange != null) onComboChange(combo, msg, worldPos, n);
	}

	//the player was hit
	public void ResetCombo() {
		chain = 0;
		if(combo == 1){
			return;
		}
		combo = 1;
		if(onComboChange != null) onComboChange(combo, "", transform.position, 0);
	}

	//a shot of this player hit an enemy; the pellets of one shot count once
	public void AddHit(int shotID, Vector3 worldPos) {
		if(shotID == lastHitShot){
			return;
		}
		lastHitShot = shotID;
		chain++;
		if(chain%chainForCombo == 0){
			IncreaseCombo(1, "+1", worldPos);
		}
	}

	public int GetScore() {
		return score;
	}

	//seconds
	public float GetTime() {
		return missionTime;
	}

	//percent of shots that hit, 0-100
	public float getAccuracy() {
		if(shotFired == 0){
			return 0f;
		}
		return (shotFired - missedShot)*100f/shotFired;
	}

	public void saveBestScore(int mission) {
		if(score > PlayerPrefs.GetInt("scoremission" + mission)){
			PlayerPrefs.SetInt("scoremission" + mission, score);
		}
	}

	public void saveBestTime(int mission) {
		if(!PlayerPrefs.HasKey("timemission" + mission) || missionTime < PlayerPrefs.GetFloat("timemission" + mission)){
			PlayerPrefs.SetFloat("timemission" + mission, missionTime);
		}
	}

	public int GetBestScore(int mission) {
		return PlayerPrefs.GetInt("scoremission" + mission);
	}

	//seconds
	public float GetBestTime(int mission) {
		return PlayerPrefs.GetFloat("timemission" + mission);
	}
}
