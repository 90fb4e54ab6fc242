// Scene "menew": the game's menu of pages (MenuNavigation, MenuElement, MenuPage), its camera, music and the
// persistent GameParams object; art is a blank placeholder.
// Its page builders serve the game's pause menu and upgrade shop too (GameScene.Shops).
using System;
using UnityEngine;

/// <summary>
/// Build creates one page object per menu page and stacks each page's entries below origin. Entries
/// open a page or name the functions that clicks and arrows call.
/// </summary>
static class MenewScene
{
	// The keys of the controls pages (PlayerPrefs "k_" + name) and the pad's binds, in their pages' order.
	internal static readonly string[] keyNames = { "up", "down", "left", "right", "draw", "roll", "w1", "w2", "w3", "potion1", "reload", "shoot", "melee", "mirroraim" };
	/// <summary>
	/// Each name becomes a Pad page entry whose click calls "Bind" plus that name, for example
	/// "BindFire".
	/// </summary>
	internal static readonly string[] padBinds = { "Fire", "Melee", "Roll", "Bomb" };

	// Where the menu being built stands: the first entry of a page 4.5 above it. The menu's is the origin (its camera
	// 10 behind); the game's stands 10 ahead of the UI camera.
	internal static Vector3 origin;

	public static void Build()
	{
		// Every entry is placed relative to origin, and another builder may have moved it, so it
		// is reset before this menu's entries are placed.
		origin = Vector3.zero;
		GameObject paramsObject = new GameObject("GameParams", typeof(AudioSource));
		// A looping blank clip on GameParams' own AudioSource, which is reached through the legacy
		// audio shortcut.
		paramsObject.audio.clip = new AudioClip();
		paramsObject.audio.loop = true;
		GameParams gameParams = paramsObject.AddComponent<GameParams>();
		SplashIntro splash = new GameObject("Splash").AddComponent<SplashIntro>();

		GameObject cam = new GameObject("Main Camera", typeof(Camera), typeof(AudioSource));
		cam.tag = "MainCamera";
		// The camera stands 10 behind origin, facing the pages built around it.
		cam.transform.position = new Vector3(0, 0, -10);
		MenuNavigation nav = cam.AddComponent<MenuNavigation>();
		nav.finalCam = cam.camera;
		nav.gameParams = gameParams;
		nav.splash = splash;

		nav.menudecor = new GameObject("Decor");
		GameObject logo = Child(nav.menudecor, "Logo", Vector3.up * 5);
		logo.AddComponent<MeshRenderer>().sharedMaterial = Placeholders.blank;
		logo.AddComponent<MatLangSwapper>().frMat = new Material { name = "logo_fr" };
		Child(nav.menudecor, "Backdrop", Vector3.forward * 5).AddComponent<BoxCollider>().size = new Vector3(40, 30, 0.1f);
		nav.loadingPage = Child(null, "LoadingPage", Vector3.zero);
		// The language is read once, at build time; changing it later does not change this text.
		nav.loadingPage.AddComponent<TextMesh>().text = PlayerPrefs.GetString("lang") == "fr" ? "CHARGEMENT..." : "LOADING...";
		nav.loadingPage.SetActive(false);

		// All pages exist before any entry, so an entry can open a page that is filled in further
		// down (Solo opens solo before solo has entries).
		MenuPage main = Page("Main"), solo = Page("Solo"), coop = Page("Coop"), host = Page("Host"), join = Page("Join"),
			options = Page("Options"), controls = Page("Controls"), pad = Page("Pad"), scores = Page("Scores");

		// The fourth argument is the page a click opens, and the fifth is the function a click
		// calls; either may be left out.
		Element(main, "Solo", L("SOLO", "SOLO"), solo, "CheckIfContinue");
		Element(main, "Coop", L("CO-OP", "COOP"), coop);
		Element(main, "Options", L("OPTIONS", "OPTIONS"), options);
		Element(main, "Controls", L("CONTROLS", "CONTROLES"), controls);
		Element(main, "Scores", L("HIGH SCORES", "MEILLEURS SCORES"), scores, "LoadScore");
		Element(main, "Quit", L("QUIT", "QUITTER"), null, "QuitGame");

		nav.soloContinue = Element(solo, "Continue", L("CONTINUE", "CONTINUER"), null, "ContinueGame").gameObject;
		nav.chapterMe = Chapters(solo, "Chapter");
		nav.diffMe = Difficulty(solo, "Difficulty", "SetDiff");
		Element(solo, "Start", L("START", "COMMENCER"), null, "StartNewGame");
		Element(solo, "Back", L("BACK", "RETOUR"), main);

		Element(coop, "Host", L("HOST A GAME", "HEBERGER"), host, "SetCoop");
		Element(coop, "Join", L("JOIN A GAME", "REJOINDRE"), join, "StopEnterIP");
		Element(coop, "Back", L("BACK", "RETOUR"), main);

		nav.chapterMeCoop = Chapters(host, "Chapter");
		MenuElement diffCoop = Difficulty(host, "Difficulty", "SetDiffCoop");
		// The chapter and difficulty entries of the Host page, kept together in specialFreeRoam.
		nav.specialFreeRoam = new[] { nav.chapterMeCoop.gameObject, diffCoop.gameObject };
		// The start is an index into the labels: Hearts starts at 2, and Range("HEARTS ", 1, 10)
		// gives HEARTS 1 to HEARTS 9, so it shows HEARTS 3; Inertia's 1 picks "WEAPON WEAR ON".
		nav.CustoElements = new[] {
			Option(host, "Hearts", "SetCustoHeart", 2, Range("HEARTS ", 1, 10), Range("COEURS ", 1, 10)),
			Option(host, "Weapon", "SetCustoStartWeapon", 0, new[] { "WEAPON REVOLVER", "WEAPON SHOTGUN", "WEAPON RIFLE" }, new[] { "ARME REVOLVER", "ARME FUSIL A POMPE", "ARME FUSIL" }),
			Option(host, "Quality", "SetCustoWeaponQuality", 0, new[] { "WEAPON OLD", "WEAPON STANDARD", "WEAPON UNIQUE" }, new[] { "ARME VIEILLE", "ARME STANDARD", "ARME UNIQUE" }),
			Option(host, "Mode", "SetCustoGameMode", 0, new[] { "MODE NORMAL", "MODE FREE ROAM", "MODE SPEEDRUN" }, new[] { "MODE NORMAL", "MODE LIBRE", "MODE SPEEDRUN" }),
			Option(host, "Money", "SetCustoMoneyDrop", 0, Range("MONEY x", 1, 5), Range("ARGENT x", 1, 5)),
			Option(host, "Camera", "SetCustoCamera", 0, new[] { "CAMERA DEFAULT", "CAMERA HIGH", "CAMERA RIGHT", "CAMERA LEFT" }, new[] { "CAMERA NORMALE", "CAMERA HAUTE", "CAMERA DROITE", "CAMERA GAUCHE" }),
			Option(host, "Kinetic", "SetCustoKinetic", 0, OnOff("BULLET KINETIC "), OnOff("BALLES CINETIQUES ")),
			Option(host, "Stats", "SetCustoCharStats", 0, new[] { "BASE STATS 0", "BASE STATS +5", "BASE STATS +10" }, new[] { "STATS DE BASE 0", "STATS DE BASE +5", "STATS DE BASE +10" }),
			Option(host, "Gravity", "SetCustoGravity", 0, new[] { "GRAVITY NORMAL", "GRAVITY LOW", "GRAVITY INVERTED" }, new[] { "GRAVITE NORMALE", "GRAVITE FAIBLE", "GRAVITE INVERSEE" }),
			Option(host, "Night", "SetCustoNight", 0, OnOff("NIGHT "), OnOff("NUIT ")),
			Option(host, "BigHeads", "SetCustoRandomSpawn", 0, OnOff("BIG HEADS "), OnOff("GROSSES TETES ")),
			Option(host, "Inertia", "SetCustoInertia", 1, OnOff("WEAPON WEAR "), OnOff("USURE DES ARMES ")),
		};
		Element(host, "Reset", L("RESET", "REINITIALISER"), null, "ResetCusto");
		Element(host, "Start", L("START", "COMMENCER"), null, "StartNewGame");
		Element(host, "Back", L("BACK", "RETOUR"), coop);

		// This entry has labels, so its arrows are shown and call SwitchServer, while a click
		// calls JoinMulti.
		nav.serverList = Element(join, "Friends", L("NO FRIEND'S GAME", "AUCUNE PARTIE D'AMI"), null, "JoinMulti", "SwitchServer");
		nav.ipArea = Child(join.gameObject, "IP", Vector3.zero);
		nav.ipArea.AddComponent<BoxCollider>().size = new Vector3(6, 0.8f, 0.2f);
		nav.serverIP = nav.ipArea.AddComponent<TextMesh>();
		nav.serverIP.text = PlayerPrefs.GetString("lang") == "fr" ? "CLIQUEZ POUR TAPER UNE IP" : "CLICK TO TYPE AN IP";
		// The Join page's entries are moved to fixed heights below the IP area, overriding the
		// stacked position that Element gave them.
		Element(join, "Connect", L("CONNECT", "CONNEXION"), null, "JoinMultiDirect").transform.position = new Vector3(0, -1, 0);
		Element(join, "Local", L("THIS MACHINE", "CETTE MACHINE"), null, "SetIpManual").transform.position = new Vector3(0, -2, 0);
		Element(join, "Back", L("BACK", "RETOUR"), coop).transform.position = new Vector3(0, -3, 0);

		// The label lists are empty, but Element still gets two of them, so the arrows are shown;
		// checkRes marks this entry for the resolution check.
		nav.resMenuElement = Option(options, "Resolution", "", 0, new string[0], new string[0]);
		nav.resMenuElement.checkRes = true;
		Option(options, "FullScreen", "SetFullScreen", 1, new[] { "WINDOWED", "FULL SCREEN" }, new[] { "FENETRE", "PLEIN ECRAN" }).checkFS = true;
		Option(options, "Quality", "SetQuality", 0, new[] { "QUALITY LOW", "QUALITY MEDIUM", "QUALITY HIGH" }, new[] { "QUALITE BASSE", "QUALITE MOYENNE", "QUALITE HAUTE" }).checkQuality = true;
		Option(options, "Vsync", "SetVsync", 0, OnOff("VSYNC "), OnOff("VSYNC ")).checkVsync = true;
		Element(options, "Apply", L("APPLY", "APPLIQUER"), null, "ApplyGraphics");
		// Range 0 to 11 gives SOUND 0 to SOUND 10; a start of 5 shows SOUND 5.
		Option(options, "Sound", "SetVolume", 5, Range("SOUND ", 0, 11), Range("SON ", 0, 11)).checkVolume = true;
		Option(options, "Music", "SetMusic", 5, Range("MUSIC ", 0, 11), Range("MUSIQUE ", 0, 11)).checkMusic = true;
		Option(options, "PadSensitivity", "SetPadSensitivy", 4, Range("PAD SENSITIVITY ", 1, 10), Range("SENSIBILITE PAD ", 1, 10)).checkPadSensitivity = true;
		MenuElement lang = Option(options, "Language", "SelectLang", 0, new[] { "LANGUAGE ENGLISH", "LANGUAGE FRANCAIS" }, new[] { "LANGUE ENGLISH", "LANGUE FRANCAIS" });
		lang.checkLang = true;
		// The arrows call SelectLang, while a click calls SetLang.
		lang.functionOnClick = "SetLang";
		Element(options, "Back", L("BACK", "RETOUR"), main);

		foreach (string k in keyNames)
		{
			// With no labels, a key entry has no arrows and no texts to cycle; prefString names
			// its PlayerPrefs key, for example "k_up".
			MenuElement key = Element(controls, "k_" + k, new string[0][], null, "ListenInput");
			key.isKey = true;
			key.prefString = "k_" + k;
			Caption(key, k.ToUpper());
		}
		Element(controls, "Reset", L("RESET", "REINITIALISER"), null, "ResetKeyboard");
		Element(controls, "Pad", L("GAMEPAD", "MANETTE"), pad, "upPad");
		Element(controls, "Back", L("BACK", "RETOUR"), main);

		nav.padElem = new MenuElement[padBinds.Length];
		for (int i = 0; i < padBinds.Length; i++)
			Caption(nav.padElem[i] = Element(pad, padBinds[i], new string[0][], null, "Bind" + padBinds[i]), padBinds[i].ToUpper());
		Element(pad, "Reset", L("RESET", "REINITIALISER"), null, "ResetPad");
		Element(pad, "Back", L("BACK", "RETOUR"), controls);

		Option(scores, "Board", "LoadScore", 0, Range("CHAPTER ", 1, 10), Range("CHAPITRE ", 1, 10));
		Element(scores, "Back", L("BACK", "RETOUR"), main);
		// There are nine best scores, one per mission, all at the same spot and hidden. The "#,0"
		// format adds the current culture's group separator, for example 12345 gives "12,345" in
		// English.
		nav.hiScores = new GameObject[9];
		for (int i = 0; i < 9; i++)
		{
			nav.hiScores[i] = Child(scores.gameObject, "Best" + (i + 1), Vector3.down * 4);
			nav.hiScores[i].AddComponent<TextMesh>().text = "BEST " + PlayerPrefs.GetInt("scoremission" + (i + 1)).ToString("#,0");
			nav.hiScores[i].SetActive(false);
		}

		nav.menuPages = new[] { main, solo, coop, host, join, options, controls, pad, scores };
		// Only the main page starts active.
		foreach (MenuPage page in nav.menuPages) page.gameObject.SetActive(page == main);
	}

	// An entry's labels: English, French.
	internal static string[][] L(string en, string fr) { return new[] { new[] { en }, new[] { fr } }; }
	/// <summary>
	/// Index 0 is OFF and 1 is ON, so an option's start of 1 means ON.
	/// </summary>
	static string[] OnOff(string label) { return new[] { label + "OFF", label + "ON" }; }
	// The labels of the numbers from..to-1.
	internal static string[] Range(string label, int from, int to)
	{
		// The result has to - from labels: Range("CHAPTER ", 1, 10) gives CHAPTER 1 to CHAPTER 9.
		// Equal bounds give an empty list.
		string[] r = new string[to - from];
		for (int i = 0; i < r.Length; i++) r[i] = label + (from + i);
		return r;
	}

	static GameObject Child(GameObject parent, string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		// Without a parent, the object stays at the scene root; the position is set in world space
		// after parenting.
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = position;
		return go;
	}

	static MenuPage Page(string name) { return new GameObject(name).AddComponent<MenuPage>(); }

	// An entry of a page: its text, its box, the "<" and ">" arrows, stacked under the page's other entries.
	internal static MenuElement Element(MenuPage page, string name, string[][] labels, MenuPage onClick = null, string click = "", string arrow = "")
	{
		MenuElement[] entries = page.menuElements;
		// Each entry stands 0.55 below the one before: with two entries already there, the third
		// goes at y 4.5 - 1.1 = 3.4 above origin.
		GameObject go = Child(page.gameObject, name, origin + new Vector3(0, 4.5f - entries.Length * 0.55f, 0));
		go.AddComponent<BoxCollider>().size = new Vector3(5, 0.5f, 0.2f);
		go.AddComponent<MeshRenderer>().sharedMaterial = Placeholders.blank;
		go.AddComponent<AudioSource>();
		MenuElement e = go.AddComponent<MenuElement>();
		e.text = go.AddComponent<TextMesh>();
		// labels[0] holds the English texts and labels[1] the French ones, so a non-empty labels
		// array needs both.
		e.hOptions = labels.Length > 0 ? labels[0] : new string[0];
		e.hOptionsFR = labels.Length > 0 ? labels[1] : new string[0];
		e.pageOnClick = onClick;
		e.functionOnClick = click;
		e.functionOnArrow = arrow;
		// The arrows are children of the entry, at the entry's own position.
		e.leftArrow = Child(go, "<", go.transform.position);
		e.rightArrow = Child(go, ">", go.transform.position);
		e.leftArrow.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.5f, 0.2f);
		e.rightArrow.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.5f, 0.2f);
		// setLabel switches the arrows of an entry with labels; one without has none
		e.leftArrow.SetActive(labels.Length > 0);
		e.rightArrow.SetActive(labels.Length > 0);
		// The page's menuElements array must exist before the first entry is added, because it is
		// read for its length; each call grows it by one, and that length drives the next entry's
		// height.
		Array.Resize(ref entries, entries.Length + 1);
		entries[entries.Length - 1] = e;
		page.menuElements = entries;
		return e;
	}

	// An entry whose arrows choose among its labels, from `start`.
	internal static MenuElement Option(MenuPage page, string name, string arrow, int start, string[] en, string[] fr)
	{
		MenuElement e = Element(page, name, new[] { en, fr }, null, "", arrow);
		// The index of the label shown first.
		e.defautHoptions = start;
		return e;
	}

	static MenuElement Chapters(MenuPage page, string name)
	{
		MenuElement e = Option(page, name, "SetLevel", 0, Range("CHAPTER ", 1, 10), Range("CHAPITRE ", 1, 10));
		// checkChapterAvailability marks this option for the check on which chapters can be
		// picked.
		e.checkChapterAvailability = true;
		return e;
	}

	static MenuElement Difficulty(MenuPage page, string name, string arrow)
	{
		MenuElement e = Option(page, name, arrow, 0, new[] { "EASY", "NORMAL", "HARD" }, new[] { "FACILE", "NORMAL", "DIFFICILE" });
		// checkHardAvailability marks this option for the check on whether HARD can be picked.
		e.checkHardAvailability = true;
		return e;
	}

	static void Caption(MenuElement e, string text)
	{
		// The caption is a separate text child, 4 to the left of the entry.
		Child(e.gameObject, "Action", e.transform.position + Vector3.left * 4).AddComponent<TextMesh>().text = text;
	}
}
