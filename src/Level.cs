/*
 * Runs a level as an ordered chain of checkpoints. Init picks the start index, activates that
 * checkpoint and toggles the road blocks. StartNextCheckpoint then advances one step per call,
 * saving progress outside coop games and returning null after the last checkpoint.
 */
using UnityEngine;

public class Level : MonoBehaviour {
	public int startOverride = 0;
	
	public string levelName;
	public string levelNameFR;
	
	public string[] introtexts;
	public string[] introtextsFR;
	
	public CheckPoint[] checkpoints;
	
	public GameObject[] roadBlockToOpen;
	public GameObject[] roadBlockToClose;
	public CheckPoint currentCheckPoint;
	
	public int level = 1;
	public int currentIndex;
	
	private GameParams gameParams;
	
	public void Init (int c) {
		gameParams = null;
		
		if(GameObject.Find("GameParams")){
			gameParams = GameObject.Find("GameParams").GetComponent<GameParams>();
		}
		
		currentIndex = c;
		// On the host a GameParams value replaces the inspector startOverride, so the inspector
		// value is used only when no GameParams object exists.
		if(gameParams != null && Network.isServer){
			startOverride = gameParams.checkPointStart;
		}
		
		if (Network.isServer){
			//this is the server/host, assign start override if specified, or host checkpoint spawn override
			if(startOverride > 0){
				currentIndex = startOverride;			
			} else if (gameParams != null) {
				currentIndex = gameParams.checkPointStart;				
			} else {
				currentIndex = 0;
			}		
		} else {
			//this is a client, spawn wherever the server told me to spawn
		}
		
		// The index must lie within checkpoints; a client relies on the index passed in.
		currentCheckPoint = checkpoints[currentIndex];
		currentCheckPoint.Init();
	
		currentCheckPoint.gameObject.SetActive(true);
		currentCheckPoint.active = true;
		
		foreach(GameObject go in roadBlockToOpen){
			go.SetActive(false);	
		}
		foreach(GameObject go in roadBlockToClose){
			go.SetActive(true);	
		}
	}
	
	public CheckPoint GetCurrentCheckpoint () {
		return currentCheckPoint;
	}
	
	public int GetCurrentCheckpointIndex(){
		return currentIndex;
	}
	
	public CheckPoint StartNextCheckpoint(){
		currentCheckPoint.gameObject.SetActive(false);
		
		currentIndex++;
		if(currentIndex < checkpoints.Length){
			//save to pprefs if this is not a coop game
			if(gameParams && !gameParams.coop){
				PlayerPrefs.SetInt("saveLevel", level);
				PlayerPrefs.SetInt("saveCheckpoint", currentIndex);
			}
			
			//start next chekcpoint
			currentCheckPoint = checkpoints[currentIndex];
			currentCheckPoint.gameObject.SetActive(true);
			currentCheckPoint.active = true;
			currentCheckPoint.Init();
		} else {
			// The saved checkpoint is reset here even in coop games, and the null return marks the
			// end of the level.
			PlayerPrefs.SetInt("saveCheckpoint", 0);
			currentCheckPoint = null;
		}
		
		return currentCheckPoint;
	}
	
	/// <summary>
	/// Only the checkpoints are reset, while currentIndex and currentCheckPoint stay unchanged.
	/// </summary>
	public void Reset(){
		foreach(CheckPoint cp in checkpoints){
			cp.Reset();	
		}
	}
	
	void Update () {
		
	}
}
