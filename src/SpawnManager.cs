using UnityEngine;
using System.Collections.Generic;

public class SpawnManager : MonoBehaviour {
	//the live enemies of this encounter (a boss and its adds included)
	public List<GameObject> SpawnedEnemy = new List<GameObject>();

	//players are far: put the enemies back
	public void Reset() {
	}
}
