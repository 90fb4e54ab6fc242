using UnityEngine;

//the rifle's aim line
public class AimLine : MonoBehaviour {
	public void Toggle(bool on) {
	}
}
