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

		Color c;
		if (DirectionalLightMap.Sample(colors, offSet, out c))
		{
			RenderSettings.ambientLight = Color.Lerp(RenderSettings.ambientLight, c, Time.deltaTime);
		}
	}
}
