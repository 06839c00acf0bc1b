/*
 * Spawns one TornadoTrail prefab per child at start and parents it under this object. Each frame
 * it moves every trail onto its child's position and forces a uniform scale from scale. If any
 * trail has been destroyed, this object's parent is destroyed.
 */
using UnityEngine;

public class Tornado : MonoBehaviour {
	public Transform[] ts;
	public GameObject[] par;
	GameObject MPar;
	public float scale;
	// Use this for initialization
	void Start () {
		// Sized from childCount at start, so trails are created only for the children present
		// then.
		ts = new Transform[transform.childCount];
		par = new GameObject[transform.childCount];
		
		for(int i=0;  i<ts.Length;i++)
		{
			ts[i] = transform.GetChild(i).transform;
			par[i] = Instantiate(GamePrefabController.Load("Prefabs/power/TornadoTrail")) as GameObject;
			par[i].transform.position = ts[i].position;
			
			par[i].transform.parent = transform;
		}
	}
	void LateUpdate()
	{
		transform.localScale = new Vector3(scale,scale,scale);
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
