/*
 * Runs a lava boss fight. Awake registers the script with its CharController and the game manager
 * and keeps the AI off until ScriptStart is invoked after startDelay. ScriptStart resets the floor
 * tiles, drops the edge tiles and starts Fight. Fight keeps spawning melee and ranged adds while
 * the shared spawn list holds fewer than five enemies. Each add death costs the boss 1 HP through
 * addDied. BossDead sends EndFight to every peer, and the server then drops the tiles and checks
 * for the achievement.
 */
using UnityEngine;
using System.Collections;

public class LavaBossScript : BossAIScript
{
    private int hitCounter;
    private AIControl ai;
    /// <summary>
    /// Recorded in Awake but not read again in this class.
    /// </summary>
    private Vector3 startPos;
    public GameObject addMeleePrefab;
    public GameObject addRangePrefab;
    private bool debug;
    private int killCounter;
    /// <summary>
    /// Seconds between spawn steps in Fight; ScriptStart lowers it to 4 when easyFactor is -1.
    /// </summary>
    private int spawndelay = 5;
    private int nSpawn = 2;
    private int totalHpLoss;
    private int prevHp;
    private bool gotTotalHP;
    private int totalHP;

    public void Awake()
    {
        this.gameObject.GetComponent<CharController>().bossAIScript = this;
        gameObject.GetComponent<AIControl>().gameMgr.currentBossScript = this;
        this.startPos = transform.position;
        ai = GetComponent<AIControl>();
        ai.enabled = false;
    }

    public override void DelayedStart()
    {
        Invoke("ScriptStart", startDelay);
    }

    IEnumerator Fight()
    {
        if (GetComponent<CharController>().spawnManager == null)
            yield return 0;
        yield return new WaitForSeconds(2);
        foreach (DalleScript d in ai.gameMgr.lavalDalles) {
            d.isOn = true;
        }
        // Each cycle spawns 1 melee, then 2 melee, then 1 melee plus 1 ranged, with a wait after
        // each step. The cap is checked only before a step, so a count of 4 followed by a 2-melee
        // step gives 6.
        while (true) {
            if (GetComponent<CharController>().spawnManager.SpawnedEnemy.Count < 5)
                SpawnAddMelee(1);
            yield return new WaitForSeconds(spawndelay);
            if (GetComponent<CharController>().spawnManager.SpawnedEnemy.Count < 5)
                SpawnAddMelee(2);
            yield return new WaitForSeconds(spawndelay);
            if (GetComponent<CharController>().spawnManager.SpawnedEnemy.Count < 5) {
                SpawnAddMelee(1);
                SpawnAddRange(1);
            }
            yield return new WaitForSeconds(spawndelay);
        }
    }

    public override void addDied()
    {
        // Damages the boss itself by 1 at its own position, so every killed add also wears the
        // boss down.
        GetComponent<CharController>().DoDamage(transform.position, 1, transform.position, Network.player, true, false, false, 0, false, -1, false, false);
        killCounter++;
        // The reset happens on the sixth kill, because the check is greater than 5.
        if (killCounter > 5) {
            nSpawn++;
            killCounter = 0;
        }
    }

    void SpawnAddMelee(int n)
    {
        for (int i = 0; i < n; i++) {
            // With integer arguments the upper bound of Random.Range is excluded, so the index
            // stays within lavalSpawns.
            GameObject g = Network.Instantiate(addMeleePrefab, ai.gameMgr.lavalSpawns[Random.Range(0, ai.gameMgr.lavalSpawns.Length)].transform.position, Quaternion.identity, 0) as GameObject;
            g.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
            // This shared list is what the Fight loop counts against its cap of five.
            g.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(g);
            g.GetComponent<CharController>().isAddCreature = true;
        }
    }

    void SpawnAddRange(int n)
    {
        for (int i = 0; i < n; i++) {
            GameObject g = Network.Instantiate(addRangePrefab, ai.gameMgr.lavalSpawns[Random.Range(0, ai.gameMgr.lavalSpawns.Length)].transform.position, Quaternion.identity, 0) as GameObject;
            g.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
            g.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(g);
            g.GetComponent<CharController>().isAddCreature = true;
        }
    }

    public override void ScriptStart()
    {
        killCounter = 0;
        nSpawn = 2;
        ai = GetComponent<AIControl>();
        ai.enabled = true;
        foreach (DalleScript d in ai.gameMgr.lavalDalles) {
            d.DoReset();
        }
        foreach (DalleScript d in ai.gameMgr.edgelavalDalles) {
            d.isOn = true;
            d.DoFall();
        }
        StartCoroutine(Fight());
        networkView.RPC("BroadCastStartBossHP", RPCMode.All);
        ai.StartBossFX();
        // Adds 10 to both baseHP and hitPoints so the boss still starts at full health.
        if (ai.gameMgr.easyFactor == -1) {
            spawndelay = 4;
            GetComponent<CharController>().baseHP += 10;
            GetComponent<CharController>().hitPoints += 10;
        }
    }

    [RPC]
    void EndFight()
    {
        ai.gameMgr.lavaMagicFloor.SetActive(true);
        if (Network.isServer) {
            // Counts the tiles that had already fallen before this loop calls DoFall on them.
            int f = 0;
            foreach (DalleScript d in ai.gameMgr.lavalDalles) {
                if (d.felt)
                    f++;
                d.DoFall();
            }
            if (f == 36)
                networkView.RPC("Ach", RPCMode.All);
        }
    }

    [RPC]
    void Ach()
    {
        Steamworks.SteamUserStats.SetAchievement("ACH_BOSS_LAVA");
        Steamworks.SteamUserStats.StoreStats();
    }

    void OnDestroy()
    {
        // Stops the endless Fight loop when the boss object is destroyed.
        StopAllCoroutines();
    }

    public override void End()
    {
    }

    public override void HpLoss(int n)
    {
        // Only the server tracks health loss.
        if (!Network.isServer)
            return;
        // The first call uses the current hitPoints as the baseline. If prevHp is 100 and n is 93,
        // totalHpLoss grows by 7 and prevHp becomes 93.
        if (!gotTotalHP) {
            totalHP = GetComponent<CharController>().hitPoints;
            prevHp = totalHP;
            gotTotalHP = true;
        }
        totalHpLoss += prevHp - n;
        prevHp = n;
    }

    public override void BossDead()
    {
        networkView.RPC("EndFight", RPCMode.All);
    }
}
