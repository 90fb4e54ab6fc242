using UnityEngine;

//outline of a character or of an object under the cursor: the rim of its meshes' materials
public class Outliner : MonoBehaviour {
	//the visible meshes (mesh[0]'s material has _RimColor and _RimPower)
	public GameObject[] mesh;
	//the rim while outlined (lower power = wider rim)
	public Color color = Color.white;
	public float rimPower = 2f;

	Material[] materials;
	bool outlined;
	Color[] restColors;
	float[] restPowers;

	void Awake() {
		Init();
	}

	//takes the meshes' materials as they are now (call it again after a material is swapped)
	public void Init() {
		materials = new Material[mesh.Length];
		for(int i = 0; i < mesh.Length; i++){
			materials[i] = mesh[i].renderer.material;
		}
		outlined = false;
	}

	//highlight on or off; off gives back the rim the meshes had before
	public void Outline(bool on) {
		if(on == outlined){
			return;
		}
		outlined = on;

		if(on){
			restColors = new Color[materials.Length];
			restPowers = new float[materials.Length];
			for(int i = 0; i < materials.Length; i++){
				restColors[i] = materials[i].GetColor("_RimColor");
				restPowers[i] = materials[i].GetFloat("_RimPower");
			}
			SetRim();
		}
		else{
			for(int i = 0; i < materials.Length; i++){
				materials[i].SetColor("_RimColor", restColors[i]);
				materials[i].SetFloat("_RimPower", restPowers[i]);
			}
		}
	}

	//surrendered
	public void SetGreen() {
		color = Color.green;
		if(outlined){
			SetRim();
		}
	}

	//hostile
	public void SetRed() {
		color = Color.red;
		if(outlined){
			SetRim();
		}
	}

	void SetRim() {
		foreach(Material m in materials){
			m.SetColor("_RimColor", color);
			m.SetFloat("_RimPower", rimPower);
		}
	}
}
