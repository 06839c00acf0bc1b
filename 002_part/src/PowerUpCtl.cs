/*
 * Flies a pickup from startPos to endPos on a sine-shaped bend. On arrival it charges the hero's
 * attack with its color, plays a sound and asks GameCtrl to remove it. Init must run first; until
 * then speed is 0 and Update does nothing.
 */
using UnityEngine;

public class PowerUpCtl : MonoBehaviour {
    public Vector3 startPos, endPos;
    float speed, arc;
    int color;
    float totDistTo, liveTime;
    float distTrav = 0;
    Vector3 xyperp = Vector3.zero;

    public void Init(Vector3 s, Vector3 e, int l) {
        startPos = s;
        endPos = e;
        color = l;
        transform.position = startPos;
        totDistTo = Vector3.Distance(transform.position, endPos);
        liveTime = 3.0f;
        // Speed is 1.5 times the distance, so every pickup arrives in about 0.67 s; a 6-unit trip
        // runs at 9 units per second.
        speed = totDistTo * 1.5f;
        Vector3 dir = endPos - startPos;

        // 直交ベクトルを求める
        if (Random.Range(0, 100) > 50) {
            xyperp.x = -dir.y;
            xyperp.y = dir.x;
        } else {
            xyperp.x = dir.y;
            xyperp.y = -dir.x;
	}

		// normalize
		xyperp = Vector3.up;
		xyperp.Normalize ();

		distTrav = 0;
		arc = Random.Range (8, 9);
	}

	void Update(){
		if(speed==0){
			return;
		}
		Vector3 dir = endPos - startPos;
		dir.Normalize ();
		liveTime -= Time.deltaTime;

		float mvDist = speed * Time.deltaTime;
		float phase = distTrav / totDistTo * Mathf.PI;

		distTrav += mvDist;
		if (distTrav >= totDistTo) {
			// On arrival it snaps to endPos before handing over, so the last frame never
			// overshoots.
			transform.position = endPos;
			GameCtrl.inst.heroctl.ChargeAttack(color);

			csound.SeReq(16); // charge get sound
			GameCtrl.inst.KillPowerUp(this);
		} else {
			// The bend is sin(phase)×arc along xyperp, zero at both ends and largest halfway.
			transform.position = startPos + dir * distTrav
				+ Mathf.Sin(phase) * xyperp * arc;
		}
	}

}
