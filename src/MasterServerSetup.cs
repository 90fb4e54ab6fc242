/*
 * On start, points Unity's master server and NAT facilitator at fixed addresses. PingMaster can
 * move both to another host once a ping to it finishes with a non-negative time.
 */
using UnityEngine;
using System.Collections;

public class MasterServerSetup : MonoBehaviour {
	
	public MasterServerSetup() {
	}

	IEnumerator PingMaster (string msip) {
		if (msip.StartsWith("http://")) {
			msip = msip.Substring("http://".Length);
		}
		
		Ping ping = new Ping(msip);
		while (!ping.isDone) {
			yield return 0;
		}
		
		if (ping.time >= 0) {
			MasterServer.ipAddress = msip;
			MasterServer.port = 23466;
			Network.natFacilitatorIP = msip;
			Network.natFacilitatorPort = 50005;
		}
		
		yield return 0;
	}

	private void Start() {
		MasterServer.ipAddress = "203.0.113.10";
		MasterServer.port = 23466;
		Network.natFacilitatorIP = "203.0.113.10";
		Network.natFacilitatorPort = 50005;
	}
}
