/*
 * Spins the child named Shield every physics step and destroys the whole object 1.2 seconds after
 * start.
 */
using UnityEngine;
using System.Collections;

public class ShieldEffect : MonoBehaviour
{
	void Start()
	{
		StartCoroutine(CountDown());
	}

	
	void FixedUpdate()
	{
		transform.FindChild("Shield").RotateAroundLocal(Vector3.up, 10 * Time.deltaTime);
	}
	
	
	IEnumerator CountDown()
	{
		yield return new WaitForSeconds(1.2f);
		Destroy(gameObject);
	}
}
