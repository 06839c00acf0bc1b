using UnityEngine;

/// <summary>
/// Cannonball: moves the same way as the arrow, but launches from a random side offset.
/// </summary>
public class CannonCtl : HeroAttack {
	public GameObject explode;
	private GameObject arrow;
	private float startz;
	private float totdist;
	private float distTrav;
	private float setPower = 1;
	private float attackMaxDist = 35;
	public float speed = 10;
	public float arc = 3;
	public float sidedist = 3;
	// Use this for initialization
	void Start () {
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
		transform.LookAt(tgt_v);
        // The shift is about 50/50, left or right by sidedist along the facing direction. The
        // direction and the distance are measured after the shift, so the ball flies from the
        // offset launch point onto the target.
        if(Random.Range(0,100)>50) transform.position = transform.position + (transform.right * sidedist);
        else transform.position = transform.position - (transform.right * sidedist);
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
		transform.localEulerAngles = new Vector3(0,0,-1);
	}
	// Update is called once per frame
	void Update () {
		if (!isReady) {
			float diff = (speed) * Time.deltaTime;
			distTrav+=diff;
			transform.position += (moveTo * diff);
			transform.position = new Vector3(transform.position.x,1.755882f+ Mathf.Sin(distTrav/totdist * Mathf.PI)*arc,transform.position.z);
			transform.localEulerAngles = new Vector3(Mathf.Cos(distTrav/totdist *Mathf.PI) * -20,transform.localEulerAngles.y,transform.localEulerAngles.z);
			if (distTrav >= totdist) {
				if(isCrit){
					Object.Instantiate(GetCritObj(), transform.position + Vector3.up * exprise - Vector3.forward, Quaternion.Euler(new Vector3(270,0,0)));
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
