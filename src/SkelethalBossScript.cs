/*
 * Runs a networked skeleton boss fight built around four destructible portals that must all be
 * broken. ScriptStart places the portals and links each one back to this script, and DoSpecial is
 * called as each portal is destroyed. When the last portal goes, the boss loses its extra life and
 * regains 200 hit points. If all portals fell within five seconds of the first, every client gets
 * the achievement. On the harder setting, Fight keeps laying mines near the boss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkelethalBossScript : BossAIScript {
	int hitCounter;
    AIControl ai;
    Vector3 startPos;
    int nPortal;

    public GameObject portalPrefab;
    public GameObject skelMinePrefab;

    /// <summary>
    /// Zero means no portal has been destroyed yet.
    /// </summary>
    float firstPortalDeath=0;

    int killCounter = 0;

    int totalHpLoss;
    int prevHp;
    bool gotTotalHP;
    int totalHP;

    bool changingPos = false;

    bool atStart = true;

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

    public override void DoSpecial(string s)
    {
        // Records when the first portal fell; later calls keep that time.
        if (firstPortalDeath == 0)
            firstPortalDeath = Time.time;

        nPortal--;
        if (nPortal <= 0)
        {
            // Removing the extra life exposes the boss once all portals are gone.
            GetComponent<CharController>().AIextraLife = 0;
            GetComponent<CharController>().AddHp(200);
            // With the first portal down at 100 s and the last at 104 s, the gap of 4 is within 5
            // and grants the achievement.
            if (Time.time - firstPortalDeath <= 5)
                networkView.RPC("Ach",RPCMode.All);
        }
    }

    [RPC]
    void Ach()
    {
        Steamworks.SteamUserStats.SetAchievement("ACH_BOSS_SKEL");
        Steamworks.SteamUserStats.StoreStats();
    }

	IEnumerator Fight()
	{
        if (GetComponent<CharController>().spawnManager == null)
            yield return 0;

        yield return new WaitForSeconds(2);
      
        while (true)
        {
            // Mines spawn only when easyFactor is -1 and fewer than 10 enemies exist; otherwise
            // the loop rechecks every frame.
            if (ai.gameMgr.easyFactor == -1 && GetComponent<CharController>().spawnManager.SpawnedEnemy.Count < 10)
            {
	            Vector3 randomDirection = Random.insideUnitSphere * 3;
	            randomDirection += transform.position ;
	            NavMeshHit hit;
	            // The mine lands within 3 units of the boss, snapped to the navmesh within 3
	            // units.
	            NavMesh.SamplePosition(randomDirection, out hit, 3, 1);
	            Vector3 finalPosition = hit.position;
                GameObject g = Network.Instantiate(skelMinePrefab, finalPosition, Quaternion.identity, 0) as GameObject;
                g.GetComponent<CharController>().isAddCreature = true;
                GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(g);
 
                yield return new WaitForSeconds(10);
            }

            yield return null;
        }
	}

	void PopPortal(int n)
	{

		for (int i = 0; i < n; ++i)
		{
            // Portal i uses spawn slot i, so the spawn array needs at least n entries.
            Vector3 popPos = ai.gameMgr.skelethalPortalSpawns[i].transform.position;

			NavMeshHit hit;
			NavMesh.SamplePosition(popPos, out hit, 10, 1);
			Vector3 finalPosition = hit.position;

            // nPortal counts live portals, and DoSpecial lowers it.
            nPortal++;

            GameObject go = Network.Instantiate(portalPrefab, finalPosition, ai.gameMgr.skelethalPortalSpawns[i].transform.rotation, 0) as GameObject;
			go.GetComponent<Destructible>().spawnManager = GetComponent<CharController>().spawnManager;
            // Gives the portal a reference back to this boss script.
            go.GetComponent<Destructible>().boss = this;
			GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(go);
		}
	}
    public override void ScriptStart()
    {
        firstPortalDeath = 0;
        nPortal = 0;
		ai.enabled = true;
        killCounter = 0;
		StartCoroutine(Fight());
		// Four portals means DoSpecial must run four times before the boss loses its extra life.
		PopPortal(4);

		networkView.RPC("BroadCastStartBossHP", RPCMode.All);
		ai.StartBossFX();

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
        if (!Network.isServer) return;

        if (!gotTotalHP)
        {
            totalHP = GetComponent<CharController>().hitPoints;
            prevHp = totalHP;
            gotTotalHP = true;
        }

        // Like the pig boss, n is treated as current hit points and the drop since the previous
        // call is added up.
        totalHpLoss += prevHp - n;
        prevHp = n;
	}
}
