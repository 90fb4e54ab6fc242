using System.Collections.Generic;
using UnityEngine;
using InControl;

/// <summary>
/// Shop menu driven by either mouse raycasts or pad/keyboard, switching per frame. It handles
/// purchases, persisted stats and Steam achievements.
/// </summary>
public class ShopNavigation : MonoBehaviour
{
	public AudioClip buySFX;
	public AudioClip errorSFX;
	public int cash;//starting cash
	public int cashBackup;//stored cash if cancel
	public TextMesh cashText;
	
	public MenuPage[] menuPages;//list of all menu pages
	MenuPage currentPage;//current page display
	MenuElement currentMenuElem;//current menu elem identified by mouse or sticks (left or up)

	public GameObject infoZone;//info shop
	public TextMesh infoZoneText;//texte a changer selon elem selectionner
	
	public AudioClip click;//when changing menuElem
	public AudioClip clickEnter;//when going forward in menu
	public AudioClip clickSide;//when changing option in element (left right)
	
	public Camera UICAM;//Need Ref to UICamera to ray
	bool waitForClickRelease;
	
	public GameManager gameMgr;//MyselfPlayer's GameMgr
	
	MenuElement lastMenuElement;//last menu elem seen (in case you use mouse to go back). 

	bool waitforPadRelease;//wait pad relase
	bool usingPad;//boolean pad is activated (find mouse position=or not)
	
	Vector2 mousePos;//last mouse position
	Vector2 clickMousePos;//mouse position when click last (to avoid over with clicking)
	
	List<MenuElement> menuElems;//list of menu on one page

	public GameObject[] charplanes;//ref char plane characteristic to set texture 	
	////////////////////////////////////////////////////
//	CHEATCODE
	bool listenInput;//now listening keyboard to select cheatcode
	
	//////////////////////////////////////////////////
	
	void Awake(){
		mousePos = gameMgr.selfPlayer.GetComponent<PlayerControl>().mousePosition;

		currentPage = menuPages[0];
		// currentPage is both the old and the new page here. This fills menuElems before any
		// navigation uses it, silently.
		GotoPage(currentPage,"",true);
		cashText.text = cash.ToString();
	}
	void OnEnable(){
		cashText.text = cash.ToString();
	}
	void MouseNavigation(){
		Vector2 mouse_pos = gameMgr.selfPlayer.GetComponent<PlayerControl>().mousePosition;
		
		Ray ray = UICAM.ScreenPointToRay(mouse_pos);
		RaycastHit hit;
		LayerMask mask = 8192; //shopUI mask
		
		Transform arrowCollision = null; 
		
		if (Physics.Raycast (ray,out hit)) {		
			// Hover is ignored while the cursor stays where the last click happened, so the
			// element under a still cursor on a new page is not selected at once.
			if(hit.transform.GetComponent<MenuElement>() && mouse_pos!= clickMousePos)SelectMenuElem(hit.transform.GetComponent<MenuElement>());
			else if(hit.transform.name == "<")arrowCollision = hit.transform;
			else if(hit.transform.name == ">")arrowCollision = hit.transform;
			
			if(Input.GetMouseButtonDown(0) && !waitForClickRelease){//if not currently waiting for mouse button relase to all func below
				clickMousePos = gameMgr.selfPlayer.GetComponent<PlayerControl>().mousePosition;
				waitForClickRelease = true;//do not accept to quickly click on elements switching menu context

				if(currentMenuElem && !arrowCollision){//if current elem raycasted
					GotoPage(currentMenuElem.pageOnClick,currentMenuElem.functionOnClick);//goto linked page and make linked func
				}else if(arrowCollision){//else if right or left arrow pointed
					GetComponent<AudioSource>().PlayOneShot(clickSide);
					if(arrowCollision.transform.name == "<")arrowCollision.parent.GetComponent<MenuElement>().GoLeft();//change texture with left texture
					else arrowCollision.parent.GetComponent<MenuElement>().GoRight();//change texture with right texture
					ArrowFunction(arrowCollision.parent.GetComponent<MenuElement>().functionOnArrow,arrowCollision.parent.GetComponent<MenuElement>().currentHIndex);//change right and left arrow function, depending on nb and level of item
				}
			}
			if(waitForClickRelease && Input.GetMouseButtonUp(0)){
				waitForClickRelease = false;//then reset mouse button press status
			}
			
		}else{
			// A miss on every collider clears both the click wait and the selection.
			waitForClickRelease = false;
			SelectMenuElem(null);
		}
	}
	//quand qq met le cur sur un truc
	void SelectMenuElem(MenuElement m,bool silent = false){
		// Hovering the same element every frame returns here, so Out/Over and the click sound are
		// not replayed.
		if(m == currentMenuElem)return;
		
		foreach (MenuElement i in menuElems) {//reset all menu elems selections
			infoZone.SetActive(false);
			i.Out();//play out func (texture/mesh change)
		}
		
		if(m){//if one is find
			currentMenuElem = m;//set current menu elem to this raycasted one
			lastMenuElement = m;//save last selected
			currentMenuElem.Over();//play Over func (texture/mesh change)
			if(!silent)GetComponent<AudioSource>().PlayOneShot(click);
			
			if(currentMenuElem.isShopItem){//change shop item info (texte) or any info in infozone if one is set
				infoZone.SetActive(true);
				infoZoneText.text = currentMenuElem.GetShopInfo();	
			}
			
		}else{//no elem raycasted
			infoZone.SetActive(false);
			currentMenuElem = null;
		}
	}
	//if controller
	void PadNavigation(){
		if(waitforPadRelease){//wait for releasing sticks to do a new action
			if(InputManager.ActiveDevice.LeftStickX.Value + InputManager.ActiveDevice.LeftStickY.Value == 0){
				// The return also applies on the frame of release, so the next action waits one
				// more frame.
				waitforPadRelease = false;
			}return;
		}

		if(Input.GetKeyDown(KeyCode.DownArrow) || InputManager.ActiveDevice.DPadDown.WasPressed){//find next down
			waitforPadRelease = true;
			for (int i = 0; i < menuElems.Count; i++) {
				// If nothing was ever selected, GetLastElem selects the first element and returns
				// null, so this first press only selects and does not move. The bound stops at the
				// last element without wrapping.
				if(menuElems[i] == GetLastElem() && i<menuElems.Count-1){
					SelectMenuElem(menuElems[i+1]);
					break;
				}
			}
		}else if(Input.GetKeyDown(KeyCode.UpArrow) || InputManager.ActiveDevice.DPadUp.WasPressed){//find next up
			waitforPadRelease = true;
			for (int i = 0; i < menuElems.Count; i++) {
				// The i>0 test stops at the first element without wrapping.
				if(menuElems[i] == GetLastElem() && i>0){
					SelectMenuElem(menuElems[i-1]);
					break;
				}
			}
		}else if(currentMenuElem && currentMenuElem.leftArrow.activeSelf && (Input.GetKeyDown(KeyCode.LeftArrow) || InputManager.ActiveDevice.DPadLeft.WasPressed)){//if current elem selected and can go left and pressed
			GetComponent<AudioSource>().PlayOneShot(clickSide);
			waitforPadRelease = true;
			currentMenuElem.GoLeft();//change texture with left texture

			ArrowFunction(currentMenuElem.functionOnArrow,currentMenuElem.currentHIndex);//change right and left arrow function, depending on nb and level of item
		}else if(currentMenuElem && currentMenuElem.rightArrow.activeSelf && (Input.GetKeyDown(KeyCode.RightArrow)|| InputManager.ActiveDevice.DPadRight.WasPressed)){//if current elem selected and can go right and pressed
			GetComponent<AudioSource>().PlayOneShot(clickSide);
			waitforPadRelease = true;
			currentMenuElem.GoRight();//change texture with right texture

			ArrowFunction(currentMenuElem.functionOnArrow,currentMenuElem.currentHIndex);//change right and left arrow function, depending on nb and level of item
		}else if(Input.GetKeyDown(KeyCode.Return) || InputManager.ActiveDevice.Action1.WasPressed){
			if(currentMenuElem){
				GotoPage(currentMenuElem.pageOnClick,currentMenuElem.functionOnClick);//goto linked page and make linked func
				// After entering a non-shop page, the first element is selected without sound so
				// pad navigation has a starting point.
				if(currentMenuElem.pageOnClick && !currentMenuElem.isShopItem){
					SelectMenuElem(menuElems[0],true);
				}
			}
		}
	}
	
	/// <summary>
	/// Precedence is the current element, then the last one seen, else select the first element and
	/// return null.
	/// </summary>
	MenuElement GetLastElem(){
		MenuElement m;
		if(currentMenuElem)m = currentMenuElem;
		else if(lastMenuElement)m = lastMenuElement;
		else {
			m = null;
			SelectMenuElem(menuElems[0]);
		}
		return m;
	}
	
	void Update(){
		// The system cursor stays hidden every frame. Position comes from
		// PlayerControl.mousePosition.
		Screen.showCursor = false;
		
		if(!usingPad){//if we're not using pad
			// Any stick, D-pad or up/down key switches to pad mode. Left, right and Return do not.
			if(InputManager.ActiveDevice.LeftStickX.Value + InputManager.ActiveDevice.LeftStickY.Value != 0 || InputManager.ActiveDevice.DPad.HasChanged || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.UpArrow)){//and pad sticks changed or someone press a move
				usingPad = true;
				waitForClickRelease = false;//reset in case of mouse down in the mouse navigation
				// The cursor is snapshotted here, so any later cursor move switches back to mouse.
				mousePos = gameMgr.selfPlayer.GetComponent<PlayerControl>().mousePosition;
			}
		}
		if(usingPad && gameMgr.selfPlayer.GetComponent<PlayerControl>().mousePosition != mousePos){//if one moves cursor
			waitforPadRelease = false;//then recheck if pad pressed or not and do action
			usingPad = false;
		}	
			
		if(!usingPad)MouseNavigation();//not use pad
		else PadNavigation();//use pad
	}
	//change page to another, then run the linked function
	void GotoPage(MenuPage page,string func = "",bool silent = false){
		if(page){//if page exists
			// While a shop item is selected the page does not change, so clicking it only runs
			// func below, which buys in place.
			if(currentMenuElem == null || !currentMenuElem.isShopItem){//if item is not shopIteme
				infoZone.SetActive(false);//no infozone
				currentPage.gameObject.SetActive(false);//hide current page
				page.gameObject.SetActive(true);//show new one
				currentPage = page;//current page
	
				// menuElems is rebuilt for each page and is the order used by up/down navigation.
				menuElems = new List<MenuElement>();//reset current list of elem to iterations procedures
				foreach (MenuElement m in currentPage.menuElements) {//for all MenuElemnts in new current page, add them to a List of Menu Element for Navigation with a list
					menuElems.Add(m);
				}	
	
				if(!silent)GetComponent<AudioSource>().PlayOneShot(clickEnter);
			}
		}
		
		//if a function should occur
		switch(func){
		case "QuitShop":QuitShop();break;
		// playerID starts at 1, so player 1 uses charplanes[0].
		case "SetCharTexture":charplanes[gameMgr.selfPlayer.GetComponent<PlayerControl>().playerID-1].SetActive(true);break;
		// A non-empty func is treated as a purchase only for shop items. currentMenuElem must be
		// set whenever func is non-empty here.
		default:if(func != string.Empty && currentMenuElem.isShopItem)Buy(func);break;//try to buy
		}
		
	}
	void QuitShop(){//reset almost everything about player when exiting shop without make a sync for now...
		gameMgr.selfPlayer.GetComponent<CharController>().SetSkillsWhenExitShop();
		gameMgr.uimgr.HideShop();
	}
	/// <summary>
	/// n matches the stat_n keys used in Buy and must be 1 to 17. It applies val tiers at once with
	/// the same per-tier deltas as Buy. For example, n=4 with val=3 adds 0.75 to revolverSpeed.
	/// Values are added, so repeating a call stacks the bonus.
	/// </summary>
	public void ForceSetStat(int n,int val){
		MenuElement m = null;
		if(n == 1){
			m = menuPages[1].menuElements[0];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<PlayerSkills>().playerMoveSpeed += 0.1f*val;
			gameMgr.selfPlayer.GetComponent<CharacterMotorC>().movement.maxForwardSpeed += 0.1f*val;
		}else if(n == 2){
			m = menuPages[1].menuElements[1];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<PlayerSkills>().playerRollSpeed -= 0.1f*val;
		}else if(n == 3){
			m = menuPages[1].menuElements[2];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<PlayerSkills>().playerRezSpeed -= 0.1f*val;
		}else if(n == 4){
			m = menuPages[2].menuElements[0];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<PlayerSkills>().revolverSpeed += 0.25f*val;
		}else if(n == 5){
			m = menuPages[2].menuElements[1];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<PlayerSkills>().revolverReload -= 0.05f*val;
		}else if(n == 6){
			m = menuPages[2].menuElements[2];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<PlayerSkills>().revolverDistance += 0.5f*val;
		}else if(n == 7){
			m = menuPages[2].menuElements[3];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<CharController>().SetDualPistol();
		}else if(n == 8){
			// Weapon unlocks ignore val and only mark the weapon as owned.
			m = menuPages[0].menuElements[2];
			m.isShopItem = false;
			gameMgr.selfPlayer.GetComponent<CharController>().boughtWeapon.Add(2);
		}else if(n == 9){
			m = menuPages[3].menuElements[0];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<PlayerSkills>().rifleDamage += 1*val;
		}else if(n == 10){
			m = menuPages[3].menuElements[1];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<PlayerSkills>().rifleReload -= 0.05f*val;	
		}else if(n == 11){
			m = menuPages[3].menuElements[2];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<PlayerSkills>().rifleDistance += 0.25f*val;	
		}else if(n == 12){
			m = menuPages[3].menuElements[3];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<PlayerSkills>().riflePierce = true;	
		}else if(n == 13){
			m = menuPages[0].menuElements[3];
			m.isShopItem = false;
			gameMgr.selfPlayer.GetComponent<CharController>().boughtWeapon.Add(3);
		}else if(n == 14){
			m = menuPages[4].menuElements[0];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<PlayerSkills>().shotgunCapacity += val;	
			// The skill value is truncated to int for both the weapon capacity and the current
			// capacity.
			gameMgr.selfPlayer.GetComponent<CharController>().weaponList[2].capacity = (int)gameMgr.selfPlayer.GetComponent<PlayerSkills>().shotgunCapacity;
			gameMgr.selfPlayer.GetComponent<CharController>().currentWeaponCapacity = (int)gameMgr.selfPlayer.GetComponent<PlayerSkills>().shotgunCapacity;
		}else if(n == 15){
			m = menuPages[4].menuElements[1];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<PlayerSkills>().shotgunSpread += val;		
		}else if(n == 16){
			m = menuPages[4].menuElements[2];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<PlayerSkills>().shotgunDistance += 0.5f*val;	
		}else if(n == 17){
			m = menuPages[4].menuElements[3];
			m.nBoughtItems = val;
			gameMgr.selfPlayer.GetComponent<PlayerSkills>().shotgunSlug = true;	
		}
		// The label shows bought over max, for example "3/10".
		if(m.shopItemProgress) m.shopItemProgress.text = m.nBoughtItems+"/"+m.nMaxItems;
	}
	//buy item and apply bonus IF enough money. Depending on current elem.
	void Buy(string func){//can be replace by every specific shop function to really fit shop mecanism and conditions
		// The count check runs first so price is never indexed at nMaxItems. A maxed item skips
		// HasEnoughMoney and its error sound. price needs at least nMaxItems entries.
		if(currentMenuElem.nBoughtItems < currentMenuElem.nMaxItems && HasEnoughMoney(currentMenuElem.price[currentMenuElem.nBoughtItems])){
			GetComponent<AudioSource>().PlayOneShot(buySFX);
			
			if(func == "rifle"){
				// isShopItem is cleared before the GotoPage at the end of Buy, so that page change
				// is not blocked by GotoPage's shop-item check. The element also stops being
				// buyable.
				currentMenuElem.isShopItem = false;
				gameMgr.selfPlayer.GetComponent<CharController>().boughtWeapon.Add(2);
				gameMgr.selfPlayer.GetComponent<PlayerControl>().EquipWeapon(2);
				gameMgr.selfPlayer.GetComponent<CharController>().ManualReloadWeapon(true);//immidiatle reload when has new weapon, to fix {}
				PlayerPrefs.SetInt("stat_8",1);
				// Steam is only called when a GameObject named "Steam" exists in the scene.
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_8",1);
				}
			}else if(func == "shotgun"){
				currentMenuElem.isShopItem = false;
				gameMgr.selfPlayer.GetComponent<CharController>().boughtWeapon.Add(3);
				gameMgr.selfPlayer.GetComponent<PlayerControl>().EquipWeapon(3);
				gameMgr.selfPlayer.GetComponent<CharController>().ManualReloadWeapon(true);//immidiatle reload when has new weapon, to fix {}
				PlayerPrefs.SetInt("stat_13",1);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_13",1);
				}
			}else if(func == "char01"){
				gameMgr.selfPlayer.GetComponent<PlayerSkills>().playerMoveSpeed += 0.1f;
				gameMgr.selfPlayer.GetComponent<CharacterMotorC>().movement.maxForwardSpeed += 0.1f;
				// The persisted counter grows by one per purchase and never goes past 10, whatever
				// is stored already.
				int n = PlayerPrefs.GetInt("stat_1");n++;if(n > 10)n = 10;
				PlayerPrefs.SetInt("stat_1",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_1",n);
				}
			}else if(func == "char02"){
				gameMgr.selfPlayer.GetComponent<PlayerSkills>().playerRollSpeed -= 0.1f;
				int n = PlayerPrefs.GetInt("stat_2");n++;if(n > 10)n = 10;
				PlayerPrefs.SetInt("stat_2",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_2",n);
				}			
			}else if(func == "char03"){
				gameMgr.selfPlayer.GetComponent<PlayerSkills>().playerRezSpeed -= 0.1f;
				int n = PlayerPrefs.GetInt("stat_3");n++;if(n > 10)n = 10;
				PlayerPrefs.SetInt("stat_3",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_3",n);
				}
			}else if(func == "guna01"){
				gameMgr.selfPlayer.GetComponent<PlayerSkills>().revolverSpeed += 0.25f;
				int n = PlayerPrefs.GetInt("stat_4");n++;if(n > 10)n = 10;
				PlayerPrefs.SetInt("stat_4",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_4",n);
				}			
			}else if(func == "guna02"){
				gameMgr.selfPlayer.GetComponent<PlayerSkills>().revolverReload -= 0.05f;
				int n = PlayerPrefs.GetInt("stat_5");n++;if(n > 10)n = 10;
				PlayerPrefs.SetInt("stat_5",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_5",n);
				}			
			}else if(func == "guna03"){
				gameMgr.selfPlayer.GetComponent<PlayerSkills>().revolverDistance += 0.5f;
				int n = PlayerPrefs.GetInt("stat_6");n++;if(n > 10)n = 10;
				PlayerPrefs.SetInt("stat_6",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_6",n);
				}
			}else if(func == "guna04"){
				gameMgr.selfPlayer.GetComponent<CharController>().SetDualPistol();
				// One-off items cap their counter at 1.
				int n = PlayerPrefs.GetInt("stat_7");n++;if(n > 1)n = 1;
				PlayerPrefs.SetInt("stat_7",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_7",n);
				}
			}else if(func == "gunb01"){
				gameMgr.selfPlayer.GetComponent<PlayerSkills>().rifleDamage += 1;
				int n = PlayerPrefs.GetInt("stat_9");n++;if(n > 10)n = 10;
				PlayerPrefs.SetInt("stat_9",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_9",n);
				}
			}else if(func == "gunb02"){
				gameMgr.selfPlayer.GetComponent<PlayerSkills>().rifleReload -= 0.05f;
				int n = PlayerPrefs.GetInt("stat_10");n++;if(n > 10)n = 10;
				PlayerPrefs.SetInt("stat_10",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_10",n);
				}			
			}else if(func == "gunb03"){
				gameMgr.selfPlayer.GetComponent<PlayerSkills>().rifleDistance += 0.25f;
				// The camera height follows the new rifle distance right after the upgrade.
				Camera.main.GetComponent<CamFollow>().height = gameMgr.selfPlayer.GetComponent<PlayerSkills>().rifleDistance;
				int n = PlayerPrefs.GetInt("stat_11");n++;if(n > 10)n = 10;
				PlayerPrefs.SetInt("stat_11",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_11",n);
				}
			}else if(func == "gunb04"){
				gameMgr.selfPlayer.GetComponent<PlayerSkills>().riflePierce = true;
				int n = PlayerPrefs.GetInt("stat_12");n++;if(n > 1)n = 1;
				PlayerPrefs.SetInt("stat_12",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_12",n);
				}				
			}else if(func == "gunc01"){
				gameMgr.selfPlayer.GetComponent<PlayerSkills>().shotgunCapacity ++;	
				gameMgr.selfPlayer.GetComponent<CharController>().weaponList[2].capacity = (int)gameMgr.selfPlayer.GetComponent<PlayerSkills>().shotgunCapacity;
				gameMgr.selfPlayer.GetComponent<CharController>().currentWeaponCapacity = (int)gameMgr.selfPlayer.GetComponent<PlayerSkills>().shotgunCapacity;
				int n = PlayerPrefs.GetInt("stat_14");n++;if(n > 10)n = 10;
				PlayerPrefs.SetInt("stat_14",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_14",n);
				}
			}else if(func == "gunc02"){
				gameMgr.selfPlayer.GetComponent<PlayerSkills>().shotgunSpread ++;
				int n = PlayerPrefs.GetInt("stat_15");n++;if(n > 10)n = 10;
				PlayerPrefs.SetInt("stat_15",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_15",n);
				}			
			}else if(func == "gunc03"){
				gameMgr.selfPlayer.GetComponent<PlayerSkills>().shotgunDistance += 0.5f;
				int n = PlayerPrefs.GetInt("stat_16");n++;if(n > 10)n = 10;
				PlayerPrefs.SetInt("stat_16",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_16",n);
				}
			}else if(func == "gunc04"){
				gameMgr.selfPlayer.GetComponent<PlayerSkills>().shotgunSlug = true;
				int n = PlayerPrefs.GetInt("stat_17");n++;if(n > 1)n = 1;
				PlayerPrefs.SetInt("stat_17",n);
				if(GameObject.Find("Steam")){
					Steamworks.SteamUserStats.SetStat("stat_17",n);
				}				
			}
			
			// The price is read before nBoughtItems is incremented at the next step, so the tier
			// just bought is charged. For example, with nBoughtItems 0, price[0] is taken and the
			// count becomes 1.
			cash-=currentMenuElem.price[currentMenuElem.nBoughtItems];
			// The backup is kept equal to cash after every purchase.
			cashBackup = cash;
			cashText.text = cash.ToString();
			currentMenuElem.nBoughtItems++;
			if(currentMenuElem.isShopItem){
				infoZoneText.text = currentMenuElem.GetShopInfo();
			}
			if(currentMenuElem.shopItemProgress) currentMenuElem.shopItemProgress.text = currentMenuElem.nBoughtItems+"/"+currentMenuElem.nMaxItems;
			if(func == "rifle"){
				GotoPage(currentMenuElem.pageOnClick);
			}else if(func == "shotgun"){
				GotoPage(currentMenuElem.pageOnClick);
			}
		}
		//test steam achievements
		if(GameObject.Find("Steam")){
			int stat = 0;
			int temp;
			for(int i=4;i<8;i++){
				Steamworks.SteamUserStats.GetStat("stat_"+i,out temp);
				stat += temp;
			}
			// Stats 4 to 6 are capped at 10 each and stat_7 at 1, so a fully upgraded revolver
			// sums to 10+10+10+1 = 31. The rifle (9 to 12) and shotgun (14 to 17) checks below use
			// the same total. The weapon unlock stats 8 and 13 fall outside these ranges.
			if(stat == 31)Steamworks.SteamUserStats.SetAchievement("ACH_SHOP_FULLREVOLVER");
			
			stat = 0;
			for(int i=9;i<13;i++){
				Steamworks.SteamUserStats.GetStat("stat_"+i,out temp);
				stat += temp;
			}
			if(stat == 31)Steamworks.SteamUserStats.SetAchievement("ACH_SHOP_FULLRIFLE");
						
			stat = 0;
			for(int i=14;i<18;i++){
				Steamworks.SteamUserStats.GetStat("stat_"+i,out temp);
				stat += temp;
			}
			if(stat == 31)Steamworks.SteamUserStats.SetAchievement("ACH_SHOP_FULLSHOTGUN");
			
			stat = 0;
			for(int i=1;i<4;i++){
				Steamworks.SteamUserStats.GetStat("stat_"+i,out temp);
				stat += temp;
			}
			// Stats 1 to 3 are each capped at 10 and there is no one-off item, so the full
			// character total is 30 rather than 31.
			if(stat == 30)Steamworks.SteamUserStats.SetAchievement("ACH_SHOP_FULLCHAR");
			
			Steamworks.SteamUserStats.StoreStats();
		}
		
		// Each level sums the three tiered upgrades of one weapon (0 to 30) and leaves out the
		// one-off item. For example, 3+2+0 gives level 5.
		gameMgr.selfPlayer.GetComponent<CharController>().wLevel1 = PlayerPrefs.GetInt("stat_4")+PlayerPrefs.GetInt("stat_5")+PlayerPrefs.GetInt("stat_6");
		gameMgr.selfPlayer.GetComponent<CharController>().wLevel2 = PlayerPrefs.GetInt("stat_9")+PlayerPrefs.GetInt("stat_10")+PlayerPrefs.GetInt("stat_11");
		gameMgr.selfPlayer.GetComponent<CharController>().wLevel3 = PlayerPrefs.GetInt("stat_14")+PlayerPrefs.GetInt("stat_15")+PlayerPrefs.GetInt("stat_16");
	}
	/// <summary>
	/// A false result also plays the error sound.
	/// </summary>
	bool HasEnoughMoney(int price){//check if cash enough to buy item
		if(price <= cash){
			return true;
		}
		GetComponent<AudioSource>().PlayOneShot(errorSFX);
		return false;
	}
	//cheat code
	public void ListenInput(){
		listenInput = true;
		// currentMenuElem must be set before this is called.
		currentMenuElem.text.text = ".?.";
	}
	//change left and right arrow function, depending on nb and level of item
	public void ArrowFunction(string func,int index){
		switch(func){
		}
	}
	
}
