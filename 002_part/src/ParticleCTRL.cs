using UnityEngine;

/// <summary>
/// Destroys its particle object once no particles remain alive, and keeps it following Leader while
/// there is one.
/// </summary>
public class ParticleCTRL : MonoBehaviour {
	private ParticleSystem par;
	public GameObject Leader;	
	// Use this for initialization
	void Start () {
		par=(ParticleSystem) GetComponent(typeof(ParticleSystem));
		// Doubles the start size once, when the object starts.
		par.startSize*=2;
	}
	
	// Update is called once per frame
	void Update () {
		if(Leader!=null)
		{
			transform.position=Leader.transform.position;
		}
		if(!par.IsAlive())
		{
			Destroy(gameObject);
		}
	}
}
