/*
 * Runs a boss fight that keeps spawning coyote adds at random spawn points and damages the boss by
 * one point each time an add dies. Awake registers the script and calls DelayedStart, which runs
 * ScriptStart after startDelay. ScriptStart resets the counters and starts Fight, which every five
 * seconds spawns nSpawn coyotes while fewer than ten spawned enemies exist. addDied enlarges the
 * batch as kills add up, and BossDead stops Fight and damages every surviving enemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;




public class CoyotePackBossScript : BossAIScript {
	
	int hitCounter = 0;
	AIControl ai;
	Vector3 startPos;
	public GameObject coyotePrefab;
	
	bool debug = false;
	
	int killCounter = 0;
	
	int totalHpLoss = 0;
	int prevHp = 0;
	bool gotTotalHP = false;
	int totalHP;
	
	int nSpawn = 2;
	
	public void Awake(){
		gameObject.GetComponent<CharController>().bossAIScript = this;
		gameObject.GetComponent<AIControl>().gameMgr.currentBossScript = this;
		
		startPos = transform.position;
		ai = GetComponent<AIControl>();
		ai.enabled = false;
		
		DelayedStart();
	}
	
	public override void DelayedStart(){
		base.Invoke("ScriptStart",startDelay);
	}
	
	IEnumerator Fight(){
		
		if(GetComponent<CharController>().spawnManager == null){
			yield return 0;
		}
		
		yield return new WaitForSeconds(2.0f);
		
		while(true){
			// The cap is checked before a whole batch spawns, so the count can pass ten: nine
			// enemies plus a batch of two gives eleven.
			if(GetComponent<CharController>().spawnManager.SpawnedEnemy.Count < 10){
				SpawnCoyote(nSpawn);
			}
			
			yield return new WaitForSeconds(5.0f);
		}	
		
	}
	
	public override void addDied(){
		GetComponent<CharController>().DoDamage(transform.position,1,transform.position,Network.player,true,false,false,0,false,-1,false,false);
		
		killCounter++;
		
		// The counter must exceed ten, so the batch grows on every eleventh kill: two coyotes at
		// first, three after kill 11, four after kill 22.
		if(killCounter > 10){
			nSpawn ++;
			killCounter = 0;
		}
				
	}
	
	void SpawnCoyote(int n){
		for(int i = 0 ; i < n ; i++ ){
			GameObject o = Network.Instantiate(coyotePrefab,ai.gameMgr.CoyotePackSpawns[Random.Range(0,ai.gameMgr.CoyotePackSpawns.Length)].transform.position,Quaternion.identity,0) as GameObject;
			o.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
			o.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(o);
			o.GetComponent<CharController>().isAddCreature = true;
		}
	}
	
	public override void ScriptStart(){
		killCounter = 0;
		
		nSpawn = 2;
		
		ai = GetComponent<AIControl>();
		ai.enabled = true;
		// Started by name so that BossDead can stop it by the same name.
		StartCoroutine("Fight");
		
		networkView.RPC("BroadCastStartBossHP",RPCMode.All);
		ai.StartBossFX();
		
		if(ai.gameMgr.easyFactor==-1){
			GetComponent<CharController>().baseHP += 25; 
			GetComponent<CharController>().hitPoints += 25;
		}

	}
	
	[RPC]
	void EndFight(){
	}
	
	void OnDestroy(){
		StopAllCoroutines();
	}
	
	public override void End(){
		networkView.RPC("EndFight",RPCMode.All);
	}
	
	public override void HpLoss(int n){
		if(!Network.isServer){
			return;
		}
		if(!gotTotalHP){
			totalHP = GetComponent<CharController>().hitPoints;
			prevHp = totalHP;
			gotTotalHP = true;
		}
		
		totalHpLoss += prevHp-n;
		prevHp = n;
		
		if(totalHpLoss > Mathf.RoundToInt(totalHP/8) ){
		}
	}
	
	public override void BossDead(){
		// Iterates a copy of SpawnedEnemy so that changes to the list during damage cannot break
		// the loop; destroyed or dead entries are skipped.
		List<GameObject> listToCheck = new List<GameObject>(GetComponent<CharController>().spawnManager.SpawnedEnemy);
		
		StopCoroutine("Fight");
		foreach(GameObject ennemie in listToCheck){
			if(ennemie && ennemie.GetComponent<CharController>() && !ennemie.GetComponent<CharController>().dead){
				ennemie.GetComponent<CharController>().DoDamage(ennemie.transform.position,100,transform.position,Network.player,false,false,false,0,false,-1,false,false);
			}
		}
	}
	
	
}
