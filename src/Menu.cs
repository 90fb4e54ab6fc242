/*
 * Drives a title menu built from 3D text objects. Clicks or the gamepad A button are raycast
 * against those objects to switch between home, chapter select, multiplayer, IP entry, options and
 * key-remapping screens, and results are written into the shared GameParams object before loading
 * the "loading" scene. OnGUI draws the resolution and quality drop-downs, the volume sliders,
 * zero-sized text fields that capture typed names and IP addresses, and a software cursor that
 * follows either the mouse or the left stick. Settings and key bindings are kept in PlayerPrefs,
 * with each binding stored as an index into validKeyCodes. Awake must fill validKeyCodes before
 * Start or any remap code reads it.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class Menu : MonoBehaviour {

    /// <summary>
    /// Number of chapter pages; SetChapter compares chapterPage against it to decide whether the
    /// "next" arrow is shown.
    /// </summary>
    private int nChapter = 2;

    /// <summary>
    /// Drop-down for screen resolution; its item index is an index into both comboBoxList and
    /// resolutions.
    /// </summary>
    private ComboBox comboBoxControl = new ComboBox();
    /// <summary>
    /// Drop-down for the three quality entries; its index doubles as the QualitySettings level and
    /// the "QualityIndex" pref.
    /// </summary>
    private ComboBox comboBoxQualityControl = new ComboBox();
    /// <summary>
    /// Style shared by both drop-downs, configured in Start with menuFont, white text and 8-pixel
    /// padding.
    /// </summary>
    private GUIStyle listStyle = new GUIStyle();

    public TextMesh playerName;
    public TextMesh playerName2;

    public Font menuFont;
    public TextMesh best;

    public GameObject cursorFX;
	public Texture2D cursorStandard;

    /// <summary>
    /// Enabled only when the quality index is 2.
    /// </summary>
    public AntialiasingAsPostEffect aa;

    //Buttons
    public Transform soloStartButton;
    public Transform multiButton;
    public Transform optionsButton;
    public Transform quitButton;

    /// <summary>
    /// Shared object that carries the chosen chapter, checkpoint, difficulty, name, server role and
    /// IP into the next scene; it also owns the music AudioSource.
    /// </summary>
    public GameParams gameParams;

    public Transform home;
    public Transform chapterSelect;

    public Transform soloContinue;
    public Transform backButton;
    public Transform startButton;

    public Transform diff1;
    public Transform diff2;
    public Transform diff3;

    /// <summary>
    /// Marker that is moved vertically to the row of the selected difficulty.
    /// </summary>
    public Transform diffMarker;

    /// <summary>
    /// One screen per chapter page; SetChapter activates only the entry at chapterPage.
    /// </summary>
    public GameObject[] chapterScreens;
    /// <summary>
    /// Zero-based chapter page. The arrows are hidden at the ends, so clicks keep it in 0 to
    /// nChapter-1.
    /// </summary>
    private int chapterPage = 0;

    /// <summary>
    /// Index 0 is the "previous" arrow and index 1 is the "next" arrow.
    /// </summary>
    public GameObject[] chapterArrows;

    //Multi
    public Transform multiSelect;
    public Transform host;
    public Transform join;
    public Transform multiBack;

    public Transform enterIP;
    public Transform IPBack;
    public Transform IPStart;

    /// <summary>
    /// Shows the IP typed so far; KeyboardListen copies ipToEdit into it every frame, and IPStart
    /// reads the address back from its text.
    /// </summary>
    public TextMesh serverIP;

    //Options
    public Transform options;
    public Transform optionsBack;
    /// <summary>
    /// Screen that the back button hides; each menu transition sets it together with
    /// menuToGoOnBack.
    /// </summary>
    private Transform menuToHideOnBack;
    /// <summary>
    /// Screen that the back button shows. backButton resets it to home afterwards, so a second back
    /// goes home.
    /// </summary>
    private Transform menuToGoOnBack;

    public Transform controlsButton;
    public Transform switchScreenButton;

    public Transform controlsBack;
    public Transform controls;

    public TextMesh upkey;
    public TextMesh downkey;
    public TextMesh leftkey;
    public TextMesh rightkey;
    public TextMesh drawkey;
    public TextMesh reloadkey;
    public TextMesh wep1key;
    public TextMesh wep2key;
    public TextMesh wep3key;
    public TextMesh potion1key;
    public TextMesh potion2key;
    public TextMesh rollkey;
    public TextMesh fireKey;
    public TextMesh meleeKey;

    public Transform resetControls;

    /// <summary>
    /// Display labels such as "1920x1080", built in Start in the same order as resolutions.
    /// </summary>
    GUIContent[] comboBoxList;
    /// <summary>
    /// Resolutions offered in the drop-down: at most eight, each wider than 1024 pixels.
    /// </summary>
    private List<Vector2> resolutions;

    GUIContent[] comboBoxQualityList;

    int startResIndex;

    /// <summary>
    /// Input axis and button names. Start prefixes them with a controller tag, so they become names
    /// such as "xbox_leftStickHorizontal", which must exist in the project's input settings.
    /// </summary>
    private string padLeftStickH = "leftStickHorizontal";
    private string padLeftStickV = "leftStickVertical";

    private string aButton = "A";
    private string bButton = "B";
    private string startButtonString = "START";

    //screen resolution
    private float native_width = 1600;
    private float native_height = 1200;

    /// <summary>
    /// A value of -1 means no selection has been seen yet. The first options frame adopts the
    /// current selection instead of treating it as a change.
    /// </summary>
    private int lastResIndex = -1;
    private int lastQualityIndex = -1;

    //options
    private float sfxVolume = 1;
    /// <summary>
    /// Slider value from 0 to 1; the music AudioSource receives half of it.
    /// </summary>
    private float musicVolume = .5f;

    /// <summary>
    /// While true, OnGUI keeps the hidden IP field focused and collecting typed text.
    /// </summary>
    private bool inJoin = false;
    /// <summary>
    /// Text buffer of the hidden IP field, limited to 25 characters.
    /// </summary>
    private string ipToEdit = "enter ip adress here";
    /// <summary>
    /// Text buffer of the hidden name field, limited to 7 characters. An empty value means the name
    /// is being retyped, and the saved name is restored when a screen is left.
    /// </summary>
    private string nameToEdit = string.Empty;

    /// <summary>
    /// Original colour of the difficulty labels, taken from diff1 in Start before any label is
    /// recoloured; unselected rows return to it.
    /// </summary>
    Color diffColor;

    /// <summary>
    /// Set while the options screen is open; it gates the drop-downs and sliders in OnGUI.
    /// </summary>
    private bool inOption;
    private bool changedRes;
    private bool changedQ;
    private bool inMulti;
    private bool inSelect;

    /// <summary>
    /// True while the left stick drives the cursor. Update switches it on when the stick moves and
    /// off when the mouse moves.
    /// </summary>
    private bool usingPad;
    /// <summary>
    /// Cursor position in screen pixels with the origin at the bottom left. OnGUI writes it and
    /// Update casts the click ray from it.
    /// </summary>
    public Vector3 cursorPosition;

    /// <summary>
    /// Every KeyCode value in enum order. Stored bindings are positions in this array, so its order
    /// must not change between saving and loading.
    /// </summary>
    private KeyCode[] validKeyCodes;
    /// <summary>
    /// While true, Update waits for the next key press and skips button handling.
    /// </summary>
    private bool waitNewKeyInput;
    /// <summary>
    /// Key label that receives the next pressed key.
    /// </summary>
    private TextMesh keyBeingRemaped;
    /// <summary>
    /// Label text before remapping started, restored when Escape cancels.
    /// </summary>
    private string prevKey;

    /// <summary>
    /// Blocks a new click burst until ResetCursor runs one second after the last one.
    /// </summary>
    private bool cursorDoFX;
    /// <summary>
    /// Stick-driven cursor position in screen pixels, reset to the screen centre when pad mode
    /// starts.
    /// </summary>
    private Vector2 cursorPadPos;
    /// <summary>
    /// Mouse position at the moment pad mode started; any mouse movement away from it returns to
    /// mouse mode.
    /// </summary>
    private Vector3 mousePos;

    /// <summary>
    /// Writes the default binding for all fourteen actions as indices into validKeyCodes, then
    /// resets every key label to white, which clears red conflict marks. Start calls it when no
    /// "k_up" pref exists, so validKeyCodes must already be filled by Awake.
    /// </summary>
    void SetupDefaultControls()
    {
        //Check language
        if (Application.systemLanguage.ToString() != "French")
        {
            // A non-French system language gets W/A/S/D for movement.
            PlayerPrefs.SetInt("k_up", GetKeyCodeIndex(KeyCode.W));
            PlayerPrefs.SetInt("k_down", GetKeyCodeIndex(KeyCode.S));
            PlayerPrefs.SetInt("k_left", GetKeyCodeIndex(KeyCode.A));
            PlayerPrefs.SetInt("k_right", GetKeyCodeIndex(KeyCode.D));
            PlayerPrefs.SetInt("k_draw", GetKeyCodeIndex(KeyCode.E));
            PlayerPrefs.SetInt("k_roll", GetKeyCodeIndex(KeyCode.Space));
            
            PlayerPrefs.SetInt("k_w1", GetKeyCodeIndex(KeyCode.Alpha1));
            PlayerPrefs.SetInt("k_w2", GetKeyCodeIndex(KeyCode.Alpha2));
            PlayerPrefs.SetInt("k_w3", GetKeyCodeIndex(KeyCode.Alpha3));
            
            PlayerPrefs.SetInt("k_potion1", GetKeyCodeIndex(KeyCode.F));
            PlayerPrefs.SetInt("k_potion2", GetKeyCodeIndex(KeyCode.G));
            
            PlayerPrefs.SetInt("k_reload", GetKeyCodeIndex(KeyCode.R));
            
            PlayerPrefs.SetInt("k_shoot", GetKeyCodeIndex(KeyCode.Mouse0));
            PlayerPrefs.SetInt("k_melee", GetKeyCodeIndex(KeyCode.Mouse1));
        }
        else
        {
            // A French system language gets Z and Q in place of W and A for up and left; every
            // other default is the same as the other branch.
            PlayerPrefs.SetInt("k_up", GetKeyCodeIndex(KeyCode.Z));
            PlayerPrefs.SetInt("k_down", GetKeyCodeIndex(KeyCode.S));
            PlayerPrefs.SetInt("k_left", GetKeyCodeIndex(KeyCode.Q));
            PlayerPrefs.SetInt("k_right", GetKeyCodeIndex(KeyCode.D));
            PlayerPrefs.SetInt("k_draw", GetKeyCodeIndex(KeyCode.E));
            PlayerPrefs.SetInt("k_roll", GetKeyCodeIndex(KeyCode.Space));
            
            PlayerPrefs.SetInt("k_w1", GetKeyCodeIndex(KeyCode.Alpha1));
            PlayerPrefs.SetInt("k_w2", GetKeyCodeIndex(KeyCode.Alpha2));
            PlayerPrefs.SetInt("k_w3", GetKeyCodeIndex(KeyCode.Alpha3));
            
            PlayerPrefs.SetInt("k_potion1", GetKeyCodeIndex(KeyCode.F));
            PlayerPrefs.SetInt("k_potion2", GetKeyCodeIndex(KeyCode.G));
            
            PlayerPrefs.SetInt("k_reload", GetKeyCodeIndex(KeyCode.R));
            
            PlayerPrefs.SetInt("k_shoot", GetKeyCodeIndex(KeyCode.Mouse0));
            PlayerPrefs.SetInt("k_melee", GetKeyCodeIndex(KeyCode.Mouse1));
        }
        
        // Only colours are reset here; label text is refreshed by the caller, as in the
        // resetControls branch.
        upkey.color = Color.white;
        downkey.color = Color.white;
        leftkey.color = Color.white;
        rightkey.color = Color.white;
        drawkey.color = Color.white;
        reloadkey.color = Color.white;
        wep1key.color = Color.white;
        wep2key.color = Color.white;
        wep3key.color = Color.white;
        potion1key.color = Color.white;
        potion2key.color = Color.white;
        rollkey.color = Color.white;
        fireKey.color = Color.white;
        meleeKey.color = Color.white;
    }

    /// <summary>
    /// Reads the fourteen stored binding indices and maps them back through validKeyCodes into a
    /// list, then checks whether k is among them. The label currently being remapped still counts
    /// with its old key, because its pref is only rewritten after this check.
    /// </summary>
    bool isKeyInUse(KeyCode k)
    {
        List<KeyCode> inUsekeys = new List<KeyCode>();

        int _up = PlayerPrefs.GetInt("k_up");
        int _down = PlayerPrefs.GetInt("k_down");
        int _left = PlayerPrefs.GetInt("k_left");
        int _right = PlayerPrefs.GetInt("k_right");
        int _draw = PlayerPrefs.GetInt("k_draw");
        int _reload = PlayerPrefs.GetInt("k_reload");
        int _w1 = PlayerPrefs.GetInt("k_w1");
        int _w2 = PlayerPrefs.GetInt("k_w2");
        int _w3 = PlayerPrefs.GetInt("k_w3");
        int _potion1 = PlayerPrefs.GetInt("k_potion1");
        int _potion2 = PlayerPrefs.GetInt("k_potion2");
        int _roll = PlayerPrefs.GetInt("k_roll");
        int _shoot = PlayerPrefs.GetInt("k_shoot");
        int _melee = PlayerPrefs.GetInt("k_melee");

        inUsekeys.Add(validKeyCodes[_up]);
        inUsekeys.Add(validKeyCodes[_down]);
        inUsekeys.Add(validKeyCodes[_left]);
        inUsekeys.Add(validKeyCodes[_right]);
        inUsekeys.Add(validKeyCodes[_draw]);
        inUsekeys.Add(validKeyCodes[_reload]);
        inUsekeys.Add(validKeyCodes[_w1]);
        inUsekeys.Add(validKeyCodes[_w2]);
        inUsekeys.Add(validKeyCodes[_w3]);
        inUsekeys.Add(validKeyCodes[_potion1]);
        inUsekeys.Add(validKeyCodes[_potion2]);
        inUsekeys.Add(validKeyCodes[_roll]);
        inUsekeys.Add(validKeyCodes[_shoot]);
        inUsekeys.Add(validKeyCodes[_melee]);

        if (inUsekeys.Contains(k))
            return true;
        return false;
    }
	/// <summary>
	/// Loads or seeds the saved settings, applies volume and quality, builds the resolution and
	/// quality lists, and prefixes the pad input names. It relies on Awake having already filled
	/// validKeyCodes.
	/// </summary>
	void Start () {
        // Captured before SetChapter or any difficulty click recolours the labels.
        diffColor = diff1.GetComponent<TextMesh>().color;
        
		Application.targetFrameRate = 60;

		Screen.showCursor = false;

        // Defaults ensure that chapter 1 can be started on first run and that difficulty 0 (the
        // diff2 row) is preselected.
        if (!PlayerPrefs.HasKey("chapterUnlock"))
            PlayerPrefs.SetInt("chapterUnlock", 1);

        if (!PlayerPrefs.HasKey("lastDiff"))
            PlayerPrefs.SetInt("lastDiff", 0);

        //Controls
        if (!PlayerPrefs.HasKey("k_up"))
            SetupDefaultControls();

        //name
        if (!PlayerPrefs.HasKey("name"))
        {
            // On first run "Player" is saved as the name.
            nameToEdit = "Player";
            PlayerPrefs.SetString("name", nameToEdit);
        }
        else
        {
            nameToEdit = PlayerPrefs.GetString("name");
            playerName.text = nameToEdit;
            playerName2.text = nameToEdit;
        }

        // Missing volume keys keep the field defaults of 1 for effects and 0.5 for music; both are
        // then written back so the keys exist afterwards.
        if (PlayerPrefs.HasKey("musicvolume"))
            musicVolume = PlayerPrefs.GetFloat("musicvolume");
        if (PlayerPrefs.HasKey("sfxvolume"))
            sfxVolume = PlayerPrefs.GetFloat("sfxvolume");

        // Music plays at half the slider value, so a saved 0.5 gives an AudioSource volume of
        // 0.25. AudioListener.volume scales all audio.
        this.gameParams.audio.volume = musicVolume / 2;
        AudioListener.volume = sfxVolume;

        PlayerPrefs.SetFloat("musicvolume", musicVolume);
        PlayerPrefs.SetFloat("sfxvolume", sfxVolume);

        // Builds the resolution list by walking Screen.resolutions in the order Unity returns
        // them.
        resolutions = new List<Vector2>();
        for (int i = 0; i < Screen.resolutions.Length; i++) {

            // Only modes wider than 1024 are offered; for example 1024x768 and 800x600 are
            // skipped.
            if (Screen.resolutions[i].width > 1024)
                resolutions.Add(new Vector2(Screen.resolutions[i].width, Screen.resolutions[i].height));

            if (Screen.resolutions[i].width == Screen.width && Screen.resolutions[i].height == Screen.height)
                startResIndex = i;

            // When a ninth entry is added, index 0 is dropped, so the list keeps the last eight
            // qualifying modes in enumeration order.
            if (resolutions.Count > 8)
                resolutions.RemoveAt(0);
        }

        // Fallback so the drop-down and the resolutions list are never empty.
        if (resolutions.Count == 0)
            resolutions.Add(new Vector2(1024, 768));

        // Labels are built in the same order as resolutions, so a drop-down index selects the
        // matching size.
        comboBoxList = new GUIContent[resolutions.Count];

        for (int i = 0; i < resolutions.Count; i++)
        {
            comboBoxList[i] = new GUIContent(resolutions[i].x + "x" + resolutions[i].y);
        }

        // The hover background is a new 2x2 texture; the text is white with 8-pixel padding on
        // every side.
        listStyle.normal.textColor = Color.white;
        listStyle.onHover.background = listStyle.hover.background = new Texture2D(2, 2);
        listStyle.padding.left = listStyle.padding.right = listStyle.padding.top = listStyle.padding.bottom = 8;
        listStyle.fontSize = 16;
        listStyle.font = menuFont;

        // Index order matters: 0 selects forward rendering without SSAO or Bloom, 1 and 2 use
        // deferred lighting with both effects, and only 2 adds anti-aliasing.
        comboBoxQualityList = new GUIContent[3];
        comboBoxQualityList[0] = new GUIContent("Low");
        comboBoxQualityList[1] = new GUIContent("Medium");
        comboBoxQualityList[2] = new GUIContent("High");

        // GetInt returns 0 when "QualityIndex" is missing, so a first run starts at Low.
        comboBoxQualityControl.SetSelectedItemIndex(PlayerPrefs.GetInt("QualityIndex"));
        if (PlayerPrefs.GetInt("QualityIndex") == 0)
        {
            Camera.main.renderingPath = RenderingPath.Forward;
            Camera.main.GetComponent<SSAOEffect>().enabled = false;
            Camera.main.GetComponent<Bloom>().enabled = false;
        }
        else
        {
            Camera.main.renderingPath = RenderingPath.DeferredLighting;
            Camera.main.GetComponent<SSAOEffect>().enabled = true;
            Camera.main.GetComponent<Bloom>().enabled = true;
        }
        // Anti-aliasing is on only for High, index 2.
        if (PlayerPrefs.GetInt("QualityIndex") == 2) {
            aa.enabled = true;
        }
        else {
            aa.enabled = false;
        }
        // Restores the saved resolution selection. A missing pref gives index 0.
        comboBoxControl.SetSelectedItemIndex(PlayerPrefs.GetInt("ResIndex"));
        // The saved index is applied as the engine quality level only when it differs, which
        // avoids a redundant level switch.
        if (QualitySettings.GetQualityLevel() != PlayerPrefs.GetInt("QualityIndex")) {
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("QualityIndex"));
        }

	    // The prefix defaults to "xbox_". If the first connected joystick's name contains
	    // "Logitech", the prefix is "logitech_".
	    string controllerName = "xbox_";

        if(Input.GetJoystickNames().Length > 0)
	    {
			if (Input.GetJoystickNames()[0].Contains("Logitech"))
			{
                controllerName = "logitech_";
			}
			else if (Input.GetJoystickNames()[0].Contains("XBOX"))
			{
                controllerName = "xbox_";
			}
	    }
        else
        {
            controllerName = "xbox_";
        }

	    // After this, padLeftStickH is, for example, "logitech_leftStickHorizontal". Start must
	    // run only once or the prefix would be added again.
	    padLeftStickH = controllerName+padLeftStickH;
        padLeftStickV = controllerName+padLeftStickV;

        aButton = controllerName+aButton;
        bButton = controllerName+bButton;
        startButtonString = controllerName + startButtonString;


	}
	
    /// <summary>
    /// Draws the immediate-mode part of the menu. GUI rects use 1600x1200 design coordinates, while
    /// the cursor is drawn in real screen pixels.
    /// </summary>
    void OnGUI() {
        // Drawn before the scaling matrix is set, so the version label sits 20 pixels above the
        // bottom edge in real pixels.
        GUI.Label(new Rect(5, Screen.height - 20, 400, 20), "Tech Alpha " + Assembly.GetExecutingAssembly().GetName().Version.ToString());

        //Calculate new matrix
        GUI.depth = 1;

        // Scale factors from design space to the screen. On an 800x600 screen rx and ry are 0.5,
        // so Rect(600, 400, 200, 40) is drawn at 300,200 with size 100x20.
        float rx = Screen.width / native_width;
        float ry = Screen.height / native_height;
        
        GUI.matrix = Matrix4x4.TRS (new Vector3(0, 0, 0), Quaternion.identity, new Vector3 (rx, ry, 1));

        // The options controls exist only while inOption is set; controlsButton clears it and
        // controlsBack sets it again.
        if (inOption)
        {
            int selectedResIndex = comboBoxControl.GetSelectedItemIndex();

            // On the first options frame, the current selection is recorded so that opening
            // options does not trigger a resolution change.
            if (lastResIndex == -1)
                lastResIndex = selectedResIndex;

            // Until the user picks a size, the closed box shows the actual screen size; after that
            // it shows the chosen entry's label.
            if (changedRes)
                selectedResIndex = comboBoxControl.List(new Rect(600, 400, 200, 40), comboBoxList[selectedResIndex].text, comboBoxList, listStyle);
            else
                selectedResIndex = comboBoxControl.List(new Rect(600, 400, 200, 40), Screen.width + "x" + Screen.height, comboBoxList, listStyle);

            // A new selection is saved as "ResIndex" and applied immediately. The "windowed" pref
            // decides fullscreen: 1 means windowed and any other value means fullscreen.
            if (lastResIndex != selectedResIndex) {
                lastResIndex = selectedResIndex;
                PlayerPrefs.SetInt("ResIndex", lastResIndex);

                bool fs = true;
                if (PlayerPrefs.GetInt("windowed") == 1)
                    fs = false;

                Screen.SetResolution((int)resolutions[selectedResIndex].x, (int)resolutions[selectedResIndex].y, fs);
                changedRes = true;
            }
            
            // The current quality always comes from the pref, so the box reflects what was last
            // applied.
            int selectedQualityIndex = PlayerPrefs.GetInt("QualityIndex");

            if (changedQ)
                selectedQualityIndex = comboBoxQualityControl.List(new Rect(600, 600, 200, 40), comboBoxQualityList[selectedQualityIndex].text, comboBoxQualityList, listStyle);
            else
                selectedQualityIndex = comboBoxQualityControl.List(new Rect(600, 600, 200, 40), comboBoxQualityList[PlayerPrefs.GetInt("QualityIndex")], comboBoxQualityList, listStyle);

			// Same sentinel as lastResIndex: the first frame only records the current value.
			if (lastQualityIndex == -1)
				lastQualityIndex = selectedQualityIndex;

            // A quality change saves the index, switches the engine quality level, and toggles the
            // render path, cloud effect, SSAO, Bloom and anti-aliasing to match the index rules in
            // Start.
            if (lastQualityIndex != selectedQualityIndex) {
                changedQ = true;

                PlayerPrefs.SetInt("QualityIndex", selectedQualityIndex);
                lastQualityIndex = selectedQualityIndex;

                QualitySettings.SetQualityLevel(selectedQualityIndex);
                if (lastQualityIndex == 0)
                {
                    Camera.main.renderingPath = RenderingPath.Forward;
                    // Looks up the scene object named "Directional light" by name; it must exist
                    // with a DirectionalLightMap component or this line throws.
                    GameObject.Find("Directional light").GetComponent<DirectionalLightMap>().DisableCloud();
                    Camera.main.GetComponent<SSAOEffect>().enabled = false;
                    Camera.main.GetComponent<Bloom>().enabled = false;
                }
                else
                {
                    Camera.main.renderingPath = RenderingPath.DeferredLighting;
                    GameObject.Find("Directional light").GetComponent<DirectionalLightMap>().EnableCloud();
                    Camera.main.GetComponent<SSAOEffect>().enabled = true;
                    Camera.main.GetComponent<Bloom>().enabled = true;
                }
                if (lastQualityIndex == 2) {
                    aa.enabled = true;
                }
                else {
                    aa.enabled = false;
                }
            }

            // Music and effects sliders each return a value from 0 to 1.
            musicVolume = GUI.HorizontalSlider(new Rect(1000, 600, 200, 40), musicVolume, 0f, 1f);
            sfxVolume = GUI.HorizontalSlider(new Rect(1000, 400, 200, 40), sfxVolume, 0f, 1f);

            // GUI.changed is raised by any control that changed during this pass. Volumes are
            // applied and saved together, using the same halving rule for music as Start.
            if (GUI.changed)
            {
                this.gameParams.audio.volume = musicVolume / 2;
                AudioListener.volume = sfxVolume;

                PlayerPrefs.SetFloat("musicvolume", musicVolume);
                PlayerPrefs.SetFloat("sfxvolume", sfxVolume);
            }
         }

        // A zero-size text field receives keyboard input only while it holds focus, so it is
        // refocused on every pass; KeyboardListen then mirrors the text onto serverIP.
        if (inJoin)
        {
            GUI.SetNextControlName("ip");
            ipToEdit = GUI.TextField(new Rect(0,0,0,0), ipToEdit, 25);
            GUI.FocusControl("ip");
        }

        // Same hidden-field technique for the player name, active on the multiplayer and
        // chapter-select screens; NameListen mirrors it onto both name labels.
        if (inMulti || inSelect)
        {
            GUI.SetNextControlName("name");
            nameToEdit = GUI.TextField(new Rect(0, 0, 0, 0), nameToEdit, 7);
            GUI.FocusControl("name");
        }

        //MOUSE

        GUI.matrix = Matrix4x4.TRS (new Vector3(0, 0, 0), Quaternion.identity, new Vector3 (1, 1, 1));
		// Mouse mode: the 64-pixel cursor texture is centred on the mouse.
		if (!usingPad) {
			int cursorSize = 64;
			
			Vector3 pos = Input.mousePosition;
			// GUI y runs downward while Input.mousePosition y runs upward, hence Screen.height -
			// pos.y.
			Rect position = new Rect(pos.x - cursorSize/2, Screen.height - pos.y - cursorSize/2, cursorSize, cursorSize);
			
			cursorPosition = Input.mousePosition;

			GUI.DrawTexture(position, cursorStandard);

			// The particle cursor follows in world space through this object's camera, with z
			// forced to 6.
			Vector3 p = camera.ScreenToWorldPoint(pos);
			p.z = 6;
            cursorFX.transform.position = p;
		}
		else if (usingPad)
		{
			int cursorSize = 64;

			// Stick input moves the cursor 4 pixels per unit of axis per OnGUI call. OnGUI runs
			// once per GUI event, which can be more than once a frame.
			cursorPadPos.x +=Input.GetAxis(padLeftStickH)*4;
			cursorPadPos.y +=Input.GetAxis(padLeftStickV)*4;

			// Same centring and y flip as mouse mode, applied to the pad position.
			Rect position = new Rect(cursorPadPos.x - cursorSize/2, Screen.height - cursorPadPos.y - cursorSize/2, cursorSize, cursorSize);

			cursorPosition = new Vector2(cursorPadPos.x, cursorPadPos.y);

			GUI.DrawTexture(position, cursorStandard);

			// The Vector2 converts to a Vector3 with z 0 before ScreenToWorldPoint, then z is
			// forced to 6.
			Vector3 p = camera.ScreenToWorldPoint(cursorPadPos);
			p.z = 6;
            cursorFX.transform.position = p;
		}
	}

    /// <summary>
    /// Sets music volume from the saved pref before Start runs; GetFloat returns 0 when the key is
    /// missing. It also fills validKeyCodes once, which all binding code indexes into.
    /// </summary>
    void Awake() {
        this.gameParams.audio.volume = PlayerPrefs.GetFloat("musicvolume") / 2;

        Screen.showCursor = false;

        if (validKeyCodes != null)
            return;

        // Enum.GetValues returns the values sorted by numeric value, which gives stored binding
        // indices a fixed meaning.
        validKeyCodes = (KeyCode[])Enum.GetValues(typeof(KeyCode));
    }

    /// <summary>
    /// Hides the system cursor again whenever focus changes, since the menu draws its own cursor.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        Screen.showCursor = false;
    }

    /// <summary>
    /// Returns the first KeyCode currently held, scanning validKeyCodes in enum order, so the
    /// lowest-valued code wins when several are held. It returns KeyCode.None when nothing is held.
    /// </summary>
    KeyCode FetchKey()
    {
        for (int i = 0; i < validKeyCodes.Length; i++)
        {
            if (Input.GetKey(validKeyCodes[i]))
            {
                return validKeyCodes[i];
            }
        }

        if (Input.GetMouseButton(0))
            return KeyCode.Mouse0;
        if (Input.GetMouseButton(1))
            return KeyCode.Mouse1;
        if (Input.GetMouseButton(2))
            return KeyCode.Mouse2;
        if (Input.GetMouseButton(3))
            return KeyCode.Mouse3;
        if (Input.GetMouseButton(4))
            return KeyCode.Mouse4;
        if (Input.GetMouseButton(5))
            return KeyCode.Mouse5;

        if (Input.GetKey(KeyCode.Joystick1Button0))
            return KeyCode.Joystick1Button0;
        if (Input.GetKey(KeyCode.Joystick1Button1))
            return KeyCode.Joystick1Button1;
        if (Input.GetKey(KeyCode.Joystick1Button2))
            return KeyCode.Joystick1Button2;
        if (Input.GetKey(KeyCode.Joystick1Button3))
            return KeyCode.Joystick1Button3;
        if (Input.GetKey(KeyCode.Joystick1Button4))
            return KeyCode.Joystick1Button4;

        return KeyCode.None;
    }

    /// <summary>
    /// Linear search for k's position in validKeyCodes; returns 0 when k is not found.
    /// </summary>
    int GetKeyCodeIndex(KeyCode k)
    {
        for (int i = 0; i < validKeyCodes.Length; i++)
        {
            if (validKeyCodes[i] == k)
                return i;
        }

        return 0;
    }

	/// <summary>
	/// Invoked one second after a click burst. It returns the cursor particles to local space with
	/// a small speed, restarts them and re-arms the click effect.
	/// </summary>
	void ResetCursor()
	{
        cursorFX.GetComponent<ParticleSystem>().simulationSpace = ParticleSystemSimulationSpace.Local;
        cursorFX.GetComponent<ParticleSystem>().startSpeed = 0.01f;
		cursorFX.GetComponent<ParticleSystem>().Play();
		cursorDoFX = false;
	}

    /// <summary>
    /// Each frame it picks the mouse or pad cursor, plays the click effect, handles a pending key
    /// remap, and on a click or A press casts a ray into the 3D menu and acts on the first matching
    /// button.
    /// </summary>
    void Update()
    {
        // Switching to pad mode centres the pad cursor and records the mouse position so a later
        // mouse move can switch back.
        if (!usingPad && (Input.GetAxis(padLeftStickH) + Input.GetAxis(padLeftStickV)) != 0)
        {
            usingPad = true;
            cursorPadPos = new Vector2(Screen.width / 2, Screen.height / 2);
            mousePos = Input.mousePosition;
        }
        else if(usingPad && Input.mousePosition != mousePos)
        {
            usingPad = false;
        }

       // Runs before the remap and click handling, so L loads the "trav" scene from any menu
       // state.
       if (Input.GetKeyDown(KeyCode.L))
            Application.LoadLevel("trav");

        //Effect killing
        if (Input.GetMouseButtonDown(0) && !cursorDoFX)
        {
            // Click burst: particles are switched to world space so they stay where they were
            // emitted, two are emitted and emission stops until ResetCursor runs.
            cursorFX.GetComponent<ParticleSystem>().simulationSpace = ParticleSystemSimulationSpace.World;
            cursorFX.GetComponent<ParticleSystem>().startSpeed = 0.3f;
            cursorFX.GetComponent<ParticleSystem>().maxParticles = 10;
            cursorFX.GetComponent<ParticleSystem>().Emit(2);
            cursorFX.GetComponent<ParticleSystem>().Stop();

            cursorDoFX = true;
            Invoke("ResetCursor", 1);
        }

        //Controls retrieve keys
        if (waitNewKeyInput)
        {
            // Escape is checked before any other key, so it always cancels and cannot be bound;
            // the label gets its old text back and no pref changes.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                keyBeingRemaped.text = prevKey;
                waitNewKeyInput = false;
            }
            else if(Input.anyKeyDown && FetchKey() != KeyCode.None)
            {
                // When the new key is already bound, each label whose text matches the key name
                // turns red. The label being remapped is blank at this point, so only other
                // actions are marked; for example, pressing R while remapping up marks reloadkey.
                if (isKeyInUse(FetchKey()))
                {
                    if (upkey.text == validKeyCodes[GetKeyCodeIndex(FetchKey())].ToString())
                        upkey.color = Color.red;
                    if (downkey.text == validKeyCodes[GetKeyCodeIndex(FetchKey())].ToString())
                        downkey.color = Color.red;
                    if (leftkey.text == validKeyCodes[GetKeyCodeIndex(FetchKey())].ToString())
                        leftkey.color = Color.red;
                    if (rightkey.text == validKeyCodes[GetKeyCodeIndex(FetchKey())].ToString())
                        rightkey.color = Color.red;
                    if (drawkey.text == validKeyCodes[GetKeyCodeIndex(FetchKey())].ToString())
                        drawkey.color = Color.red;
                    if (reloadkey.text == validKeyCodes[GetKeyCodeIndex(FetchKey())].ToString())
                        reloadkey.color = Color.red;
                    if (wep1key.text == validKeyCodes[GetKeyCodeIndex(FetchKey())].ToString())
                        wep1key.color = Color.red;
                    if (wep2key.text == validKeyCodes[GetKeyCodeIndex(FetchKey())].ToString())
                        wep2key.color = Color.red;
                    if (wep3key.text == validKeyCodes[GetKeyCodeIndex(FetchKey())].ToString())
                        wep3key.color = Color.red;
                    if (potion1key.text == validKeyCodes[GetKeyCodeIndex(FetchKey())].ToString())
                        potion1key.color = Color.red;
                    if (potion2key.text == validKeyCodes[GetKeyCodeIndex(FetchKey())].ToString())
                        potion2key.color = Color.red;
                    if (rollkey.text == validKeyCodes[GetKeyCodeIndex(FetchKey())].ToString())
                        rollkey.color = Color.red;
                    if (fireKey.text == validKeyCodes[GetKeyCodeIndex(FetchKey())].ToString())
                        fireKey.color = Color.red;
                    if (meleeKey.text == validKeyCodes[GetKeyCodeIndex(FetchKey())].ToString())
                        meleeKey.color = Color.red;
                }

                // The remapped label shows the new key in white; both actions stay bound to it
                // even when a conflict was marked.
                keyBeingRemaped.color = Color.white;
                keyBeingRemaped.text = FetchKey().ToString();
                waitNewKeyInput = false;

                // The label reference identifies which pref receives the new key index.
                if (keyBeingRemaped == upkey)
                    PlayerPrefs.SetInt("k_up", GetKeyCodeIndex(FetchKey()));
                else if (keyBeingRemaped == downkey)
                    PlayerPrefs.SetInt("k_down", GetKeyCodeIndex(FetchKey()));
                else if (keyBeingRemaped == leftkey)
                    PlayerPrefs.SetInt("k_left", GetKeyCodeIndex(FetchKey()));
                else if (keyBeingRemaped == rightkey)
                    PlayerPrefs.SetInt("k_right", GetKeyCodeIndex(FetchKey()));
                else if (keyBeingRemaped == drawkey)
                    PlayerPrefs.SetInt("k_draw", GetKeyCodeIndex(FetchKey()));
                else if (keyBeingRemaped == rollkey)
                    PlayerPrefs.SetInt("k_roll", GetKeyCodeIndex(FetchKey()));
                else if (keyBeingRemaped == wep1key)
                    PlayerPrefs.SetInt("k_w1", GetKeyCodeIndex(FetchKey()));
                else if (keyBeingRemaped == wep2key)
                    PlayerPrefs.SetInt("k_w2", GetKeyCodeIndex(FetchKey()));
                else if (keyBeingRemaped == wep3key)
                    PlayerPrefs.SetInt("k_w3", GetKeyCodeIndex(FetchKey()));
                else if (keyBeingRemaped == potion1key)
                    PlayerPrefs.SetInt("k_potion1", GetKeyCodeIndex(FetchKey()));
                else if (keyBeingRemaped == potion2key)
                    PlayerPrefs.SetInt("k_potion2", GetKeyCodeIndex(FetchKey()));
                else if (keyBeingRemaped == reloadkey)
                    PlayerPrefs.SetInt("k_reload", GetKeyCodeIndex(FetchKey()));
                else if (keyBeingRemaped == fireKey)
                    PlayerPrefs.SetInt("k_shoot", GetKeyCodeIndex(FetchKey()));
                else if(keyBeingRemaped == meleeKey)
                    PlayerPrefs.SetInt("k_melee", GetKeyCodeIndex(FetchKey()));
            }

            // Returning here keeps the click that ends a remap from also pressing a menu button.
            return;
        }
        
        // Only the frame of a left-click press or a pad A press goes on to the raycast.
        if (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown(aButton))
            return;
        
        // The ray uses cursorPosition, which OnGUI sets from the mouse or the pad cursor.
        Vector2 nextFramePos = cursorPosition;

        Ray			ray		= camera.ScreenPointToRay (nextFramePos);
		RaycastHit 	hit;
        // Only objects on layer 13 are hit (mask value 8192), within 100 units.
        LayerMask mask = (1 << 13);

        //Raycast
        if (Physics.Raycast(ray, out hit, 100, mask))
        {
            // The first matching branch wins, and each button is compared by its Transform.
            if (hit.transform == this.soloStartButton)
            {
                // Solo play runs as a local server that is not open to others; inSelect enables
                // the hidden name field on this screen.
                inSelect = true;
                home.gameObject.SetActive(false);
                chapterSelect.gameObject.SetActive(true);
                menuToHideOnBack = chapterSelect;
                menuToGoOnBack = home;

                gameParams.isServer = true;
                gameParams.openGame = false;

                // Shows the current chapter page, its arrows and the saved difficulty.
                SetChapter(chapterPage);
            }
            else if (hit.transform == chapterArrows[1].transform)
            {
                // The arrow is hidden on the last page, so this increment stays in range.
                chapterPage++;
                SetChapter(chapterPage);
            }
            else if (hit.transform == chapterArrows[0].transform)
            {
                // The arrow is hidden on the first page, so this decrement never goes below 0.
                chapterPage--;
                SetChapter(chapterPage);
            }
            else if (hit.transform == diff1)
            {
                // The difficulty rows map diff1 to 1, diff2 to 0 and diff3 to -1. The value is
                // saved as "lastDiff", copied to gameParams, the marker moves to that row and only
                // that row turns white.
                PlayerPrefs.SetInt("lastDiff", 1);

                gameParams.diff = 1;

                Vector3 pos = diffMarker.transform.position;
                pos.y = diff1.transform.position.y;
                diffMarker.transform.position = pos;

                diff1.GetComponent<TextMesh>().color = Color.white;
                diff2.GetComponent<TextMesh>().color = diffColor;
                diff3.GetComponent<TextMesh>().color = diffColor;
            }
            else if (hit.transform == diff2)
            {
                PlayerPrefs.SetInt("lastDiff", 0);

                gameParams.diff = 0;

                Vector3 pos = diffMarker.transform.position;
                pos.y = diff2.transform.position.y;
                diffMarker.transform.position = pos;

                diff2.GetComponent<TextMesh>().color = Color.white;
                diff1.GetComponent<TextMesh>().color = diffColor;
                diff3.GetComponent<TextMesh>().color = diffColor;
            }
            else if (hit.transform == diff3)
            {
                PlayerPrefs.SetInt("lastDiff", -1);

                gameParams.diff = -1;

                Vector3 pos = diffMarker.transform.position;
                pos.y = diff3.transform.position.y;
                diffMarker.transform.position = pos;

                diff3.GetComponent<TextMesh>().color = Color.white;
                diff1.GetComponent<TextMesh>().color = diffColor;
                diff2.GetComponent<TextMesh>().color = diffColor;
            }
            else if(hit.transform == this.startButton)
            {
                // Chapters in gameParams are one-based, so page 0 starts chapter 1 at checkpoint
                // 0.
                gameParams.chapterStart = chapterPage + 1;
                gameParams.checkPointStart = 0;

				// An empty name buffer means the player cleared it and typed nothing, so the saved
				// name is restored instead of saving an empty one.
				if (nameToEdit != string.Empty)
                    PlayerPrefs.SetString("name", nameToEdit);
                else
                    nameToEdit = PlayerPrefs.GetString("name");
                gameParams.playerName = nameToEdit;

                Application.LoadLevel("loading");
            }
            else if (hit.transform == this.soloContinue)
            {
                // Continue resumes from the saved level and checkpoint prefs rather than from the
                // selected page.
                gameParams.chapterStart = PlayerPrefs.GetInt("saveLevel");
                gameParams.checkPointStart = PlayerPrefs.GetInt("saveCheckpoint");
                gameParams.playerName = nameToEdit;

                Application.LoadLevel("loading");
            }
            else if (hit.transform == this.backButton)
            {  
                // Back hides the current screen and shows the remembered one. Returning to
                // multiSelect re-enables its name field, and leaving chapter select disables that
                // screen's name field.
                menuToHideOnBack.gameObject.SetActive(false);

                if (menuToGoOnBack == multiSelect)
                    inMulti = true;
                if (menuToHideOnBack == chapterSelect)
                    inSelect = false;

                menuToGoOnBack.gameObject.SetActive(true);

                // The next back press goes home.
                menuToGoOnBack = home;
            }
            else if (hit.transform == this.multiBack)
            {
                // Leaving multiplayer stops mirroring the name and saves it, or restores the saved
                // name if the buffer is empty.
                inMulti = false;
                StopCoroutine("NameListen");

                if (nameToEdit != string.Empty)
                    PlayerPrefs.SetString("name", nameToEdit);
                else
                    nameToEdit = PlayerPrefs.GetString("name");

                // multiSelect is hidden and menuToGoOnBack, set to home by multiButton, is shown.
                menuToHideOnBack = multiSelect;

                menuToHideOnBack.gameObject.SetActive(false);
                menuToGoOnBack.gameObject.SetActive(true);
            }
            else if (hit.transform == this.multiButton)
            {
                // Opens multiplayer; back returns home and inMulti activates the name field.
                home.gameObject.SetActive(false);

                menuToHideOnBack = multiSelect;
                menuToGoOnBack = home;

                multiSelect.gameObject.SetActive(true);

                inMulti = true;
            }
            else if (hit.transform == this.optionsButton)
            {
                // inOption makes OnGUI draw the drop-downs and sliders. The fullscreen button
                // label offers the opposite of the current "windowed" pref.
                inOption = true;

                home.gameObject.SetActive(false);

                menuToHideOnBack = options;
                menuToGoOnBack = home;

                options.gameObject.SetActive(true);
                
                if (PlayerPrefs.GetInt("windowed") == 1)
                    switchScreenButton.GetComponent<TextMesh>().text = "Switch to Fullscreen";
                else
                    switchScreenButton.GetComponent<TextMesh>().text = "Switch to Window";
            }
            else if (hit.transform == this.optionsBack)
            {
                // Closing options also stops OnGUI from drawing its controls.
                inOption = false;

                menuToHideOnBack.gameObject.SetActive(false);
                menuToGoOnBack.gameObject.SetActive(true);
            }
            else if (hit.transform == this.resetControls)
            {
                // Rewrites default bindings, which also clears red marks, then shows each stored
                // key's name on its label.
                SetupDefaultControls();

                //Retrieve teh key from the playerPrefs and set corresponding text
                upkey.text = validKeyCodes[PlayerPrefs.GetInt("k_up")].ToString();
                // Each label shows the enum name of the stored index, for example "W" or "Mouse0".
                downkey.text = validKeyCodes[PlayerPrefs.GetInt("k_down")].ToString();
                leftkey.text = validKeyCodes[PlayerPrefs.GetInt("k_left")].ToString();
                rightkey.text = validKeyCodes[PlayerPrefs.GetInt("k_right")].ToString();
                drawkey.text = validKeyCodes[PlayerPrefs.GetInt("k_draw")].ToString();
                reloadkey.text = validKeyCodes[PlayerPrefs.GetInt("k_reload")].ToString();
                wep1key.text = validKeyCodes[PlayerPrefs.GetInt("k_w1")].ToString();
                wep2key.text = validKeyCodes[PlayerPrefs.GetInt("k_w2")].ToString();
                wep3key.text = validKeyCodes[PlayerPrefs.GetInt("k_w3")].ToString();
                potion1key.text = validKeyCodes[PlayerPrefs.GetInt("k_potion1")].ToString();
                potion2key.text = validKeyCodes[PlayerPrefs.GetInt("k_potion2")].ToString();
                rollkey.text = validKeyCodes[PlayerPrefs.GetInt("k_roll")].ToString();
                fireKey.text = validKeyCodes[PlayerPrefs.GetInt("k_shoot")].ToString();
                meleeKey.text = validKeyCodes[PlayerPrefs.GetInt("k_melee")].ToString();
            }
            else if (hit.transform == this.controlsButton && !comboBoxControl.IsClicked() && !comboBoxQualityControl.IsClicked())
            {
                // Ignored while either drop-down reports IsClicked, so a click on an open list is
                // not also taken as this button. Options controls stop drawing and the labels load
                // from prefs.
                inOption = false;
                options.gameObject.SetActive(false);
                controls.gameObject.SetActive(true);

                //Retrieve teh key from the playerPrefs and set corresponding text
                upkey.text = validKeyCodes[PlayerPrefs.GetInt("k_up")].ToString();
                downkey.text = validKeyCodes[PlayerPrefs.GetInt("k_down")].ToString();
                leftkey.text = validKeyCodes[PlayerPrefs.GetInt("k_left")].ToString();
                rightkey.text = validKeyCodes[PlayerPrefs.GetInt("k_right")].ToString();
                drawkey.text = validKeyCodes[PlayerPrefs.GetInt("k_draw")].ToString();
                reloadkey.text = validKeyCodes[PlayerPrefs.GetInt("k_reload")].ToString();
                wep1key.text = validKeyCodes[PlayerPrefs.GetInt("k_w1")].ToString();
                wep2key.text = validKeyCodes[PlayerPrefs.GetInt("k_w2")].ToString();
                wep3key.text = validKeyCodes[PlayerPrefs.GetInt("k_w3")].ToString();
                potion1key.text = validKeyCodes[PlayerPrefs.GetInt("k_potion1")].ToString();
                potion2key.text = validKeyCodes[PlayerPrefs.GetInt("k_potion2")].ToString();
                rollkey.text = validKeyCodes[PlayerPrefs.GetInt("k_roll")].ToString();
                fireKey.text = validKeyCodes[PlayerPrefs.GetInt("k_shoot")].ToString();
                meleeKey.text = validKeyCodes[PlayerPrefs.GetInt("k_melee")].ToString();
            }
            else if (hit.transform == this.switchScreenButton && !comboBoxControl.IsClicked() && !comboBoxQualityControl.IsClicked())
            {
                // Toggles fullscreen and stores the new state in "windowed" (1 = windowed, 0 =
                // fullscreen), then relabels the button with the opposite action.
                if (PlayerPrefs.GetInt("windowed") == 1)
                {
                    Screen.fullScreen = true;
                    PlayerPrefs.SetInt("windowed", 0);
                    switchScreenButton.GetComponent<TextMesh>().text = "Switch to Window";
                }
                else
                {
                    Screen.fullScreen = false;
                    PlayerPrefs.SetInt("windowed", 1);
                    switchScreenButton.GetComponent<TextMesh>().text = "Switch to Fullscreen";
                }
            }
            else if (hit.transform == this.controlsBack)
            {
                // Returning to options turns the OnGUI controls back on.
                inOption = true;
                controls.gameObject.SetActive(false);
                options.gameObject.SetActive(true);
            }
            else if (hit.transform == this.upkey.transform)
            {
                // Starts remapping: the old text is kept for Escape, the label is blanked, and
                // Update binds the next key pressed to this label's action.
                waitNewKeyInput = true;
                prevKey = upkey.text;
                upkey.text = string.Empty;
                keyBeingRemaped = upkey;
            }
            else if (hit.transform == this.downkey.transform)
            {
                waitNewKeyInput = true;
                prevKey = downkey.text;
                downkey.text = string.Empty;
                keyBeingRemaped = downkey;
            }
            else if (hit.transform == this.leftkey.transform)
            {
                waitNewKeyInput = true;
                prevKey = leftkey.text;
                leftkey.text = string.Empty;
                keyBeingRemaped = leftkey;
            }
            else if (hit.transform == this.rightkey.transform)
            {
                waitNewKeyInput = true;
                prevKey = rightkey.text;
                rightkey.text = string.Empty;
                keyBeingRemaped = rightkey;
            }
            else if (hit.transform == this.drawkey.transform)
            {
                waitNewKeyInput = true;
                prevKey = drawkey.text;
                drawkey.text = string.Empty;
                keyBeingRemaped = drawkey;
            }
            else if (hit.transform == this.reloadkey.transform)
            {
                waitNewKeyInput = true;
                prevKey = reloadkey.text;
                reloadkey.text = string.Empty;
                keyBeingRemaped = reloadkey;
            }
            else if (hit.transform == this.wep1key.transform)
            {
                waitNewKeyInput = true;
                prevKey = wep1key.text;
                wep1key.text = string.Empty;
                keyBeingRemaped = wep1key;
            }
            else if (hit.transform == this.wep2key.transform)
            {
                waitNewKeyInput = true;
                prevKey = wep2key.text;
                wep2key.text = string.Empty;
                keyBeingRemaped = wep2key;
            }
            else if (hit.transform == this.wep3key.transform)
            {
                waitNewKeyInput = true;
                prevKey = wep3key.text;
                wep3key.text = string.Empty;
                keyBeingRemaped = wep3key;
            }
            else if (hit.transform == this.potion1key.transform)
            {
                waitNewKeyInput = true;
                prevKey = potion1key.text;
                potion1key.text = string.Empty;
                keyBeingRemaped = potion1key;
            }
            else if (hit.transform == this.potion2key.transform)
            {
                waitNewKeyInput = true;
                prevKey = potion2key.text;
                potion2key.text = string.Empty;
                keyBeingRemaped = potion2key;
            }
            else if (hit.transform == this.rollkey.transform)
            {
                waitNewKeyInput = true;
                prevKey = rollkey.text;
                rollkey.text = string.Empty;
                keyBeingRemaped = rollkey;
            }
            else if(hit.transform == this.fireKey.transform)
            {
                waitNewKeyInput = true;
                prevKey = fireKey.text;
                fireKey.text = string.Empty;
                keyBeingRemaped = fireKey;
            }
            else if(hit.transform == this.meleeKey.transform)
            {
                waitNewKeyInput = true;
                prevKey = meleeKey.text;
                meleeKey.text = string.Empty;
                keyBeingRemaped = meleeKey;
            }
            else if (hit.transform == this.quitButton)
            {
                // Application.Quit has no effect in the editor.
                Application.Quit();
            }
            else if (hit.transform == this.host)
            {
                // Hosting saves the name like the other multiplayer exits, marks the game as an
                // open server and goes to chapter select. Back from there returns to multiSelect.
                inMulti = false;
                StopCoroutine("NameListen");

                if (nameToEdit != string.Empty)
                    PlayerPrefs.SetString("name", nameToEdit);
                else
                    nameToEdit = PlayerPrefs.GetString("name");

                menuToGoOnBack = multiSelect;

                multiSelect.gameObject.SetActive(false);

                gameParams.isServer = true;
                gameParams.openGame = true;

                chapterSelect.gameObject.SetActive(true);
                menuToHideOnBack = chapterSelect;

                SetChapter(chapterPage);
            }
            else if (hit.transform == this.join)
            {
                inMulti = false;
                StopCoroutine("NameListen");

                if (nameToEdit != string.Empty)
                    PlayerPrefs.SetString("name", nameToEdit);
                else
                    nameToEdit = PlayerPrefs.GetString("name");

                // Join turns on the hidden IP field, shows the IP screen and starts KeyboardListen
                // to mirror typed text onto serverIP.
                inJoin = true;

                menuToGoOnBack = multiSelect;

                multiSelect.gameObject.SetActive(false);

                gameParams.isServer = false;
                gameParams.openGame = false;

                enterIP.gameObject.SetActive(true);
                menuToHideOnBack = enterIP;

                StartCoroutine("KeyboardListen");
            }
            else if (hit.transform == this.IPBack)
            {
                // Returning from IP entry restores the multiplayer screen and its name field and
                // stops the IP mirroring.
                inMulti = true;
                inJoin = false;

                menuToHideOnBack = multiSelect;
                menuToGoOnBack = home;

                enterIP.gameObject.SetActive(false);
                multiSelect.gameObject.SetActive(true);

                StopCoroutine("KeyboardListen");
            }
            else if (hit.transform == this.IPStart)
            {
                // Connects as a client: the address comes from the serverIP label, is saved as
                // "savedIp" and is passed along with the name in gameParams.
                StopCoroutine("KeyboardListen");

                gameParams.isServer = false;
                gameParams.openGame = false;

                gameParams.serverIp = serverIP.text;

                PlayerPrefs.SetString("savedIp", serverIP.text);
                gameParams.playerName = nameToEdit;

                Application.LoadLevel("loading");
            }
            else if (hit.transform == this.playerName.transform || hit.transform == this.playerName2.transform)
            {
                // Clicking a name label clears the buffer and starts NameListen so both labels
                // show what is typed.
                nameToEdit = string.Empty;

                StartCoroutine("NameListen");
            }
        }
    }

    /// <summary>
    /// Refreshes chapter select for the page in chapterPage, so callers update chapterPage first.
    /// It sets screens, arrows, best score, start and continue buttons and the difficulty marker.
    /// </summary>
    void SetChapter(int n)
    {
        // Every screen is hidden first, so only one stays active.
        foreach (GameObject g in chapterScreens)
        {
            g.SetActive(false);
        }

        chapterScreens[chapterPage].SetActive(true);

        // With nChapter = 2, page 0 shows only the next arrow and page 1 shows only the previous
        // arrow.
        chapterArrows[0].SetActive(false);
        chapterArrows[1].SetActive(false);
        
        if(chapterPage < nChapter-1)     
            chapterArrows[1].SetActive(true);
        
        if(chapterPage >= 1)
            chapterArrows[0].SetActive(true);
        // The best score comes from "scoremission" plus the one-based chapter; page 0 reads
        // "scoremission1", and a missing key shows 0.
        best.text = "best: " + PlayerPrefs.GetInt("scoremission" + (chapterPage+1)).ToString();
        // Start is hidden for locked chapters. chapterUnlock starts at 1, so page 1, chapter 2,
        // needs a value of at least 2.
        if (PlayerPrefs.GetInt("chapterUnlock") < chapterPage + 1) {
	        startButton.gameObject.SetActive(false);
        }
	    else
	    {
		     startButton.gameObject.SetActive(true);
	    }

        // Continue is shown whenever a saved level or checkpoint is above 0; this method never
        // hides it.
        if (PlayerPrefs.GetInt("saveLevel") > 0 || PlayerPrefs.GetInt("saveCheckpoint") > 0)
            soloContinue.gameObject.SetActive(true);

        //Difficulty marker
        int lastDiff = PlayerPrefs.GetInt("lastDiff");
        // Reapplies the saved difficulty using the same row mapping as the click branches. Any
        // value other than -1, 0 or 1 leaves the marker and labels unchanged.
        if (lastDiff == 0)
        {
            gameParams.diff = 0;

            Vector3 pos = diffMarker.transform.position;
            pos.y = diff2.transform.position.y;
            diffMarker.transform.position = pos;

            diff2.GetComponent<TextMesh>().color = Color.white;
            diff1.GetComponent<TextMesh>().color = diffColor;
            diff3.GetComponent<TextMesh>().color = diffColor;
        }
        else if (lastDiff == -1)
        {
            gameParams.diff = -1;

            Vector3 pos = diffMarker.transform.position;
            pos.y = diff3.transform.position.y;
            diffMarker.transform.position = pos;

            diff3.GetComponent<TextMesh>().color = Color.white;
            diff1.GetComponent<TextMesh>().color = diffColor;
            diff2.GetComponent<TextMesh>().color = diffColor;
        }
        else if (lastDiff == 1)
        {
            gameParams.diff = 1;

            Vector3 pos = diffMarker.transform.position;
            pos.y = diff1.transform.position.y;
            diffMarker.transform.position = pos;

            diff1.GetComponent<TextMesh>().color = Color.white;
            diff2.GetComponent<TextMesh>().color = diffColor;
            diff3.GetComponent<TextMesh>().color = diffColor;
        }
    }

    /// <summary>
    /// Copies ipToEdit into serverIP every frame until stopped. It is started and stopped by its
    /// string name, which StopCoroutine with a string requires.
    /// </summary>
    IEnumerator KeyboardListen() {
        while(true)
        {
            serverIP.text = ipToEdit;
            // Yielding 0 waits one frame.
            yield return 0;
        }
        
    }

    /// <summary>
    /// Copies the name buffer onto both name labels every frame until StopCoroutine("NameListen")
    /// is called on a multiplayer exit.
    /// </summary>
    IEnumerator NameListen()
    {
        while (true)
        {
            playerName.text = nameToEdit;
            playerName2.text = nameToEdit;
            yield return 0;
        }

    }
}
