/*
 * Spawns the particle prefab at whatever enters the trigger, plays it, and removes the copy after
 * three seconds.
 */
using UnityEngine;

public class FXOnTrigger : MonoBehaviour {
    public GameObject fxPrefab;

	void OnTriggerEnter(Collider collision)
    {
        GameObject clone;
        clone = Instantiate(fxPrefab, collision.gameObject.transform.position, Quaternion.identity) as GameObject;
        clone.GetComponent<ParticleSystem>().Play();
        Destroy(clone, 3f);
    }
}
