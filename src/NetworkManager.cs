using UnityEngine;

//starts this machine as server (solo or host) or connects it to a game
public class NetworkManager : MonoBehaviour {
	public void StartALL() {
	}
}
