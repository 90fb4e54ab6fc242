using UnityEngine;
using System.Collections.Generic;

//one objective of a level; its children are checkpoint1..N (kill) and Objects/Clicker1..N (click)
public class CheckPoint : MonoBehaviour {
	//kill N enemies, kill a named one, click N objects, hold out for a time
	public enum ObjectiveType {kill, named, click, time}

	public ObjectiveType objective;
	//N for kill, click and time
	public int objectiveParam;
	public string objectiveName;
	public string sayOnstart;
	public string sayOnstartFR;
	//index into GameManager.musics
	public int music;
	//the target of a named objective
	public GameObject named;

	public int killCounter;
	public int clickCounter;
	//Time.time when the objective started
	public float startTime;

	//the explosive crates spawned for this checkpoint
	public List<GameObject> explosiveCrates = new List<GameObject>();

	public Vector3 GetSpawnPosition() {
		return Vector3.zero;
	}

	public Quaternion GetSpawnRotation() {
		return Quaternion.identity;
	}

	public void Init() {
	}

	public void Reset() {
	}

	//on a client: disables the child that the server completed ("checkpointN" or "ClickerN")
	public void RemoteDisableCheckpoint(string n) {
	}

	//a client asks the server for the free-roam wanted level
	[RPC]
	void WhatIsTheWantedLevel() {
	}
}
