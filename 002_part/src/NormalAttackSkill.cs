/*
 * Runs a melee attack as a state machine through repeated skillActive calls after initTarget.
 * State 0 hops to the target under gravity for MOVE_TIME. State 1 plays the attack clip and fires
 * defense and combo hits off its clock. State 2 moves back and restores pose and camera. State 3
 * either retargets the next extra target through ResetTarget or returns true. Extra targets are
 * registered by SetTargetNum and then AddTarget. On a crit, hits deal triple power and the camera
 * swoops in front of the target, except for cat attackers, big mice and boss stages.
 */
using UnityEngine;

//按具体攻击覆盖initTarget
//按具体攻击覆盖executeHit
public class NormalAttackSkill : SkillBase {
	/// <summary>
	/// The same duration is used for the hop in and the move back.
	/// </summary>
	protected const float MOVE_TIME = 0.3f;
	
	protected Vector3 start_pos = new Vector3();
	protected Vector3 start_cam_pos = new Vector3();
	protected Vector3 speed = new Vector3();
	protected Vector3 goCamPos = Vector3.zero;
	
	protected Quaternion start_rot = new Quaternion();
	protected Quaternion start_cam_rot = new Quaternion();
	protected Quaternion goCamRot = new Quaternion();
	
	/// <summary>
	/// Added to speed.y once per second of frame time, so a hop rises and then falls.
	/// </summary>
	protected const float GRAVITY = -98.0f;
	
	protected float attack_power;
	protected bool isCrit;
	protected bool didDefense;
	protected bool isBigMouse;
	protected float animtime, animlen;
	
	/// <summary>
	/// comboN must not exceed MAX_COMBO, since hitExectued has only that many slots.
	/// </summary>
	protected int comboN = 1;
	protected int comboix;
	protected const int MAX_COMBO = 3;
	/// <summary>
	/// One flag per combo index, so each hit fires once even though its trigger condition holds for
	/// many frames.
	/// </summary>
	protected bool[] hitExectued = new bool[MAX_COMBO];
	
	/// <summary>
	/// Holds the targets after the first. Slot i is visited as the (i+2)th target.
	/// </summary>
	protected CharBase[] otherTargets;
	protected int targetIx;
	protected int targetCounter;
	
	/// <summary>
	/// Makes room for num-1 extra targets and rewinds both counters. With num 1 or less no array is
	/// made, so AddTarget must not be called.
	/// </summary>
	public override void SetTargetNum( int num )
	{
		numTargets = num;
		if( numTargets > 1 ) {
			otherTargets = new CharBase[numTargets-1];
		}
		targetIx = 0;
		targetCounter = 0;
	}
	
	/// <summary>
	/// Fills the next slot. More than num-1 calls overrun the array.
	/// </summary>
	public override void AddTarget(CharBase targ)
	{
		otherTargets[targetIx++] = targ;
	}

	public virtual string getAttackerEffect(){ return null; }
	
	public override void initTarget(CharBase _attacker, CharBase _target)
	{
		attacker = _attacker;
		target = _target;
		// The cast relies on mouse-type attackers being HeroMouse.
		if(attacker.getCharType()==CHAR_TYPE.MOUSE){
			isBigMouse=((HeroMouse)attacker).isBigMouse;
		}
		didDefense = false;
		
		isCrit = Random.Range(0, 100) < attacker.getCriRate();
		start_cam_pos = Camera.main.transform.position;
		start_cam_rot = Camera.main.transform.rotation;
		
		attack_power = attacker.getAttackPow();
		
		start_pos = attacker.gobj.transform.position;
		start_rot = attacker.gobj.transform.rotation;
		
		// Example: a target 12 units away gives jump_dist 10 and a forward speed of 10/0.3 ≈ 33.3.
		// A mouse starts at 5/0.3 ≈ 16.7 upward, which GRAVITY turns downward after about 0.17 s.
		float jump_dist = Vector3.Magnitude( target.gobj.transform.position - attacker.gobj.transform.position ) - 2;
		attacker.gobj.transform.LookAt ( target.gobj.transform.position );
		// The camera goal is 11.5 units in front of the target and 5 up.
		goCamPos=target.gobj.transform.position+target.gobj.transform.forward*11.5f + Vector3.up*5; 
		float gravityMag = attacker.getCharType()==CHAR_TYPE.MOUSE ? 5 : 2 ;
		speed = attacker.gobj.transform.forward * ( jump_dist / MOVE_TIME );
		speed.y = gravityMag/MOVE_TIME;
		
		// Attacking itself leaves the attacker in place.
		if( attacker == target ) {
			speed = Vector3.zero;
		}
			
		sk_state = 0;
		
		for( int i=0; i<MAX_COMBO; i++ ){ 
			hitExectued[i] = false;
		}
		comboix = 0;
		
		// An index of -1 means no clip was chosen yet. Both branches pick clip 2.
		const int defaultAttackAnimation = 2;
		if( attack_anim_idx == -1 )
			attack_anim_idx = attacker.getCharType()==CHAR_TYPE.MOUSE ? defaultAttackAnimation : defaultAttackAnimation;
	}
	
	/// <summary>
	/// Repeats initTarget's per-target setup for the new target but keeps the start pose and camera
	/// start, so each return lands on the original spot. It rerolls the crit for every target but
	/// keeps the attack power from initTarget.
	/// </summary>
	public void ResetTarget()
	{
		float jump_dist = Vector3.Magnitude( target.gobj.transform.position - attacker.gobj.transform.position ) - 2;
		attacker.gobj.transform.LookAt ( target.gobj.transform.position );
		goCamPos = target.gobj.transform.position+target.gobj.transform.forward*11.5f + Vector3.up*5; 
		float gravityMag = attacker.getCharType()==CHAR_TYPE.MOUSE ? 5 : 2 ;
		speed = attacker.gobj.transform.forward * ( jump_dist / MOVE_TIME );
		speed.y = gravityMag/MOVE_TIME;
		
		if( attacker == target ) {
			speed = Vector3.zero;
		}
			
		sk_state = 0;
		
		for( int i=0; i<MAX_COMBO; i++ ){ 
			hitExectued[i] = false;
		}
		comboix = 0;
		
		isCrit = Random.Range(0, 100) < attacker.getCriRate();
		didDefense = false;
	}

	protected virtual int GetSE(){
		return csound.SE_HIT_PUNCH;	
	}
	protected virtual int GetCriticalSE(){
		return csound.SE_CRITICAL;
   	}
		
	/// <summary>
	/// Fires at most one combo hit per call. Each hit deals ap/comboN, so the whole combo sums to
	/// the attack power, tripled on a crit. For example, power 30 with comboN 3 gives 10 per hit,
	/// or 30 on a crit.
	/// </summary>
	protected virtual void executeHit()
	{
		if( comboix >= comboN || hitExectued[comboix] )
			return;

		hitExectued[comboix] = true;
		float ap = attack_power;
		
		if( isCrit ) {
			ap *= 3;
			Object.Instantiate( GamePrefabController.Load("Prefabs/CriticalFX"), target.gobj.transform.position + new Vector3(0, 1.2f, -1.2f), Quaternion.identity );
			csound.SeReq(GetCriticalSE());
		}
		else if( comboix + 1 == comboN && comboN > 1 ){
			Object.Instantiate( GamePrefabController.Load("Prefabs/special/explode/hitcombo"), target.gobj.transform.position + new Vector3(0, 1.2f, -1.2f), Quaternion.identity );
			csound.SeReq(GetCriticalSE());
		}else{
			Object.Instantiate( GamePrefabController.Load(getExplodeString()), target.gobj.transform.position + new Vector3(0, 1.2f, -1.2f), Quaternion.identity );
			csound.SeReq(GetSE());
		}

		comboix++;
		
		target.AddDamage( ap/(float)(comboN), DAMAGE_TYPE.HIT_CAT);
	}
	
	protected virtual string getExplodeString(){ return "Prefabs/special/explode/hit";	}
	
	public override bool skillActive()
	{
		bool retire = false;

		switch( sk_state ) {
		case 0:
			sk_timer += Time.deltaTime;

			// Vector3.Lerp clamps its ratio, so the camera holds at goCamPos once the hop ends.
			// goCamRot is saved every frame so state 2 can turn back from it.
			if(isCrit && attacker.getCharType()!=CHAR_TYPE.CAT && !isBigMouse && !UserDataCtrl.isBossStage){
				Camera.main.transform.position = Vector3.Lerp( start_cam_pos, goCamPos, sk_timer / MOVE_TIME );
				Camera.main.transform.LookAt( target.gobj.transform.position-Vector3.up*2 );
				goCamRot = Camera.main.transform.rotation;
			}
			
			speed.y += GRAVITY * Time.deltaTime;
			attacker.gobj.transform.position += speed * Time.deltaTime;
			// Both branches pick clip 1.
			int dashAnimIdx = attacker.getCharType()==CHAR_TYPE.MOUSE ? 1 : 1 ;
			attacker.animate( dashAnimIdx );
			attacker.updateHp();
			if( attacker.gobj.transform.position.y < attackHt ) {
				attacker.gobj.transform.position = new Vector3( attacker.gobj.transform.position.x , attackHt , attacker.gobj.transform.position.z );
			}

			// Zeroing speed.y here makes the later move back flat.
			if( sk_timer >= MOVE_TIME ) {
				attacker.animate( attack_anim_idx );
				speed.y = 0;
				sk_state = 1;
				sk_timer = 0;
			}
			break;
			
		case 1:
			float animRatio=1f;
			sk_timer += Time.deltaTime;
			animtime = attacker.gobj.animation[attacker.anim_name[attack_anim_idx]].time;
			animlen = attacker.gobj.animation[attacker.anim_name[attack_anim_idx]].length;

			if( isCrit ) {
				// Mathf.Lerp clamps, so the clip slows from full speed to half over the first 0.5
				// s and then stays at half.
				animRatio = Mathf.Lerp( 1.0f, 0.5f, sk_timer/0.5f );
				attacker.gobj.animation[attacker.anim_name[attack_anim_idx]].speed = animRatio;
			}

			if( !didDefense && animtime > animlen/4f ) {
				didDefense = true;
				target.doDefense();
			}
			
			// executeHit advances at most one combo index per frame. The clip-end term lets a hit
			// time beyond the clip length still land.
			if( animtime >= getAnimHitTime(comboix) || animtime >= animlen ) {
				executeHit();
			}
			
			if( animtime >= animlen ) {
				sk_timer = 0;
				sk_state = 2;
			}
			break;

		case 2:
			// Running at double rate, the move back reaches MOVE_TIME in 0.15 real seconds. Its
			// displacement is doubled too, so it retraces the hop's horizontal path.
			const float moveAwayAnimSpeed = 2.0f;
			sk_timer += Time.deltaTime * moveAwayAnimSpeed;
			if(isCrit && attacker.getCharType()!=CHAR_TYPE.CAT && !isBigMouse && !UserDataCtrl.isBossStage){
				Camera.main.transform.position = Vector3.Lerp( goCamPos, start_cam_pos, sk_timer / MOVE_TIME );
				Camera.main.transform.rotation = Quaternion.Lerp( goCamRot, start_cam_rot, sk_timer / MOVE_TIME );
			}
			speed.y = 0;
			attacker.gobj.transform.position += -speed * Time.deltaTime * moveAwayAnimSpeed;
			attacker.updateHp();

			if( sk_timer >= MOVE_TIME ) {
				attacker.gobj.transform.position = start_pos;
				attacker.gobj.transform.rotation = start_rot;
				attacker.animate( 0 );
				if( isCrit ) {
					// Undoes the clip slowdown applied on a crit.
					attacker.gobj.animation[attacker.anim_name[attack_anim_idx]].speed = 1.0f;
				}

				Camera.main.transform.position = start_cam_pos;
				Camera.main.transform.rotation = start_cam_rot;
				
				sk_state = 3;
				sk_timer = 0f;
			}
			break;
			
		case 3://次のターゲットがいるかどうか
			// targetCounter counts finished targets. With numTargets 3, the order is target,
			// otherTargets[0], otherTargets[1], and then the state machine retires.
			targetCounter++;
			if( targetCounter >= numTargets ) {
				sk_state = 0;
				retire = true;
			}
			else{
				target=otherTargets[targetCounter-1];
				sk_state = 0;
				sk_timer = 0;
				ResetTarget();
			}
			
			break;
		}
		
		return retire;
	}
	/// <summary>
	/// The default is a single hit at animation time 0.5.
	/// </summary>
	protected virtual float getAnimHitTime( int cmbn){ return 0.5f; }
}
