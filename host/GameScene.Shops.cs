// Scene "game", the shops and screens: the gunsmith in the level (Shop, ShopClicker, tag "ShopToClick"), the
// counters of the item shop (ItemManager) and of the upgrade shop (ShopNavigation), their screens in the UI's shop
// screen, the pause menu (EscNavigation and its pages), the help screen and the help sign (tag "help").
// The UI stands in front of the UI camera: a point (x, y) of a screen is 10 units ahead of it. The menus' pages are
// built as the menu's (MenewScene).
using UnityEngine;
using static MenewScene;

static partial class GameScene
{
	/// <summary>
	/// Set first in Shops, because UISpot and UIText place every point relative to it.
	/// </summary>
	static Transform uiRoot;

	static void Shops(GameManager gameMgr)
	{
		UIManager ui = gameMgr.uimgr;
		uiRoot = ui.transform;
		// The plane 10 units ahead of the UI camera, the same one UISpot and UIText use. It is set
		// before any page is built.
		origin = uiRoot.position + new Vector3(0, 0, 10);
		// The cursor of the shops and menus: its sparks on a click.
		ui.cursorFX.AddComponent<ParticleSystem>();
		// These must come after uiRoot is set above, since they all place points from it.
		Gunsmith(ui);
		ItemShop(gameMgr, ui);
		UpgradeShop(gameMgr, ui);
		PauseMenu(gameMgr, ui);

		UIText(ui.help.transform, "text", 0, 0, "HELP | MOVE W A S D, AIM WITH THE MOUSE | SHOOT LEFT CLICK, MELEE RIGHT CLICK | ROLL SPACE, RELOAD R, EXPLOSIVE E | CHAT T, PAUSE ESCAPE");
		ui.help.SetActive(false);
		Prop("help", null, new Vector3(-4, 0, -4), new Vector3(1, 2, 1), "HelpSign");
	}

	// Chapter 1 starts at (0, 0, 0) facing +z: the gunsmith stands on the right, the item shop on the left, the
	// upgrade shop behind, the help sign behind on the left.
	static void Gunsmith(UIManager ui)
	{
		// 4 m to the right of chapter 1's start.
		GameObject kiosk = Prop("ShopToClick", null, new Vector3(4, 0, 0), new Vector3(1, 2, 1), "Gunsmith");
		kiosk.AddComponent<ShopClicker>();
		Shop shop = kiosk.AddComponent<Shop>();

		Transform screen = UIPanel(ui.shopUI.transform, "Gunsmith");
		shop.cashDisplay = UIText(screen, "cash", 8, 4.5f, "");
		shop.catalogCounter = UIText(screen, "catalog", 1.5f, 4.5f, "");
		shop.infoZone = UIText(screen, "info", 0, -4.8f, "");
		shop.myWeaponPosition = UISpot(screen, "myWeapon", -7, 1.5f);
		shop.catalogLeftPosition = UISpot(screen, "catalogLeft", -2.5f, 1.5f);
		shop.catalogCenterPosition = UISpot(screen, "catalogCenter", 1.5f, 1.5f);
		shop.catalogRightPosition = UISpot(screen, "catalogRight", 5.5f, 1.5f);
		UIBox(UISpot(screen, "leftButton", -0.5f, -1.5f), 1, 1);
		UIBox(UISpot(screen, "rightButton", 3.5f, -1.5f), 1, 1);

		// Rows: 0 exit, 1 buy, 2 repair, 3 first aid, 4 stamina, 5 run speed; the labels of 2..5 are buttonLabels 0..3.
		string[] rows = { "Exit", "Buy", "Repair", "FirstAid", "Stamina", "RunSpeed" };
		// One position per row, in the same order as rows.
		Vector2[] at = { new Vector2(-7, -4), new Vector2(1.5f, -2.5f), new Vector2(-7, -2.5f), new Vector2(7, -3.5f), new Vector2(7, -2.5f), new Vector2(7, -1.5f) };
		shop.ButtonsQuads = new GameObject[rows.Length];
		shop.allLabels = new TextMesh[rows.Length];
		shop.buttonLabels = new TextMesh[4];
		shop.skillProgress = new TextMesh[3];
		for (int i = 0; i < rows.Length; i++)
		{
			// UISpot sets a world position after parenting, so a child given the same x and y sits
			// on its button and is not offset by it.
			Transform button = UISpot(screen, rows[i], at[i].x, at[i].y);
			shop.ButtonsQuads[i] = UIBox(UISpot(button, "quad", at[i].x, at[i].y), 3.5f, 0.8f);
			shop.allLabels[i] = UIText(button, "label", at[i].x, at[i].y, i == 0 ? "EXIT" : i == 1 ? "BUY" : "");
			// Rows 2 to 5 share their label with buttonLabels 0 to 3, so first aid (row 3) is
			// buttonLabels[1].
			if (i >= 2) shop.buttonLabels[i - 2] = shop.allLabels[i];
			// Rows 3 to 5 also get a level text 2.5 to the right; first aid's is at (9.5, −3.5).
			if (i >= 3) shop.skillProgress[i - 3] = UIText(button, "level", at[i].x + 2.5f, at[i].y, "");
		}
		// Named player0 to player3, because UIHidden counts from 0, unlike Points.
		shop.playerImages = UIHidden(screen, "player", 4);

		GameObject card = Placeholders.Part("WeaponCard", null, true);
		shop.shopWeaponItem = card.AddComponent<ShopWeaponItem>();
		Placeholders.Fill(shop.shopWeaponItem, "planches", 4, "ultimateObjects", 3);
		// These reads rely on the Fill just above having set every field.
		foreach (GameObject g in new[] { shop.shopWeaponItem.revolverimage, shop.shopWeaponItem.rifleimage, shop.shopWeaponItem.shotgunimage,
			shop.shopWeaponItem.soldPanel, shop.shopWeaponItem.stat01Better, shop.shopWeaponItem.stat01Equal, shop.shopWeaponItem.stat01Worse,
			shop.shopWeaponItem.stat02Better, shop.shopWeaponItem.stat02Equal, shop.shopWeaponItem.stat02Worse,
			shop.shopWeaponItem.stat03Better, shop.shopWeaponItem.stat03Equal, shop.shopWeaponItem.stat03Worse })
			g.SetActive(false);
		foreach (GameObject g in shop.shopWeaponItem.planches) g.SetActive(false);
		foreach (GameObject g in shop.shopWeaponItem.ultimateObjects) g.SetActive(false);
		Placeholders.Fill(shop);
	}

	// The item shop: ItemManager on the GameManager, its screen of ShopMenuButtons (clicked on layer 13), opened
	// by its counter; the tabs show the weapons (then a weapon's ammo and upgrades) or the boosts (a row of their own,
	// as the tab of the boosts leaves a weapon's buttons shown).
	static void ItemShop(GameManager gameMgr, UIManager ui)
	{
		ItemManager items = gameMgr.GetComponent<ItemManager>();
		Transform screen = UIPanel(ui.shopUI.transform, "ItemShop");
		screen.gameObject.SetActive(false);
		Prop("Untagged", null, new Vector3(-4, 0, 0), new Vector3(1, 2, 1), "ItemShop").AddComponent<ShopCounter>().screen = screen.gameObject;

		// This cash is separate from the upgrade shop's.
		items.cash = 1000;
		items.UICam = ui.camera;
		items.shopCash = UIText(screen, "cash", 8, 3.5f, "");
		items.quitButton = UIBox(UIText(screen, "Quit", 8, 4.5f, "QUIT").gameObject, 2, 0.8f).transform;
		// Layer 13 is where the item shop's clicks land, and every clickable box here is put on
		// it.
		items.quitButton.gameObject.layer = 13;
		items.pickcat = UIText(screen, "pickcat", 0, 3.5f, "PICK A CATEGORY").gameObject;
		items.pickwep = UIText(screen, "pickwep", 0, 3.5f, "PICK A WEAPON").gameObject;
		items.pickwep.SetActive(false);
		items.marker = UIHidden(screen, "marker", 1)[0];
		items.shopSelectors = UIHidden(screen, "selector", 2);
		items.topButton = new[] { ShopTab(screen, "Weapons", -4, "WEAPONS"), ShopTab(screen, "Items", 0, "ITEMS") };
		// Weapons sit on the line y 2, ammo on y 0, and upgrades from y −2 down.
		items.weaponsButtons = ShopButtons(screen, "Weapon", 3, 2);
		items.revolverAmmoButtons = ShopButtons(screen, "RevolverAmmo", 3, 0);
		items.rifleAmmoButtons = ShopButtons(screen, "RifleAmmo", 3, 0);
		items.shotgunAmmoButtons = ShopButtons(screen, "ShotgunAmmo", 3, 0);
		items.revolverUpButtons = ShopButtons(screen, "RevolverUp", 6, -2);
		items.rifleUpButtons = ShopButtons(screen, "RifleUp", 6, -2);
		items.shotgunUpButtons = ShopButtons(screen, "ShotgunUp", 6, -2);
		items.itemsButtons = new ShopMenuButton[4];
		for (int i = 0; i < 4; i++)
		{
			// Boosts sit 5 m apart at x −7.5, −2.5, 2.5 and 7.5 on the weapons' line, hidden like
			// the rows.
			items.itemsButtons[i] = ShopButton(screen, "Boost" + (i + 1), -7.5f + 5 * i, 2);
			items.itemsButtons[i].gameObject.SetActive(false);
		}
		items.weaponImages = UIHidden(screen, "weaponImage", 3);
		items.W1ammoImages = UIHidden(screen, "revolverAmmoImage", 3);
		items.W2ammoImages = UIHidden(screen, "rifleAmmoImage", 3);
		items.W3ammoImages = UIHidden(screen, "shotgunAmmoImage", 3);
		items.itemsImages = UIHidden(screen, "boostImage", 4);
	}

	static ShopMenuButton ShopTab(Transform screen, string name, float x, string title)
	{
		GameObject go = UIBox(UISpot(screen, name, x, 4.5f).gameObject, 3, 0.8f);
		go.layer = 13;
		ShopMenuButton b = go.AddComponent<ShopMenuButton>();
		b.tile = UIText(go.transform, "tile", x, 4.5f, title);
		Placeholders.Fill(b);
		return b;
	}

	// Rows of three buttons from the line y down, hidden until a tab or a weapon shows them.
	static ShopMenuButton[] ShopButtons(Transform screen, string name, int n, float y)
	{
		ShopMenuButton[] buttons = new ShopMenuButton[n];
		for (int i = 0; i < n; i++)
		{
			// x cycles through −6, 0, 6, and each group of three moves 2 down. Six upgrades sit at
			// y −2 and −4.
			buttons[i] = ShopButton(screen, name + (i + 1), -6 + 6 * (i % 3), y - 2 * (i / 3));
			buttons[i].gameObject.SetActive(false);
		}
		return buttons;
	}

	// A button of the item shop: its box, its texts, and at its right end its "buy" (a button of its own, as
	// MenuClick asks).
	static ShopMenuButton ShopButton(Transform screen, string name, float x, float y)
	{
		GameObject go = UIBox(UISpot(screen, name, x, y).gameObject, 3.8f, 1.6f);
		((BoxCollider)go.collider).center = new Vector3(-0.6f, 0, 0);
		go.layer = 13;
		ShopMenuButton b = go.AddComponent<ShopMenuButton>();
		b.tile = UIText(go.transform, "tile", x - 1, y + 0.5f, "");
		b.description = UIText(go.transform, "description", x - 1, y, "");
		b.price = UIText(go.transform, "price", x + 1.9f, y + 0.5f, "");
		b.quantity = UIText(go.transform, "quantity", x + 1.9f, y - 0.5f, "");
		b.buy = UIText(go.transform, "buy", x + 1.9f, y, "");
		// "Buy" gets its own box and component, also on layer 13.
		UIBox(b.buy.gameObject, 1.2f, 1.6f).layer = 13;
		b.buy.gameObject.AddComponent<ShopMenuButton>();
		b.img = UISpot(go.transform, "img", x - 2, y).gameObject;
		return b;
	}

	// The upgrade shop: GameManager.shop, a ShopNavigation on its own screen, opened by its counter. Pages: 0 the
	// shop (character, revolver, rifle and shotgun to buy, quit), 1 the character, 2..4 each weapon's upgrades;
	// an upgrade of ten levels shows them on its arrows.
	static void UpgradeShop(GameManager gameMgr, UIManager ui)
	{
		Transform screen = UIPanel(ui.shopUI.transform, "UpgradeShop");
		screen.gameObject.SetActive(false);
		screen.gameObject.AddComponent<AudioSource>();
		ShopNavigation nav = screen.gameObject.AddComponent<ShopNavigation>();
		gameMgr.shop = nav;
		Prop("Untagged", null, new Vector3(0, 0, -4), new Vector3(1, 2, 1), "UpgradeShop").AddComponent<ShopCounter>().screen = screen.gameObject;

		nav.gameMgr = gameMgr;
		nav.UICAM = ui.camera;
		// This cash is separate from the item shop's.
		nav.cash = 1000;
		nav.cashText = UIText(screen, "cash", 8, 4.5f, "");
		nav.infoZone = UISpot(screen, "infoZone", 0, -4.5f).gameObject;
		nav.infoZoneText = UIText(nav.infoZone.transform, "text", 0, -4.5f, "");
		nav.infoZone.SetActive(false);
		nav.charplanes = UIHidden(screen, "charplane", 4);

		MenuPage main = MenuPageOf(screen, "Shop", true), character = MenuPageOf(screen, "Character"), revolver = MenuPageOf(screen, "Revolver"),
			rifle = MenuPageOf(screen, "Rifle"), shotgun = MenuPageOf(screen, "Shotgun");
		Element(main, "Character", L("CHARACTER", "PERSONNAGE"), character, "SetCharTexture");
		Element(main, "Revolver", L("REVOLVER", "REVOLVER"), revolver);
		UpgradeItem(Element(main, "Rifle", L("RIFLE", "FUSIL"), rifle, "rifle"), "A rifle", 1, 200);
		UpgradeItem(Element(main, "Shotgun", L("SHOTGUN", "FUSIL A POMPE"), shotgun, "shotgun"), "A shotgun", 1, 200);
		Element(main, "Quit", L("QUIT", "QUITTER"), null, "QuitShop");
		UpgradeLevels(character, "char0", new[] { "RUN SPEED", "ROLL", "REVIVE" }, new[] { "VITESSE", "ROULADE", "RESURRECTION" });
		UpgradeLevels(revolver, "guna0", new[] { "VELOCITY", "RELOAD", "RANGE" }, new[] { "VITESSE", "RECHARGE", "DISTANCE" });
		UpgradeItem(Element(revolver, "Dual", L("DUAL PISTOLS", "DEUX PISTOLETS"), null, "guna04"), "Dual pistols", 1, 500);
		UpgradeLevels(rifle, "gunb0", new[] { "DAMAGE", "RELOAD", "RANGE" }, new[] { "DEGATS", "RECHARGE", "DISTANCE" });
		UpgradeItem(Element(rifle, "Pierce", L("ARMOR PIERCING", "PERFORATION"), null, "gunb04"), "Armor piercing", 1, 500);
		UpgradeLevels(shotgun, "gunc0", new[] { "CAPACITY", "PELLETS", "RANGE" }, new[] { "CAPACITE", "PLOMBS", "DISTANCE" });
		UpgradeItem(Element(shotgun, "Slug", L("SLUG", "BALLE"), null, "gunc04"), "Slug rounds", 1, 500);
		foreach (MenuPage page in new[] { character, revolver, rifle, shotgun })
			Element(page, "Back", L("BACK", "RETOUR"), main);
		// Indices 0 to 4 follow the page order above, with the shop page first.
		nav.menuPages = new[] { main, character, revolver, rifle, shotgun };
		Placeholders.Fill(nav);
	}

	// The three upgrades of ten levels of a page (functionOnClick prefix + 1..3), 50$ more each level.
	static void UpgradeLevels(MenuPage page, string function, string[] en, string[] fr)
	{
		for (int i = 0; i < en.Length; i++)
		{
			string[] levels = new string[10], levelsFR = new string[10];
			for (int l = 0; l < 10; l++)
			{
				levels[l] = en[i] + " " + (l + 1);
				levelsFR[l] = fr[i] + " " + (l + 1);
			}
			// The element's name drops spaces (RUNSPEED). Functions end in 1 to 3, such as char01
			// to char03, while the single items use 04.
			UpgradeItem(Element(page, en[i].Replace(" ", ""), new[] { levels, levelsFR }, null, function + (i + 1)), en[i], 10, 50);
		}
	}

	static MenuElement UpgradeItem(MenuElement e, string description, int levels, int price)
	{
		e.isShopItem = true;
		e.shopDescription = description;
		e.nMaxItems = levels;
		e.price = new int[levels];
		// Level i + 1 costs price × (i + 1): ten levels at 50 give 50, 100 … 500. A one-level item
		// costs its price once.
		for (int i = 0; i < levels; i++) e.price[i] = price * (i + 1);
		// Placed 3.5 right of the element at its height; the uiRoot offset is subtracted because
		// UIText adds it back. The text starts at 0 of the level count.
		e.shopItemProgress = UIText(e.transform, "progress", e.transform.position.x - uiRoot.position.x + 3.5f, e.transform.position.y - uiRoot.position.y, "0/" + levels);
		return e;
	}

	// The pause menu: EscNavigation on UIManager.escapeMenu. Pages: 0 resume, options, controls, quit to the menu;
	// the options; the keyboard's keys; the pad's buttons. The menu comes after the GameManager, whose Update opens
	// it with Escape, so that the same Escape closes it (EscNavigation.Update) without opening it again.
	static void PauseMenu(GameManager gameMgr, UIManager ui)
	{
		// Destroy is deferred to the end of the frame, but the field points at the new menu at
		// once.
		Object.Destroy(ui.escapeMenu);
		GameObject menu = new GameObject("escapeMenu");
		menu.transform.SetParent(ui.transform, false);
		menu.SetActive(false);
		ui.escapeMenu = menu;
		menu.AddComponent<AudioSource>();
		EscNavigation esc = menu.AddComponent<EscNavigation>();
		esc.gameMgr = gameMgr;
		esc.UICAM = ui.camera;
		// Null when the main camera lacks this component.
		esc.aa = Camera.main.GetComponent<AntialiasingAsPostEffect>();

		MenuPage pause = MenuPageOf(menu.transform, "Pause", true), options = MenuPageOf(menu.transform, "Options"),
			controls = MenuPageOf(menu.transform, "Controls"), pad = MenuPageOf(menu.transform, "Pad");
		Element(pause, "Resume", L("RESUME", "REPRENDRE"), null, "Resume");
		Element(pause, "Options", L("OPTIONS", "OPTIONS"), options);
		Element(pause, "Controls", L("CONTROLS", "CONTROLES"), controls);
		Element(pause, "Quit", L("QUIT TO THE MENU", "RETOUR AU MENU"), null, "QuitGame");

		esc.resMenuElement = Element(options, "Resolution", L("", ""));
		esc.resMenuElement.checkRes = true;
		Option(options, "FullScreen", "SetFullScreen", 1, new[] { "WINDOWED", "FULL SCREEN" }, new[] { "FENETRE", "PLEIN ECRAN" }).checkFS = true;
		Option(options, "Quality", "SetQualityA", 0, new[] { "QUALITY LOW", "QUALITY MEDIUM", "QUALITY HIGH" }, new[] { "QUALITE BASSE", "QUALITE MOYENNE", "QUALITE HAUTE" }).checkQuality = true;
		Option(options, "Vsync", "SetVsync", 0, new[] { "VSYNC OFF", "VSYNC ON" }, new[] { "VSYNC OFF", "VSYNC ON" }).checkVsync = true;
		Element(options, "Apply", L("APPLY", "APPLIQUER"), null, "ApplyGraphics");
		Option(options, "Sound", "SetVolume", 5, Range("SOUND ", 0, 11), Range("SON ", 0, 11)).checkVolume = true;
		Option(options, "Music", "SetMusic", 5, Range("MUSIC ", 0, 11), Range("MUSIQUE ", 0, 11)).checkMusic = true;
		Option(options, "PadSensitivity", "SetPadSensitivy", 4, Range("PAD SENSITIVITY ", 1, 10), Range("SENSIBILITE PAD ", 1, 10)).checkPadSensitivity = true;
		Element(options, "Back", L("BACK", "RETOUR"), pause);

		foreach (string k in keyNames)
		{
			MenuElement key = Element(controls, "k_" + k, new string[0][], null, "ListenInput");
			key.isKey = true;
			key.prefString = "k_" + k;
			// The label is the key name in capitals at x −5, at the element's height. The
			// element's name and saved key are both "k_" plus that name.
			UIText(key.transform, "action", -5, key.transform.position.y - uiRoot.position.y, k.ToUpper());
		}
		Element(controls, "Reset", L("RESET", "REINITIALISER"), null, "ResetKeyboard");
		Element(controls, "Pad", L("GAMEPAD", "MANETTE"), pad, "upPad");
		Element(controls, "Back", L("BACK", "RETOUR"), pause, "SetControl");

		// One element per pad bind in padBinds order, each calling "Bind" plus its name.
		esc.padElem = new MenuElement[padBinds.Length];
		for (int i = 0; i < padBinds.Length; i++)
		{
			esc.padElem[i] = Element(pad, padBinds[i], new string[0][], null, "Bind" + padBinds[i]);
			UIText(esc.padElem[i].transform, "action", -5, esc.padElem[i].transform.position.y - uiRoot.position.y, padBinds[i].ToUpper());
		}
		Element(pad, "Reset", L("RESET", "REINITIALISER"), null, "ResetPad");
		// Back from the pad page returns to the controls page, not the pause page.
		Element(pad, "Back", L("BACK", "RETOUR"), controls, "SetControl");
		esc.menuPages = new[] { pause, options, controls, pad };
		Placeholders.Fill(esc);
	}

	// A page of a menu, shown by its navigation (the first one at the start).
	static MenuPage MenuPageOf(Transform screen, string name, bool first = false)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(screen, false);
		// Only the first page starts active.
		go.SetActive(first);
		MenuPage page = go.AddComponent<MenuPage>();
		// Starts empty and grows as elements are built onto it.
		page.menuElements = new MenuElement[0];
		return page;
	}

	// A screen of the UI (a child of the shop screen or of a menu).
	static Transform UIPanel(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go.transform;
	}

	// A point (x, y) of the UI's screens.
	static Transform UISpot(Transform parent, string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		// The world position is set after parenting, so the point does not depend on the parent's
		// placement.
		go.transform.position = uiRoot.position + new Vector3(x, y, 10);
		return go.transform;
	}

	static TextMesh UIText(Transform parent, string name, float x, float y, string text)
	{
		GameObject go = Placeholders.Part(name, parent);
		go.transform.position = uiRoot.position + new Vector3(x, y, 10);
		TextMesh t = go.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	// What the mouse points at on a screen: a blank part with its box.
	static GameObject UIBox(GameObject go, float width, float height)
	{
		// A renderer is added only when one is missing, but every call adds another collider, 0.2
		// deep.
		if (!go.GetComponent<Renderer>()) go.AddComponent<MeshRenderer>().sharedMaterial = Placeholders.blank;
		go.AddComponent<BoxCollider>().size = new Vector3(width, height, 0.2f);
		return go;
	}

	static GameObject UIBox(Transform t, float width, float height) { return UIBox(t.gameObject, width, height); }

	static GameObject[] UIHidden(Transform parent, string name, int n)
	{
		GameObject[] parts = new GameObject[n];
		for (int i = 0; i < n; i++)
		{
			// Names count from 0: name0, name1 and so on.
			parts[i] = Placeholders.Part(name + i, parent);
			parts[i].SetActive(false);
		}
		return parts;
	}
}
