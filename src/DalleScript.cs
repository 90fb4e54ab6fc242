using UnityEngine;

//a lava floor tile: once armed (isOn), a player stepping on it makes it fall; over a fallen tile the lava kills
public class DalleScript : MonoBehaviour {
	//armed: the tile can fall
	public bool isOn;
	//the tile has fallen
	public bool felt;
	//seconds between a player's step and the fall
	public float fallDelay = 1f;
	public float fallDepth = 10f;
	public float fallTime = 1f;

	GameManager gameMgr;
	Vector3 startPos;
	//the tile's place on the floor
	Bounds area;
	bool falling = false;

	void Start(){
		gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		startPos = transform.position;
		area = collider.bounds;
	}

	void Update(){
		//the server decides the falls
		if(Network.isServer && isOn && !felt && !falling){
			foreach(GameObject player in gameMgr.AIplayerList){
				if(player && OnTile(player.transform.position)){
					falling = true;
					networkView.RPC("Crack", RPCMode.All);
					Invoke("DoFall", fallDelay);
					break;
				}
			}
		}

		//the server kills the players over the lava, on their machines, unless the magic floor covers it
		if(Network.isServer && felt && !gameMgr.lavaMagicFloor.activeInHierarchy){
			foreach(GameObject player in gameMgr.AIplayerList){
				if(player && !player.GetComponent<CharController>().dead && OnTile(player.transform.position)){
					gameMgr.networkView.RPC("RemoteKill", player.networkView.owner);
				}
			}
		}
	}

	bool OnTile(Vector3 p){
		return p.x >= area.min.x && p.x <= area.max.x && p.z >= area.min.z && p.z <= area.max.z;
	}

	//server
	public void DoReset(){
		networkView.RPC("ResetTile", RPCMode.All);
	}

	//server; only an armed tile falls
	public void DoFall(){
		if(!isOn || felt){
			return;
		}
		networkView.RPC("Fall", RPCMode.All);
	}

	[RPC]
	void Crack(){
		audio.Play();
	}

	[RPC]
	void Fall(){
		felt = true;
		falling = false;
		collider.enabled = false;
		iTween.MoveTo(gameObject, iTween.Hash("position", startPos + Vector3.down * fallDepth, "time", fallTime, "easetype", iTween.EaseType.easeInCubic));
	}

	[RPC]
	void ResetTile(){
		CancelInvoke("DoFall");
		iTween.Stop(gameObject);
		transform.position = startPos;
		collider.enabled = true;
		isOn = false;
		felt = false;
		falling = false;
	}
}
