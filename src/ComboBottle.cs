using UnityEngine;

//a bottle that gives a combo point when shot (Shot gives it while the bottle isn't touched), then shatters
public class ComboBottle : MonoBehaviour {
	//already hit: the combo point is given once
	public bool touched;
	public ParticleSystem breakFX;

	//on the shooter's machine
	public void Action(){
		networkView.RPC("Shatter", RPCMode.All);
	}

	[RPC]
	void Shatter(){
		if(touched){
			return;
		}
		touched = true;
		renderer.enabled = false;
		collider.enabled = false;
		breakFX.Play();
		audio.Play();
	}
}
