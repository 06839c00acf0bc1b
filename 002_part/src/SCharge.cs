/*
 * Spawns a Charger effect on each child transform and keeps every effect on its child each frame.
 * It also pins its own scale at 2, and destroys itself once any effect is gone.
 */
using UnityEngine;

public class SCharge : MonoBehaviour
{
	public Transform[] ts;
	public GameObject[] par;
	public int color;
	
	GameObject MPar;
	
	void Start()
	{
		ts = new Transform[transform.childCount];

		par = new GameObject[transform.childCount];
		
		for(int i = 0 ; i < ts.Length ; i++)
		{
			ts[i] = transform.GetChild(i).transform;
			par[i] = Instantiate(GamePrefabController.Load("Prefabs/power/ChargeFX/Charger")) as GameObject;
			par[i].transform.position = ts[i].position;
			par[i].transform.parent = ts[i];
		}
	}
	
	void LateUpdate()
	{
		transform.localScale = new Vector3(2,2,2);
	}
	
	
	void OnDestroy()
	{
	}
	
	
	void Update()
	{
		for(int i = 0 ; i < ts.Length ; i++)
		{
			// par[i] compares equal to null once that effect has been destroyed elsewhere.
			if(par[i] != null)par[i].transform.position = ts[i].position;
			else Destroy(gameObject);
		}
	}
	
}
