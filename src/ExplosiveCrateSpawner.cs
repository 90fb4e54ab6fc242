/*
 * On the server only, network-instantiates the crate prefab at this transform, registers the crate
 * in the CheckPoint on the grandparent, and names the crate after this object.
 */
using UnityEngine;

public class ExplosiveCrateSpawner : MonoBehaviour {
    public GameObject ExplosiveCratePrefab;
	// Use this for initialization
	void Awake () {	
	}
	
    public void Spawn()
    {
        if (Network.isServer)
        {
            GameObject crate = (GameObject)(Network.Instantiate(ExplosiveCratePrefab, transform.position, transform.localRotation, 0));
            // Needs a CheckPoint on the grandparent, or this line throws.
            transform.parent.transform.parent.GetComponent<CheckPoint>().explosiveCrates.Add(crate);
            crate.name = gameObject.name;
        }
    }
	// Update is called once per frame
	void Update () {	
	}
}
