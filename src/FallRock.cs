/*
 * A falling rock gets a random size and spin at start, and deals 100 damage to a player it hits if
 * it is still moving fast.
 */
using UnityEngine;

public class FallRock : MonoBehaviour {
	// Use this for initialization
	void Start () {
        transform.localScale *= Random.Range(0.2f, 1.0f);
        Vector3 rand;
        rand = new Vector3();
        rand.x = Random.Range(-200, 200);
        rand.y = Random.Range(-200, 200);
        rand.z = Random.Range(-200, 200);
        rigidbody.AddTorque(rand * 10000f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Player")
        {
            // A sqrMagnitude above 10 means a speed over about 3.16 units per second; slower
            // contact does nothing.
            if (rigidbody.velocity.sqrMagnitude > 10)
            {
                collision.collider.GetComponent<CharController>().DoDamage(transform.position, 100, transform.position, Network.player, false, false, false);
            }
            else
            {
            }
        }
    }
}
