using UnityEngine;
using System.Collections;

public class ExecutionerBossScript : BossAIScript {
	
	int hitCounter = 0;
	AIControl ai;
	Vector3 startPos;

	public GameObject[] AIPrefabs;
	
	
	int add = 0;
	
	bool debug = false;

	
	
	int totalHpLoss = 0;
	int prevHp = 0;
	bool gotTotalHP = false;
	int totalHP;
	bool msg2 = false;
	
	int currentclick = 0;
	int neededClick = 10;
	
	public void Awake(){
		gameObject.GetComponent<CharController>().bossAIScript = this;
		gameObject.GetComponent<AIControl>().gameMgr.currentBossScript = this;
		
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
			yield return 0;
		}
		
		// The loop only idles in three-second steps until OnDestroy stops it.
		while(true){
			
			yield return new WaitForSeconds(3.0f);
		}	
		
	}
	

	
	public override void ScriptStart(){
		add = 0;
		currentclick = 0;
		ai = GetComponent<AIControl>();
		ai.enabled = true;
		StartCoroutine(Fight());
		msg2 = false;
		ai.StartBossFX();
		networkView.RPC("BroadCastStartBossHP",RPCMode.All);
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
		
		// Integer division happens before rounding, so totalHP 999 gives a threshold of 499, and
		// the message is sent only once.
		if(msg2 == false && totalHpLoss > Mathf.RoundToInt(totalHP/2)){
			msg2 = true;


			ai.networkView.RPC("BroadCastAISAY",RPCMode.All,1);
		}
	}
	
	public override void DoSpecial(string s){
		
	}
	
	public override void BossDead(){
		ai.networkView.RPC("BroadCastAISAY",RPCMode.All,2);
	}
}
