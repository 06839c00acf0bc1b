/*
 * Moves a projectile from its launch point to tgt_v along a sine arc, then spawns a hit effect and
 * damages target. onFire records the direction and total distance. Each Update then advances the
 * arrow by speed times deltaTime and recomputes its height and pitch from the fraction travelled.
 * When distTrav reaches totdist, Update deals damage once and sets isReady, which stops further
 * movement. AmplifyPower always scales the base power, so repeated calls replace the previous
 * factor instead of compounding it.
 */
using UnityEngine;

public class ArrowCtl : HeroAttack {
	public GameObject explode;
	private GameObject arrow;
	private float startz;
	private float totdist;
	private float distTrav;
	private float setPower = 1;
	private float attackMaxDist = 35;
	public float speed = 10;
	public float arc = 3;
	// Use this for initialization
	void Start () {
		// The first child is the visible arrow model; it stays inactive until onFire activates it.
		arrow = transform.GetChild(0).gameObject;
		setPower = power;
		arrow.SetActiveRecursively(false);
	}
	public override void AmplifyPower (float amp) {		
		setPower = power*amp;
	}
	public override void onFire () {
		startz = transform.position.z;
		isReady = false;
		arrow.SetActiveRecursively(true);
		arrow.renderer.enabled=true;
		moveTo = tgt_v-transform.position;
		moveTo.Normalize();
		transform.LookAt(tgt_v);
		totdist = Vector3.Distance(tgt_v, 
			transform.position);
		distTrav = 0;
	}
	protected override void reset () {
		arrow.renderer.enabled=false;
		isReady = true;
		transform.position = new Vector3(transform.position.x,1.755882f,0.03f);
		transform.localEulerAngles = new Vector3(0,0,-1);
	}
	// Update is called once per frame
	void Update () {
		if (!isReady) {
			float diff = (speed) * Time.deltaTime;
			distTrav+=diff;
			transform.position += (moveTo * diff);
			// Height example: with arc 3, at the halfway point distTrav/totdist is 0.5 and
			// sin(π/2) is 1, so y is the base height plus 3. At launch and arrival, y equals the
			// base height that reset also restores.
			transform.position = new Vector3(transform.position.x,1.755882f+ Mathf.Sin(distTrav/totdist * Mathf.PI)*arc,transform.position.z);
			// Pitch runs from -20 degrees at launch through 0 at mid-flight to +20 at arrival, so
			// the tip follows the arc.
			transform.localEulerAngles = new Vector3(Mathf.Cos(distTrav/totdist *Mathf.PI) * -20,transform.localEulerAngles.y,transform.localEulerAngles.z);
			if (distTrav >= totdist) {
				if(isCrit){
					Object.Instantiate(GetCritObj(), transform.position + Vector3.up * exprise - Vector3.forward, Quaternion.Euler(new Vector3(270,0,0)));
					// Critical hits deal three times setPower and use the effect from GetCritObj
					// instead of explode.
					target.AddDamage ((setPower*3),DAMAGE_TYPE.HIT_CAT);
				}else{
					Object.Instantiate(explode, transform.position + Vector3.up * exprise - Vector3.forward, Quaternion.Euler(new Vector3(270,0,0)));
					target.AddDamage (setPower,DAMAGE_TYPE.HIT_CAT);
				}
				isReady = true;
			}
		}
	}
}
