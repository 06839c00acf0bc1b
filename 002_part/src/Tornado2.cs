/*
 * Sends a tornado straight toward tgt_v at 20 units per second, with its first child's renderer
 * shown during the flight. Once it comes within 1 unit it damages target and spawns the wind burst
 * effect there. The object needs at least one child.
 */
using UnityEngine;

public class Tornado2 : HeroAttack {
	private GameObject GO;
	float startz;
	private float setPower = 1;
	private float attackMaxDist = 35;

    void Start() {
		setPower = power;
		GO = transform.GetChild(0).gameObject;
		GO.renderer.enabled = false;
	}

	public override void AmplifyPower(float amp){
		setPower = power * amp;
	}

	public override void onFire() {
		GO.renderer.enabled = true;
		isReady = false;
		startz = transform.position.z;
		moveTo = tgt_v - transform.position;
		moveTo.Normalize();
	}

	protected override void reset() {
		GO.renderer.enabled = false;
		isReady = true;
		transform.position = new Vector3(transform.position.x, 1.755882f, 0.03f);
	}

	void Update() {
		if (isReady == false) {
			transform.position += moveTo * (20 * Time.deltaTime);
			// No travelled distance is counted, so a hit depends on some frame landing within 1
			// unit; passing 35 units along z from launch resets the tornado instead.
			if(Vector3.Distance(tgt_v,transform.position)<1){
				target.AddDamage(setPower, DAMAGE_TYPE.HIT_CAT);
				GO.renderer.enabled = false;
				isReady = true;
				GameObject tornadoHit = Instantiate(GamePrefabController.Load("Prefabs/special/explode/windexp")) as GameObject;
				tornadoHit.transform.position = transform.position;
			}
			if (transform.position.z - startz > attackMaxDist) {
				reset();
			}
		}
	}
}
