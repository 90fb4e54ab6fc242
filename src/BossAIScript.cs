using UnityEngine;

//base of the boss scripts
public class BossAIScript : MonoBehaviour {
	//seconds between DelayedStart and ScriptStart; > 0 on the first encounter
	public float startDelay;

	//starts the fight
	public virtual void DelayedStart() {
	}

	public virtual void ScriptStart() {
	}

	//tears the encounter down
	public virtual void End() {
	}

	//n = the boss's hit points after the hit
	public virtual void HpLoss(int n) {
	}

	//one of the boss's adds died
	public virtual void addDied() {
	}

	//a scripted interaction: "ClickonDetonatorN", "ClickonFlag", a portal destroyed
	public virtual void DoSpecial(string s) {
	}

	//the boss died (server)
	public virtual void BossDead() {
	}

	public virtual void AchValidate() {
	}

	public virtual void AchInValidate() {
	}
}
