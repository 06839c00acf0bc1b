/*
 * Flies this object itself toward tgt_v on a low arc, spinning it about its local Y axis, at a
 * fixed 15 units per second. On arrival it spawns a hit effect, deals damage (tripled on a
 * critical hit) and deactivates itself. reset also ends the flight early if z has grown more than
 * attackMaxDist past the launch z.
 */
using UnityEngine;

public class CucCtl : HeroAttack {
	public GameObject explode;
	private GameObject arrow;
	private float startz;
	private float totdist;
	private float distTrav;
	private float setPower = 1;
	private float roty;
	private float attackMaxDist = 35;
	// Use this for initialization
	void Start () {
		// The script's own object is the projectile. Deactivating it in Start also stops its
		// Update until onFire reactivates it.
		arrow = gameObject;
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
		arrow.renderer.enabled = true;
		moveTo = tgt_v-transform.position;
		moveTo.Normalize();
		totdist = Vector3.Distance(tgt_v, 
			transform.position);
		distTrav = 0;
	}
	protected override void reset () {
		arrow.renderer.enabled=false;
		isReady = true;
		transform.position = new Vector3(transform.position.x,1.755882f,0.03f);
	}
	// Update is called once per frame
	void Update () {
		if (!isReady) {
			float diff = (15) * Time.deltaTime;
			distTrav+=diff;
			transform.position += (moveTo * diff);
			// With a 0.75π factor and amplitude 1, the peak of 1 comes at two thirds of the way.
			// At arrival y is sin(0.75π) ≈ 0.71, not zero.
			transform.position = new Vector3(transform.position.x,Mathf.Sin(distTrav/totdist * Mathf.PI*0.75f)*1,transform.position.z);
			// roty grows by one degree per frame, so the spin rate follows the frame rate rather
			// than time.
			roty++;
			transform.localEulerAngles = new Vector3(90,roty,0);
			if (distTrav >= totdist) {
				if(isCrit){
					Object.Instantiate(GetCritObj(), transform.position + Vector3.up * exprise, Quaternion.identity);
					target.AddDamage ((setPower*3),DAMAGE_TYPE.HIT_CAT);
				}else{
					Object.Instantiate(explode, transform.position + Vector3.up * exprise, Quaternion.identity);
					target.AddDamage (setPower,DAMAGE_TYPE.HIT_CAT);
				}
				// Arrival deactivates the whole object, so no further Updates run until the next
				// onFire.
				arrow.SetActiveRecursively(false);
				isReady = true;
			}
			if (transform.position.z - startz > attackMaxDist) {
				reset ();
			}
		}
	}
}
