using UnityEngine;

//a breakable object (the Skelethal portal)
public class Destructible : MonoBehaviour {
	public SpawnManager spawnManager;
	public BossAIScript boss;

	public void DoDamage(int damage) {
	}
}
