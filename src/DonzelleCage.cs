using UnityEngine;

//a damsel's cage, opened by a melee hit (Shot scores the rescue); a freed damsel counts at the checkpoint's end
public class DonzelleCage : MonoBehaviour {
	public CharController donzelle;

	bool open = false;

	public void Action(){
		if(open){
			return;
		}
		open = true;
		collider.enabled = false;
		animation.Play();
		audio.Play();

		GameManager gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		if(!donzelle.dead && !gameMgr.donzelles.Contains(donzelle.gameObject)){
			gameMgr.donzelles.Add(donzelle.gameObject);
		}
	}
}
