using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//spawns an encounter of a checkpoint (on the server) when a player comes near, and tells the checkpoint when they are dead
public class SpawnManager : MonoBehaviour {
	//the enemies (AIControl characters), one of each is spawned
	public GameObject[] enemies;
	//where they appear, in turn; none: here
	public Transform[] spawnPoints;
	//a player this close makes the encounter spawn
	public float spawnDistance = 20f;
	//the spawned enemies walk these first
	public Transform[] waypoints;
	//the spawned enemies attack this rather than the players
	public Transform manualTarget;

	//the live enemies of this encounter (a boss and its adds included)
	public List<GameObject> SpawnedEnemy = new List<GameObject>();

	GameManager gameMgr;
	CheckPoint checkPoint;
	bool spawned;
	bool cleared;

	void Awake() {
		gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		checkPoint = transform.parent.GetComponent<CheckPoint>();
	}

	void Update() {
		if(!Network.isServer){
			return;
		}

		if(!spawned){
			foreach(GameObject player in gameMgr.AIplayerList){
				if(player && Vector3.Distance(player.transform.position, transform.position) < spawnDistance){
					Spawn();
					break;
				}
			}
			return;
		}

		for(int i = SpawnedEnemy.Count - 1; i >= 0; i--){
			GameObject e = SpawnedEnemy[i];
			if(!e || (e.GetComponent<CharController>() && e.GetComponent<CharController>().dead)){
				SpawnedEnemy.RemoveAt(i);
				if(checkPoint){
					checkPoint.EnemyDied();
				}
			}
		}

		if(SpawnedEnemy.Count == 0 && !cleared){
			cleared = true;
			if(checkPoint){
				checkPoint.SpawnManagerCleared(this);
			}
		}
	}

	void Spawn() {
		spawned = true;
		cleared = false;

		for(int i = 0; i < enemies.Length; i++){
			Transform point = transform;
			if(spawnPoints.Length > 0){
				point = spawnPoints[i % spawnPoints.Length];
			}

			Add(enemies[i], point.position, point.rotation);
		}

		if(waypoints.Length > 0 || manualTarget){
			StartCoroutine(GiveOrders(new List<GameObject>(SpawnedEnemy)));
		}
	}

	//server: one more enemy of this encounter
	public GameObject Add(GameObject prefab, Vector3 position, Quaternion rotation) {
		GameObject o = Network.Instantiate(prefab, position, rotation, 0) as GameObject;
		o.GetComponent<CharController>().spawnManager = this;
		SpawnedEnemy.Add(o);
		return o;
	}

	//once the enemies have started (AIControl.Start draws the weapon and makes them idle): the walk, the target
	IEnumerator GiveOrders(List<GameObject> spawnedEnemies) {
		yield return null;
		foreach(GameObject o in spawnedEnemies){
			if(!o){
				continue;
			}
			if(waypoints.Length > 0){
				o.GetComponent<AIControl>().FollowWaypoints(waypoints);
			}
			if(manualTarget){
				o.GetComponent<AIControl>().SetManualTarget(manualTarget);
			}
		}
	}

	//players are far (or the checkpoint restarts): put the enemies back, to spawn again when a player comes near
	public void Reset() {
		List<GameObject> toRemove = new List<GameObject>(SpawnedEnemy);
		SpawnedEnemy.Clear();
		spawned = false;
		cleared = false;

		if(Network.isServer){
			foreach(GameObject e in toRemove){
				if(e){
					//a boss tears its fight down first
					CharController c = e.GetComponent<CharController>();
					if(c && c.bossAIScript){
						c.bossAIScript.End();
					}
					Network.Destroy(e);
				}
			}
		}
	}
}
