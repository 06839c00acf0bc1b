/*
 * Runs a melee strike as a state machine. initTarget records the camera, attacker and target
 * poses, backs the attacker off, turns the two to face each other and computes a dash velocity.
 * Each skillActive call then advances one stage: wind-up, dash, follow-through, damage, and a wait
 * for the target's HP change. At the end it restores every recorded pose and the camera, and that
 * final call is the only one that returns true.
 */
using UnityEngine;

public class AuraStrikeSkill : SkillBase {
	const float MOVE_TIME = 0.3f;
	float attack_power;
	bool isCrit;
	bool didDefense;
	Vector3 start_pos = new Vector3();
	Vector3 start_cam_pos = new Vector3();
	Vector3 speed = new Vector3();
	Vector3 goCamPos = Vector3.zero;
	Quaternion start_rot = new Quaternion();
	Quaternion start_tg_rot = new Quaternion();
	Quaternion start_cam_rot = new Quaternion();
	Quaternion goCamRot = new Quaternion();

	public AuraStrikeSkill()
	{
	}
	public override void initTarget(CharBase _attacker, CharBase _target){
		attacker = _attacker;
		target = _target;
		didDefense = false;
		// The attack is critical if a roll in 0..99 falls below the critical rate, so a rate of 30
		// crits on 30 of the 100 values.
		isCrit = Random.Range(0,100)<attacker.getCriRate()? true:false;
		start_cam_pos = Camera.main.transform.position;
		start_cam_rot = Camera.main.transform.rotation;
		attack_power = attacker.getAttackPow();
		start_pos = attacker.gobj.transform.position;
		start_rot = attacker.gobj.transform.rotation;
		start_tg_rot = target.gobj.transform.rotation;
		// The attacker steps back 10 units along its local -Z before the distance is measured, so
		// the run-up is part of len.
		attacker.gobj.transform.Translate(0, 0, -10f);
		float len = Vector3.Magnitude(target.gobj.transform.position-attacker.gobj.transform.position)-1;
		//count distance between attacker and target
		attacker.gobj.transform.LookAt(target.gobj.transform.position);
		target.gobj.transform.LookAt(attacker.gobj.transform.position);

		goCamPos = target.gobj.transform.position+ target.gobj.transform.forward*7 +Vector3.up*5;
		
		float anim = attacker.getCharType() == CHAR_TYPE.MOUSE ? 5f : 2f;
		// This velocity covers len in MOVE_TIME seconds along the attacker's new facing: a len of
		// 12 gives 40 units per second.
		speed = attacker.gobj.transform.forward * (len/MOVE_TIME);
		// The dash is framed from behind the attacker, using an offset taken in the attacker's
		// local axes.
		lockCam(attacker.gobj.transform,target.gobj.transform,new Vector3(-2,0.7f,-6));
		sk_state = 0;
	}
	public override bool skillActive (){
		bool ret = false;
		switch(sk_state)
		{
		case 0:
			sk_timer+=Time.deltaTime;
			int anim = attacker.getCharType() == CHAR_TYPE.MOUSE ? 1 : 1;
			attacker.animate(anim,0);
			// The wind-up lasts one second. Clearing speed.y keeps the dash level even if LookAt
			// tilted the attacker's forward vector.
			if(sk_timer >= 1f)
			{
				speed.y = 0;
				sk_state = 1;
				sk_timer = 0;
			}
			break;
		case 1:
			sk_timer+=Time.deltaTime;
			attacker.gobj.transform.position += speed*Time.deltaTime;
			anim = attacker.getCharType() == CHAR_TYPE.MOUSE ? 1 : 1;
			attacker.animate(anim,0);
			attacker.updateHp();
			if(sk_timer>=MOVE_TIME){
				anim = attacker.getCharType() == CHAR_TYPE.MOUSE ? 2 : 2;
				attacker.animate(anim,0);
				// On the last dash frame the attacker jumps ahead by 20 frames' worth of movement,
				// and the camera then cuts to the target side.
				attacker.gobj.transform.position += speed*Time.deltaTime*20;
				lockCam2(target.gobj.transform,new Vector3(3,0.7f,-16));
				sk_state = 2;
				sk_timer = 0;
			}
			break;
		case 2:
			attacker.gobj.transform.position += speed*Time.deltaTime;
			sk_timer+= Time.deltaTime;
			// During this short follow-through the attacker keeps drifting at dash speed before
			// the hit.
			if(sk_timer>=0.15789475f ){
				sk_timer = 0;
				sk_state = 3;
			}
			break;
		case 3:
			sk_timer+= Time.deltaTime;
			if(sk_timer>=1){
				// attack_power is scaled by 1.5 on a critical and by 1.5 again when applied: 100
				// power deals 150, or 225 on a critical.
				float damage =attack_power; 
				if(isCrit){
					damage *= 1.5f;
				}
				
				target.AddDamage(damage*1.5f,DAMAGE_TYPE.HIT_CAT); 
				sk_timer = 0;
				sk_state = 4;
			}
			break;
		case 4:
			// Nothing is restored until the target's HP change has finished.
			if(!target.reduceHPinProgress()){
				Camera.main.transform.position = start_cam_pos;
				Camera.main.transform.rotation = start_cam_rot;
				attacker.gobj.transform.position = start_pos;
				attacker.gobj.transform.rotation = start_rot;
				target.gobj.transform.rotation = start_tg_rot;
				sk_state = 0;
				ret = true;
			}
			break;
		}
	return ret;
	}

	/// <summary>
	/// The camera takes the attacker's pose and moves by dist in those local axes, so -6 places it
	/// behind. It then aims 3 units to the attacker's right of the target and 3 units below it.
	/// </summary>
	public void lockCam(Transform atf, Transform ttf, Vector3 dist){
		Camera.main.transform.position = atf.position;
		Camera.main.transform.rotation = atf.rotation;
		Camera.main.transform.Translate(dist);
		Camera.main.transform.LookAt(ttf.position+atf.right*3+new Vector3(0,-3,0));

	}
	/// <summary>
	/// The camera takes the target's pose, moves by dist in the target's local axes, and aims 2
	/// units to the target's left and 3 units below it.
	/// </summary>
	public void lockCam2(Transform ttf, Vector3 dist){
		Camera.main.transform.position = ttf.position;
		Camera.main.transform.rotation = ttf.rotation;
		Camera.main.transform.Translate(dist);
		Camera.main.transform.LookAt(ttf.position+ttf.right*-2+new Vector3(0,-3,0));
		
	}

}
