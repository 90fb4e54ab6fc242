using UnityEngine;

//the rifle's aim line: from the player's gun to the aim point
public class AimLine : MonoBehaviour {
	public Material lineMaterial;
	public float width = 0.05f;
	public Color color = new Color(1f, 0f, 0f, 0.5f);
	//height of the gun above the player's feet
	public float gunHeight = 1.5f;

	LineRenderer line;
	CharController control;

	void Awake() {
		control = GetComponent<CharController>();
		//on a child, so that the player's own renderer stays its renderer
		GameObject go = new GameObject("AimLine");
		go.transform.parent = transform;
		line = go.AddComponent<LineRenderer>();
		line.material = lineMaterial;
		line.SetVertexCount(2);
		line.SetWidth(width, width);
		line.SetColors(color, color);
		line.enabled = false;
	}

	void LateUpdate() {
		if(line.enabled){
			line.SetPosition(0, transform.position + Vector3.up * gunHeight);
			line.SetPosition(1, control.currentAimPosition);
		}
	}

	public void Toggle(bool on) {
		line.enabled = on;
	}
}
