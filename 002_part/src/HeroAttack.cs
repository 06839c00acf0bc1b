/*
 * Base for hero projectiles holding the shared target, damage and critical-hit state. Subclasses
 * override onFire, AmplifyPower and reset, and use tgt_v and moveTo for flight. isReady is true
 * while idle and false during a flight.
 */
using UnityEngine;

public class HeroAttack : MonoBehaviour {
	public CharBase target;
	public CharBase attacker;
	public bool isCrit = false;
	public float power = 1;
	public bool isReady = true;
	public Vector3 tgt_v = Vector3.zero;
	protected Vector3 moveTo = Vector3.zero;
	public float exprise = 1.5f;
	public int  statusbad = -1;
	public int  statusbadRatio = 50;
	// Use this for initialization
	void Awake () {
	}

	/// <summary>
	/// The critical effect comes from the prefab cache, so this returns null unless
	/// GamePrefabController.Init has run.
	/// </summary>
	protected virtual GameObject GetCritObj ()
	{
		return GamePrefabController.Load ("Prefabs/CriticalFX");
	}
	
	// Update is called once per frame
	void Update () {
	}
	public virtual void AmplifyPower (float amp) {	
		
	}
	public virtual void onFire () {
	}
	protected virtual void reset () {
	}
}
