/*
 * Runs a boss fight driven by the server: the boss first stages a kill of a spawned donzelle, then
 * fights, and each time it loses a sixth of its hit points it walks between its spawn point and
 * northSpot while calling in bandit groups. Awake registers the script and keeps AIControl off
 * until ScriptStart, which DelayedStart schedules after startDelay. HpLoss runs only on the server
 * and sets changingPos and ignorePlayer while the boss relocates. The Fight coroutine polls every
 * five seconds and clears both once the nav agent is within one unit of its destination. Dialogue
 * lines are chosen by index through the BroadCastAISAY RPC.
 */
using UnityEngine;
using System.Collections;

public class FrenchHenchmanBossScript : BossAIScript
{
    private int hitCounter;
    private AIControl ai;
    /// <summary>
    /// Spawn position captured in Awake; HpLoss sends the boss back here on every second
    /// relocation.
    /// </summary>
    private Vector3 startPos;
    public GameObject donzellePrefab;
    public GameObject banditPrefab;
    public Vector3 banditgroup1Pos;
    public Vector3 banditgroup2Pos;
    public Vector3 northSpot;
    private CharController donz;
    /// <summary>
    /// Damage built up since the last relocation, reset to zero each time it crosses the threshold
    /// in HpLoss.
    /// </summary>
    private int totalHpLoss;
    private int prevHp;
    private bool gotTotalHP;
    private int totalHP;
    private bool changingPos;
    private bool saidmsg2;
    /// <summary>
    /// Which end the boss stands at: true means it is at startPos, so the next relocation goes to
    /// northSpot.
    /// </summary>
    private bool atStart = true;

    public void Awake()
    {
        gameObject.GetComponent<AIControl>().gameMgr.currentBossScript = this;
        this.gameObject.GetComponent<CharController>().bossAIScript = this;
        this.startPos = transform.position;
        ai = GetComponent<AIControl>();
        // The AI stays disabled until ScriptStart, so the boss does not act during the intro
        // delay.
        ai.enabled = false;
        if (Network.isServer) {
            ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 0);
        }
    }

    public override void DelayedStart()
    {
        // The staged intro plays only when there is a delay to fill; with a zero delay ScriptStart
        // is invoked with no wait.
        if (startDelay > 0) {
            GameObject g = Network.Instantiate(donzellePrefab, ai.gameMgr.henchmanDonz.transform.position, ai.gameMgr.henchmanDonz.transform.rotation, 0) as GameObject;
            // Speed zero pins the spawned donzelle in place, and registering it with the boss's
            // spawn manager counts it among the spawned enemies.
            g.GetComponent<NavMeshAgent>().speed = 0;
            g.GetComponent<AIControl>().donselleType = 0;
            g.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
            g.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(g);
            g.GetComponent<CharController>().isAddCreature = true;
            donz = g.GetComponent<CharController>();
            // The melee RPC fires at 2 seconds and the 100-point hit on the donzelle half a second
            // later.
            Invoke("KillDonz", 2.5f);
            Invoke("DoMelee", 2);
        }
        Invoke("ScriptStart", startDelay);
    }

    void KillDonz()
    {
        donz.DoDamage(transform.position, 100, transform.position, Network.player, false, false, false, 0, false, -1, false, false);
    }

    void DoMelee()
    {
        networkView.RPC("RPCMelee", RPCMode.All);
    }

    IEnumerator Fight()
    {
        // When no spawn manager is set yet, this yields a single frame and then continues either
        // way.
        if (GetComponent<CharController>().spawnManager == null)
            yield return 0;
        yield return new WaitForSeconds(2);
        while (true) {
            yield return new WaitForSeconds(5);
            // Relocation ends once the agent is within one unit of its destination, and only then
            // does the boss target players again. Because the check runs in five-second steps, the
            // release can come up to five seconds after arrival.
            if (changingPos && GetComponent<NavMeshAgent>().remainingDistance < 1) {
                changingPos = false;
                ai.ignorePlayer = false;
            }
        }
    }

    void PopBandit(Vector3 popPos)
    {
        // The upper bound is redrawn on every loop test, and Random.Range with ints excludes its
        // maximum, so each test draws 4 or 5. The loop therefore always stops at five and stops at
        // four half the time.
        for (int i = 0; i < Random.Range(4, 6); i++) {
            // Picks a point within three units of popPos and snaps it to the nearest navmesh
            // position within ten units.
            Vector3 randomDirection = Random.insideUnitSphere * 3;
            randomDirection += popPos;
            NavMeshHit hit;
            NavMesh.SamplePosition(randomDirection, out hit, 10, 1);
            Vector3 finalPosition = hit.position;
            GameObject g = Network.Instantiate(banditPrefab, finalPosition, Quaternion.identity, 0) as GameObject;
            // Bandits start stationary but already aggroed, and are registered as adds with this
            // boss's spawn manager.
            g.GetComponent<NavMeshAgent>().speed = 0;
            g.GetComponent<AIControl>().aggro = true;
            g.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
            g.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(g);
            g.GetComponent<CharController>().isAddCreature = true;
        }
    }

    public override void ScriptStart()
    {
        ai.enabled = true;
        StartCoroutine(Fight());
        saidmsg2 = false;
        ai.StartBossFX();
        networkView.RPC("BroadCastStartBossHP", RPCMode.All);
    }

    [RPC]
    void EndFight()
    {
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    public override void End()
    {
        networkView.RPC("EndFight", RPCMode.All);
    }

    public override void HpLoss(int n)
    {
        // Phase logic runs only on the server; clients follow through the RPCs it sends.
        if (!Network.isServer)
            return;
        // Maximum hit points are read on the first call, which also seeds prevHp.
        if (!gotTotalHP) {
            totalHP = GetComponent<CharController>().hitPoints;
            prevHp = totalHP;
            gotTotalHP = true;
        }
        // Adds the drop since the previous call; for example, prevHp 500 and n 470 add 30.
        totalHpLoss += prevHp - n;
        prevHp = n;
        // totalHP / 6 is integer division, so with 600 hit points the threshold is 100 and the
        // relocation fires once more than 100 damage has built up since the last one.
        if (totalHpLoss > Mathf.RoundToInt(totalHP / 6)) {
            totalHpLoss = 0;
            if (!saidmsg2) {
                saidmsg2 = true;
                ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 1);
            }
            // Clearing the look target and ignoring players lets the boss walk to its new spot
            // without turning to fight; Fight restores targeting on arrival.
            GetComponent<CharController>().SetLookAtTarget(null);
            ai.ignorePlayer = true;
            if (atStart) {
                atStart = false;
                GetComponent<AIControl>().startPosition = northSpot;
                GetComponent<NavMeshAgent>().destination = northSpot;
                PopBandit(banditgroup1Pos);
                // With easyFactor -1 both bandit groups spawn, instead of only banditgroup1Pos.
                if (ai.gameMgr.easyFactor == -1)
                    PopBandit(banditgroup2Pos);
            }
            else {
                // The trip back to startPos spawns group 2 first, mirroring the outbound trip.
                atStart = true;
                GetComponent<AIControl>().startPosition = startPos;
                GetComponent<NavMeshAgent>().destination = startPos;
                PopBandit(banditgroup2Pos);
                if (ai.gameMgr.easyFactor == -1)
                    PopBandit(banditgroup1Pos);
            }
            changingPos = true;
        }
    }

    public override void BossDead()
    {
        ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 2);
    }
}
