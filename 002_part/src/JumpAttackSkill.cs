/*
 * A set of melee skills, each mostly a small subclass that sets its own constants: the animation
 * time at which the hit lands, the effect prefab path and the sound IDs for normal and critical
 * hits. A few override initTarget to work out a dash velocity from the distance between attacker
 * and target. DragonFlameSkill and DeathChargeSkill replace executeHit with their own damage
 * rules. BigSaberSkill carries a full per-frame state machine (dash, attack animation, return,
 * finish) that calls getAnimHitTime and executeHit from inside its attack state.
 */
using UnityEngine;

public class JumpAttackSkill : ChargeAttackSkill
{
	public override void initTarget( CharBase _attacker, CharBase _target)
	{
		base.initTarget( _attacker, _target);
		animCharge = 0.0f;
		jump_time = 0.15f;
		// The dash stops 2 units short of the target: at 8 units apart, dist is 6 and speed is 6 /
		// 0.15 = 40 units per second along the attacker's forward axis.
		float dist = (target.gobj.transform.position - attacker.gobj.transform.position).magnitude - 2.0f;
		speed = attacker.gobj.transform.forward * (dist / jump_time);
		// The vertical part is zeroed so the dash stays level even when forward tilts.
		speed.y = 0.0f;
	}
	
	//ヒットまでアニメのみで行かない時のアニメ時間（τ＞アニメ時間）
	protected override float getAnimHitTime( int cmbn)
	{
		return 0.1f;
	}

	protected override string getExplodeString()
	{
		return "Prefabs/special/explode/hammerhit";
	}
}

public class TripleSlashSkill : NormalAttackSkill
{
		/// <summary>
		/// The hit lands at MOVE_TIME, so its timing matches the inherited move duration rather
		/// than a fixed number.
		/// </summary>
		protected override float getAnimHitTime( int cmbn)
		{
			return MOVE_TIME;
		}
	
		protected override string getExplodeString()
		{
			return "Prefabs/special/magick/TripleSlash";
		}
	
		protected override int GetSE()
		{
			return csound.SE_SLASH_HIT;
		}
		
		protected override int GetCriticalSE()
		{
			return csound.SE_SLASH_HIT;
		}
	}
	
	public class HeavyImpactSkill : NormalAttackSkill
	{
		protected override float getAnimHitTime( int cmbn)
		{
			return MOVE_TIME;
		}
		
		protected override string getExplodeString()
		{
			return "Prefabs/special/magick/HeavyImpact";
		}
		
		protected override int GetSE()
		{
			return csound.SE_HIT_FIRE;
		}
		
		protected override int GetCriticalSE()
		{
			return csound.SE_HIT_FIRE;
		}
	}
	
	/// <summary>
	/// Only the hit time and the normal sound change here; the effect prefab and the critical sound
	/// come from NormalAttackSkill.
	/// </summary>
	public class MonkeyStickSkill : NormalAttackSkill
	{
		protected override float getAnimHitTime( int cmbn)
		{
			return 0.8f;
		}

		protected override int GetSE()
		{
			return csound.SE_MONKEY_ATTACK;
		}
	}
	
	public class MonkeyStickBind : BindAttackSkill
	{
		protected override float getAnimHitTime( int cmbn)
		{
			return 0.5f;
		}

		protected override int GetSE()
		{
			return csound.SE_MONKEY_ATTACK;
		}
	}
	
	
	public class BigSaberSkill : NormalAttackSkill
	{
		protected override float getAnimHitTime( int cmbn)
		{
			return MOVE_TIME;
		}
		
		protected override string getExplodeString()
		{
			return "Prefabs/special/magick/TripleSlash";
		}

		protected override int GetSE()
		{
			return csound.SE_SLASH_HIT;
		}
		
		protected override int GetCriticalSE()
		{
			return csound.SE_SLASH_HIT;
		}
		
		/// <summary>
		/// The return value is true on exactly one call, the one that enters state 3; every other
		/// call returns false, and the state then wraps back to 0 for the next use.
		/// </summary>
		public override bool skillActive()
		{
			bool bReturn = false;
			switch( sk_state)
			{
			case 0:
				//最初の移動
				sk_timer += Time.deltaTime;
				// The camera fly-in runs only on a critical hit, and not for cats, big mice or
				// boss stages. Vector3.Lerp clamps its factor, so once sk_timer passes MOVE_TIME
				// the camera stays at goCamPos.
				if(isCrit && attacker.getCharType() != CHAR_TYPE.CAT && !isBigMouse && !UserDataCtrl.isBossStage){
					Camera.main.transform.position = Vector3.Lerp( start_cam_pos, goCamPos, sk_timer / MOVE_TIME);
					Camera.main.transform.LookAt(target.gobj.transform.position - Vector3.up*2);
					// The rotation reached here is saved so state 2 can blend back from it to
					// start_cam_rot.
					goCamRot = Camera.main.transform.rotation;
				}
				// Gravity of 98 units per second squared pulls speed.y down each frame, so any
				// upward speed set in initTarget gives a short arc.
				speed.y += -98.0f * Time.deltaTime;
				attacker.gobj.transform.position += speed * Time.deltaTime;
				{
					int dashAnimIdx = (attacker.getCharType() == CHAR_TYPE.CAT)? 1: 1;
					attacker.animate( dashAnimIdx, 0.0f);
				}
				attacker.updateHp();
				// attackHt is a floor: the attacker never drops below it while falling.
				if( attacker.gobj.transform.position.y < attackHt)
				{
					attacker.gobj.transform.position = new Vector3( attacker.gobj.transform.position.x, attackHt, attacker.gobj.transform.position.z);
				}
				// After MOVE_TIME of travel, vertical speed is cleared and the attack animation
				// starts from time 0.
				if( sk_timer >= MOVE_TIME)
				{
					attacker.animate( attack_anim_idx, 0.0f);
					speed.y = 0.0f;
					//攻撃モードへ
					sk_state = 1;
					sk_timer = 0.0f;
				}
				break;
			case 1:
				//攻撃モーション中
				float AnimSpeed = 1.0f;
				sk_timer += Time.deltaTime;
				animtime = attacker.gobj.animation[ attacker.anim_name[ attack_anim_idx]].time;
				animlen = attacker.gobj.animation[ attacker.anim_name[ attack_anim_idx]].length;
				if(isCrit){
					// On a critical hit the attack animation slows from speed 1 to 0.5 over half a
					// second, at 0.5 after 0.25 s, for example, and holds at 0.5 because
					// Mathf.Lerp clamps.
					AnimSpeed = Mathf.Lerp(1f, 0.5f, sk_timer / 0.5f);
					attacker.gobj.animation[ attacker.anim_name[ attack_anim_idx]].speed = AnimSpeed;
				}
				// didDefense makes target.doDefense run once, on the first frame past a quarter of
				// the clip.
				if( didDefense == false && animtime > animlen/4.0f)
				{
					//4分の1より後になったら、相手が防御のアニメに入る
					didDefense = true;
					target.doDefense();
				}
				// This check stays true on every frame after the hit time, so executeHit is called
				// again each frame and must ignore repeats itself, as the overrides below do with
				// hitExectued. Reaching the clip end also forces the hit when the hit time is
				// longer than the clip.
				if( animtime >= getAnimHitTime( comboix) || animtime >= animlen)
				{
					executeHit();
				}
				if( animtime >= animlen)
				{
					//攻撃アニメが終了したので縮小モードへ
					sk_timer = 0.0f;
					sk_state = 2;
				}
				break;
			case 2:
				//もとに戻りながら小さくなる
				float backRate = 2.0f;
				// The timer runs at double rate, so the return lasts MOVE_TIME / 2 real seconds.
				// Moving by speed times 2 covers the same horizontal distance as the dash.
				sk_timer += Time.deltaTime * backRate;
				if(isCrit && attacker.getCharType() != CHAR_TYPE.CAT && !isBigMouse && !UserDataCtrl.isBossStage){
					Camera.main.transform.position = Vector3.Lerp( goCamPos, start_cam_pos, sk_timer / MOVE_TIME);
					Camera.main.transform.rotation = Quaternion.Lerp( goCamRot, start_cam_rot, sk_timer / MOVE_TIME);
				}
				speed.y = 0.0f;
				attacker.gobj.transform.position += -speed * Time.deltaTime * backRate;
				attacker.updateHp();
				if( sk_timer >= MOVE_TIME)
				{
					//完了
					attacker.gobj.transform.position = start_pos;
					attacker.gobj.transform.rotation = start_rot;
					attacker.animate( 0, 0.0f);
					if(isCrit){
						// The speed is reset only on a critical hit, because state 1 changes it
						// only then.
						attacker.gobj.animation[ attacker.anim_name[ attack_anim_idx]].speed = 1.0f;
					}
					Camera.main.transform.position = start_cam_pos;
					Camera.main.transform.rotation = start_cam_rot;
					sk_state = 3;
					sk_timer = 0.0f;
				}
				break;
			case 3:
				sk_state = 0;
				bReturn = true;
				break;
			}
			return bReturn;
		}
	}
	/////////////////////
	//殴るから上に昇って→
	public class BeeStingerSkill : CorkscrewAttackSkill
	{
		public override void initTarget( CharBase _attacker, CharBase _target)
		{
			base.initTarget( _attacker, _target);
			jump_time = MOVE_TIME;
			// Horizontal speed covers the distance minus 2 in jump_time, here MOVE_TIME, the same
			// way as the dash of JumpAttackSkill.
			float dist = (target.gobj.transform.position - attacker.gobj.transform.position).magnitude - 2.0f;
			speed = attacker.gobj.transform.forward * (dist / jump_time);
			
			float top = 10.0f;
			// Before any gravity, the attacker would climb 10 units over jump_time: with a
			// MOVE_TIME of 0.5, speed.y is 20 units per second.
			speed.y = top/jump_time;
			animCharge = MOVE_TIME;
		}
		
		protected override float getAnimHitTime( int cmbn)
		{
			return 0.5f;
		}
		
		protected override string getExplodeString()
		{
			return "Prefabs/special/magick/BeeHit";
		}

		protected override int GetSE()
		{
			return csound.SE_BEE_ATTACK;
		}
		
		protected override int GetCriticalSE()
		{
			return csound.SE_BEE_ATTACK;
		}
	}
	///////////////////
	public class BiteSkill : ChargeAttackSkill
	{
		protected override float getAnimHitTime( int cmbn)
		{
			return MOVE_TIME;
		}
		
		protected override string getExplodeString()
		{
			return "Prefabs/special/magick/Bite";
		}

		protected override int GetSE()
		{
			return csound.SE_HIT_FIRE;
		}
		
		protected override int GetCriticalSE()
		{
			return csound.SE_HIT_FIRE;
		}
	}
	
	public class FlameSwordSkill : ChargeAttackSkill
	{
		protected override float getAnimHitTime( int cmbn)
		{
			return MOVE_TIME;
		}
		
		protected override string getExplodeString()
		{
			return "Prefabs/special/magick/FlameSword";
		}

		protected override int GetSE()
		{
			return csound.SE_HIT_FIRE;
		}
		
		protected override int GetCriticalSE()
		{
			return csound.SE_HIT_FIRE;
		}
	}
	
	/////////////////////
	public class DragonFlameSkill : ChargeAttackSkill
	{
		public override void initTarget( CharBase _attacker, CharBase _target)
		{
			base.initTarget( _attacker, _target);
			sk_timer  = 0.0f;
			jump_time = 0.2f;
			float dist = (target.gobj.transform.position - attacker.gobj.transform.position).magnitude - 2.0f;
			speed = attacker.gobj.transform.forward * (dist / jump_time);
			speed.y = 0.0f; 
			animCharge = 0.5f;
		}
		
		protected override void executeHit()
		{
			// The comboN check comes first, and || short-circuits, so hitExectued is never indexed
			// past the end.
			if( comboix >= comboN || hitExectued[ comboix])
			{
				//フラグが立っていたら実行済みとして今回実行しない
				return;
			}
			hitExectued[ comboix] = true;	//もう実行したというフラグ

			float power = attack_power;
			// A critical hit multiplies the attacker's power by 5 before it is split.
			if(isCrit)
				power *= 5.0f;
			// The effect spawns slightly above the target and offset by -1.2 on z, and is not
			// parented, so it stays where it spawned.
			Object.Instantiate( GamePrefabController.Load( getExplodeString()), target.gobj.transform.position + new Vector3( 0.0f, 1.2f, -1.2f), Quaternion.identity);
			
			csound.SeReq(GetSE());
			
			// comboix moves on before the damage is dealt, so the next combo hit uses the next
			// slot. Each hit deals power / comboN: with power 100 and comboN 2 that is 50, or 250
			// on a critical hit.
			comboix++;
			target.AddDamage( power/(float)comboN, DAMAGE_TYPE.HIT_CAT);	//番号昇格、ダメージ実行
		}

		protected override float getAnimHitTime( int cmbn)
		{
			return 0.9f;
		}
		
		protected override string getExplodeString()
		{
			return "Prefabs/special/magick/DragonFlame";
		}

		protected override int GetSE()
		{
			return csound.SE_HIT_FIRE;
		}
		
		protected override int GetCriticalSE()
		{
			return csound.SE_HIT_FIRE;
		}
	}
	//////////////////////
	public class BurglarSpearSkill : ChargeAttackSkill
	{
		public override void initTarget( CharBase _attacker, CharBase _target)
		{
			base.initTarget( _attacker, _target);
			sk_timer  = 0.0f;
			jump_time = 0.1f;
			float dist = (target.gobj.transform.position - attacker.gobj.transform.position).magnitude - 2.0f;
			speed = attacker.gobj.transform.forward * (dist / jump_time);
			speed.y = 0.0f; 
			animCharge = 0.7f;
		}
		
		protected override float getAnimHitTime( int cmbn)
		{
			return 1.4f;
		}
		
		protected override int GetSE()
		{
			return csound.SE_SLASH_HIT;
		}
		
		protected override int GetCriticalSE()
		{
			return csound.SE_SLASH_HIT;
		}
	}
	////////////////////////
	//ワニコんぼ（通常　ため）
	public class ComboAttackSkillLiam :	ComboAttackSkill
	{
		protected override float getAnimHitTime( int cmbn)
		{
			// Hit times for the first and second combo hits; the third hit and any later index all
			// share 1.73.
			switch( cmbn)
			{
			case 0:	
				return 0.73f;
			case 1:
				return 1.26f;
			default:
				return 1.73f;
			}
		}
	}
    ////
	//狼コンボ(通常)
	public class ComboAttackSkillPatissier :	ComboAttackSkill
	{
		protected override float getAnimHitTime( int cmbn)
		{
			switch( cmbn)
			{
			case 0:	
				return 0.5f;
			case 1:
				return 1.0f;
			default:
				return 1.3f;
			}
		}
	}
	public class BeetleAttackSkill :	ChargeAttackSkill
	{
		protected override int GetSE()
		{
			return csound.SE_SLASH_HIT;
		}
		
		protected override int GetCriticalSE()
		{
			return csound.SE_SLASH_HIT;
		}
	}

	public class DeathChargeSkill :	ChargeAttackSkill
	{
		public override void initTarget( CharBase _attacker, CharBase _target)
		{
			base.initTarget(_attacker, _target);
			// The base crit roll is replaced. Targets with a max HP under 800 get an integer roll
			// of 0 to 99, and only 51 to 99 passes, a 49% chance. Any tougher target never gets a
			// critical hit.
			if(_target.getMaxHP() < 800.0f)
			{
				isCrit = (UnityEngine.Random.Range(0, 100) > 50);
			}else{
				isCrit = false;
			}
		}
		protected override int GetSE()
		{
			return csound.SE_IMPACT_HIT;
		}
		
		protected override int GetCriticalSE()
		{
			return csound.SE_IMPACT_HIT;
		}
		protected override void executeHit()
		{
			if(comboix >= comboN || hitExectued[comboix])
			{
				//フラグが立っていたら実行済みとして今回実行しない
				return;
			}
			hitExectued[comboix] = true;	//もう実行したというフラグ

			float power = attack_power;
			if(isCrit){
				// A critical hit sets damage to a flat 9999 with its own death effect and critical
				// sound. As with the normal branch, the damage is not divided by comboN.
				power = 9999;
				Object.Instantiate( GamePrefabController.Load("Prefabs/special/explode/death"), target.gobj.transform.position + new Vector3( 0.0f, 1.8f, -1.2f), Quaternion.identity);
				csound.SeReq(GetCriticalSE());
			}else{
				Object.Instantiate( GamePrefabController.Load(getExplodeString()), target.gobj.transform.position + new Vector3( 0.0f, 1.2f, -1.2f), Quaternion.identity);
				csound.SeReq(GetSE());
			}
			
			comboix++;
			target.AddDamage( power, DAMAGE_TYPE.HIT_CAT);	//番号昇格、ダメージ実行
		}
		protected override string getExplodeString()
		{
			return "Prefabs/special/magick/Bite";
		}
	}
