using UnityEngine;
using System.Collections.Generic;

//pool of shots and effects: objects made from its prefabs, kept inactive for reuse, found by the prefab's name
public class ObjectPool : MonoBehaviour {
	public static ObjectPool instance;

	public GameObject[] objectPrefabs;
	//objects made at start for each prefab; missing entries take defaultBufferAmount
	public int[] amountToBuffer;
	public int defaultBufferAmount = 3;

	List<GameObject>[] pooledObjects;
	GameObject containerObject;

	void Awake() {
		instance = this;
		containerObject = new GameObject("ObjectPool");
		pooledObjects = new List<GameObject>[objectPrefabs.Length];

		for(int i = 0; i < objectPrefabs.Length; i++){
			pooledObjects[i] = new List<GameObject>();

			int n = defaultBufferAmount;
			if(i < amountToBuffer.Length){
				n = amountToBuffer[i];
			}
			for(int k = 0; k < n; k++){
				GameObject o = Instantiate(objectPrefabs[i]) as GameObject;
				o.name = objectPrefabs[i].name;
				PoolObject(o);
			}
		}
	}

	//deactivates the object and keeps it for reuse
	public void PoolObject(GameObject obj) {
		for(int i = 0; i < objectPrefabs.Length; i++){
			if(objectPrefabs[i].name == obj.name){
				obj.SetActive(false);
				obj.transform.parent = containerObject.transform;
				pooledObjects[i].Add(obj);
				return;
			}
		}
	}

	//an object made from the prefab of that name; onlyPooled: null rather than a new instance when none is free
	public GameObject GetObjectForType(string objectType, bool onlyPooled) {
		for(int i = 0; i < objectPrefabs.Length; i++){
			if(objectPrefabs[i].name == objectType){
				if(pooledObjects[i].Count > 0){
					GameObject pooled = pooledObjects[i][0];
					pooledObjects[i].RemoveAt(0);
					pooled.transform.parent = null;
					pooled.SetActive(true);
					return pooled;
				}
				if(!onlyPooled){
					GameObject o = Instantiate(objectPrefabs[i]) as GameObject;
					o.name = objectType;
					return o;
				}
				return null;
			}
		}
		return null;
	}
}
