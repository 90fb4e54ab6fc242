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

		Color c;
		if (Sample(colors, offSet, out c))
		{
			light.color = Color.Lerp(light.color, c, Time.deltaTime);
		}

		if (clouds)
		{
			transform.position += new Vector3(cloudSpeed.x, 0, cloudSpeed.y) * Time.deltaTime;
		}
	}

	//the map's pixel under the camera, read as FogMap reads its map; false off the map
	public static bool Sample(Color[] colors, Vector2 offSet, out Color c) {
		Vector3 pos = Camera.main.transform.position;
		int x = Mathf.FloorToInt(pos.x + offSet.x);
		// Rows are 256 pixels wide, one per world unit of z, offset by one row: a camera at (10.4,
		// 3.7) with no offset gives x 10 and index 256*2+10 = 522.
		int index = 256 * (Mathf.FloorToInt(pos.z + offSet.y) - 1) + x;
		// The x test keeps a point past either edge from wrapping into the neighbouring row.
		bool onMap = x >= 0 && x < 256 && index >= 0 && index < colors.Length;
		c = onMap ? colors[index] : Color.black;
		return onMap;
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
