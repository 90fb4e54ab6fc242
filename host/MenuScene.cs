// Scene "menu": the older menu of Menu.cs. Its buttons are TextMeshes with a box on layer 13, which the camera's
// Menu picks by a raycast under the mouse; each is placed under a given screen point (1280x720, origin bottom
// left) at depth 0. Options are drawn by Menu's OnGUI. The persistent GameParams object; art is a blank placeholder.
using UnityEngine;

static class MenuScene
{
	/// <summary>
	/// Distance from the camera to the z = 0 plane where every text sits. Both the camera position
	/// and the pixel-to-world scale in Text use it, so changing it keeps the layout only because
	/// both change together.
	/// </summary>
	const float Depth = 10f;

	public static void Build()
	{
		GameObject paramsObject = new GameObject("GameParams", typeof(AudioSource));
		GameParams gameParams = paramsObject.AddComponent<GameParams>();

		GameObject cam = new GameObject("Main Camera", typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -Depth);
		cam.AddComponent<SSAOEffect>();
		cam.AddComponent<Bloom>();
		Menu menu = cam.AddComponent<Menu>();
		menu.aa = cam.AddComponent<AntialiasingAsPostEffect>();
		menu.gameParams = gameParams;
		menu.cursorStandard = new Texture2D(64, 64);
		menu.cursorFX = new GameObject("CursorFX", typeof(ParticleSystem));

		GameObject light = new GameObject("Directional light", typeof(Light));
		light.AddComponent<DirectionalLightMap>().dLightMap = new Texture2D(256, 256);

		// Home is the only page built active. Every other page starts hidden and is shown only
		// when Menu activates its transform.
		GameObject home = Page("Home", true);
		menu.home = home.transform;
		menu.soloStartButton = Button(home, "Solo", "SOLO", 640, 460);
		menu.multiButton = Button(home, "Multi", "MULTI", 640, 400);
		menu.optionsButton = Button(home, "Options", "OPTIONS", 640, 340);
		menu.quitButton = Button(home, "Quit", "QUIT", 640, 280);

		GameObject select = Page("ChapterSelect", false);
		menu.chapterSelect = select.transform;
		// Both chapter screens sit at the same point (640, 600), stacked on top of each other.
		menu.chapterScreens = new[] { Text(select, "Chapter1", "CHAPTER 1", 640, 600), Text(select, "Chapter2", "CHAPTER 2", 640, 600) };
		menu.chapterArrows = new[] { Button(select, "Previous", "<", 440, 600).gameObject, Button(select, "Next", ">", 840, 600).gameObject };
		menu.best = Text(select, "Best", "", 640, 550).GetComponent<TextMesh>();
		menu.diff1 = Button(select, "Easy", "EASY", 640, 480);
		menu.diff2 = Button(select, "Normal", "NORMAL", 640, 430);
		menu.diff3 = Button(select, "Hard", "HARD", 640, 380);
		Color unselected = new Color(0.5f, 0.5f, 0.5f);
		// The three difficulty buttons all start in the same grey, so none looks chosen at first.
		menu.diff1.GetComponent<TextMesh>().color = menu.diff2.GetComponent<TextMesh>().color = menu.diff3.GetComponent<TextMesh>().color = unselected;
		menu.diffMarker = Placeholders.Part("DiffMarker", select.transform).transform;
		menu.playerName2 = Button(select, "Name", "Player", 640, 300).GetComponent<TextMesh>();
		menu.soloContinue = Button(select, "Continue", "CONTINUE", 440, 200);
		// Continue is built like the other buttons but starts inactive, so the raycast can't hit
		// it until it is turned on.
		menu.soloContinue.gameObject.SetActive(false);
		menu.startButton = Button(select, "Start", "START", 840, 200);
		menu.backButton = Button(select, "Back", "BACK", 640, 120);

		GameObject multi = Page("Multi", false);
		menu.multiSelect = multi.transform;
		menu.playerName = Button(multi, "Name", "Player", 640, 460).GetComponent<TextMesh>();
		menu.host = Button(multi, "Host", "HOST", 640, 380);
		menu.join = Button(multi, "Join", "JOIN", 640, 320);
		menu.multiBack = Button(multi, "Back", "BACK", 640, 240);

		GameObject enterIP = Page("EnterIP", false);
		menu.enterIP = enterIP.transform;
		menu.serverIP = Text(enterIP, "IP", "", 640, 420).GetComponent<TextMesh>();
		menu.IPStart = Button(enterIP, "Start", "START", 640, 340);
		menu.IPBack = Button(enterIP, "Back", "BACK", 640, 260);

		// the resolution and quality lists and the SFX and music sliders are drawn by OnGUI above these
		GameObject options = Page("Options", false);
		menu.options = options.transform;
		menu.controlsButton = Button(options, "Controls", "CONTROLS", 640, 200);
		menu.switchScreenButton = Button(options, "Screen", "Switch to Window", 640, 140);
		menu.optionsBack = Button(options, "Back", "BACK", 640, 80);

		GameObject controls = Page("Controls", false);
		menu.controls = controls.transform;
		menu.upkey = Key(controls, "Up", 440, 600);
		menu.downkey = Key(controls, "Down", 440, 550);
		menu.leftkey = Key(controls, "Left", 440, 500);
		menu.rightkey = Key(controls, "Right", 440, 450);
		menu.drawkey = Key(controls, "Draw", 440, 400);
		menu.reloadkey = Key(controls, "Reload", 440, 350);
		menu.rollkey = Key(controls, "Roll", 440, 300);
		menu.wep1key = Key(controls, "Weapon1", 840, 600);
		menu.wep2key = Key(controls, "Weapon2", 840, 550);
		menu.wep3key = Key(controls, "Weapon3", 840, 500);
		menu.potion1key = Key(controls, "Potion1", 840, 450);
		menu.potion2key = Key(controls, "Potion2", 840, 400);
		menu.fireKey = Key(controls, "Fire", 840, 350);
		menu.meleeKey = Key(controls, "Melee", 840, 300);
		menu.resetControls = Button(controls, "Reset", "RESET CONTROLS", 640, 180);
		menu.controlsBack = Button(controls, "Back", "BACK", 640, 120);
	}

	/// <summary>
	/// Texts are parented to the page object. Deactivating the page therefore hides all its
	/// children and their colliders together.
	/// </summary>
	static GameObject Page(string name, bool shown)
	{
		GameObject page = new GameObject(name);
		page.SetActive(shown);
		return page;
	}

	// A text under the screen point (x, y) at depth 0.
	static GameObject Text(GameObject page, string name, string text, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = page.transform;
		// World units per screen pixel at depth 0, from half the 720-pixel height over the
		// half-height of the view. This assumes Unity's default 60° vertical field of view (30°
		// half-angle). With Depth 10: 360 / (10 × tan 30°) = 360 / 5.774 ≈ 62.35 pixels per unit.
		float unit = 720 / 2f / (Depth * Mathf.Tan(30f * Mathf.Deg2Rad));
		// Shifts the origin to the screen centre, then scales. For example, (640, 460) becomes (0,
		// 100 / 62.35 ≈ 1.60, 0).
		go.transform.position = new Vector3((x - 1280 / 2f) / unit, (y - 720 / 2f) / unit, 0f);
		go.AddComponent<TextMesh>().text = text;
		return go;
	}

	// A button: a text with its box on layer 13 (about 190x40 pixels).
	static Transform Button(GameObject page, string name, string text, float x, float y)
	{
		GameObject go = Text(page, name, text, x, y);
		go.layer = 13;
		// At about 62.35 pixels per unit, a 3 × 0.6 box covers roughly 187 × 37 pixels around the
		// text's origin.
		go.AddComponent<BoxCollider>().size = new Vector3(3f, 0.6f, 0.2f);
		return go.transform;
	}

	/// <summary>
	/// A control key is a button whose label starts empty. Its TextMesh is returned so the key's
	/// text can be set on it later.
	/// </summary>
	static TextMesh Key(GameObject page, string name, float x, float y) { return Button(page, name, "", x, y).GetComponent<TextMesh>(); }
}
