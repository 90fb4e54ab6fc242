/*
 * Moves a projector above a target, registering itself with the CharController on its parent so
 * that controller can call Activate and Deactivate. Losing the target switches the projector off.
 */
using UnityEngine;

public class Marker : MonoBehaviour {
	public GameObject master;
	GameObject target;
	Projector proj;
	public float focus;

	// Use this for initialization
	void Start () {
		master = transform.parent.gameObject;
		master.GetComponent<CharController>().markerScript = this;
		proj = GetComponent<Projector>();
	}
	
	// Update is called once per frame
	void Update () {
		if(target){
			Vector3 v = target.transform.position;
			// A higher focus lowers the projector: focus 3 places it 5 units above the target.
			v.y += 8 - focus;
			transform.position = v;
		} else {
			if(proj.enabled) Deactivate();
		}
	}
	
	public void Activate(GameObject target){
		if(proj) proj.enabled = true;
		this.target = target;
	}
	
	public void Deactivate(){
		if(proj) proj.enabled = false;
		target = null;
	}
}
