/*
 * Launches a particle projectile toward tgt_v along an arc of height arclift, at a fixed 12 units
 * per second. onFire sets the direction and distance, and Update moves the projectile and checks
 * for arrival. On arrival it spawns the hit effect near the target point, damages target and may
 * apply a status effect. reset hides the particles and restores the base pose if z travel exceeds
 * attackMaxDist. The particle renderer is enabled only while the projectile is in flight.
 */
using UnityEngine;

public class Fireball : HeroAttack {
	private ParticleSystem fx_renderer;
	public GameObject explode;
	private float startz;
	private float totdist;
	private float distTrav;
	private float setPower = 1;
	public float arclift = 3;
	private float attackMaxDist = 35;
	// Use this for initialization
	void Start () {
		setPower = power;
		fx_renderer = GetComponentInChildren<ParticleSystem> ();		
		if (fx_renderer)fx_renderer.renderer.enabled = false;
		transform.localEulerAngles = new Vector3(0,0,-1);
	}
	public override void AmplifyPower (float amp) {		
		setPower = power*amp;
	}
	public override void onFire () {		
		if (fx_renderer)fx_renderer.renderer.enabled = true;
		startz = transform.position.z;
		isReady = false;
		moveTo = tgt_v-transform.position;
		// A target closer than 1 unit is replaced by a point exactly 1 unit ahead along the
		// current forward. Example: tgt_v 0.4 away gives moveTo = forward and totdist = 1.
		if(moveTo.magnitude<1f){
			moveTo = transform.forward;
			tgt_v = transform.position+moveTo;
		}else{
			moveTo.Normalize();
			transform.LookAt(tgt_v);
		}
		
		totdist = Vector3.Distance(tgt_v, 
			transform.position);
		distTrav = 0;
	}
	protected override void reset () {
		if (fx_renderer)fx_renderer.renderer.enabled = false;
		isReady = true;
		transform.position = new Vector3(transform.position.x,1.755882f,0.03f);
		transform.localEulerAngles = new Vector3(0,0,-1);
	}
	// Update is called once per frame
	void Update () {
		if (!isReady) {
			float diff = (12f) * Time.deltaTime;
			distTrav+=diff;
			transform.position += (moveTo * diff);
			
			// Height here is the arc alone, with no base offset: y = sin(fraction·π)·arclift,
			// which is 0 at both ends.
			transform.position = new Vector3(transform.position.x,Mathf.Sin(distTrav/totdist * Mathf.PI)*arclift,transform.position.z);
			// With arclift of 0 or less, the pitch is left unchanged.
			if(arclift>0) transform.localEulerAngles = new Vector3(Mathf.Cos(distTrav/totdist *Mathf.PI) * -20,transform.localEulerAngles.y,transform.localEulerAngles.z);
			if (distTrav >= totdist) {
				if(isCrit){
					// The effect is placed at the target point, not at the projectile, at height
					// exprise and 3 units toward -z.
					Object.Instantiate (GetCritObj(),new Vector3(tgt_v.x,exprise,tgt_v.z-3), Quaternion.identity);
					target.AddDamage ((setPower*3),DAMAGE_TYPE.HIT_CAT);
				}else{
					Object.Instantiate(explode,new Vector3(tgt_v.x,exprise,tgt_v.z-3),Quaternion.identity);
					target.AddDamage (setPower,DAMAGE_TYPE.HIT_CAT);
				}
				// statusbad -1 means no status. Otherwise Random.Range(0,100) yields 0 to 99, so a
				// statusbadRatio of 50 applies the status half the time.
				if(statusbad!=-1 && Random.Range(0,100)<statusbadRatio) target.SetBadStat(statusbad);
				if (fx_renderer)fx_renderer.renderer.enabled = false;
				isReady = true;
			}
			if (transform.position.z - startz > attackMaxDist) {
				reset ();
			}
		}
	}
}
