/*
 * Animates the text mesh on the same object as a loading label that gains one dot on each side
 * every quarter second, cycling forever through four frames. The frames are in French when the
 * stored language is "fr" and in English otherwise.
 */
using UnityEngine;
using System.Collections;

public class LoadingText : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine("Load");
	}
	
	IEnumerator Load (){
		TextMesh t = GetComponent<TextMesh>();
		
		while(true){
			// The language is read again on each cycle, so a changed preference shows within one
			// second.
			if(PlayerPrefs.GetString("lang") == "fr"){
				t.text = "CHARGEMENT";
				yield return new WaitForSeconds(0.25f);
				t.text = ".CHARGEMENT.";
				yield return new WaitForSeconds(0.25f);
				t.text = "..CHARGEMENT..";
				yield return new WaitForSeconds(0.25f);
				t.text = "...CHARGEMENT...";
				yield return new WaitForSeconds(0.25f);
			} else {
				t.text = "LOADING";
				yield return new WaitForSeconds(0.25f);
				t.text = ".LOADING.";
				yield return new WaitForSeconds(0.25f);
				t.text = "..LOADING..";
				yield return new WaitForSeconds(0.25f);
				t.text = "...LOADING...";
				yield return new WaitForSeconds(0.25f);
			}
		}
	}

}
