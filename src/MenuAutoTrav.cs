/*
 * Loops the main camera through the paths list for a menu backdrop: StartPath jumps it to a path's
 * start and tweens it linearly to the end, iTween's oncomplete calls Next for the following path,
 * and Fade blacks out around each cut.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TravPath{
	public Transform start;
	public Transform end;
	public int duration=10;
}
public class MenuAutoTrav : MonoBehaviour {
	public GameObject blackPlane;
	public TravPath[] paths;
	int pathIndex=0;
	// Use this for initialization
	void Start () {
		StartPath(pathIndex);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void StartPath(int n){
		Camera.main.transform.position = paths[n].start.position;
		iTween.MoveTo(Camera.main.transform.gameObject,iTween.Hash("position",paths[n].end.position,"time",paths[n].duration,"easetype","linear","oncomplete","Next","oncompletetarget",this.gameObject));
		// Waits duration-1 seconds so the one-second fade-in ends with the tween; e.g. duration 10
		// starts fading at 9s.
		StartCoroutine("Fade",paths[n].duration-1);
		 
		// Advances and wraps here so Next already sees the following path; with 3 paths, index 2
		// wraps to 0.
		pathIndex++;
		if(pathIndex>paths.Length-1){
			pathIndex=0;
		}
	}
	void Next(){
		StartPath(pathIndex);
	}

	IEnumerator Fade(int t){
		Color c = Color.white;
		c.a=0;
		blackPlane.renderer.material.color=c;
		yield return new WaitForSeconds(t);

		blackPlane.SetActive(true);
		iTween.FadeTo(blackPlane,iTween.Hash("alpha",1,"time",1.0f));
		yield return new WaitForSeconds(1.2f);
	
		iTween.FadeTo(blackPlane,iTween.Hash("alpha",0,"time",1.0f));
		yield return new WaitForSeconds(1f);
		blackPlane.SetActive(false);
	}
	public void FadeAnStop(){
		// Stops any pending Fade so it cannot fade the plane back out.
		StopAllCoroutines();
		StartCoroutine("FadeFinal");
	}
	IEnumerator FadeFinal(){
		iTween.Stop(Camera.main.transform.gameObject);
		blackPlane.SetActive(true);
		iTween.FadeTo(blackPlane,iTween.Hash("alpha",1,"time",1.0f));
		yield return new WaitForSeconds(1.2f);
		
	}
}
