/*
 * Clones mainPar once for each child at start and parents the clones under this object. Each frame
 * it keeps every clone on its child's position and destroys this object's parent if any clone is
 * gone.
 */
using UnityEngine;

public class Tornet : MonoBehaviour {
	public Transform[] ts;
	public GameObject[] par;
	GameObject MPar;
	public GameObject mainPar;
	// Use this for initialization
	void Start () {
		ts = new Transform[transform.childCount];
		par = new GameObject[transform.childCount];
		
		for(int i=0;  i<ts.Length;i++)
		{
			ts[i] = transform.GetChild(i).transform;
			par[i] = Instantiate(mainPar) as GameObject;
			par[i].transform.position = ts[i].position;
			
			par[i].transform.parent = transform;
		}
	}
	void LateUpdate()
	{
		// This compounds each frame. At exactly 60 fps the factor is 1, faster frames shrink the
		// object, and slower frames grow it.
		transform.localScale *=60.0f*Time.deltaTime;
		
	}
	
	void OnDestroy()
	{
		
	}
	
	void Update () {
		
		for(int i=0;  i<ts.Length;i++)
		{
			if(par[i]!=null)
			{
				par[i].transform.position = ts[i].position;
			}
			else{
				Destroy(transform.parent.gameObject);
			}
		}
	}
}
