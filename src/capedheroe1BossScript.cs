/*
 * Runs a boss that cannot die from damage at first. Each time its accumulated damage passes a
 * sixth of its starting hit points, it fakes death on all peers, spawns four bandits, and heals
 * one point per second. The healing stops once only one tracked enemy remains or its HP is back to
 * full. While it is not healing, the Fight coroutine throws a grenade once grenadeTime has passed.
 * When HP falls below 20, the boss turns invincible for a time and flees to fuitePos. Twelve
 * seconds later, Death clears canNotDie and deals a final 100 damage. If eight adds die within 20
 * seconds, every peer is given an achievement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class capedheroe1BossScript : BossAIScript
{
    public GameObject banditPrefab;
    public GameObject bandit2Prefab;
    public GameObject bandit3Prefab;
    public GameObject bandit4Prefab;

    int hitCounter;
    AIControl ai;
    Vector3 startPos;

    bool debug = false;

    /// <summary>
    /// True while the boss plays dead; during this time Fight heals instead of throwing grenades.
    /// </summary>
    bool healing;

    int totalHpLoss;

    int prevHp;
    bool gotTotalHP;
    int totalHP;

    bool msg2 = false;

    /// <summary>
    /// Once true, further damage no longer triggers the fake-death and bandit phase.
    /// </summary>
    bool running;

    public Vector3 fuitePos;

    /// <summary>
    /// Counts add deaths in the current batch of eight; killTimer holds the time of the batch's
    /// first death.
    /// </summary>
    int addKillCounter;

    float killTimer;

    /// <summary>
    /// Seconds between grenades; ScriptStart lowers it to 2.5 when easyFactor is -1.
    /// </summary>
    float grenadeTime = 5;

    public void Awake()
    {
        gameObject.GetComponent<CharController>().bossAIScript = this;
        gameObject.GetComponent<AIControl>().gameMgr.currentBossScript = this;
        startPos = transform.position;

        ai = GetComponent<AIControl>();
        ai.enabled = false;

        if (Network.isServer)
            ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 0);
    }

    public override void DelayedStart()
    {
        Invoke("ScriptStart", startDelay);
    }

    IEnumerator Fight()
    {
        float lastGrenadeTime = Time.time;
        // yield return 0 only waits one frame, then the loop still starts.
        if (GetComponent<CharController>().spawnManager == null)
            yield return 0;

        while (true)
        {
            if (healing)
            {
                GetComponent<CharController>().AddHp(1);
                // Healing ends when SpawnedEnemy holds one entry or HP equals baseHP. UnFake then
                // unpauses the AI and lifts the ragdoll on all peers.
                if (GetComponent<CharController>().spawnManager.SpawnedEnemy.Count == 1 || GetComponent<CharController>().hitPoints == GetComponent<CharController>().baseHP)
                    UnFake();
            }
            else
            {
                // The check runs once per second. lastGrenadeTime is not updated while healing, so
                // a grenade can be thrown on the first tick after healing ends.
                if (Time.time - lastGrenadeTime > grenadeTime)
                {
                    GetComponent<CharController>().LaunchGrenade();
                    lastGrenadeTime = Time.time;
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Spawns one bandit from each of the four prefabs at a random CapedHero1AddSpawns point; the
    /// int Random.Range excludes its upper bound. Each bandit is marked aggro and as an add
    /// creature, and is registered in the shared SpawnedEnemy list that Fight's count check reads.
    /// </summary>
    void PopBandit(Vector3 popPos)
    {
        for (int i = 0; i < 1; ++i)
        {
            GameObject go;

            go = Network.Instantiate(banditPrefab, ai.gameMgr.CapedHero1AddSpawns[Random.Range(0, ai.gameMgr.CapedHero1AddSpawns.Length)].transform.position, Quaternion.identity, 0) as GameObject;
            go.GetComponent<AIControl>().aggro = true;
            go.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
            go.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(go);
            go.GetComponent<CharController>().isAddCreature = true; 

        }

        for (int i = 0; i < 1; ++i)
        {
            GameObject go;

            go = Network.Instantiate(bandit2Prefab, ai.gameMgr.CapedHero1AddSpawns[Random.Range(0, ai.gameMgr.CapedHero1AddSpawns.Length)].transform.position, Quaternion.identity, 0) as GameObject;
            go.GetComponent<AIControl>().aggro = true;
            go.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
            go.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(go);
            go.GetComponent<CharController>().isAddCreature = true; 

        }

        for (int i = 0; i < 1; ++i)
        {
            GameObject go;

            go = Network.Instantiate(bandit3Prefab, ai.gameMgr.CapedHero1AddSpawns[Random.Range(0, ai.gameMgr.CapedHero1AddSpawns.Length)].transform.position, Quaternion.identity, 0) as GameObject;
            go.GetComponent<AIControl>().aggro = true;
            go.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
            go.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(go);
            go.GetComponent<CharController>().isAddCreature = true; 

        }

        for (int i = 0; i < 1; ++i)
        {
            GameObject go;

            go = Network.Instantiate(bandit4Prefab, ai.gameMgr.CapedHero1AddSpawns[Random.Range(0, ai.gameMgr.CapedHero1AddSpawns.Length)].transform.position, Quaternion.identity, 0) as GameObject;
            go.GetComponent<AIControl>().aggro = true;
            go.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
            go.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(go);
            go.GetComponent<CharController>().isAddCreature = true; 

        }
    }

    public override void ScriptStart()
    {
        running = false;
        ai = GetComponent<AIControl>();
        ai.enabled = true;
        // The boss cannot die from damage until Death clears this flag.
        GetComponent<CharController>().canNotDie = true;
        addKillCounter = 0;
        StartCoroutine(Fight());

        msg2 = false;

        networkView.RPC("BroadCastStartBossHP", RPCMode.All);
        ai.StartBossFX();

        if (ai.gameMgr.easyFactor == -1)
            grenadeTime = 2.5f;
    }

    [RPC]
    void EndFight()
    {
    }

    void OnDestroy()
    {
        // Stops Fight's endless loop along with the object.
        StopAllCoroutines();
    }

    public override void End()
    {
        networkView.RPC("EndFight", RPCMode.All);
    }

    [RPC]
    void LocalFakeDeath()
    {
        GetComponent<CharController>().FakeDeath();
    }

    [RPC]
    void LocalUnFakeDeath()
    {
        GetComponent<CharController>().DisableRagDoll();
    }

    void UnFake()
    {
        GetComponent<AIControl>().pause = false;
        healing = false;
        networkView.RPC("LocalUnFakeDeath", RPCMode.All);
    }

    public override void HpLoss(int n)
    {
        if (!Network.isServer) return;

        if (!gotTotalHP)
        {
            totalHP = GetComponent<CharController>().hitPoints;
            prevHp = totalHP;
            gotTotalHP = true;
        }

        totalHpLoss += prevHp - n;
        prevHp = n;

        // This branch runs on every server hit while HP is below 20. Each hit repeats Run and the
        // message and schedules another Death.
        if (GetComponent<CharController>().hitPoints < 20)
        {
            Run();
            running = true;
            ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 2);
            Invoke("Death", 12);
        }
        else
        {
            if (running)
                return;
            // With 600 starting HP, the threshold is RoundToInt(100) = 100 points of damage since
            // the last fake death.
            if (totalHpLoss > Mathf.RoundToInt(totalHP / 6))
            {
                if (!msg2)
                {
                    msg2 = true;
                    ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 1);
                }
                totalHpLoss = 0;

                // Stops the agent at its current spot, pauses the AI, and clears its look target,
                // so the faked corpse neither moves nor turns.
                GetComponent<NavMeshAgent>().destination = transform.position;
                GetComponent<AIControl>().pause = true;
                GetComponent<CharController>().SetLookAtTarget(null);
                networkView.RPC("LocalFakeDeath", RPCMode.All);


                PopBandit(transform.position);
                healing = true;
            }
        }
    }
    void Run()
    {
        networkView.RPC("SetNetInvincible", RPCMode.All, 10);
        GetComponent<CharController>().SetLookAtTarget(null);
        // ignorePlayer keeps the AI from chasing players while the agent heads to fuitePos.
        ai.ignorePlayer = true;
        GetComponent<NavMeshAgent>().destination = fuitePos;
    }

    void Death()
    {
        // canNotDie is cleared first, so the 100 damage from DoDamage can kill.
        GetComponent<CharController>().canNotDie = false;
        GetComponent<CharController>().DoDamage(transform.position, 100, transform.position, Network.player, false, false, false, 0, false, -1, false,false);
    }

    public override void addDied()
    {
        // For example, if the first add dies at 100 s and the eighth at 115 s, the gap is 15 < 20,
        // so the achievement is sent. The counter resets after the eighth death either way.
        if (addKillCounter == 0)
            killTimer = Time.time;

        addKillCounter++;


        if (addKillCounter == 8)
        {
            addKillCounter = 0;
            if (Time.time - killTimer < 20)
                networkView.RPC("GiveAchievemnent", RPCMode.All);
        }
    }

    [RPC]
    void GiveAchievemnent()
    {
        // Sent as an RPC to all peers, so each player's client sets and stores the Steam
        // achievement locally.
        Steamworks.SteamUserStats.SetAchievement("ACH_BOSS_H1");
        Steamworks.SteamUserStats.StoreStats();
    }

}
