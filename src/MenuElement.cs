/*
 * Drives one Unity menu entry: hover highlighting, stepping through left/right options, showing a
 * bound key, and building shop price text. Awake sets currentHIndex from PlayerPrefs or the Screen
 * state, then calls setLabel. setLabel shows the option's text, toggles the arrows and places
 * them. GoLeft, GoRight and Reset change the index and call setLabel again. validKeyCodes is
 * filled only when isKey is set, and the key label and key lookups depend on it.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;

public class MenuElement : MonoBehaviour {
	/// <summary>
	/// The quad's original material colour, read in Awake. Over shows it at full alpha and Out puts
	/// it back.
	/// </summary>
	Color c;
	public GameObject quad;
	public TextMesh text;
	/// <summary>
	/// Vector3.zero means the scale is not yet captured. Awake, Over and Out each copy the text's
	/// localScale here the first time they need it.
	/// </summary>
	Vector3 initScale=Vector3.zero;
	public MenuPage pageOnClick;

	public string functionOnClick=string.Empty;
	public string functionOnArrow=string.Empty;

	//options scrolling via left/right arrows
	public string[] hOptions;
	public string[] hOptionsFR;
	/// <summary>
	/// Starting index, used unless a check flag in Awake overrides it. Reset also returns to it.
	/// </summary>
	public int defautHoptions;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public int currentHIndex;
	public bool checkChapterAvailability;
	public bool checkHardAvailability;
	public bool checkRes;
	public bool checkQuality;
	public bool checkVsync;
	public bool checkFS;
	public bool checkVolume;
	public bool checkMusic;
	public bool checkPadSensitivity;
	public bool checkLang;
	public List<Vector2> resolutions;

	//keybinding selection
	public bool isKey;
	public string prefString;

	//for the shop
	public float shopValue;
	public string shopUnit;
	public bool isShopItem;
	public string shopDescription;
	public TextMesh shopItemProgress;
	public int nBoughtItems=0;
	public int nMaxItems=10;
	public int[] price;
	public AudioClip[] optionSelectSounds;
	public bool largeArrow=false; //because some values can only be like 0@30,30@60,60@120 and the arrows are too small
	/// <summary>
	/// Every KeyCode value in enum order. Saved key prefs hold an index into this array, not the
	/// enum value itself.
	/// </summary>
	KeyCode[] validKeyCodes;
	void Awake(){
		if(quad){
			c = quad.renderer.materials[0].GetColor("_Color");
		}

		if(isKey){
			validKeyCodes = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));
		}
		if(initScale==Vector3.zero){
			initScale = text.transform.localScale;
		}
		currentHIndex = defautHoptions;
		// Only modes at least 1024 wide are kept. resI counts the kept modes, so a match sets
		// currentHIndex to the last kept entry. With modes 800x600, 1024x768 and 1280x720 and a
		// 1280x720 screen, resI is 2 at the match, giving index 1.
		if(checkRes){
			resolutions=new List<Vector2>();
			int resI =0;
			for (int i=0;i<Screen.resolutions.Length;i++){
				if(Screen.resolutions[i].width>=1024){
					resolutions.Add(new Vector2(Screen.resolutions[i].width,Screen.resolutions[i].height));
					resI++;
				}
				if(Screen.resolutions[i].width==Screen.width && Screen.resolutions[i].height==Screen.height){
					currentHIndex=resI-1;
					if(currentHIndex<0){
						currentHIndex=0;
					}
				}

			}
			// If no mode is at least 1024 wide, the current screen size becomes the only option.
			if(resolutions.Count==0){
				resolutions.Add(new Vector2(Screen.width,Screen.height));
				currentHIndex=0;
			}
			hOptions=new string[resolutions.Count];
			for(int i=0;i<resolutions.Count;i++){
				hOptions[i]=resolutions[i].x+"x"+resolutions[i].y;
			}
		}
		if(checkQuality){
			currentHIndex=PlayerPrefs.GetInt("QualityIndex");
		}
		if(checkFS){
			if(Screen.fullScreen){
				currentHIndex=1;
			}else{
				currentHIndex=0;
			}
		}
		if(checkVolume){
			// Volume is stored as a 0 to 1 float and the option index is tenths, truncated rather
			// than rounded. A stored 0.5 gives index 5.
			currentHIndex=(int)(10*PlayerPrefs.GetFloat("sfxvolume"));
		}
		if(checkMusic){
			currentHIndex=(int)(10*PlayerPrefs.GetFloat("musicvolume"));
		}
		if(checkVsync){
			currentHIndex=PlayerPrefs.GetInt("vsync");
		}
		if(checkPadSensitivity){
			// The stored sensitivity starts at 1 but option indices start at 0, so a stored 3
			// selects option 2.
			currentHIndex=PlayerPrefs.GetInt("padSensitivity")-1;
		}

		// Only French moves the index, to 1, and sets wantedlang. Any other language keeps the
		// earlier index.
		if(checkLang){
			if(PlayerPrefs.GetString("lang") == "fr"){
				currentHIndex=1;
				PlayerPrefs.SetInt("wantedlang",1);
			}
		}
		// This call comes after all the overrides so the label and arrows match the final index.
		setLabel(currentHIndex);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Over(){
		if(initScale==Vector3.zero){
			initScale = text.transform.localScale;
		}
		iTween.Stop(text.gameObject);

		// A local copy, so forcing alpha to 1 does not change the stored colour that Out restores.
		Color c=this.c;
		c.a=1;
		if(quad){
			quad.renderer.materials[0].color=c;
		}
		// Fixed opaque red used for hovered text.
		Color cRed;
		cRed.r=0.9254902f;
		cRed.g=0.44313726f;
		cRed.b=0.44313726f;
		cRed.a=1;
		text.renderer.materials[0].color=cRed;
	}
	public void Out(){
		if(initScale==Vector3.zero){
			initScale = text.transform.localScale;
		}
		text.transform.localScale=initScale;
		if(quad){
			quad.renderer.materials[0].color=c;
		}
		text.renderer.materials[0].color=Color.white;
	}


	/// <summary>
	/// Text comes from hOptionsFR when the language is fr and that array is not empty, so it needs
	/// at least as many entries as hOptions. The arrows use currentHIndex, not n. rightLimit
	/// defaults to the last option, is capped at chapterUnlock minus 1 for chapters, and is 2 or 1
	/// for the hard setting.
	/// </summary>
	public void setLabel(int n){
		if(hOptions.Length>0){

		if(PlayerPrefs.GetString("lang")=="fr" && hOptionsFR.Length>0){
			text.text = hOptionsFR[n];
		}else{
			text.text = hOptions[n];
		}

		int rightLimit = hOptions.Length-1;

		//chapter stuff
		if(checkChapterAvailability){
			rightLimit = PlayerPrefs.GetInt("chapterUnlock")-1;
		}

		if(checkHardAvailability){
			if(PlayerPrefs.GetInt("hardUnlock")==1){
				rightLimit = 2;
			}else{
				rightLimit = 1;
			}
		}

		if(currentHIndex<rightLimit){
			rightArrow.SetActive(true);
		}else{
			rightArrow.SetActive(false);
		}
		if(currentHIndex>0){
			leftArrow.SetActive(true);
		}else{
			leftArrow.SetActive(false);
		}
		}

		// Each arrow sits at collider half-width times multiplier from the element's centre. An
		// extent of 1.5 with multiplier 2 puts the arrows 3 units left and right. This runs even
		// when hOptions is empty.
		float multiplier=2;
		if(largeArrow) multiplier=2.5f;

		Vector3 pos = leftArrow.transform.position;
		pos.x=this.transform.position.x-collider.bounds.extents.x*multiplier;
		leftArrow.transform.position=pos;
		
		pos = rightArrow.transform.position;
		pos.x=this.transform.position.x+collider.bounds.extents.x*multiplier;
		rightArrow.transform.position=pos;

		// For key entries, the label is replaced by the name of the key whose index is saved under
		// prefString.
		if(isKey){
			text.text = validKeyCodes[PlayerPrefs.GetInt(prefString)].ToString();
		}

	}
	/// <summary>
	/// No range check here; the limits exist only through setLabel hiding an arrow at the edge.
	/// </summary>
	public void GoLeft(){
		currentHIndex--;
		setLabel(currentHIndex);

		// The sound array may be shorter than the options, and null slots play nothing.
		if(currentHIndex<optionSelectSounds.Length && optionSelectSounds[currentHIndex]!=null){
			audio.PlayOneShot(optionSelectSounds[currentHIndex]);
		}
	}
	public void GoRight(){
		currentHIndex++;
		setLabel(currentHIndex);
		if(currentHIndex<optionSelectSounds.Length && optionSelectSounds[currentHIndex]!=null){
			audio.PlayOneShot(optionSelectSounds[currentHIndex]);
		}
	}



	/// <summary>
	/// Returns the first held key in enum order, then checks mouse buttons and listed keys. Returns
	/// KeyCode.None when nothing matches.
	/// </summary>
	KeyCode FetchKey(){
		for(int i=0;i<validKeyCodes.Length;i++){
			if(Input.GetKey(validKeyCodes[i])){
				return validKeyCodes[i];
			}
		}
		if(Input.GetMouseButton(0)){
			return KeyCode.Mouse0;
		}
		if(Input.GetMouseButton(1)){
			return KeyCode.Mouse1;
		}
		if(Input.GetMouseButton(2)){
			return KeyCode.Mouse2;
		}
		if(Input.GetMouseButton(3)){
			return KeyCode.Mouse3;
		}
		if(Input.GetMouseButton(4)){
			return KeyCode.Mouse4;
		}
		if(Input.GetMouseButton(5)){
			return KeyCode.Mouse5;
		}

		if(Input.GetKeyDown(KeyCode.LeftShift)){
			return KeyCode.LeftShift;
		}
		if(Input.GetKeyDown(KeyCode.RightShift)){
			return KeyCode.RightShift;
		}
		if(Input.GetKeyDown(KeyCode.LeftAlt)){
			return KeyCode.LeftAlt;
		}
		if(Input.GetKeyDown(KeyCode.RightAlt)){
			return KeyCode.RightAlt;
		}
		if(Input.GetKeyDown(KeyCode.DownArrow)){
			return KeyCode.DownArrow;
		}
		if(Input.GetKeyDown(KeyCode.UpArrow)){
			return KeyCode.UpArrow;
		}
		if(Input.GetKeyDown(KeyCode.LeftArrow)){
			return KeyCode.LeftArrow;
		}
		if(Input.GetKeyDown(KeyCode.RightArrow)){
			return KeyCode.RightArrow;
		}
		if(Input.GetKeyDown(KeyCode.RightControl)){
			return KeyCode.RightControl;
		}
		if(Input.GetKeyDown(KeyCode.LeftControl)){
			return KeyCode.LeftControl;
		}
		if(Input.GetKeyDown(KeyCode.PageDown)){
			return KeyCode.PageDown;
		}
		if(Input.GetKeyDown(KeyCode.PageUp)){
			return KeyCode.PageUp;
		}
		if(Input.GetKeyDown(KeyCode.KeypadPlus)){
			return KeyCode.KeypadPlus;
		}
		if(Input.GetKeyDown(KeyCode.KeypadMinus)){
			return KeyCode.KeypadMinus;
		}
		if(Input.GetKeyDown(KeyCode.End)){
			return KeyCode.End;
		}
		if(Input.GetKeyDown(KeyCode.KeypadEnter)){
			return KeyCode.KeypadEnter;
		}
		if(Input.GetKeyDown(KeyCode.KeypadPeriod)){
			return KeyCode.KeypadPeriod;
		}
		if(Input.GetKeyDown(KeyCode.Tab)){
			return KeyCode.Tab;
		}
		if(Input.GetKeyDown(KeyCode.Keypad0)){
			return KeyCode.Keypad0;
		}
		if(Input.GetKeyDown(KeyCode.Keypad1)){
			return KeyCode.Keypad1;
		}
		if(Input.GetKeyDown(KeyCode.Keypad2)){
			return KeyCode.Keypad2;
		}
		if(Input.GetKeyDown(KeyCode.Keypad3)){
			return KeyCode.Keypad3;
		}
		if(Input.GetKeyDown(KeyCode.Keypad4)){
			return KeyCode.Keypad4;
		}
		if(Input.GetKeyDown(KeyCode.Keypad5)){
			return KeyCode.Keypad5;
		}
		if(Input.GetKeyDown(KeyCode.Keypad6)){
			return KeyCode.Keypad6;
		}
		if(Input.GetKeyDown(KeyCode.Keypad7)){
			return KeyCode.Keypad7;
		}
		if(Input.GetKeyDown(KeyCode.Keypad8)){
			return KeyCode.Keypad8;
		}
		if(Input.GetKeyDown(KeyCode.Keypad9)){
			return KeyCode.Keypad9;
		}

		return KeyCode.None;
	}
	/// <summary>
	/// Linear search that returns 0 when the key is absent, the same result as the first enum
	/// value.
	/// </summary>
	int GetKeyCodeIndex(KeyCode k){
		for(int i=0;i<validKeyCodes.Length;i++){
			if(validKeyCodes[i]==k){
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// With shopValue 0, shows the description and the next price, or the last price once maxed.
	/// Otherwise it shows the total after the next purchase: shopValue 5 with 2 bought gives "desc
	/// 15 unit" and price[2]. price needs at least nMaxItems entries.
	/// </summary>
	public string GetShopInfo(){
		if(shopValue==0){
			if(nBoughtItems<nMaxItems){
				return shopDescription + "\n" + price[nBoughtItems] + "$";
			}else{
				return shopDescription + "\n" + price[nBoughtItems-1] + "$";
			}
		}else{
			if(nBoughtItems<nMaxItems){
				return shopDescription + " " + shopValue*(nBoughtItems+1)+" "+shopUnit + "\n" + price[nBoughtItems] + "$";
			}else{
				return shopDescription + " " + shopValue*nMaxItems+" "+shopUnit + "\n" + price[nMaxItems-1] + "$";
			}
		}
	}

	/// <summary>
	/// Restores the default option and redraws the label and arrows.
	/// </summary>
	public void Reset(){
		currentHIndex=defautHoptions;
		setLabel(currentHIndex);
	}
}
