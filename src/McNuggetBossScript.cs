/*
 * Runs a boss that cycles through three attack phases driven by damage taken. On the server,
 * HpLoss sums damage since the last reset. After more than an eighth of total hit points it
 * switches to phase 2 (ranged, fewer shots, timed kamikaze spawns), and after more than three
 * eighths to phase 3 (melee, invincibility, cannon adds). Phase 3 ends on its own: StopRunning
 * runs 21 seconds later, clears the damage total and returns to phase 1, so the cycle repeats. The
 * achvalid flag, set at ScriptStart and toggled by AchValidate and AchInValidate, decides whether
 * BossDead unlocks a Steam achievement on every client.
 */
using UnityEngine;
using System.Collections;

public class McNuggetBossScript : BossAIScript
{
    private AIControl ai;
    public GameObject cannonPrefab;
    public GameObject kamikazePrefab;
    private int hitCounter;
    /// <summary>
    /// Current phase, 1 to 3; HpLoss compares against it so each switch fires only once per cycle.
    /// </summary>
    private int phase;
    public bool achvalid;
    private int totalHpLoss;
    private int prevHp;
    private bool gotTotalHP;
    private int totalHP;
    private bool saidmsg2;
    private bool saidmsg1;
    private bool saidmsg3;

    public void Awake()
    {
        this.gameObject.GetComponent<CharController>().bossAIScript = this;
        gameObject.GetComponent<AIControl>().gameMgr.currentBossScript = this;
        ai = GetComponent<AIControl>();
        // The AI stays off until ScriptStart.
        ai.enabled = false;
        if (Network.isServer) {
            // Only the server sets the first phase and seeds prevHp, which HpLoss needs before its
            // first call.
            setPhase(1);
            prevHp = GetComponent<CharController>().hitPoints;
            ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 0);
        }
    }

    public override void DelayedStart()
    {
        Invoke("ScriptStart", startDelay);
    }

    public override void ScriptStart()
    {
        achvalid = true;
        ai.enabled = true;
        saidmsg2 = false;
        saidmsg1 = false;
        saidmsg3 = false;
        networkView.RPC("BroadCastStartBossHP", RPCMode.All);
        ai.StartBossFX();
        // With easyFactor -1, 0.35 is added to the boss's projectile speed modifier.
        if (ai.gameMgr.easyFactor == -1) {
            GetComponent<CharController>().projectileSpeedModifier += 0.35f;
        }
    }

    void setPhase(int n)
    {
        // Each phase change plays the first spawn sound.
        audio.PlayOneShot(GetComponent<CharController>().spawnSFX[0]);
        if (n == 1) {
            phase = 1;
            GetComponent<AIControl>().movementSetup.ContactDistance = 10;
            // Phase 1 selects weapon slot 1 with ten shots per reload, one-second reloads and ammo
            // type 1.
            StartCoroutine(GetComponent<CharController>().SelectWeapon(1, true));
            GetComponent<AIControl>().weaponSetup.randomAimRange = 1;
            GetComponent<AIControl>().weaponSetup.ammo = 10;
            GetComponent<AIControl>().weaponSetup.reloadTime = 1;
            GetComponent<CharController>().weaponList[0].currentAmmoType = 1;
        }
        else if (n == 2) {
            phase = 2;
            GetComponent<AIControl>().movementSetup.ContactDistance = 10;
            GetComponent<AIControl>().weaponSetup.randomAimRange = 1;
            // Phase 2 keeps the same weapon but fires three shots with three-second reloads and
            // ammo type 2.
            GetComponent<AIControl>().weaponSetup.ammo = 3;
            GetComponent<AIControl>().weaponSetup.reloadTime = 3;
            GetComponent<CharController>().weaponList[0].currentAmmoType = 2;
            // Started by name so that StopCoroutine with the same string in phase 3 can stop it;
            // Unity's string overload stops only coroutines started that way.
            StartCoroutine("SpawnKamikaze");
        }
        else if (n == 3) {
            phase = 3;
            StopCoroutine("SpawnKamikaze");
            StartCoroutine(GetComponent<CharController>().SelectWeapon(0, true));
            // Phase 3 switches to weapon slot 0 in melee mode at contact distance 2, with
            // invincibility sent to all clients. StopRunning is invoked after 21 seconds to leave
            // the phase.
            networkView.RPC("SetNetInvincible", RPCMode.All, 20);
            GetComponent<AIControl>().movementSetup.ContactDistance = 2;
            GetComponent<AIControl>().isMelee = true;
            Invoke("StopRunning", 21);
            // Four cannons are placed at the first four steelnuggetsCanon points, snapped to the
            // navmesh, but only while fewer than five enemies are registered.
            if (GetComponent<CharController>().spawnManager.SpawnedEnemy.Count < 5) {
                for (int i = 0; i < 4; i++) {
                    NavMeshHit hit;
                    NavMesh.SamplePosition(ai.gameMgr.steelnuggetsCanon[i].transform.position, out hit, 10, 1);
                    Vector3 finalPosition = hit.position;
                    GameObject g = Network.Instantiate(cannonPrefab, finalPosition, Quaternion.identity, 0) as GameObject;
                    g.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
                    g.GetComponent<CharController>().AI = true;
                    g.GetComponent<CharController>().isAddCreature = true;
                    g.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(g);
                }
            }
        }
    }

    public override void HpLoss(int n)
    {
        if (!Network.isServer)
            return;
        // Total hit points are read on the first call; prevHp is already seeded in Awake.
        if (!gotTotalHP) {
            totalHP = GetComponent<CharController>().hitPoints;
            gotTotalHP = true;
        }
        totalHpLoss += prevHp - n;
        prevHp = n;
        // Thresholds use integer division: with 800 hit points, more than 100 damage enters phase
        // 2 and more than 300 enters phase 3. Because of the else-if, a single large hit in phase
        // 1 only reaches phase 2, and the next call moves on to phase 3.
        if (totalHpLoss > Mathf.RoundToInt(totalHP / 8) && phase < 2) {
            setPhase(2);
            if (!saidmsg1) {
                saidmsg1 = true;
                ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 1);
            }
            else if (!saidmsg3){
                saidmsg3 = true;
                ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 3);
            }
        }
        else if (totalHpLoss > Mathf.RoundToInt(totalHP / 8) * 3 && phase < 3) {
            setPhase(3);
            if (!saidmsg2) {
                saidmsg2 = true;
                ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 2);
            }
        }
    }

    IEnumerator SpawnKamikaze()
    {
        while (true) {
            // While fewer than five enemies are registered, one kamikaze spawns within ten units
            // of the boss every 6 seconds, or every 3 with easyFactor -1; otherwise it checks
            // again each frame.
            if (GetComponent<CharController>().spawnManager.SpawnedEnemy.Count < 5) {
                Vector3 randomDirection = Random.insideUnitSphere * 10;
                randomDirection += transform.position;
                NavMeshHit hit;
                NavMesh.SamplePosition(randomDirection, out hit, 10, 1);
                Vector3 finalPosition = hit.position;
                GameObject g = Network.Instantiate(kamikazePrefab, finalPosition, Quaternion.identity, 0) as GameObject;
                g.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
                g.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(g);
                g.GetComponent<CharController>().specialKamikazeAchievement = true;
                int tspawn = 6;
                if (ai.gameMgr.easyFactor == -1)
                    tspawn = 3;
                yield return new WaitForSeconds(tspawn);
            }
            else
                yield return 0;
        }
    }

    void StopRunning()
    {
        GetComponent<AIControl>().isMelee = false;
        GetComponent<AIControl>().movementSetup.ContactDistance = 10;
        StartCoroutine(GetComponent<CharController>().SelectWeapon(1, true));
        // Clearing the damage total means the next phase change again needs more than an eighth of
        // total hit points.
        totalHpLoss = 0;
        setPhase(1);
        GetComponent<AIControl>().StartBossFX();
    }

    public override void BossDead()
    {
        ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 4);
        // The achievement RPC goes to every client only if achvalid is still true.
        if (achvalid)
            networkView.RPC("Ach", RPCMode.All);
    }

    public override void addDied()
    {
    }

    public override void AchValidate()
    {
        achvalid = true;
    }

    public override void AchInValidate()
    {
        achvalid = false;
    }

    [RPC]
    void Ach()
    {
        // Runs on each receiving client, setting the achievement and storing stats for that
        // client's Steam user.
        Steamworks.SteamUserStats.SetAchievement("ACH_BOSS_STEEL");
        Steamworks.SteamUserStats.StoreStats();
    }
}
