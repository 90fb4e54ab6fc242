/*
 * Shows a loading screen: on start it schedules the "game" scene to load after three seconds and
 * fills the tip text mesh with one hint, prefixed "protip: ", chosen at random from ten.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {
	public TextMesh tip;
	// Use this for initialization
	void Start () {
		StartCoroutine("Load");
		// The integer form of Random.Range excludes its upper bound, so i runs 0 to 9 and exactly
		// one branch below matches.
		int i = Random.Range(0, 10);
		tip.text = "protip: ";
		if(i == 0){
			tip.text += "Press H for help";
		}else if(i == 1){
			tip.text += "Lower the difficulty by pressing - on the numpad";
		}else if(i == 2){
			tip.text += "Don't forget to buy ammo after buying a weapon";
		}else if(i == 3){
			tip.text += "Press SPACEBAR to roll and avoid incomming bullets";
		}else if(i == 4){
			tip.text += "Your score is saved after a checkpoint";
		}else if(i == 5){
			tip.text += "Draw your weapon by pressing E";
		}else if(i == 6){
			tip.text += "Right click to open chests";
		}else if(i == 7){
			tip.text += "Right click on a shop to buy weapons and accessories ";
		}else if(i == 8){
			tip.text += "Revive your friend by right clicking on their tombstone ";
		}else if(i == 9){
			tip.text += "Press T to chat";
		}
		
		
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator Load () {		
		// The scene switch waits three seconds after Start.
		yield return new WaitForSeconds(3f);
		Application.LoadLevel("game");
	}
}
