/*
 * Five seconds after start, triggers the Tnt shot and removes the barrel.
 */
using UnityEngine;



public class ExplosiveBarrel : MonoBehaviour {
	public Shot Tnt;



	void Awake () {
	}

	void Start () {
		this.Invoke ("Boom", 5);
	}
	
	void Boom () {
		// Unparented first, since destroying the barrel would also destroy its child objects.
		Tnt.transform.parent = null;
		Tnt.Boom ();

		Destroy (gameObject);
	}

	void Update(){
	}
}
