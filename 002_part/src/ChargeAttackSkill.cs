/*
 * Runs a charge-then-dash attack as a five-state machine driven by repeated skillActive calls.
 * State 0 holds the attack pose and plays optional effects for animCharge seconds. State 1 dashes
 * toward the target over jump_time. State 2 waits on the animation clock to trigger defense and
 * hits. State 3 moves back and restores pose and camera, and state 4 resets and returns true.
 * initTarget must run first, because it replaces the base dash speed with one sized for this
 * skill.
 */
using UnityEngine;

public class ChargeAttackSkill : NormalAttackSkill
{
	protected float animCharge;
	protected float jump_time = 0.1f;
	protected float slowmo = 0.5f;
	
	protected virtual string getAnimStartPrefabName(){ return null;	}
	public override void initTarget(CharBase _attacker, CharBase _target)
	{
		base.initTarget( _attacker, _target );
		sk_timer = 0;
		jump_time = 0.1f;
		// Stops 2 units short of the target. For example, targets 10 units apart with jump_time
		// 0.1 give a horizontal speed of 8/0.1 = 80 per second.
		float jump_dist = Vector3.Magnitude( target.gobj.transform.position - attacker.gobj.transform.position ) - 2;
		speed = attacker.gobj.transform.forward * ( jump_dist / jump_time );
		// Zeroing the hop that the base set makes the dash start flat. Gravity in state 1 still
		// pulls down, and the attackHt clamp catches that.
		speed.y = 0.0f;
		animCharge = 0.4f;
	}
	public override bool skillActive()
	{
		bool retire = false;
	
		switch( sk_state ) {
		case 0:
			if(sk_timer==0){	//最初の一回だけやる
				string eff = getAttackerEffect();
				if(eff!=null){
					GameObject fx_go = Object.Instantiate( GamePrefabController.Load(eff), Vector3.up, Quaternion.identity) as GameObject;
					// Parenting to the attacker keeps the effect on the attacker during the dash.
					fx_go.transform.parent = attacker.gobj.transform;
					fx_go.transform.localPosition = new Vector3(0f, 0f, 0f);	
				}				
				attacker.animate( attack_anim_idx );//ChargeAttackの間は、Chargeの瞬間まで、まだ同じモーションなので、その間だけposeを固定する
				if(getAnimStartPrefabName()!=null){
					Object.Instantiate( GamePrefabController.Load(getAnimStartPrefabName()), attacker.gobj.transform.position + new Vector3(0, 1.2f, -1.2f), Quaternion.identity );
				}
			}

			sk_timer += Time.deltaTime;
			if( sk_timer > animCharge ) {
				sk_state = 1;
				sk_timer = 0;
			}
			break;
		
		case 1:
			if( isCrit ) {
				if(attacker.getCharType()!=CHAR_TYPE.CAT && !isBigMouse && !UserDataCtrl.isBossStage){
					Camera.main.transform.position = Vector3.Lerp( start_cam_pos, goCamPos, sk_timer / jump_time );
					Camera.main.transform.LookAt( target.gobj.transform.position - Vector3.up*2 );
					goCamRot = Camera.main.transform.rotation;
				}
				// Slowing the clip on a crit also pushes every hit time later in real seconds.
				attacker.gobj.animation[attacker.anim_name[attack_anim_idx]].speed = slowmo;
			}
			
			// The clock and the displacement both scale by slowmo, so the dash always covers the
			// planned distance. With slowmo 0.5 and jump_time 0.1, it takes 0.2 real seconds.
			sk_timer += Time.deltaTime * slowmo;
			speed.y += GRAVITY * Time.deltaTime;
			attacker.gobj.transform.position += speed * Time.deltaTime * slowmo;
			attacker.updateHp();
			// Keeps gravity from sinking the attacker below attack height.
			if( attacker.gobj.transform.position.y < attackHt ) {
				attacker.gobj.transform.position = new Vector3( attacker.gobj.transform.position.x , attackHt , attacker.gobj.transform.position.z );
			}

			if( sk_timer >= jump_time ) {
				speed.y = 0;
				sk_state = 2;
				sk_timer = 0;
			}
			break;
			
		case 2:
			animtime = attacker.gobj.animation[attacker.anim_name[attack_anim_idx]].time;
			animlen = attacker.gobj.animation[attacker.anim_name[attack_anim_idx]].length;
			sk_timer += Time.deltaTime;
			if( isCrit ) {
				attacker.gobj.animation[attacker.anim_name[attack_anim_idx]].speed = slowmo;
			}
			
			// Defense is triggered once, after a quarter of the clip has played.
			if( !didDefense && animtime > animlen/4 ) {
				didDefense = true;
				target.doDefense();
			}
				
			// Because && binds tighter than ||, clip end forces a hit only for combo index 0.
			// hitExectued keeps each index from firing twice while the condition holds over
			// several frames.
			if( animtime >= getAnimHitTime(comboix) || animtime >= animlen && comboix==0) {
				executeHit();
			}

			// This state holds until the clip has ended and every combo hit has fired.
			if( animtime >= animlen && comboix >= comboN ) {
				sk_timer = 0;
				sk_state = 3;
			}
			break;
			
		case 3:
			const float moveAwayAnimSpeed = 1.0f;
			sk_timer += Time.deltaTime * moveAwayAnimSpeed;
			if( isCrit && attacker.getCharType()!=CHAR_TYPE.CAT && !isBigMouse && !UserDataCtrl.isBossStage) {
				Camera.main.transform.position = Vector3.Lerp( goCamPos, start_cam_pos, sk_timer / jump_time );
				Camera.main.transform.rotation = Quaternion.Lerp( goCamRot, start_cam_rot, sk_timer / jump_time );
			}
			speed.y = 0;
			// The retreat reverses the horizontal dash at real-time speed, so it lasts jump_time
			// seconds. The snap to start_pos afterwards removes any leftover offset.
			attacker.gobj.transform.position += -speed * Time.deltaTime * moveAwayAnimSpeed;
			attacker.updateHp();

			if( sk_timer >= jump_time ) {
				attacker.gobj.transform.position = start_pos;
				attacker.gobj.transform.rotation = start_rot;
				attacker.animate( 0 );
				if( isCrit ) {
					attacker.gobj.animation[attacker.anim_name[attack_anim_idx]].speed = 1.0f;
				}
				
				Camera.main.transform.position = start_cam_pos;
				Camera.main.transform.rotation = start_cam_rot;
				
				sk_state = 4;
				sk_timer = 0f;
			}
			break;
			
		case 4://初期化
			sk_state = 0;
			retire = true;
			break;
		}
		return retire;
	}
	/// <summary>
	/// The default is a single hit at animation time 0.6.
	/// </summary>
	protected override float getAnimHitTime( int cmbn ) { return 0.6f; }
}
