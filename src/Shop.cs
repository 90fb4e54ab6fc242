/*
 * Runs an in-game shop where the player swaps their weapon, repairs it, and buys levels in three
 * skills with cash kept on the GameManager. Start fills a random stock of weapons once, and
 * DisplayShop must run before anything else because it stores the GameManager that every other
 * method reads. DisplayShop then builds the on-screen items and starts the ShopUpdate coroutine,
 * which polls pad, keyboard or mouse input each frame and calls the matching purchase or carousel
 * method. Each purchase updates GameManager state, writes PlayerPrefs keys and refreshes the
 * labels, and DestroyShop stops the coroutine and destroys the spawned items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
public class Shop : MonoBehaviour {

	/// <summary>
	/// Text colour of the owned weapon's condition label, captured before it may be turned red, so
	/// Repair can restore it.
	/// </summary>
	Color conditionColor;

	/// <summary>
	/// Movement keys read from PlayerPrefs in OnEnable; they add to the fixed arrow keys in PadNav
	/// rather than replacing them.
	/// </summary>
	private KeyCode k_moveLeft = KeyCode.None;
	private KeyCode k_moveRight = KeyCode.None;
	private KeyCode k_moveUp = KeyCode.None;
	private KeyCode k_moveDown = KeyCode.None;
	/// <summary>
	/// Cached KeyCode values; OnEnable uses the saved ints as positions in this array, not as
	/// KeyCode numbers.
	/// </summary>
	private KeyCode[] validKeyCodes = null;

	public AudioClip audiomenuTick;
	public AudioClip audioBuy;
	public AudioClip audioError;
	public AudioClip audioHorizontal;

	/// <summary>
	/// Generated stock for this shop instance; it is built once in Start, so reopening the same
	/// shop shows the same weapons.
	/// </summary>
	public List<PlayerWeapon> weaponList;
	/// <summary>
	/// Spawned copy of the template that shows the player's current weapon; it is destroyed and
	/// rebuilt after each repair or purchase.
	/// </summary>
	private ShopWeaponItem myweapon;
	/// <summary>
	/// Catalog items spawned by DisplayWeapons; the carousel index walks this list.
	/// </summary>
	public List<ShopWeaponItem> weaponListDisplay;
	/// <summary>
	/// Template instantiated for both the owned weapon and every catalog entry.
	/// </summary>
	public ShopWeaponItem shopWeaponItem;

	public Transform myWeaponPosition;
	public Transform catalogCenterPosition;
	public Transform catalogLeftPosition;
	public Transform catalogRightPosition;
	public TextMesh catalogCounter;

	private GameManager gameMgr;
	public TextMesh cashDisplay;
	/// <summary>
	/// Clickable quads indexed by row: 0 exit, 1 buy, 2 repair, 3 first aid, 4 stamina, 5 run
	/// speed; MouseNav compares raycast hits against them.
	/// </summary>
	public GameObject [] ButtonsQuads;
	/// <summary>
	/// Index 0 is repair, 1 first aid, 2 stamina and 3 run speed; the parent of label 0 is the
	/// repair button shown or hidden by condition.
	/// </summary>
	public TextMesh[] buttonLabels;
	/// <summary>
	/// Level readouts: 0 first aid, 1 stamina, 2 run speed.
	/// </summary>
	public TextMesh[] skillProgress;

	/// <summary>
	/// Position of the centred catalog item; GoLeft and GoRight keep it between 0 and
	/// weaponListDisplay.Count - 1.
	/// </summary>
	private int carrouselIndex;
	private PlayerWeapon weaponInDisplay;
	private ShopWeaponItem shopWeaponInDisplay;
	/// <summary>
	/// Indexed by playerID - 1, so player IDs are expected to start at 1.
	/// </summary>
	public GameObject[] playerImages;
	public TextMesh infoZone;

	private void OnEnable() {
		if (validKeyCodes == null) {
			validKeyCodes = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));
		}
		// PlayerPrefs.GetInt returns 0 for a missing key, so an unset binding takes the first
		// KeyCode value; a stored int beyond the array length throws here.
		k_moveLeft = validKeyCodes[PlayerPrefs.GetInt("k_left")];
		k_moveRight = validKeyCodes[PlayerPrefs.GetInt("k_right")];
		k_moveUp = validKeyCodes[PlayerPrefs.GetInt("k_up")];
		k_moveDown = validKeyCodes[PlayerPrefs.GetInt("k_down")];
	}


	// Use this for initialization
	
	void Start () {
		// Generating in Start rather than in DisplayShop keeps the stock fixed for the lifetime of
		// this component.
		GenerateWeapons();
	}

	/// <summary>
	/// Builds the whole shop view from scratch: skill labels, the owned weapon, the filtered
	/// catalog, cash, the repair button and the player portrait, then starts input polling.
	/// </summary>
	void DisplayWeapons(PlayerWeapon currentPlayerWeapon) {
		string STR_SPEED = "RUN SPEED";
		if (PlayerPrefs.GetString("lang")=="fr")
			STR_SPEED = "VITESSE";
		string STR_STAMINA = "STAMINA";
		if (PlayerPrefs.GetString("lang")=="fr")
			STR_STAMINA = "ENDURANCE";
		string STR_FIRSTAID = "FIRST AID";
		if (PlayerPrefs.GetString("lang")=="fr")
			STR_FIRSTAID = "PREMIER SOIN";
		// Skill price is 50 + 50 × current level, so level 3 shows 200$ and level 9 shows 500$;
		// RunSpeed, Stamina and FirstAid charge the same formula.
		buttonLabels[3].text = STR_SPEED +  " (" + (50 + 50*(gameMgr.runspeed)).ToString() + "$)";
		skillProgress[2].text = gameMgr.runspeed + "/10";
		buttonLabels[2].text = STR_STAMINA + " (" + (50 + 50*(gameMgr.stamina)).ToString() + "$)";
		skillProgress[1].text = gameMgr.stamina + "/10";
		buttonLabels[1].text = STR_FIRSTAID + " (" + (50 + 50*(gameMgr.firstAid)).ToString() + "$)";
		skillProgress[0].text = gameMgr.firstAid + "/10";
		// A fresh list each time; DestroyShop destroys the previous objects, and it must run
		// before another DisplayShop or the old items stay in the scene.
		weaponListDisplay = new List<ShopWeaponItem>();
		myweapon = Instantiate(shopWeaponItem) as ShopWeaponItem;
		myweapon.gameObject.transform.parent = transform;
		myweapon.Init(currentPlayerWeapon, null);
		// The owned weapon is not for sale, so its price text is blanked.
		myweapon.price.text = string.Empty;
		myweapon.gameObject.name = currentPlayerWeapon.name;
		myweapon.transform.position = myWeaponPosition.position;
		// Captured before the red tint below, so the stored colour is always the template's own.
		conditionColor = myweapon.conditionText.color;
		if (currentPlayerWeapon.conditionPercentage == 0)
			myweapon.conditionText.color = Color.red;
		myweapon.gameObject.SetActive(true);
		foreach(PlayerWeapon pw in weaponList) {
			// Quality enums are compared by value, so only weapons up to one quality step above
			// the player's current one are offered.
			if (pw.weaponQuality <= (currentPlayerWeapon.weaponQuality + 1)) {
				ShopWeaponItem swi = Instantiate(shopWeaponItem) as ShopWeaponItem;
				swi.gameObject.transform.parent = transform;
				swi.Init(pw, currentPlayerWeapon);
				swi.gameObject.name = pw.name;
				weaponListDisplay.Add(swi);
				// Reference comparison: a weapon bought earlier from this same stock is still the
				// current weapon when the shop reopens, so it stays marked sold.
				if (pw == gameMgr.currentPlayerWeapon) {
					swi.sold = true;
					swi.soldPanel.SetActive(true);
				}
				// All catalog items start hidden; DisplayCarrousel activates just the three
				// visible slots.
				swi.gameObject.SetActive(false);
			}
		}
		cashDisplay.text = gameMgr.cash.ToString() + "$";
		DisplayCarrousel();
		// The repair button exists only while the current weapon is below 100% condition; PadNav
		// skips row 2 under the same test.
		if (gameMgr.currentPlayerWeapon.conditionPercentage != 100) {
			string repairString = "REPAIR";
			if (PlayerPrefs.GetString("lang")=="fr")
				repairString = "REPARER";
			buttonLabels[0].text = repairString + " (" + 30 + "$)";
			buttonLabels[0].transform.parent.gameObject.SetActive(true);
		}
		else
			buttonLabels[0].transform.parent.gameObject.SetActive(false);
		// Started by name so that DestroyShop can stop it with StopCoroutine("ShopUpdate").
		StartCoroutine("ShopUpdate");
		playerImages[gameMgr.selfPlayer.GetComponent<PlayerControl>().playerID-1].SetActive(true);
	}

	/// <summary>
	/// Lays out three carousel slots: the selected item in the centre at scale 0.6 with a stat
	/// comparison, and its neighbours left and right at 0.5, wrapping at both ends.
	/// </summary>
	void DisplayCarrousel() {
		foreach (ShopWeaponItem swi in weaponListDisplay) {
			swi.gameObject.SetActive(false);
		}
		// Every item is hidden first so that only the three slots chosen below stay visible after
		// a move.
		weaponListDisplay[carrouselIndex].gameObject.SetActive(true);
		weaponListDisplay[carrouselIndex].gameObject.transform.position = catalogCenterPosition.transform.position;
		weaponListDisplay[carrouselIndex].gameObject.transform.localScale = Vector3.one * .6f;
		weaponListDisplay[carrouselIndex].SkillCompare(gameMgr.currentPlayerWeapon, weaponList[carrouselIndex]);

		// At the last index the right slot wraps to item 0; with 5 items and index 4, item 0 is
		// shown on the right.
		if ((carrouselIndex + 1) < weaponListDisplay.Count) {
			weaponListDisplay[carrouselIndex+1].gameObject.SetActive(true);
			weaponListDisplay[carrouselIndex+1].gameObject.transform.position = catalogRightPosition.transform.position;
			weaponListDisplay[carrouselIndex+1].gameObject.transform.localScale = Vector3.one * .5f;
			weaponListDisplay[carrouselIndex+1].OffSkillCompare();
		}
		else {
			weaponListDisplay[0].gameObject.SetActive(true);
			weaponListDisplay[0].gameObject.transform.position = catalogRightPosition.transform.position;
			weaponListDisplay[0].gameObject.transform.localScale = Vector3.one * .5f;
			weaponListDisplay[0].OffSkillCompare();
		}

		// At index 0 the left slot wraps to the last item; with 5 items, item 4 is shown on the
		// left.
		if (carrouselIndex == 0) {
			weaponListDisplay[weaponListDisplay.Count-1].gameObject.SetActive(true);
			weaponListDisplay[weaponListDisplay.Count-1].gameObject.transform.position = catalogLeftPosition.transform.position;
			weaponListDisplay[weaponListDisplay.Count-1].gameObject.transform.localScale = Vector3.one * .5f;
			weaponListDisplay[weaponListDisplay.Count-1].OffSkillCompare();
		}
		else {
			weaponListDisplay[carrouselIndex-1].gameObject.SetActive(true);
			weaponListDisplay[carrouselIndex-1].gameObject.transform.position = catalogLeftPosition.transform.position;
			weaponListDisplay[carrouselIndex-1].gameObject.transform.localScale = Vector3.one * .5f;
			weaponListDisplay[carrouselIndex-1].OffSkillCompare();
		}
		string cString = "WEAPON CATALOG";
		if (PlayerPrefs.GetString("lang")=="fr")
			cString = "ARMES DISPONIBLES";
		// Shown one-based, so index 2 in a list of 9 reads "(3/9)".
		catalogCounter.text = cString + " (" + (carrouselIndex + 1).ToString() + "/" + (weaponListDisplay.Count).ToString() + ")";
		// These two fields are what Buy reads, so they must be refreshed on every carousel move.
		weaponInDisplay = weaponList[carrouselIndex];
		shopWeaponInDisplay = weaponListDisplay[carrouselIndex];
		// The buy button is hidden while the centred item is sold, which also blocks mouse hits on
		// it.
		if (shopWeaponInDisplay.sold)
			ButtonsQuads[1].transform.parent.gameObject.SetActive(false);
		else
			ButtonsQuads[1].transform.parent.gameObject.SetActive(true);

	}

	/// <summary>
	/// Rolls four quality tiers of weapons into weaponList, each with random type, stat points,
	/// condition and a price derived from them.
	/// </summary>
	void GenerateWeapons() {
		weaponList = new List<PlayerWeapon>();
		// Integer Random.Range excludes its maximum, so this tier has 4 or 5 weapons; the later
		// tiers get 4–5, 1–3 and exactly 1.
		for (int count = Random.Range(4, 6), j = 0; j < count; j++) {
			PlayerWeapon pw = new PlayerWeapon();
			pw.weaponType = (PlayerWeapon.WeaponType)Random.Range(0, System.Enum.GetNames(typeof(PlayerWeapon.WeaponType)).Length);
			pw.weaponQuality = PlayerWeapon.WeaponQuality.standard;
			// weaponLevel counts every rolled point, including a roll that lands on a stat already
			// at 5 and so adds nothing.
			int baseStats = Random.Range(0, 2);
			pw.weaponLevel += baseStats;
			for (int i = 0; i < baseStats; i++) {
				int stat = Random.Range(0, 3);
				// Each base stat is capped at 5, so three stats hold at most 15 points however
				// many are rolled.
				if ((stat == 0) && (pw.baseStat01 < 5))
					pw.baseStat01++;
				else
				if ((stat == 1) && (pw.baseStat02 < 5))
					pw.baseStat02++;
				else
				if ((stat == 2) && (pw.baseStat03 < 5))
					pw.baseStat03++;
			}
			// One or two condition points; they are rolled separately from base stats and priced
			// at 50 each.
			int conditionStats = Random.Range(1, 3);
			pw.weaponLevel += conditionStats;
			for (int i = 0; i < conditionStats; i++) {
				int stat = Random.Range(0, 3);
				if ((stat == 0) && (pw.baseStat01 < 5))
					pw.conditionStat01++;
				else
				if ((stat == 1) && (pw.baseStat02 < 5))
					pw.conditionStat02++;
				else
				if ((stat == 2) && (pw.baseStat03 < 5))
					pw.conditionStat03++;
			}
			// Condition 0–19%; DisplayWeapons tints a 0% condition red.
			pw.conditionPercentage = Random.Range(0, 20);
			pw.name = GetWeaponName(pw.weaponType, pw.weaponQuality);
			// Example: 1 base point, 2 condition points and 10% condition give 100 + 100 + 20 =
			// 320.
			pw.price = (baseStats*100) + (conditionStats*50) + (pw.conditionPercentage*2);
			weaponList.Add(pw);
		}
		for (int count = Random.Range(4, 6), j = 0; j < count; j++) {
			PlayerWeapon pw = new PlayerWeapon();
			pw.weaponType = (PlayerWeapon.WeaponType)Random.Range(0, System.Enum.GetNames(typeof(PlayerWeapon.WeaponType)).Length);
			pw.weaponQuality = PlayerWeapon.WeaponQuality.military;
			int baseStats = Random.Range(2, 4);
			pw.weaponLevel += baseStats;
			for (int i = 0; i < baseStats; i++) {
				int stat = Random.Range(0, 3);
				if ((stat == 0) && (pw.baseStat01 < 5))
					pw.baseStat01++;
				else
				if ((stat == 1) && (pw.baseStat02 < 5))
					pw.baseStat02++;
				else
				if ((stat == 2) && (pw.baseStat03 < 5))
					pw.baseStat03++;
			}
			int conditionStats = Random.Range(1, 3);
			pw.weaponLevel += conditionStats;
			for (int i = 0; i < conditionStats; i++) {
				int stat = Random.Range(0, 3);
				// From this tier on the cap covers base plus condition points together, so each
				// stat pair stays at or below 5.
				if ((stat == 0) && ((pw.baseStat01 + pw.conditionStat01) < 5))
					pw.conditionStat01++;
				else
				if ((stat == 1) && ((pw.baseStat02 + pw.conditionStat02) < 5))
					pw.conditionStat02++;
				else
				if ((stat == 2) && ((pw.baseStat03 + pw.conditionStat03) < 5))
					pw.conditionStat03++;
			}
			// Military weapons arrive at 10–59% condition.
			pw.conditionPercentage = Random.Range(10, 60);
			pw.name = GetWeaponName(pw.weaponType, pw.weaponQuality);
			pw.price = (baseStats*100) + (conditionStats*50) + (pw.conditionPercentage*2);
			weaponList.Add(pw);
		}
		for (int count = Random.Range(1, 4), j = 0; j < count; j++) {
			PlayerWeapon pw = new PlayerWeapon();
			pw.weaponType = (PlayerWeapon.WeaponType)Random.Range(0, System.Enum.GetNames(typeof(PlayerWeapon.WeaponType)).Length);
			pw.weaponQuality = PlayerWeapon.WeaponQuality.limited;
			// Six to nine base points over three capped stats; more than five on one stat are
			// lost.
			int baseStats = Random.Range(6, 10);
			pw.weaponLevel += baseStats;
			for (int i = 0; i < baseStats; i++) {
				int stat = Random.Range(0, 3);
				if ((stat == 0) && (pw.baseStat01 < 5))
					pw.baseStat01++;
				else
				if ((stat == 1) && (pw.baseStat02 < 5))
					pw.baseStat02++;
				else
				if ((stat == 2) && (pw.baseStat03 < 5))
					pw.baseStat03++;
			}
			int conditionStats = Random.Range(1, 5);
			pw.weaponLevel += conditionStats;
			for (int i = 0; i < conditionStats; i++) {
				int stat = Random.Range(0, 3);
				if ((stat == 0) && ((pw.baseStat01 + pw.conditionStat01) < 5))
					pw.conditionStat01++;
				else
				if ((stat == 1) && ((pw.baseStat02 + pw.conditionStat02) < 5))
					pw.conditionStat02++;
				else
				if ((stat == 2) && ((pw.baseStat03 + pw.conditionStat03) < 5))
					pw.conditionStat03++;
			}
			// Limited weapons arrive at 50–99% condition.
			pw.conditionPercentage = Random.Range(50, 100);
			pw.name = GetWeaponName(pw.weaponType, pw.weaponQuality);
			pw.price = (baseStats*100) + (conditionStats*50) + (pw.conditionPercentage*2);
			weaponList.Add(pw);
		}

		// Random.Range(1, 2) is always 1, so the stock holds exactly one custom weapon.
		for (int count = Random.Range(1, 2), j = 0; j < count; j++) {
			PlayerWeapon pw = new PlayerWeapon();
			pw.weaponType = (PlayerWeapon.WeaponType)Random.Range(0, System.Enum.GetNames(typeof(PlayerWeapon.WeaponType)).Length);
			pw.weaponQuality = PlayerWeapon.WeaponQuality.custom;
			// Twelve to fourteen base points almost always fill all three stats toward their cap
			// of 5.
			int baseStats = Random.Range(12, 15);
			pw.weaponLevel += baseStats;
			for (int i = 0; i < baseStats; i++) {
				int stat = Random.Range(0, 3);
				if ((stat == 0) && (pw.baseStat01 < 5))
					pw.baseStat01++;
				else
				if ((stat == 1) && (pw.baseStat02 < 5))
					pw.baseStat02++;
				else
				if ((stat == 2) && (pw.baseStat03 < 5))
					pw.baseStat03++;
			}
			int conditionStats = Random.Range(1, 3);
			pw.weaponLevel += conditionStats;
			for (int i = 0; i < conditionStats; i++) {
				int stat = Random.Range(0, 3);
				if ((stat == 0) && ((pw.baseStat01 + pw.conditionStat01) < 5))
					pw.conditionStat01++;
				else
				if ((stat == 1) && ((pw.baseStat02 + pw.conditionStat02) < 5))
					pw.conditionStat02++;
				else
				if ((stat == 2) && ((pw.baseStat03 + pw.conditionStat03) < 5))
					pw.conditionStat03++;
			}
			// Custom weapons are always sold at full condition, so their repair button never
			// appears.
			pw.conditionPercentage = 100;
			pw.name = GetWeaponName(pw.weaponType, pw.weaponQuality);
			// Example: 13 base points, 2 condition points and 100% condition give 1300 + 100 + 200
			// = 1600, or 1850 with the bonus below.
			pw.price = (baseStats*100) + (conditionStats*50) + (pw.conditionPercentage*2);
			string[] ultimate = {"Anniversary edition","Competition","Custom Shop","Tactical","68"};
			// Random.Range(0, 100) > 50 is true for 51–99, a 49-in-100 chance; the quality test
			// always passes inside this loop.
			if ((Random.Range(0, 100) > 50) && (pw.weaponQuality == PlayerWeapon.WeaponQuality.custom)) {
				pw.name += " ";
				pw.name += ultimate[Random.Range(0, ultimate.Length)];
				pw.price += 250;
				pw.ultimate = true;
			}
			weaponList.Add(pw);
		}
	}

	/// <summary>
	/// Builds a display name from a random quality prefix, a random quality adjective and the type
	/// word, ordered by the "lang" preference.
	/// </summary>
	string GetWeaponName(PlayerWeapon.WeaponType type, PlayerWeapon.WeaponQuality weaponQuality) {
		string weaponName = string.Empty;
		string[] AdjectiveStandard = {"Rusty", "Standard", "Counterfeit", "Restored", "Second-hand", "Foreign", "Licensed", "Broken"};
		string[] AdjectiveMilitary = {"Military", "Service", "Patriot", "High Standard", "Combat"};
		string[] AdjectiveLimited = {"Limited Edition", "Advanced", "Special"};
		string[] AdjectiveCustom = {"Custom"};
		string[] AdjectivePrefixStandard = {"Used", "Stolen", "Cheap", "Good'ol"};
		string[] AdjectivePrefixMilitary = {"RemingField", "Fronteran"};
		string[] AdjectivePrefixLimited = {"Schnittman"};
		string[] AdjectivePrefixCustom = {"M&L"};
		// French swaps in its own standard prefixes and standard and military adjectives; the
		// other quality tiers keep the English words.
		if (PlayerPrefs.GetString("lang")=="fr") {
			AdjectivePrefixStandard = new string[] {"Pauvre", "Simple", "Fidele", "Bon vieux", "", "Douteux", "Horrible"};
			AdjectiveStandard = new string[] {"Rouille", "Standard", "Contrefait", "Restaure", "d'occasion", "Etranger"};
			AdjectiveMilitary = new string[] {"d'Elite", "de service", "de Combat", "Haute performance"};
			if (weaponQuality == PlayerWeapon.WeaponQuality.standard)
				weaponName += AdjectivePrefixStandard[Random.Range(0, AdjectivePrefixStandard.Length)];
			else if (weaponQuality == PlayerWeapon.WeaponQuality.military)
				weaponName += AdjectivePrefixMilitary[Random.Range(0, AdjectivePrefixMilitary.Length)];
			else if (weaponQuality == PlayerWeapon.WeaponQuality.limited)
				weaponName += AdjectivePrefixLimited[Random.Range(0, AdjectivePrefixLimited.Length)];
			else if (weaponQuality == PlayerWeapon.WeaponQuality.custom)
				weaponName += AdjectivePrefixCustom[Random.Range(0, AdjectivePrefixCustom.Length)];

			// French order is prefix, type, adjective.
			weaponName += " ";
			// A type outside these three adds no type word, leaving only the surrounding spaces.
			if (type == PlayerWeapon.WeaponType.Revolver)
				weaponName += "Revolver";
			else if (type == PlayerWeapon.WeaponType.Rifle)
				weaponName += "Fusil";
			else if (type == PlayerWeapon.WeaponType.Shotgun)
				weaponName += "Shotgun";
			weaponName += " ";
			if (weaponQuality == PlayerWeapon.WeaponQuality.standard)
				weaponName += AdjectiveStandard[Random.Range(0, AdjectiveStandard.Length)];
			else if (weaponQuality == PlayerWeapon.WeaponQuality.military)
				weaponName += AdjectiveMilitary[Random.Range(0, AdjectiveMilitary.Length)];
			else if (weaponQuality == PlayerWeapon.WeaponQuality.limited)
				weaponName += AdjectiveLimited[Random.Range(0, AdjectiveLimited.Length)];
			else if (weaponQuality == PlayerWeapon.WeaponQuality.custom)
				weaponName += AdjectiveCustom[Random.Range(0, AdjectiveCustom.Length)];
		}
		else {
			// English order is prefix, adjective, type.
			if (weaponQuality == PlayerWeapon.WeaponQuality.standard)
				weaponName += AdjectivePrefixStandard[Random.Range(0, AdjectivePrefixStandard.Length)];
			else if (weaponQuality == PlayerWeapon.WeaponQuality.military)
				weaponName += AdjectivePrefixMilitary[Random.Range(0, AdjectivePrefixMilitary.Length)];
			else if (weaponQuality == PlayerWeapon.WeaponQuality.limited)
				weaponName += AdjectivePrefixLimited[Random.Range(0, AdjectivePrefixLimited.Length)];
			else if (weaponQuality == PlayerWeapon.WeaponQuality.custom)
				weaponName += AdjectivePrefixCustom[Random.Range(0, AdjectivePrefixCustom.Length)];
			
			weaponName += " ";
			if (weaponQuality == PlayerWeapon.WeaponQuality.standard)
				weaponName += AdjectiveStandard[Random.Range(0, AdjectiveStandard.Length)];
			else if (weaponQuality == PlayerWeapon.WeaponQuality.military)
				weaponName += AdjectiveMilitary[Random.Range(0, AdjectiveMilitary.Length)];
			else if (weaponQuality == PlayerWeapon.WeaponQuality.limited)
				weaponName += AdjectiveLimited[Random.Range(0, AdjectiveLimited.Length)];
			else if (weaponQuality == PlayerWeapon.WeaponQuality.custom)
				weaponName += AdjectiveCustom[Random.Range(0, AdjectiveCustom.Length)];
			weaponName += " ";
			if (type == PlayerWeapon.WeaponType.Revolver)
				weaponName += "Revolver";
			else if (type == PlayerWeapon.WeaponType.Rifle)
				weaponName += "Rifle";
			else if (type == PlayerWeapon.WeaponType.Shotgun)
				weaponName += "Shotgun";
		}

		return weaponName;
	}

	/// <summary>
	/// Entry point when the shop opens; storing gameMgr first is required because Over,
	/// DisplayWeapons and every handler read it.
	/// </summary>
	public void DisplayShop(GameManager gameMgr) {
		this.gameMgr = gameMgr;

		gameMgr.uimgr.DisplayShop();
		// Selection resets to the exit row on each opening.
		navX = 0;
		navY = 0;
		Over(navY);
		DisplayWeapons(gameMgr.currentPlayerWeapon);
	}

	/// <summary>
	/// Only navY is used as the selected row; -1 means nothing is selected in mouse mode.
	/// </summary>
	private int navX;
	private int navY;
	/// <summary>
	/// Row currently highlighted by Over; it starts at 0 and can become -1.
	/// </summary>
	private int currentOver;

	/// <summary>
	/// Runs Navigation once per frame until DestroyShop stops it.
	/// </summary>
	private IEnumerator ShopUpdate() {
		while (true) {
			Navigation();
			// Yielding any plain value resumes the coroutine on the next frame.
			yield return false;
		}

	}
	/// <summary>
	/// True while keyboard or pad input drives the selection; mousePos holds the pointer position
	/// taken when that mode began.
	/// </summary>
	private bool usingPad;
	private Vector2 mousePos;
	
	/// <summary>
	/// Picks mouse or pad handling each frame and hides the system cursor.
	/// </summary>
	private void Navigation () {
		Screen.showCursor = false;
		if (!usingPad) {
			// Any stick movement, D-pad change or up/down arrow key enters pad mode and records
			// where the pointer was.
			if ((InControl.InputManager.ActiveDevice.LeftStickX != 0 || InControl.InputManager.ActiveDevice.LeftStickY != 0) || InControl.InputManager.ActiveDevice.DPad.HasChanged || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.UpArrow)) {
				usingPad = true;
				mousePos = gameMgr.selfPlayer.GetComponent<PlayerControl>().mousePosition;
			}
		}
		if (usingPad) {
			// Moving the pointer away from the recorded position returns to mouse mode on that
			// frame.
			if (gameMgr.selfPlayer.GetComponent<PlayerControl>().mousePosition != mousePos) {
				usingPad = false;					
			}
		}

		if (!usingPad) {
			this.MouseNav();
		}
		else {
			this.PadNav();
		}
	}
	
	private Vector3 initScale;
	public TextMesh[] allLabels;

	
	/// <summary>
	/// Moves the selection through the six rows, steps the carousel and triggers the selected row's
	/// action.
	/// </summary>
	private void PadNav () {
		if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(k_moveDown) || InControl.InputManager.ActiveDevice.DPadDown.WasPressed || (InControl.InputManager.ActiveDevice.LeftStickY.WasPressed && InControl.InputManager.ActiveDevice.LeftStickY.Value < -.1f)) {
			// Down lowers the row number; from 0 it wraps to 5.
			navY--;
			// Row 2 is skipped while the repair button is hidden; from row 3 a down press lands on
			// 1.
			if ((navY == 2) && (gameMgr.currentPlayerWeapon.conditionPercentage == 100))
				navY--;
			if (navY < 0)
				navY = 5;
			Over(navY);
		}
		else if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(k_moveUp) || InControl.InputManager.ActiveDevice.DPadUp.WasPressed || (InControl.InputManager.ActiveDevice.LeftStickY.WasPressed && InControl.InputManager.ActiveDevice.LeftStickY.Value > .1f)) {
			navY++;
			if ((navY == 2) && (gameMgr.currentPlayerWeapon.conditionPercentage == 100))
				navY++;
			if (navY > 5)
				navY = 0;
			Over(navY);
		}
		else if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(k_moveLeft) || InControl.InputManager.ActiveDevice.DPadLeft.WasPressed || (InControl.InputManager.ActiveDevice.LeftStickX.WasPressed && InControl.InputManager.ActiveDevice.LeftStickX.Value < -.1f)) {
			// Left and right only turn the carousel while the buy row is selected.
			if (navY == 1)
				GoLeft();
		}
		else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(k_moveRight) || InControl.InputManager.ActiveDevice.DPadRight.WasPressed || (InControl.InputManager.ActiveDevice.LeftStickX.WasPressed && InControl.InputManager.ActiveDevice.LeftStickX.Value > .1f)) {
			if (navY == 1)
				GoRight();
		}
		else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || InControl.InputManager.ActiveDevice.Action1.WasPressed) {
			if (navY == 0)
				Exit();
			else if (navY == 1)
				Buy();
			else if (navY == 2) {
				Repair();
				// A successful repair hides row 2, so the selection moves to exit rather than
				// staying on a hidden button.
				if (gameMgr.currentPlayerWeapon.conditionPercentage == 100) {
					navY = 0;
					Over(navY);
				}
			}
			else if (navY == 3)
				FirstAid();
			else if (navY == 4)
				Stamina();
			else if (navY == 5)
				RunSpeed();
		}
		else if (Input.GetKeyDown(KeyCode.Escape) || InControl.InputManager.ActiveDevice.Action2.WasPressed) {
			Exit();
		}
	}
	
	/// <summary>
	/// Points the selection at whatever button quad lies under the pointer and runs its action on a
	/// left click.
	/// </summary>
	private void MouseNav () {
		Vector2 sp = gameMgr.selfPlayer.GetComponent<PlayerControl>().mousePosition;
		// The ray starts from the pointer position held by PlayerControl, cast through the UI
		// camera.
		Ray ray = gameMgr.uimgr.camera.ScreenPointToRay(sp);
		RaycastHit h;
		LayerMask hitButtons = 1<<13;
		
		// Reset every frame, so the highlight clears as soon as the pointer leaves every button.
		navY = -1;
		bool hit = false;
		if (Physics.Raycast (ray, out h)) {
			hit = true;
			// Row numbers are taken from the order of ButtonsQuads; any other hit maps to -1.
			if (h.transform.gameObject == ButtonsQuads[0]) {
				navY = 0;
				Over(navY);
			}
			else if (h.transform.gameObject == ButtonsQuads[1]) {
				navY = 1;
				Over(navY);
			}
			else if (h.transform.gameObject == ButtonsQuads[2]) {
				navY = 2;
				Over(navY);
			}
			else if (h.transform.gameObject == ButtonsQuads[3]) {
				navY = 3;
				Over(navY);
			}
			else if (h.transform.gameObject == ButtonsQuads[4]) {
				navY = 4;
				Over(navY);
			}
			else if (h.transform.gameObject == ButtonsQuads[5]) {
				navY = 5;
				Over(navY);
			}
			else
				Over(navY);
		}
		else
			Over(navY);

		// Carousel arrows are matched by object name and only checked when no button row is under
		// the pointer.
		if (Input.GetMouseButtonDown(0)) {
			if (navY == 0)
				Exit ();
			else if (navY == 1)
				Buy ();
			else if (navY == 2) 
				Repair ();
			else if (navY == 3)
				FirstAid();
			else if (navY == 4)
				Stamina();
			else if (navY == 5)
				RunSpeed();
			else if (hit && h.transform.name == "leftButton")
				GoLeft();
			else if (hit && h.transform.name == "rightButton")
				GoRight();
		}
	}
	/// <summary>
	/// Only hides the shop; the spawned items and the coroutine remain until DestroyShop runs.
	/// </summary>
	private void Exit() {
		gameMgr.uimgr.HideShop();
	}
	/// <summary>
	/// Tears the shop down: clears the manager's reference, stops input polling and destroys every
	/// spawned item.
	/// </summary>
	public void DestroyShop() {
		gameMgr.currentShop = null;
		StopCoroutine("ShopUpdate");
		foreach (ShopWeaponItem swi in weaponListDisplay) {
			Destroy (swi.gameObject);
		}
		Destroy (myweapon.gameObject);
		gameMgr.uimgr.HideShop();
	}
	/// <summary>
	/// Restores the current weapon to 100% condition for a flat 30; with less cash only the error
	/// sound plays.
	/// </summary>
	void Repair() {
		if (gameMgr.cash >= 30) {
			gameMgr.cash -= 30;
			// cashBackup is kept equal to cash after every purchase in this shop.
			gameMgr.cashBackup = gameMgr.cash;
			cashDisplay.text = gameMgr.cash.ToString() + "$";
			audio.PlayOneShot(audioBuy);
			buttonLabels[0].transform.parent.gameObject.SetActive(false);
			gameMgr.currentPlayerWeapon.conditionPercentage = 100;
			gameMgr.savedConditionPercentage = 100;
			gameMgr.SetWeapon();
			// The owned-weapon display is rebuilt so it shows the new condition, with the colour
			// saved before any red tint.
			Destroy (myweapon.gameObject);
			myweapon = Instantiate(shopWeaponItem) as ShopWeaponItem;
			myweapon.gameObject.transform.parent = transform;
			myweapon.Init(gameMgr.currentPlayerWeapon, null);
			myweapon.price.text = string.Empty;
			myweapon.gameObject.name = gameMgr.currentPlayerWeapon.name;
			myweapon.transform.position = myWeaponPosition.position;
			myweapon.conditionText.color = conditionColor;
			myweapon.gameObject.SetActive(true);

		}
		else
			audio.PlayOneShot(audioError);
	}

	/// <summary>
	/// Swaps the centred catalog weapon in as the current weapon if cash covers its price and it is
	/// not already sold.
	/// </summary>
	void Buy() {
		// Example: with 500 cash a 480 weapon succeeds and leaves 20; a 520 weapon plays the error
		// sound and nothing changes.
		if (gameMgr.cash >= weaponInDisplay.price && !shopWeaponInDisplay.sold) {
			audio.PlayOneShot(audioBuy);
			shopWeaponInDisplay.sold = true;
			shopWeaponInDisplay.soldPanel.SetActive(true);
			ButtonsQuads[1].transform.parent.gameObject.SetActive(false);
			gameMgr.cash -= weaponInDisplay.price;
			gameMgr.cashBackup = gameMgr.cash;
			cashDisplay.text = gameMgr.cash.ToString() + "$";
			// The shop's own PlayerWeapon object becomes the current weapon, which is what lets
			// DisplayWeapons mark it sold on a later visit.
			gameMgr.currentPlayerWeapon = weaponInDisplay;
			gameMgr.SetWeapon();

			// Saves every field needed to rebuild the weapon; "weapon_save" set to 1 signals that
			// these keys are filled.
			PlayerPrefs.SetInt("weapon_save", 1);
			PlayerPrefs.SetString("saveWeaponName", weaponInDisplay.name);
			PlayerPrefs.SetInt("saveWeaponQuality", (int)weaponInDisplay.weaponQuality);
			PlayerPrefs.SetInt("saveWeaponType", (int)weaponInDisplay.weaponType);
			PlayerPrefs.SetInt("saveWeaponcstat01", weaponInDisplay.conditionStat01);
			PlayerPrefs.SetInt("saveWeaponcstat02", weaponInDisplay.conditionStat02);
			PlayerPrefs.SetInt("saveWeaponcstat03", weaponInDisplay.conditionStat03);
			PlayerPrefs.SetInt("saveWeaponbstat01", weaponInDisplay.baseStat01);
			PlayerPrefs.SetInt("saveWeaponbstat02", weaponInDisplay.baseStat02);
			PlayerPrefs.SetInt("saveWeaponbstat03", weaponInDisplay.baseStat03);
			PlayerPrefs.SetInt("saveWeaponlevel", weaponInDisplay.weaponLevel);
			int u = 0;
			if (weaponInDisplay.ultimate)
				u = 1;
			PlayerPrefs.SetInt("saveWeaponultimate", u);
			PlayerPrefs.SetInt("saveWeaponcondition", weaponInDisplay.conditionPercentage);
			gameMgr.savedConditionPercentage = weaponInDisplay.conditionPercentage;
			// Rebuilding the owned-weapon display picks up the new name and stats.
			Destroy (myweapon.gameObject);
			myweapon = Instantiate(shopWeaponItem) as ShopWeaponItem;
			myweapon.gameObject.transform.parent = transform;
			myweapon.Init(gameMgr.currentPlayerWeapon, null);
			myweapon.price.text = string.Empty;
			myweapon.gameObject.name = gameMgr.currentPlayerWeapon.name;
			gameMgr.savedConditionPercentage = gameMgr.currentPlayerWeapon.conditionPercentage;
			myweapon.transform.position = myWeaponPosition.position;
			myweapon.gameObject.SetActive(true);
			// Redraws the carousel so the newly sold item hides the buy button.
			DisplayCarrousel();
			if (gameMgr.currentPlayerWeapon.conditionPercentage != 100) {
				string repairString = "REPAIR";
				if (PlayerPrefs.GetString("lang")=="fr")
					repairString = "REPARER";
				buttonLabels[0].text = repairString + " (" + 30 + "$)";
				buttonLabels[0].transform.parent.gameObject.SetActive(true);
			}
			else
				buttonLabels[0].transform.parent.gameObject.SetActive(false);

			// Buying any custom-quality weapon sets the achievement for its type and stores stats
			// on Steam.
			if ((weaponInDisplay.weaponType == PlayerWeapon.WeaponType.Revolver) && (weaponInDisplay.weaponQuality == PlayerWeapon.WeaponQuality.custom)) {
				SteamUserStats.SetAchievement("ACH_SHOP_FULLREVOLVER");
				SteamUserStats.StoreStats();
			}
			else if ((weaponInDisplay.weaponType == PlayerWeapon.WeaponType.Rifle) && (weaponInDisplay.weaponQuality == PlayerWeapon.WeaponQuality.custom)) {
				SteamUserStats.SetAchievement("ACH_SHOP_FULLRIFLE");
				SteamUserStats.StoreStats();
			}
			else if ((weaponInDisplay.weaponType == PlayerWeapon.WeaponType.Shotgun) && (weaponInDisplay.weaponQuality == PlayerWeapon.WeaponQuality.custom)) {
				SteamUserStats.SetAchievement("ACH_SHOP_FULLSHOTGUN");
				SteamUserStats.StoreStats();
			}
		}
		else
			audio.PlayOneShot(audioError);
	}

	/// <summary>
	/// Raises run speed by one level up to 10; the pattern is shared with Stamina and FirstAid.
	/// </summary>
	void RunSpeed() {
		// At the cap it returns silently, without the error sound.
		if (gameMgr.runspeed == 10)
			return;
		// Price follows the current level: buying level 5 from level 4 costs 50 + 50 × 4 = 250.
		if (gameMgr.cash >= 50+50*gameMgr.runspeed) {
			audio.PlayOneShot(audioBuy);
			gameMgr.cash -= 50+50*gameMgr.runspeed;
			gameMgr.cashBackup = gameMgr.cash;
			cashDisplay.text = gameMgr.cash.ToString() + "$";
			gameMgr.runspeed++;
			// Keys savechar01, 02 and 03 hold run speed, stamina and first aid.
			PlayerPrefs.SetInt("savechar01", gameMgr.runspeed);
			gameMgr.BuySkill(1);
			if (gameMgr.runspeed <= 10) {
				string STR_SPEED = "RUN SPEED";
				if (PlayerPrefs.GetString("lang")=="fr")
					STR_SPEED = "VITESSE";
				buttonLabels[3].text = STR_SPEED +  " (" + (50 + 50*(gameMgr.runspeed)).ToString() + "$)";
				skillProgress[2].text = gameMgr.runspeed + "/10";
			}
			// All three skills top out at 10, so a total of 30 means every skill is maxed.
			if ((gameMgr.runspeed + gameMgr.stamina + gameMgr.firstAid) == 30) {
				SteamUserStats.SetAchievement("ACH_SHOP_FULLCHAR");
				SteamUserStats.StoreStats();
			}
		}
		else 
			audio.PlayOneShot(audioError);
	}

	/// <summary>
	/// Same flow as RunSpeed for stamina, saved under savechar02 and reported through BuySkill(2).
	/// </summary>
	void Stamina() {
		if (gameMgr.stamina == 10)
			return;
		if (gameMgr.cash >= 50+50*gameMgr.stamina) {
			audio.PlayOneShot(audioBuy);
			gameMgr.cash -= 50+50*gameMgr.stamina;
			gameMgr.cashBackup = gameMgr.cash;
			cashDisplay.text = gameMgr.cash.ToString() + "$";
			gameMgr.stamina++;
			PlayerPrefs.SetInt("savechar02", gameMgr.stamina);
			gameMgr.BuySkill(2);
			if (gameMgr.stamina <= 10) {
				string STR_STAMINA = "STAMINA";
				if (PlayerPrefs.GetString("lang")=="fr")
					STR_STAMINA = "ENDURANCE";
				buttonLabels[2].text = STR_STAMINA + " (" + (50 + 50*(gameMgr.stamina)).ToString() + "$)";
				skillProgress[1].text = gameMgr.stamina + "/10";
			}
			if ((gameMgr.runspeed + gameMgr.stamina + gameMgr.firstAid) == 30) {
				SteamUserStats.SetAchievement("ACH_SHOP_FULLCHAR");
				SteamUserStats.StoreStats();
			}
		}
		else 
			audio.PlayOneShot(audioError);
	}

	/// <summary>
	/// Same flow as RunSpeed for first aid, saved under savechar03 and reported through
	/// BuySkill(3).
	/// </summary>
	void FirstAid() {
		if (gameMgr.firstAid == 10)
			return;
		if (gameMgr.cash >= 50+50*gameMgr.firstAid) {
			audio.PlayOneShot(audioBuy);
			gameMgr.cash -= 50+50*gameMgr.firstAid;
			gameMgr.cashBackup = gameMgr.cash;
			cashDisplay.text = gameMgr.cash.ToString() + "$";
			gameMgr.firstAid++;
			PlayerPrefs.SetInt("savechar03", gameMgr.firstAid);
			gameMgr.BuySkill(3);
			if (gameMgr.stamina <= 10) {
				string STR_FIRSTAID = "FIRST AID";
				if (PlayerPrefs.GetString("lang")=="fr")
					STR_FIRSTAID = "PREMIER SOIN";
				buttonLabels[1].text = STR_FIRSTAID + " (" + (50 + 50*(gameMgr.firstAid)).ToString() + "$)";
				skillProgress[0].text = gameMgr.firstAid + "/10";
			}
			if ((gameMgr.runspeed + gameMgr.stamina + gameMgr.firstAid) == 30) {
				SteamUserStats.SetAchievement("ACH_SHOP_FULLCHAR");
				SteamUserStats.StoreStats();
			}
		}
		else 
			audio.PlayOneShot(audioError);
	}

	/// <summary>
	/// Steps the carousel back one item, wrapping from 0 to the last index; with 8 items, index 0
	/// becomes 7.
	/// </summary>
	void GoLeft() {
		audio.PlayOneShot(audioHorizontal);
		carrouselIndex--;
		if (carrouselIndex < 0)
			carrouselIndex = weaponListDisplay.Count - 1;
		DisplayCarrousel();
	}

	/// <summary>
	/// Steps the carousel forward one item, wrapping from the last index back to 0.
	/// </summary>
	void GoRight() {
		audio.PlayOneShot(audioHorizontal);
		carrouselIndex++;
		if (carrouselIndex == weaponListDisplay.Count)
			carrouselIndex = 0;
		DisplayCarrousel();
	}

	/// <summary>
	/// Moves the highlight to row i and shows that row's help text; a negative i removes the
	/// highlight.
	/// </summary>
	public void Over(int i) {
		// The first label's scale is stored on first use and taken as the normal size for every
		// label.
		if (initScale == Vector3.zero)
			initScale = buttonLabels[0].transform.localScale;
		if (i >= 0) {
			// MouseNav calls this every frame, so this check keeps the tick sound and highlight
			// from repeating while the row stays the same.
			if (i != currentOver) {
				audio.PlayOneShot(audiomenuTick);
				Color c = Color.white;
				c.a = .75f;
				ButtonsQuads[i].renderer.materials[0].color = c;
				// Unity's object truth test skips rows whose label slot is empty or destroyed.
				if (allLabels[i]) {
					allLabels[i].transform.localScale = initScale * 1.2f;
				}
			}
		}
		// The previously highlighted row goes back to the dimmer alpha and its normal label size.
		if ((i != currentOver) && (currentOver >= 0)) {
			Color c = Color.white;
			c.a = .41f;
			ButtonsQuads[currentOver].renderer.materials[0].color = c;
			if (allLabels[currentOver]) {
				allLabels[currentOver].transform.localScale = initScale;
			}
		}
		currentOver = i;
		// Help text follows the highlighted row; exit and no selection both clear it.
		if (currentOver == 1) {
			if (PlayerPrefs.GetString("lang")=="fr")
				infoZone.text = "Remplace votre arme \nChoisissez avec soin";
			else
				infoZone.text = "Replace your current weapon \nChoose carefully";

		}
		else if (currentOver == 2) {
			if (PlayerPrefs.GetString("lang")=="fr")
				infoZone.text = "Les armes non entretenues deviennent de moins en moins\nfiables. Empeche les incidents de tir et restaure les stats.";
			else
				infoZone.text = "Unmaintained firearms become increasingly less reliable. \nPrevent malfunctions and restore bonus stats";

		}
		else if (currentOver == 3) {
			if (PlayerPrefs.GetString("lang")=="fr")
				infoZone.text = "Reduit le temps necessaire pour ressuciter un ami en co-op \nPeut augmenter l'efficacite des potions de soin.";
			else
				infoZone.text = "Reduce the time needed to revive a fallen comrade in Co-op\nAdd a chance to increase the potency of health exilirs";
		}
		else if (currentOver == 4) {
			if (PlayerPrefs.GetString("lang")=="fr")
				infoZone.text = "Recharge la barre d'endurance plus rapidement.";
			else
				infoZone.text = "Charge your stamina bar faster";
		}
		else if (currentOver == 5) {
			if (PlayerPrefs.GetString("lang")=="fr")
				infoZone.text = "Courrez plus vite. Vivez plus longtemps";
			else
				infoZone.text = "Run faster. Live longer";
		}
		else
			infoZone.text = "";
	}
}
