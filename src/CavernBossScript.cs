/*
 * Cave boss encounter driven by eight detonators. Each DoSpecial click is broadcast so every peer
 * plays that detonator's cable, explosion and rock removal, while the calling peer damages the
 * boss by one point and spawns the matching add group. ScriptStart resets the cave props on all
 * peers and restarts the counters. With easyFactor -1 it also places a tower at each tower spawn
 * point.
 */
using UnityEngine;
using System.Collections;

public class CavernBossScript : BossAIScript {
	
	int hitCounter = 0;
	AIControl ai;
	Vector3 startPos;
	public GameObject[] groupPrefab01;
	public GameObject[] groupPrefab02;
	public GameObject[] groupPrefab03;
	public GameObject[] groupPrefab04;
	public GameObject[] groupPrefab05;
	public GameObject[] groupPrefab06;
	public GameObject[] groupPrefab07;
	public GameObject[] groupPrefab08;
	
	public GameObject[] hardgroup1;
	public GameObject[] hardgroup2;
	public GameObject[] hardgroup3;
	public GameObject[] hardgroup4;
	public GameObject[] hardgroup5;
	public GameObject[] hardgroup6;
	public GameObject[] hardgroup7;
	public GameObject[] hardgroup8;
	
	
	
	public GameObject[][] group;
	
	public GameObject towerHardPrefab;
	
	bool debug = false;
	
	int killCounter = 0;
	int toKill = 56;
	
	int totalHpLoss = 0;
	int prevHp = 0;
	bool gotTotalHP = false;
	int totalHP;
	
	
	float achTime;
	float clickcount = 0;
	
	public void Awake(){
		// Built here because field initializers cannot read other instance fields; index k holds
		// groupPrefab0(k+1), so detonator numbers 1 to 8 map to group[n-1].
		group = new GameObject[][]{groupPrefab01,groupPrefab02,groupPrefab03,groupPrefab04,groupPrefab05,groupPrefab06,groupPrefab07,groupPrefab08};
		gameObject.GetComponent<CharController>().bossAIScript = this;
		gameObject.GetComponent<AIControl>().gameMgr.currentBossScript = this;
		
		startPos = transform.position;
		ai = GetComponent<AIControl>();
		ai.enabled = false;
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
			
			yield return new WaitForSeconds(5.0f);
		}	
		
	}
	
	public override void addDied(){
		killCounter++;
		
		// The equality test fires once, on exactly the 56th counted add death, until ScriptStart
		// resets killCounter.
		if(killCounter == toKill){
			GetComponent<CharController>().DoDamage(transform.position,1,transform.position,Network.player,true,false,false,0,false,-1,false,false);
		}
	}
	
	IEnumerator SpawnGroup(int n){
		// This two-second wait matches the one in ActivateDetonatorSeq, so the damage lands as the
		// rock explodes on screen; the adds appear two seconds after that.
		yield return new WaitForSeconds(2.0f);
		GetComponent<CharController>().DoDamage(transform.position,1,transform.position,Network.player,true,false,false,0,false,-1,false,false);
		yield return new WaitForSeconds(2.0f);
		GameObject[] g = group[n-1];
			
	
		foreach(GameObject go in g){
	
			// Random.Range with int arguments excludes the upper bound, so any CavernSpawns index
			// can be picked, and several adds may share one point.
			GameObject o = Network.Instantiate(go, ai.gameMgr.CavernSpawns[Random.Range(0,ai.gameMgr.CavernSpawns.Length)].transform.position, Quaternion.identity,0) as GameObject;
			
			o.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
			o.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(o);
			o.GetComponent<CharController>().isAddCreature = true;
		}
		
	}
	
	
	public override void ScriptStart(){
		networkView.RPC("resetHandleandRock",RPCMode.All);
		
		clickcount = 0;
		achTime = 0;
		killCounter = 0;
		
		ai = GetComponent<AIControl>();
		ai.enabled = true;
		StartCoroutine(Fight());
		ai.StartBossFX();
		
		// Spawns one tower per cavetowerSpawns entry, using that spawn's position and rotation.
		if(ai.gameMgr.easyFactor==-1){
			int i = 0;
			foreach(GameObject go in ai.gameMgr.cavetowerSpawns){
				GameObject o = Network.Instantiate(towerHardPrefab,ai.gameMgr.cavetowerSpawns[i].transform.position,ai.gameMgr.cavetowerSpawns[i].transform.rotation,0) as GameObject;
				o.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
				o.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(o);
				o.GetComponent<CharController>().isAddCreature = true;
				i++; 
			
			}
		}
		
		networkView.RPC("BroadCastStartBossHP",RPCMode.All);
	}
	
	[RPC]
	void resetHandleandRock(){
		// Restores every prop to its pre-fight state on all peers: rocks shown, explosions and
		// cables hidden, detonators re-enabled and lowered.
		foreach(GameObject go in ai.gameMgr.CavernRocks){
			go.SetActive(true);
		}
		
		foreach(GameObject go in ai.gameMgr.CavernBoomFx){
			go.SetActive(false);
		}
			
		foreach(GameObject go in ai.gameMgr.CavernDetonator){
			go.collider.enabled = true;
			go.animation.Play("down");
		}
		 
		foreach(GameObject go in ai.gameMgr.CavernCables){
			go.SetActive(false);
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
		
		// Accumulates the drop since the previous reported value; with totalHP 800 and n arriving
		// as 760 and then 700, totalHpLoss becomes 40 and then 100.
		totalHpLoss += prevHp-n;
		prevHp = n;
		
		// totalHP/8 is integer division done before rounding, so a totalHP of 805 gives 100, not
		// 101.
		if(totalHpLoss > Mathf.RoundToInt(totalHP/8) ){
			
		}
	}
	
	
	public override void DoSpecial(string s){
		int i = 0;
		if(s == "ClickonDetonator1"){
			i = 1;
		}else if(s == "ClickonDetonator2"){
			i = 2;
		}else if(s == "ClickonDetonator3"){
			i = 3;
		}else if(s == "ClickonDetonator4"){
			i = 4;
		}else if(s == "ClickonDetonator5"){
			i = 5;
		}else if(s == "ClickonDetonator6"){
			i = 6;
		}else if(s == "ClickonDetonator7"){
			i = 7;
		}else if(s == "ClickonDetonator8"){
			i = 8;
		}
			
		
		networkView.RPC("ActivateDetonator",RPCMode.All,i);	
		StartCoroutine("SpawnGroup",i);
		// The first click fixes the start time, and the eighth click counts only if it comes
		// within 120 seconds; for example, a first click at 30 s and an eighth at 140 s gives 110
		// and sends Ach.
		if(clickcount==0){
			achTime = Time.time;
		}
		clickcount++;
		if(clickcount == 8 && Time.time - achTime < 120 ){
			networkView.RPC("Ach",RPCMode.All);
		}
	}
	
	[RPC]
	void ActivateDetonator(int n){
		StartCoroutine("ActivateDetonatorSeq",n);
	}
	
	IEnumerator ActivateDetonatorSeq(int n){
		// Disabling the collider stops further clicks on this detonator until resetHandleandRock
		// turns it back on.
		ai.gameMgr.CavernDetonator[n-1].collider.enabled = false;
		ai.gameMgr.CavernDetonator[n-1].animation.Play("up");
		
		ai.gameMgr.CavernCables[n-1].SetActive(true);
		ai.gameMgr.CavernCables[n-1].transform.parent.animation.Play();
		
		yield return new WaitForSeconds(2.0f);
		
		ai.gameMgr.CavernBoomFx[n-1].SetActive(true);
		Camera.main.GetComponent<CamFollow>().StartShake(1,1.0f);
		ai.gameMgr.CavernRocks[n-1].SetActive(false);
		
	}
	
	[RPC]
	void Ach(){
		// Runs on every peer that receives the RPC, each one storing the achievement for its own
		// local Steam user.
		Steamworks.SteamUserStats.SetAchievement("ACH_BOSS_CAVE");
	     Steamworks.SteamUserStats.StoreStats();
		
	}
	
	
}
