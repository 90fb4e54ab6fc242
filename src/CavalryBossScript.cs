/*
 * Boss controller that registers itself with its CharController and the game manager. Once
 * ScriptStart runs after the inherited delay, it enables the AI, broadcasts the boss HP display to
 * all peers and runs a per-frame loop tying melee immunity to the animator's Surrender flag.
 */
using UnityEngine;
using System.Collections;

public class CavalryBossScript : BossAIScript {
	int hitCounter = 0;
	AIControl ai;
	Vector3 startPos;
	
	public GameObject tourellePrefab;
	
	public void Awake(){
		gameObject.GetComponent<CharController>().bossAIScript = this;
		gameObject.GetComponent<AIControl>().gameMgr.currentBossScript = this;
		
		startPos = transform.position;
		ai = GetComponent<AIControl>();
		ai.enabled = true;
	}
	
	public override void DelayedStart(){
		base.Invoke("ScriptStart",startDelay);
	}
	
	bool startFight = false;
	IEnumerator Fight(){
		
		if(GetComponent<CharController>().spawnManager == null){
			yield return 0;
		}
		while(true){
			// Checked every frame, so while Surrender stays set it undoes the aggro that HpLoss
			// turns on with each hit.
			if(GetComponent<CharController>().anim.GetBool("Surrender")){
				ai.aggro = false;
				GetComponent<AIControl>().immuneToMelee = true;
				
			}else{
				GetComponent<AIControl>().immuneToMelee = false;
			}
			
			yield return 0;
		}
	}
	
	public override void ScriptStart(){
		ai = GetComponent<AIControl>();
		ai.enabled = true;
		StartCoroutine(Fight());
		
		networkView.RPC("BroadCastStartBossHP",RPCMode.All);
		ai.StartBossFX();
	}
	
	[RPC]
	void EndFight(){
		
	}
	
	public override void End(){
		networkView.RPC("EndFight",RPCMode.All);
	}
	
	public override void HpLoss(int n){
		if(!Network.isServer){
			return;
		}
			
		
		ai.aggro = true;
		
		if(!startFight){
		}
		
		hitCounter++;
		
		if(n <= 0){
			StopAllCoroutines();
		}
	}
	
}
