/*
 * Instantiates one AttachedPrefab for each direct child present at Start and parents it to that
 * child. Each frame it moves each instance onto its child and tints the instance's ParticleSystem
 * by the color index and Alpha.
 */
using UnityEngine;

public class Attacher : MonoBehaviour {
	public Transform[] ts;
	public GameObject[] par;	
	void Start () {
		ts = new Transform[transform.childCount];
		par = new GameObject[transform.childCount];
		for(int i=0; i < ts.Length ;i++){
			ts[i] = transform.GetChild(i).transform;
			par[i] = GameObject.Instantiate(AttachedPrefab) as GameObject;
			par[i].transform.position = ts[i].position;
			par[i].transform.parent = ts[i];
		}
	}
	void LateUpdate(){

	}
	void OnDestroy () {

	}
	public Object AttachedPrefab;
	GameObject MPar;
	public int color;
	public float Alpha=1;
	void Update () {
		for(int i=0; i < ts.Length; i++){
			
			// Skips entries whose instance has been destroyed.
			if(par[i] != null)
			{
				par[i].transform.position = ts[i].position;
				
				Color c;
				// Index 0 to 4 picks red, green, yellow, blue or magenta, and any other value
				// gives white.
				switch(color){
				case 0:
					c = Color.red;
					break;				
				case 1:
					c = Color.green;
					break;				
				case 2:
					c = Color.yellow;
					break;						
				case 3:
					c = Color.blue;
					break;				
				case 4:
					c = Color.magenta;
					break;				
				default:
					c = Color.white;
					break;
				}
				
				c.a = Alpha;
				(par[i].GetComponent(typeof(ParticleSystem)) as ParticleSystem).startColor = c;
			}
			
		}
	}
}
