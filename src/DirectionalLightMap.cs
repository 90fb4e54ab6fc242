using UnityEngine;

//the directional light's colour sampled from a map at the camera's position (as FogMap), and the cloud shadows:
//a cloud cookie on the light, scrolled by moving the light
public class DirectionalLightMap : MonoBehaviour {
	public Texture2D dLightMap;
	//added to the camera's x, z before sampling
	public Vector2 offSet;
	public Texture cloudCookie;
	//world units per second
	public Vector2 cloudSpeed = new Vector2(1f, 0.5f);

	private Color[] colors;
	private Texture2D sampled;
	private bool clouds;

	void Update () {
		//the map can be swapped (night mode)
		if (sampled != dLightMap)
		{
			sampled = dLightMap;
			colors = dLightMap.GetPixels();
		}

		Vector3 pos = Camera.main.transform.position;
		int x = Mathf.FloorToInt(pos.x + offSet.x);
		int y = Mathf.FloorToInt(pos.z + offSet.y);
		int index = 256 * (y - 1) + x;
		if (index >= 0 && index < colors.Length)
		{
			light.color = Color.Lerp(light.color, colors[index], Time.deltaTime);
		}

		if (clouds)
		{
			transform.position += new Vector3(cloudSpeed.x, 0, cloudSpeed.y) * Time.deltaTime;
		}
	}

	public void EnableCloud() {
		clouds = true;
		light.cookie = cloudCookie;
	}

	public void DisableCloud() {
		clouds = false;
		light.cookie = null;
	}
}
