using UnityEngine;

//the ambient light colour sampled from a map at the camera's position
public class AmbiantMap : MonoBehaviour {
	public Texture2D ambiantMap;
	//added to the camera's x, z before sampling
	public Vector2 offSet;
}
