/*
 * Runs a boss fight built around bandit adds and six caged stuffed chickens. Fight spawns a first
 * bandit wave and the six chickens, which stay put and do not aggro. Each time the server sees
 * damage past a sixth of the boss's starting health, HpLoss spawns another wave, releases the next
 * chicken, opens its cage, and broadcasts a voice line numbered by the released count. ScriptStart
 * must create the chicks list before starting Fight, and it resets every cage on all clients.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FarmerBossScript : BossAIScript {
	
	int hitCounter = 0;
	AIControl ai;
	Vector3 startPos;
	public GameObject stuffedchickenPrefab;
	
	public GameObject popPrefab;
	
	List<GameObject> chicks;
	
	
	int totalHpLoss = 0;
	int prevHp = 0;
	bool gotTotalHP = false;
	int totalHP;
	bool saidmsg2 = false;
	
	int chick = 0;
	
	public void Awake(){
		gameObject.GetComponent<AIControl>().gameMgr.currentBossScript = this;
		gameObject.GetComponent<CharController>().bossAIScript = this;
		
		startPos = transform.position;
		ai = GetComponent<AIControl>();
		ai.enabled = false;
		if(Network.isServer){
			ai.networkView.RPC("BroadCastAISAY",RPCMode.All,0);
		}
	}
	
	public override void DelayedStart(){
		base.Invoke("ScriptStart",startDelay);
	}
	
	void PopBandit(){
		// Four bandits, or eight on easyFactor -1, placed at the first entries of
		// farmvillianwhitespawns, so that array must hold at least that many points.
		int nSpawn = 4;
		if(gameObject.GetComponent<AIControl>().gameMgr.easyFactor == -1){
			nSpawn = 8;
		}
		
		for(int i = 0 ; i < nSpawn ; i++){
			
			
			Vector3 pwhite = gameObject.GetComponent<AIControl>().gameMgr.farmvillianwhitespawns[i].transform.position;
			GameObject bandiwhite = Network.Instantiate(popPrefab,pwhite,Quaternion.identity,0) as GameObject;
			
			bandiwhite.GetComponent<AIControl>().aggro = true;
			
			bandiwhite.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
			bandiwhite.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(bandiwhite);
			bandiwhite.GetComponent<CharController>().isAddCreature = true;
					
			
		}
	}
	
	IEnumerator Fight(){
		
		if(GetComponent<CharController>().spawnManager == null){
			yield return 0;
		}
		
		PopBandit();
		
		for(int n = 0 ; n < 6 ; n++){
			Vector3 p = gameObject.GetComponent<AIControl>().gameMgr.farmvillianSpawns[n].transform.position;
			GameObject o = Network.Instantiate(stuffedchickenPrefab,p,gameObject.GetComponent<AIControl>().gameMgr.farmvillianSpawns[n].transform.rotation,0) as GameObject;
			o.GetComponent<AIControl>().aggro = false;
			o.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
			o.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(o);
			o.GetComponent<CharController>().isAddCreature = true;
			
			// The chickens stay in their cages, with no transform updates, speed or radius, until
			// HpLoss releases them.
			o.GetComponent<NavMeshAgent>().updatePosition = false;
			o.GetComponent<NavMeshAgent>().speed = 0;
			o.GetComponent<NavMeshAgent>().radius = 0;
			
			chicks.Add(o);
		}
	 
		
		while(true){
			
			
			yield return new WaitForSeconds(1.0f);
		}	
		
	}
	
	[RPC]
	void SpecialAttack(){
	}
	
	[RPC]
	void OpenCage(int n){
		gameObject.GetComponent<AIControl>().gameMgr.farmvillianCages[n].audio.Play();
		gameObject.GetComponent<AIControl>().gameMgr.farmvillianCages[n].animation.Play();
	}
	
	[RPC]
	void closeAllCages(){
		foreach(GameObject go in gameObject.GetComponent<AIControl>().gameMgr.farmvillianCages){
			// Sampling each cage's clip at time zero puts it back in its starting pose without
			// playing the animation.
			go.SampleAnimation(go.animation.clip,0);
		}
		
	}
	
	public override void ScriptStart(){
		
		
		chick = 0;
		// Created before StartCoroutine because, when a spawn manager exists, Fight runs
		// synchronously up to its first wait and adds the chickens at once.
		chicks = new List<GameObject>();
		
		ai = GetComponent<AIControl>();
		ai.enabled = true;

		StartCoroutine(Fight());
		ai.StartBossFX();
		saidmsg2 = false;
		networkView.RPC("BroadCastStartBossHP",RPCMode.All);
		networkView.RPC("closeAllCages",RPCMode.All);
		ai.StartBossFX();
		
		if(ai.gameMgr.easyFactor == -1){
			gameObject.GetComponent<NavMeshAgent>().speed = 4;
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
		
		// Loss since the last trigger is compared with totalHP/6 by integer division: with totalHP
		// 600 the threshold is 100, so a 101-point drop triggers, and the reset to zero discards
		// the extra point.
		if(totalHpLoss > Mathf.RoundToInt(totalHP/6)){
			
			PopBandit();
			
			totalHpLoss = 0;
			
			// The current chicken becomes an active explosive add: it moves at speed 6, aggroes
			// and loses all three immunities.
			chicks[chick].GetComponent<NavMeshAgent>().speed = 6;
			chicks[chick].GetComponent<NavMeshAgent>().updatePosition = true;
			chicks[chick].GetComponent<AIControl>().aggro = true;
			chicks[chick].networkView.RPC("EnableStuffedExplosive",RPCMode.All);
			chicks[chick].GetComponent<NavMeshAgent>().radius = 1;
			chicks[chick].GetComponent<AIControl>().immuneToBullet = false;
			chicks[chick].GetComponent<AIControl>().immuneToExplosive = false;
			chicks[chick].GetComponent<AIControl>().immuneToMelee = false;
			
			networkView.RPC("OpenCage",RPCMode.All,chick);
			
			chick ++;
			// chick is incremented first, so the voice line index is the number of chickens
			// released so far, starting at 1.
			ai.networkView.RPC("BroadCastAISAY",RPCMode.All,chick);
		}
	}
	
	public override void BossDead(){
		ai.networkView.RPC("BroadCastAISAY",RPCMode.All,6);
	}
	
	
}
