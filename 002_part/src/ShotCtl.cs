/*
 * Fires an instant shot. onFire activates the object and aims it; once killTime runs out, Update
 * spawns the hit effect at tgt_v and damages target once. After destructTime the whole object is
 * destroyed.
 */
using UnityEngine;

public class ShotCtl : HeroAttack {
	public GameObject explode;
	private GameObject arrow;
	float startz, totdist, distTrav;
	private float setPower = 1;
	private float attackMaxDist = 35;
	public float speed = 10;
	public float arc = 3;
	private bool isDestruct = false;
	public float killTime = 0.15f;
	public float destructTime = 3.0f;
    void Start() {
		setPower = power;
        // Inactive objects get no Update, so both timers only start counting once onFire activates
        // the object.
        gameObject.SetActiveRecursively(false);
    }

	public override void AmplifyPower(float amp){
		setPower = power * amp;
	}

	public override void onFire() {
		startz = transform.position.z ;
		isReady = false;
		gameObject.SetActiveRecursively(true);
		moveTo = tgt_v - transform.position;
		moveTo.Normalize();
		transform.LookAt(tgt_v);
		totdist = Vector3.Distance(tgt_v, transform.position);
		distTrav = 0;
	}
	
	protected override void reset() {
		isReady = true;
		transform.position = new Vector3(transform.position.x,1.755882f, 0.03f);
		transform.localEulerAngles = new Vector3(0, 0, -1);
	}
	
	void Update() {

		killTime-=Time.deltaTime;
		destructTime-=Time.deltaTime;

		// isReady lets the hit land only once; with the default 0.15 s the damage comes about 9
		// frames after firing at 60 fps.
		if (killTime <= 0 && isReady == false ) {
			killTime = 0;
			Instantiate(explode, tgt_v+Vector3.up * exprise-Vector3.forward, Quaternion.identity);
			target.AddDamage(setPower, DAMAGE_TYPE.HIT_CAT);
			isReady = true;
		}

		if (destructTime <= 0 && isDestruct == false ) {
			// isDestruct keeps Destroy from being called again on any later frame before the
			// object is gone.
			isDestruct = true;
			Destroy(gameObject);
		}
	}
}
