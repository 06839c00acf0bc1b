/*
 * Base for effect-driven skills with one main target and optional extra targets. SetTargetNum and
 * AddTarget fill otherTargets, and initTarget records poses and resets the effect flags. Each
 * skillActive call then advances a state machine: a short step forward, a delayed effect
 * coroutine, execResult once the effect time has passed after spawning, a step back, and a wait
 * until no target's HP is still changing. Subclasses change the outcome by overriding the virtual
 * getters and execResult.
 */
using UnityEngine;
using System.Collections;

public class EffectSkill : SkillBase {
	const float MOVE_TIME = 0.3f;
	/// <summary>
	/// Holds the numTargets-1 extra targets. The main target lives in target, so index 0 here is
	/// the second target.
	/// </summary>
	protected CharBase[] otherTargets;
	/// <summary>
	/// The next free slot in otherTargets, advanced by AddTarget.
	/// </summary>
	int targetIx;
	bool isCrit;
	protected float attack_power;
	protected bool effectSelf;
	Vector3 start_pos = new Vector3();
	Quaternion start_rot = new Quaternion();
	protected Vector3 start_cam_pos = new Vector3();
	protected Quaternion start_cam_rot = new Quaternion();
	protected Vector3 goCamPos = Vector3.zero;
	Vector3 speed = new Vector3();
	
	public EffectSkill()
	{
	}
	public virtual float getEffectTime()
	{
		return 0.5f;
	}
	
	public virtual bool GetCriticalEnable()
	{
		return false;
	}
	
	public virtual string getEffectName()
	{
		return "Prefabs/special/magick/spthunder";
	}
	public virtual string getAttackerEffect()
	{
		return null;
	}
	public virtual Vector3 getAttackerOffset()
	{
		return Vector3.zero;
	}
	public virtual int getSE()
	{
		return 47;
	}
	
	public virtual void execResult()
	{
		// A critical triples damage and spawns the critical marker above the main target only.
		// Every target takes the same amount.
		float damage= attack_power; 
		if(isCrit){
			damage *= 3f;
			GameObject.Instantiate(GamePrefabController.Load("Prefabs/CriticalFX"),target.gobj.transform.position+new Vector3(0,1.2f,-1.2f),Quaternion.identity);
		}
		
		target.AddDamage(damage,DAMAGE_TYPE.HIT_CAT);
		if( numTargets >1){
			for( int ix=0; ix<numTargets-1; ix++){
				otherTargets[ix].AddDamage(damage,DAMAGE_TYPE.HIT_CAT);				
			}
		}
	}
	
	public override float GetPrefabDelay()
	{
		return 0.2f;
	}
	
	// virtual 
	protected virtual float GetYUp(){return 0;}
	protected virtual float GetZForward(){return 0;}
	
	public override void initTarget(CharBase _attacker, CharBase _target){
		attacker = _attacker;
		target = _target;
		start_pos = _attacker.gobj.transform.position;
		start_rot = _attacker.gobj.transform.rotation;
		start_cam_pos = Camera.main.transform.position;
		start_cam_rot = Camera.main.transform.rotation;
		attack_power = attacker.getAttackPow();
		sk_state = 0;
		// The step is 1 unit over MOVE_TIME, about 3.33 units per second along the attacker's
		// facing.
		float len =1;
		speed = attacker.gobj.transform.forward * (len/MOVE_TIME);

		// This call comes after attacker is set, because overrides may read the attacker's
		// critical rate.
		isCrit = GetCriticalEnable();
		// Both flags are cleared so the effect spawns once per use.
		doPrefab = false;
		donePrefab = false;
		prefab_delay = GetPrefabDelay();
		// A preset attack_anim_idx is kept; only -1 falls back to index 2.
		if(attack_anim_idx == -1)
		{
			attack_anim_idx = attacker.getCharType()==CHAR_TYPE.MOUSE ? 2 : 2;
		}
	}

	/// <summary>
	/// Call this before AddTarget. A num of 3 allocates two slots; a num of 1 or less leaves
	/// otherTargets as it was.
	/// </summary>
	public override void SetTargetNum(int num)
	{
		numTargets = num;
		if(numTargets>1){
			otherTargets = new CharBase[numTargets-1];
		}
		targetIx = 0;
	}

	public override void AddTarget(CharBase targ)
	{
		// Call this at most numTargets-1 times after SetTargetNum, since a further call indexes
		// past the array and throws.
		otherTargets[targetIx++] = targ;
	}

	public virtual IEnumerator execEffect()
	{
		// A null effect name skips both the effects and the sound.
		if(getEffectName() ==null){
			yield break;
		}
		GameObject effectGO = GameObject.Instantiate(GamePrefabController.Load(getEffectName())) as GameObject;
		// The effect is placed GetYUp units up and GetZForward units toward world -Z from the
		// target.
		effectGO.transform.position = target.gobj.transform.position+Vector3.up*GetYUp()-Vector3.forward*GetZForward();
		csound.SeReq(getSE());

		if( numTargets >1){
			for( int ix=0; ix<numTargets-1; ix++){
				// Each extra target's effect spawns 0.01 seconds after the previous one.
				yield return new WaitForSeconds(0.01f);
				GameObject effectGO2 = GameObject.Instantiate(GamePrefabController.Load(getEffectName())) as GameObject;
				effectGO2.transform.position = otherTargets[ix].gobj.transform.position+Vector3.up*GetYUp()-Vector3.forward*GetZForward();
				
			}
		}

		yield break;
	}

	public override bool skillActive (){

		bool ret = false;
		// doPrefab is armed when the step forward ends. prefab_delay then counts down across
		// calls, and donePrefab makes the coroutine start only once.
		if(doPrefab)
		{
			prefab_delay-= Time.deltaTime;
			if(!donePrefab && prefab_delay <= 0f)
			{
				GameCtrl.inst.StartCoroutine(execEffect());
				donePrefab = true;
			}
		}

		switch(sk_state)
		{
		case 0:
			sk_timer+=Time.deltaTime;
			attacker.gobj.transform.position += speed*Time.deltaTime;
			int anim = attacker.getCharType() == CHAR_TYPE.MOUSE ? 1 : 1;
			attacker.animate(anim,0);
			attacker.updateHp();
			// When the step forward ends, the attack animation starts, the delayed effect is
			// armed, and the attacker effect spawns at once at getAttackerOffset from the
			// attacker.
			if(sk_timer>=MOVE_TIME){
				attacker.animate(attack_anim_idx,0);
				speed.y =0;
				sk_state = 1;
				sk_timer = 0;
				doPrefab = true;
				string aname = getAttackerEffect();
				if(aname != null)
				{
					GameObject.Instantiate(GamePrefabController.Load(aname) ,attacker.gobj.transform.position+ getAttackerOffset(),Quaternion.identity);
				}
			}
			break;
		case 1:
			// This timer runs only after the effect has spawned, so the total wait is the prefab
			// delay plus getEffectTime: 0.2 + 0.5 = 0.7 seconds with the defaults.
			if(donePrefab){
				sk_timer+=Time.deltaTime;
			}
			if(sk_timer>=getEffectTime()){
				execResult();
				sk_state = 2;
				sk_timer = 0;
			}
			break;
		case 2:
			float backTime=1;
			sk_timer+= Time.deltaTime*backTime;
			speed.y =0;
			// The attacker moves back at step speed with y cleared, then snaps to the stored start
			// pose, so the return ends exactly where the skill began.
			attacker.gobj.transform.position += -speed*Time.deltaTime*backTime;
			attacker.updateHp();
			if(sk_timer>=MOVE_TIME){
				attacker.gobj.transform.position = start_pos;
				attacker.gobj.transform.rotation = start_rot;
				attacker.animate(0,0f);
				if(attacker.getCharType()==CHAR_TYPE.MOUSE)
				{
					attacker.gobj.animation[attacker.anim_name[attack_anim_idx]].speed = 1f;
				}
				attacker.updateHp();
				sk_state = 3;
				sk_timer = 0;
			}
			break;
		case 3:
			// The skill waits while the main target or any extra target is still changing HP. Once
			// none are, it restores the camera and returns true.
			bool isdamage = target.reduceHPinProgress();

			if( numTargets >1){
				for( int ix=0; ix<numTargets-1; ix++){
					if(otherTargets[ix].reduceHPinProgress() )
					{
						isdamage = true;
						break;
					}
					
				}
			}
			if(!isdamage){
				sk_state = 0;
				ret= true;
				Camera.main.transform.position = start_cam_pos;
				Camera.main.transform.rotation = start_cam_rot;
			}
			break;
		// State 99 returns true straight away, without restoring the camera.
		case 99:
			ret =true;
			break;

		}
	return ret;
	}
	
}
