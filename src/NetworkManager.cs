using UnityEngine;
using System.Collections;
using Steamworks;

//starts this machine as server (solo or host) or connects it to a game, and hands the network events to GameManager
public class NetworkManager : MonoBehaviour {
	public int port = 25000;
	//players a co-op host takes besides itself
	public int maxClients = 3;
	//the MasterServer's name for the game's hosts
	public string gameTypeName = "WesternShooterCoop";

	GameManager gameMgr;
	GameParams gameParams;

	public void StartALL() {
		gameMgr = GetComponent<GameManager>();
		if(GameObject.Find("GameParams")){
			gameParams = GameObject.Find("GameParams").GetComponent<GameParams>();
		}

		if(!gameParams || gameParams.isServer){
			//solo takes no one; an open co-op game takes its players through NAT punchthrough
			if(gameParams && gameParams.openGame){
				Network.InitializeServer(maxClients, port, true);
			}
			else{
				Network.InitializeServer(0, port, false);
			}
		}
		else{
			gameMgr.uimgr.Connecting();
			ulong lobby;
			if(!gameParams.directConnect && ulong.TryParse(gameParams.serverIp, out lobby)){
				//a friend's Steam lobby: its host's network id
				Network.Connect(SteamMatchmaking.GetLobbyData(new CSteamID(lobby), "guid"));
			}
			else{
				Network.Connect(gameParams.serverIp, port);
			}
		}
	}

	void OnServerInitialized() {
		if(gameParams && gameParams.openGame){
			MasterServer.RegisterHost(gameTypeName, gameParams.playerName);
		}
		gameMgr.StartGame();
	}

	void OnPlayerConnected(NetworkPlayer player) {
		gameMgr.RegisterRemotePlayer(player);
	}

	void OnPlayerDisconnected(NetworkPlayer player) {
		gameMgr.RemoveRemotePlayer(player);
		Network.RemoveRPCs(player);
		Network.DestroyPlayerObjects(player);
	}

	void OnDisconnectedFromServer(NetworkDisconnection info) {
		gameMgr.LostGameServer();
	}

	//no player exists yet, so GameManager.LostGameServer (which reads him) can't run: the failure shows in
	//connectInfo, and a key goes back to the menu as it does
	void OnFailedToConnect(NetworkConnectionError error) {
		Debug.Log("Could not connect to server: " + error);
		gameMgr.uimgr.connectInfo.text = "Could not connect to server\nPress any key to continue";
		if(PlayerPrefs.GetString("lang") == "fr"){
			gameMgr.uimgr.connectInfo.text = "Connexion au serveur impossible\nAppuyez sur une touche";
		}
		gameMgr.uimgr.connectInfo.gameObject.SetActive(true);
		StartCoroutine("WaitBackMenu");
	}

	IEnumerator WaitBackMenu() {
		yield return new WaitForSeconds(1);

		while(!Input.anyKeyDown){
			yield return 0;
		}

		Network.Disconnect();
		Destroy(GameObject.Find("GameParams"));
		Application.LoadLevel("menew");
	}
}
