/*
 * Drives one enemy cat in a lane battle. The Initialize coroutine loads the model, fills fixed
 * animation slots, hides the renderers, and sets HP and two skills. Step then runs every frame as
 * a state machine: ADVANCE walks to moveToPos and reveals the model, STANDING and ATTACK drain the
 * shown hp toward remainHP, ATTACK picks targets and starts a skill, DAMAGE waits for the drain
 * and the hurt clip, and DYING plays the death clip before reporting to the rival controller. Turn
 * calls (OnTurn, DoAttack, ResetAttackTurn) count attackWaitTurn down to an attack, and SetBadStat
 * and Clean manage status effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RivalCat : CharBase
{
	/// <summary>
	/// Slot indices into anims and anim_name. These arrays are filled in the order the Animation
	/// component lists its clips, so a model's first seven clips must come in this order. Slots
	/// from ANIM_ID_COUNT on hold optional extra clips.
	/// </summary>
	public const int ANIM_ID_IDLE 	= 0;
	public const int ANIM_ID_WALK 	= 1;
	public const int ANIM_ID_ATTACK = 2;
	public const int ANIM_ID_DAMAGE = 3;
	public const int ANIM_ID_WEAK	= 4;
	public const int ANIM_ID_DEAD 	= 5;
	public const int ANIM_ID_VICTORY = 6;
	public const int ANIM_ID_COUNT	= 7;

	/// <summary>
	/// Size of the slot arrays. A model with more than nine clips would overflow them in
	/// Initialize, so it can have at most two extras, in slots 7 and 8.
	/// </summary>
	public const int ANIM_ID_MAX 	= 9;

	public const int ANIM_ID_BOSS_1 = 7;
	public const int ANIM_ID_BOSS_2 = 8;
	/// <summary>
	/// Destination used by the ADVANCE state in Step; SetMoveTo sets it.
	/// </summary>
	private Vector3 moveToPos ;

	private RIVAL_STATE state;

	public float speed = 7.0f;
	public int attackWaitTurn = 3;

	/// <summary>
	/// Waypoints followed by the MOVE state. pathi is the next waypoint, and afterMoveState is the
	/// state entered after the last one.
	/// </summary>
	Vector3[] path;
	int pathi;
	RIVAL_STATE afterMoveState;

	private int lane;

	private Renderer[]  renders;

	public Sprite gauge;
	public Sprite gaugeF;

	/// <summary>
	/// False until the model is first revealed. While it is false, AddDamage ignores hits and
	/// updateHp skips the gauge.
	/// </summary>
	bool rvisible;
	int attackCtr;

	bool boss;

	public bool attackFlag;

	/// <summary>
	/// Last countdown length chosen by CalcMaxTurn; ResetTurn and ResetAttackTurn copy it back into
	/// attackWaitTurn.
	/// </summary>
	int attackWaitMax = 3;

	bool sendAttack;

	private int extraAnimNum;

	/// <summary>
	/// Seconds until the next extra clip plays. It starts at 0, so the first STANDING frame with
	/// the puzzle open makes it negative, and the frame after that plays a random extra clip and
	/// rolls 2.0 to 4.1 s.
	/// </summary>
	float bossNextAnim;

	void StopAnim( int animid )
	{
		anims[animid].enabled = false;
	}

	/// <summary>
	/// Must run to completion before Step or any turn call, because it builds gobj, cdata, the
	/// animation slots and the skills. When prefabname is given, it waits for the server fetch and
	/// instantiates the fetched bundle object; otherwise it loads the model named by the cat data
	/// for data_idx.
	/// </summary>
	public IEnumerator Initialize(string prefabname, int data_idx, int _lane )
	{
		index = data_idx;

		if( prefabname != null ) {
			yield return GameCtrl.inst.StartCoroutine( ServerControl.GetEventObject( UserDataCtrl.game_event.id, UserDataCtrl.game_event.level, prefabname ));
			gobj = GameObject.Instantiate( AssetBunTool.instObject as GameObject ) as GameObject;
			CatDescriptor cd = gobj.GetComponent<CatDescriptor>();
			cdata = cd.GetData();
		} else {
			cdata = CharDataCtrl.inst.getCatData( index );
			gobj = GameObject.Instantiate (Resources.Load ("cats/" + cdata.cname)) as GameObject;	
		}

		CatData cat_data = cdata as CatData;

		// Runs only after cdata is set, because CalcMaxTurn reads turn limits from it.
		CalcMaxTurn();
		gobj.name = cdata.cname + _lane;
		gobj.transform.parent = GameObject.Find("unit_obj").transform;
		gobj.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);

		anims = new AnimationState[ANIM_ID_MAX];
		anim_name = new string[ANIM_ID_MAX];
		int ctr = 0;
		extraAnimNum = 0;
		// Clips take slots in enumeration order. Those at index 7 or higher play once and are
		// counted as extras, so a model with nine clips gets extraAnimNum 2.
		foreach(AnimationState anim in gobj.animation ) {
			anims[ctr] = anim;
			anim_name[ctr] = anims[ctr].name;
			if( ctr >= ANIM_ID_COUNT ) {
				anims[ctr].wrapMode = WrapMode.Once;
				extraAnimNum++;
			}
			ctr++;
		}
		// These wrap modes index slots 0 to 6 directly, so every model needs at least seven clips.
		anims[ANIM_ID_IDLE].wrapMode = WrapMode.Loop;
		anims[ANIM_ID_WALK].wrapMode = WrapMode.Loop;

		anims[ANIM_ID_DAMAGE].wrapMode = WrapMode.ClampForever;
		anims[ANIM_ID_WEAK].wrapMode = WrapMode.Loop;
		anims[ANIM_ID_VICTORY].wrapMode = WrapMode.Loop;

		anims[ANIM_ID_ATTACK].wrapMode = WrapMode.ClampForever;

		anims[ANIM_ID_DEAD].wrapMode = WrapMode.ClampForever;

		// A faster death clip reaches its length sooner, and the DYING state waits for exactly
		// that.
		anims[ANIM_ID_DEAD].speed = 2.0f;

		anims[ANIM_ID_DAMAGE].speed = 1.5f;

		lane = _lane;
		moveToPos = gobj.transform.position;

		// Overwrites any Inspector value. ADVANCE moves at 1.5 to 2.5 units per second for each
		// cat.
		speed = Random.Range(1.5f, 2.5f);
		renders = gobj.GetComponentsInChildren<Renderer>();

		idle_anim = 0;

		// Starts hidden. It is first revealed by the first ADVANCE movement frame, by show, or by
		// AddDamageDebug.
		rvisible = false;
		for( int i = 0; i < renders.Length; i++ ) {
			renders[i].enabled = false;
		}
		gobj.animation.Stop();

		// hp is the displayed value that drains over time, and remainHP is the value it drains
		// toward; both start at the maximum.
		hp = getMaxHP();
		remainHP = hp; 

		skills = new SkillBase[2];

		SkillDescriptor2 skilldesc = gobj.GetComponent<SkillDescriptor2>();
		SkillDescriptor3 skilldesc3 = gobj.GetComponent<SkillDescriptor3>();
		// A skill descriptor on the prefab overrides the cat data, and SkillDescriptor2 wins if
		// both descriptors exist. Slot 0 is the normal attack and slot 1 the special, chosen
		// through current_active_skill.
		if( skilldesc != null || skilldesc3 != null ) {
			skills[0] =  (skilldesc != null)? skilldesc.GetAttackSkill() : skilldesc3.GetAttackSkill();
			skills[1] =  (skilldesc != null)? SkillManager.inst.getSkill( skilldesc.GetSpecialSkillIndex() ) : SkillManager.inst.getSkill( skilldesc3.GetSpecialSkillIndex() );
		} else {
			skills[0] = SkillManager.inst.getSkill( cdata.attack_type );
			skills[1] = SkillManager.inst.getSkill( cdata.skill_idx );
		}
	}

	/// <summary>
	/// Random.Range with ints excludes its upper bound, hence the +1. For example, turn_min 2 and
	/// turn_max 4 give 2, 3 or 4. Without a valid range it uses turn_min when that is 1 to 9,
	/// otherwise 1.
	/// </summary>
	void CalcMaxTurn() {
		CatData cat_data = cdata as CatData;
		if( cat_data.turn_max > cat_data.turn_min && cat_data.turn_min > 0 && cat_data.turn_max < 10 ) {
			attackWaitMax = attackWaitTurn = Random.Range(cat_data.turn_min, cat_data.turn_max+1);
		} else if( cat_data.turn_min > 0 && cat_data.turn_min < 10 ) {
			attackWaitMax = attackWaitTurn = cat_data.turn_min ;
		} else {
			attackWaitMax = attackWaitTurn = 1 ;
		}
	}

	/// <summary>
	/// Delays the attack by t turns; a negative t brings it closer.
	/// </summary>
	public void AddTurns(int t)
	{
		attackWaitTurn += t;
	}

	/// <summary>
	/// Rerolls only once the countdown has run out, so calling it every turn leaves a running
	/// countdown untouched.
	/// </summary>
	public void ResetAttackTurn() {
		if( attackWaitTurn <= 0 ) {
			CalcMaxTurn();
			attackWaitTurn = attackWaitMax;
			updateHp();
		}
	}

	public void ResetTurn() {
		CalcMaxTurn();
		attackWaitTurn = attackWaitMax;
		updateHp();
	}

	int bad_stat_turn;

	/// <summary>
	/// Under status 2 the countdown keeps running, and on the fifth call the status clears and the
	/// cat advances 2 units. Under status 3 the countdown is frozen, and on the third call the
	/// status clears, idle returns and the countdown is rerolled. SetBadStat zeroes bad_stat_turn.
	/// </summary>
	public void OnTurn() {
		if( badstatus == 2 ) {
			bad_stat_turn++;
			if( bad_stat_turn > 4 ) {
				Clean();
				SetMoveTo(2);
			}
			attackWaitTurn--;
		} else if( badstatus == 3 ) {
			bad_stat_turn++;
			if( bad_stat_turn > 2 ) {
				Clean();
				idle_anim = 0;
				gobj.animation.CrossFade(anim_name[idle_anim], 0.2f);	
				ResetTurn();
			}
		} else {
			attackWaitTurn--;
		}
	}

	/// <summary>
	/// Each unit is 2 world units along the current facing, so units 2 targets a point 4 units
	/// ahead. Step's ADVANCE state does the walking. Dying and dead cats ignore the call.
	/// </summary>
	public void SetMoveTo( int units )
	{
		if( state == RIVAL_STATE.DEAD || state == RIVAL_STATE.DYING ) return;

	    moveToPos = gobj.transform.position + gobj.transform.forward*(float)units*2.0f ;

		MOUSE_COND cond = GameCtrl.inst.heroctl.GetMouseCond(lane);
		state = RIVAL_STATE.ADVANCE;
	}

	public void DoStand()
	{
		state = RIVAL_STATE.STANDING;
		sendAttack = false;
		gobj.animation.CrossFade(anim_name[idle_anim], 0.2f);

	}

	/// <summary>
	/// Fires once the countdown is 1 or less, unless status 3 is active. Setting attackCtr to 0
	/// makes the next ATTACK frame in Step choose the skill and targets.
	/// </summary>
	public void DoAttack( )
	{
		if( badstatus == 3) return ;
		if( attackWaitTurn <= 1 ) {
			attackCtr = 0;
			state = RIVAL_STATE.ATTACK;
			SendAttack();
			GameCtrl.inst.AttackFade();
		}
	}

	public void SendAttack()
	{
		sendAttack = true;
		anims[ANIM_ID_ATTACK].time = 0.0f;
	}

	public override int GetLane()
	{
		return lane;
	}

	public bool isBoss()
	{
		return boss;
	}

	public void setBoss(bool _boss)
	{
		boss = _boss;
	}

	/// <summary>
	/// Refreshes the gauge unless the game is ending, then runs one frame of the current state.
	/// </summary>
	public override void Step( )
	{
		if( !GameCtrl.inst.gameEndProc ) {
			updateHp();
		}
		switch( state ) {
		case RIVAL_STATE.MOVE:
			// MOVE uses a fixed 5 units per second, not speed. When one frame's step would reach
			// the waypoint, it snaps there and turns toward the next one.
			Vector3 dir = path[pathi] - gobj.transform.position ;
			float goal = dir.magnitude;
			dir.Normalize();
			float move = 5.0f * Time.deltaTime;
			if( move < goal ) {
				if( !gobj.animation.IsPlaying(anim_name[ANIM_ID_WALK]) ) {
					gobj.animation.CrossFade( anim_name[ANIM_ID_WALK], 0.2f);	
				}

				gobj.transform.position += dir*move ;
			} else {
				gobj.transform.position =path[pathi] ;
				++pathi ;
				if( pathi >= path.Length ) {
					pathi = 0;
					state =  afterMoveState;
					gobj.animation.CrossFade(anim_name[idle_anim], 0.2f);	
				} else {
					gobj.transform.LookAt(path[pathi]);
				}
			}

			break; 
		case RIVAL_STATE.STANDING:		
			int ctr = 0;
			// Drains hp by reduceSpeed per second. When hp reaches remainHP it snaps to it and
			// triggers death if that is zero.
			if( hp > remainHP ) {
				hp -= Time.deltaTime*reduceSpeed;
				if( hp <= remainHP ) {
					++ctr;
					hp = remainHP ;
					if( hp <= 0 ) {
						hp = 0.0f ;
						onDead();
					}
				}
			}
			// Only models with extra clips play them, and only while the puzzle is open and status
			// 3 is not active. Extra clips play once, so the idle clip resumes when nothing is
			// playing.
			if( extraAnimNum > 0 ) {
				if( GameCtrl.inst.puzzle.isPuzzleOpen && badstatus != 3 ) {
					// 特別アニメを戦闘中方法する
					if( bossNextAnim < 0.0f ) {
						gobj.animation.CrossFade(anim_name[ANIM_ID_COUNT+Random.Range(0, extraAnimNum)], 0.2f);	
						bossNextAnim = Random.Range(2.0f, 4.1f);
					} else {
						bossNextAnim -= Time.deltaTime;
					}
				}

				if( !gobj.animation.isPlaying ) {
					gobj.animation.CrossFade(anim_name[idle_anim], 0.2f);	
				}
			}

			break;
		case RIVAL_STATE.ADVANCE:
			// Snaps to the destination when it is closer than one frame's step. For example, at
			// speed 2 and a 0.02 s frame, DIST is 0.04.
			float remainDist = Vector3.Distance(gobj.transform.position, moveToPos);
			float DIST = speed*Time.deltaTime;
			if( remainDist < DIST ) {
				gobj.transform.position = moveToPos ;
				state = RIVAL_STATE.STANDING;
				if( !gobj.animation.IsPlaying(anim_name[idle_anim])) {
					gobj.animation.CrossFade(anim_name[idle_anim], 0.2f);	
				}

				// On arrival it faces yaw 0 under status 2 and raises the status marker; otherwise
				// it faces yaw 180.
				if( badstatus == 2 ) {
					gobj.transform.eulerAngles = new Vector3(gobj.transform.eulerAngles.x, 0.0f, gobj.transform.eulerAngles.z);
					badstatobj.transform.localPosition = new Vector3(0.0f, 4.0f, -3.0f);
				} else {
					gobj.transform.eulerAngles = new Vector3(gobj.transform.eulerAngles.x, 180.0f, gobj.transform.eulerAngles.z);
				}
			} else {
				// The first frame of movement makes the model visible.
				gobj.transform.position += DIST*gobj.transform.forward;
				if( !rvisible ) {
					rvisible = true;
					for( int i = 0; i < renders.Length; i++ ) {
						renders[i].enabled = true;
					}
				}

				if( !gobj.animation.IsPlaying(anim_name[ANIM_ID_WALK])) {
					gobj.animation.CrossFade(anim_name[ANIM_ID_WALK], 0.2f);	
				}
			}
			break;
		case RIVAL_STATE.ATTACK:		
			int ctr1 = 0;
			// Same drain as STANDING. The break on death leaves the switch, so a dying cat never
			// starts an attack.
			if( hp > remainHP ) {
				hp -= Time.deltaTime*reduceSpeed;
				if( hp <= remainHP ) {
					++ctr1;
					hp = remainHP ;
					if( hp <= 0 ) {
						hp = 0.0f ;
						onDead();
						break;
					}
				}
			}
			// In the first ATTACK phase the special skill needs skill_idx above 0 and a roll of 71
			// to 99 from 0 to 99, which is 29 chances in 100. The hit count comes from the level's
			// attack table.
			if( attackCtr == 0 ) {
				current_active_skill = 0;
				if( cdata.skill_idx > 0 && Random.Range(0, 100) > 70 ) {
					current_active_skill = 1;
				}
				int attack_num = 1;
				if( current_active_skill == 0 ) {
					attack_num = cdata.cATB[level].attack_time;
				} else {
					attack_num = cdata.cATB[level].special_time;
				}
				// Calls getTarget up to 10 times, dropping repeats. It stops at attack_num unique
				// targets or at the first null. For example, with attack_num 3, the results A, A,
				// B, C give targets A, B and C.
				var targets = new CharBase[10];
				int targetnum = 0;
				for( int i = 0; i < 10; ++i ) {
					var t = getTarget(i);
					bool dupl = false;
					if( t != null ) {
						for( int k = 0; k < targetnum; ++k ) {
							if( t == targets[k] ) {
								dupl = true;
								break;
							}
						}
						if( !dupl ) {
							targets[targetnum] = t;
							targetnum++;
							if( targetnum >= attack_num ) break;
						}
					} else {
						break;
					}
				}
				// The first target goes to initTarget and the rest are added after SetTargetNum.
				// With no target, the cat goes back to STANDING without attacking.
				if( targetnum > 0 ) {
					CharBase t = targets[0];
					int mul = 0;
					int tl = (1<<(t.GetLane()));
					skills[current_active_skill].SetTargetNum( targetnum );
					for( int e = 1; e < targetnum; ++e ) {
						skills[current_active_skill].AddTarget(targets[e]);
					}
					skills[current_active_skill].attack_anim_idx = ANIM_ID_ATTACK;
					skills[current_active_skill].initTarget( this, t );

					attackCtr++;
				} else {
					state = RIVAL_STATE.STANDING;
					attackCtr = 0;
				}
			} else if( attackCtr == 1 ) {
				if( skills[current_active_skill].skillActive() ) {
					state = RIVAL_STATE.STANDING;
					attackCtr = 0;
				}
			}
			break;
		// When the ClampForever death clip's time reaches its length, the cat becomes DEAD and
		// KillRival runs. Leaving DYING means KillRival runs only once.
		case RIVAL_STATE.DYING:
			GameCtrl.inst.beffect.FreeCatGauge(this);
			if (!gobj.animation.IsPlaying(anim_name[ANIM_ID_DEAD])) {
					gobj.animation.CrossFade(anim_name[ANIM_ID_DEAD], 0.2f);
			}
			if( anims[ANIM_ID_DEAD].time >= anims[ANIM_ID_DEAD].length ) {
				state = RIVAL_STATE.DEAD;
				GameCtrl.inst.rivalctl.KillRival(gobj);
			}
			break;
		// Unlike STANDING, this drains without first checking hp > remainHP, then snaps to
		// remainHP. ctr2 reaches 2 only when the drain is done and the hurt clip has ended or
		// stopped; then the cat stands unless dead. The boss gauge gets a fraction, so 30 of 120
		// HP gives 0.25.
		case RIVAL_STATE.DAMAGE:
			int ctr2 = 0;
			hp -= Time.deltaTime*reduceSpeed;
			if( hp <= remainHP ) {
				++ctr2;
				hp = remainHP ;
				if( hp <= 0 ) {
					hp = 0.0f ;
					onDead();
				}
			}

			if( boss ) {
				GameCtrl.inst.beffect.updateBossHp( hp/getMaxHP() );
			} else {
			}

			if (anims[ANIM_ID_DAMAGE].time >= anims[ANIM_ID_DAMAGE].length) {
				gobj.animation.CrossFade(anim_name[idle_anim], 0.2f);
				ctr2++;
			} else if (!gobj.animation.IsPlaying (anim_name[ANIM_ID_DAMAGE])) {
				ctr2++;
			}
			if( ctr2 == 2 && hp > 0 ) {
				state = RIVAL_STATE.STANDING;
			}

			break;
		}
	}

	public override bool reduceHPinProgress()
	{
		if( state == RIVAL_STATE.DAMAGE ) return true;
		return false;
	}

	public override bool IsAppear()
	{
		return rvisible;
	}

	/// <summary>
	/// True in the states where no movement, attack, damage or death sequence is running.
	/// </summary>
	public bool IsReady()
	{
		if (state == RIVAL_STATE.STANDING || state == RIVAL_STATE.DEAD || state == RIVAL_STATE.VICTORY)
			return true;
		return false;
	}

	public override int  GetCoinReward()
	{
		CatData cat_data = cdata as CatData;
		return cat_data.gold_reward;
	}

	public int GetExpReward()
	{
		CatData cat_data = cdata as CatData;
		return cat_data.exp_reward;
	}

	public override void updateHp( )
	{
		if( rvisible ) {
			GameCtrl.inst.beffect.UpdateCatGauge( this );
		}
	}

	/// <summary>
	/// Kills at once, skipping the drain, and reveals the model if it is hidden.
	/// </summary>
	public void AddDamageDebug() {
		if( hp <= 0 ) return;
		hp = 0.0f ;
		onDead();

		if( !rvisible ) {
			rvisible = true;
			for( int k = 0; k < renders.Length; k++ ) {
				renders[k].enabled = true;
			}
		}
	}

	/// <summary>
	/// Scales d by influenceDefense and shows it times ten. Only remainHP drops here; reduceSpeed
	/// is set so Step drains hp over 0.5 s, so d of 8 drains at 16 per second. On overkill,
	/// remainHP is 0 and the speed drains the remaining hp in 0.5 s. The speed never goes below 2
	/// per second. Under status 2 the hit lands without switching to DAMAGE.
	/// </summary>
	public override void AddDamage( float d, DAMAGE_TYPE dtype = DAMAGE_TYPE.HIT_CAT )
	{
		if( hp <= 0 || !rvisible ) return;

		d *= influenceDefense;
		DamageNOCtrl.inst.setDamage(gobj.transform.position, (int)(d*10), dtype);

		remainHP -= d;
		reduceSpeed = d / 0.5f;
		if( remainHP < 0 ) {
			remainHP = 0.0f;
			reduceSpeed = hp / 0.5f;
		}
		if( reduceSpeed < 2.0f ) reduceSpeed = 2.0f;
		if( badstatus != 2 ) {
			gobj.animation.CrossFade(anim_name[ANIM_ID_DAMAGE], 0.2f);
			state = RIVAL_STATE.DAMAGE;
		} else {
		}
	}

	public RIVAL_STATE GetState() {
		return state;
	}

	public float GetSpeed() {
		return speed;
	}

	public void Victory()
	{
		gobj.animation.CrossFade(anim_name[ANIM_ID_VICTORY], 0.2f);
		state = RIVAL_STATE.VICTORY;
	}

	/// <summary>
	/// Plays the sound, coin effect and cat-specific effect, then enters DYING. Step calls it once
	/// the drained hp reaches zero.
	/// </summary>
	public void onDead()
	{
		csound.SeReq(55);
		GameObject.Instantiate( GamePrefabController.Load("Prefabs/CoinFX"), gobj.transform.position, Quaternion.Euler( -90, 0, 0));
		doDeadFX();
		state = RIVAL_STATE.DYING;
	}

	/// <summary>
	/// show and hide toggle every renderer together with rvisible, which gates damage and gauge
	/// updates.
	/// </summary>
	public void show()
	{
		rvisible = true;
		for( int i = 0; i < renders.Length; i++ ) {
			renders[i].enabled = true;
		}
	}

	public void hide()
	{
		rvisible = false;
		for( int i = 0; i < renders.Length; i++ ) {
			renders[i].enabled = false;
		}
	}

	/// <summary>
	/// ntime is not used, so each call rolls again. Under status 2 a team special hits a random
	/// hero; other attacks go to a rival in another lane within attack range of the heroes, or to
	/// the cat itself if there is none. Otherwise a team special picks a rival near the cat's own
	/// z, falling back to itself, and every other attack picks a random hero.
	/// </summary>
	public override CharBase getTarget(int ntime)
	{
		CharBase target = null;
		bool isTeamSkill =  SkillManager.IsTeamSkill( cdata.skill_idx );
		if( badstatus == 2 ) {
			// チャーム状態なら
			if( current_active_skill == 1 && isTeamSkill ) {
				// 必殺かつチーム攻撃都市
				target = GameCtrl.inst.heroctl.GetRandomTarget();
				return target;
			}
			// 敵を探す
			RivalCat[] restRivals = GameCtrl.inst.rivalctl.GetCloseRivals( GameCtrl.inst.heroctl.heroZ(), GameCtrl.RIVAL_ATTACK_DIST );
			if( restRivals.Length < 1 ) {
				return this;
			}
			int otherLane = 0;
			for( int r = 0; r < restRivals.Length; ++r ) {
				if( restRivals[r].lane != lane ) otherLane++;
			}
			if( otherLane < 1 ) {
				return this;
			}
			RivalCat targetR = restRivals[Random.Range(0, restRivals.Length)];
			// This re-rolls until it finds a rival in another lane. If every rival found shares
			// this lane, the cat targets itself instead.
			while( targetR.lane == lane) {
				targetR = restRivals[Random.Range(0, restRivals.Length)];
			}
			return targetR;
		} else if( current_active_skill == 1 && isTeamSkill ) {
			target = RivalCtl.inst.GetRandomTarget(gobj.transform.position.z-GameCtrl.RIVAL_ATTACK_DIST/2.0f, GameCtrl.RIVAL_ATTACK_DIST);
			if( target == null ) {
				target = this;
			}
		} else {
			target = GameCtrl.inst.heroctl.GetRandomTarget();
		}
		return target;
	}

	public override float getAttackPow()
	{
		if( current_active_skill == 1 ) {
			return ( getSkillPow() ) * influenceAttack;
		} else {
			return ( cdata.cATB[level].attack_power ) * influenceAttack;
		}
	}

	public override CHAR_TYPE getCharType()
	{
		return CHAR_TYPE.CAT;
	}

	public override bool DoItem(int itemtype)
	{
		// The item works only while IsReady is true, that is in STANDING, DEAD or VICTORY, and only
		// for item type 0.
		if( IsReady() && 0 == itemtype ) {
			SetBadStat((int)BAD_STATUS.CHARM);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The effect is chosen by the cat's name; unmatched names get only the coin effect. Captain
	/// uses the Hijikata effect, while Bibimbap and Chamis have offset positions, the latter
	/// measured from the head bone.
	/// </summary>
	private void doDeadFX()
	{
		Vector3 pos = gobj.transform.position;
		switch( cdata.cname )
		{
		case "GuanYu":
			GameObject.Instantiate( GamePrefabController.Load("Prefabs/DeadFX/GuanYu_DeadFX"), pos, Quaternion.Euler(0.0f, 0.0f, 0.0f) );
			break;
		case "Alien":
			GameObject.Instantiate( GamePrefabController.Load("Prefabs/DeadFX/Alien_DeadFX"), pos, Quaternion.Euler(0.0f, 0.0f, 0.0f) );
			break;
		case "K_Pop1":
		case "K_Pop2":
		case "K_Pop3":
		case "K_Pop4":
		case "K_Pop5":
			GameObject.Instantiate( GamePrefabController.Load("Prefabs/DeadFX/Kara_DeadFX"), pos, Quaternion.Euler(0.0f, 0.0f, 0.0f) );
			break;
		case "Samba1":
		case "Samba2":
		case "Samba3":
			GameObject.Instantiate( GamePrefabController.Load("Prefabs/DeadFX/Samba_DeadFX"), pos, Quaternion.Euler(0.0f, 0.0f, 0.0f) );
			break;
		case "Bruce":
			GameObject.Instantiate( GamePrefabController.Load("Prefabs/DeadFX/Bruce_DeadFX"), pos, Quaternion.Euler(0.0f, 0.0f, 0.0f) );
			break;
		case "Hijikata":
			GameObject.Instantiate( GamePrefabController.Load("Prefabs/DeadFX/Hijikata_DeadFX"), pos, Quaternion.Euler(0.0f, 0.0f, 0.0f) );
			break;
		case "Bibimbap":
			pos += Vector3.up*2.5f+gobj.transform.forward*4.5f;
			GameObject.Instantiate( GamePrefabController.Load("Prefabs/DeadFX/Bibimbap_DeadFX"), pos, Quaternion.Euler(0.0f, 0.0f, 0.0f) );
			break;
		case "Chamis":
			pos = gobj.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head").position-Vector3.forward*5.0f + Vector3.right*1.6f + Vector3.up * 1.0f;
				GameObject t = GameObject.Instantiate( GamePrefabController.Load("Prefabs/DeadFX/Chamis_DeadFX"), pos, Quaternion.Euler(210.0f, 0.0f, 0.0f) ) as GameObject;
			break;
		case "Duna":
			GameObject.Instantiate( GamePrefabController.Load("Prefabs/DeadFX/Duna_DeadFX"), pos, Quaternion.Euler(0.0f, 0.0f, 0.0f) );
			break;
		case "Okami_Han":
			GameObject.Instantiate( GamePrefabController.Load("Prefabs/DeadFX/Okami_Han_DeadFX"), pos, Quaternion.Euler(0.0f, 0.0f, 0.0f) );
			break;
		case "Captain":
			GameObject.Instantiate( GamePrefabController.Load("Prefabs/DeadFX/Hijikata_DeadFX"), pos, Quaternion.Euler(0.0f, 0.0f, 0.0f) );
			break;
		case "Jing_Ju":
		case "Lucha_Libre":
		case "Bora":
			GameObject.Instantiate( GamePrefabController.Load("Prefabs/DeadFX/HeavyHit_DeadFX"), pos, Quaternion.Euler(0.0f, 0.0f, 0.0f) );
			break;
		case "Liberty":
			GameObject.Instantiate( GamePrefabController.Load("Prefabs/DeadFX/Poof_DeadFX"), pos, Quaternion.Euler(0.0f, 0.0f, 0.0f) );
			break;
		}
	}

	/// <summary>
	/// Effect object for the active status, parented to the model; Clean destroys it.
	/// </summary>
	GameObject badstatobj;
	/// <summary>
	/// Setting the same status again is a no-op. Once CHARM is set, no other status can
	/// replace it until Clean clears it.
	/// </summary>
	public override void SetBadStat(int s) {
		if( s == badstatus ) return;
		if( badstatus == (int)BAD_STATUS.CHARM ) return;
		// Removes the previous effect first. BIND swaps idle for the weak loop and rerolls the
		// countdown, and CHARM advances the cat 2 units.
		Clean();
		badstatus = s;
		bad_stat_turn = 0;
		switch( badstatus ) {
		case (int)BAD_STATUS.POISON:
			badstatobj = (GameObject)GameObject.Instantiate(GamePrefabController.Load("Prefabs/special/magick/poison"));
			badstatobj.transform.parent = gobj.transform;
			badstatobj.transform.localPosition = new Vector3(0.0f, 3.0f, -3.0f);
			break;
		case (int)BAD_STATUS.BIND:
			idle_anim = ANIM_ID_WEAK;
			gobj.animation.CrossFade(anim_name[idle_anim], 0.2f);	
			ResetTurn();
			badstatobj = (GameObject)GameObject.Instantiate(GamePrefabController.Load("Prefabs/special/item/StunRingP"));
			badstatobj.transform.parent = gobj.transform;
			badstatobj.transform.localPosition = new Vector3(0.0f, 7.0f, 0.0f);

			GameObject unsoku = (GameObject)GameObject.Instantiate(GamePrefabController.Load("Prefabs/special/explode/bindhit"));
			unsoku.transform.parent = gobj.transform;
			unsoku.transform.localPosition = new Vector3(0.0f, 4.0f, 2.0f);
			break;
		case (int)BAD_STATUS.CHARM:
			badstatobj = (GameObject)GameObject.Instantiate(GamePrefabController.Load("Prefabs/special/item/charmed"));
			badstatobj.transform.parent = gobj.transform;
			badstatobj.transform.localPosition = new Vector3(0.0f, 4.0f, 3.0f);
			csound.SeReq( 26 );
			SetMoveTo(2);
			break;
		}
	}

	/// <summary>
	/// badstatus returns to -1 only when an effect object exists, so a status set without one stays
	/// in place.
	/// </summary>
	public void Clean() {
		if( badstatobj != null ) {
			GameObject.Destroy(badstatobj);
			badstatobj = null;
			badstatus = -1;
		}
	}

	/// <summary>
	/// Unlike Clean, this also restores the normal idle clip in place of the weak loop set by BIND.
	/// </summary>
	public override void HealStatus() {
		Clean();
		idle_anim = 0;
		gobj.animation.CrossFade(anim_name[idle_anim], 0.2f);	
	}
}
