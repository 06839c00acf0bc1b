/*
 * Fires a laser from the attacker to tgt_v. onFire enables the line and records the distance to
 * the target. Each Update then pins the line from attacker plus StartYMul up to the target, and
 * advances distTrav at 20 units per second. Once distTrav reaches the distance, the transform
 * moves toward the target for showTimeLength seconds, after which the explosion spawns and
 * setPower damage is applied. For a target 10 units away, the hit lands after 0.5 s plus 0.7 s.
 */
using UnityEngine;

public class LaserCtrl : HeroAttack {

	public GameObject explode;
	GameObject arrow;
	float startz;
	float totdist;
	float distTrav;
	float setPower = 1;
	float attackMaxDist = 35;
	public float showTimeLength=0.7f;
	float showTime;
	public float StartYMul = 1;
	
	LineRenderer Liner;
	// Use this for initialization
	void Start () {
		setPower = power;
		Liner=(LineRenderer) gameObject.GetComponent(typeof(LineRenderer));
		Liner.enabled=false;
		transform.localScale=new Vector3(5f,5f,1);
	}

	public override void AmplifyPower(float amp)
	{
		// Scales from the base power each time, so calls do not compound.
		setPower=power*amp;
	}
	
	// Attacking Function
	public override void onFire()
	{
		startz = transform.position.z;
		((GameObject)Instantiate(Resources.Load("Prefabs/CFX_Flash"),transform.position,Quaternion.identity)).transform.parent=transform;

		isReady = false;
		Liner.enabled=true;
		moveTo = tgt_v - transform.position;
		moveTo.Normalize();
		transform.LookAt(tgt_v);
		showTime=showTimeLength;
		totdist=Vector3.Distance(tgt_v, transform.position);
		distTrav=0;
	}
	
	// Reset
	protected override void reset()
	{
		isReady = true;
		Liner.enabled=false;
		transform.position = new Vector3(transform.position.x, 1.755882f, 0.03f);
		transform.localEulerAngles = new Vector3(0,0,-1);
		Liner.SetPosition(0,attacker.gobj.transform.position+new Vector3(transform.position.x,1.755882f*StartYMul,0.03f));
	}
	
	// Detect Catching
	void Update()
	{
		Liner.SetPosition(0,attacker.gobj.transform.position+Vector3.up*StartYMul);
		if( isReady == false )
		{
			Liner.SetPosition(1,tgt_v);
			float tx=Random.Range(0.1f,0.3f);
			if(distTrav>=totdist)
			{
				showTime-=Time.deltaTime;
				if(showTime<=0)
				{
					Instantiate(explode, 
			                    tgt_v+Vector3.up*exprise, 
			                    Quaternion.identity);
						target.AddDamage(setPower,DAMAGE_TYPE.HIT_CAT);
						isReady=true;
						Liner.enabled=false;
				}
				else
				{
					float step=20f*Time.deltaTime;
					transform.position += moveTo * step;
				}
			}
			else
			{
				float mv=20f*Time.deltaTime;
				distTrav+=mv;
			}
			// Moving more than attackMaxDist along z from the firing point triggers reset, which
			// disables the line and restores the resting position.
			if (transform.position.z - startz > attackMaxDist)
				reset();
		}
	}
}
