using UnityEngine;

//base of the boss scripts
//the subclasses declare Awake and OnDestroy: the base uses Start, Update and OnDisable
public class BossAIScript : MonoBehaviour {
	//seconds between DelayedStart and ScriptStart; > 0 on the first encounter: the boss intro plays meanwhile
	public float startDelay;

	CharController bossControl;
	bool killed = false;

	//the boss's first frame, once its spawn manager has set it up: intro, then the fight after startDelay
	void Start(){
		bossControl = GetComponent<CharController>();
		if(Network.isServer){
			if(startDelay > 0){
				networkView.RPC("RPCBossIntro", RPCMode.All);
			}
			AchValidate();
			//CoyotePack starts itself in its Awake
			if(!IsInvoking("ScriptStart")){
				DelayedStart();
			}
		}
	}

	void Update(){
		CheckDeath();
	}

	//a boss removed as it dies
	void OnDisable(){
		if(bossControl){
			CheckDeath();
		}
	}

	//the boss died (CharController plays the stinger and calls BossDead): the server ends the fight and tells the checkpoint
	void CheckDeath(){
		if(killed || !bossControl.dead || !Network.isServer){
			return;
		}
		killed = true;
		CancelInvoke();
		StopAllCoroutines();
		End();

		//kill the named one: done, whatever adds are left
		SpawnManager sm = bossControl.spawnManager;
		if(sm && sm.transform.parent){
			CheckPoint cp = sm.transform.parent.GetComponent<CheckPoint>();
			if(cp && cp.objective == CheckPoint.ObjectiveType.named){
				cp.SpawnManagerCleared(sm);
			}
		}
	}

	//title card and camera travelling to the boss
	[RPC]
	void RPCBossIntro(){
		AIControl ai = GetComponent<AIControl>();
		ai.gameMgr.uimgr.DoBossIntro(transform, ai.bossName, ai.tag, ai.introText);
		ai.gameMgr.uimgr.bossIntro.Show(ai.bossName, ai.tag, ai.introText);
		if(ai.bossVoiceOverIntro){
			audio.PlayOneShot(ai.bossVoiceOverIntro);
		}
	}

	//starts the fight (server)
	public virtual void DelayedStart(){
		Invoke("ScriptStart", startDelay);
	}

	public virtual void ScriptStart(){
		AIControl ai = GetComponent<AIControl>();
		ai.enabled = true;
		networkView.RPC("BroadCastStartBossHP", RPCMode.All);
		ai.StartBossFX();
	}

	//tears the encounter down (server): at the boss's death, or before its spawn manager removes it
	public virtual void End(){
		CancelInvoke();
		StopAllCoroutines();
	}

	//n = the boss's hit points after the hit
	public virtual void HpLoss(int n){
	}

	//one of the boss's adds died
	public virtual void addDied(){
	}

	//a scripted interaction: "ClickonDetonatorN", "ClickonFlag", a portal destroyed
	public virtual void DoSpecial(string s){
	}

	//the boss died (server)
	public virtual void BossDead(){
	}

	//the boss's achievement can be won (set as the fight begins)
	public virtual void AchValidate(){
	}

	//the fight lost it (McNugget: one of its kamikazes)
	public virtual void AchInValidate(){
	}
}
