using UnityEngine;

//a lava floor tile
public class DalleScript : MonoBehaviour {
	//armed: the tile can fall
	public bool isOn;
	//the tile has fallen
	public bool felt;

	public void DoReset() {
	}

	public void DoFall() {
	}
}
