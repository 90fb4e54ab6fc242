/*
 * Each frame, samples fogMap at the camera's XZ position shifted by offSet, then sets the
 * GlobalFog colour and start distance from that pixel.
 */
using UnityEngine;

public class FogMap : MonoBehaviour {

    public Texture2D fogMap;
    
    private GlobalFog gFog;
    private Color[] colors;
    public Vector2 offSet;
	// Use this for initialization
    void Awake()
    {
        gFog = Camera.main.GetComponent<GlobalFog>();
        colors = fogMap.GetPixels();
    }
	
	// Update is called once per frame
	void Update () {
        Vector3 pos = Camera.main.transform.position;
        int x = Mathf.FloorToInt(pos.x + offSet.x);
        int y = Mathf.FloorToInt(pos.z + offSet.y);
        // Rows are taken as 256 pixels wide and start at y - 1, so x = 10, y = 3 gives index 522.
        int index = 256 * (y - 1) + x;
        if (x >= 0 && x < 256 && index >= 0 && index < colors.Length)
        {
            gFog.globalFogColor = colors[index];
            // Alpha maps the start distance into 10 to 20; alpha 0.5 gives 15.
            int start = Mathf.FloorToInt(10 + 10 * colors[index].a * 100 / 100);
            gFog.startDistance = start;
        }
	}
}
