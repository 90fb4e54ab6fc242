/*
 * Drives the in-game heads-up display and the scripted screen sequences around it: health, ammo,
 * cash, score and combo readouts, the boss health bar, co-op player portraits, off-screen arrow
 * markers, the shop and escape menus, the death screen, the level-start camera flight,
 * end-of-level results and the end-game credits. Awake caches starting positions and scales and
 * subscribes handlers to static events raised by CharController, MyCharacter and PlayerControl;
 * OnDisable removes those subscriptions. The private gameUiEnabled flag is set by EnableGamePlayUI
 * and cleared by DisableGamePlayUI, and several handlers check it so hidden HUD parts are not
 * updated. Long sequences run as coroutines, several started by name with their arguments packed
 * into a Hashtable, so that other methods can stop them by that same name. GameManager, looked up
 * by object name in Awake, supplies the local player, the input lock and the level data that these
 * sequences toggle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
  public GameObject		wantedLevelUI;
  public GameObject[]	wantedStars;
  public GameObject		chatboxes;
  public GameObject     camMessage;
	
  public GameObject playerHeadUI;
  public GameObject[]	playerHeads;
  public TextMesh[]	playerNames;
  public GameObject[]   playerDeadHeads;
  /// <summary>
  /// Slot positions for the four portraits, filled in Awake in playerHeads order so index i starts
  /// as playerHeads[i]'s position. AddHeadID later overwrites every x with the x of the head being
  /// added and reuses the list as the layout column.
  /// </summary>
  private List<Vector3> headPos;
	
	public GameObject playerArrowMarkersUI;
	public GameObject[] playerArrowMarkers;
  public GameObject     thanks;
  /// <summary>
  /// Start position of the thanks object, captured once in Awake.
  /// </summary>
  private Vector3       thanksStartPos;
  public GameObject     bossUI;
  public TextMesh       bossName;
  public GameObject     bossBar;
  /// <summary>
  /// Captured in Awake so OnBossHpChange can restore the full-width bar and the panel's normal size
  /// before each new boss; otherwise earlier shrinking or a pop tween would carry over.
  /// </summary>
  private Vector3       bossBarInitScale;
  private Vector3       bossUIInitScale;
  public GameObject     reloadGFX;
  public GameObject     help;
  public CoinUIFX coinFXPrefab;
  public ScoreUIFX scoreUIFXPrefab;
  public ComboUIFX comboUIFXPrefab;
    public GameObject     cursorFX;
  public GameObject gameUI;
  public GameObject hpUI;
  public GameObject[] hpSlots;
  public TextMesh cashText;
  public TextMesh infoText;
  public TextMesh missionTitleText;
  public ScoreDisplay scoreDisplay;
  public TextMesh comboText;
  public TextMesh scoreInfoText1;
  public TextMesh scoreInfoText2;
  public TextMesh scoreInfoText3;
  public TextMesh scoreInfoText4;
  public TextMesh ammoText;
  public GameObject drawWeapon;
  public GameObject drawWeaponKey;
  public ColorCorrectionCurves colorEffect;
  public GameObject blackPlane;
  public TextMesh[] endLevelScoreLabels;
  public TextMesh[] endLevelScoreValues;
  public TextMesh endLevelTitle;
  public TextMesh endLevelContinue;
  public GameObject endLevelCompleted;
  public GameObject endLevelUI;
  public TextMesh potion1;
  public TextMesh connectInfo;
  public Dialog dialog;
  public GameObject rollUI;
  public GameObject[] rollSlots;
  public GameObject revolverAmmo;
  public GameObject rifleAmmo;
  public GameObject shotgunAmmo;
	
  public GameObject[] revolverAmmos1; 
  public GameObject[] revolverAmmos2;
  public GameObject[] revolverAmmos3;
  public GameObject[] revolverAmmosEmpty;
	
  public GameObject[] rifleAmmos1; 
  public GameObject[] rifleAmmos2;
  public GameObject[] rifleAmmos3;
  public GameObject[] rifleAmmosEmpty;
	
  public GameObject[] shotgunAmmos1; 
  public GameObject[] shotgunAmmos2;
  public GameObject[] shotgunAmmos3;
  public GameObject[] shotgunAmmosEmpty;
	
  public GameObject shopUI;

  private GameManager gameMgr;
  public TextMesh shopBlock;
	
  public GameObject quitGame;
  public TextMesh quitYes;
  public TextMesh quitNo;
	
  /// <summary>
  /// Baseline scale for the combo pop, restored before each pop so repeated 1.4x tweens do not
  /// compound on a half-finished scale.
  /// </summary>
  private Vector3 comboTextInitScale;
  /// <summary>
  /// Taken from the first roll slot and applied to all three, so every slot is assumed to share
  /// that scale.
  /// </summary>
  private Vector3 rollSlotInitScale;
  /// <summary>
  /// True until the first StartSequence ends or the intro is skipped; StartSequence uses it to
  /// suppress checkpoint feedback on the very first start.
  /// </summary>
  private bool firstStart = true;
	
  public GameObject chekpointUI;
  public GameObject chekpointUI1;
  public GameObject chekpointUI2;
  public TextMesh reviveText;

  void Awake () 
  { 
    // Captured before any tween moves the title, so StartSequence can put it back here before each
    // slide; without this the 6-unit slides would accumulate across level starts.
    missionTitleStartPos = missionTitle3D.transform.position;
    thanksStartPos = this.thanks.transform.position;
    bossBarInitScale = bossBar.transform.localScale;
    bossUIInitScale = bossUI.transform.localScale;
    comboTextInitScale =  comboText.transform.localScale;
    // The four score info lines start empty; EnableGamePlayUI only toggles their visibility.
    scoreInfoText4.text = string.Empty;
    scoreInfoText3.text = string.Empty;
    scoreInfoText2.text = string.Empty;
    scoreInfoText1.text = string.Empty;
    Screen.showCursor = false;
    // Requires a scene object named "GameManager"; nearly every later method dereferences gameMgr
    // without a null check.
    gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
    // The HUD root starts hidden and is shown by EnableGameUI, usually once the start sequence or
    // an intro skip finishes.
    gameUI.SetActive(false);
    // Each += here is paired with a -= in OnDisable. The events are static, so a subscription
    // without its removal would keep this component referenced and called after it is disabled or
    // destroyed.
    CharController.onHpChange += OnHpChange;
    CharController.onHpBossChange += OnBossHpChange;
    CharController.onShoot += OnShoot;
    CharController.onReload += OnReload;
    CharController.onNoWeapon += OnUnequip;
    CharController.onDeath += OnDeath;
    CharController.onCash += OnCash;
    CharController.onHPPotion += OnHPPotion;
    CharController.onFXPotion += OnFXPotion;
		
    MyCharacter.onScoreChange += OnScoreChange;
    MyCharacter.onComboChange += OnComboChange;
    MyCharacter.onSetComboMarker += OnSetComboMarker;

    PlayerControl.onRevive += OnRevive;

    shopUI.SetActive(false);
    colorEffect.enabled = false;
    // Requires at least one roll slot; SetRoll itself assumes three.
    rollSlotInitScale = rollSlots[0].transform.localScale;
    
    
    // One entry per portrait in array order; AddHeadID indexes entries 0 to 3, so four portraits
    // are assumed.
    headPos = new List<Vector3>();
    foreach(GameObject go in playerHeads)
    {
      headPos.Add(go.transform.position);
    }
    
    
  }
  
  /// <summary>
  /// ID is 1-based (1 to 4) and indexes playerHeads, playerDeadHeads and playerNames at ID-1. Every
  /// call lines all slots up under the added head's x. Only when self is true are heads moved: the
  /// local player's head goes to slot 0, the head of player 1 takes the local head's old slot, the
  /// other heads shrink to 70% of the local head, and the local name label is hidden.
  /// </summary>
  public void AddHeadID(int ID, bool self)
  {
    playerHeads[ID-1].SetActive(true);
    playerDeadHeads[ID-1].SetActive(false);
    // Read before any head is moved, so the column follows wherever this head currently sits. When
    // self is false only headPos changes here, and the new x takes effect on the next call with
    // self set.
    float currentX = playerHeads[ID-1].transform.position.x;
    headPos[0] = new Vector3(currentX, headPos[0].y, headPos[0].z);
    headPos[1] = new Vector3(currentX, headPos[1].y, headPos[1].z);
    headPos[2] = new Vector3(currentX, headPos[2].y, headPos[2].z);
    headPos[3] = new Vector3(currentX, headPos[3].y, headPos[3].z);
    
    // Each name label sits 0.35 left of and 1 unit nearer than its head slot; for a slot at (2, 5,
    // 10) the label goes to (1.65, 5, 9).
    List<Vector3> namesPos = new List<Vector3>();
    foreach(Vector3 pos in headPos)
    {
      Vector3 v3 = pos;
      v3.z -= 1;
      v3.x -= 0.35f;
      namesPos.Add(v3);
    }
    
    // Shown for every joined player, then hidden again below when this ID is the local player.
    playerNames[ID-1].gameObject.SetActive(true);
    
    
    if(self)
    {
      for(int i=0; i < 4; i++)
      {
        if(i != (ID-1))
        {
          // Scaling from the local head's scale, which is never changed here, means repeated calls
          // set the same size instead of shrinking the other heads further each time.
          playerHeads[i].transform.localScale = playerHeads[ID-1].transform.localScale * 0.7f;
          playerDeadHeads[i].transform.localScale = playerHeads[ID-1].transform.localScale * 0.7f;
        }
      }
      
      // Each branch swaps the local head with slot 0. For ID 3, head index 2 goes to slot 0, head
      // index 0 to slot 2, and heads 1 and 3 keep their slots.
      if(ID == 1)
      {
        playerHeads[0].transform.position = headPos[0];
        playerDeadHeads[0].transform.position = headPos[0];
        playerNames[0].transform.position = namesPos[0];
        playerNames[0].gameObject.SetActive(false);
        playerHeads[1].transform.position = headPos[1];
        playerDeadHeads[1].transform.position = headPos[1];
        playerNames[1].transform.position = namesPos[1];
        playerHeads[2].transform.position = headPos[2];
        playerDeadHeads[2].transform.position = headPos[2];
        playerNames[2].transform.position = namesPos[2];
        playerHeads[3].transform.position = headPos[3];
        playerDeadHeads[3].transform.position = headPos[3];
        playerNames[3].transform.position = namesPos[3];
      }
      else if(ID == 2)
      {
        playerHeads[1].transform.position = headPos[0];
        playerDeadHeads[1].transform.position = headPos[0];
        playerNames[1].transform.position = namesPos[0];
        playerNames[1].gameObject.SetActive(false);
        playerHeads[0].transform.position = headPos[1];
        playerDeadHeads[0].transform.position = headPos[1];
        playerNames[0].transform.position = namesPos[1];
        playerHeads[2].transform.position = headPos[2];
        playerDeadHeads[2].transform.position = headPos[2];
        playerNames[2].transform.position = namesPos[2];
        playerHeads[3].transform.position = headPos[3];
        playerDeadHeads[3].transform.position = headPos[3];
        playerNames[3].transform.position = namesPos[3];
      }
      else if(ID == 3)
      {
        playerHeads[2].transform.position = headPos[0];
        playerDeadHeads[2].transform.position = headPos[0];
        playerNames[2].transform.position = namesPos[0];
        playerNames[2].gameObject.SetActive(false);
        playerHeads[1].transform.position = headPos[1];
        playerDeadHeads[1].transform.position = headPos[1];
        playerNames[1].transform.position = namesPos[1];
        playerHeads[0].transform.position = headPos[2];
        playerDeadHeads[0].transform.position = headPos[2];
        playerNames[0].transform.position = namesPos[2];
        playerHeads[3].transform.position = headPos[3];
        playerDeadHeads[3].transform.position = headPos[3];
        playerNames[3].transform.position = namesPos[3];
      }
      else if(ID == 4)
      {
        playerHeads[3].transform.position = headPos[0];
        playerDeadHeads[3].transform.position = headPos[0];
        playerNames[3].transform.position = namesPos[0];
        playerNames[3].gameObject.SetActive(false);
        playerHeads[1].transform.position = headPos[1];
        playerDeadHeads[1].transform.position = headPos[1];
        playerNames[1].transform.position = namesPos[1];
        playerHeads[2].transform.position = headPos[2];
        playerDeadHeads[2].transform.position = headPos[2];
        playerNames[2].transform.position = namesPos[2];
        playerHeads[0].transform.position = headPos[3];
        playerDeadHeads[0].transform.position = headPos[3];
        playerNames[0].transform.position = namesPos[3];
      }
    }
  }
  
  
  /// <summary>
  /// The bool tests use Unity's object conversion, which is false for a missing or destroyed
  /// object, so a portrait removed from the scene is skipped; ID must still be within 1 to the
  /// array length.
  /// </summary>
  public void RemoveHeadID(int ID)
  {
    if(playerHeads[ID-1])
      playerHeads[ID-1].SetActive(false);
    if(playerDeadHeads[ID-1])
      playerDeadHeads[ID-1].SetActive(false);
    if(playerNames[ID-1])
      playerNames[ID-1].gameObject.SetActive(false);
  }
  
  /// <summary>
  /// Swaps the live portrait for its dead variant at the same index; ShowLiveHead does the reverse.
  /// </summary>
  public void ShowDeadHead(int ID)
  {
    playerHeads[ID-1].SetActive(false);
    playerDeadHeads[ID-1].SetActive(true);
  }
  
  public void ShowLiveHead(int ID)
  {
    playerHeads[ID-1].SetActive(true);
    playerDeadHeads[ID-1].SetActive(false);
  }

  /// <summary>
  /// Mirrors the subscriptions made in Awake, one removal for each handler.
  /// </summary>
  void OnDisable()
  {
    CharController.onHpChange -= OnHpChange;
    CharController.onHpBossChange -= OnBossHpChange;
    CharController.onShoot -= OnShoot;
    CharController.onReload -= OnReload;
    CharController.onNoWeapon -= OnUnequip;
    CharController.onDeath -= OnDeath;
    CharController.onCash -= OnCash;
    CharController.onHPPotion -= OnHPPotion;
    CharController.onFXPotion -= OnFXPotion;
    
    MyCharacter.onScoreChange -= OnScoreChange;
    MyCharacter.onComboChange -= OnComboChange;
    MyCharacter.onSetComboMarker -= OnSetComboMarker;

    PlayerControl.onRevive -= OnRevive;
  }
  

  /// <summary>
  /// An empty string clears and hides the revive prompt; any other text shows it.
  /// </summary>
  public void OnRevive(string t)
  {
    if(t == string.Empty)
    {
      reviveText.text = string.Empty;
      reviveText.gameObject.SetActive(false);
    }
    else
    {
      reviveText.gameObject.SetActive(true);
      reviveText.text = t;
    }
  }
  
  /// <summary>
  /// Last health value seen by OnHpChange, compared on the next call to tell damage from healing;
  /// starts at 0.
  /// </summary>
  private int prevHP;

  /// <summary>
  /// t is the number of health slots to light. With 4 slots and t = 2, slots 0 and 1 are shown and
  /// slots 2 and 3 hidden. Slots being hidden get their scale reset and tween stopped first, so a
  /// slot caught mid-pulse is not left enlarged. Returns before touching prevHP while the gameplay
  /// UI is off; EnableGamePlayUI calls this with the current hit points to resync.
  /// </summary>
  public void OnHpChange(int t) 
	{ 
    if(!gameUiEnabled) return;
    
    for(int i = 0; i < hpSlots.Length; i++)
    {
      if(i < t && !hpSlots[i].activeSelf)
      {
        hpSlots[i].SetActive(true);
      }
      else if(i > t-1  && hpSlots[i].activeSelf)
      {
        hpSlots[i].transform.localScale = Vector3.one;
        iTween.Stop(hpSlots[i]);
        hpSlots[i].SetActive(false);
      }
    }
    
    // A lower value than last time counts as damage and flashes the screen overlay; at exactly two
    // slots left, both remaining slots pulse by 10% in a ping-pong loop.
    if(t < prevHP)
    {
      StartCoroutine(DamageOverlayDisplay());
      if(t == 2)
      {
        iTween.ScaleBy(hpSlots[0], iTween.Hash("amount", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.1, "looptype", "pingPong", "easetype", iTween.EaseType.linear));
        iTween.ScaleBy(hpSlots[1], iTween.Hash("amount", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.1, "looptype", "pingPong", "easetype", iTween.EaseType.linear));
      }
    }
    else
    {
      // Equal or higher health ends the low-health pulse on the first two slots.
      iTween.Stop(hpSlots[0]);
      iTween.Stop(hpSlots[1]);
    }
    
    prevHP = t;
  }
  
  public GameObject pare1;
  public GameObject pare2;
  
  public TextMesh condition;
  /// <summary>
  /// n is a percentage, shown white above zero and red at zero or below. The label is placed just
  /// right of the gun name: x = gun name x + its rendered width + 0.25, so a name at x = 3 that is
  /// 1.5 wide puts the label at x = 4.75, while the label keeps its own y.
  /// </summary>
  public void SetConditionUI(int n)
  {
    if(n > 0)
    {
      condition.color = Color.white;
    }
    else
    {
      condition.color = Color.red;
    }
    Vector3 conditionPos = gameMgr.gunName.transform.position;
    conditionPos.x += gameMgr.gunName.renderer.bounds.size.x + 0.25f;
    conditionPos.y = condition.transform.position.y;
    condition.transform.position = conditionPos;
    condition.text = n.ToString() + "%";
  }
 
  int hpMaxCoop = 0;
  /// <summary>
  /// start opens the bar only when it is not already showing and the gameplay UI is on, restoring
  /// the cached scales before the pop from zero. Later calls with v &lt;= 0 hide the bar; positive
  /// v resizes it while it is visible. Calls made while the bar is hidden and start is false do
  /// nothing.
  /// </summary>
  public void OnBossHpChange(int v, int baseHP, bool start = false, string name = "") 
	{ 
    if(start && !bossUI.activeSelf && gameUiEnabled)
    {
      hpMaxCoop = 0;
      bossUI.SetActive(true);
      bossName.text = name;
      bossBar.transform.localScale = bossBarInitScale;
      bossUI.transform.localScale = bossUIInitScale;
      iTween.ScaleFrom(bossUI, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", "easeOutBack"));
    }
    
    if(v <= 0 && bossUI.activeSelf)
    {
      bossName.text = string.Empty;
      bossUI.SetActive(false);
    }
    else if(bossUI.activeSelf)
    {
      // Bar width is the fraction v / baseHP, capped at 1: v = 30 of baseHP = 120 gives 0.25 of
      // the initial x scale. With baseHP = 0 and positive v the float division gives infinity,
      // which the cap turns into a full bar.
      float s = (float) v / (float) baseHP;
      if(s > 1) s = 1;
      Vector3 v3 = bossBarInitScale;
      v3.x = s * v3.x;
      bossBar.transform.localScale = v3;
    }
	}
  
  /// <summary>
  /// Lock for CashSEQ so only one count-up runs at a time; curCash is the value that coroutine
  /// currently shows.
  /// </summary>
  bool cashing = false;
  int curCash;
  
  public void DisplayHelp()
  {
    help.SetActive(true);
  }
  
  public void HideHelp()
  {
    help.SetActive(false);
  }
  
  public GameObject comboMarker;
  
    /// <summary>
    /// t is the total shown with a trailing "$". A zero vector for v means no coin effect;
    /// otherwise a CoinUIFX is spawned and given the world position, n and this component's camera.
    /// </summary>
    public void OnCash(int t, Vector3 v, int n)
  {
    cashText.text = t.ToString() + "$";
    if(v != Vector3.zero)
    {
    	CoinUIFX uiFX = Instantiate(coinFXPrefab, Vector3.zero, Quaternion.identity) as CoinUIFX;
      uiFX.Init(v, n, camera);
    }
  }
  
  
  /// <summary>
  /// Counts the cash text up to n one unit at a time. Zero resets at once, and a value not above
  /// the current one jumps straight there. Otherwise it waits for any running count to finish, then
  /// steps with delays of 0.1, 0.09, 0.08 seconds and so on; after about ten steps the delay floors
  /// at zero, and each step still waits at least one frame.
  /// </summary>
  private IEnumerator CashSEQ(int n)
  {
    if(n == 0)
    {
      curCash = 0;
      cashText.text = (curCash).ToString() + "$";
      yield break;
    }
    
    if(n <= curCash)
    {
      curCash = n;
      cashText.text = (n).ToString() + "$";
      yield break;
    }
    
    while(cashing)
    {
      yield return 0;
    }
    cashing = true;
    float speed = 0.1f;
    while(curCash != n)
    {
      curCash++;
      cashText.text = (curCash).ToString() + "$";
      yield return new WaitForSeconds(speed);
      speed -= 0.01f;
      if(speed < 0)
      {
        speed = 0;
      }
    }
    cashing = false;
    yield return 0;
  }
  
  /// <summary>
  /// Shows the health-potion count as a plain number.
  /// </summary>
  public void OnHPPotion(int t) 
	{ 
    potion1.text = t.ToString();
  }
  
  public void OnFXPotion(int t) 
	{ 
  }
  
  /// <summary>
  /// Flashes the main camera's ScreenOverlay, which must be present. Intensity rises at 10 per
  /// second to a random peak between 1.2 and 1.5, then falls at 1 per second; a 1.3 peak takes
  /// about 0.13 s up and 1.3 s down. The last value written can be slightly below zero. Each damage
  /// starts its own copy, and overlapping copies write the same intensity every frame.
  /// </summary>
  IEnumerator DamageOverlayDisplay()
  {
    float intensity = 0;
    float peakIntensity = Random.Range(1.2f, 1.5f);
    while(intensity < peakIntensity)
    {
      intensity += Time.deltaTime*10;
      Camera.main.GetComponent<ScreenOverlay>().intensity = intensity;
      yield return 0;
    }

    while(intensity > 0)
    {
      intensity -= Time.deltaTime;
      Camera.main.GetComponent<ScreenOverlay>().intensity = intensity;
      yield return 0;
    }
  }
  
  /// <summary>
  /// Starts a coroutine so the event raiser returns immediately while the score effect plays out.
  /// </summary>
  public void OnScoreChange(int t, string msg, Vector3 worldPos, int val)
  {
    StartCoroutine(ScoreChange(t, msg, worldPos, val));
  }

  /// <summary>
  /// Same hand-off as OnScoreChange, for combo changes.
  /// </summary>
  public void OnComboChange(int t, string msg, Vector3 worldPos, int val)
  {
    StartCoroutine(ComboChange(t, msg, worldPos, val));
  }
  
  public void OnSetComboMarker(float f)
  {
  }
  
  /// <summary>
  /// Last score shown; StartSequence passes it back into OnScoreChange to redraw the score after a
  /// checkpoint.
  /// </summary>
  private int currentScore;
  /// <summary>
  /// Previous score, compared with the new one to decide whether the display plays its vanish
  /// variant.
  /// </summary>
  private int prevScore;
  private bool isDisplayingScore = false;
  /// <summary>
  /// Skipped entirely in the wanted-level custom mode, where EnableGamePlayUI hides the score. A
  /// floating score effect spawns only for a positive val, or for a zero val with the "whiteflag"
  /// or "donzelle" message. The three named messages shift the spawn point by a random point in the
  /// unit sphere and pick one of the effect's three flags in Init.
  /// </summary>
  private IEnumerator ScoreChange(int t, string msg, Vector3 worldPos, int val)
  {
    if(gameMgr.gameParams && gameMgr.gameParams.custoGameMode == GameParams.CustomGameMode._WantedLevel)
    {
      yield break;
    }
    while(isDisplayingScore)
    {
      yield return 0;
    }
    // A call with val 0 and an empty message, as StartSequence makes after a checkpoint, spawns no
    // effect and only redraws the number.
    if(val > 0 || (val == 0 && msg == "whiteflag") || (val == 0 && msg == "donzelle"))
    {
      ScoreUIFX uiFX = Instantiate(scoreUIFXPrefab, Vector3.zero, Quaternion.identity) as ScoreUIFX;
      if(msg == "heart")
      {
        uiFX.Init(worldPos - Random.insideUnitSphere, val, camera, true, false, false);
      }
      else if(msg == "donzelle")
      {
        uiFX.Init(worldPos + Random.insideUnitSphere, val, camera, false, true, false);
      }
      else if(msg == "whiteflag")
      {
        uiFX.Init(worldPos + Random.insideUnitSphere, val, camera, false, false, true);
      }
      else
      {
        uiFX.Init(worldPos, val, camera, false, false, false);
      }
    }
    
    currentScore = t;
    isDisplayingScore = true;
    // N0 groups thousands with the current culture's separator and no decimals; under an English
    // culture 12345 becomes "12,345".
    string scoreString = string.Format("{0:N0}", t);
    bool vanish = false;
    // A score lower than the previous one, for example after a reset, makes ScoreDisplay play its
    // vanish variant.
    if(t < prevScore)
    {
      vanish = true;
    }
    scoreDisplay.Display(scoreString, vanish);
    prevScore = t;
    isDisplayingScore = false;
  }
  
  
  
  
  
  /// <summary>
  /// Combo value currently shown, used to measure how much a reset lost.
  /// </summary>
  private int currentCombo;
  public GameObject multiX;
  public TextMesh comboTextPrefab;
  
  /// <summary>
  /// Set while a combo pop runs; because the coroutine yields for 0.2 s before clearing it, later
  /// ComboChange calls wait their turn and the pops do not overlap.
  /// </summary>
  private bool isDisplayingCombo = false;
  /// <summary>
  /// Skipped in the wanted-level mode, where the combo text is hidden.
  /// </summary>
  private IEnumerator ComboChange(int t, string msg, Vector3 worldPos, int val)
  {
    
    if(gameMgr.gameParams && gameMgr.gameParams.custoGameMode == GameParams.CustomGameMode._WantedLevel)
    {
      yield break;
    }
    while(isDisplayingCombo)
    {
      yield return 0;
    }
    
    // Losing more than one point spawns a floating "-N" text: a drop from 7 to 3 shows "-4". It
    // starts 0.5 right of the combo, drifts another 0.5 right over 2 s, and fades over 0.8 s after
    // a 0.5 s delay. A drop of exactly one shows nothing.
    if(t < currentCombo)
    {
      int lost = currentCombo - t;
      if(lost > 1)
      {
        Vector3 v3 = comboText.transform.position;
        v3.x += 0.5f;
        TextMesh tm = Instantiate(comboTextPrefab, v3, comboText.transform.rotation) as TextMesh;
        tm.text = "-" + lost.ToString();
        iTween.MoveBy(tm.gameObject, iTween.Hash("x", 0.5f, "time", 2, "easetype", iTween.EaseType.easeOutExpo));
        iTween.FadeTo(tm.gameObject, iTween.Hash("alpha", 0, "time", 0.8f, "delay", 0.5f));
      }
    }
    

    
    currentCombo = t;
    isDisplayingCombo = true;
    comboText.text = t.ToString();

    // The scale is reset before the new text's width is measured, so the multiplier sign is placed
    // from the unscaled width.
    comboText.transform.localScale = comboTextInitScale;
    Vector3 xPos = comboText.transform.position;
    // The multiplier sign sits left of the combo by the text's rendered width, at least 0.18:
    // width 0.1 shifts it 0.18, width 0.3 shifts it 0.3.
    xPos.x -= System.Math.Max(comboText.renderer.bounds.size.x, 0.18f);
    multiX.transform.position = xPos;

    // Two tweens make the pop: up to 1.4x over 0.2 s, then back to the baseline after a 0.2 s
    // delay.
    iTween.ScaleTo(comboText.gameObject, iTween.Hash("scale", comboTextInitScale*1.4f, "time", 0.2f, "includechildren", true));
    iTween.ScaleTo(comboText.gameObject, iTween.Hash("scale", comboTextInitScale, "time", 0.2f, "includechildren", true, "delay", 0.2f));

    
    // Only a non-empty message spawns the floating "+val" effect and holds the lock for another
    // 0.2 s.
    if(msg != string.Empty)
    {
      ComboUIFX uiFX = Instantiate(comboUIFXPrefab, Vector3.zero, Quaternion.identity) as ComboUIFX;
      uiFX.Init(worldPos, "+" + val.ToString(), camera);
      yield return new WaitForSeconds(0.2f);
    }
    isDisplayingCombo = false;
  }
	
	/// <summary>
	/// ammo is the loaded round count, capacity the size of the empty-slot row, and carry the
	/// reserve, with -1 shown as infinite. weapon must be 1, 2 or 3 (revolver, rifle, shotgun
	/// panel) and ammoType 0, 1 or 2 (which of three icon sets); any other value leaves the icon
	/// arrays null and the loops below throw. Does nothing while the gameplay UI is off, so callers
	/// redraw with UpdateAmmoDisplay when it returns.
	/// </summary>
	public void OnShoot(int ammo, int capacity, float time, int carry, int weapon, int ammoType) 
	{
    if(!gameUiEnabled) return;
    
    // Any shot or ammo update ends the draw-weapon prompt and its tween.
    iTween.Stop(drawWeapon);
    drawWeapon.SetActive(false);
    GameObject[] ammosGFX = null;
    GameObject[] ammosEmptyGFX = null;
    if(!ammoText.gameObject.activeSelf)
    {
      ammoText.gameObject.SetActive(true);
    }
    if(weapon == 1)
    {
      revolverAmmo.SetActive(true);
      rifleAmmo.SetActive(false);
      shotgunAmmo.SetActive(false);
      // For the chosen weapon only one of the three icon sets stays in use; the other two are
      // hidden outright here.
      if(ammoType == 0)
      {
	      ammosGFX = revolverAmmos1;
	      foreach(GameObject p in revolverAmmos2){p.SetActive(false);}
	      foreach(GameObject p in revolverAmmos3){p.SetActive(false);}
      }
      else if(ammoType == 1)
      {
	      ammosGFX = revolverAmmos2;
	      foreach(GameObject p in revolverAmmos1){p.SetActive(false);}
	      foreach(GameObject p in revolverAmmos3){p.SetActive(false);}
      }
      else if(ammoType == 2)
      {
	      ammosGFX = revolverAmmos3;
	      foreach(GameObject p in revolverAmmos1){p.SetActive(false);}
	      foreach(GameObject p in revolverAmmos2){p.SetActive(false);}
      }
      ammosEmptyGFX = revolverAmmosEmpty;
    }
    else if(weapon == 2)
    {
      revolverAmmo.SetActive(false);
      rifleAmmo.SetActive(true);
      shotgunAmmo.SetActive(false);
      if(ammoType == 0)
      {
	      ammosGFX = rifleAmmos1;
	      foreach(GameObject p in rifleAmmos2){p.SetActive(false);}
	      foreach(GameObject p in rifleAmmos3){p.SetActive(false);}
      }
      else if(ammoType == 1)
      {
	      ammosGFX = rifleAmmos2;
	      foreach(GameObject p in rifleAmmos1){p.SetActive(false);}
	      foreach(GameObject p in rifleAmmos3){p.SetActive(false);}
      }
      else if(ammoType == 2)
      {
	      ammosGFX = rifleAmmos3;
	      foreach(GameObject p in rifleAmmos1){p.SetActive(false);}
	      foreach(GameObject p in rifleAmmos2){p.SetActive(false);}
      }
      ammosEmptyGFX = rifleAmmosEmpty;
    }
    else if(weapon == 3)
    {
      revolverAmmo.SetActive(false);
      rifleAmmo.SetActive(false);
      shotgunAmmo.SetActive(true);
      
      if(ammoType == 0)
      {
	      ammosGFX = shotgunAmmos1;
	      foreach(GameObject p in shotgunAmmos2){p.SetActive(false);}
	      foreach(GameObject p in shotgunAmmos3){p.SetActive(false);}
      }
      else if(ammoType == 1)
      {
	      ammosGFX = shotgunAmmos2;
	      foreach(GameObject p in shotgunAmmos1){p.SetActive(false);}
	      foreach(GameObject p in shotgunAmmos3){p.SetActive(false);}
      }
      else if(ammoType == 2)
      {
	      ammosGFX = shotgunAmmos3;
	      foreach(GameObject p in shotgunAmmos1){p.SetActive(false);}
	      foreach(GameObject p in shotgunAmmos2){p.SetActive(false);}
      }
      ammosEmptyGFX = shotgunAmmosEmpty;
    }
    
    if(carry != -1)
    {
      ammoText.text = carry.ToString();
    }
    else
    {
      ammoText.text = "∞";
    }
    
    // Loaded icons below index ammo are shown and the rest hidden; for example ammo 4 lights icons
    // 0 to 3.
    for(int i = 0; i < ammosGFX.Length; i++)
    {
      if(i < ammo && !ammosGFX[i].activeSelf)
      {
        ammosGFX[i].SetActive(true);
      }
      else if(ammosGFX[i].activeSelf && i > ammo - 1)
      {
        ammosGFX[i].SetActive(false);
      }
    }
    
    // The empty-slot row is sized to capacity: capacity 6 shows slots 0 to 5 and hides any beyond.
    for(int i = 0; i < ammosEmptyGFX.Length; i++)
    {
      if(i < capacity && !ammosEmptyGFX[i].activeSelf)
      {
        ammosEmptyGFX[i].SetActive(true);
      }
      else if(ammosEmptyGFX[i].activeSelf && i > capacity - 1)
      {
        ammosEmptyGFX[i].SetActive(false);
      }
    }



  }
  
  /// <summary>
  /// Replaces the whole ammo text with a blank first line and t below it, so the reserve count
  /// disappears until the next OnShoot redraws it. The reload graphic is visible exactly while t is
  /// non-empty.
  /// </summary>
  public void OnReload(string t) 
	{ 
    ammoText.text = "\n" + t;
    if(t != string.Empty && !reloadGFX.activeSelf)
    {
      reloadGFX.SetActive(true);
    }
    else if(t == string.Empty && reloadGFX.activeSelf)
    {
      reloadGFX.SetActive(false);
    }
	}
	
  /// <summary>
  /// Clears the ammo readout and all three weapon panels and shows the draw-weapon prompt. The key
  /// icon is reset to 270 degrees about x and then rocked about y; iTween RotateBy amounts are
  /// fractions of a full turn, so -0.05 is 18 degrees, played back and forth every 0.5 s.
  /// </summary>
  public void OnUnequip() 
  { 
    ammoText.text = string.Empty;
    ammoText.gameObject.SetActive(false);
    drawWeaponKey.transform.localRotation = Quaternion.Euler(new Vector3(270, 0f, 0f));
    iTween.RotateBy(drawWeaponKey, iTween.Hash("y", -0.05f, "time", 0.5f, "looptype", "pingpong", "easetype", "linear"));
    drawWeapon.SetActive(true);

    revolverAmmo.SetActive(false);
    rifleAmmo.SetActive(false);
    shotgunAmmo.SetActive(false);
  }
  
  /// <summary>
  /// Stops a running death sequence and boss intro by name, undoing the boss intro's pause and
  /// input lock, before starting a fresh death sequence. The two arguments travel in a Hashtable
  /// because StartCoroutine by name passes a single object. An empty t is the clear-after-revive
  /// case.
  /// </summary>
  public void OnDeath(string t, bool showCamMsg) 
  { 
    StopCoroutine("OnDeathSequence");
    StopCoroutine("BossStartSequence");
    StopBossIntro();
    bossIntro.FadeAll();
    Hashtable h = new Hashtable();
    h.Add("string", t);
    h.Add("bool", showCamMsg);
    StartCoroutine("OnDeathSequence", h);
  }
  
  /// <summary>
  /// With an empty string it restores colour if the screen was desaturated and hides the death text
  /// and camera message. Otherwise it desaturates, shows the localized death line at once, and a
  /// second later adds t on the next line, shows the camera message if asked and hides the help
  /// panel.
  /// </summary>
  private IEnumerator OnDeathSequence(Hashtable h)
  {
    string t = (string)h["string"];
    bool showCamMsg = (bool)h["bool"];
    if(t == string.Empty) 
    {
      if(colorEffect.enabled)
      {
        StartCoroutine(ColorEffect(false));
      }
      infoText.text = string.Empty;
      camMessage.SetActive(false);
      infoText.gameObject.SetActive(false);
    }
    else
    {
      StartCoroutine(ColorEffect(true));
      // The language is read from the "lang" player preference; "fr" selects French, anything else
      // English.
      if(PlayerPrefs.GetString("lang") == "fr")
      {
        infoText.text = "Vous etes mort !" + "\n";
      }
      else
      {
        infoText.text = "You have died!" + "\n";
      }
      yield return new WaitForSeconds(1);
      
      if(PlayerPrefs.GetString("lang") == "fr")
      {
      	infoText.text = "Vous etes mort !" + "\n" + t;
      }
      else
      {
      	infoText.text = "You have died!" + "\n" + t;
      }
      
      if(showCamMsg)
      {
        camMessage.SetActive(true);
      }
      infoText.gameObject.SetActive(true);
      HideHelp();
    }
	}
	

	
	/// <summary>
	/// on fades saturation from 1 to 0 over about one second; off fades 0 back to 1 and then
	/// disables the effect. The effect is enabled first in both cases so the fade is visible, and
	/// each fade starts from its fixed end value, not from the current saturation.
	/// </summary>
	private IEnumerator ColorEffect(bool on) 
  { 
    colorEffect.enabled = true;
    if(on)
    {
      float t = 1f;
      while(t > 0)
      {
      	t-= Time.deltaTime;
        colorEffect.saturation = t;
        yield return 0;
      }
    }
    else
    {
      float t = 0;
      while(t < 1f)
      {
        t += Time.deltaTime;
        colorEffect.saturation = t;
        yield return 0;
      }
      colorEffect.enabled = false;
    }
	}
	
  /// <summary>
  /// Exactly three slots are assumed. nRoll 2 shows slots 0 and 1 and hides slot 2; values above 3
  /// show all three and 0 or less hides all. A slot appearing is reset to its cached scale and
  /// popped from zero; a slot disappearing has its tween stopped and scale reset so its next pop
  /// starts from the right size.
  /// </summary>
  public void SetRoll(int nRoll)
  {
    for(int i=0; i < 3; i++)
    {
      if(!rollSlots[i].activeSelf && i <= nRoll - 1)
      {
        rollSlots[i].SetActive(true);
        rollSlots[i].transform.localScale = rollSlotInitScale;
        iTween.ScaleFrom(rollSlots[i], iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", "easeOutBack"));
      }
      else if(rollSlots[i].activeSelf && i > nRoll - 1)
      {
        iTween.Stop(rollSlots[i]);
        rollSlots[i].transform.localScale = rollSlotInitScale;
        rollSlots[i].SetActive(false);
      } 
    }
  }

  /// <summary>
  /// Restarts the level-start flow: stops any earlier StartSequence and ObjTimer by name and hides
  /// both end-of-level panels. The arguments go into a Hashtable whose keys are read back by
  /// StartSequence, Story and CutSceneSKipper, so keys and boxed types must match; p is read back
  /// as int and param as float, and unboxing to any other type throws.
  /// </summary>
  public void StartGame(string level, string obj, CheckPoint.ObjectiveType o, int p, float param, bool isLevelStart, string[] Dialogs, int levelDigit = 0, string sayOnStart = "")
  {
    StopCoroutine("StartSequence");
    StopCoroutine("ObjTimer");
    foreach(TextMesh t in endLevelScoreLabels)
    {
      t.gameObject.SetActive(false);
    }
    foreach(TextMesh t in endLevelScoreValues)
    {
      t.gameObject.SetActive(false);
    }
    endLevelContinue.gameObject.SetActive(false);
    endLevelTitle.gameObject.SetActive(false);
    endLevelCompleted.gameObject.SetActive(false);
    endLevelUI.gameObject.SetActive(false);
    multiScore.SetActive(false);
    multiScoreP1.SetActive(false);
    multiScoreP2.SetActive(false);
    multiScoreP3.SetActive(false);
    multiScoreP4.SetActive(false);
    multiScoreP1Text.gameObject.SetActive(false);
    multiScoreP2Text.gameObject.SetActive(false);
    multiScoreP3Text.gameObject.SetActive(false);
    multiScoreP4Text.gameObject.SetActive(false);
    multiScoreContinue.SetActive(false);
    
    Hashtable h = new Hashtable();
    h.Add("level", level);
    h.Add("obj", obj);
    h.Add("objtype", o);
    h.Add("p", p);
    h.Add("param", param);
    h.Add("start", isLevelStart); 
    h.Add("dialogs", Dialogs);
    h.Add("leveldigit", levelDigit);
    h.Add("sayonstart", sayOnStart);
    StartCoroutine("StartSequence", h);
  }
  
  private int totalScore;
  private bool totalDisplaying;
  private int currentLevel;
  /// <summary>
  /// Main camera rotation saved when a level ends and restored by ResetCam.
  /// </summary>
  public Quaternion camRot;
  public GameObject multiScore;
  public GameObject multiScoreP1;
  public GameObject multiScoreP2;
  public GameObject multiScoreP3;
  public GameObject multiScoreP4;
  public TextMesh multiScoreP1Name;
  public TextMesh multiScoreP2Name;
  public TextMesh multiScoreP3Name;
  public TextMesh multiScoreP4Name;
  public TextMesh multiScoreP1Text;
  public TextMesh multiScoreP2Text;
  public TextMesh multiScoreP3Text;
  public TextMesh multiScoreP4Text;
  public GameObject multiScoreContinue;
  public GameObject multiScoreP1FX;
  public GameObject multiScoreP2FX;
  public GameObject multiScoreP3FX;
  public GameObject multiScoreP4FX;
  public TextMesh multiScoreTitle;
  
  /// <summary>
  /// Locks the cursor and player input and hides the HUD before the results sequence; only the
  /// first line of l is used as the title.
  /// </summary>
  public void EndLevel(string l)
  {
    gameMgr.selfPlayer.GetComponent<PlayerControl>().noCursor = true;
    gameMgr.disablePlayerInput = true;
    DisableGamePlayUI();
    StartCoroutine(EndSequence(l));
  }
  
  /// <summary>
  /// The first branch runs when no GameParams object exists or the game is not co-op, and shows the
  /// local player's stats; the else branch shows the co-op standings. Best score and time are saved
  /// only when GameParams exists and co-op is off. Both branches widen the start camera from 40 to
  /// 60 over 1 s through the CamFov callback and spin the main camera one full turn every 160 s in
  /// a loop, which ResetCam later stops.
  /// </summary>
  private IEnumerator EndSequence(string l)
  {
    if(GameObject.Find("GameParams") && !GameObject.Find("GameParams").GetComponent<GameParams>().coop || !GameObject.Find("GameParams"))
    {
      MyCharacter self = gameMgr.selfPlayer.GetComponent<MyCharacter>();
      int mission = gameMgr.currentLevel;
      
      if(GameObject.Find("GameParams") && !GameObject.Find("GameParams").GetComponent<GameParams>().coop)
      {
        self.saveBestScore(mission);
        self.saveBestTime(mission);
      }

      camRot = Camera.main.gameObject.transform.rotation;
      startCam.fieldOfView = 40f;
      startCam.gameObject.SetActive(true);
      iTween.ValueTo(this.gameObject, iTween.Hash("name", "cam", "from", 40, "to", 60, "time", 1, "onupdate", "CamFov", "looptype", "none", "easetype", "linear"));
      
      
      // endLevelCompleted is still inactive here; it is activated two seconds later at the end of
      // the title reveal.
      iTween.ScaleFrom(endLevelCompleted, iTween.Hash("x", 14, "z", 14, "time", 0.3f, "easetype", "linear"));
      iTween.RotateBy(Camera.main.gameObject, iTween.Hash("y", 1, "time", 160, "looptype", "loop", "easetype", "linear"));

      yield return new WaitForSeconds(1f);
      endLevelUI.gameObject.SetActive(true);
      endLevelTitle.gameObject.SetActive(true);
      // Only the text before the first line break becomes the title.
      endLevelTitle.text = l.Split('\n')[0];
      iTween.FadeFrom(endLevelTitle.gameObject, iTween.Hash("alpha", 0, "time", 2));
      yield return new WaitForSeconds(2f);
      endLevelCompleted.gameObject.SetActive(true);
      // Each stat row reveals its label with a 0.5 s fade-in, then 0.1 s later its value pops in
      // with a bounce, and the next row follows 0.1 s after that.
      float lapse = 0.1f;
      
      endLevelScoreLabels[0].gameObject.SetActive(true);
      endLevelScoreLabels[0].text = "SCORE";
      iTween.FadeFrom(endLevelScoreLabels[0].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
      yield return new WaitForSeconds(lapse);
      endLevelScoreValues[0].gameObject.SetActive(true);
      // Thousands are grouped and the comma then replaced with a space; under an English culture
      // 1234567 becomes "1 234 567".
      string fString = string.Format("{0:#,0}", self.GetScore());
      fString = fString.Replace(',', ' ');
      endLevelScoreValues[0].text = fString;
      iTween.ScaleFrom(endLevelScoreValues[0].gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.2f, "easetype", "easeOutBounce"));
      yield return new WaitForSeconds(lapse);
      
      endLevelScoreLabels[1].gameObject.SetActive(true);
      endLevelScoreLabels[1].text = "DEATH";
      if(PlayerPrefs.GetString("lang") == "fr")
      {
      	endLevelScoreLabels[1].text = "MORT";
      }
      iTween.FadeFrom(endLevelScoreLabels[1].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
      yield return new WaitForSeconds(lapse);
      endLevelScoreValues[1].gameObject.SetActive(true);
      endLevelScoreValues[1].text = self.nDeath.ToString();
      iTween.ScaleFrom(endLevelScoreValues[1].gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.2f, "easetype", "easeOutBounce"));
      
      // The no-death achievement is set and stored only when the player has zero deaths and a
      // scene object named "Steam" exists.
      if(self.nDeath == 0 && GameObject.Find("Steam"))
      {
        Steamworks.SteamUserStats.SetAchievement("ACH_NODEATH");
        Steamworks.SteamUserStats.StoreStats();
      }
      yield return new WaitForSeconds(lapse);
      
      endLevelScoreLabels[2].gameObject.SetActive(true);
      endLevelScoreLabels[2].text = "HIGHEST x";
      if(PlayerPrefs.GetString("lang") == "fr")
      {
      	endLevelScoreLabels[2].text = "MEILLEUR x";
      }
      iTween.FadeFrom(endLevelScoreLabels[2].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
      yield return new WaitForSeconds(lapse);   
      endLevelScoreValues[2].gameObject.SetActive(true);
      endLevelScoreValues[2].text = self.highestCombo.ToString();
      iTween.ScaleFrom(endLevelScoreValues[2].gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.2f, "easetype", "easeOutBounce"));
      yield return new WaitForSeconds(lapse);

      endLevelScoreLabels[3].gameObject.SetActive(true);
      endLevelScoreLabels[3].text = "TIME";
      if(PlayerPrefs.GetString("lang") == "fr")
      {
      	endLevelScoreLabels[3].text = "TEMPS";
      }
      iTween.FadeFrom(endLevelScoreLabels[3].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
      yield return new WaitForSeconds(lapse); 
      endLevelScoreValues[3].gameObject.SetActive(true);
			// Seconds become hh:mm:ss with days dropped: 3725 seconds shows "01:02:05".
			System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(self.GetTime());
    	endLevelScoreValues[3].text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);	
      iTween.ScaleFrom(endLevelScoreValues[3].gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.2f, "easetype", "easeOutBounce"));
      yield return new WaitForSeconds(lapse);
      
      endLevelScoreLabels[4].gameObject.SetActive(true);
      endLevelScoreLabels[4].text = "MONEY";
      if(PlayerPrefs.GetString("lang") == "fr")
      {
      	endLevelScoreLabels[4].text = "ARGENT";
      }
      iTween.FadeFrom(endLevelScoreLabels[4].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
      yield return new WaitForSeconds(lapse);
      endLevelScoreValues[4].gameObject.SetActive(true);
      int moneyEarned = gameMgr.selfPlayer.GetComponent<CharController>().totalCheckpointMoneyEarned;
      endLevelScoreValues[4].text = moneyEarned.ToString();
      iTween.ScaleFrom(endLevelScoreValues[4].gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.2f, "easetype", "easeOutBounce"));
      yield return new WaitForSeconds(lapse);

      endLevelScoreLabels[5].gameObject.SetActive(true);
      endLevelScoreLabels[5].text = "ACCURACY";
      if(PlayerPrefs.GetString("lang") == "fr")
      {
      	endLevelScoreLabels[5].text = "PRECISION";
      }
      iTween.FadeFrom(endLevelScoreLabels[5].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
      yield return new WaitForSeconds(lapse); 
      endLevelScoreValues[5].gameObject.SetActive(true);
      // One decimal place: an accuracy of 87.26 shows "87.3 %".
      endLevelScoreValues[5].text = self.getAccuracy().ToString("F1") + " %";  
      iTween.ScaleFrom(endLevelScoreValues[5].gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.2f, "easetype", "easeOutBounce"));     
      yield return new WaitForSeconds(lapse);
    	
      endLevelScoreLabels[6].gameObject.SetActive(true);
      endLevelScoreLabels[6].text = "BEST SCORE";
      if(PlayerPrefs.GetString("lang") == "fr")
      {
      	endLevelScoreLabels[6].text = "MEILLEUR SCORE";
      }
      iTween.FadeFrom(endLevelScoreLabels[6].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
      yield return new WaitForSeconds(lapse);
      endLevelScoreValues[6].gameObject.SetActive(true);
      string fString2 = string.Format("{0:#,0}", self.GetBestScore(mission));
      fString2 = fString2.Replace(',', ' ');
      endLevelScoreValues[6].text = fString2;
      iTween.ScaleFrom(endLevelScoreValues[6].gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.2f, "easetype", "easeOutBounce"));
      yield return new WaitForSeconds(lapse);
      
      endLevelScoreLabels[7].gameObject.SetActive(true);
      endLevelScoreLabels[7].text = "BEST TIME";
      if(PlayerPrefs.GetString("lang") == "fr")
      {
      	endLevelScoreLabels[7].text = "MEILLEUR TEMPS";
      }
      iTween.FadeFrom(endLevelScoreLabels[7].gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
      yield return new WaitForSeconds(lapse);
      endLevelScoreValues[7].gameObject.SetActive(true);
			System.TimeSpan timeSpanB = System.TimeSpan.FromSeconds(self.GetBestTime (mission));
    	endLevelScoreValues[7].text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpanB.Hours, timeSpanB.Minutes, timeSpanB.Seconds);
      iTween.ScaleFrom(endLevelScoreValues[7].gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.2f, "easetype", "easeOutBounce"));
      yield return new WaitForSeconds(lapse);
      
      yield return new WaitForSeconds(0.5f);

      
      endLevelContinue.gameObject.SetActive(true);
      
      
      // Waits for a fresh key or button press before continuing.
      while(!Input.anyKeyDown)
      {
        yield return 0;
      }

      // Only the server starts the next level; clients just show a localized waiting message.
      if(Network.isServer)
      {
        GameObject.Find("GameManager").GetComponent<GameManager>().StartNextLevel();
      }
      else
      {
        endLevelContinue.text = "Waiting for server";
        if(PlayerPrefs.GetString("lang") == "fr")
        {
        	endLevelContinue.text = "En attente du serveur";
        }
        endLevelContinue.gameObject.SetActive(true);
      }
    }
    else
    {
      // Winner effects are hidden first so only the new winner lights up, and the solo results
      // panel is hidden before the standings appear.
      multiScoreP1FX.SetActive(false);
      multiScoreP2FX.SetActive(false);
      multiScoreP3FX.SetActive(false);
      multiScoreP4FX.SetActive(false);
      camRot = Camera.main.gameObject.transform.rotation;
      startCam.fieldOfView = 40f;
      startCam.gameObject.SetActive(true);
      iTween.ValueTo(this.gameObject, iTween.Hash("name", "cam", "from", 40, "to", 60, "time", 1, "onupdate", "CamFov", "looptype", "none", "easetype", "linear"));
      iTween.RotateBy(Camera.main.gameObject, iTween.Hash("y", 1, "time", 160, "looptype", "loop", "easetype", "linear"));

      yield return new WaitForSeconds(1f);
      foreach(TextMesh t in endLevelScoreLabels)
      {
        t.gameObject.SetActive(false);
      }
      foreach(TextMesh t in endLevelScoreValues)
      {
        t.gameObject.SetActive(false);
      }
      endLevelContinue.gameObject.SetActive(false);
      endLevelTitle.gameObject.SetActive(false);
      endLevelCompleted.gameObject.SetActive(false);
      endLevelUI.gameObject.SetActive(false);
      multiScore.SetActive(true);
      multiScoreTitle.text = l.Split('\n')[0] + " STANDINGS";
      if(PlayerPrefs.GetString("lang") == "fr")
      {
      	multiScoreTitle.text = l.Split('\n')[0] + " RESULTATS";
      }
      
      int score1 = 0;
      int score2 = 0;
      int score3 = 0;
      int score4 = 0;
      // Each entry must carry "id" (1 to 4), "score" as an int and "name" as a string. A present
      // player's panel starts at "0" and scale zero and grows to 0.66; names longer than eight
      // characters are cut, so "ABCDEFGHIJ" shows "ABCDEFGH".
      foreach(Hashtable h in gameMgr.multiScoresToDisplay)
      {
        if((int)h["id"] == 1)
        {
          score1 = (int)h["score"];
          multiScoreP1.SetActive(true);
          multiScoreP1.transform.localScale = Vector3.zero;
          multiScoreP1Text.gameObject.SetActive(true);
          multiScoreP1Text.text = "0";
          string n1 = (string)h["name"];
          if(n1.Length > 8)
          {
            n1 = n1.Substring(0, 8);
          }
          multiScoreP1Name.text = n1;
          iTween.ScaleTo(multiScoreP1, iTween.Hash("scale", new Vector3(0.66f, 0.66f, 0.66f), "time", 0.2f, "easetype", iTween.EaseType.easeInOutElastic));
        }
        else if((int)h["id"] == 2)
        {
          score2 = (int)h["score"];
          multiScoreP2.SetActive(true);
          multiScoreP2.transform.localScale = Vector3.zero;
          multiScoreP2Text.gameObject.SetActive(true);
          multiScoreP2Text.text = "0";
          string n2 = (string)h["name"];
          if(n2.Length > 8)
          {
            n2 = n2.Substring(0, 8);
          }
          multiScoreP2Name.text = n2;
          iTween.ScaleTo(multiScoreP2, iTween.Hash("scale", new Vector3(0.66f, 0.66f, 0.66f), "time", 0.2f, "easetype", iTween.EaseType.easeInOutElastic));
        }
        else if((int)h["id"] == 3)
        {
          score3 = (int)h["score"];
          multiScoreP3.SetActive(true);
          multiScoreP3.transform.localScale = Vector3.zero;
          multiScoreP3Text.gameObject.SetActive(true);
          multiScoreP3Text.text = "0";
          string n3 = (string)h["name"];
          if(n3.Length > 8)
          {
            n3 = n3.Substring(0, 8);
          }
          multiScoreP3Name.text = n3;
          iTween.ScaleTo(multiScoreP3, iTween.Hash("scale", new Vector3(0.66f, 0.66f, 0.66f), "time", 0.2f, "easetype", iTween.EaseType.easeInOutElastic));
        }
        else if((int)h["id"] == 4)
        {
          score4 = (int)h["score"];
          multiScoreP4.SetActive(true);
          multiScoreP4.transform.localScale = Vector3.zero;
          multiScoreP4Text.gameObject.SetActive(true);
          multiScoreP4Text.text = "0";
          string n4 = (string)h["name"];
          if(n4.Length > 8)
          {
            n4 = n4.Substring(0, 8);
          }
          multiScoreP4Name.text = n4;
          iTween.ScaleTo(multiScoreP4, iTween.Hash("scale", new Vector3(0.66f, 0.66f, 0.66f), "time", 0.2f, "easetype", iTween.EaseType.easeInOutElastic));
        }
      }
      
      // Strict greater-than means ties go to the lower player number and absent players count as
      // zero; scores 500, 800, 800, 0 make player 2 the winner.
      int winnerp = 1;
      int highest = score1;
      if(score2 > highest)
      {
        winnerp = 2;
        highest = score2;
      }
      if(score3 > highest)
      {
        winnerp = 3;
        highest = score3;
      }
      if(score4 > highest)
      {
        winnerp = 4;
        highest = score4;
      }

      // Scores are revealed one active panel at a time, one second apart, before the winner effect
      // appears.
      yield return new WaitForSeconds(1f);
      if(multiScoreP1.activeSelf)
      {
        string s = string.Format("{0:#,0}", score1);
        s = s.Replace(',', ' ');
        multiScoreP1Text.text = s;
        iTween.ScaleFrom(multiScoreP1Text.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.easeInOutElastic));
        yield return new WaitForSeconds(1f);
      }
      if(multiScoreP2.activeSelf)
      {
        string s = string.Format("{0:#,0}", score2);
        s = s.Replace(',', ' ');
        multiScoreP2Text.text = s;
        iTween.ScaleFrom(multiScoreP2Text.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.easeInOutElastic));
        yield return new WaitForSeconds(1f);
      }
      if(multiScoreP3.activeSelf)
      {
        string s = string.Format("{0:#,0}", score3);
        s = s.Replace(',', ' ');
        multiScoreP3Text.text = s;
        iTween.ScaleFrom(multiScoreP3Text.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.easeInOutElastic));
        yield return new WaitForSeconds(1f);
      }
      if(multiScoreP4.activeSelf)
      {
        string s = string.Format("{0:#,0}", score4);
        s = s.Replace(',', ' ');
        multiScoreP4Text.text = s;
        iTween.ScaleFrom(multiScoreP4Text.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.easeInOutElastic));
        yield return new WaitForSeconds(1f);
      }
      
      if(winnerp == 1)
      {
        multiScoreP1FX.SetActive(true);
      }
      else if(winnerp == 2)
      {
        multiScoreP2FX.SetActive(true);
      }
      else if(winnerp == 3)
      {
        multiScoreP3FX.SetActive(true);
      }
      else if(winnerp == 4)
      {
        multiScoreP4FX.SetActive(true);
      }
      
      // After four seconds only the server gets the continue prompt and starts the next level on a
      // key press; clients show the waiting message.
      yield return new WaitForSeconds(4f);
      if(Network.isServer)
      {
      	multiScoreContinue.SetActive(true);
        while(!Input.anyKeyDown)
        {
          yield return 0;
        }
        GameObject.Find("GameManager").GetComponent<GameManager>().StartNextLevel();
      }
      else
      {
        endLevelContinue.text = "Waiting for server";
        if(PlayerPrefs.GetString("lang") == "fr")
        {
        	endLevelContinue.text = "En attente du serveur";
        }
        endLevelContinue.gameObject.SetActive(true);
      }
    }
    

    
  }
  
  
  public GameObject endSeqLogo;
  public GameObject endSeqthanks;
  public GameObject endSeqCredit;
  
  public GameObject credit1;
  public GameObject credit2;
  public GameObject credit3;
  
  public GameObject tamlogo;
  public GameObject hard;
  
  /// <summary>
  /// Locks cursor and input, then starts the credits sequence by name with the unlock flag as its
  /// argument.
  /// </summary>
  public void EndGameSequence(bool hardUnlock)
  {
    gameMgr.selfPlayer.GetComponent<PlayerControl>().noCursor = true;
    gameMgr.disablePlayerInput = true;
    StartCoroutine("SEQEndGameSequence", hardUnlock);
  }
  
  /// <summary>
  /// Counter for movieSEQ, incremented once per path.
  /// </summary>
  int movieseq;
  /// <summary>
  /// Turns on terrain zones 0 to 29, so at least 30 are required, sets up light, train and clouds,
  /// then loops forever. Every 21 s the camera follows a new empty object moved along the next
  /// "cinePath" over 20 s. The count runs 1 to 10; at 11 it resets to 1 and plays "cinePath01"
  /// again, so the paths cycle in order.
  /// </summary>
  public IEnumerator movieSEQ()
  {
    gameMgr.TerrainZones[0].SetActive(true);
    gameMgr.TerrainZones[1].SetActive(true);
    gameMgr.TerrainZones[2].SetActive(true);
    gameMgr.TerrainZones[3].SetActive(true);
    gameMgr.TerrainZones[4].SetActive(true);
    gameMgr.TerrainZones[5].SetActive(true);
    gameMgr.TerrainZones[6].SetActive(true);
    gameMgr.TerrainZones[7].SetActive(true);
    gameMgr.TerrainZones[8].SetActive(true);
    gameMgr.TerrainZones[9].SetActive(true);
    gameMgr.TerrainZones[10].SetActive(true);
    gameMgr.TerrainZones[11].SetActive(true);
    gameMgr.TerrainZones[12].SetActive(true);
    gameMgr.TerrainZones[13].SetActive(true);
    gameMgr.TerrainZones[14].SetActive(true);
    gameMgr.TerrainZones[15].SetActive(true);
    gameMgr.TerrainZones[16].SetActive(true);
    gameMgr.TerrainZones[17].SetActive(true);
    gameMgr.TerrainZones[18].SetActive(true);
    gameMgr.TerrainZones[19].SetActive(true);
    gameMgr.TerrainZones[20].SetActive(true);
    gameMgr.TerrainZones[21].SetActive(true);
    gameMgr.TerrainZones[22].SetActive(true);
    gameMgr.TerrainZones[23].SetActive(true);
    gameMgr.TerrainZones[24].SetActive(true);
    gameMgr.TerrainZones[25].SetActive(true);
    gameMgr.TerrainZones[26].SetActive(true);
    gameMgr.TerrainZones[27].SetActive(true);
    gameMgr.TerrainZones[28].SetActive(true);
    gameMgr.TerrainZones[29].SetActive(true);
    
    gameMgr.lightScript.light.transform.localEulerAngles = new Vector3(36.2304f, 147.223f, 57.46494f);  
    gameMgr.lvl7Train.SetActive(true);
    gameMgr.lightScript.light.enabled = true;
    gameMgr.lightScript.EnableCloud();
		
    yield return new WaitForSeconds(0.1f);
    while(true)
    {
    	movieseq ++;
    	int i = movieseq;
      Vector3[] path = null;
      if(i == 1){path = iTweenPath.GetPath("cinePath01");}
      if(i == 2){path = iTweenPath.GetPath("cinePath02");}
      if(i == 3){path = iTweenPath.GetPath("cinePath03");}
      if(i == 4){path = iTweenPath.GetPath("cinePath04");}
      if(i == 5){path = iTweenPath.GetPath("cinePath05");}
      if(i == 6){path = iTweenPath.GetPath("cinePath06");}
      if(i == 7){path = iTweenPath.GetPath("cinePath07");}
      if(i == 8){path = iTweenPath.GetPath("cinePath08");}
      if(i == 9){path = iTweenPath.GetPath("cinePath09");}
      if(i == 10){path = iTweenPath.GetPath("cinePath10");}
      else if(i > 10){movieseq = 1; path = iTweenPath.GetPath("cinePath01");}
      GameObject dummy = new GameObject();
      dummy.transform.position = path[0];
      Camera.main.GetComponent<CamFollow>().target = dummy.transform;
      iTween.MoveTo(dummy, iTween.Hash("path", path, "time", 20, "easetype", iTween.EaseType.linear));
      yield return new WaitForSeconds(21);
    }
  }
  
  
  /// <summary>
  /// Clears both result panels and resets the camera, then hands the player to navigation: control
  /// and motor are disabled, a NavMeshAgent is added, warped to the current position and sent to a
  /// fixed point while the run animation plays. The camera follows an empty object along "endPath"
  /// for 120 s while timed fades show the unlock notice, thanks, logo and credit cards.
  /// </summary>
  public IEnumerator SEQEndGameSequence(bool hardUnlock)
  {
    ResetCam();
    multiScore.SetActive(false);
    multiScoreP1.SetActive(false);
    multiScoreP2.SetActive(false);
    multiScoreP3.SetActive(false);
    multiScoreP4.SetActive(false);
    multiScoreP1Text.gameObject.SetActive(false);
    multiScoreP2Text.gameObject.SetActive(false);
    multiScoreP3Text.gameObject.SetActive(false);
    multiScoreP4Text.gameObject.SetActive(false);
    multiScoreContinue.SetActive(false);
    
    
    foreach(TextMesh t in endLevelScoreLabels)
    {
      t.gameObject.SetActive(false);
    }
    foreach(TextMesh t in endLevelScoreValues)
    {
      t.gameObject.SetActive(false);
    }
    endLevelContinue.gameObject.SetActive(false);
    endLevelTitle.gameObject.SetActive(false);
    endLevelCompleted.gameObject.SetActive(false);
    endLevelUI.gameObject.SetActive(false);
    
    startCam.gameObject.SetActive(true);
    iTween.ValueTo(this.gameObject, iTween.Hash("name", "cam", "from", 40, "to", 60, "time", 1, "onupdate", "CamFov", "looptype", "none", "easetype", "linear"));

    gameMgr.selfPlayer.GetComponent<PlayerControl>().enabled = false;
    
    gameMgr.selfPlayer.GetComponent<CharController>().anim.SetFloat("Speed", 1f);
    gameMgr.selfPlayer.GetComponent<CharacterMotorC>().enabled = false;
    gameMgr.selfPlayer.AddComponent<NavMeshAgent>();
    gameMgr.selfPlayer.GetComponent<NavMeshAgent>().baseOffset = 0;
    gameMgr.selfPlayer.GetComponent<NavMeshAgent>().height = 2;
    gameMgr.selfPlayer.GetComponent<NavMeshAgent>().radius = 0.5f;
    // Warping to the current position places the new agent on the navigation mesh before it is
    // given a destination.
    gameMgr.selfPlayer.GetComponent<NavMeshAgent>().Warp(gameMgr.selfPlayer.transform.position);
    gameMgr.selfPlayer.GetComponent<NavMeshAgent>().updatePosition = true;
    gameMgr.selfPlayer.GetComponent<NavMeshAgent>().updateRotation = true;
    gameMgr.selfPlayer.GetComponent<NavMeshAgent>().SetDestination(new Vector3(238, 5, 254));

    GameObject dummy = new GameObject();
    Vector3[] path = iTweenPath.GetPath("endPath");
    dummy.transform.position = path[0];
    Camera.main.GetComponent<CamFollow>().target = dummy.transform;
    iTween.MoveTo(dummy, iTween.Hash("path", path, "time", 120, "easetype", iTween.EaseType.easeInOutSine));
    
    yield return new WaitForSeconds(2);
    // The unlock notice fades in only when hardUnlock is true.
    if(hardUnlock)
    {
      hard.SetActive(true);    
      iTween.FadeFrom(hard, iTween.Hash("alpha", 0f, "time", 1.5f));
    }
    
    yield return new WaitForSeconds(8);
    iTween.FadeTo(hard, iTween.Hash("alpha", 0f, "time", 1.5f));
    endSeqthanks.SetActive(true);
    iTween.FadeFrom(endSeqthanks, iTween.Hash("alpha", 0f, "time", 1.5f));
    yield return new WaitForSeconds(3);
    endSeqLogo.SetActive(true);
    iTween.FadeFrom(endSeqLogo, iTween.Hash("alpha", 0f, "time", 1.5f));
    
    yield return new WaitForSeconds(10);
    iTween.FadeTo(endSeqthanks, iTween.Hash("alpha", 0f, "time", 1.5f));
    iTween.FadeTo(endSeqLogo, iTween.Hash("alpha", 0f, "time", 1.5f));
    yield return new WaitForSeconds(4);
    
    credit1.SetActive(true);
    credit2.SetActive(true);
    
    // Every credit card starts turned 110 degrees about y with its new text, then rotates to face
    // front over 0.5 s, the second line half a second after the first; turning back to 110 degrees
    // hides it again.
    credit1.transform.eulerAngles = new Vector3(0, 110f, 0);
    credit2.transform.eulerAngles = new Vector3(0, 110f, 0);
    credit1.GetComponent<TextMesh>().text = "ART";
    credit2.GetComponent<TextMesh>().text = "ALEX MORIN";
    iTween.RotateTo(credit1, iTween.Hash("y", 0f, "time", 0.5f));
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    
    yield return new WaitForSeconds(4f);
    iTween.RotateTo(credit1, iTween.Hash("y", 110f, "time", 0.5f));
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    
    yield return new WaitForSeconds(4f);
    
    credit1.transform.eulerAngles = new Vector3(0, 110f, 0);
    credit2.transform.eulerAngles = new Vector3(0, 110f, 0);
    credit1.GetComponent<TextMesh>().text = "CODE";
    credit2.GetComponent<TextMesh>().text = "JULES BERTIN";
    iTween.RotateTo(credit1, iTween.Hash("y", 0f, "time", 0.5f));
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    
    yield return new WaitForSeconds(4f);
    iTween.RotateTo(credit1, iTween.Hash("y", 110f, "time", 0.5f));
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    
    yield return new WaitForSeconds(4f);
    
    credit1.transform.eulerAngles = new Vector3(0, 110f, 0);
    credit2.transform.eulerAngles = new Vector3(0, 110f, 0);
    credit1.GetComponent<TextMesh>().text = "IN-GAME MUSIC BY";
    credit2.GetComponent<TextMesh>().text = "SAM PORTER";
    // credit3 shows a third line one second after the pair turns in and is hidden four seconds
    // later.
    credit3.GetComponent<TextMesh>().text = "audiojungle.net/user/SamPorter";
    iTween.RotateTo(credit1, iTween.Hash("y", 0f, "time", 0.5f));
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(1);
    credit3.SetActive(true);
    yield return new WaitForSeconds(4f);
    credit3.SetActive(false);
    iTween.RotateTo(credit1, iTween.Hash("y", 110f, "time", 0.5f));
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    
    yield return new WaitForSeconds(4f);
    credit1.transform.eulerAngles = new Vector3(0, 110f, 0);
    credit2.transform.eulerAngles = new Vector3(0, 110f, 0);
    credit1.GetComponent<TextMesh>().text = "TITLE MUSIC BY";
    credit2.GetComponent<TextMesh>().text = "ERIK LUND";
    credit3.GetComponent<TextMesh>().text = "www.eriklund.example";
    iTween.RotateTo(credit1, iTween.Hash("y", 0f, "time", 0.5f));
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(1);
    credit3.SetActive(true);
    yield return new WaitForSeconds(4f);
    credit3.SetActive(false);
    iTween.RotateTo(credit1, iTween.Hash("y", 110f, "time", 0.5f));
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));

    yield return new WaitForSeconds(4f);
    credit1.transform.eulerAngles = new Vector3(0, 110f, 0);
    credit2.transform.eulerAngles = new Vector3(0, 110f, 0);
    credit1.GetComponent<TextMesh>().text = "GAME TRAILER BY";
    credit2.GetComponent<TextMesh>().text = "TOM WEBER";
    iTween.RotateTo(credit1, iTween.Hash("y", 0f, "time", 0.5f));
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(4f);
    iTween.RotateTo(credit1, iTween.Hash("y", 110f, "time", 0.5f));
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(4f);
    
    iTween.RotateTo(credit1, iTween.Hash("y", 110f, "time", 0.5f));
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(4f);
    credit1.transform.eulerAngles = new Vector3(0, 110f, 0);
    credit2.transform.eulerAngles = new Vector3(0, 110f, 0);
    credit1.GetComponent<TextMesh>().text = "TEST";
    credit2.GetComponent<TextMesh>().text = "PAUL GIRARD";
    iTween.RotateTo(credit1, iTween.Hash("y", 0f, "time", 0.5f));
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    // Under one heading only the second line flips: it turns away, its text changes one second
    // later, and it turns back, cycling names roughly every three seconds.
    yield return new WaitForSeconds(2);
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(1);
    credit2.GetComponent<TextMesh>().text = "TOM WEBER";
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(2);
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(1);
    credit2.GetComponent<TextMesh>().text = "LUC MORIN";
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(2);
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(1);
    credit2.GetComponent<TextMesh>().text = "ANDRE DUVAL";
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(2);
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(1);
    credit2.GetComponent<TextMesh>().text = "NOEL FABRE";
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(2);
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(1);
    credit2.GetComponent<TextMesh>().text = "HUGO LEROY";
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    

    yield return new WaitForSeconds(4f);
    credit1.transform.eulerAngles = new Vector3(0, 110f, 0);
    credit2.transform.eulerAngles = new Vector3(0, 110f, 0);
    credit1.GetComponent<TextMesh>().text = "SPECIAL THANKS";
    credit2.GetComponent<TextMesh>().text = "LINA";
    iTween.RotateTo(credit1, iTween.Hash("y", 0f, "time", 0.5f));
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(2);
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(1);
    credit2.GetComponent<TextMesh>().text = "CLARA";
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(2);
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(1);
    credit2.GetComponent<TextMesh>().text = "SOPHIE";
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(2);
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(1);
    credit2.GetComponent<TextMesh>().text = "KESTREL";
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(2);
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    yield return new WaitForSeconds(1);
    credit2.GetComponent<TextMesh>().text = "NIMBUS";
    iTween.RotateTo(credit2, iTween.Hash("y", 0f, "time", 0.5f, "delay", 0.5f));
    
    yield return new WaitForSeconds(2f);
    iTween.RotateTo(credit1, iTween.Hash("y", 110f, "time", 0.5f));
    iTween.RotateTo(credit2, iTween.Hash("y", 110f, "time", 0.5f, "delay", 0.5f));
    
    yield return new WaitForSeconds(4f);
    tamlogo.SetActive(true);
    iTween.FadeFrom(tamlogo, iTween.Hash("alpha", 0f, "time", 1.5f));
    
    // After the final logo a key press disconnects, clears the look flag, destroys GameParams and
    // loads the "menew" scene.
    while(!Input.anyKeyDown)
    {
      yield return 0;
    }
    gameMgr.selfPlayer.GetComponent<PlayerControl>().sendLookBool = false;
    Network.Disconnect();
    Destroy(GameObject.Find("GameParams"));
    Application.LoadLevel("menew");
  }
  
  
  
  
  /// <summary>
  /// Stops every tween on the main camera, including the end-screen spin, restores the saved
  /// rotation and sets the follow height to 15. EnableGamePlayUI calls it, so re-enabling the HUD
  /// always snaps the camera back.
  /// </summary>
  public void ResetCam()
  {
		iTween.Stop(Camera.main.gameObject); 
    Camera.main.gameObject.transform.rotation = camRot;
    Camera.main.GetComponent<CamFollow>().height = 15;
    gameMgr.selfPlayer.GetComponent<CharController>().PlayerCheckCamDistance();
  }

  /// <summary>
  /// Raises the main camera's fog density from 0 to 4 at 10 per second, about 0.4 s, then pins it
  /// at exactly 4 because the last step overshoots.
  /// </summary>
  private IEnumerator EnableFog()
  {
    Camera.main.GetComponent<GlobalFog>().enabled = true;
    Camera.main.GetComponent<GlobalFog>().globalDensity = 0;
    while(Camera.main.GetComponent<GlobalFog>().globalDensity < 4)
    {
      Camera.main.GetComponent<GlobalFog>().globalDensity += Time.deltaTime * 10;
      yield return 0;
    }  
    Camera.main.GetComponent<GlobalFog>().globalDensity = 4;
  }
  
  /// <summary>
  /// Shows a fully opaque black plane at once (a zero-time fade) with fog off and a localized
  /// connecting message.
  /// </summary>
  public void Connecting()
  {
    blackPlane.SetActive(true);
    Camera.main.GetComponent<GlobalFog>().enabled = false;
    iTween.FadeTo(blackPlane, iTween.Hash("alpha", 1, "time", 0));
    connectInfo.text = "connecting to server...";
    if(PlayerPrefs.GetString("lang") == "fr")
    {
      connectInfo.text = "connexion au serveur...";
    }
    
    connectInfo.gameObject.SetActive(true);
  }
  
  /// <summary>
  /// CamFov and MainCamFov are the onupdate targets of the iTween ValueTo calls, which iTween
  /// reaches by method name on this object, so renaming them silently stops those zooms.
  /// </summary>
  private void CamFov(float t)
  {
    startCam.fieldOfView = t;
  }
  
  private void MainCamFov(float t)
  {
    Camera.main.fieldOfView = t;
  }
  
  private void MainCamHeight(float t)
  {
    Camera.main.GetComponent<CamFollow>().height = t;
  }
  
  /// <summary>
  /// Started by name with StartSequence's Hashtable. After 3 s each dialog line fades in over 1 s,
  /// stays for 5 s and fades out; a null array counts as no lines.
  /// </summary>
  private IEnumerator Story(Hashtable h)
  {
    yield return new WaitForSeconds(3);
    string[] dialogs  = (string[])h["dialogs"];
    foreach(string s in dialogs ?? new string[0])
    {
	    intro.text = s;
	    intro.gameObject.SetActive(true);
	    intro.gameObject.renderer.material.color = Color.white;
	    iTween.FadeFrom(intro.gameObject, iTween.Hash("alpha", 0, "time", 1));
	    yield return new WaitForSeconds(5);
	    iTween.FadeTo(intro.gameObject, iTween.Hash("alpha", 0, "time", 1f));
    }
    yield return new WaitForSeconds(3);
  }
  
  /// <summary>
  /// Does nothing unless the intro is running. Otherwise it stops the intro coroutines by name and
  /// performs the same hand-over to gameplay as CutSceneSKipper, without the broadcast or the
  /// player remark.
  /// </summary>
  public void EmergencyCutIntro()
  {
    if(!inIntroSeq) return;
    inIntroSeq = false;
    StopCoroutine("StartSequence");
    StopCoroutine("Story");
    StopCoroutine("CutSceneSKipper");
    blackPlane.SetActive(false);
    Camera.main.GetComponent<GlobalFog>().enabled = true;
    // The fog ramp only runs when the "QualityIndex" preference is above zero.
    if(PlayerPrefs.GetInt("QualityIndex") > 0)
    {
      StartCoroutine(EnableFog());
    }
    Camera.main.GetComponent<CamFollow>().target = gameMgr.selfPlayer.gameObject.transform;
    missionTitle3D.gameObject.SetActive(false);
    startCam.gameObject.SetActive(false);
    GameObject.Find("GameManager").GetComponent<GameManager>().EnableGameUI();
    EnableGamePlayUI();
    if(!gameUiEnabled)
    {
      GameObject.Find("GameManager").GetComponent<GameManager>().EnableGameUI();
      EnableGamePlayUI();
    }

    firstStart = false;
    hideAimCursor = false;
    noEsc = false;
    gameMgr.selfPlayer.GetComponent<PlayerControl>().noCursor = false;
    gameMgr.selfPlayer.GetComponent<CharController>().UpdateAmmoDisplay();
    gameMgr.selfPlayer.GetComponent<CharController>().PlayerCheckCamDistance();
  }
  
  /// <summary>
  /// Ignores input for the first 3 s of the intro, then ends it as soon as any key is held; anyKey
  /// also counts a key held from before. A client also asks GameManager to broadcast the cut.
  /// Stopping StartSequence skips its tail, so this coroutine restores the HUD, camera target,
  /// cursor and flags itself.
  /// </summary>
  private IEnumerator CutSceneSKipper(Hashtable h)
  {
    yield return new WaitForSeconds(3);
    while(!Input.anyKey)
    {
      yield return null;
    }
    
    if(!Network.isServer)
    {
      gameMgr.BroadCastCutIntro();
    }
    
    StopCoroutine("StartSequence");
    StopCoroutine("Story");
    blackPlane.SetActive(false);
    Camera.main.GetComponent<GlobalFog>().enabled = true;
    if(PlayerPrefs.GetInt("QualityIndex") > 0)
    {
      StartCoroutine(EnableFog());
    }
    Camera.main.GetComponent<CamFollow>().target = gameMgr.selfPlayer.gameObject.transform;
    missionTitle3D.gameObject.SetActive(false);
    startCam.gameObject.SetActive(false);
    GameObject.Find("GameManager").GetComponent<GameManager>().EnableGameUI();
    EnableGamePlayUI();
    if(!gameUiEnabled)
    {
      GameObject.Find("GameManager").GetComponent<GameManager>().EnableGameUI();
      EnableGamePlayUI();
    }
    
    // When the level has a start remark, a skip replaces it with a random dismissive line;
    // Random.Range with integers excludes the upper bound, so any of the eight phrases can be
    // picked.
    if((string)h["sayonstart"] != string.Empty)
    {
      string[] phrases = new string[] {"Whatever", "Who cares?", "I've heard that story before", "I was in a hurry", "hmm, deja vu", "I had no time for stories", "Been there, done that", "I had better things to do"}; 
      if(PlayerPrefs.GetString("lang") == "fr")
      {
      	phrases = new string[] {"Peu importe", "On s'en fiche", "J'ai deja entendu ca quelque part", "J'etais presse", "Hmm, on me l'a deja faite celle la", "J'ai pas le temps pour du bla bla", "Ca n'a pas de secret pour moi", "J'ai mieux a faire"}; 
      }
      
      StartCoroutine("PlayerSay", phrases[Random.Range(0, phrases.Length)]);
    }

    firstStart = false;
    hideAimCursor = false;
    noEsc = false;
    gameMgr.selfPlayer.GetComponent<PlayerControl>().noCursor = false;
    gameMgr.selfPlayer.GetComponent<CharController>().UpdateAmmoDisplay();
    inIntroSeq = false;
    gameMgr.selfPlayer.GetComponent<CharController>().PlayerCheckCamDistance();
    yield return null;
  }

  public TextMesh missionTitle3D;
  /// <summary>
  /// Secondary camera used during intros and end screens; the CamFov tweens drive its field of
  /// view.
  /// </summary>
  public Camera startCam;
  public bool noEsc;
  public TextMesh intro;
  public GameObject textSizer;
  /// <summary>
  /// True while the level intro runs; EmergencyCutIntro checks it and every exit path clears it.
  /// </summary>
  public bool inIntroSeq;
  /// <summary>
  /// Intro length is 6 s plus 6 s per dialog line: three lines give 24 s. On a level start it
  /// blacks out the screen, flies the camera along "level" plus the level digit, shows the title
  /// and dialog, and then returns control. On a respawn it only clears the black plane and turns
  /// fog on. Both paths end by enabling the HUD and playing checkpoint feedback.
  /// </summary>
  private IEnumerator StartSequence(Hashtable h)
  {
    string[] d = (string[])h["dialogs"];
    int lenght = 6;
    if(d != null) { lenght += d.Length * 6; }
    connectInfo.gameObject.SetActive(false);
    bool isStart = (bool)h["start"];
    if(isStart)
    {
      inIntroSeq = true;
      noEsc = true;
      hideAimCursor = true;
      gameMgr.selfPlayer.GetComponent<PlayerControl>().noCursor = true;
      // The HUD camera is switched off for the intro and switched back on by EnableGamePlayUI.
      camera.enabled = false;
      intro.text = string.Empty;
      intro.gameObject.SetActive(false);
      blackPlane.SetActive(true);
      Camera.main.GetComponent<GlobalFog>().enabled = false;
      
      iTween.FadeTo(blackPlane, iTween.Hash("alpha", 1, "time", 0));
      yield return new WaitForSeconds(0.5f);

      GameObject dummy = new GameObject();
      // The path name is built from the level digit, for example "level2". Point 9 is replaced
      // with the player's position so the flight ends on the player, which needs a path of at
      // least ten points.
      Vector3[] path = iTweenPath.GetPath("level" + (int)h["leveldigit"]);
      dummy.transform.position = path[0];
      path[9] = gameMgr.selfPlayer.transform.position;
      Camera.main.GetComponent<CamFollow>().target = dummy.transform;
      iTween.MoveTo(dummy, iTween.Hash("path", path, "time", lenght, "easetype", iTween.EaseType.easeInOutSine));
      
	    intro.gameObject.SetActive(true);
	    StartCoroutine("Story", h);
			StartCoroutine("CutSceneSKipper", h);
    }
    else
    {
      blackPlane.SetActive(false);
      Camera.main.GetComponent<GlobalFog>().enabled = true;
    }
    
    string level = (string)h["level"];
    string obj = (string)h["obj"];
    // The objective type is unboxed as int and then cast back to the enum.
    CheckPoint.ObjectiveType o = (CheckPoint.ObjectiveType)(int)h["objtype"];
    int param = (int)h["p"];
    float paramOverride = (float)h["param"];
    
    if(isStart)
    {
      startCam.fieldOfView = 60f;
      startCam.gameObject.SetActive(true);
      
      iTween.Stop(missionTitle3D.gameObject);
      missionTitle3D.transform.position = missionTitleStartPos;
      missionTitle3D.text = level;
      missionTitle3D.gameObject.SetActive(true);
      // The title slides 6 units along world x over 11 s and fades in over 2 s, both starting at
      // length minus 5, then fades out from length minus 1; with 24 s that is 19 to 21 s in, 23 to
      // 25 s out.
      iTween.MoveBy(missionTitle3D.gameObject, iTween.Hash("x", 6, "time", 11, "easetype", iTween.EaseType.linear, "space", "world", "delay", lenght - 5));
      missionTitle3D.renderer.material.color = Color.white;
      iTween.FadeFrom(missionTitle3D.gameObject, iTween.Hash("alpha", 0, "time", 2f, "delay", lenght - 5));
      iTween.FadeTo(missionTitle3D.gameObject, iTween.Hash("alpha", 0, "time", 2f, "delay", lenght - 1));  
      
      Camera.main.GetComponent<GlobalFog>().enabled = false;
      iTween.FadeTo(blackPlane, iTween.Hash("alpha", 0, "time", 1.5f));
      
      if(PlayerPrefs.GetInt("QualityIndex") > 0)
      {
        StartCoroutine(EnableFog());
      }
      
      // Waits for the whole flight, then drops the black plane, returns the camera to the player
      // after another second, and narrows the start camera from 60 to 40 before handing over.
      yield return new WaitForSeconds(lenght);
      
      blackPlane.SetActive(false);
      yield return new WaitForSeconds(1);
      Camera.main.GetComponent<CamFollow>().target = gameMgr.selfPlayer.gameObject.transform;
      iTween.ValueTo(this.gameObject, iTween.Hash("name", "cam", "from", 60, "to", 40, "time", 1, "onupdate", "CamFov", "looptype", "none", "easetype", "linear"));
      yield return new WaitForSeconds(1);
      missionTitle3D.gameObject.SetActive(false);
      startCam.gameObject.SetActive(false);
      GameObject.Find("GameManager").GetComponent<GameManager>().EnableGameUI();
      EnableGamePlayUI();
    }

    if(!gameUiEnabled)
    {
      GameObject.Find("GameManager").GetComponent<GameManager>().EnableGameUI();
      EnableGamePlayUI();
    }
    
    // Checkpoint feedback only appears for a non-empty objective after the first start; the sound
    // plays only on a respawn, and after 2 s the score is redrawn with no floating effect.
    if(obj != string.Empty && !firstStart)
    {
      if(!isStart)
      {
        audio.PlayOneShot(checkpointsfx);
      }
      scoreDisplay.CheckPoint();
      yield return new WaitForSeconds(2);
      OnScoreChange(currentScore, string.Empty, Vector3.zero, 0);
    }
    
    if((string)h["sayonstart"] != string.Empty)
    {
      StartCoroutine("PlayerSay", (string)h["sayonstart"]);
    }
    // Reaching here means the intro finished on its own, so the skip watcher is stopped.
    StopCoroutine("CutSceneSKipper");
    
    if(isStart || firstStart)
    {
      gameMgr.selfPlayer.GetComponent<CharController>().UpdateAmmoDisplay();
    	firstStart = false;
      hideAimCursor = false;
      noEsc = false;
      gameMgr.selfPlayer.GetComponent<CharController>().PlayerCheckCamDistance();
      gameMgr.selfPlayer.GetComponent<PlayerControl>().noCursor = false;
      inIntroSeq = false;
      
    }

  }

  /// <summary>
  /// The remark fades in over 0.3 s, starts fading out at 4 s over 3 s, and its text is cleared at
  /// 8 s.
  /// </summary>
  private IEnumerator PlayerSay(string t)
  {
    playerSay.gameObject.renderer.material.color = Color.white;
    playerSay.text = t;
    iTween.FadeFrom(playerSay.gameObject, iTween.Hash("a", 0, "time", 0.3f));
    iTween.FadeTo(playerSay.gameObject, iTween.Hash("a", 0, "time", 3, "delay", 4));
    yield return new WaitForSeconds(8);
    playerSay.text = string.Empty;
  }
  
  public void DisplayInfo(string str)
  {}
  
  public TextMesh playerSay;
  /// <summary>
  /// Shows only the HUD root; gameUiEnabled is set by EnableGamePlayUI.
  /// </summary>
  public void EnableGameUI()
  {
    gameUI.SetActive(true);
  }
	
	/// <summary>
	/// Hides all stars, then shows the first n, with the last one shrinking in from double size
	/// over 1 s; n = 3 lights stars 0 to 2 and pops star 2. n above the star count throws.
	/// </summary>
	public void SetWantedStars(int n) 
	{
    foreach(GameObject stars in wantedStars)
    {
      stars.SetActive(false);
    } 
    for(int i = 0; i < n; i ++)
    {
      wantedStars[i].SetActive(true);
      if(i == n-1)
      {
        iTween.ScaleFrom(wantedStars[i], iTween.Hash("scale", new Vector3(2, 2, 2), "time", 1));
      }
    }
  }
  
  /// <summary>
  /// Remembers that the boss bar was showing when the HUD was hidden so EnableGamePlayUI can bring
  /// it back.
  /// </summary>
  bool restoreBossUI = false;
  /// <summary>
  /// Gate read by OnHpChange, OnShoot, EscapeMenu and the start branch of OnBossHpChange.
  /// </summary>
  bool gameUiEnabled = false;
  public bool hideAimCursor;
  
  /// <summary>
  /// Stops the draw-key tween, hides every HUD element and remembers the boss bar's state before
  /// hiding it. It also clears the gate, the current outline and the aim line and hides the boss
  /// intro overlay.
  /// </summary>
  public void DisableGamePlayUI()
  {
    iTween.Stop(drawWeaponKey);
    wantedLevelUI.gameObject.SetActive(false);
    chatboxes.SetActive(false);
    revolverAmmo.SetActive(false);
    rifleAmmo.SetActive(false);
    shotgunAmmo.SetActive(false);
    ammoText.gameObject.SetActive(false);
    if(bossUI.activeSelf)
    {
      restoreBossUI = true;
    }
    bossUI.SetActive(false);
    drawWeapon.SetActive(false);
    infoText.gameObject.SetActive(false);
    hpUI.gameObject.SetActive(false);
    rollUI.gameObject.SetActive(false);
    scoreDisplay.gameObject.SetActive(false);
    scoreInfoText1.gameObject.SetActive(false);
    scoreInfoText2.gameObject.SetActive(false);
    scoreInfoText3.gameObject.SetActive(false);
    scoreInfoText4.gameObject.SetActive(false);
    cashText.gameObject.SetActive(false);
    potion1.gameObject.SetActive(false);
    playerArrowMarkersUI.SetActive(false);
    playerHeadUI.SetActive(false);
    
    gameUiEnabled = false;
    
    if(gameMgr.selfPlayer.GetComponent<PlayerControl>().currentOutline)
    {
      gameMgr.selfPlayer.GetComponent<PlayerControl>().currentOutline.Outline(false);
    }
    gameMgr.selfPlayer.GetComponent<AimLine>().Toggle(false);
    bossIntro.gameObject.SetActive(false);
  }
  
  /// <summary>
  /// Reverses DisableGamePlayUI. In the wanted-level mode the combo and score give way to the
  /// wanted-stars panel. The aim line returns only when the weapon layer is 2. gameUiEnabled is set
  /// before the condition and health resync, because OnHpChange returns early while it is false. It
  /// ends with ResetCam.
  /// </summary>
  public void EnableGamePlayUI()
  {
		camera.enabled = true;
    chatboxes.SetActive(true);
    hpUI.gameObject.SetActive(true);
    rollUI.gameObject.SetActive(true);
    if(gameMgr.gameParams && gameMgr.gameParams.custoGameMode == GameParams.CustomGameMode._WantedLevel)
    {
      multiX.gameObject.SetActive(false);
      comboText.gameObject.SetActive(false);
      scoreDisplay.gameObject.SetActive(false);
      wantedLevelUI.gameObject.SetActive(true);
    }
    else
    {
      scoreDisplay.gameObject.SetActive(true);
    }
    scoreInfoText1.gameObject.SetActive(true);
    scoreInfoText2.gameObject.SetActive(true);
    scoreInfoText3.gameObject.SetActive(true);
    scoreInfoText4.gameObject.SetActive(true);
    ammoText.gameObject.SetActive(true);
    cashText.gameObject.SetActive(true);
    potion1.gameObject.SetActive(true);
    
    playerArrowMarkersUI.SetActive(true);

    playerHeadUI.SetActive(true);
    
    if(restoreBossUI)
    {
      restoreBossUI = false;
      bossUI.SetActive(true);
    }
    if(bossIntro.running)
    {
      bossIntro.gameObject.SetActive(true);
    }
    if(gameMgr.selfPlayer.GetComponent<CharController>().currentWeaponLayer == 2)
    {
      gameMgr.selfPlayer.GetComponent<AimLine>().Toggle(true);
    } 
    gameUiEnabled = true;
    SetConditionUI(gameMgr.currentPlayerWeapon.conditionPercentage);
    OnHpChange(gameMgr.selfPlayer.GetComponent<CharController>().hitPoints);
    ResetCam();
  }
  
  // Shop Related Methods
  public void DisplayShop() 
	{
    // Hides the HUD, locks input, pauses the mission flag and blurs the main camera behind the
    // shop.
    hideAimCursor = true;
    DisableGamePlayUI();
    shopUI.SetActive(true);
    gameMgr.disablePlayerInput = true;
    gameMgr.selfPlayer.GetComponent<PlayerControl>().waitButtonUp = true;
    gameMgr.selfPlayer.GetComponent<MyCharacter>().missionRunning = false;
    Camera.main.GetComponent<Blur>().enabled = true;
	}
  
  public void HideShop() 
	{
    // Returns at once if the shop is not open, so EscapeMenu and BossStartSequence can call it
    // unconditionally.
    if(!shopUI.activeSelf)
    {
      return;
    }
    
    gameMgr.selfPlayer.GetComponent<MyCharacter>().missionRunning = true;
    gameMgr.disablePlayerInput = false;
    hideAimCursor = false;
    EnableGamePlayUI();
    shopUI.SetActive(false);
    // Ammo is redrawn because OnShoot ignores updates while the HUD is off.
    gameMgr.selfPlayer.GetComponent<CharController>().UpdateAmmoDisplay();
    if(gameMgr.currentShop != null)
    {
      gameMgr.currentShop.DestroyShop();
    }
    gameMgr.GetComponent<ItemManager>().inShop = false;
    Camera.main.GetComponent<Blur>().enabled = false;
	}
  
  void Update()
  {
  }
  
  
  /// <summary>
  /// SmoothDamp velocity shared by every arrow marker, not kept per marker.
  /// </summary>
  private Vector3 velocity = Vector3.zero;
  
  
  
  
  
  
  public GameObject escapeMenu;
  
  public void EscapeMenu()
  {
    // Ignored while the gameplay UI is off, as during intros, results and menus.
    if(!gameUiEnabled) return;
    HideShop();
    hideAimCursor = true;
    gameMgr.disablePlayerInput = true;
    DisableGamePlayUI();
    gameMgr.selfPlayer.GetComponent<PlayerControl>().waitButtonUp = true;
    Camera.main.GetComponent<Blur>().enabled = true;
    escapeMenu.SetActive(true);
  }
  
  
  /// <summary>
  /// Polls every frame for a left click or the controller's first action button. It raycasts from
  /// the HUD camera at the player's cursor, up to 100 units, against layer 13 only (mask 1 &lt;&lt;
  /// 13). quitYes disconnects and loads the menu, quitNo closes the menu, and either ends the loop.
  /// </summary>
  private IEnumerator EscapeMenuInput()
  {
    
    while(true)
    {
      if(Input.GetMouseButtonDown(0) || InControl.InputManager.ActiveDevice.Action1)
      {
        Vector2 mousePos = gameMgr.selfPlayer.GetComponent<PlayerControl>().mousePosition;
        Ray ray = camera.ScreenPointToRay(mousePos);
        int layerMask = 1 << 13;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100f, layerMask))
        {
          if(hit.transform == quitYes.transform)
          {
            Network.Disconnect();
            gameMgr.selfPlayer.GetComponent<PlayerControl>().sendLookBool = false;
            Destroy(GameObject.Find("GameParams"));
            Application.LoadLevel("menew");
            break;
          }
          else if(hit.transform == quitNo.transform)
          {
        		CloseEscapeMenu();
            break;
          }
        }
        yield return 0;
      }
      yield return 0;
    }
  }
  
  private Vector3 missionTitleStartPos;

  
  /// <summary>
  /// i indexes playerArrowMarkers. A hidden marker has its tweens stopped and colour reset to
  /// opaque white before fading in over 0.3 s, so an earlier fade cannot leave it invisible.
  /// </summary>
  public void SetPlayerMarker(int i, Vector3 pos)
  {
		  if(!playerArrowMarkers[i].activeSelf)
		  {
        iTween.Stop(playerArrowMarkers[i]);
        playerArrowMarkers[i].renderer.material.color = Color.white;
		    playerArrowMarkers[i].SetActive(true);
		    iTween.FadeFrom(playerArrowMarkers[i], iTween.Hash("a", 0, "time", 0.3f));
		  }
	    // The target's screen point is clamped to a 10% margin on each side; at 1920 pixels wide x
	    // stays between 192 and 1728. It is then turned back into a world point with the HUD
	    // camera at depth 10.
	    Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
	    if(screenPos.x > Screen.width - Screen.width / 10f){ screenPos.x = Screen.width - Screen.width / 10f;}
	    else if(screenPos.x < 0 + Screen.width / 10f){ screenPos.x = 0 + Screen.width / 10f;}
	    if(screenPos.y > Screen.height - Screen.height / 10f){ screenPos.y = Screen.height - Screen.height / 10f;}
	    else if(screenPos.y < 0 + Screen.height / 10f){ screenPos.y = 0 + Screen.height / 10f;}

	    Vector3 onScreenPos = camera.ScreenToWorldPoint(screenPos);
	    onScreenPos.z = 10f;
	    playerArrowMarkers[i].transform.position = onScreenPos;
	    // The arrow angle is the angle between world forward and the direction from the local
	    // player to the target, signed by its right component: a target straight to the right
	    // gives +90. Unity's Mathf.Sign returns 1 for zero.
	    Vector3 relativePos = pos - gameMgr.selfPlayer.transform.position;
	    float angle = Vector3.Angle(relativePos, Vector3.forward);
	    float sign = Mathf.Sign(Vector3.Dot(relativePos, Vector3.right));
	    float res = sign*angle;
      playerArrowMarkers[i].transform.position = Vector3.SmoothDamp(playerArrowMarkers[i].transform.position, onScreenPos, ref velocity, 0.3f);
	    playerArrowMarkers[i].transform.rotation = Quaternion.Euler(new Vector3(0, 180, res));
  }
  
  /// <summary>
  /// Out-of-range or missing markers are ignored.
  /// </summary>
  public void UnSetPlayerMarker(int i)
  {
      if(i < playerArrowMarkers.Length && playerArrowMarkers[i] != null)
      {
        playerArrowMarkers[i].SetActive(false);
      }
  }
  
  /// <summary>
  /// Returns if the menu is closed; otherwise restores input and HUD, removes the blur and redraws
  /// ammo, as HideShop does.
  /// </summary>
  public void CloseEscapeMenu()
  {
    if(!escapeMenu.activeSelf)
    {
      return;
    }
    hideAimCursor = false;
    gameMgr.disablePlayerInput = false;
    EnableGamePlayUI();
    Camera.main.GetComponent<Blur>().enabled = false;
    escapeMenu.SetActive(false);
    gameMgr.selfPlayer.GetComponent<CharController>().UpdateAmmoDisplay();
  }
  
    
    
  
  
  
  
  /// <summary>
  /// True from DoBossIntro until the intro ends or is stopped, so StopBossIntro only undoes the
  /// pause and input lock when an intro is actually running.
  /// </summary>
  bool bossIntroIsRunning;

  /// <summary>
  /// Stops the mission flag, pauses the game and starts the intro by name so OnDeath can stop it.
  /// </summary>
  public void DoBossIntro(Transform bossTransform,string bossName, string tag, string intro)
  {
    bossIntroIsRunning = true;
    gameMgr.selfPlayer.GetComponent<MyCharacter>().missionRunning = false;
    gameMgr.PauseGame();
    Hashtable h = new Hashtable();
    h.Add("Transform", bossTransform);
    h.Add("bossName", bossName);
    h.Add("tag", tag);
    h.Add("intro", intro);
    StartCoroutine("BossStartSequence", h);
  }
  

  public BossIntro bossIntro;
  public AudioClip claironsfx;
  public AudioClip checkpointsfx;
  /// <summary>
  /// Hides chat, closes any shop and plays the boss stinger. The camera's current target is saved
  /// in selfPlayerTransform before the traveling shot to the boss and restored after 3 s, when
  /// input, camera and pause are restored. The start camera is turned off one second later.
  /// </summary>
  private IEnumerator BossStartSequence(Hashtable h)
  {
    chatboxes.SetActive(false);
    HideShop();
    gameMgr.PlayStinger("bossstart");
    this.intro.text = string.Empty;
    
    Transform bossTransform = (Transform)h["Transform"];
    string bossName = (string)h["bossName"];
    string intro = (string)h["intro"];
    string tag = (string)h["tag"];
    
    gameMgr.disablePlayerInput = true;
        
    CamFollow camfollow = Camera.main.GetComponent<CamFollow>();
    camfollow.selfPlayerTransform = camfollow.target;

    hideAimCursor = true;
    noEsc = true;
    gameMgr.selfPlayer.GetComponent<PlayerControl>().noCursor = true;

    startCam.fieldOfView = 60f;
    startCam.gameObject.SetActive(true);
    // Both field-of-view tweens share the iTween name "cam"; the main camera goes from 45 to 40
    // during the shot and back from 40 to 45 over 0.25 s afterwards.
    iTween.ValueTo(this.gameObject, iTween.Hash("name", "cam", "from", 45, "to", 40, "time", 1, "onupdate", "MainCamFov", "looptype", "none", "easetype", "linear"));
    camfollow.DoTraveling(bossTransform);

    yield return new WaitForSeconds(3);
    iTween.ValueTo(this.gameObject, iTween.Hash("name", "cam", "from", 60, "to", 40, "time", 1, "onupdate", "CamFov", "looptype", "none", "easetype", "linear"));
    iTween.ValueTo(this.gameObject, iTween.Hash("name", "cam", "from", 40, "to", 45, "time", 0.25f, "onupdate", "MainCamFov", "looptype", "none", "easetype", "linear"));
    camfollow.target = camfollow.selfPlayerTransform;
    gameMgr.disablePlayerInput = false;
    ResetCam();
    gameMgr.UnPauseGame();
    
    gameMgr.selfPlayer.GetComponent<MyCharacter>().missionRunning = true;
    chatboxes.SetActive(true);
    hideAimCursor = false;
    noEsc = false;
    gameMgr.selfPlayer.GetComponent<PlayerControl>().noCursor = false;
    yield return new WaitForSeconds(1);
    startCam.gameObject.SetActive(false);
		bossIntroIsRunning = false;
  }
  
  /// <summary>
  /// Performs the same restoration as the end of BossStartSequence, which OnDeath needs when a
  /// death cuts the intro short; when no intro is running it does nothing.
  /// </summary>
  public void StopBossIntro()
  {
    if(bossIntroIsRunning)
    {
      StopCoroutine("BossStartSequence");  
      gameMgr.disablePlayerInput = false;
      ResetCam();
      gameMgr.UnPauseGame();
      
      gameMgr.selfPlayer.GetComponent<MyCharacter>().missionRunning = true;
      chatboxes.SetActive(true);
      hideAimCursor = false;
      noEsc = false;
      gameMgr.selfPlayer.GetComponent<PlayerControl>().noCursor = false;
      startCam.gameObject.SetActive(false);
      bossIntroIsRunning = false;
    }
  }
  





}
