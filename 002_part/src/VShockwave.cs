/*
 * A shockwave that starts 10 units above target's object and flies to tgt_v, spawning waveCount
 * waves at each pulse. onFire saves the camera position and sets the heading, distance and pulse
 * spacing. Update moves the shot, shakes the camera and spawns waves, then deals damage, applies
 * any bad status and restores the camera. reset lifts it back above the target.
 */
using UnityEngine;

public class VShockwave : HeroAttack {
    public float duration;
    public GameObject explode;
    public GameObject wave;
    float startz, totdist, distTrav;
    public int waveCount = 0;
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
		// target and its gobj must already be set, since Start reads the target's position.
		transform.position = new Vector3 (target.gobj.transform.position.x,target.gobj.transform.position.y+10,target.gobj.transform.position.z) ;
        pulseElap = 0;
    }

    public override void AmplifyPower(float amp) {
        setPower = power * amp;
    }

    public override void onFire() {
        prev_camera_pos = Camera.main.transform.position;
        prev_camera_rot = Camera.main.transform.rotation;
		startz = target.gobj.transform.position.z;
        isReady = false;
		// The aim point is raised 1 unit; a point closer than 1 unit is replaced by one 1 unit
		// forward.
		tgt_v += Vector3.up;
        moveTo = tgt_v - transform.position;
        if (moveTo.magnitude < 1) {
            moveTo = transform.forward;
            tgt_v = transform.position + moveTo;
        } else {
            moveTo.Normalize();
            if (doLookAt) transform.LookAt(tgt_v);
        }
        totdist = Vector3.Distance(tgt_v, transform.position);
        distTrav = 0;
        // Spreads pulseTimes pulses over the path: 30 units with the default of 10 gives a pulse
        // every 3 units.
        pulsDist = totdist / pulseTimes;
        timeElap = 0;
    }

    protected override void reset() {
        print("init fire");
        isReady = true;
		transform.position = new Vector3 (target.gobj.transform.position.x,target.gobj.transform.position.y+10,target.gobj.transform.position.z) ;
        transform.localEulerAngles = new Vector3(0, 0, -1);
    }

    void Update() {
        if (isReady == false) {
            float mvDist = speed * Time.deltaTime;
            distTrav += mvDist;
            timeElap += Time.deltaTime;
            // Shakes for duration seconds, up to 0.2 units on each axis around the saved spot; a
            // duration of 0 means no shake.
            if (timeElap < duration && duration != 0) {
                Vector3 new_camera_pos;
                new_camera_pos = new Vector3();
                new_camera_pos.x = prev_camera_pos.x + Random.Range(-1f, 1f) * 0.2f;
                new_camera_pos.y = prev_camera_pos.y + Random.Range(-1f, 1f) * 0.2f;
                new_camera_pos.z = prev_camera_pos.z + Random.Range(-1f, 1f) * 0.2f;
                Camera.main.transform.position = new_camera_pos;
            }

            pulseElap += mvDist;
			if (pulseElap > pulsDist) {
				// With waveCount 0 the loop body never runs, so the 360/waveCount spacing is never
				// computed.
				for(int i=0;i<waveCount;i++){
	                GameObject wavex = Instantiate(wave) as GameObject;
					wavex.transform.position = this.gameObject.transform.position + new Vector3(UnityEngine.Random.Range(-10.0f,10.0f),i*10,UnityEngine.Random.Range(-10.0f,10.0f));
	
	                if (isGround) {
	                    // Ground waves all sit at the shot's own position.
	                    wavex.transform.position = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
	                } else {
	                    // Off-ground waves are spaced around the vertical axis in 360/waveCount
	                    // steps, each 0.3 higher than the last; with 4 waves they sit at 0, 90,
	                    // 180 and 270 degrees at heights 0, 0.3, 0.6 and 0.9.
	                    wavex.transform.position = this.gameObject.transform.position + Quaternion.AngleAxis(i * (360f/waveCount), Vector3.up) * new Vector3(1,i*0.3f,1);
	                    wavex.transform.LookAt(tgt_v);
	                }
					pulseElap = 0;
				}
           }
            transform.position += moveTo * mvDist;
            if (arc > 0) {
                // When arc is above 0, the height is set to a sine arc that peaks at arc halfway;
                // otherwise it follows the straight line.
                transform.position = new Vector3(transform.position.x, Mathf.Sin(distTrav / totdist * Mathf.PI) * arc, transform.position.z);
            }
            if (distTrav >= totdist) {
                if (isCrit) {
                    GameObject effect = Instantiate(GetCritObj()) as GameObject;
                    // The hit effect goes at the target's x, at height 1 and 3 units nearer on z;
                    // critical hits deal triple damage.
                    effect.transform.position = new Vector3(tgt_v.x, 1, tgt_v.z - 3);
                    target.AddDamage(setPower * 3, DAMAGE_TYPE.HIT_CAT);
                } else {
                    GameObject effect = Instantiate(explode) as GameObject;
                    effect.transform.position = new Vector3(tgt_v.x, 1, tgt_v.z - 3);
                    target.AddDamage(setPower, DAMAGE_TYPE.HIT_CAT);
                }
                if (statusbad != -1) {
                    // Any status other than -1 is always applied, with no chance roll.
                    target.SetBadStat(statusbad);
                }
                isReady = true;
                Camera.main.transform.position = prev_camera_pos;
            }
        }
    }
}
