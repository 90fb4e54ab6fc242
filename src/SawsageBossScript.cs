/*
 * Runs a networked boss fight in which the boss keeps summoning pig adds and knife-wielding adds
 * around the arena. Awake registers the script with its CharController and game manager and keeps
 * AIControl off until ScriptStart runs, either directly or after startDelay through DelayedStart.
 * ScriptStart spawns six pigs and starts the Fight coroutine, which keeps topping up adds. PopPig
 * raises nAdd and each addDied call lowers it, so BossDead can award the achievement by comparing
 * nAdd against five.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SawsageBossScript : BossAIScript {
	int hitCounter;
    AIControl ai;
    Vector3 startPos;

    bool atStart = true;

	public GameObject pigAddPrefab;
	public GameObject difAddPrefab;  

    /// <summary>
    /// Counts pigs spawned by PopPig minus addDied calls; knifers are not counted.
    /// </summary>
    int nAdd;

    int killCounter = 0;

    int totalHpLoss;
    int prevHp;
    bool gotTotalHP;
    int totalHP;

    bool changingPos = false;

	public void Awake()
	{
		gameObject.GetComponent<CharController>().bossAIScript = this;
        gameObject.GetComponent<AIControl>().gameMgr.currentBossScript = this;
		startPos = transform.position;
		
		ai = GetComponent<AIControl>();
		ai.enabled = false;
	}

	public override void DelayedStart()
	{
		Invoke("ScriptStart", startDelay);
	}

	IEnumerator Fight()
	{
        // With no spawn manager this yields a single frame and then carries on.
        if (GetComponent<CharController>().spawnManager == null)
            yield return 0;

        yield return new WaitForSeconds(2);
      
        while (true)
        {
            // The count covers every spawned enemy, knifers included, so with 4 alive only 2 pigs
            // are added.
            if (GetComponent<CharController>().spawnManager.SpawnedEnemy.Count < 6)
                 PopPig(6 - GetComponent<CharController>().spawnManager.SpawnedEnemy.Count);

            // Each loop cycle lasts 30 seconds: pigs first, knifers 15 seconds later.
            yield return new WaitForSeconds(15);

            //POP KNIFERS
            if (GetComponent<CharController>().spawnManager.SpawnedEnemy.Count < 10)
            {
                PopKnifer();
                // An easyFactor of -1 raises the wave from one knifer to four.
                if (ai.gameMgr.easyFactor == -1)
                {
		            PopKnifer();
		            PopKnifer();
		            PopKnifer();
                }
            }

            yield return new WaitForSeconds(15);
        }
	}

	void PopPig(int n)
	{

		for (int i = 0; i < n; ++i)
		{
			Vector3 popPos = ai.gameMgr.SawsageSpawns[Random.Range(0, ai.gameMgr.SawsageSpawns.Length)].transform.position ;
			NavMeshHit hit;
			// Snaps the spawn point to the nearest navmesh position within 10 units, using area
			// mask 1.
			NavMesh.SamplePosition(popPos, out hit, 10, 1);
			Vector3 finalPosition = hit.position;
			GameObject go = Network.Instantiate(pigAddPrefab, finalPosition, Quaternion.identity,0) as GameObject;
			go.GetComponent<AIControl>().aggro = true;
			// An aggro distance of 0 makes the pig's aggro rest on the preset aggro flag and the
			// distance it gains once hit.
			go.GetComponent<AIControl>().movementSetup.AggroDistance = 0;
			go.GetComponent<AIControl>().movementSetup.OptionnalAggroDistOnceHit = 20;
			go.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
			// Registering the add lets the Fight loop's count and HpLoss's aggro pass include it.
			go.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(go);
			go.GetComponent<CharController>().isAddCreature = true; 
            nAdd++;
		}
	}

	void PopKnifer()
	{
        Vector3 popPos = ai.gameMgr.SawsageAddSpawns[Random.Range(0, ai.gameMgr.SawsageAddSpawns.Length)].transform.position;

        NavMeshHit hit;
        NavMesh.SamplePosition(popPos, out hit, 10, 1);
        Vector3 finalPosition = hit.position;
        GameObject go = Network.Instantiate(difAddPrefab, finalPosition, Quaternion.identity, 0) as GameObject;
        go.GetComponent<AIControl>().aggro = true;
        // Unlike pigs, knifers aggro from 50 units away and do not change nAdd.
        go.GetComponent<AIControl>().movementSetup.AggroDistance = 50;
        go.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
        go.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(go);
        go.GetComponent<CharController>().isAddCreature = true;

	}

    public override void ScriptStart()
    {
        nAdd = 0;
		ai.enabled = true;
        killCounter = 0;
		StartCoroutine(Fight());
		PopPig(6);

		// The boss HP display is started on every peer, not just the server.
		networkView.RPC("BroadCastStartBossHP", RPCMode.All);
		ai.StartBossFX();

        if (ai.gameMgr.easyFactor == -1)
            GetComponent<NavMeshAgent>().speed = 1.5f;
    }

    public override void addDied()
    {
        nAdd--;
        killCounter++;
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
        // HP tracking runs only on the server.
        if (!Network.isServer) return;

        if (!gotTotalHP)
        {
            totalHP = GetComponent<CharController>().hitPoints;
            prevHp = totalHP;
            gotTotalHP = true;
        }

        // n is taken as the current hit points, so starting at 1000, HpLoss(900) adds 100 and the
        // next call measures from 900.
        totalHpLoss += prevHp - n;
        prevHp = n;

        // Any hit on the boss sets every registered enemy to aggro from 50 units.
        foreach (GameObject go in GetComponent<CharController>().spawnManager.SpawnedEnemy)
        {
            go.GetComponent<AIControl>().movementSetup.AggroDistance = 50;
            go.GetComponent<AIControl>().aggro = true;
        }

	}

    [RPC]
    void Ach()
    {
        Steamworks.SteamUserStats.SetAchievement("ACH_BOSS_PIG");
        Steamworks.SteamUserStats.StoreStats();
    }

    public override void BossDead()
    {
        // The achievement is granted when at least five pigs are still counted as alive at the
        // boss's death.
        if (nAdd >= 5)
            networkView.RPC("Ach", RPCMode.All);
    }
}
