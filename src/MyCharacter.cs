using UnityEngine;

public class MyCharacter : MonoBehaviour {

	//total score, label ("heart", "donzelle", "whiteflag", ...), world position of the pop-up, points added
	public delegate void UIEventHandler11(int score, string msg, Vector3 worldPos, int val);
	public static event UIEventHandler11 onScoreChange;
	//combo, label ("" = no pop-up), world position of the pop-up, points added
	public delegate void UIEventHandler12(int combo, string msg, Vector3 worldPos, int val);
	public static event UIEventHandler12 onComboChange;
	public delegate void UIEventHandler13(float f);
	public static event UIEventHandler13 onSetComboMarker;

	//hit chain, reset by a missed shot
	public int chain;
	public int missedShot;
	public int highestCombo;
	public int nDeath;
	public int checkPointDeath;
	//the mission clock runs
	public bool missionRunning;

	public void StartMission(int level) {
	}

	public void StopMission() {
	}

	public void SaveCheckPointScore() {
	}

	public void AddPointNoCombo(int points, string msg, Vector3 worldPos) {
	}

	public void IncreaseCombo(int n, string msg, Vector3 worldPos) {
	}

	public int GetScore() {
		return 0;
	}

	//seconds
	public float GetTime() {
		return 0f;
	}

	//percent of shots that hit, 0-100
	public float getAccuracy() {
		return 0f;
	}

	public void saveBestScore(int mission) {
	}

	public void saveBestTime(int mission) {
	}

	public int GetBestScore(int mission) {
		return 0;
	}

	//seconds
	public float GetBestTime(int mission) {
		return 0f;
	}
}
