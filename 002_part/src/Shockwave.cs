/*
 * Sends a shockwave toward a point 1 unit above tgt_v, shaking the camera and dropping wave
 * effects at even steps along the path before hitting target. onFire saves the camera position and
 * works out the path and pulse spacing. Update moves the shot and spawns the pulses; at the end it
 * damages target, applies any bad status and puts the camera back.
 */
using UnityEngine;

public class Shockwave : HeroAttack {
	public float duration;
	public GameObject explode;
	public GameObject wave;
	float startz, totdist, distTrav;
	public float arc;
	public bool isGround;
	private float pulseElap;
	private float timeElap;
	private Vector3 prev_camera_pos = default(Vector3);
	private Quaternion prev_camera_rot = default(Quaternion);
	private float setPower = 1;
	private float attackMaxDist = 35;
	public float speed = 10;
	public float pulsDist = 1;
	public float pulseTime = 0.7f;
	public float pulseTimes = 10f;

	public bool doLookAt = true;

	void Start() {
		setPower = power;
		transform.localEulerAngles = new Vector3(0, 0, -1);

		pulseElap = 0;
	}

	public override void AmplifyPower(float amp){
		setPower = power * amp;
	}

	public override void onFire() {
		// Saved so the shake can jitter around this spot and the camera can return here on hit.
		prev_camera_pos = Camera.main.transform.position;
		prev_camera_rot = Camera.main.transform.rotation;
		startz = transform.position.z ;
		isReady = false;
		tgt_v += Vector3.up;
		moveTo = tgt_v - transform.position;
		if (moveTo.magnitude < 1) {
			moveTo = transform.forward;
			tgt_v = transform.position + moveTo;
		} else {
			moveTo.Normalize();
			if(doLookAt) transform.LookAt(tgt_v);
		}
        totdist = Vector3.Distance(tgt_v, transform.position);
		distTrav = 0;
		// Spreads pulseTimes waves over the flight: a 20-unit path with the default of 10 spawns
		// one about every 2 units.
		pulsDist = totdist / pulseTimes;
		timeElap = 0f;
	}
	
	protected override void reset() {
		isReady = true;
		transform.position = new Vector3(transform.position.x,1.755882f, 0.03f);
		transform.localEulerAngles = new Vector3(0, 0, -1);
	}
	
	void Update() {
		if (isReady == false) {
			float mvDist = speed * Time.deltaTime;
			distTrav += mvDist;
			timeElap += Time.deltaTime;

			// For the first duration seconds, each frame moves the camera a fresh random amount of
			// up to 0.2 units on each axis from the saved spot; a duration of 0 turns the shake
			// off.
			if(timeElap < duration &&duration!=0){
				Vector3 new_camera_pos;
				new_camera_pos = new Vector3();
				new_camera_pos.x = prev_camera_pos.x + Random.Range(-1f,1f)*0.2f;
				new_camera_pos.y = prev_camera_pos.y + Random.Range(-1f,1f)*0.2f;
				new_camera_pos.z = prev_camera_pos.z + Random.Range(-1f,1f)*0.2f;
				Camera.main.transform.position = new_camera_pos;
			}
			
			pulseElap += mvDist;
			if(pulseElap > pulsDist){
				GameObject wavex = Instantiate(wave) as GameObject;
				wavex.transform.position = this.gameObject.transform.position;

				if(isGround){
					// Ground waves sit at height 0 under the shot; the others stay at the shot's
					// position and face the target.
					wavex.transform.position = new Vector3(this.gameObject.transform.position.x, 0, this.gameObject.transform.position.z);					
				}else{
					wavex.transform.position = this.gameObject.transform.position;
					wavex.transform.LookAt(tgt_v);
				}

				// The counter is reset to 0 rather than reduced, so any distance past pulsDist is
				// dropped.
				pulseElap = 0;
			}
			transform.position += moveTo * mvDist;
			if (arc > 0) {
				// When arc is 0 or less, the height follows the straight line to the raised
				// target; otherwise it is set to a sine arc that peaks at arc halfway.
				transform.position = new Vector3(transform.position.x, Mathf.Sin(distTrav / totdist * Mathf.PI) * arc, transform.position.z);
			}
			if (distTrav >= totdist) {
				if (isCrit) {
					GameObject effect = Instantiate(GetCritObj()) as GameObject;
					// The hit effect goes at the target's x, at height 1 and 3 units nearer on z.
					effect.transform.position = new Vector3(tgt_v.x, 1, tgt_v.z - 3);
					target.AddDamage(setPower * 3, DAMAGE_TYPE.HIT_CAT);
				} else {
					GameObject effect = Instantiate(explode) as GameObject;
					effect.transform.position = new Vector3(tgt_v.x, 1, tgt_v.z - 3);
					target.AddDamage(setPower, DAMAGE_TYPE.HIT_CAT);
				}
				if (statusbad != -1) {
					// Unlike LaserSCtrl there is no chance roll: any status other than -1 is
					// always applied.
					target.SetBadStat(statusbad);
				}
				isReady = true;
				Camera.main.transform.position = prev_camera_pos;
			}
			
		}
	}
}
