/*
 * Builds one shop card for a weapon. Init shows the quality panel, the type image and ultimate
 * marker, and the localized stat labels, price and condition. It then spawns a row of pips for
 * each of the three stats: base pips first, then condition pips. Each condition pip has a filled
 * copy and an empty copy, and SetCondition chooses which set is shown. SkillCompare and
 * OffSkillCompare turn better, equal and worse markers on or off against the player's current
 * weapon.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopWeaponItem : MonoBehaviour {

	/// <summary>
	/// One panel per quality, indexed normal 0, military 1, limited 2, custom 3; Init only
	/// activates the matching one and never deactivates the others.
	/// </summary>
	public GameObject[] planches;
	public TextMesh name;
	public TextMesh stat01name;
	public TextMesh stat02name;
	public TextMesh stat03name;
	public TextMesh price;
	public TextMesh conditionText;
	public GameObject baseStat;
	public GameObject conditionStat;
	public GameObject emptyStat;
	public GameObject revolverimage;
	public GameObject rifleimage;
	public GameObject shotgunimage;

	/// <summary>
	/// Gives the x origin of every pip row; each further pip sits 0.2 units to the right.
	/// </summary>
	public GameObject statXMarker;

	/// <summary>
	/// Filled condition pips; badconditionStat holds the empty pips created at the same positions,
	/// so SetCondition shows one copy of each pair.
	/// </summary>
	List<GameObject> goodconditionStat;
	List<GameObject> badconditionStat;

	public GameObject stat01Better;
	public GameObject stat01Equal;
	public GameObject stat01Worse;
	public GameObject stat02Better;
	public GameObject stat02Equal;
	public GameObject stat02Worse;
	public GameObject stat03Better;
	public GameObject stat03Equal;
	public GameObject stat03Worse;

	public GameObject soldPanel;

	/// <summary>
	/// Indexed by weapon type: 0 revolver, 1 rifle, 2 shotgun.
	/// </summary>
	public GameObject[] ultimateObjects;
	public bool sold ;
	PlayerWeapon thisWeapon;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Must run before SetCondition, because it creates the pip lists that SetCondition iterates; a
	/// foreach over a list that was never created throws NullReferenceException.
	/// </summary>
	public void Init(PlayerWeapon w, PlayerWeapon currentPlayerWeapon = null){
		if (w.weaponQuality == PlayerWeapon.WeaponQuality.normal) {
			planches[0].SetActive(true);
		}
		else if(w.weaponQuality == PlayerWeapon.WeaponQuality.military) {
			planches[1].SetActive(true);
		}
		else if(w.weaponQuality == PlayerWeapon.WeaponQuality.limited) {
			planches[2].SetActive(true);
		}
		else if(w.weaponQuality == PlayerWeapon.WeaponQuality.custom) {
			planches[3].SetActive(true);
		}

		goodconditionStat = new List<GameObject>();
			badconditionStat = new List<GameObject>();
		name.text = w.name;
		price.text = w.price + "$";
		if (w.weaponType == PlayerWeapon.WeaponType.Revolver) {
			stat01name.text = "VELOCITY";
			stat02name.text = "RELOAD SPEED";
			stat03name.text = "RANGE";
			// Any "lang" value other than "fr", including an unset key, keeps the English labels.
			if(PlayerPrefs.GetString("lang") == "fr"){
				stat01name.text="VITESSE";
				stat02name.text="RECHARGE";
				stat03name.text="DISTANCE";
			}
			revolverimage.SetActive(true);
			if(w.ultimate){
				ultimateObjects[0].SetActive(true);
			}
		}
		else if(w.weaponType == PlayerWeapon.WeaponType.Rifle){
			stat01name.text = "ARMOR PIERCING";
			stat02name.text = "RELOAD SPEED";
			stat03name.text = "SCOPE";
			if(PlayerPrefs.GetString("lang") == "fr"){
				stat01name.text="PERFORATION";
				stat02name.text="RECHARGE";
				stat03name.text="ZOOM";
			}
			rifleimage.SetActive(true);
			if(w.ultimate){
				ultimateObjects[1].SetActive(true);
			}
		}
		else if(w.weaponType == PlayerWeapon.WeaponType.Shotgun){
			stat01name.text = "CAPACITY";
			stat02name.text = "PELLET COUNT";
			stat03name.text = "RANGE";
			if(PlayerPrefs.GetString("lang") == "fr"){
				stat01name.text="CAPACITE";
				stat02name.text="DEGAT";
				stat03name.text="DISTANCE";
			}
			shotgunimage.SetActive(true);
			if(w.ultimate){
				ultimateObjects[2].SetActive(true);
			}
		}
		conditionText.text = "CONDITION: " + w.conditionPercentage +"%";

		// Base pips take their row height from the stat's label and their x from the marker. For
		// example, baseStat01 = 3 places pips at marker+0, +0.2 and +0.4. Parenting them to this
		// card makes them move with it.
		for(int i = 0; i<w.baseStat01;i++){
			Vector3 pos = stat01name.transform.position;
			pos.x = statXMarker.transform.position.x + 0.2f*i;
			GameObject clone = Instantiate(baseStat, pos, baseStat.transform.rotation) as GameObject;
			clone.transform.parent = transform;
		}
		for(int i = 0; i<w.baseStat02;i++){
			Vector3 pos = stat02name.transform.position;
			pos.x = statXMarker.transform.position.x + 0.2f*i;
			GameObject clone = Instantiate(baseStat, pos, baseStat.transform.rotation) as GameObject;
			clone.transform.parent = transform;
		}
		for(int i = 0; i<w.baseStat03;i++){
			Vector3 pos = stat03name.transform.position;
			pos.x = statXMarker.transform.position.x + 0.2f*i;
			GameObject clone = Instantiate(baseStat, pos, baseStat.transform.rotation) as GameObject;
			clone.transform.parent = transform;
		}

		// Condition pips continue the row after the base pips. With baseStat01 = 3 and
		// conditionStat01 = 2, they land at marker+0.6 and +0.8. An empty-pip copy is created at
		// each same spot.
		for(int i = 0; i<w.conditionStat01;i++){
			Vector3 pos = stat01name.transform.position;
			pos = new Vector3(statXMarker.transform.position.x + 0.2f*(i+w.baseStat01), pos.y, pos.z);
			GameObject clone = Instantiate(conditionStat, pos, conditionStat.transform.rotation) as GameObject;
			clone.transform.parent = transform;
			goodconditionStat.Add(clone);
			// The empty copy reuses conditionStat's rotation so it lines up exactly over the
			// filled pip.
			GameObject clone2 = Instantiate(emptyStat, pos, conditionStat.transform.rotation) as GameObject;
			clone2.transform.parent = transform;
			badconditionStat.Add(clone2);
		}
		for(int i = 0; i<w.conditionStat02;i++){
			Vector3 pos = stat02name.transform.position;
			pos = new Vector3(statXMarker.transform.position.x + 0.2f*(i+w.baseStat02), pos.y, pos.z);
			GameObject clone = Instantiate(conditionStat, pos, conditionStat.transform.rotation) as GameObject;
			clone.transform.parent = transform;
			goodconditionStat.Add(clone);
			GameObject clone2 = Instantiate(emptyStat, pos, conditionStat.transform.rotation) as GameObject;
			clone2.transform.parent = transform;
			badconditionStat.Add(clone2);
		}
		for(int i = 0; i<w.conditionStat03;i++){
			Vector3 pos = stat03name.transform.position;
			pos = new Vector3(statXMarker.transform.position.x + 0.2f*(i+w.baseStat03), pos.y, pos.z);
			GameObject clone = Instantiate(conditionStat, pos, conditionStat.transform.rotation) as GameObject;
			clone.transform.parent = transform;
			goodconditionStat.Add(clone);
			GameObject clone2 = Instantiate(emptyStat, pos, conditionStat.transform.rotation) as GameObject;
			clone2.transform.parent = transform;
			badconditionStat.Add(clone2);
		}


		// Applies condition visibility right away, so only one copy of each condition pip pair is
		// visible.
		SetCondition(w);
	}


	/// <summary>
	/// Hides all nine comparison markers, clearing any result left by SkillCompare.
	/// </summary>
	public void OffSkillCompare(){

		
		stat01Better.SetActive(false);
		stat01Equal.SetActive(false);
		stat01Worse.SetActive(false);
		stat02Better.SetActive(false);
		stat02Equal.SetActive(false);
		stat02Worse.SetActive(false);
		stat03Better.SetActive(false);
		stat03Equal.SetActive(false);
		stat03Worse.SetActive(false);

	}
	/// <summary>
	/// Compares base plus condition for each stat; "Better" means w is higher than the current
	/// weapon. For example, current 2+1 = 3 against w 3+1 = 4 shows Better. The same-type branch
	/// only turns markers on, so call OffSkillCompare before comparing again. Otherwise a marker
	/// from an earlier comparison stays visible next to the new one.
	/// </summary>
	public void SkillCompare(PlayerWeapon currentPlayerWeapon, PlayerWeapon w){

		if (currentPlayerWeapon.weaponType == w.weaponType) {
			if(currentPlayerWeapon.baseStat01+currentPlayerWeapon.conditionStat01 < w.baseStat01+w.conditionStat01){
				stat01Better.SetActive(true);
			}
			else if(currentPlayerWeapon.baseStat01+currentPlayerWeapon.conditionStat01 == w.baseStat01+w.conditionStat01){
				stat01Equal.SetActive(true);
			}
			else if(currentPlayerWeapon.baseStat01+currentPlayerWeapon.conditionStat01 > w.baseStat01+w.conditionStat01){
				stat01Worse.SetActive(true);
			}
			if(currentPlayerWeapon.baseStat02+currentPlayerWeapon.conditionStat02 < w.baseStat02+w.conditionStat02){
				stat02Better.SetActive(true);
			}
			else if(currentPlayerWeapon.baseStat02+currentPlayerWeapon.conditionStat02 == w.baseStat02+w.conditionStat02){
				stat02Equal.SetActive(true);
			}
			else if(currentPlayerWeapon.baseStat02+currentPlayerWeapon.conditionStat02 > w.baseStat02+w.conditionStat02){
				stat02Worse.SetActive(true);
			}
			if(currentPlayerWeapon.baseStat03+currentPlayerWeapon.conditionStat03 < w.baseStat03+w.conditionStat03){
				stat03Better.SetActive(true);
			}
			else if(currentPlayerWeapon.baseStat03+currentPlayerWeapon.conditionStat03 == w.baseStat03+w.conditionStat03){
				stat03Equal.SetActive(true);
			}
			else if(currentPlayerWeapon.baseStat03+currentPlayerWeapon.conditionStat03 > w.baseStat03+w.conditionStat03){
				stat03Worse.SetActive(true);
			}
		} else {
			stat01Better.SetActive(false);
			stat01Equal.SetActive(false);
			stat01Worse.SetActive(false);
			stat02Better.SetActive(false);
			stat02Equal.SetActive(false);
			stat02Worse.SetActive(false);
			stat03Better.SetActive(false);
			stat03Equal.SetActive(false);
			stat03Worse.SetActive(false);
		}
	}
	/// <summary>
	/// Condition is all-or-nothing: only exactly 0 percent shows the empty pips. Any other value,
	/// even 1 percent, shows every filled pip.
	/// </summary>
	public void SetCondition(PlayerWeapon thisWeapon){
		if (thisWeapon.conditionPercentage == 0) {
			foreach(GameObject g in goodconditionStat){
				g.SetActive(false);
			}
			foreach(GameObject g in badconditionStat){
				g.SetActive(true);
			}
		} else {
			foreach(GameObject g in goodconditionStat){
				g.SetActive(true);
			}
			foreach(GameObject g in badconditionStat){
				g.SetActive(false);
			}
		}
	}
}
