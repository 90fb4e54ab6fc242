using UnityEngine;

//the main camera follows its target from above, at its own angle; shakes; travels to a boss;
//points the HUD arrows at the teammates it doesn't see
public class CamFollow : MonoBehaviour {
	public Transform target;
	public float height;
	//the player's transform, kept while the camera travels to a boss
	public Transform selfPlayerTransform;
	//how fast the camera catches its target, and the boss it travels to
	public float followSpeed = 5f;
	public float travelSpeed = 1.5f;

	Vector3 followPosition;
	Vector3 lastShake;
	Transform travelTarget;
	float shakeIntensity;
	float shakeDuration;
	float shakeStart;
	GameManager gameMgr;

	void Start() {
		followPosition = transform.position;
		if(GameObject.Find("GameManager")){
			gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
		}
	}

	void LateUpdate() {
		if(target){
			//on the line of sight to the target, height above it
			float distance = height / Mathf.Max(0.1f, -transform.forward.y);
			Vector3 wanted = target.position - transform.forward * distance;
			float speed = followSpeed;
			if(target == travelTarget){
				speed = travelSpeed;
			}
			followPosition = Vector3.Lerp(followPosition, wanted, Time.deltaTime * speed);
		}
		else{
			followPosition = transform.position - lastShake;
		}

		Vector3 shake = Vector3.zero;
		float t = Time.time - shakeStart;
		if(t < shakeDuration){
			shake = Random.insideUnitSphere * shakeIntensity * 0.1f * (1 - t / shakeDuration);
		}
		transform.position = followPosition + shake;
		lastShake = shake;

		if(gameMgr && gameMgr.gameIsRunning && gameMgr.selfPlayer){
			PlayerMarkers();
		}
	}

	//an arrow at the screen's edge for each teammate out of sight (index playerID - 1)
	void PlayerMarkers() {
		bool[] marked = new bool[gameMgr.uimgr.playerArrowMarkers.Length];
		foreach(GameObject player in gameMgr.AIplayerList){
			if(!player || player == gameMgr.selfPlayer){
				continue;
			}
			int i = player.GetComponent<PlayerControl>().playerID - 1;
			if(i < 0 || i >= marked.Length){
				continue;
			}
			Vector3 v = camera.WorldToViewportPoint(player.transform.position);
			if(v.z < 0 || v.x < 0 || v.x > 1 || v.y < 0 || v.y > 1){
				gameMgr.uimgr.SetPlayerMarker(i, player.transform.position);
				marked[i] = true;
			}
		}
		for(int i = 0; i < marked.Length; i++){
			if(!marked[i]){
				gameMgr.uimgr.UnSetPlayerMarker(i);
			}
		}
	}

	//1 high, 2 right, 3 left (custom game camera); the UI keeps it as the camera's rotation
	//the camera turns as PlayerControl turns the moves (180, 90, -90), so that up stays up on the screen
	public void SetCamRot(int mode, UIManager uimgr) {
		if(mode == 1){
			transform.rotation = Quaternion.Euler(80, 180, 0);
		}
		else if(mode == 2){
			transform.rotation = Quaternion.Euler(55, 90, 0);
		}
		else if(mode == 3){
			transform.rotation = Quaternion.Euler(55, -90, 0);
		}
		uimgr.camRot = transform.rotation;
	}

	public void StartShake(float intensity, float duration) {
		shakeIntensity = intensity;
		shakeDuration = duration;
		shakeStart = Time.time;
	}

	//travels to the boss (changes target)
	public void DoTraveling(Transform boss) {
		travelTarget = boss;
		target = boss;
	}
}
