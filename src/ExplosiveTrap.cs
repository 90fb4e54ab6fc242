/*
 * A networked trap: a player entering its trigger calls Action, which runs Explode on the server.
 * The server plays a click and, 0.3 seconds later, sends ExplodeLocally to every peer. Four
 * seconds after that it removes the RPCs for its view and destroys the object across the network.
 * ExplodeLocally plays the blast effects and camera shake, and swaps the box collider for a damage
 * sphere.
 */
using UnityEngine;

public class ExplosiveTrap : MonoBehaviour {
    public GameObject rope;
    public AudioClip ignite;
    public AudioClip boom;
    public AudioClip click;
    public ParticleSystem[] IgniteFXs;
    public ParticleSystem[] BoomFXs;
    /// <summary>
    /// hit makes Explode run only once; danger lets OnTriggerEnter deal 25 damage after the blast.
    /// </summary>
    bool hit = false;
    bool danger = false;
		
	void Start(){
		Invoke("DisableUpdatePos", 0.2f);
	}
	void DisableUpdatePos(){
		GetComponent<NavMeshAgent> ().updatePosition = false;
	}
    public void Action()
    {	
		// Clients forward to the server so only it schedules the explosion.
		if(Network.isServer){
			Explode();		
		}else{
			networkView.RPC("Explode", RPCMode.Server, new object[0]);
		}
	}
	
	[RPC]
	void Explode(){		
		if(hit)return;
		hit = true;
        audio.PlayOneShot(click);
        Invoke("Explosion", 0.3f);
	}
		
	void Explosion(){		
		networkView.RPC("ExplodeLocally", RPCMode.All, new object[0]);
		Invoke("DestroyThis",4);
	}	
	
	[RPC]
	void ExplodeLocally(){
        danger = true;
        if(rope)rope.SetActive(false);
        foreach (ParticleSystem ptc in BoomFXs)
        {
            ptc.Play();
        }
        audio.Stop();
		audio.PlayOneShot(boom);
		audio.loop = false;
		Camera.main.GetComponent<CamFollow>().StartShake(4, 1f);		
        Destroy(GetComponent<BoxCollider>());
        // The trigger sphere, with radius 4 and centred 1 unit up, is the blast zone until
        // StopDamage disables it 0.5 seconds later.
        gameObject.AddComponent<SphereCollider>();
        GetComponent<SphereCollider>().isTrigger = true;
        GetComponent<SphereCollider>().center = new Vector3(0, 1, 0);
        GetComponent<SphereCollider>().radius = 4.0f;
        Invoke("StopDamage", 0.5f);
    }

    void StopDamage()
    {
        GetComponent<SphereCollider>().isTrigger = false;
        GetComponent<SphereCollider>().enabled = false;
        GetComponent<SphereCollider>().radius = 0.0f;
    }

    public void DestroyThis()
    {
        Network.RemoveRPCs(networkView.viewID);
		Network.Destroy(gameObject);
	}
		
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            Action();
        }
        if (other.GetComponent<CharController>() && danger)
        {
            other.GetComponent<CharController>().DoDamage(transform.position, 25, transform.position, Network.player, true, false, false);
        }
    }
}
