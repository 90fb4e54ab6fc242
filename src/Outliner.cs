using UnityEngine;

//outline of a character or of an object under the cursor
public class Outliner : MonoBehaviour {
	//the visible meshes (mesh[0]'s material has _RimColor and _RimPower)
	public GameObject[] mesh;

	public void Init() {
	}

	//highlight on or off
	public void Outline(bool on) {
	}

	//surrendered
	public void SetGreen() {
	}

	//hostile
	public void SetRed() {
	}
}
