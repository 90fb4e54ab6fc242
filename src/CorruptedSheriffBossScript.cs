/*
 * Runs a boss fight where snipers appear one at a time behind seven shuttered windows. ScriptStart
 * builds a shuffled list of Sniper records, each pairing a spawn point with a shutter index, and
 * then starts Fight. Fight calls PopSniper every ten seconds; PopSniper closes shutters whose
 * sniper is gone, spawns a sniper in the first empty slot, opens its shutter over RPC and
 * reshuffles the list. HpLoss runs only on the server and broadcasts a voice line once damage
 * passes half the health. BossDead freezes remaining snipers and grants the achievement if no
 * sniper outlived a pop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// One window slot: its spawn point, the sniper spawned there while it lives, its shutter index,
/// and whether the shutter is open, so the close RPC is sent once.
/// </summary>
public class Sniper {
	public Transform spawn;
	public CharController control;
	public int voletID;
	public bool open;
}


public class CorruptedSheriffBossScript : BossAIScript {
	
	int hitCounter = 0;
	AIControl ai;
	Vector3 startPos;
	public GameObject sniperPrefab;
	
	CharController[] spawnedSniper;
	
	List<Sniper> sniperList;
	
	/// <summary>
	/// Set true in ScriptStart and cleared whenever a sniper is still alive at the next pop, so the
	/// achievement needs each sniper killed within ten seconds of appearing.
	/// </summary>
	bool achSuccess;
		
	bool debug = false;
	
	
	int totalHpLoss = 0;
	int prevHp = 0;
	bool gotTotalHP = false;
	int totalHP;
	bool msg2 = false;
	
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
	
	IEnumerator Fight(){
		
		if(GetComponent<CharController>().spawnManager == null){
			// Without a spawn manager this waits a single frame, then continues either way.
			yield return 0;
		}
		
		yield return new WaitForSeconds(5.0f);
		
		while(true){
			
			PopSniper();
			
			yield return new WaitForSeconds(10.0f);
		}	
		
	}
	
	void PopSniper(){
		
		Sniper freeSniper = null;
		// A destroyed sniper tests as null under Unity's object check, so its still-open shutter
		// is closed on every client.
		foreach(Sniper sniper in sniperList){
			
			if(sniper.control  == null && sniper.open){
				sniper.open = false;
				networkView.RPC("CloseVolet",RPCMode.All,sniper.voletID);
			}
			
			if(sniper.control){
				achSuccess = false;
			}
		}
		
		// Seven matches the slot count built in ScriptStart; because the list is reshuffled after
		// each pop, the first empty slot is a random free window.
		for(int i = 0; i < 7;i++){
			if(sniperList[i].control == null){
				freeSniper = sniperList[i];
				break;
			}
		}
		
		if(freeSniper == null){
			return;
		}
		
		Transform tr = freeSniper.spawn.transform;
		GameObject o = Network.Instantiate(sniperPrefab,tr.position,tr.rotation,0) as GameObject;
		// The sniper stays in its window: zero speed and radius, and its agent no longer moves the
		// transform.
		o.GetComponent<NavMeshAgent>().speed = 0;
		o.GetComponent<AIControl>().aggro = true;
		o.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
		o.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(o);
		o.GetComponent<CharController>().isAddCreature = true;
		o.GetComponent<NavMeshAgent>().updatePosition = false;
		o.GetComponent<NavMeshAgent>().speed = 0;
		o.GetComponent<NavMeshAgent>().radius = 0;
		freeSniper.control = o.GetComponent<CharController>();
		
		networkView.RPC("OpenVolet",RPCMode.All,freeSniper.voletID);
		freeSniper.open = true;
		// ShuffleList empties the list it is given, so the result must be reassigned.
		sniperList = ShuffleList(sniperList);
	}
	
	public override void ScriptStart(){
		achSuccess = true;
		sniperList = new List<Sniper>();
		for(int i = 0; i < 7; i++){
			Sniper sniper = new Sniper();
			// voletID equals the spawn index, so each record keeps its window and shutter paired
			// after shuffling.
			sniper.spawn = ai.gameMgr.sheriffSpawnSnipe[i];
			sniper.voletID = i;
			sniper.control = null;
			
			sniperList.Add(sniper);
		}
		sniperList = ShuffleList(sniperList);
		
		ai = GetComponent<AIControl>();
		ai.enabled = true;
		StartCoroutine(Fight());
		
		if(ai.gameMgr.easyFactor==-1){
			GetComponent<AIControl>().weaponSetup.shootCadence = 2.0f;
			GetComponent<CharController>().baseHP += 100; 
			GetComponent<CharController>().hitPoints += 100;
		}
		
		msg2 = false;
		
		networkView.RPC("BroadCastStartBossHP",RPCMode.All);
		ai.StartBossFX();
	}
	
	[RPC]
	void OpenVolet(int id){
		ai.gameMgr.Volets[id].animation.Play("Windows_anim_open");
		ai.gameMgr.Volets[id].audio.Play();
	}
	
	[RPC]
	void CloseVolet(int id){
		ai.gameMgr.Volets[id].animation.Play("Windows_anim_close");
	}
	
	[RPC]
	void EndFight(){
		foreach(GameObject go in ai.gameMgr.Volets){
			go.animation.Play("Windows_anim_close");
		}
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
		
		// totalHP is read at the first call and halved by integer division before rounding, so
		// with totalHP 1001 the threshold is 500 and the line fires once, at a cumulative loss of
		// 501.
		if(msg2 == false && totalHpLoss > Mathf.RoundToInt(totalHP/2)){
			msg2 = true;


			ai.networkView.RPC("BroadCastAISAY",RPCMode.All,1);
		}
		
	}
	
	/// <summary>
	/// Builds a random order by repeatedly moving a random element from the input to a new list,
	/// leaving the input empty.
	/// </summary>
	List<E> ShuffleList<E>(List<E> inputList){
	    List<E> randomList = new List<E>();
	
	    int randomIndex = 0;
	    while (inputList.Count > 0)
	    {
	        randomIndex = Random.Range(0, inputList.Count); //Choose a random object in the list
	        randomList.Add(inputList[randomIndex]); //add it to the new, random list
	        inputList.RemoveAt(randomIndex); //remove to avoid duplicates
	    }
	
	    return randomList; //return the new random list
	}
	
	public override void BossDead(){
		foreach(Sniper sniper in sniperList){
			
			// On the server, each living sniper has its AI disabled and its target cleared, so it
			// stops fighting once the boss dies.
			if(Network.isServer){
				if(sniper.control){
					sniper.control.GetComponent<AIControl>().ignorePlayer = true;
					sniper.control.GetComponent<AIControl>().aggro = false;
					sniper.control.GetComponent<AIControl>().target = null;
					sniper.control.GetComponent<AIControl>().enabled = false;
				}
			}
		}
		
		ai.networkView.RPC("BroadCastAISAY",RPCMode.All,2);
		
		if(achSuccess){
			networkView.RPC("Ach",RPCMode.All);
		}
	}
	
	[RPC]
	void Ach(){
		Steamworks.SteamUserStats.SetAchievement("ACH_BOSS_SHERIF");
	     Steamworks.SteamUserStats.StoreStats();
		
	}
	
}
