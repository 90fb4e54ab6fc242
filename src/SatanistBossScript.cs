/*
 * Runs a networked boss fight in which the boss stays hidden behind a flaming pentagram while
 * waves of enemies attack. Awake registers the script, disables the AI, detaches and shrinks the
 * circle and pentagram, and starts ShowPenta, which rings bells and then places a flame on each
 * point of the circle. After startDelay, ScriptStart launches Fight, which spawns a slow enemy on
 * every circle point and waits until at most one tracked enemy remains. Fight then clears the
 * flames and reveals the boss through RPCs sent to all peers. HpLoss runs only on the server and
 * spawns night wolves whenever the damage taken since the last wave passes an eighth of the
 * starting hit points.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SatanistBossScript : BossAIScript
{
    public GameObject circle;
    public GameObject penta;
    public ParticleSystem popFXPrefab;
    /// <summary>
    /// Filled in Awake from GetComponentsInChildren, which also returns circle's own transform, so
    /// the loops below skip that entry.
    /// </summary>
    Transform[] pentaCircle;
    Transform[] pentaShape;

    public GameObject flamePrefab;
    public GameObject nightWolfPrefab;
    public GameObject slowSatanistPrefab;

    public AudioClip bellSFX;
    public AudioClip pentaSFX;

    /// <summary>
    /// Holds the flames made by ShowPenta until HidePenta stops and destroys them.
    /// </summary>
    List<GameObject> oList;

    int hitCounter;

    AIControl ai;

    Vector3 startPos;

    /// <summary>
    /// Fight sends turnVis every second, so this flag makes the reveal effects run only once.
    /// </summary>
    bool visible;

    /// <summary>
    /// Damage taken since the last wolf wave, computed from the drop between successive HpLoss
    /// values.
    /// </summary>
    int totalHpLoss;
    int prevHp;
    bool gotTotalHP;
    int totalHP;

    bool saidmsg2;

    public void Awake()
    {
        gameObject.GetComponent<AIControl>().gameMgr.currentBossScript = this;
        gameObject.GetComponent<CharController>().bossAIScript = this;

        startPos = transform.position;
        ai = GetComponent<AIControl>();
        ai.enabled = false;

        // Unparenting keeps the pentagram fixed in the scene instead of following the boss as it
        // moves.
        circle.transform.parent = null;
        penta.transform.parent = null;

        circle.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        penta.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

        oList = new List<GameObject>();

        pentaCircle = circle.GetComponentsInChildren<Transform>();
        pentaShape = penta.GetComponentsInChildren<Transform>();

        StartCoroutine(ShowPenta());

        // Only the server broadcasts the opening line, so it is not sent once per peer.
        if (Network.isServer)
            ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 0);
    }

    public override void DelayedStart()
    {
        if (Network.isServer)
            networkView.RPC("turnInvis", RPCMode.All);

        Invoke("ScriptStart", startDelay);
    }

    /// <summary>
    /// Flames use local Instantiate, so each peer that runs Awake builds its own copies. They
    /// appear after three bells two seconds apart, one every 0.05 s.
    /// </summary>
    IEnumerator ShowPenta()
    { 
        audio.PlayOneShot(bellSFX);
        yield return new WaitForSeconds(2f);
        audio.PlayOneShot(bellSFX);
        yield return new WaitForSeconds(2f);
        audio.PlayOneShot(bellSFX);
        yield return new WaitForSeconds(2f);
        audio.PlayOneShot(pentaSFX);

        for(int i = 0; i<pentaCircle.Length; ++i)
        {
            Transform p = pentaCircle[i];

            if (p != circle.transform)
            {
                GameObject go = Instantiate(flamePrefab, p.position, Quaternion.identity) as GameObject;
                oList.Add(go);
                yield return new WaitForSeconds(0.05f);
            }            
        }

    }

    IEnumerator Fight()
    {
        ai.aggro = false;
        networkView.RPC("turnInvis", RPCMode.All);
        // The boss stays hidden with aggro off for 10 s before the slow enemies appear.
        yield return new WaitForSeconds(10);

        for (int i = 0; i < pentaCircle.Length; ++i)
        {
            Transform p = pentaCircle[i];
            if (p != circle.transform)
            {
                GameObject g = Network.Instantiate(slowSatanistPrefab, p.transform.position, Quaternion.identity, 0) as GameObject;
                g.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
                g.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(g);
            }
        }
        yield return new WaitForSeconds(10);

        // Checks once a second until SpawnedEnemy holds at most one entry.
        while (GetComponent<CharController>().spawnManager.SpawnedEnemy.Count >1)
            yield return new WaitForSeconds(1);

        networkView.RPC("HidePenta", RPCMode.All);

        ai.aggro = true;

        networkView.RPC("turnVis", RPCMode.All);

        // Keeps resending turnVis every second until the coroutine stops. Because of the visible
        // flag, every call after the first returns at once.
        while (true)
        {
            networkView.RPC("turnVis", RPCMode.All);
            yield return new WaitForSeconds(1);
        }
    }

    [RPC]
    void turnInvis()
    {
        ai.enabled = false;
        ai.GetComponent<Outliner>().mesh[0].renderer.enabled = false;
        // turnVis switches the layer back to 10.
        ai.gameObject.layer = 17;
    }

    [RPC]
    void turnVis()
    {
        if (visible)
            return;
        visible = true;
        Instantiate(popFXPrefab, transform.position, Quaternion.identity);
        ai.enabled = true;
        ai.GetComponent<Outliner>().mesh[0].renderer.enabled = true;
        ai.gameObject.layer = 10;
        ai.networkView.RPC("BroadCastAISAY", RPCMode.All,1);
    }

    public override void ScriptStart()
    {
        ai.enabled = true;
        StartCoroutine(Fight());

        networkView.RPC("BroadCastStartBossHP", RPCMode.All);
        ai.StartBossFX();
        saidmsg2 = false;
        visible = false;
        // With easyFactor -1, both base and current HP rise by 150.
        if (ai.gameMgr.easyFactor == -1)
        {
            GetComponent<CharController>().baseHP += 150;
            GetComponent<CharController>().hitPoints += 150;
        }
    }

    [RPC]
    void HidePenta()
    {
        foreach (GameObject go in oList)
        {
            Transform[] ts = go.GetComponentsInChildren<Transform>();
            foreach (Transform t in ts)
            {
                if (t.GetComponent<ParticleSystem>())
                    t.GetComponent<ParticleSystem>().Stop();
            }
            // Particles are stopped first and the object is destroyed 3 s later, so emitted
            // particles can finish.
            Destroy(go, 3);
        }
        oList.Clear();
    }

    public override void End()
    {
        networkView.RPC("BroadCastStopBossHP", RPCMode.All);
        networkView.RPC("HidePenta", RPCMode.All);
    }

    public override void HpLoss(int n)
    {
        if (!Network.isServer) return;

        // The first call stores the current hitPoints as the total, which sets the size of every
        // later threshold.
        if(!gotTotalHP)
        {
            totalHP = GetComponent<CharController>().hitPoints;
            prevHp = totalHP;
            gotTotalHP = true;
        }

        totalHpLoss += prevHp - n;
        prevHp = n;

        // totalHP / 8 is integer division done before rounding. With 800 HP the threshold is 100,
        // so hits down to 750 and then to 690 add up a loss of 110, which spawns a wave. saidmsg2
        // is never set true here, so waves repeat.
        if (!saidmsg2 && totalHpLoss > Mathf.RoundToInt(totalHP / 8))
        {
            totalHpLoss = 0;

            int k = 1;
            // With easyFactor -1, each wave has four wolves instead of one.
            if (ai.gameMgr.easyFactor == -1)
                k = 4;

            for (int i = 0; i < k; ++i)
            {
                Vector3 popPos = transform.position + Random.insideUnitSphere * 5;
                // Places each wolf up to 5 units away horizontally, at the boss's own height.
                popPos.y = transform.position.y;

                GameObject go = Network.Instantiate(nightWolfPrefab, popPos, Quaternion.identity, 0) as GameObject;
                go.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
                // Registering the wolves in the shared spawn manager adds them to the count that
                // Fight polls.
                go.GetComponent<CharController>().isAddCreature = true;
                go.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(go);
            }
        }


    }

    public override void BossDead()
    {
        ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 2);
    }
}
