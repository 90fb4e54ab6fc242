using UnityEngine;

//the ambient light colour sampled from a map at the camera's position (as FogMap)
public class AmbiantMap : MonoBehaviour {
	public Texture2D ambiantMap;
	//added to the camera's x, z before sampling
	public Vector2 offSet;

	private Color[] colors;
	private Texture2D sampled;

	void Update () {
		//the map can be swapped (night mode)
		if (sampled != ambiantMap)
		{
			sampled = ambiantMap;
			colors = ambiantMap.GetPixels();
		}

		Vector3 pos = Camera.main.transform.position;
		int x = Mathf.FloorToInt(pos.x + offSet.x);
		int y = Mathf.FloorToInt(pos.z + offSet.y);
		int index = 256 * (y - 1) + x;
		if (index >= 0 && index < colors.Length)
		{
			RenderSettings.ambientLight = Color.Lerp(RenderSettings.ambientLight, colors[index], Time.deltaTime);
		}
	}
}
