/*
 * Moves the attacker one unit forward and plays its attack animation. It then fires a projectile
 * at the target, plus one per extra target, waits until every projectile reports isReady, steps
 * back, and waits for the target's HP drop to finish. Callers must call SetTargetNum and then
 * AddTarget once for each extra target before initTarget, because initTarget builds all
 * projectiles from otherTargets. skillActive is polled every frame through sk_state. doPrefab and
 * prefab_delay start a coroutine, execFire, that launches the projectiles. Subclasses mostly
 * change the prefab, sounds, launch delay, crit rule and projectile setup.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 攻撃者から目標に向かって飛び道具を飛ばす系。
/// </summary>
public class ShootSkill : SkillBase
{
	/// <summary>
	/// MOVE_TIME sets the step-forward time, the default launch delay and the default return time.
	/// </summary>
	private const float MOVE_TIME = 0.3f;
	
	public HeroAttack fireball;
	public HeroAttack[] otherFireball;

	protected bool isCrit = false;
	private float attack_power;
	protected CharBase[] otherTargets;
	protected Vector3 start_cam_pos = new Vector3();
	protected Quaternion start_cam_rot = new Quaternion();
	
	protected bool isBigMouse = false;
	
	protected Vector3 goCamPos = Vector3.zero;
	protected Quaternion goCamRot = new Quaternion();
	
	protected float anim_time = -1;
	private Vector3 start_pos = new Vector3();
	private Quaternion start_rot = new Quaternion();
	private Vector3 speed = new Vector3();
	
	/// <summary>
	/// SetTargetNum resets this to 0, and AddTarget uses it as the next free slot in otherTargets.
	/// </summary>
	protected int targetIx = 1;

	public virtual bool GetCriticalEnable()
	{
		// Random.Range with integers gives 0 to 99, so a crit rate of 30 gives 30 passing values,
		// a 30% chance.
		return Random.Range(0, 100) < attacker.getCriRate();
	}
	
	public virtual float	getAnimEndTime()
	{
		return MOVE_TIME;
	}

	//初期化
	public override void initTarget( CharBase _attacker, CharBase _target)
	{
		attacker = _attacker;
		target = _target;
		attack_power = attacker.getAttackPow();
		start_pos = _attacker.gobj.transform.position;
		start_rot = _attacker.gobj.transform.rotation;
		start_cam_pos = Camera.main.transform.position;
		start_cam_rot = Camera.main.transform.rotation;
		attack_power = attacker.getAttackPow();
		if(attacker.getCharType() == CHAR_TYPE.MOUSE){
			isBigMouse = ((HeroMouse)attacker).isBigMouse;
		}
		sk_state = 0;
		doPrefab = false;
		donePrefab = false;
		prefab_delay = GetPrefabDelay();
		
		isCrit = GetCriticalEnable();
		
		// The camera target sits 10 units behind the attacker, away from the target, and 3 units
		// up. An attacker at the origin facing a target at (0,0,10) gives (0,3,-10).
		goCamPos = _attacker.gobj.transform.position + (_attacker.gobj.transform.position - _target.gobj.transform.position).normalized * 10 + Vector3.up*3;
		int lane = _attacker.GetLane();
		// For lanes 0 and 4 the camera keeps the attacker's x, so it does not swing sideways.
		if( lane == 0 || lane == 4)
		{
			goCamPos.x = _attacker.gobj.transform.position.x;
		}
		
		float dist = 1;
		// Moving at 1 / MOVE_TIME for MOVE_TIME steps the attacker forward one unit, about 3.33
		// units per second.
		speed = attacker.gobj.transform.forward * (dist / MOVE_TIME);
		
		//自分狙いの場合はspeed0とする
		if(attacker == target){
			speed = Vector3.zero;
		}
		
		initFireball();
		
		if(fireball == null)
		{
			// skillActive has no branch for 4, so in that state its switch does nothing.
			sk_state = 4;//無視してもらう
		}
		
		if( attack_anim_idx == -1) 
		{
			// -1 means no attack animation was chosen, and index 2 is then used.
			attack_anim_idx = (attacker.getCharType() == CHAR_TYPE.CAT)? 2: 2;
		}
	}
	
	public override void SetTargetNum(int num){
		// Extra arrays are made only for more than one target; with 0 or 1 they are left as they
		// were, and every loop over them is skipped by the same numTargets > 1 check.
		numTargets = num;
		if(numTargets > 1){
			otherTargets = new CharBase[numTargets - 1];
			otherFireball = new HeroAttack[numTargets - 1];
		}
		targetIx = 0;
	}
	
	public override float GetPrefabDelay(){
		return MOVE_TIME;
	}
	
	public override void AddTarget(CharBase targ)
	{
		// Each call fills the next slot. Calling it more than numTargets - 1 times after
		// SetTargetNum runs past the array and throws.
		otherTargets[targetIx++] = targ;
	}
	
	public virtual int getHitSE(){
		return csound.SE_HIT_FIRE;
	}
	
	public virtual string getAttackerEffect(){
		return null;
	}
	
	public virtual Vector3 getAttackerOffset(){
		return Vector3.zero;
	}
	
	public virtual int getSE(){
		return csound.SE_SHOOT_LIGHT;
	}
	
	/// <summary>
	/// -1 is passed to each projectile's statusbad unless a subclass overrides it.
	/// </summary>
	public virtual int getBadStat(){
		return -1;
	}
	
	public virtual string getPrefabname() {
		return "Prefabs/special/magick/fireball";
	}
	
	public virtual void initFireball(){
		// Each projectile is parented to the attacker at a fixed local offset. It is given its
		// target's position from GetTargetTransform, so it has its aim before launch.
		GameObject go = GameObject.Instantiate( GamePrefabController.Load(getPrefabname())) as GameObject;
		fireball = go.GetComponent<HeroAttack>();
		fireball.transform.parent = attacker.gobj.transform;
		fireball.transform.localPosition = new Vector3(0, 1.755882f, 0.02999979f);
		fireball.tgt_v = GetTargetTransform(target).position;
		fireball.target = target;
		fireball.attacker = attacker;
		fireball.statusbad = getBadStat();
		
		if(numTargets > 1){
			// Extra projectile i goes to otherTargets[i], so AddTarget must have filled every slot
			// first.
			for(int i = 0; i < numTargets - 1; i++){
				GameObject otherGo = GameObject.Instantiate( GamePrefabController.Load(getPrefabname())) as GameObject;
				otherFireball[i] = otherGo.GetComponent<HeroAttack>();
				otherFireball[i].transform.parent = attacker.gobj.transform;
				otherFireball[i].transform.localPosition = new Vector3(0, 1.755882f, 0.02999979f);
				otherFireball[i].tgt_v = GetTargetTransform(otherTargets[i]).position;
				otherFireball[i].target = otherTargets[i];
				otherFireball[i].attacker = attacker;
				otherFireball[i].statusbad = getBadStat();
			}
		}
	}
	
	/// <summary>
	/// Runs as a coroutine on GameCtrl.inst. The main projectile fires at once, and each extra
	/// waits 0.1 to 0.2 s more. WaitForSeconds uses scaled time, so the slowed timeScale of a
	/// critical hit stretches these gaps.
	/// </summary>
	IEnumerator execFire(){
		fireball.onFire();
		fireball.AmplifyPower(attack_power);
		fireball.isCrit = isCrit;
		if(numTargets > 1){
			for(int i = 0; i < numTargets - 1; i++){
				yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
				otherFireball[i].onFire();
				otherFireball[i].AmplifyPower(attack_power);
				otherFireball[i].isCrit = isCrit;
			}
		}
		// The shot sound plays once, after the last projectile has launched.
		csound.SeReq(getSE());
	}

	/// <summary>
	/// 一つの攻撃ワザとして最初から最後まで実行し、終了後はtrueを返す
	/// </summary>
	public override bool skillActive()
	{
		bool bReturn = false;


		// The countdown starts only once the attack animation has begun. With the default delay of
		// MOVE_TIME, firing happens 0.3 s into the animation, and donePrefab makes it start just
		// once.
		if( doPrefab)
		{
			prefab_delay -= Time.deltaTime;
			if(!donePrefab && prefab_delay <= 0){
				GameCtrl.inst.StartCoroutine( execFire());
				donePrefab = true;
			}
		}
		
		switch( sk_state)
		{
		case 0:
			//突進
			sk_timer += Time.deltaTime;
			if(isCrit && attacker.getCharType() != CHAR_TYPE.CAT && !isBigMouse && !UserDataCtrl.isBossStage){
				Camera.main.transform.position = Vector3.Lerp( start_cam_pos, goCamPos, sk_timer / MOVE_TIME);
				Camera.main.transform.LookAt(target.gobj.transform.position - Vector3.up*5);
				goCamRot = Camera.main.transform.rotation;
				// Game time slows towards 0.55 speed during a critical step-forward.
				// Time.deltaTime is scaled, so sk_timer also advances more slowly.
				Time.timeScale = Mathf.Lerp(1, 0.55f, sk_timer / MOVE_TIME);
			}
			attacker.gobj.transform.position += speed * Time.deltaTime;
			{
				int moveAnimIdx = (attacker.getCharType() == CHAR_TYPE.CAT)? 1: 1;
				attacker.animate(moveAnimIdx, 0.0f);
			}
			attacker.updateHp();
			if( sk_timer >= MOVE_TIME)
			{
				// Entering state 1 starts the attack animation, spawns any attacker effect at the
				// attacker's position plus getAttackerOffset, and arms the launch countdown.
				attacker.animate( attack_anim_idx, 0.0f);
				string attackEff = getAttackerEffect();
				if(attackEff != null){
					GameObject xEff = GameObject.Instantiate( GamePrefabController.Load(attackEff)) as GameObject;
					xEff.transform.position = attacker.gobj.transform.position + getAttackerOffset();
				}
				speed.y = 0.0f;
				sk_state = 1;
				sk_timer = 0.0f;
				doPrefab = true;
			}
			break;
		case 1:
			// The skill moves on only when launching has started and every projectile, main and
			// extra, reports isReady.
			bool complete = donePrefab && fireball.isReady;
			
			if(numTargets > 1){
				for(int i = 0; i < numTargets - 1; i++){
					if(!otherFireball[i].isReady){
						complete = false;
					}
				}
			}
			
			// A positive anim_time adds a hold after that: sk_timer counts only on frames where
			// all projectiles are ready, and must exceed anim_time.
			if(anim_time > 0 && complete){
				complete = false;
				sk_timer += Time.deltaTime;
				if(sk_timer > anim_time){
					complete = true;
				}
			}
			
			if( complete)
			{
				int se = getHitSE();
				// A negative sound ID from getHitSE means no hit sound.
				if(se >= 0){
					csound.SeReq(se);
				}
				
				sk_state = 2;
				sk_timer = 0.0f;
			}
			break;
		case 2:
			//戻る
			float backRate = 1.0f;
			sk_timer += Time.deltaTime * backRate;
			speed.y = 0.0f;
			attacker.gobj.transform.position += -speed * Time.deltaTime * backRate;
			attacker.updateHp();
			// Position snaps back to start_pos if the attacker overshoots it on z. Which side
			// counts as overshoot depends on the character type and badstatus.
			if(attacker.getCharType() != CHAR_TYPE.CAT || (attacker.badstatus == 2 && attacker.getCharType() == CHAR_TYPE.CAT)){
				if( attacker.gobj.transform.position.z < start_pos.z)
				{
					attacker.gobj.transform.position = start_pos;
				}
			} else if (attacker.gobj.transform.position.z > start_pos.z){
				attacker.gobj.transform.position = start_pos;
			}
			if(isCrit && attacker.getCharType() != CHAR_TYPE.CAT && !isBigMouse && !UserDataCtrl.isBossStage){
				// This puts game speed back to normal under the same condition that slowed it in
				// state 0.
				Time.timeScale = 1;
				Camera.main.transform.position = Vector3.Lerp( goCamPos, start_cam_pos, sk_timer / MOVE_TIME);
				Camera.main.transform.rotation = Quaternion.Lerp( goCamRot, start_cam_rot, sk_timer / MOVE_TIME);
			}
			// getAnimEndTime defaults to MOVE_TIME, so the return covers the same one unit that
			// the step forward did.
			if(sk_timer >= getAnimEndTime())
			{
				attacker.gobj.transform.position = start_pos;
				attacker.gobj.transform.rotation = start_rot;
				//どのパターンでも０はキャラ停止状態からのアニメ
				attacker.animate( 0, 0.2f);
				if(attacker.getCharType() == CHAR_TYPE.MOUSE){
					attacker.gobj.animation[ attacker.anim_name[ attack_anim_idx]].speed = 1f;	//in case of switching chara, reset this
				}
				attacker.updateHp();
				sk_state = 3;
				sk_timer = 0.0f;
			}
			break;
		case 3:
			// The skill does not end until the target's HP reduction has finished.
			if( ! target.reduceHPinProgress())
			{
				sk_state = 0;
				bReturn = true;	//SkillBaseへ終了報告
			}
			break;
		// 99 ends the skill at once and runs the same cleanup below.
		case 99:
			//終了したとみなして、ヒーローを移動させておく。
			bReturn = true;
			break;
		}
		
		// On finishing, all projectile objects are destroyed and the camera returns to its saved
		// pose.
		if(bReturn)
		{
			if(fireball != null){
				GameObject.Destroy( fireball.gameObject);
			}
			if(numTargets > 1){
				for(int i = 0; i < numTargets - 1; i++){
					if(otherFireball[i] != null){
						GameObject.Destroy(otherFireball[i].gameObject);
					}
				}
			}
			Camera.main.transform.position = start_cam_pos;
			Camera.main.transform.rotation = start_cam_rot;
		}
		return bReturn;
	}
}

/// <summary>
/// Same flow as ShootSkill, with its own projectile prefab and a longer 0.8 s launch delay.
/// </summary>
public class DragonFireball : ShootSkill
{
	public override string getPrefabname(){
		return "Prefabs/special/magick/dragonfireball";
	}
	public override float GetPrefabDelay(){
		return 0.8f;
	}
}

public class TornadoSkill : ShootSkill
{
	public override string getPrefabname(){
		return "Prefabs/Tornado";
	}
	
	/// <summary>
	/// A tornado never gets a critical hit, so the crit camera and slow-motion never run for it.
	/// </summary>
	public override bool GetCriticalEnable(){
		return false;
	}
	
	public override int getSE(){
		return csound.SE_SHOOT_WHIRLWIND;
	}
	
	public override float GetPrefabDelay(){
		return 0.4f;
	}
}

public class PoisonSkill : ShootSkill
{
	public override string getPrefabname(){
		return "Prefabs/special/magick/poisonball";
	}
	
	public override bool GetCriticalEnable(){
		return false;
	}
	
	/// <summary>
	/// The status value 1 goes to each projectile's statusbad in the inherited initFireball.
	/// </summary>
	public override int getBadStat(){
		return 1;
	}
	
	public override int getSE(){
		return csound.SE_SHOOT_POISON;
	}
	
	public override int getHitSE(){
		return csound.SE_SHOOT_POISON_HIT;
	}
	
	public override float GetPrefabDelay(){
		return 0.3f;
	}
}

public class BossPoisonSkill : ShootSkill
{
	public override string getPrefabname(){
		return "Prefabs/special/magick/BossPoisonball";
	}
	
	public override bool GetCriticalEnable(){
		return false;
	}
	
	public override int getBadStat(){
		return 1;
	}
	
	public override int getSE(){
		return csound.SE_SHOOT_POISON;
	}
	
	public override int getHitSE(){
		return csound.SE_SHOOT_POISON_HIT;
	}
	
	public override float GetPrefabDelay(){
		return 0.3f;
	}
}

public class WindSlashSkill : ShootSkill{
	public override string getPrefabname(){
		return "Prefabs/onfire_particle/Windslash";
	}
	
	public override void initFireball(){		
		GameObject go = GameObject.Instantiate( GamePrefabController.Load(getPrefabname())) as GameObject;
		// Scale is set before parenting, and assigning transform.parent keeps the world transform,
		// so this is the projectile's world scale.
		go.transform.localScale = new Vector3(0.03f, 0.3f, 0.3f);
		fireball = go.GetComponent<HeroAttack>();
		fireball.transform.parent = attacker.gobj.transform;
		fireball.transform.localPosition = new Vector3(0, 1.755882f, 0.02999979f);
		fireball.tgt_v = GetTargetTransform(target).position;
		fireball.target = target;
		fireball.attacker = attacker;
		
		// Each projectile is rotated to face its own target. exprise is set to -0.5 on each one.
		go.transform.LookAt(target.gobj.transform.position);
		fireball.exprise = -0.5f;
		
		if(numTargets > 1){
			for(int i = 0; i < numTargets - 1; i++){
				GameObject otherGo = GameObject.Instantiate( GamePrefabController.Load(getPrefabname())) as GameObject;
				otherGo.transform.localScale = new Vector3(0.03f, 0.3f, 0.3f);
				otherFireball[i] = otherGo.GetComponent<HeroAttack>();
				otherFireball[i].transform.parent = attacker.gobj.transform;
				otherFireball[i].transform.localPosition = new Vector3(0, 1.755882f, 0.02999979f);
				otherFireball[i].tgt_v = GetTargetTransform(otherTargets[i]).position;
				otherFireball[i].target = otherTargets[i];
				otherFireball[i].attacker = attacker;
				
				otherGo.transform.LookAt(otherTargets[i].gobj.transform.position);
				otherFireball[i].exprise = -0.5f;
			}
		}
	}
	
	public override float GetPrefabDelay(){
		return 0.2f;
	}
}

public class KappaSkill : ShootSkill
{
	
	public override void initFireball(){		
		GameObject go = GameObject.Instantiate( GamePrefabController.Load(getPrefabname())) as GameObject;
		// The projectile starts very thin on x and y, while z stays at 0.3.
		go.transform.localScale = new Vector3(0.0005f, 0.0005f, 0.3f);
		fireball = go.GetComponent<HeroAttack>();
		fireball.transform.parent = attacker.gobj.transform;
		fireball.transform.localPosition = new Vector3(0, 1.755882f, 0.02999979f);
		fireball.tgt_v = GetTargetTransform(target).position;
		fireball.target = target;
		fireball.attacker = attacker;
		
		if(numTargets > 1){
			for(int i = 0; i < numTargets - 1; i++){
				GameObject otherGo = GameObject.Instantiate( GamePrefabController.Load(getPrefabname())) as GameObject;
				otherGo.transform.localScale = new Vector3(0.001f, 0.001f, 0.3f);
				otherFireball[i] = otherGo.GetComponent<HeroAttack>();
				otherFireball[i].transform.parent = attacker.gobj.transform;
				otherFireball[i].transform.localPosition = new Vector3(0, 1.755882f, 0.02999979f);
				otherFireball[i].tgt_v = GetTargetTransform(otherTargets[i]).position;
				otherFireball[i].target = otherTargets[i];
				otherFireball[i].attacker = attacker;
			}
		}
	}
	
	public override int getSE(){
		return csound.SE_SHOOT_ARROW;
	}
	
	public override int getHitSE(){
		return csound.SE_HIT_ARROW;
	}
	
	public override string getPrefabname() {
		return "Prefabs/special/magick/cucumber";
	}
	
	public override float GetPrefabDelay(){
		return 0.5f;
	}
}

public class ArrowSkill : ShootSkill
{
	public override void initFireball(){		
		GameObject go = GameObject.Instantiate( GamePrefabController.Load(getPrefabname())) as GameObject;
		go.transform.localScale = new Vector3(0.3f,0.3f,0.3f);
		fireball = go.GetComponent<HeroAttack>();
		fireball.transform.parent = attacker.gobj.transform;
		fireball.transform.localPosition = new Vector3(0, 1.755882f, 0.02999979f);
		fireball.tgt_v = GetTargetTransform(target).position;
		fireball.target = target;
		fireball.attacker = attacker;
		
		go.transform.LookAt(target.gobj.transform.position);
		
		if(numTargets > 1){
			for(int i = 0; i < numTargets - 1; i++){
				GameObject otherGo = GameObject.Instantiate( GamePrefabController.Load(getPrefabname())) as GameObject;
				otherGo.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
				otherFireball[i] = otherGo.GetComponent<HeroAttack>();
				otherFireball[i].transform.parent = attacker.gobj.transform;
				otherFireball[i].transform.localPosition = new Vector3(0, 1.755882f, 0.02999979f);
				otherFireball[i].tgt_v = GetTargetTransform(otherTargets[i]).position;
				otherFireball[i].target = otherTargets[i];
				otherFireball[i].attacker = attacker;
				
				otherGo.transform.LookAt(otherTargets[i].gobj.transform.position);
			}
		}
	}
	
	public override int getSE(){
		return csound.SE_SHOOT_ARROW;
	}
	
	public override int getHitSE(){
		// A critical hit swaps the arrow hit sound for the slash sound.
		return (isCrit)? csound.SE_SLASH_HIT: csound.SE_HIT_ARROW;
	}
	
	public override string getPrefabname() {
		return "Prefabs/special/magick/arrow";
	}
	
	public override float GetPrefabDelay(){
		return 0.2f;
	}
}

/// <summary>
/// Reuses the arrow setup and sounds of ArrowSkill, with a different prefab.
/// </summary>
public class FastArrowSkill : ArrowSkill
{
	public override string getPrefabname(){
		return "Prefabs/special/magick/fastarrow";
	}
}
