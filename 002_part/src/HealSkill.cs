/*
 * Steps through timed states on each skillActive call. State -1 places the ring, state 0 plays the
 * cast animation after 0.1 seconds and removes the ring, and state 1 refreshes the HP displays and
 * spawns the heal effect. State 2 applies the heal, and state 3 cleans up and returns true.
 * sk_state ends at 0, so each use starts from initTarget, which sets it back to -1.
 */
using UnityEngine;

/// <summary>
/// Heals one target with a ring for a mouse, a heal effect and a random amount, then restores the
/// camera.
/// </summary>
public class HealSkill : SkillBase {
	float attack_power;
	GameObject power_ring;
	GameObject heal_obj;
	Vector3 start_cam_pos = new Vector3();
	Quaternion start_cam_rot = new Quaternion();
	
	public HealSkill():base(){}
	public override void initTarget(CharBase _attacker, CharBase _target){
		attacker = _attacker;
		target = _target;
		start_cam_pos = Camera.main.transform.position;
		start_cam_rot = Camera.main.transform.rotation;
		attack_power = attacker.getAttackPow();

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
				power_ring = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/PowerRingP"));
				Attacher ring_attacher = power_ring.GetComponentInChildren<Attacher>();
				power_ring.transform.position = attacker.gobj.transform.position;
				ring_attacher.Alpha = 1.0f;
				ring_attacher.color = attacker.getElement();
			}
			sk_state = 0;
			break;
		case 0:
			sk_timer +=Time.deltaTime;
			if(sk_timer >=0.1f){
				float anim = attacker.getCharType() == CHAR_TYPE.MOUSE ? 9f : 2f;
				attacker.animate(7,0f);
				// The ring exists only for a mouse, so only a mouse destroys it.
				if(attacker.getCharType() == CHAR_TYPE.MOUSE)GameObject.Destroy(power_ring);
				sk_state = 1;
				sk_timer = 0;
			}
			break;
		case 1:
			sk_timer +=Time.deltaTime;
			if(sk_timer>=0.5f)
			{
				attacker.updateHp();
				target.updateHp();
				// The HP displays are refreshed and the effect appears here; the heal itself lands
				// 0.5 seconds later in state 2.
				heal_obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/power/Heal"));
				heal_obj.transform.position = target.gobj.transform.position;
				sk_state = 2;
				sk_timer = 0;
			}
			break;
		case 2:
			sk_timer +=Time.deltaTime;
			if(sk_timer>0.5){
				// The heal is 0.9 to 1.2 times attack power, then scaled by 1.5: 100 power heals
				// 135 to 180.
				float heal = Random.Range(attack_power*0.9f,attack_power*1.2f);
				target.heal(heal*1.5f); 
				sk_timer = 0;
				sk_state = 3;
			}
			break;
		case 3:
			sk_timer +=Time.deltaTime;
			if(sk_timer >=0.5f){
				GameObject.Destroy(heal_obj);
				// The camera saved in initTarget is restored and the hero HP display refreshed
				// before completion is reported.
				Camera.main.transform.position = start_cam_pos;
				Camera.main.transform.rotation = start_cam_rot;
				HeroCtl.inst.updateHP();
				sk_state = 0;
				sk_timer = 0;
				ret= true;
			}
			break;
		}
		return ret;
	}
	
	/// <summary>
	/// The camera takes tf's pose, moves by dist in tf's local axes, and aims 1 unit below tf's
	/// origin.
	/// </summary>
	public void lockCam(Transform tf, Vector3 dist){
		Camera.main.transform.position = tf.position;
		Camera.main.transform.rotation = tf.rotation;
		Camera.main.transform.Translate(dist);
		Camera.main.transform.LookAt(tf.position+new Vector3(0,-1,0));
		
	}
}
