/*
 * Empty behaviour: enabling it and calling Cutoff do nothing.
 */
using UnityEngine;

public class MagicFLoor : MonoBehaviour {

	void OnEnable () {
	}
	
	void Cutoff(float v){
	}
}
