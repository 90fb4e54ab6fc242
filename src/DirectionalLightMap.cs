using UnityEngine;

//the directional light's colour sampled from a map at the camera's position, and the cloud shadows
public class DirectionalLightMap : MonoBehaviour {
	public Texture2D dLightMap;
	//added to the camera's x, z before sampling
	public Vector2 offSet;

	public void EnableCloud() {
	}

	public void DisableCloud() {
	}
}
