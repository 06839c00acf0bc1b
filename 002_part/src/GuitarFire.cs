/*
 * Fires a particle projectile toward tgt_v along an arc of height arclift, at shootspeed units per
 * second, adding random vertical jitter each frame. On arrival it spawns the hit effect near the
 * target point and deals damage, tripled on a critical hit. It may also apply a status effect,
 * then hides the particles and sets isReady. reset ends the flight if z travel exceeds
 * attackMaxDist.
 */
using UnityEngine;

public class GuitarFire : HeroAttack {
	private ParticleSystem fx_renderer;
	public GameObject explode;
	private float startz;
	private float totdist;
	private float distTrav;
	private float setPower = 1;
	public float shootspeed = 5;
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
		moveTo = tgt_v - transform.position;
		// A target closer than 1 unit becomes a point 1 unit ahead along forward, so totdist is 1.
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
	void Update () {
		if (!isReady) {
			// Flight time is totdist divided by shootspeed; for example, a target 20 units away
			// with shootspeed 5 takes about 4 seconds.
			float diff = shootspeed  * Time.deltaTime;
			distTrav+=diff;
			transform.position += (moveTo * diff);
			
			// The jitter does not build up, because y is recomputed from the arc each frame; y
			// stays within ±1 of the arc height.
			transform.position = new Vector3(transform.position.x,Mathf.Sin(distTrav/totdist * Mathf.PI)*arclift+Random.Range(-1f, 1f),transform.position.z);
			if(arclift>0) transform.localEulerAngles = new Vector3(Mathf.Cos(distTrav/totdist *Mathf.PI) * -20,transform.localEulerAngles.y,transform.localEulerAngles.z);
			if (distTrav >= totdist) {
				if(isCrit){
					Object.Instantiate (GetCritObj(),new Vector3(tgt_v.x,exprise,tgt_v.z-3), Quaternion.identity);
					target.AddDamage ((setPower*3),DAMAGE_TYPE.HIT_CAT);
				}else{
					Object.Instantiate(explode,new Vector3(tgt_v.x,exprise,tgt_v.z-3),Quaternion.identity);
					target.AddDamage (setPower,DAMAGE_TYPE.HIT_CAT);
				}
				// Random.Range(0,100) yields 0 to 99, so the status applies with a chance of
				// statusbadRatio percent; statusbad -1 disables it.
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
