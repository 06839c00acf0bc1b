/*
 * Flies a laser shot from its rest pose to tgt_v along a sine arc, then damages target and may
 * apply a bad status. onFire sets the heading and distance, Update moves the shot at 24 units per
 * second until it has covered that distance, and reset returns it to the rest height and angle.
 */
using UnityEngine;

public class LaserSCtrl : HeroAttack {

    ParticleSystem fx_renderer;
    public GameObject explode;
    float startz, totdist, distTrav;
    private float setPower = 1;
    private float attackMaxDist = 35;
    public float arclift = 3;

    void Start() {
        // Hits use the base power until AmplifyPower is called.
        setPower = power;
        fx_renderer = GetComponentInChildren<ParticleSystem>();
        if (fx_renderer) {
            fx_renderer.renderer.enabled = false;
        }
        transform.localEulerAngles = new Vector3(0, 0, -1);
    }

    public override void AmplifyPower(float amp) {
        // Always scales from the base power, so calling twice with 2 gives 2×power, not 4×.
        setPower = power * amp;
    }

    public override void onFire() {
        if (fx_renderer) {
            fx_renderer.renderer.enabled = true;
        }
        startz = transform.position.z;
        isReady = false;
        moveTo = tgt_v - transform.position;
        // A target closer than 1 unit gives no usable heading, so the shot flies 1 unit along its
        // forward axis instead.
        if (moveTo.magnitude < 1) {
            moveTo = transform.forward;
            tgt_v = transform.position + moveTo;
        } else {
            moveTo.Normalize();
            transform.LookAt(tgt_v);
        }
        totdist = Vector3.Distance(tgt_v, transform.position);
        distTrav = 0;
    }

    protected override void reset() {
        if (fx_renderer) {
            fx_renderer.renderer.enabled = false;
        }
        isReady = true;
        transform.position = new Vector3(transform.position.x, 1.755882f, 0.03f);
        transform.localEulerAngles = new Vector3(0, 0, -1);
    }

    void Update() {
        if (isReady == false) {
            float mvDist = 24 * Time.deltaTime;
            distTrav += mvDist;
            transform.position += moveTo * mvDist;
            // Height is set outright, not added. The sine goes from 0 at launch, to arclift at
            // half distance, and back to 0 at the end; with totdist 12 the peak comes at 6 units,
            // 0.25 s in.
            transform.position = new Vector3(transform.position.x, Mathf.Sin(distTrav / totdist * Mathf.PI) * arclift, transform.position.z);
            if (arclift > 0) {
                // Pitch follows the cosine of the same phase, from -20 degrees at launch, through
                // 0 at the peak, to +20 at the end.
                transform.localEulerAngles = new Vector3(Mathf.Cos(distTrav / totdist * Mathf.PI) * -20, transform.localEulerAngles.y, transform.localEulerAngles.z);
            }
            if (distTrav >= totdist) {

                if (isCrit) {
                    Instantiate(GetCritObj(), new Vector3(tgt_v.x, exprise, tgt_v.z - 3), Quaternion.identity);
                    // A critical hit spawns the crit effect and deals three times setPower.
                    target.AddDamage(setPower * 3, DAMAGE_TYPE.HIT_CAT);
                } else {
                    Instantiate(explode, new Vector3(tgt_v.x, exprise, tgt_v.z - 3), Quaternion.identity);
                    target.AddDamage(setPower, DAMAGE_TYPE.HIT_CAT);
                }
                if (statusbad != -1) {
                    // Random.Range with ints returns 0 to 99, so a statusbadRatio of 30 applies
                    // the status on 30 out of 100 hits.
                    if (Random.Range(0, 100) < statusbadRatio) {
                        target.SetBadStat(statusbad);
                    }
                }
                if (fx_renderer) {
                    fx_renderer.renderer.enabled = false;
                }
                isReady = true;
            }
            // Once the shot has gone more than attackMaxDist (35) along z from its launch point,
            // reset sends it back to ready.
            if (transform.position.z - startz > attackMaxDist) {
                reset();
            }
        }
    }
}
