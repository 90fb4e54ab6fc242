/*
 * Runs an in-game escape menu: it shows one MenuPage at a time, highlights its MenuElement entries
 * by mouse raycast or by keyboard and gamepad, and runs string-named actions when an entry is
 * confirmed or its side arrows change. Each frame Update picks one input mode. Pad mode starts on
 * stick, d-pad or arrow-key input and ends as soon as the player's mouse position moves.
 * Confirming an entry goes through GotoPage, which swaps the visible page, rebuilds menuElems and
 * dispatches functionOnClick; arrow changes go through ArrowFunction with the entry's new
 * currentHIndex. Settings persist in PlayerPrefs, with keyboard bindings stored as indices into
 * validKeyCodes and pad bindings held by the player's InControl action set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using InControl;


public class EscNavigation : MonoBehaviour {

	public AudioClip buySFX;
	/// <summary>
	/// Played by HasEnoughMoney when a price exceeds cash.
	/// </summary>
	public AudioClip errorSFX;

	public int cash;
	public int cashBackup;
	public TextMesh cashText;

	/// <summary>
	/// Entry 0 is the page opened in Awake.
	/// </summary>
	public MenuPage[] menuPages;

	MenuPage currentPage;

	MenuElement currentMenuElem;
	/// <summary>
	/// Indices 0 to 3 show the Fire, Melee, Roll and Bomb pad binding names, in that order.
	/// </summary>
	public MenuElement[] padElem;

	public AudioClip click;
	public AudioClip clickEnter;
	public AudioClip clickSide;

	public Camera UICAM;
	/// <summary>
	/// Set on mouse-down so that one press triggers one action. Cleared on mouse-up, when the ray
	/// hits nothing, on switching to pad mode, and after a key capture ends.
	/// </summary>
	bool waitForClickRelease;

	public GameManager gameMgr;

	/// <summary>
	/// Last non-null selection, kept when the pointer leaves an entry so pad navigation can resume
	/// from it.
	/// </summary>
	MenuElement lastMenuElement;
	bool waitforPadRelease;
	bool usingPad;

	/// <summary>
	/// Pointer position saved when pad mode starts; any change from it hands control back to the
	/// mouse.
	/// </summary>
	Vector2 mousePos;
	/// <summary>
	/// Pointer position at the last click; hovering does not change the selection until the pointer
	/// moves away from it.
	/// </summary>
	Vector2 clickMousePos;

	/// <summary>
	/// Ordered copy of currentPage.menuElements. Pad up/down steps through this order, and
	/// SelectMenuElem un-highlights every entry in it.
	/// </summary>
	List<MenuElement> menuElems;

	/// <summary>
	/// While true, Update skips all menu input until the InControl binding callback clears it.
	/// </summary>
	bool inbinding;

	/// <summary>
	/// Its resolutions array, indexed by its currentHIndex, gives the size that ApplyGraphics
	/// applies.
	/// </summary>
	public MenuElement resMenuElement;

	/// <summary>
	/// Pending quality level chosen with the arrows; it only reaches QualitySettings in
	/// ApplyGraphics.
	/// </summary>
	int qIndex;

	public AntialiasingAsPostEffect aa;

	/// <summary>
	/// Pending fullscreen flag, seeded from the current screen state and applied by ApplyGraphics.
	/// </summary>
	bool fullS;

	void Awake(){
		// validKeyCodes holds every KeyCode value in enum order. Saved keyboard bindings are
		// positions in this array, so its order defines what stored integers mean. The effect
		// volume defaults to 0.5 when it has never been saved.
		if ((validKeyCodes == null)) {
			validKeyCodes = ((KeyCode[])Enum.GetValues(typeof(KeyCode)));
			if (PlayerPrefs.HasKey ("sfxvolume")) {
				AudioListener.volume = PlayerPrefs.GetFloat ("sfxvolume");
			} else {
				PlayerPrefs.SetFloat("sfxvolume", 0.5f);
				AudioListener.volume = 0.5f;
			}
			fullS = Screen.fullScreen;
			qIndex = PlayerPrefs.GetInt("QualityIndex");
			mousePos = gameMgr.selfPlayer.GetComponent<PlayerControl> ().mousePosition;
			// currentPage must be set before GotoPage, because GotoPage deactivates currentPage
			// before activating the target; here both are page 0, and the call also builds
			// menuElems.
			currentPage = menuPages [0];
			GotoPage (currentPage, "", true);
		} 

	}

	void OnEnable (){
	}
	void MouseNavigation(){
		Vector2 mp = gameMgr.selfPlayer.GetComponent<PlayerControl> ().mousePosition;
		// Casts from the UI camera through the player's pointer position and acts on whatever
		// collider is hit first.
		Ray r = UICAM.ScreenPointToRay (mp);
		RaycastHit h;
		LayerMask l = 1 << 13;
		Transform clickedArrow = null;
		if (Physics.Raycast (r, out h)) {

			if (h.transform.GetComponent<MenuElement> () && mp != clickMousePos) {
				SelectMenuElem (h.transform.GetComponent<MenuElement> ());
			} else {
				// Arrow buttons are children named "<" and ">" whose parent carries the
				// MenuElement they scroll.
				if (h.transform.name == "<") {
					clickedArrow = h.transform;
				} else if (h.transform.name == ">") {
					clickedArrow = h.transform;
				}
			}
			// A press on a highlighted entry with no arrow hit confirms the entry. A press on an
			// arrow steps its parent's horizontal index, then runs functionOnArrow with the
			// updated index.
			if(Input.GetMouseButtonDown(0) && waitForClickRelease == false){
				clickMousePos = gameMgr.selfPlayer.GetComponent<PlayerControl> ().mousePosition;
				waitForClickRelease = true;
				if ((currentMenuElem && !clickedArrow)) {	
					GotoPage(currentMenuElem.pageOnClick, currentMenuElem.functionOnClick);
				}else if(clickedArrow){
					audio.PlayOneShot(clickSide);
					if(clickedArrow.transform.name == "<") {
						clickedArrow.parent.GetComponent<MenuElement>().GoLeft();
					}else{
						clickedArrow.parent.GetComponent<MenuElement>().GoRight();
					}
					ArrowFunction(clickedArrow.parent.GetComponent<MenuElement>().functionOnArrow, clickedArrow.parent.GetComponent<MenuElement>().currentHIndex);
				}
			}
			if(waitForClickRelease && Input.GetMouseButtonUp(0)){
				waitForClickRelease = false;
			}
		}else{
			// Pointing at nothing clears the selection and the click latch.
			waitForClickRelease = false;
			SelectMenuElem(null);
		}
	}

	/// <summary>
	/// Does nothing when m is already selected, so the click sound plays once per change. Otherwise
	/// it calls Out on every entry before calling Over on m. A null m clears currentMenuElem but
	/// leaves lastMenuElement set.
	/// </summary>
	void SelectMenuElem(MenuElement m, bool silent = false){
		if (m != currentMenuElem) {
			foreach (MenuElement mm in menuElems) {
				mm.Out();
			}
			if (m) {
				currentMenuElem = m;
				lastMenuElement = m;
				currentMenuElem.Over ();
				if(!silent)
					audio.PlayOneShot(click);
			} else {
				currentMenuElem = null;
			}
		}
	}

	/// <summary>
	/// Handles at most one action per frame, in priority order: down, up, left, right, confirm. The
	/// stick counts only on WasPressed past ±0.1, so holding it moves one step.
	/// </summary>
	void PadNavigation(){
		if (Input.GetKeyDown (KeyCode.DownArrow) || InputManager.ActiveDevice.DPadDown.WasPressed || (InputManager.ActiveDevice.LeftStickY.WasPressed && InputManager.ActiveDevice.LeftStickY.Value<-0.1f)) {
			waitforPadRelease = true;
			// Finds the reference entry and moves one place, stopping at the ends. For example,
			// with four entries, down from index 1 selects 2, and down from index 3 does nothing.
			// If nothing was ever selected, GetLastElem selects entry 0 and the loop finds no
			// match.
			for(int i=0; i<menuElems.Count; i++){
				if(menuElems[i]== GetLastElem()){
					if(i < menuElems.Count-1){
						SelectMenuElem(menuElems[i+1]);
						break;
					}
				}
			}

		}else if (Input.GetKeyDown (KeyCode.UpArrow) || InputManager.ActiveDevice.DPadUp.WasPressed || (InputManager.ActiveDevice.LeftStickY.WasPressed && InputManager.ActiveDevice.LeftStickY.Value>0.1f)) {
			waitforPadRelease = true;
			for(int i=0; i<menuElems.Count; i++){
				if(menuElems[i]== GetLastElem()){
					if(i > 0){
						SelectMenuElem(menuElems[i-1]);
						break;
					}
				}
			}
			
		}else if(currentMenuElem && currentMenuElem.leftArrow.activeSelf && (Input.GetKeyDown (KeyCode.LeftArrow) || InputManager.ActiveDevice.DPadLeft.WasPressed)) {
			audio.PlayOneShot(clickSide);
			waitforPadRelease = true;
			currentMenuElem.GoLeft();
			ArrowFunction(currentMenuElem.functionOnArrow, currentMenuElem.currentHIndex);
			
		}else if(currentMenuElem && currentMenuElem.rightArrow.activeSelf && (Input.GetKeyDown (KeyCode.RightArrow) || InputManager.ActiveDevice.DPadRight.WasPressed)) {	
			audio.PlayOneShot(clickSide);
			waitforPadRelease = true;
			currentMenuElem.GoRight();
			ArrowFunction(currentMenuElem.functionOnArrow, currentMenuElem.currentHIndex);
			
		}else if(Input.GetKeyDown (KeyCode.Return) || InputManager.ActiveDevice.Action1.WasPressed){
			if(currentMenuElem){
				GotoPage(currentMenuElem.pageOnClick, currentMenuElem.functionOnClick);
				// After a real page change, the first entry of the new page is highlighted without
				// a sound; shop items never switch the page.
				if(currentMenuElem.pageOnClick && !currentMenuElem.isShopItem){
					SelectMenuElem(menuElems[0], true);
				}
			}
		}
	}
	/// <summary>
	/// Prefers the current selection, then the last one. With neither, it selects entry 0 as a side
	/// effect and returns null.
	/// </summary>
	MenuElement GetLastElem(){
		MenuElement me;
		if (currentMenuElem) {
						me = currentMenuElem;
				} else {
						if (lastMenuElement) {
								me = lastMenuElement;
						} else {
								me = null;
								SelectMenuElem (menuElems [0]);
						}
				}
		return me;
	}
	// Update is called once per frame
	void Update () {

		// Any stick, d-pad or arrow-key activity switches to pad mode and snapshots the pointer so
		// that later mouse motion can be detected.
		if (!usingPad && (InputManager.ActiveDevice.LeftStickX != 0 || InputManager.ActiveDevice.LeftStickY != 0 || InputManager.ActiveDevice.DPad.HasChanged || Input.GetKeyDown (KeyCode.DownArrow) || Input.GetKeyDown (KeyCode.UpArrow))) {
			usingPad = true;
			waitForClickRelease = false;
			mousePos = gameMgr.selfPlayer.GetComponent<PlayerControl> ().mousePosition;
		}
		if (usingPad && gameMgr.selfPlayer.GetComponent<PlayerControl> ().mousePosition != mousePos) {
			waitforPadRelease = false;
			usingPad = false;
		}
		// This check comes before Escape, so the menu cannot be closed while a pad binding is
		// pending.
		if (inbinding) {
			return;
		}
		// During keyboard capture, Escape goes to WaitForNewKeyInput as a cancel instead of
		// closing the menu.
		if (listenInput) {
			WaitForNewKeyInput ();
		} else if (Input.GetKeyDown (KeyCode.Escape) || InputManager.ActiveDevice.MenuWasPressed) {
			Quit ();
		} else {
			if (!usingPad) {
				MouseNavigation ();
			} else {
				PadNavigation();
			}
		}
	}
	
	/// <summary>
	/// Escape cancels and restores the label from the index saved under the entry's prefString.
	/// Otherwise the first key found by FetchKey is saved. For example, pressing W stores W's
	/// position in validKeyCodes and the label shows "W". Because the cancel check runs first,
	/// Escape itself cannot be bound.
	/// </summary>
	void WaitForNewKeyInput() {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			listenInput = false;
			currentMenuElem.text.text = validKeyCodes [PlayerPrefs.GetInt (currentMenuElem.prefString)].ToString ();	
			
			waitforPadRelease = false;
			waitForClickRelease = false;
		} else {
			if (Input.anyKeyDown) {
				if (FetchKey () != KeyCode.None) {
					PlayerPrefs.SetInt (currentMenuElem.prefString, GetKeyCodeIndex (FetchKey ()));
					currentMenuElem.text.text = FetchKey ().ToString ();
					listenInput = false;
					waitforPadRelease = false;
					waitForClickRelease = false;
				}
						
			}
		}
		
	}
	
	/// <summary>
	/// Returns the first held key in validKeyCodes order, then tries the explicit mouse and key
	/// checks, and returns KeyCode.None if nothing matched.
	/// </summary>
	KeyCode FetchKey() {
		for(int i = 0; i < validKeyCodes.Length; i++) {
			if(Input.GetKey(validKeyCodes[i])) {
				return validKeyCodes[i];
			}
		}
		if (Input.GetMouseButton (0)) {
			return (KeyCode.Mouse0);
		}
		if (Input.GetMouseButton (1)) {
			return (KeyCode.Mouse1);
		}
		if (Input.GetMouseButton (2)) {
			return (KeyCode.Mouse2);
		}
		if (Input.GetMouseButton (3)) {
			return (KeyCode.Mouse3);
		}
		if (Input.GetMouseButton (4)) {
			return (KeyCode.Mouse4);
		}
		if (Input.GetMouseButton (5)) {
			return (KeyCode.Mouse5);
		}
		if (Input.GetKeyDown (KeyCode.LeftShift)) {
			return (KeyCode.LeftShift);
		}
		if (Input.GetKeyDown (KeyCode.RightShift)) {
			return (KeyCode.RightShift);
		}
		if (Input.GetKeyDown (KeyCode.LeftAlt)) {
			return (KeyCode.LeftAlt);
		}
		if (Input.GetKeyDown (KeyCode.RightAlt)) {
			return (KeyCode.RightAlt);
		}
		if (Input.GetKeyDown (KeyCode.DownArrow)) {
			return (KeyCode.DownArrow);
		}
		if (Input.GetKeyDown (KeyCode.UpArrow)) {
			return (KeyCode.UpArrow);
		}
		if (Input.GetKeyDown (KeyCode.LeftArrow)) {
			return (KeyCode.LeftArrow);
		}
		if (Input.GetKeyDown (KeyCode.RightArrow)) {
			return (KeyCode.RightArrow);
		}
		if (Input.GetKeyDown (KeyCode.RightControl)) {
			return (KeyCode.RightControl);
		}
		if (Input.GetKeyDown (KeyCode.LeftControl)) {
			return (KeyCode.LeftControl);
		}
		if (Input.GetKeyDown (KeyCode.PageDown)) {
			return (KeyCode.PageDown);
		}
		if (Input.GetKeyDown (KeyCode.PageUp)) {
			return (KeyCode.PageUp);
		}
		if (Input.GetKeyDown (KeyCode.KeypadPlus)) {
			return (KeyCode.KeypadPlus);
		}
		if (Input.GetKeyDown (KeyCode.KeypadMinus)) {
			return (KeyCode.KeypadMinus);
		}
		if (Input.GetKeyDown (KeyCode.End)) {
			return (KeyCode.End);
		}
		if (Input.GetKeyDown (KeyCode.KeypadEnter)) {
			return (KeyCode.KeypadEnter);
		}
		if (Input.GetKeyDown (KeyCode.KeypadPeriod)) {
			return (KeyCode.KeypadPeriod);
		}
		if (Input.GetKeyDown (KeyCode.Tab)) {
			return (KeyCode.Tab);
		}
		if (Input.GetKeyDown (KeyCode.Keypad0)) {
			return (KeyCode.Keypad0);
		}
		if (Input.GetKeyDown (KeyCode.Keypad1)) {
			return (KeyCode.Keypad1);
		}
		if (Input.GetKeyDown (KeyCode.Keypad2)) {
			return (KeyCode.Keypad2);
		}
		if (Input.GetKeyDown (KeyCode.Keypad3)) {
			return (KeyCode.Keypad3);
		}
		if (Input.GetKeyDown (KeyCode.Keypad4)) {
			return (KeyCode.Keypad4);
		}
		if (Input.GetKeyDown (KeyCode.Keypad5)) {
			return (KeyCode.Keypad5);
		}
		if (Input.GetKeyDown (KeyCode.Keypad6)) {
			return (KeyCode.Keypad6);
		}
		if (Input.GetKeyDown (KeyCode.Keypad7)) {
			return (KeyCode.Keypad7);
		}
		if (Input.GetKeyDown (KeyCode.Keypad8)) {
			return (KeyCode.Keypad8);
		}
		if (Input.GetKeyDown (KeyCode.Keypad9)) {
			return (KeyCode.Keypad9);
		}
		return KeyCode.None;
	}
	/// <summary>
	/// A null page skips the page swap but still runs func. While a shop item is selected the page
	/// is not swapped either, yet func still runs. Each swap builds a new menuElems list from the
	/// target page.
	/// </summary>
	void GotoPage(MenuPage page, string func = "", bool silent = false){
		if (page != null) {
						if (currentMenuElem == null || !currentMenuElem.isShopItem) {
								currentPage.gameObject.SetActive (false);
								page.gameObject.SetActive (true);
								currentPage = page;
								menuElems = new List<MenuElement> ();
								foreach (MenuElement me in currentPage.menuElements) {
										menuElems.Add (me);
								}
								if (!silent) {
										audio.PlayOneShot (clickEnter);
								}
						}
				}
		// func must match a functionOnClick string exactly; an empty or unknown string does
		// nothing.
		switch (func) {
		case "ApplyGraphics":
			ApplyGraphics ();
			break;
		case "ListenInput":
			ListenInput ();
			break;
		case "ResetKeyboard":
			ResetKeyboard ();
			break;
		case "ResetPad":
			ResetPad ();
			break;
		case "QuitGame":
			QuitGame ();
				break;
		case "Resume":
			Quit ();
			break;
		case "SetControl":
			SetControl ();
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
		case "upPad":
			// "upPad" refreshes the four pad labels from the first binding of each action.
			padElem[0].text.text = gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Fire.Bindings[0].Name;
			padElem[1].text.text = gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Melee.Bindings[0].Name;
			padElem[2].text.text = gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Roll.Bindings[0].Name;
			padElem[3].text.text = gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Bomb.Bindings[0].Name;
			break;
		default:
			break;
		}
	}
	
	void ResetPad () {
		// Deletes the saved binding string before PlayerControl resets the actions, then redraws
		// the labels in padElem order.
		PlayerPrefs.DeleteKey("Bindings");
		gameMgr.selfPlayer.GetComponent<PlayerControl>().ResetBindings();
		padElem[0].text.text = gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Fire.Bindings[0].Name;
		padElem[1].text.text = gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Melee.Bindings[0].Name;
		padElem[2].text.text = gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Roll.Bindings[0].Name;
		padElem[3].text.text = gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Bomb.Bindings[0].Name;
	}

	/// <summary>
	/// Sets inbinding, shows a prompt (in French when "lang" is "fr"), and starts InControl capture
	/// on Fire. OnBindingAdded belongs to the whole action set and is overwritten by each Bind
	/// method, so its handler targets the action being bound. When a binding arrives, the handler
	/// reads currentMenuElem at that moment, shows the first binding's name, clears inbinding,
	/// saves, and stops listening.
	/// </summary>
	void BindFire () {
		inbinding = true;
		currentMenuElem.text.text = "press button";
		if(PlayerPrefs.GetString("lang") == "fr"){
			currentMenuElem.text.text = "pressez le boutton";
		}
		
		gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Fire.ListenForBinding();
		gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.ListenOptions.OnBindingAdded = (action, binding) => {
			currentMenuElem.text.text = gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Fire.Bindings[0].Name;
			inbinding = false;
			gameMgr.selfPlayer.GetComponent<PlayerControl>().SaveBindings();
			action.StopListeningForBinding();
		};
	}

	
	/// <summary>
	/// Same flow as BindFire, applied to the Bomb action.
	/// </summary>
	void BindBomb () {
		inbinding = true;
		currentMenuElem.text.text = "press button";
		if(PlayerPrefs.GetString("lang") == "fr"){
			currentMenuElem.text.text = "pressez le boutton";
		}
		
		gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Bomb.ListenForBinding();
		gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.ListenOptions.OnBindingAdded = (action, binding) => {
			currentMenuElem.text.text = gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Bomb.Bindings[0].Name;
			inbinding = false;
			gameMgr.selfPlayer.GetComponent<PlayerControl>().SaveBindings();
			action.StopListeningForBinding();
		};
	}
	/// <summary>
	/// Same flow as BindFire, applied to the Roll action.
	/// </summary>
	void BindRoll () {
		inbinding = true;
		currentMenuElem.text.text = "press button";
		if(PlayerPrefs.GetString("lang") == "fr"){
			currentMenuElem.text.text = "pressez le boutton";
		}
		
		gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Roll.ListenForBinding();
		gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.ListenOptions.OnBindingAdded = (action, binding) => {
			currentMenuElem.text.text = gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Roll.Bindings[0].Name;
			inbinding = false;
			gameMgr.selfPlayer.GetComponent<PlayerControl>().SaveBindings();
			action.StopListeningForBinding();
		};
	}
	
	/// <summary>
	/// Same flow as BindFire, applied to the Melee action.
	/// </summary>
	void BindMelee () {
		inbinding = true;
		currentMenuElem.text.text = "press button";
		if(PlayerPrefs.GetString("lang") == "fr"){
			currentMenuElem.text.text = "pressez le boutton";
		}
		
		gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Melee.ListenForBinding();
		gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.ListenOptions.OnBindingAdded = (action, binding) => {
			currentMenuElem.text.text = gameMgr.selfPlayer.GetComponent<PlayerControl>().playerActions.Melee.Bindings[0].Name;
			inbinding = false;
			gameMgr.selfPlayer.GetComponent<PlayerControl>().SaveBindings();
			action.StopListeningForBinding();
		};
	}
	void SetControl () {
		gameMgr.selfPlayer.GetComponent<PlayerControl>().SetupPad();
	}
	
	void ResetKeyboard () {
		// Writes the default key indices, then has every entry on the current page redraw its
		// label.
		SetupDefaultControls ();
		foreach(MenuElement me in menuElems){
			me.setLabel(0);
		}
	}
	
	void SetupDefaultControls () {
		
		// A French system language gets Z/Q for up/left; other languages get W/A. All remaining
		// keys are the same in both branches. Values are validKeyCodes indices, so Awake must have
		// filled that array first.
		if (Application.systemLanguage.ToString () != "French") {
			PlayerPrefs.SetInt ("k_up", GetKeyCodeIndex (KeyCode.W));
			PlayerPrefs.SetInt ("k_down", GetKeyCodeIndex (KeyCode.S));
			PlayerPrefs.SetInt ("k_left", GetKeyCodeIndex (KeyCode.A));
			PlayerPrefs.SetInt ("k_right", GetKeyCodeIndex (KeyCode.D));
			PlayerPrefs.SetInt ("k_draw", GetKeyCodeIndex (KeyCode.E));
			PlayerPrefs.SetInt ("k_roll", GetKeyCodeIndex (KeyCode.Space));
			PlayerPrefs.SetInt ("k_w1", GetKeyCodeIndex (KeyCode.Alpha1));
			PlayerPrefs.SetInt ("k_w2", GetKeyCodeIndex (KeyCode.Alpha2));
			PlayerPrefs.SetInt ("k_w3", GetKeyCodeIndex (KeyCode.Alpha3));
			PlayerPrefs.SetInt ("k_potion1", GetKeyCodeIndex (KeyCode.F));
			PlayerPrefs.SetInt ("k_reload", GetKeyCodeIndex (KeyCode.R));
			PlayerPrefs.SetInt ("k_shoot", GetKeyCodeIndex (KeyCode.Mouse0));
			PlayerPrefs.SetInt ("k_melee", GetKeyCodeIndex (KeyCode.Mouse1));
			PlayerPrefs.SetInt ("k_mirroraim", GetKeyCodeIndex (KeyCode.LeftShift));
		} else {
			PlayerPrefs.SetInt ("k_up", GetKeyCodeIndex (KeyCode.Z));
			PlayerPrefs.SetInt ("k_down", GetKeyCodeIndex (KeyCode.S));
			PlayerPrefs.SetInt ("k_left", GetKeyCodeIndex (KeyCode.Q));
			PlayerPrefs.SetInt ("k_right", GetKeyCodeIndex (KeyCode.D));
			PlayerPrefs.SetInt ("k_draw", GetKeyCodeIndex (KeyCode.E));
			PlayerPrefs.SetInt ("k_roll", GetKeyCodeIndex (KeyCode.Space));
			PlayerPrefs.SetInt ("k_w1", GetKeyCodeIndex (KeyCode.Alpha1));
			PlayerPrefs.SetInt ("k_w2", GetKeyCodeIndex (KeyCode.Alpha2));
			PlayerPrefs.SetInt ("k_w3", GetKeyCodeIndex (KeyCode.Alpha3));
			PlayerPrefs.SetInt ("k_potion1", GetKeyCodeIndex (KeyCode.F));
			PlayerPrefs.SetInt ("k_reload", GetKeyCodeIndex (KeyCode.R));
			PlayerPrefs.SetInt ("k_shoot", GetKeyCodeIndex (KeyCode.Mouse0));
			PlayerPrefs.SetInt ("k_melee", GetKeyCodeIndex (KeyCode.Mouse1));
			PlayerPrefs.SetInt ("k_mirroraim", GetKeyCodeIndex (KeyCode.LeftShift));
		}
	}
	
	void ApplyGraphics () {
		// Commits the pending choices. For example, currentHIndex 2 applies resolutions[2], with x
		// and y cast to int, in the fullS mode.
		Screen.SetResolution((int)resMenuElement.resolutions[resMenuElement.currentHIndex].x, (int)resMenuElement.resolutions[resMenuElement.currentHIndex].y, fullS);
		PlayerPrefs.SetInt("ResIndex", resMenuElement.currentHIndex);
		// "windowed" is stored inverted: fullscreen saves 0 and windowed saves 1.
		if (fullS) {
			PlayerPrefs.SetInt ("windowed", 0);
		}else {
			PlayerPrefs.SetInt ("windowed", 1);
		}
		PlayerPrefs.SetInt("QualityIndex", qIndex);
		// The quality level is only changed when it differs from the stored index, and SetQuality
		// then applies the matching effects.
		if(QualitySettings.GetQualityLevel() != PlayerPrefs.GetInt( "QualityIndex" )){		
			QualitySettings.SetQualityLevel( PlayerPrefs.GetInt( "QualityIndex" ) );
		
		}
		SetQuality ();
	}
	void SetQuality (){
		// Level 2 is the only level with antialiasing on.
		if ( PlayerPrefs.GetInt( "QualityIndex" ) == 2 ){
			aa.enabled = true;
		}else{
			aa.enabled = false;
		}
		
		// Level 0 turns off SSAO, fog, bloom and clouds and uses forward rendering; every other
		// level turns them on with deferred lighting.
		if ( PlayerPrefs.GetInt( "QualityIndex" ) == 0 ){
			Camera.main.GetComponent<SSAOEffect>().enabled = false;
			Camera.main.GetComponent<GlobalFog>().enabled = false;
			Camera.main.GetComponent<Bloom>().enabled = false;
			Camera.main.renderingPath = RenderingPath.Forward;		
			GameObject.Find( "Directional light" ).GetComponent<DirectionalLightMap>().DisableCloud();
		}else{
			Camera.main.GetComponent<GlobalFog>().enabled = true;
			Camera.main.GetComponent<SSAOEffect>().enabled = true;
			Camera.main.GetComponent<Bloom>().enabled = true;
			Camera.main.renderingPath = RenderingPath.DeferredLighting;
			GameObject.Find( "Directional light" ).GetComponent<DirectionalLightMap>().EnableCloud();
		}
		// The vsync value saved by SetVsync takes effect here.
		QualitySettings.vSyncCount = PlayerPrefs.GetInt("vsync");
	}
	void SetQualityA (int n){
		qIndex = n;
	}
	/// <summary>
	/// 0 means windowed and 1 means fullscreen; any other index leaves the flag unchanged.
	/// </summary>
	void SetFullScreen (int n){
		if (n == 0) {
			fullS = false;
		}
		if (n == 1) {
			fullS = true;
		}
	}
	
	void Quit () {
		// Reapplies the pad setup before closing; both Escape or Menu and the "Resume" action end
		// here.
		SetControl ();
		gameMgr.uimgr.CloseEscapeMenu ();
	}

	/// <summary>
	/// Stops the player's look sync, disconnects from the network, destroys the "GameParams" object
	/// and loads the "menew" scene.
	/// </summary>
	void QuitGame () {
		gameMgr.selfPlayer.GetComponent<PlayerControl> ().sendLookBool = false;
		Network.Disconnect ();
		Destroy (GameObject.Find ("GameParams"));
		Application.LoadLevel ("menew");
	}

	bool HasEnoughMoney (int price){
		// A price equal to cash passes; a failed check plays errorSFX.
		if (price <= cash) {
			return true;
		} else {
			audio.PlayOneShot(errorSFX);
			return false;
		}
	}
	
	#region DisplayKeyswitcher
	
	/// <summary>
	/// While true, Update sends input to WaitForNewKeyInput instead of navigation.
	/// </summary>
	bool listenInput;
	
	
	KeyCode[] validKeyCodes;

	#endregion
	
	public void ListenInput () {	
		listenInput = true;
		// The placeholder label stays until WaitForNewKeyInput saves a key or cancels.
		currentMenuElem.text.text = ".?.";
	}
	
	/// <summary>
	/// index is the entry's horizontal index after the arrow step; unknown names do nothing.
	/// </summary>
	public void ArrowFunction(string func, int index){
		switch (func) {
		
		case "SetVsync":
			SetVsync (index);
			break;
		case "SetFullScreen":
			SetFullScreen (index);
			break;
		case "SetVolume":
			SetVolume (index);
			break;
		case "SetMusic":
			SetMusic (index);
			break;
		case "SetQualityA":
			SetQualityA (index);
			break;
		case "SetPadSensitivy":
			SetPadSensitivy(index);
			break;
		default:
			break;
		}
	}

	void SetVolume (int n) {
		// The index maps to tenths; for example, 7 gives a volume of 0.7.
		PlayerPrefs.SetFloat ("sfxvolume", (float) n/10f);
		AudioListener.volume = (float)n/10f;
	}

	void SetMusic (int n) {
		PlayerPrefs.SetFloat ("musicvolume", (float) n/10f);
		gameMgr.currentMusic.volume = (float)n/10f;
	}
	void SetPadSensitivy (int n) {
		// The index is stored one-based, so index 0 saves sensitivity 1.
		PlayerPrefs.SetInt ("padSensitivity", n+1);
		gameMgr.selfPlayer.GetComponent<PlayerControl> ().padSensitivity = (n+1);
	}
	void SetVsync (int n) {
		
		// Only saves the value; QualitySettings.vSyncCount changes when ApplyGraphics runs
		// SetQuality.
		PlayerPrefs.SetInt ("vsync", n);
			
		
		
		
	}
	
	/// <summary>
	/// Linear search by position in validKeyCodes; a key that is not found returns 0, the same as
	/// the first enum value.
	/// </summary>
	int GetKeyCodeIndex(KeyCode k){
		for (int i=0; i<validKeyCodes.Length; i++) {
			if (validKeyCodes [i] == k) {
				return i;
			}
		}
		return 0;
	}
}
