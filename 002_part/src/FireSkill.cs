/*
 * Casts a fireball in a scripted sequence. initTarget saves the camera and frames the attacker.
 * Each skillActive call then builds the fireball (plus a ring for a mouse), waits, flies the
 * fireball toward the camera, cuts to the target, flies it in, and explodes it. Finally it applies
 * randomized damage, restores the camera, and waits for the target's HP change before returning
 * true. The fireball, ring and explosion are kept in fields so later states can move or destroy
 * them.
 */
using UnityEngine;

public class FireSkill : SkillBase {
	const float MOVE_TIME = 0.5f;
	float attack_power;
	GameObject power_ring;
	GameObject fireball;
	GameObject explode;
	Vector3 fire_speed = new Vector3();
	Vector3 start_cam_pos = new Vector3();
	Quaternion start_cam_rot = new Quaternion();
	
	public FireSkill():base(){}
	public override void initTarget(CharBase _attacker, CharBase _target){
		attacker = _attacker;
		target = _target;
		start_cam_pos = Camera.main.transform.position;
		start_cam_rot = Camera.main.transform.rotation;
		attack_power = attacker.getAttackPow();
		lockCam(attacker.gobj.transform,new Vector3(-5,2f,6));
		// Setup is deferred to the first skillActive call through state -1.
		sk_state = -1;
		HeroCtl.inst.updateHP();
	}
	public override bool skillActive (){
		bool ret = false;
		switch(sk_state)
		{
		case -1:
			if(attacker.getCharType() == CHAR_TYPE.MOUSE)
			{
				attacker.animate(7,0f);
				// The power ring is shown only for a mouse and is destroyed in state 1 under the same
				// check.
				power_ring = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/PowerRingP"));
				Attacher ring_attacher = power_ring.GetComponentInChildren<Attacher>();
				power_ring.transform.position = attacker.gobj.transform.position;
				ring_attacher.Alpha = 1.0f;
				ring_attacher.color = attacker.getElement();
			}
			fireball = (GameObject)GameObject.Instantiate(Resources.Load("fx/fireballplane"));
			fireball.transform.position = attacker.gobj.transform.position;
			fireball.transform.rotation = attacker.gobj.transform.rotation;
			// The fireball starts 0.5 right, 1 up and 0.5 forward of the attacker in its local
			// axes. It then takes the camera's rotation with a 90 degree tilt about X.
			fireball.transform.Translate(0.5f,1,0.5f);
			fireball.transform.rotation = Camera.main.transform.rotation;
			fireball.transform.Rotate(90,0,0);
			Vector3 cam_pos = Camera.main.transform.position;
			// The camera is nudged to find a point slightly left of and above it, then put back.
			// The fireball's velocity is set to reach that point in 0.5 seconds: a 10 unit gap
			// gives 20 units per second.
			Camera.main.transform.Translate(-0.25f,0.25f,0);
			fire_speed = (Camera.main.transform.position-fireball.transform.position)/0.5f;
			Camera.main.transform.position = cam_pos;
			// The fireball stays hidden until state 1.
			fireball.renderer.enabled = false;
			sk_state = 0;
			break;
		case 0:
			sk_timer +=Time.deltaTime;
			
			// One second of charge passes before launch.
			if(sk_timer>=1){
				sk_state = 1;
				sk_timer = 0;
			}
			break;
		case 1:
			int anim = attacker.getCharType() == CHAR_TYPE.MOUSE ? 2 : 2;
			attacker.animate(2,0f);
			if(attacker.getCharType() == CHAR_TYPE.MOUSE)GameObject.Destroy(power_ring);
			fireball.renderer.enabled = true;
			sk_state = 2;
			break;
		case 2:
			sk_timer +=Time.deltaTime;
			fireball.transform.position =fireball.transform.position + fire_speed*Time.deltaTime;
			// The flight lasts 0.7 seconds at a speed set for 0.5 seconds, so the fireball travels
			// 1.4 times the gap to its aim point.
			if(sk_timer>=0.7f){
				sk_state = 3;
				sk_timer = 0;
			}
			break;
		case 3:
			// The camera cuts to the target side. The fireball restarts just right of and above
			// the new camera position and is aimed 1 unit above the target's origin, arriving in
			// 0.5 seconds.
			lockCam(target.gobj.transform,new Vector3(5,2,10));
			cam_pos = Camera.main.transform.position;
			Camera.main.transform.Translate(0.25f,0.25f,0);
			fireball.transform.position = Camera.main.transform.position;
			Camera.main.transform.position = cam_pos;
			
			fire_speed = (target.gobj.transform.position-fireball.transform.position + new Vector3(0,1,0))/0.5f;
			fireball.transform.rotation = Camera.main.transform.rotation;
			fireball.transform.Rotate(90,0,0);
			attacker.updateHp();
			sk_state = 4;
			break;
		case 4:
			sk_timer +=Time.deltaTime;
			fireball.transform.position =fireball.transform.position + fire_speed*Time.deltaTime;
			// Stopping at 0.5 seconds matches the speed computed in state 3, so the fireball ends
			// at its aim point, give or take one frame.
			if(sk_timer>=0.5f){
				sk_state = 5;
				sk_timer = 0;
				GameObject.Destroy(fireball);
			}
			break;
		case 5:
			explode = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/onhit_particle/explode"));
			// The explosion sits 2 units above the target and lasts until state 7.
			explode.transform.position = target.gobj.transform.position+Vector3.up*2;
			explode.transform.rotation = target.gobj.transform.rotation;
			sk_state = 6;
			break;
		case 6:
			sk_timer +=Time.deltaTime;
			if(sk_timer > 0.2f){
				// Damage is uniform between 0.9 and 1.2 times attack power, then scaled by 1.5:
				// 100 power deals 135 to 180.
				float damage = Random.Range(attack_power*0.9f,attack_power*1.2f);
				target.AddDamage(damage*1.5f,DAMAGE_TYPE.HIT_CAT); 
				sk_timer = 0;
				sk_state = 7;
			}
			break;
		case 7:
			sk_timer +=Time.deltaTime;
			// Half a second after the hit, the animation, explosion and camera are reset before
			// the skill waits on HP.
			if(sk_timer >=0.5f){
				anim = attacker.getCharType() == CHAR_TYPE.MOUSE ? 0 : 0;
				attacker.animate(anim,0);
				GameObject.Destroy(explode);
				Camera.main.transform.position = start_cam_pos;
				Camera.main.transform.rotation = start_cam_rot;
				HeroCtl.inst.updateHP();
				sk_state = 8;
				sk_timer = 0;
			}
			break;
		case 8:
			if(!target.reduceHPinProgress()){
				sk_state = 0;
				ret= true;
			}
			break;
		}
		return ret;
	}
	
	/// <summary>
	/// The camera takes tf's pose, moves by dist in tf's local axes, and aims 1 unit below tf's
	/// origin, so (5,2,10) puts it to the right, above and in front.
	/// </summary>
	public void lockCam(Transform tf, Vector3 dist){
		Camera.main.transform.position = tf.position;
		Camera.main.transform.rotation = tf.rotation;
		Camera.main.transform.Translate(dist);
		Camera.main.transform.LookAt(tf.position+new Vector3(0,-1,0));
		
	}
}
