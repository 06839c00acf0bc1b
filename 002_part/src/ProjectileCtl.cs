/*
 * Flies a straight shot toward tgt_v at speed units per second, tilting its pitch as it goes. When
 * it has covered the distance it spawns a hit effect and damages target. onFire fixes the heading
 * and distance; reset puts the shot back at its rest height and angle.
 */
using UnityEngine;

public class ProjectileCtl : HeroAttack {
	public GameObject explode;
	private GameObject arrow;
	float startz, totdist, distTrav;
	private float setPower = 1;
	private float attackMaxDist = 35;
	public float speed = 10;
	public float arc = 3;

	void Start() {
		setPower = power;
    }

	public override void AmplifyPower(float amp){
		setPower = power * amp;
	}

	public override void onFire() {
		startz = transform.position.z;
		isReady = false;
		moveTo = tgt_v - transform.position;
		moveTo.Normalize();
		transform.LookAt(tgt_v);
		// Travel time is totdist/speed: a 20-unit shot at the default speed of 10 lands after 2 s.
		totdist = Vector3.Distance(tgt_v, transform.position);
		distTrav = 0;
	}
	
	protected override void reset() {
		isReady = true;
		transform.position = new Vector3(transform.position.x, 1.755882f, 0.03f);
		transform.localEulerAngles = new Vector3(0, 0, -1);
	}

	void Update() {
		if (isReady == false) {
			float mvDist = speed * Time.deltaTime;
			distTrav += mvDist;
			transform.position += moveTo * mvDist;
			// Pitch goes from -20 degrees at launch to +20 at the end, while the path itself stays
			// straight.
			transform.localEulerAngles = new Vector3(Mathf.Cos(distTrav / totdist * Mathf.PI) * -20, transform.localEulerAngles.y, transform.localEulerAngles.z);
			if (distTrav >= totdist) {
				if (isCrit) {
					Instantiate(GetCritObj(), transform.position + Vector3.up * exprise, Quaternion.identity);
					// Critical hits use the crit effect and deal triple damage.
					target.AddDamage(setPower * 3, DAMAGE_TYPE.HIT_CAT);
				} else {
					Instantiate(explode, transform.position + Vector3.up * exprise, Quaternion.identity);
					target.AddDamage(setPower, DAMAGE_TYPE.HIT_CAT);
				}
				isReady = true;
			}
			// Beyond 35 units along z from launch, the shot resets.
			if (transform.position.z - startz > attackMaxDist) {
				reset();
			}
		}
	}
}
