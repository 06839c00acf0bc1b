/*
 * Throws a spinning leaf at tgt_v. onFire makes the object active and sets the heading, Update
 * moves it at 15 units per second on a low arc, and when it has covered the distance it damages
 * target and deactivates itself again.
 */
using UnityEngine;

public class LeafCtl : HeroAttack {
    public GameObject explode;
    private GameObject arrow;
    float startz, totdist, distTrav;
    float roty = 0;
    private float setPower = 1;
    private float attackMaxDist = 35;

    void Start() {
        arrow = gameObject;
        setPower = power;
        // The leaf stays inactive, and so gets no Update calls, until onFire activates it.
        arrow.SetActiveRecursively(false);
    }

    public override void AmplifyPower(float amp) {
        setPower = power * amp;
    }

    public override void onFire() {
        startz = transform.position.z;
        isReady = false;
        arrow.SetActiveRecursively(true);
        moveTo = tgt_v - transform.position;
        moveTo.Normalize();
        totdist = Vector3.Distance(tgt_v, transform.position);
        distTrav = 0;
    }

    protected override void reset() {
        arrow.renderer.enabled = false;
        isReady = true;
        transform.position = new Vector3(transform.position.x, 1.755882f, 0.03f);
    }

    void Update() {
        if (isReady == false) {
            float mvDist = 15 * Time.deltaTime;
            distTrav += mvDist;
            transform.position += moveTo * mvDist;
            // The phase runs only to 3π/4, so height peaks at 1 unit two thirds of the way and
            // ends near 0.71 rather than 0.
            transform.position = new Vector3(transform.position.x, Mathf.Sin(distTrav / totdist * (3 * Mathf.PI / 4)) * 1.0f, transform.position.z);
            // The spin advances one degree per frame, so its rate follows the frame rate.
            roty += 1;
            transform.localEulerAngles = new Vector3(90f, roty, 0f);
            if (distTrav >= totdist) {
                if (isCrit) {
                    // The hit effect appears at the leaf's own position raised by exprise, not at
                    // tgt_v.
                    Instantiate(GetCritObj(), transform.position + Vector3.up * exprise, Quaternion.identity);
                    target.AddDamage(setPower * 3, DAMAGE_TYPE.HIT_CAT);
                } else {
                    Instantiate(explode, transform.position + Vector3.up * exprise, Quaternion.identity);
                    target.AddDamage(setPower, DAMAGE_TYPE.HIT_CAT);
                }
                arrow.SetActiveRecursively(false);
                isReady = true;
            }
            if (transform.position.z - startz > attackMaxDist) {
                // Beyond 35 units along z from launch, reset hides the renderer and marks the leaf
                // ready.
                reset();
            }
        }
    }
}
