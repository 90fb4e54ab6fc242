/*
 * On wake, applies the French material when the stored language is "fr".
 */
using UnityEngine;

public class MatLangSwapper : MonoBehaviour {
	
	public Material frMat;

	void Awake () {
		if(PlayerPrefs.GetString("lang")=="fr"){
			renderer.material = frMat; 
		}
	}
	
	void Update () {
	
	}
}
