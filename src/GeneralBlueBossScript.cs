/*
 * Runs a boss fight in two stages. In the first, the boss stands still, invincible and ignoring
 * players, while players lower a flag by clicking it. Each ClickonFlag request passed to DoSpecial
 * counts one click and moves the flag on every client through SetFlagPosition; on the server, with
 * fewer than ten spawned enemies, it also calls in a wave of adds. The tenth click sets lastPhase,
 * lifts invincibility, arms and frees the boss and hides the Manivelle object; from then on the
 * Fight coroutine keeps spawning waves on a timer. ScriptStart, scheduled by DelayedStart after
 * startDelay, sets up the first stage.
 */
using UnityEngine;
using System.Collections;

public class GeneralBlueBossScript : BossAIScript
{
    private int hitCounter;
    private AIControl ai;
    private Vector3 startPos;
    public GameObject[] AIPrefabs;
    private int add;
    private bool debug;
    /// <summary>
    /// Set once the required clicks are reached; gates the timed waves in Fight.
    /// </summary>
    private bool lastPhase;
    private int totalHpLoss;
    private int prevHp;
    private bool gotTotalHP;
    private int totalHP;
    /// <summary>
    /// Clicks counted so far, compared against neededClick in DoSpecial.
    /// </summary>
    private int currentclick;
    /// <summary>
    /// Clicks needed to end the first stage. The flag drops by 4.4 divided by this on each click,
    /// so with ten clicks it drops 0.44 per click.
    /// </summary>
    private int neededClick = 10;

    public void Awake()
    {
        this.gameObject.GetComponent<CharController>().bossAIScript = this;
        gameObject.GetComponent<AIControl>().gameMgr.currentBossScript = this;
        this.startPos = transform.position;
        ai = GetComponent<AIControl>();
        if (Network.isServer) {
            ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 0);
        }
    }

    public override void DelayedStart()
    {
        Invoke("ScriptStart", startDelay);
    }

    IEnumerator Fight()
    {
        // When no spawn manager is set yet, this yields a single frame and then continues either
        // way.
        if (GetComponent<CharController>().spawnManager == null)
            yield return 0;
        // Polls every two seconds; the extra yield at the end of the loop adds one frame per pass.
        while (true) {
            yield return new WaitForSeconds(2);
            // Waves come only in the last stage and only while fewer than ten enemies are
            // registered. q is 2 adds per prefab, or 4 when easyFactor is -1, so a wave is 4 or 8
            // adds.
            if (this.lastPhase && GetComponent<CharController>().spawnManager.SpawnedEnemy.Count < 10) {
                int q = 2;
                if (ai.gameMgr.easyFactor == -1)
                    q = 4;
                for (int i = 0; i < q; i++) {
                    // Each add takes a random entry of GeneralBlueAddSpawns and is registered with
                    // the boss's spawn manager as an add controlled by AI.
                    GameObject g = Network.Instantiate(AIPrefabs[0], ai.gameMgr.GeneralBlueAddSpawns[Random.Range(0, ai.gameMgr.GeneralBlueAddSpawns.Length)].transform.position, Quaternion.identity, 0) as GameObject;
                    g.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
                    g.GetComponent<CharController>().AI = true;
                    g.GetComponent<CharController>().isAddCreature = true;
                    g.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(g);
                }
                for (int i = 0; i < q; i++) {
                    GameObject g = Network.Instantiate(AIPrefabs[1], ai.gameMgr.GeneralBlueAddSpawns[Random.Range(0, ai.gameMgr.GeneralBlueAddSpawns.Length)].transform.position, Quaternion.identity, 0) as GameObject;
                    g.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
                    g.GetComponent<CharController>().AI = true;
                    g.GetComponent<CharController>().isAddCreature = true;
                    g.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(g);
                }
                // After a wave, the loop waits twenty more seconds before checking again.
                yield return new WaitForSeconds(20);
            }
            yield return 0;
        }
    }

    public override void ScriptStart()
    {
        add = 0;
        currentclick = 0;
        ai = GetComponent<AIControl>();
        // First stage: the boss ignores players and cannot move, it is made invincible on all
        // clients, and the flag is reset to its raised position.
        ai.ignorePlayer = true;
        GetComponent<NavMeshAgent>().speed =0;
        networkView.RPC("SetNetInvincible", RPCMode.All, 0);
        networkView.RPC("SetFlagPosition", RPCMode.All, 0);
        StartCoroutine(Fight());
        ai.StartBossFX();
        networkView.RPC("BroadCastStartBossHP", RPCMode.All);
    }

    [RPC]
    void SetFlagPosition(int nKill)
    {
        // nKill 0 resets the flag to its start height and shows Manivelle; any other value counts
        // as one click.
        if (nKill == 0) {
            ai.gameMgr.Manivelle.SetActive(true);
            ai.gameMgr.GeneralBlueFlag.transform.localPosition = new Vector3(0, 2.8f, 0);
            GetComponent<CharController>().anim.Play("General_Idle2", 0);
        }
        else {
            // The animation plays only when one exists, while the audio always plays.
            if (ai.gameMgr.Manivelle.animation)
                ai.gameMgr.Manivelle.animation.Play();
            ai.gameMgr.Manivelle.audio.Play();
            Vector3 t = ai.gameMgr.GeneralBlueFlag.transform.localPosition;
            // The flag moves down only while above -1.6. Starting at 2.8 and dropping 0.44 per
            // click, ten clicks bring it to about -1.6, so later calls leave it in place.
            if (t.y > -1.6) {
                t.y -= 4.4f / neededClick;
                ai.gameMgr.GeneralBlueFlag.transform.localPosition = t;
            }
        }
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
        // Runs only on the server. The first call captures total hit points and seeds prevHp, and
        // each call adds the drop since the last one to totalHpLoss.
        if (!Network.isServer)
            return;
        if (!gotTotalHP) {
            totalHP = GetComponent<CharController>().hitPoints;
            prevHp = totalHP;
            gotTotalHP = true;
        }
        totalHpLoss += prevHp - n;
        prevHp = n;
    }

    public override void DoSpecial(string s)
    {
        // Any other string, and any click after the tenth, is ignored.
        if (s == "ClickonFlag" && currentclick < neededClick) {
            currentclick++;
            networkView.RPC("SetFlagPosition", RPCMode.All, 1);
            // Reaching neededClick switches to the last stage: invincibility is removed and the
            // boss targets players again. A weapon is set on every client, agent speed rises from
            // 0 to 5, and the Manivelle object is hidden.
            if (currentclick >= neededClick) {
                this.lastPhase = true;
                networkView.RPC("StopNetInvincible", RPCMode.All);
                ai.ignorePlayer = false;
                networkView.RPC("SetWeaponByserver", RPCMode.All, 1, false, false);
                GetComponent<NavMeshAgent>().speed = 5;
                networkView.RPC("HideManivelle", RPCMode.All);
                ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 1);
            }
            // Each accepted click also spawns a wave, but only on the server and only while fewer
            // than ten enemies are registered; the counting and RPCs above run wherever DoSpecial
            // is called.
            if (Network.isServer && GetComponent<CharController>().spawnManager.SpawnedEnemy.Count < 10) {
                int q = 2;
                if (ai.gameMgr.easyFactor == -1)
                    q = 4;
                for (int i = 0; i < q; i++) {
                    GameObject g = Network.Instantiate(AIPrefabs[0], ai.gameMgr.GeneralBlueAddSpawns[Random.Range(0, ai.gameMgr.GeneralBlueAddSpawns.Length)].transform.position, Quaternion.identity, 0) as GameObject;
                    g.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
                    g.GetComponent<CharController>().AI = true;
                    g.GetComponent<CharController>().isAddCreature = true;
                    g.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(g);
                }
                for (int i = 0; i < q; i++) {
                    GameObject g = Network.Instantiate(AIPrefabs[1], ai.gameMgr.GeneralBlueAddSpawns[Random.Range(0, ai.gameMgr.GeneralBlueAddSpawns.Length)].transform.position, Quaternion.identity, 0) as GameObject;
                    g.GetComponent<CharController>().spawnManager = GetComponent<CharController>().spawnManager;
                    g.GetComponent<CharController>().AI = true;
                    g.GetComponent<CharController>().isAddCreature = true;
                    g.GetComponent<CharController>().spawnManager.SpawnedEnemy.Add(g);
                }
            }
        }
    }

    [RPC]
    void HideManivelle()
    {
        // Runs on every client to hide the Manivelle object and put the boss back into its plain
        // Idle animation.
        ai.gameMgr.Manivelle.SetActive(false);
        GetComponent<CharController>().anim.Play("Idle", 0);
    }

    public override void BossDead()
    {
        ai.networkView.RPC("BroadCastAISAY", RPCMode.All, 2);
    }
}
