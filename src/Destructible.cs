using UnityEngine;
using System.Collections;

//a breakable object (the Skelethal portal): the players' shots wear it down; adds come out of it while it stands
public class Destructible : MonoBehaviour {
	public SpawnManager spawnManager;
	public BossAIScript boss;
	public int hitPoints = 20;
	//an add every spawnDelay seconds while its encounter has fewer than maxEnemies (none without a prefab)
	public GameObject addPrefab;
	public float spawnDelay = 8f;
	public int maxEnemies = 10;
	public ParticleSystem breakFX;

	bool broken = false;

	void Start(){
		if(Network.isServer && addPrefab){
			StartCoroutine(SpawnAdds());
		}
	}

	IEnumerator SpawnAdds(){
		while(true){
			yield return new WaitForSeconds(spawnDelay);
			if(spawnManager && spawnManager.SpawnedEnemy.Count < maxEnemies){
				spawnManager.Add(addPrefab, transform.position + transform.forward * 2, transform.rotation).GetComponent<CharController>().isAddCreature = true;
			}
		}
	}

	//the server counts the hits
	public void DoDamage(int damage){
		if(!Network.isServer || broken){
			return;
		}
		hitPoints -= damage;
		if(hitPoints <= 0){
			broken = true;
			StopAllCoroutines();
			if(spawnManager){
				spawnManager.SpawnedEnemy.Remove(gameObject);
			}
			if(boss){
				boss.DoSpecial("portal");
			}
			networkView.RPC("Break", RPCMode.All);
			Invoke("DestroyThis", 2);
		}
	}

	[RPC]
	void Break(){
		renderer.enabled = false;
		collider.enabled = false;
		breakFX.Play();
		audio.Play();
	}

	void DestroyThis(){
		Network.RemoveRPCs(networkView.viewID);
		Network.Destroy(gameObject);
	}
}
