using UnityEngine;
using System.Collections.Generic;

//one objective of a level; its children are checkpoint1..N (kill) and Objects/Clicker1..N (click)
//the checkpoint's own position and rotation are where the players (re)spawn
public class CheckPoint : MonoBehaviour {
	//kill N enemies, kill a named one, click N objects, hold out for a time
	public enum ObjectiveType {kill, named, click, time}

	public ObjectiveType objective;
	//N for kill (spawn managers checkpoint1..N to clear), click (Clicker1..N) and time (seconds)
	public int objectiveParam;
	public string objectiveName;
	public string objectiveNameFR;
	public string sayOnstart;
	public string sayOnstartFR;
	//index into GameManager.musics
	public int music;
	//the target of a named objective: the child spawn manager of the named enemy
	public GameObject named;
	//reset the level (enemies, crates) when the objective is done
	public bool deleteOnComplete;
	//free roam: kills for each star of the wanted level
	public int killsPerStar = 10;

	public int killCounter;
	public int clickCounter;
	//Time.time when the objective started
	public float startTime;

	//the explosive crates spawned for this checkpoint
	public List<GameObject> explosiveCrates = new List<GameObject>();

	GameManager gameMgr;
	//Init'ed and not done yet
	bool running;
	int wantedLevel;

	public Vector3 GetSpawnPosition() {
		return transform.position;
	}

	public Quaternion GetSpawnRotation() {
		return transform.rotation;
	}

	/// <summary>
	/// running becomes true only here, so Update and the server callbacks do nothing before Init,
	/// and gameMgr is set before ShowProgress reads it.
	/// </summary>
	public void Init() {
		gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		killCounter = 0;
		clickCounter = 0;
		startTime = Time.time;
		running = true;

		foreach(Transform child in transform){
			child.gameObject.SetActive(true);
		}
		// The crates are grandchildren, so the loop above misses them. Those disabled in an
		// earlier run are turned back on here.
		Transform objects = transform.FindChild("Objects");
		if(objects){
			foreach(Transform clicker in objects){
				clicker.gameObject.SetActive(true);
			}
		}

		foreach(ExplosiveCrateSpawner spawner in GetComponentsInChildren<ExplosiveCrateSpawner>(true)){
			spawner.Spawn();
		}

		// Only the server broadcasts. RPCMode.All also runs the call on the server, so wantedLevel
		// is stored there too.
		if(Network.isServer && FreeRoam()){
			networkView.RPC("SetWantedLevel", RPCMode.All, 0);
		}
	}

	public void Reset() {
		running = false;
		killCounter = 0;
		clickCounter = 0;

		foreach(SpawnManager sm in GetComponentsInChildren<SpawnManager>(true)){
			sm.Reset();
		}

		// The server removes the crates for everyone, while clients only clear their list.
		// Destroyed entries are skipped.
		if(Network.isServer){
			foreach(GameObject crate in explosiveCrates){
				if(crate){
					Network.Destroy(crate);
				}
			}
		}
		explosiveCrates.Clear();
	}

	void Update() {
		if(!running || FreeRoam()){
			return;
		}

		if(objective == ObjectiveType.time){
			//the clock stops while the game doesn't run (intro, boss intro)
			if(!gameMgr.selfPlayer || !gameMgr.selfPlayer.GetComponent<PlayerControl>().gameIsRunning || gameMgr.paused){
				// Pushing startTime forward leaves paused frames out. A 30-second hold-out with a
				// 5-second intro completes 35 seconds after Init.
				startTime += Time.deltaTime;
			}
			// Only the server completes; clients just show the clock.
			if(Network.isServer && Time.time - startTime >= objectiveParam){
				Complete();
				return;
			}
		}

		ShowProgress();
	}

	void OnDisable() {
		if(gameMgr && gameMgr.uimgr){
			gameMgr.uimgr.missionTitleText.text = string.Empty;
		}
	}

	//the objective line of the HUD
	void ShowProgress() {
		string t = objectiveName;
		if(PlayerPrefs.GetString("lang") == "fr"){
			t = objectiveNameFR;
		}

		if(objective == ObjectiveType.kill){
			t += "  " + killCounter + "/" + objectiveParam;
		}
		else if(objective == ObjectiveType.click){
			t += "  " + clickCounter + "/" + objectiveParam;
		}
		else if(objective == ObjectiveType.time){
			// Rounding up shows 0:30 at the start and 0:00 only at the end. With 75.2 seconds left
			// it shows 1:16.
			int left = Mathf.Max(0, Mathf.CeilToInt(objectiveParam - (Time.time - startTime)));
			t += "  " + (left / 60) + ":" + (left % 60).ToString("00");
		}

		if(gameMgr.uimgr.missionTitleText.text != t){
			gameMgr.uimgr.missionTitleText.text = t;
		}
	}

	//server: the objective is done
	void Complete() {
		running = false;
		gameMgr.ReachedCheckpoint(deleteOnComplete);
	}

	bool FreeRoam() {
		return gameMgr && gameMgr.gameParams && gameMgr.gameParams.custoGameMode == GameParams.CustomGameMode._WantedLevel;
	}

	//server: all the enemies of one of its spawn managers are dead
	public void SpawnManagerCleared(SpawnManager sm) {
		if(!running || FreeRoam()){
			return;
		}

		// Spawn managers with other names, like the leader's, don't count toward a kill objective.
		if((objective == ObjectiveType.kill && sm.name.StartsWith("checkpoint")) || (objective == ObjectiveType.named && sm.gameObject == named)){
			// RPCMode.All includes the server, so the counters rise on every machine.
			networkView.RPC("ObjectiveDone", RPCMode.All, sm.name);
		}
	}

	//server: one of its enemies died (free roam counts them for the wanted level)
	public void EnemyDied() {
		if(!FreeRoam()){
			return;
		}

		killCounter++;
		// This is integer division: with killsPerStar 10, 25 kills give two stars. killsPerStar
		// must be above zero.
		int level = Mathf.Min(killCounter / killsPerStar, gameMgr.uimgr.wantedStars.Length);
		if(level != wantedLevel){
			networkView.RPC("SetWantedLevel", RPCMode.All, level);
		}
	}

	//an object of Objects/ was clicked (ObjectToClick)
	public void ObjectClicked(GameObject clicker) {
		if(Network.isServer){
			ClickerClicked(clicker.name);
		}
		else{
			networkView.RPC("ClickerClicked", RPCMode.Server, clicker.name);
		}
	}

	[RPC]
	void ClickerClicked(string n) {
		// Only an active clicker counts, and ObjectiveDone disables it. A click checkpoint needs
		// an Objects child holding a child named n.
		if(running && objective == ObjectiveType.click && transform.FindChild("Objects").FindChild(n).gameObject.activeSelf){
			networkView.RPC("ObjectiveDone", RPCMode.All, n);
		}
	}

	//one part of the objective is done ("checkpointN" cleared or "ClickerN" clicked)
	[RPC]
	void ObjectiveDone(string n) {
		RemoteDisableCheckpoint(n);

		// Named objectives raise killCounter too, and the server completes them on the first call.
		if(objective == ObjectiveType.click){
			clickCounter++;
		}
		else{
			killCounter++;
		}

		if(Network.isServer){
			if(objective == ObjectiveType.named
			|| (objective == ObjectiveType.kill && killCounter >= objectiveParam)
			|| (objective == ObjectiveType.click && clickCounter >= objectiveParam)){
				Complete();
			}
		}
	}

	//on a client: disables the child that the server completed ("checkpointN" or "ClickerN")
	public void RemoteDisableCheckpoint(string n) {
		Transform t;
		if(n.StartsWith("Clicker")){
			t = transform.FindChild("Objects").FindChild(n);
		}
		else{
			t = transform.FindChild(n);
		}
		// n must name an existing child, or t is null here.
		t.gameObject.SetActive(false);
	}

	//a client asks the server for the free-roam wanted level (GameManager sends it to itself)
	[RPC]
	void WhatIsTheWantedLevel() {
		if(Network.isServer){
			networkView.RPC("SetWantedLevel", RPCMode.All, wantedLevel);
		}
		else{
			networkView.RPC("WhatIsTheWantedLevel", RPCMode.Server);
		}
	}

	[RPC]
	void SetWantedLevel(int n) {
		wantedLevel = n;
		gameMgr.uimgr.SetWantedStars(n);
	}
}
