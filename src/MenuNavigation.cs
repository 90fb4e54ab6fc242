/*
 * Drives a Unity main menu. Each frame, Update picks either mouse ray-cast navigation or pad and
 * keyboard stepping through the current page's element list. Activating an element calls GotoPage,
 * which swaps the active MenuPage and runs a handler named by a string. Side-arrow presses call
 * ArrowFunction with the element's new horizontal index, which writes settings into GameParams or
 * PlayerPrefs. Pad bindings live in an InControl PlayerActions set saved as one string in
 * PlayerPrefs, while keyboard bindings are stored as indexes into the KeyCode value array built in
 * Awake. Join lists come from Steam friends or a lobby query, and starting or joining a game fills
 * GameParams and runs the LoadGame coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;
using InControl;
using UnityEngine.UI;

/// <summary>
/// Inspector fields wire the pages, elements, cameras and sounds; the private fields track
/// selection, input mode and pending settings.
/// </summary>
public class MenuNavigation : MonoBehaviour 
{
	/// <summary>
	/// InControl action set for pad Fire, Melee, Roll and Bomb. ResetBindings replaces the
	/// instance, and every reader, including the binding callbacks, goes through this field, so the
	/// new set is picked up.
	/// </summary>
	PlayerActions playerActions;
	
	/// <summary>
	/// SetCustoGameMode switches entries 0 and 1, so this array needs at least two objects.
	/// </summary>
	public GameObject[] specialFreeRoam;
	public SplashIntro splash;
	public MenuAutoTrav trav;

	public Camera finalCam;
	public GameParams gameParams;

	/// <summary>
	/// Entry 0 is the start page that Awake shows; LoadGame hides every entry.
	/// </summary>
	public MenuPage[] menuPages;
	/// <summary>
	/// GotoPage deactivates this page before activating the new one, so Awake sets it before the
	/// first GotoPage call.
	/// </summary>
	MenuPage currentPage;
	
	/// <summary>
	/// Element under the cursor or pad focus, or null when the mouse ray hits something that is not
	/// selectable. The Bind, ListenInput and key capture methods write to its text, so they need it
	/// set when they run.
	/// </summary>
	MenuElement currentMenuElem;
	
	public GameObject menudecor;
	
	public MenuElement[] CustoElements;
	public GameObject soloContinue;
	public GameObject ipArea;
	
	public AudioClip click;
	public AudioClip clickEnter;
	public AudioClip clickSide;
	
	public GameObject loadingPage;
	public Camera cameraFader;
	
	/// <summary>
	/// Join target, holding either a typed address or a lobby ID string. JoinMulti and
	/// JoinMultiDirect return early when it is empty, and Awake clears it after the first page is
	/// shown.
	/// </summary>
	string ipToEdit = "127.0.0.1";

	public Camera uiCam;
	RenderTexture rTex;
	public GameObject screen;
	
	public float lastScreenWidth;

	public void OnEnable ()
	{
		// Creates the call result holder whose handler is OnLobbyMatchList. Doing this in OnEnable
		// means it exists before a lobby query result can arrive.
		OnLobbyMatchListCallResult = CallResult<LobbyMatchList_t>.Create(OnLobbyMatchList);

	}
	
	CallResult<Steamworks.LobbyMatchList_t> OnLobbyMatchListCallResult; // Declaration

	public MenuElement serverList;

	/// <summary>
	/// Lobby IDs kept in step with serverList.hOptions: the label at index n belongs to the ID at
	/// index n, which SwitchServer relies on.
	/// </summary>
	List<CSteamID> serverIDList;

	/// <summary>
	/// Rebuilds the join list from a lobby query result. Labels are each lobby's "name" data, and
	/// IDs go into serverIDList in the same order. With zero lobbies it leaves an empty options
	/// array and returns without refreshing the page. Otherwise the first lobby becomes the join
	/// target, and the current page is re-entered silently so that menuElems and the labels are
	/// rebuilt.
	/// </summary>
	void OnLobbyMatchList (Steamworks.LobbyMatchList_t pCallback, bool bIOFailure) 
	{
		serverIDList = new List<CSteamID>();

		// Sized to the reported count before the loop, so slots 0 to count-1 fill in order; for
		// example, 3 lobbies give a 3-slot array.
		serverList.hOptions = new string[(int)pCallback.m_nLobbiesMatching];
		if (pCallback.m_nLobbiesMatching == 0)
			return;
		
		// loop through all available lobbies, and get the lobby ID, and get the lobby data by the key name
		for (int i = 0; i < (int)pCallback.m_nLobbiesMatching; i++)
		{
			CSteamID lobbyId = SteamMatchmaking.GetLobbyByIndex(i);
			
			serverList.hOptions[i] = SteamMatchmaking.GetLobbyData(lobbyId, "name");

			serverIDList.Add(lobbyId);
		}

		if (serverIDList.Count > 0)
		{
			// Preselects the first lobby so a join works without touching the arrows, and
			// setLabel(0) shows its label.
			ipToEdit = serverIDList[0].ToString();
			serverList.setLabel(0);
		}
		
		// Same page, no action and no sound: this only re-activates the page and rebuilds
		// menuElems.
		GotoPage(currentPage, string.Empty, true);

	}
	
	/// <summary>
	/// Called every 0.3 s through the InvokeRepeating in Awake; records the current screen width.
	/// </summary>
	void CheckForResize()
	{
		if (lastScreenWidth != Screen.width)
		{
			lastScreenWidth = Screen.width;
		}
	}
	
	public TextMesh debugText;	
	
	public Texture2D cursorStandard;
	
	/// <summary>
	/// True while InControl listens for a pad button. Update returns early on every frame until the
	/// binding callback clears it.
	/// </summary>
	bool inbinding = false;
	
	/// <summary>
	/// Deletes the saved pad bindings, then rebuilds the action set through ResetBindings.
	/// LoadBindings finds no key there and adds the defaults. The four labels are then refreshed,
	/// with padElem in the order Fire, Melee, Roll, Bomb.
	/// </summary>
	void ResetPad()
	{
		PlayerPrefs.DeleteKey("Bindings");
		
		ResetBindings();
		
		padElem[0].text.text = playerActions.Fire.Bindings[0].Name;
		padElem[1].text.text = playerActions.Melee.Bindings[0].Name;
		padElem[2].text.text = playerActions.Roll.Bindings[0].Name;
		padElem[3].text.text = playerActions.Bomb.Bindings[0].Name;
	}
	
	/// <summary>
	/// Listens for a new Fire button and shows a prompt in the selected element. OnBindingAdded is
	/// a single callback slot shared by all actions, so each Bind method replaces it. When it
	/// fires, it shows the action's first binding, clears inbinding, saves the whole set and stops
	/// listening.
	/// </summary>
	void BindFire()
	{
		inbinding = true;
		currentMenuElem.text.text = "press button";
		// Any "lang" value other than "fr" keeps the English prompt.
		if (PlayerPrefs.GetString("lang") == "fr")
		{
			currentMenuElem.text.text = "pressez le boutton";
		}
		playerActions.Fire.ListenForBinding();
		playerActions.ListenOptions.OnBindingAdded = (action, binding) =>
		{
			currentMenuElem.text.text = playerActions.Fire.Bindings[0].Name;
			inbinding = false;
			SaveBindings();
			action.StopListeningForBinding();
		};
	}
	
	/// <summary>
	/// Same flow as BindFire, for the Bomb action.
	/// </summary>
	void BindBomb()
	{
		inbinding = true;
		
		currentMenuElem.text.text = "press button";
		if (PlayerPrefs.GetString("lang") == "fr")
		{
			currentMenuElem.text.text = "pressez le boutton";
		}
		playerActions.Bomb.ListenForBinding();
		playerActions.ListenOptions.OnBindingAdded = (action, binding) =>
		{
			currentMenuElem.text.text = playerActions.Bomb.Bindings[0].Name;
			inbinding = false;
			SaveBindings();
			action.StopListeningForBinding();
		};	
	}
	
	/// <summary>
	/// Same flow as BindFire, for the Roll action.
	/// </summary>
	void BindRoll()
	{
		inbinding = true;
		currentMenuElem.text.text = "press button";
		if (PlayerPrefs.GetString("lang") == "fr")
		{
			currentMenuElem.text.text = "pressez le boutton";
		}
				
		playerActions.Roll.ListenForBinding();
		playerActions.ListenOptions.OnBindingAdded = (action, binding) =>
		{
			currentMenuElem.text.text = playerActions.Roll.Bindings[0].Name;
			inbinding = false;
			SaveBindings();
			action.StopListeningForBinding();
		};	
	}
	
	/// <summary>
	/// Same flow as BindFire, for the Melee action, with its own French prompt text.
	/// </summary>
	void BindMelee()
	{
		inbinding = true;
		currentMenuElem.text.text = "press button";
		if (PlayerPrefs.GetString("lang") == "fr")
		{
			currentMenuElem.text.text = "Appuyez sur le pad";
		}
		playerActions.Melee.ListenForBinding();
		playerActions.ListenOptions.OnBindingAdded = (action, binding) =>
		{
			currentMenuElem.text.text = playerActions.Melee.Bindings[0].Name;
			inbinding = false;
			SaveBindings();
			action.StopListeningForBinding();
		};	
	}
	
	/// <summary>
	/// Serializes the whole action set with PlayerActions.Save and stores it under "Bindings", the
	/// key that LoadBindings and ResetPad use.
	/// </summary>
	public void SaveBindings()
	{
		string saveData = playerActions.Save();
		PlayerPrefs.SetString("Bindings", saveData);
	}
	
	/// <summary>
	/// Restores the saved set when "Bindings" exists. Otherwise it adds bumper and trigger defaults
	/// and saves them at once, so the next load takes the first branch.
	/// </summary>
	public void LoadBindings()
	{
		if (PlayerPrefs.HasKey("Bindings"))
		{
			var saveData = PlayerPrefs.GetString("Bindings");
			playerActions.Load(saveData);
		}
		else
		{
			playerActions.Fire.AddDefaultBinding(InputControlType.RightBumper);
			playerActions.Melee.AddDefaultBinding(InputControlType.RightTrigger);
			playerActions.Roll.AddDefaultBinding(InputControlType.LeftBumper);
			playerActions.Bomb.AddDefaultBinding(InputControlType.LeftTrigger);

			SaveBindings();
		}
	}
	
	/// <summary>
	/// Destroys the current action set, builds a fresh one with saved or default bindings, and
	/// reapplies the listen options that Awake sets, because those options belong to the new
	/// instance.
	/// </summary>
	public void ResetBindings()
	{
		playerActions.Destroy();
		playerActions = new PlayerActions();
		LoadBindings();
		// These options allow duplicates, keep at most one binding per action and leave keyboard
		// keys out, so only pad controls can be bound here.
		playerActions.ListenOptions.AllowDuplicateBindingsPerSet = true;
		playerActions.ListenOptions.MaxAllowedBindings = 1;
		playerActions.ListenOptions.IncludeKeys = false;
	}

	/// <summary>
	/// Reads and deletes the one-shot auto-join prefs first, then sets up keyboard defaults,
	/// difficulty, pad actions, the first page and volumes, and joins at the end if either pref
	/// held a value. If validKeyCodes is already built, it returns after reading the prefs and
	/// skips everything else, including the join.
	/// </summary>
	void Awake()
	{
		Application.targetFrameRate = 60;

		lastScreenWidth = Screen.width;
		InvokeRepeating("CheckForResize",0.3f,0.3f);
		
		string ipCheck = string.Empty;
		// Each pref is deleted as soon as it is read, so a stored join target is used by only one
		// menu load.
		if (PlayerPrefs.HasKey("autoConnectIP"))
		{
			ipCheck = PlayerPrefs.GetString("autoConnectIP");
			PlayerPrefs.DeleteKey("autoConnectIP");
		}

		string idCheck = string.Empty;
		if (PlayerPrefs.HasKey("lobbyID"))
		{
			idCheck = PlayerPrefs.GetString("lobbyID");
			PlayerPrefs.DeleteKey("lobbyID");
		}
			

		if (validKeyCodes != null)
			return;
		
		// Every KeyCode value in enum order. Keyboard prefs store an index into this array, not
		// the KeyCode value itself.
		validKeyCodes = (KeyCode[])Enum.GetValues(typeof(KeyCode));
		
		// k_up serves as the marker for the whole keyboard set: when it is absent,
		// SetupDefaultControls writes every default.
		if (!PlayerPrefs.HasKey("k_up"))
			SetupDefaultControls();
		
		// lastDiff holds the menu index (0, 1 or 2), not gameParams.diff; SetDiff maps it and
		// writes lastDiff again.
		diffMe.currentHIndex = PlayerPrefs.GetInt("lastDiff");
		diffMe.defautHoptions = diffMe.currentHIndex;
		diffMe.setLabel(diffMe.currentHIndex);
		SetDiff(PlayerPrefs.GetInt("lastDiff"));
		
		if (!PlayerPrefs.HasKey("padSensitivity"))
			PlayerPrefs.SetInt("padSensitivity",5);

		// Baseline pointer position; Update compares against it to leave pad mode.
		mousePos = Input.mousePosition;
		
		playerActions = new PlayerActions();
		LoadBindings();
		playerActions.ListenOptions.AllowDuplicateBindingsPerSet = true;
		playerActions.ListenOptions.MaxAllowedBindings = 1;
		playerActions.ListenOptions.IncludeKeys = false;
		
		currentPage = menuPages[0];

		GotoPage(currentPage, string.Empty, true);
		
		ipToEdit = string.Empty;

		// The music pref is stored from 0 to 1 and halved for playback. For example, the default
		// 0.5 gives 0.25 on the music source, the same value the else branch sets.
		if (PlayerPrefs.HasKey("musicvolume"))
		{
			gameParams.audio.volume = PlayerPrefs.GetFloat("musicvolume")/2f;
		}
		else
		{
			PlayerPrefs.SetFloat("musicvolume",0.5f);
			gameParams.audio.volume = 0.25f;
		}
		
		
		// The effects pref goes to the global AudioListener without scaling.
		if (PlayerPrefs.HasKey("sfxvolume"))
		{
			AudioListener.volume = PlayerPrefs.GetFloat("sfxvolume");
		}
		else
		{
			PlayerPrefs.SetFloat("sfxvolume",0.5f);
			AudioListener.volume = 0.5f;
		}
		
		// Seeds the pending fullscreen choice from the current state, so ApplyGraphics keeps it
		// unless an arrow changes it.
		fullS = Screen.fullScreen;
		gameParams.playerName = SteamFriends.GetPersonaName();
		
		// A stored address or lobby ID that is not empty becomes the join target, and the join
		// starts at once.
		if (ipCheck != string.Empty)
		{
			ipToEdit = ipCheck;
			JoinMulti();
		}

		if (idCheck != string.Empty)
		{
			ipToEdit = idCheck;
			JoinMulti();
		}
	}
	
	/// <summary>
	/// Unity runs this after Awake. It loads the saved quality index into qIndex, applies the vsync
	/// pref and starts the menu music.
	/// </summary>
	void Start()
	{
		qIndex = PlayerPrefs.GetInt("QualityIndex");
		SetQuality();
		gameParams.audio.Play();
	}
	
	/// <summary>
	/// In mouse mode it draws the custom cursor. Mouse y counts from the bottom and GUI y from the
	/// top, hence Screen.height minus y, and the 32 offsets center the 64-pixel image. While inJoin
	/// is set, a zero-size text field keeps keyboard focus, so typing edits ipToEdit (at most 25
	/// characters) with no visible box.
	/// </summary>
	void OnGUI()
	{
		if (usingPad)
			return;
		
		GUI.DrawTexture(new Rect(Input.mousePosition.x-32, Screen.height - Input.mousePosition.y-32,64,64),cursorStandard);

		if (inJoin)
		{
			GUI.SetNextControlName("ip");
			
			ipToEdit = GUI.TextField (new Rect (0, 0,0, 0), ipToEdit, 25);
			GUI.FocusControl("ip");
		
			Event e = Event.current;

		
			// Because && binds tighter than ||, Return or Up ends entry outright, while Down ends
			// it only when the "ip" control has focus.
			if (e.keyCode == KeyCode.Return || e.keyCode == KeyCode.UpArrow || e.keyCode == KeyCode.DownArrow && GUI.GetNameOfFocusedControl() == "ip" )
			{	
				inJoin = false;
			}
		}
	}
	
	bool inJoin;
	
	/// <summary>
	/// Set on a mouse press and cleared on release, so a held button fires one action; mode
	/// switches and key capture also clear it.
	/// </summary>
	bool waitForClickRelease;
	
	/// <summary>
	/// Ray-casts from finalCam through the pointer and sorts the hit: a MenuElement is hovered, a
	/// child named "&lt;" or "&gt;" is an arrow, ipArea starts text entry, and anything else clears
	/// the selection. A miss leaves the selection unchanged. On a fresh press, arrows step the
	/// parent element and call ArrowFunction, the selected element runs its page and action, and
	/// the ip area calls EnterIP.
	/// </summary>
	void MouseNavigation()
	{
		Ray ray = finalCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		
		Vector2 uiCenter = Input.mousePosition;
		
		Ray uiRay = camera.ViewportPointToRay(uiCenter);
		LayerMask layerMaskUI = 8192;
		
		Transform selectArrow = null;
		
		bool ipFlag = false;
		
		if (Physics.Raycast(ray, out hit))
		{

			
			// Hover changes the selection only once the pointer has moved away from where the last
			// click was made.
			if (hit.transform.GetComponent<MenuElement>() && Input.mousePosition != clickMousePos)
			{
				SelectMenuElem(hit.transform.GetComponent<MenuElement>());
			}
			
			else if (hit.transform.name == "<")
			{
				selectArrow = hit.transform;
			}
			else if (hit.transform.name == ">")
			{
				selectArrow = hit.transform;
			}
			else if (hit.transform == ipArea.transform)
			{
				ipFlag = true;
			}
			else
			{
				SelectMenuElem(null);
			}
		}
		
		if (Input.GetMouseButtonDown(0) && !waitForClickRelease)
		{
			clickMousePos = Input.mousePosition;
			
			waitForClickRelease = true;
			// The selected element is activated only when the hit was not an arrow.
			if (currentMenuElem && !selectArrow)
			{
			
				GotoPage(currentMenuElem.pageOnClick, currentMenuElem.functionOnClick);
	
			}
			else if (selectArrow)
			{
				audio.PlayOneShot(clickSide);
				if (selectArrow.transform.name == "<")
				{
					selectArrow.parent.GetComponent<MenuElement>().GoLeft();
				}
				else
				{
					selectArrow.parent.GetComponent<MenuElement>().GoRight();
				}
				
				// functionOnArrow names the handler, and currentHIndex, already moved by GoLeft or
				// GoRight, is its argument.
				ArrowFunction(selectArrow.parent.GetComponent<MenuElement>().functionOnArrow, selectArrow.parent.GetComponent<MenuElement>().currentHIndex);
			}
			else if (ipFlag)
			{
				EnterIP();
			}
		}
		
		if (waitForClickRelease && Input.GetMouseButtonUp(0))
			waitForClickRelease = false;
	}
	
	/// <summary>
	/// Last element that was actually selected. It is kept when the mouse moves off all elements so
	/// that pad navigation can resume from it.
	/// </summary>
	MenuElement lastMenuElement;
	
	/// <summary>
	/// Does nothing when m is already selected. Otherwise it un-highlights every element on the
	/// page, then highlights m and plays a click unless silent. A null m clears only
	/// currentMenuElem and keeps lastMenuElement.
	/// </summary>
	void SelectMenuElem(MenuElement m, bool silent = false)
	{
		if (m == currentMenuElem)
			return;
		
		foreach (MenuElement me in menuElems)
			me.Out();
		
		if (m)
		{
			currentMenuElem = m;
			lastMenuElement = m;
			currentMenuElem.Over();
			
			if (!silent)
				audio.PlayOneShot(click);
		}
		else
			currentMenuElem = null;
	}
	
	/// <summary>
	/// Blocks further pad and keyboard moves until the left stick is centered, so one stick push
	/// moves one step.
	/// </summary>
	bool waitforPadRelease = false;
	
	bool usingPad = false;
	
	/// <summary>
	/// Handles one input per frame in priority order: down, up, left arrow, right arrow, confirm.
	/// Up and down find the current or last element in menuElems and step to its neighbour. Left
	/// and right act only when that element's arrow object is active. Confirm runs GotoPage, and
	/// when the element has a target page and is not a shop item, it silently selects the new
	/// page's first element.
	/// </summary>
	void PadNavigation()
	{
		if (waitforPadRelease)
		{
			// Keys and the d-pad also set the lock, but with the stick already centered it clears
			// on the next frame.
			if (InputManager.ActiveDevice.LeftStickX == 0 && InputManager.ActiveDevice.LeftStickY == 0)	
				waitforPadRelease = false;
			
			return;
		}
		
		if (
			Input.GetKeyDown(KeyCode.DownArrow) 
			|| InputManager.ActiveDevice.DPadDown.WasPressed
		    || (InputManager.ActiveDevice.LeftStickY.WasPressed && InputManager.ActiveDevice.LeftStickY.Value < -0.1f)
		    )
		{
			waitforPadRelease = true;
			// For example, with 4 elements and the third one selected (i = 2), Down selects index
			// 3. At i = 3 the bound check fails, so the list does not wrap.
			for (int i = 0; i < menuElems.Count; i++)
			{
				if (menuElems[i] == GetLastElem() && i < menuElems.Count-1)
				{
					SelectMenuElem(menuElems[i+1]);
					break;
				}
			}
		}
		else if (
			Input.GetKeyDown(KeyCode.UpArrow) 
			|| InputManager.ActiveDevice.DPadUp.WasPressed
		    || (InputManager.ActiveDevice.LeftStickY.WasPressed && InputManager.ActiveDevice.LeftStickY.Value > 0.1f)
		    )
		{
			waitforPadRelease = true;
			for (int i = 0; i < menuElems.Count; i++)
			{
				if (menuElems[i] == GetLastElem() && i > 0)
				{
					SelectMenuElem(menuElems[i-1]);
					break;
				}
			}
		}
		else if (currentMenuElem && currentMenuElem.leftArrow.activeSelf && 
			(
				Input.GetKeyDown(KeyCode.LeftArrow)
				|| InputManager.ActiveDevice.DPadLeft.WasPressed
		    	|| (InputManager.ActiveDevice.LeftStickX.WasPressed && InputManager.ActiveDevice.LeftStickX.Value < -0.1f)
			)
		)
		{
			audio.PlayOneShot(clickSide);
			waitforPadRelease = true;

			currentMenuElem.GoLeft();
			ArrowFunction(currentMenuElem.functionOnArrow, currentMenuElem.currentHIndex);
		}
		else if (currentMenuElem && currentMenuElem.rightArrow.activeSelf && 
			(
				Input.GetKeyDown(KeyCode.RightArrow)
				|| InputManager.ActiveDevice.DPadRight.WasPressed
			    || (InputManager.ActiveDevice.LeftStickX.WasPressed && InputManager.ActiveDevice.LeftStickX.Value > 0.1f)
			)
		)
		{
			audio.PlayOneShot(clickSide);
			waitforPadRelease = true;

			currentMenuElem.GoRight();
			ArrowFunction(currentMenuElem.functionOnArrow, currentMenuElem.currentHIndex);
		}
		else if (Input.GetKeyDown(KeyCode.Return) || InputManager.ActiveDevice.Action1.WasPressed)
		{
			if (currentMenuElem)
			{
				GotoPage(currentMenuElem.pageOnClick, currentMenuElem.functionOnClick);
			
				if (currentMenuElem.pageOnClick && !currentMenuElem.isShopItem)
				{
					SelectMenuElem(menuElems[0],true);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the element to step from: the current selection, otherwise the last one. With
	/// neither, it selects the first element and returns null, so the caller's loop finds no match
	/// and the press only establishes a selection.
	/// </summary>
	MenuElement GetLastElem()
	{
		MenuElement returnElem;
		if (currentMenuElem)
			returnElem = currentMenuElem;
		else if (lastMenuElement)
			returnElem = lastMenuElement;
		else
		{
			returnElem = null;
			SelectMenuElem(menuElems[0]);
		}
		
		return returnElem;
	}
	
	/// <summary>
	/// Pointer position when pad mode began; any change from it switches back to the mouse.
	/// </summary>
	private Vector3 mousePos;
	/// <summary>
	/// Pointer position at the last click, compared against it in MouseNavigation to hold hover.
	/// </summary>
	private Vector3 clickMousePos;
	
	public MenuElement[] padElem;
	
	/// <summary>
	/// Copy of currentPage.menuElements rebuilt by each GotoPage that has a page. CheckIfContinue
	/// removes from this copy only, so navigation skips an entry without changing the page itself.
	/// </summary>
	List<MenuElement> menuElems;

	public AntialiasingAsPostEffect aa;
	
	bool listenInput;
	
	public int currentBoardType = 0;
	
	/// <summary>
	/// Quality level picked with the arrows; it is saved and applied only in ApplyGraphics.
	/// </summary>
	int qIndex;
	
	public GameObject[] hiScores;
	
	GameObject currentScoreDisplayed;
	
	/// <summary>
	/// Kept so the "LoadScore" page action reopens the board viewed last.
	/// </summary>
	int lastScoreIndex = 0;
	
	public MenuElement chapterMe;
	public MenuElement diffMe;
	public MenuElement chapterMeCoop;
	
	Vector2 resToSet;
	public MenuElement resMenuElement;
	/// <summary>
	/// Pending fullscreen choice, applied and saved by ApplyGraphics.
	/// </summary>
	bool fullS;
	
	/// <summary>
	/// Hides the system cursor, since OnGUI draws its own. It switches to pad mode on stick, d-pad
	/// or up/down arrow input and back to the mouse when the pointer moves, then routes to key
	/// capture or to one navigation mode. While a pad binding is being listened for, it returns
	/// before any navigation.
	/// </summary>
	void Update()
	{
		Screen.showCursor = false;
		
		if (!usingPad)
		{
			if (InputManager.ActiveDevice.LeftStickX != 0 || InputManager.ActiveDevice.LeftStickY != 0 ||
				InputManager.ActiveDevice.DPad.HasChanged
			    || Input.GetKeyDown(KeyCode.DownArrow)
			    || Input.GetKeyDown(KeyCode.UpArrow)
			    )
			{
				usingPad = true;
				waitForClickRelease = false;
			
				// Snapshot taken so the check below fires only on real pointer movement.
				mousePos = Input.mousePosition;
			}
		}
		
		if (usingPad && Input.mousePosition != mousePos)
		{
			waitforPadRelease = false;
			usingPad = false;
		}
		
		if (inbinding)
			return;
		
		if (listenInput)
		{
			WaitForNewKeyInput();
		}
		else
		{
			if (!usingPad)
				MouseNavigation();
			else
				PadNavigation();
		}
	}
	
	/// <summary>
	/// Key capture for a keyboard binding element. Escape cancels and restores the label from the
	/// stored index. Any other detected key stores its validKeyCodes index under the element's
	/// prefString and shows the key's name. Both paths clear the two release locks.
	/// </summary>
	void WaitForNewKeyInput()
	{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				listenInput = false;
				// For example, if the pref holds the index of KeyCode.W, the label goes back to
				// "W".
				currentMenuElem.text.text = validKeyCodes[PlayerPrefs.GetInt(currentMenuElem.prefString)].ToString();
				waitforPadRelease = false;
				waitForClickRelease = false;
			}
		
			else if (Input.anyKeyDown && FetchKey() != KeyCode.None)
			{
				PlayerPrefs.SetInt(currentMenuElem.prefString, GetKeyCodeIndex(FetchKey()));
				currentMenuElem.text.text = FetchKey().ToString();
				listenInput = false;
				waitforPadRelease = false;
				waitForClickRelease = false;
			}
	}
	

	/// <summary>
	/// Returns the first held key in validKeyCodes order, so with two keys held the one earlier in
	/// the enum wins. Mouse buttons and a fixed list of keys are checked after the loop, and
	/// KeyCode.None comes back when nothing is detected, which WaitForNewKeyInput treats as no
	/// capture.
	/// </summary>
	KeyCode FetchKey()
	{
		for(int i = 0; i < validKeyCodes.Length; i++)
			if(Input.GetKey(validKeyCodes[i]))
				return validKeyCodes[i];
		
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
		
		if (Input.GetKeyDown(KeyCode.LeftShift))			return KeyCode.LeftShift;
		if (Input.GetKeyDown(KeyCode.LeftControl))			return KeyCode.LeftControl;
		if (Input.GetKeyDown(KeyCode.RightShift))			return KeyCode.RightShift;
		if (Input.GetKeyDown(KeyCode.RightControl))			return KeyCode.RightControl;
		if (Input.GetKeyDown(KeyCode.DownArrow))			return KeyCode.DownArrow;
		if (Input.GetKeyDown(KeyCode.UpArrow))				return KeyCode.UpArrow;
		if (Input.GetKeyDown(KeyCode.LeftArrow))			return KeyCode.LeftArrow;
		if (Input.GetKeyDown(KeyCode.RightArrow))			return KeyCode.RightArrow;
		if (Input.GetKeyDown(KeyCode.RightAlt))				return KeyCode.RightAlt;
		if (Input.GetKeyDown(KeyCode.LeftAlt))				return KeyCode.LeftAlt;
		if (Input.GetKeyDown(KeyCode.KeypadPeriod))			return KeyCode.KeypadPeriod;
		if (Input.GetKeyDown(KeyCode.KeypadMinus))			return KeyCode.KeypadMinus;
		if (Input.GetKeyDown(KeyCode.KeypadEquals))			return KeyCode.KeypadEquals;
		if (Input.GetKeyDown(KeyCode.KeypadDivide))			return KeyCode.KeypadDivide;
		if (Input.GetKeyDown(KeyCode.KeypadMultiply))		return KeyCode.KeypadMultiply;
		if (Input.GetKeyDown(KeyCode.Tab))					return KeyCode.Tab;
		if (Input.GetKeyDown(KeyCode.Backspace))			return KeyCode.Backspace;
		if (Input.GetKeyDown(KeyCode.Alpha0))				return KeyCode.Alpha0;
		if (Input.GetKeyDown(KeyCode.Alpha1))				return KeyCode.Alpha1;
		if (Input.GetKeyDown(KeyCode.Alpha2))				return KeyCode.Alpha2;
		if (Input.GetKeyDown(KeyCode.Alpha3))				return KeyCode.Alpha3;
		if (Input.GetKeyDown(KeyCode.Alpha4))				return KeyCode.Alpha4;
		if (Input.GetKeyDown(KeyCode.Alpha5))				return KeyCode.Alpha5;
		if (Input.GetKeyDown(KeyCode.Alpha6))				return KeyCode.Alpha6;
		if (Input.GetKeyDown(KeyCode.Alpha7))				return KeyCode.Alpha7;
		if (Input.GetKeyDown(KeyCode.Alpha8))				return KeyCode.Alpha8;
		if (Input.GetKeyDown(KeyCode.Alpha9))				return KeyCode.Alpha9;

		return KeyCode.None;
	}

	/// <summary>
	/// With a page that is not null, it hides the current page, shows the new one and rebuilds
	/// menuElems; passing the current page refreshes it. The func string is then dispatched by
	/// exact match even when page is null, and empty or unknown strings do nothing. Because the
	/// dispatch runs after the swap, actions such as CheckIfContinue edit the new page's menuElems.
	/// </summary>
	void GotoPage(MenuPage page, string func = "", bool silent = false)
	{
		if (page)
		{
			currentPage.gameObject.SetActive(false);
			page.gameObject.SetActive(true);
			currentPage = page;

			menuElems = new List<MenuElement> ();
			foreach (MenuElement me in currentPage.menuElements)
				menuElems.Add(me);
			
			if (!silent)
				audio.PlayOneShot(clickEnter);
		}
		
		switch (func)
		{
			
			case "RefreshServer":
			RefreshServer();
			break;
			
			case "CheckIfContinue":
			CheckIfContinue();
			break;

			case "ContinueGame":
			ContinueGame();
			break;

			case "StartNewGame":
			StartNewGame();
			break;

			case "SetCoop":
			SetCoop();
			break;
			
			case "StopEnterIP":
			StopEnterIP();
			break;
			
			case "JoinMulti":
			JoinMulti();
			break;
			
			case "JoinMultiDirect":
			JoinMultiDirect();
			break;

			case "LoadScore":
			LoadScore(lastScoreIndex);	
			break;
			
			case "ApplyGraphics":
			ApplyGraphics();
			break;
			
			case "ListenInput":
			ListenInput();
			break;

			case "ResetKeyboard":
			ResetKeyboard();
			break;
			
			case "QuitGame":
			QuitGame();
			break;
			
			case "SetLang":
			SetLang();
			break;
			
			case "BindFire":
			BindFire();
			break;
			
			case "BindRoll":
			BindRoll();
			break;
			
			case "BindMelee":
			BindMelee();
			break;	
			
			case "BindBomb":
			BindBomb();
			break;
			
			
			case "ResetPad":
			ResetPad();
			break;
			
			// Refreshes the four pad labels from the current bindings without changing them.
			case "upPad":
					
				padElem[0].text.text = playerActions.Fire.Bindings[0].Name;
				padElem[1].text.text = playerActions.Melee.Bindings[0].Name;
				padElem[2].text.text = playerActions.Roll.Bindings[0].Name;
				padElem[3].text.text = playerActions.Bomb.Bindings[0].Name;
			break;
				
			// Sets the loopback address as the join target.
			case "SetIpManual" :
			ipToEdit = "127.0.0.1";
			break;
			case "ResetCusto":
			ResetCusto();
			break;
		}
	}
	
	/// <summary>
	/// Applies the language chosen with SelectLang only when it differs from the current one:
	/// wantedlang 0 with "fr", or 1 with "en". It stores the new lang, destroys the GameParams
	/// object and reloads "menew". Choosing the current language does nothing.
	/// </summary>
	void SetLang()
	{
		
		if (PlayerPrefs.GetInt("wantedlang") == 0 && PlayerPrefs.GetString("lang") == "fr")
		{
			PlayerPrefs.SetString("lang","en");
			Destroy(GameObject.Find("GameParams"));
			Application.LoadLevel("menew");
		}
		else if (PlayerPrefs.GetInt("wantedlang") == 1 && PlayerPrefs.GetString("lang") == "en")
		{
			PlayerPrefs.SetString("lang","fr");
			Destroy(GameObject.Find("GameParams"));
			Application.LoadLevel("menew");
		}
	}
	
	/// <summary>
	/// Builds the join list from immediate friends who are in this same app and inside a lobby.
	/// Labels are the friends' persona names, and their lobby IDs go into serverIDList in the same
	/// order. The first entry becomes the join target, and the page is refreshed silently. With no
	/// such friends the options are empty and ipToEdit keeps its earlier value.
	/// </summary>
	void RefreshServer()
	{


		gameParams.directConnect = false;
		serverIDList = new List<CSteamID>();

		List<string> names = new List<string>();
		for (int i = 0; i < SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate); i++)
		{
			CSteamID friendId = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate);

			FriendGameInfo_t pFriendGameInfo = new FriendGameInfo_t();

			bool ifriend = SteamFriends.GetFriendGamePlayed(friendId, out pFriendGameInfo);

			if (pFriendGameInfo.m_gameID == (ulong)SteamUtils.GetAppID() && pFriendGameInfo.m_steamIDLobby != CSteamID.Nil)
			{
				names.Add(SteamFriends.GetFriendPersonaName(friendId));
				serverIDList.Add(pFriendGameInfo.m_steamIDLobby);
			}
		}
			serverList.hOptions = names.ToArray();


			if (serverIDList.Count > 0)
			{
				ipToEdit = serverIDList[0].ToString();
				serverList.setLabel(0);
			}

			GotoPage(currentPage,string.Empty, true);
	}
	
	void QuitGame()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Writes the default keyboard prefs and sets every element on the page back to label 0.
	/// </summary>
	void ResetKeyboard()
	{
		SetupDefaultControls();
		
		foreach (MenuElement me in menuElems)
			me.setLabel(0);
	}
	
	/// <summary>
	/// Sets up a solo host game. Continue is shown only when a saved level exists. Without one,
	/// soloContinue is hidden and the first entry of menuElems is removed, so pad navigation starts
	/// after it.
	/// </summary>
	void CheckIfContinue()
	{
		gameParams.isServer = true;
		gameParams.openGame = false;
		gameParams.coop = false;
		
		if (PlayerPrefs.GetInt("saveLevel") > 0)
		{
			soloContinue.gameObject.SetActive(true);
		}
		else
		{
			soloContinue.gameObject.SetActive(false);
			menuElems.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Starts from the saved level and checkpoint; a saved level of 0 becomes chapter 1.
	/// </summary>
	void ContinueGame()
	{		
		gameParams.chapterStart = PlayerPrefs.GetInt("saveLevel");
		if (gameParams.chapterStart == 0)
			gameParams.chapterStart = 1;
		
		gameParams.checkPointStart = PlayerPrefs.GetInt("saveCheckpoint");
		
		StartCoroutine("LoadGame");
	}
	
	/// <summary>
	/// In solo mode it clears the save prefs (level, weapon, three character slots, cash) and the
	/// checkpoint before loading; co-op leaves them as they are.
	/// </summary>
	void StartNewGame()
	{
		if (!gameParams.coop)
		{
			PlayerPrefs.SetInt("saveLevel",0);
			PlayerPrefs.SetInt("weapon_save",0);
			PlayerPrefs.SetInt("savechar01",0);
			PlayerPrefs.SetInt("savechar02",0);
			PlayerPrefs.SetInt("savechar03",0);
			PlayerPrefs.SetInt("cashbackup",0);
			gameParams.checkPointStart = 0;
		}
			
		StartCoroutine("LoadGame");
	}
	
	/// <summary>
	/// Marks this instance as the host of an open co-op game.
	/// </summary>
	void SetCoop()
	{
		gameParams.isServer = true;
		gameParams.openGame = true;
		gameParams.coop = true;
	}
	
	/// <summary>
	/// Applies only the vsync pref; the quality level itself is set in ApplyGraphics.
	/// </summary>
	void SetQuality()
	{
		
		QualitySettings.vSyncCount = PlayerPrefs.GetInt("vsync");
	}
	
	/// <summary>
	/// Applies and saves the pending choices: the resolution at the element's current index with
	/// fullS, "windowed" as the inverse of fullS (1 means windowed), and qIndex as the quality
	/// level, changed only when it differs. Arrow handlers only stage these values, so they take
	/// effect when this runs.
	/// </summary>
	void ApplyGraphics()
	{
	
		Screen.SetResolution((int)resMenuElement.resolutions[resMenuElement.currentHIndex].x,(int)resMenuElement.resolutions[resMenuElement.currentHIndex].y,fullS);
		PlayerPrefs.SetInt("ResIndex",resMenuElement.currentHIndex);
	
		if (fullS)
			PlayerPrefs.SetInt("windowed",0);
		else
			PlayerPrefs.SetInt("windowed",1);
	
	
		PlayerPrefs.SetInt("QualityIndex",qIndex);
		if (QualitySettings.GetQualityLevel() != PlayerPrefs.GetInt("QualityIndex"))
			QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("QualityIndex"));
		
		SetQuality();
	}
	
	
	
	/// <summary>
	/// Turns on key capture for the selected element and shows ".?." as the prompt. From then on
	/// Update calls WaitForNewKeyInput each frame until a key or Escape ends it.
	/// </summary>
	public void ListenInput()
	{
		listenInput = true;
		currentMenuElem.text.text = ".?.";
	}
	
	/// <summary>
	/// Maps an element's functionOnArrow string to its handler and passes the element's new
	/// horizontal index; names that match no case do nothing. "SelectLang" goes to SetWantedLang,
	/// and "SetQuality" goes to the overload that only stages qIndex.
	/// </summary>
	public void ArrowFunction(string func, int index)
	{
		
		switch (func)
		{
		
			case "SetLevel":
			SetLevel(index);
			break;
			
			case "SetDiff":
			SetDiff(index);
			break;
			
			case "SetDiffCoop":
			SetDiffCoop(index);
			break;
	
				
			case "SetQuality":
			SetQuality(index);
			break;

			case "LoadScore":
			LoadScore(index);	
			break;
			
			case "SetFullScreen":
			SetFullScreen(index);
			break;
			
			case "SetVsync":
			SetVsync(index);
			break;
				
			case "SetVolume":
			SetVolume(index);
			break;
			
			
			case "SetMusic":
			SetMusic(index);
			break;
			
			
			case "ChangeBoardType":
			ChangeBoardType(index);
			break;
			
			case "SwitchServer":
			SwitchServer(index);
			break;
			
			case "SetPadSensitivy":
			SetPadSensitivy(index);
			break;
			
			case "SelectLang":
			SetWantedLang(index);
			break;
			
			case "SetCustoHeart":
			SetCustoHeart(index);
			break;
			
			case "SetCustoStartWeapon":
			SetCustoStartWeapon(index);
			break;
			
			case "SetCustoWeaponQuality":
			SetCustoWeaponQuality(index);
			break;
			
			case "SetCustoGameMode":
			SetCustoGameMode(index);
			break;
			
			case "SetCustoMoneyDrop":
			SetCustoMoneyDrop(index);
			break;
			
			case "SetCustoCamera":
			SetCustoCamera(index);
			break;
			
			case "SetCustoKinetic":
			SetCustoKinetic(index);
			break;
			
			case "SetCustoCharStats":
			SetCustoCharStats(index);
			break;
			case "SetCustoGravity":
			SetCustoGravity(index);
			break;
			
			case "SetCustoNight":
			SetCustoNight(index);
			break;
			
			case "SetCustoRandomSpawn":
			SetCustoRandomSpawn(index);
			break;
			
			case "SetCustoInertia":
			SetCustoInertia(index);
			break;
		}
	}
	
	void SetCustoHeart(int n)
	{
		// Option 0 means one heart, hence n + 1.
		gameParams.custoHeart = n + 1;
	}
	
	void SetCustoStartWeapon(int n)
	{
		gameParams.custoWeaponType = n;
	}
	
	void SetCustoWeaponQuality(int n)
	{
		gameParams.custoWeaponQuality = n;
	}
	
	/// <summary>
	/// Mode index 0 shows both specialFreeRoam objects; any other index hides them.
	/// </summary>
	void SetCustoGameMode(int n)
	{
		gameParams.custoGameMode = n;
		
		if (n == 0)
		{
			specialFreeRoam[0].SetActive(true);
			specialFreeRoam[1].SetActive(true);
		}
		else
		{
			specialFreeRoam[0].SetActive(false);
			specialFreeRoam[1].SetActive(false);
		}
	}
	
	void SetCustoMoneyDrop(int n)
	{
		// Option 0 stores 1, the same default ResetCusto uses.
		gameParams.custoMoneyDrop = n + 1;
	}
	
	
	void SetCustoCamera(int n)
	{
		gameParams.custoCamera = n;
	}
	
	void SetCustoKinetic(int n)
	{
		gameParams.custoBulletKinetic = n;
	}
	
	void SetCustoCharStats(int n)
	{
		gameParams.custoBaseStats = n;
	}
	
	void SetCustoGravity(int n)
	{
		gameParams.custoGravity = n;
	}
	
	void SetCustoNight(int n)
	{
		gameParams.custoNight = n;
	}
	
	void SetCustoRandomSpawn(int n)
	{
		gameParams.custoRandomSpawn = n;
	}
	
	void SetCustoInertia(int n)
	{
		gameParams.custoInertia = n;
	}

	/// <summary>
	/// Restores the custom-game defaults in GameParams and resets each custom menu element's
	/// display. LoadGame calls it whenever coop is false, so solo runs start with these values.
	/// </summary>
	void ResetCusto()
	{
		gameParams.custoHeart = 3;
		gameParams.custoWeaponType = 0;
		gameParams.custoWeaponQuality = 0;
		gameParams.custoGameMode = 0;
		gameParams.custoMoneyDrop = 1;
		gameParams.custoCamera = 0;
		gameParams.custoBulletKinetic = 0;
		gameParams.custoBaseStats = 0;
		gameParams.custoGravity = 0;
		gameParams.custoNight = 0;
		gameParams.custoRandomSpawn = 0;
		gameParams.custoInertia = 1;
		
		foreach (MenuElement me in CustoElements)
		{
			me.Reset();
		}
	}
	
	void SetWantedLang(int n)
	{
		PlayerPrefs.SetInt("wantedlang",n);
	}
	
	/// <summary>
	/// Takes the lobby ID at the same index as the chosen label; n must be below
	/// serverIDList.Count.
	/// </summary>
	void SwitchServer(int n)
	{
		ipToEdit = serverIDList[n].ToString();
	}
	
	/// <summary>
	/// Stores the board type, then re-enters the page silently to refresh it.
	/// </summary>
	void ChangeBoardType(int n)
	{
		currentBoardType = n;
		GotoPage(currentPage, string.Empty, true);
	}
	
	/// <summary>
	/// Option 0 is chapter 1, and the start always goes back to checkpoint 0.
	/// </summary>
	void SetLevel(int n)
	{
		gameParams.chapterStart = n+1;
		gameParams.checkPointStart = 0;
	}
	
	void SetQuality(int n)
	{
		qIndex = n;
	}
	
	
	void SetVsync(int n)
	{
		PlayerPrefs.SetInt("vsync",n);
	}

	
	/// <summary>
	/// The index counts in tenths: for example, 7 stores and applies 0.7.
	/// </summary>
	void SetVolume(int n)
	{
		PlayerPrefs.SetFloat("sfxvolume",(float)n/10);
		AudioListener.volume = (float)n/10;
	}
	
	
	void SetPadSensitivy(int n)
	{
		// Stored one-based: index 4 saves 5, the default that Awake writes.
		PlayerPrefs.SetInt("padSensitivity",(n+1));
	}
	
	
	/// <summary>
	/// For example, index 6 saves 0.6 and sets the music source to 0.3, the same halving Awake
	/// applies.
	/// </summary>
	void SetMusic(int n)
	{
		PlayerPrefs.SetFloat("musicvolume",(float)n/10);
		gameParams.audio.volume = (float)n/10/2f;
	}
	
	/// <summary>
	/// Hides the board shown before, shows hiScores[n] and remembers n; n must be a valid index
	/// into hiScores.
	/// </summary>
	void LoadScore(int n)
	{
		if (currentScoreDisplayed)
			currentScoreDisplayed.SetActive(false);
		
		lastScoreIndex = n;
		
		hiScores[n].SetActive(true);
		currentScoreDisplayed=hiScores[n];
	}
	
	/// <summary>
	/// Maps the menu index to gameParams.diff with the sign inverted: 0 gives 1, 1 gives 0 and 2
	/// gives -1, while other values leave diff as it was. It copies that difficulty's unlocked
	/// chapter pref into "chapterUnlock", saves the index as lastDiff, and resets the solo chapter
	/// selector to its first entry and chapter 1.
	/// </summary>
	void SetDiff (int n)
	{
		
		
		if (n == 0)
		{
			gameParams.diff = 1;
		}
		else if (n == 1)
		{
			gameParams.diff = 0;
		}
		else if (n == 2)
		{
			gameParams.diff = -1;
		}
		
		int chapterUnlocked = 0;
		
		
		if (gameParams.diff == 1)
			chapterUnlocked = PlayerPrefs.GetInt("chapter_unlocked_easy");
		else if (gameParams.diff == 0)
			chapterUnlocked = PlayerPrefs.GetInt("chapter_unlocked_normal");
		else if (gameParams.diff == -1)
			chapterUnlocked = PlayerPrefs.GetInt("chapter_unlocked_hard");
		
		PlayerPrefs.SetInt("lastDiff",n);
		PlayerPrefs.SetInt("chapterUnlock",chapterUnlocked);
		
		chapterMe.currentHIndex =  0;
		chapterMe.setLabel(0);
		
		
		gameParams.chapterStart = 1;
	
		
	}
	
	/// <summary>
	/// Same steps as SetDiff, but resets the co-op chapter selector instead.
	/// </summary>
	void SetDiffCoop (int n)
	{
		
		
		if (n == 0)
		{
			gameParams.diff = 1;
		}
		else if (n == 1)
		{
			gameParams.diff = 0;
		}
		else if (n == 2)
		{
			gameParams.diff = -1;
		}
		
		int chapterUnlocked = 0;
		
		
		if (gameParams.diff == 1)
			chapterUnlocked = PlayerPrefs.GetInt("chapter_unlocked_easy");
		else if (gameParams.diff == 0)
			chapterUnlocked = PlayerPrefs.GetInt("chapter_unlocked_normal");
		else if (gameParams.diff == -1)
			chapterUnlocked = PlayerPrefs.GetInt("chapter_unlocked_hard");
		
		PlayerPrefs.SetInt("lastDiff",n);
		PlayerPrefs.SetInt("chapterUnlock",chapterUnlocked);
		
		chapterMeCoop.currentHIndex =  0;
		chapterMeCoop.setLabel(0);
		
		
		gameParams.chapterStart = 1;
		
	}
	
	
	/// <summary>
	/// 0 means windowed and 1 fullscreen; any other value keeps fullS.
	/// </summary>
	void SetFullScreen(int n)
	{
		if (n == 0)
		{
			fullS = false;
		}
		if (n == 1)
		{
			fullS = true;
		}
	}
	
	/// <summary>
	/// Starts typed entry: OnGUI sends keystrokes into ipToEdit, and KeyboardListen clears it and
	/// echoes it to serverIP.
	/// </summary>
	public void EnterIP()
	{
		inJoin = true;
		StartCoroutine("KeyboardListen");
	}
	
	/// <summary>
	/// Leaves typed entry, stops the echo by name and rebuilds the friend lobby list, which sets
	/// the target to the first lobby if one exists.
	/// </summary>
	public void StopEnterIP()
	{
		ipToEdit = string.Empty;
		inJoin = false;
		StopCoroutine("KeyboardListen");
		RefreshServer();
	}
	
	/// <summary>
	/// Joins as a co-op client using ipToEdit, which may be an address or a lobby ID, with
	/// directConnect off, and saves the target as "savedIp". An empty target does nothing.
	/// </summary>
	public void JoinMulti()
	{
		if (ipToEdit == string.Empty)
			return;
		
		PlayerPrefs.SetString("savedIp",ipToEdit);
		gameParams.isServer = false;
		gameParams.openGame = false;
		gameParams.coop = true;
			
		gameParams.serverIp = ipToEdit;

		gameParams.directConnect = false;
		
		StartCoroutine("LoadGame");
	}
	
	/// <summary>
	/// Same as JoinMulti, but with directConnect turned on.
	/// </summary>
	public void JoinMultiDirect()
	{
		if (ipToEdit == string.Empty)
			return;
		
		PlayerPrefs.SetString("savedIp",ipToEdit);
		gameParams.isServer = false;
		gameParams.openGame = false;
		gameParams.coop = true;
		
		gameParams.serverIp = ipToEdit;
		
		gameParams.directConnect = true;
		
		StartCoroutine("LoadGame");
	}

	public TextMesh serverIP;
	
	/// <summary>
	/// Clears the label and the target, then copies ipToEdit into serverIP each frame until
	/// StopEnterIP stops it by name.
	/// </summary>
	IEnumerator KeyboardListen()
	{
		serverIP.text = string.Empty;
		ipToEdit = string.Empty;
		while (true)
		{
			serverIP.text = ipToEdit;
			yield return 0;
		}
	}
	

	
	KeyCode[] validKeyCodes;
	
	/// <summary>
	/// Linear search for k in validKeyCodes. A key that is not found returns 0, the index of the
	/// first enum value. It needs validKeyCodes built first, which Awake does before calling
	/// SetupDefaultControls.
	/// </summary>
	int GetKeyCodeIndex(KeyCode k)
	{
		for (int i = 0; i < validKeyCodes.Length; i++)
			if (validKeyCodes[i] == k)
			return i;
		
		return 0;
	}
	/// <summary>
	/// Writes every keyboard default as an index into validKeyCodes. A French system language swaps
	/// in Z and Q for up and left; all other keys are the same in both branches.
	/// </summary>
	void SetupDefaultControls ()
	{
		

		
		if (Application.systemLanguage.ToString() != "French")
		{
			PlayerPrefs.SetInt("k_up",GetKeyCodeIndex(KeyCode.W));
			PlayerPrefs.SetInt("k_down",GetKeyCodeIndex(KeyCode.S));
			PlayerPrefs.SetInt("k_left",GetKeyCodeIndex(KeyCode.A));
			PlayerPrefs.SetInt("k_right",GetKeyCodeIndex(KeyCode.D));
			PlayerPrefs.SetInt("k_draw",GetKeyCodeIndex(KeyCode.E));
			PlayerPrefs.SetInt("k_roll",GetKeyCodeIndex(KeyCode.Space));
			PlayerPrefs.SetInt("k_w1",GetKeyCodeIndex(KeyCode.Alpha1));
			PlayerPrefs.SetInt("k_w2",GetKeyCodeIndex(KeyCode.Alpha2));
			PlayerPrefs.SetInt("k_w3",GetKeyCodeIndex(KeyCode.Alpha3));
			PlayerPrefs.SetInt("k_potion1",GetKeyCodeIndex(KeyCode.F));
			PlayerPrefs.SetInt("k_reload",GetKeyCodeIndex(KeyCode.R));



			PlayerPrefs.SetInt("k_shoot",GetKeyCodeIndex(KeyCode.Mouse0));
			PlayerPrefs.SetInt("k_melee",GetKeyCodeIndex(KeyCode.Mouse1));
			
			PlayerPrefs.SetInt("k_mirroraim",GetKeyCodeIndex(KeyCode.LeftShift));
		}
		else
		{
			PlayerPrefs.SetInt("k_up",GetKeyCodeIndex(KeyCode.Z));
			PlayerPrefs.SetInt("k_down",GetKeyCodeIndex(KeyCode.S));
			PlayerPrefs.SetInt("k_left",GetKeyCodeIndex(KeyCode.Q));
			PlayerPrefs.SetInt("k_right",GetKeyCodeIndex(KeyCode.D));
			PlayerPrefs.SetInt("k_draw",GetKeyCodeIndex(KeyCode.E));
			PlayerPrefs.SetInt("k_roll",GetKeyCodeIndex(KeyCode.Space));
			PlayerPrefs.SetInt("k_w1",GetKeyCodeIndex(KeyCode.Alpha1));
			PlayerPrefs.SetInt("k_w2",GetKeyCodeIndex(KeyCode.Alpha2));
			PlayerPrefs.SetInt("k_w3",GetKeyCodeIndex(KeyCode.Alpha3));
			PlayerPrefs.SetInt("k_potion1",GetKeyCodeIndex(KeyCode.F));
			PlayerPrefs.SetInt("k_reload",GetKeyCodeIndex(KeyCode.R));
			
			PlayerPrefs.SetInt("k_shoot",GetKeyCodeIndex(KeyCode.Mouse0));
			PlayerPrefs.SetInt("k_melee",GetKeyCodeIndex(KeyCode.Mouse1));
			
			PlayerPrefs.SetInt("k_mirroraim",GetKeyCodeIndex(KeyCode.LeftShift));
		}
	}
	
	/// <summary>
	/// Resets custom settings when coop is false, hides every page and the decor, waits 0.5 s,
	/// shows the loading page, waits 3 s more, then loads the "game" scene. Callers fill GameParams
	/// before starting it.
	/// </summary>
	IEnumerator LoadGame()
	{
		
		
		if (!gameParams.coop)
		{
			ResetCusto();
		}
		foreach (MenuPage mp in menuPages)
			mp.gameObject.SetActive(false);
		
		
		menudecor.SetActive(false);
		
		yield return new WaitForSeconds(0.5f);
		loadingPage.SetActive(true);
		yield return new WaitForSeconds(3f);
		
		Application.LoadLevel("game");
		
	}
}
