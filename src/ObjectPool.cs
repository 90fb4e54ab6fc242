using UnityEngine;

//pool of shots and effects
public class ObjectPool : MonoBehaviour {
	public static ObjectPool instance;

	//deactivates the object and keeps it for reuse
	public void PoolObject(GameObject obj) {
	}

	//an object made from the prefab of that name; onlyPooled: null rather than a new instance when none is free
	public GameObject GetObjectForType(string objectType, bool onlyPooled) {
		return null;
	}
}
