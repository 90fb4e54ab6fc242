using UnityEngine;

[System.Serializable]
public class PlayerWeapon {
	//saved as ints: keep the order
	public enum WeaponType {Revolver, Rifle, Shotgun}
	//saved as ints: keep the order
	public enum WeaponQuality {standard, military, limited, custom, normal = standard}

	public string name;
	public int price;
	public WeaponType weaponType;
	public WeaponQuality weaponQuality;
	//revolver: speed, reload, range; rifle: damage, reload, range; shotgun: capacity, spread, range
	public int baseStat01;
	public int baseStat02;
	public int baseStat03;
	//bonus points that count only while conditionPercentage > 0
	public int conditionStat01;
	public int conditionStat02;
	public int conditionStat03;
	//dual pistols, rifle pierce, shotgun slug
	public bool ultimate;
	//wear, 0-100
	public int conditionPercentage;
	public int weaponLevel;
}
