using UnityEngine;

public class HeroMouse : CharBase {
	public const int ANIM_ID_IDLE=0;
	public const int ANIM_ID_WALK=1;
	public const int ANIM_ID_ATTACK=2;
	public const int ANIM_ID_DAMAGE=3;
	public const int ANIM_ID_WEAK=4;
	public const int ANIM_ID_DEAD=5;
	public const int ANIM_ID_VICTORY=6;
	public const int ANIM_ID_POWERUP=7;
	public const int ANIM_ID_DEFEND01=8;
	public const int ANIM_ID_SPECIAL=9;
	public const int ANIM_ID_MAX=10;
	private FireChargeController charge;
	
	public float attackMult=0;
	public float attack_height=0;
	public int lane=0;
	private float move_speed=5;
	int join_step=0;
	public int bigmouse_stack=0;//合体ステップ: State.不要
	int attackRemain = 0;
	public MOUSE_STATE state = MOUSE_STATE.STANDING;
	public MOUSE_COND cond=MOUSE_COND.OK;
	Renderer[] renders;

	public BATTLE_MODE battleMode=BATTLE_MODE.ATTACK;
	bool doAttack=false;
	float oscDir=1.0f;
	int bigMouseIndex=-1;
	float powerupTime=0;
	float scaleSpeed=0.01f;
	bool didBigMouseMerge=false;
	float move_jump=0;
	float addScale=0;
	float moveScale=0;

	public int spturn=10000;	//任意必殺技に必要なターン数
	public int spturn_set=10000;	
	public int classNo=0;
	float move_delay=0;
	float shrink=0;
	float  toScale=0;
	Vector3 goBackPos=Vector3.zero;
	public int unit_index=-1;
	public bool attackFlag=false;
	public bool isBigMouse=false;
	public bool isJoinBig=false;	//合体ねずみか、
	int bigMouseStack=0;
	Vector3[] path;
	int pathi=0;
	bool isGetDamage;
	MOUSE_STATE afterMoveState;
	bool attackAnimStarted=false;
	float default_scale=0.3f;
	int attackLane;
	bool deadHide=false;
	MouseUnit mu;
	public bool isHero=false;
	bool attackFullRow;
	public Attacher PowerRing;
	public int MAX_POWR=10;
	int bad_stat_turn;
	GameObject badstatobj=null;
	public HeroMouse(){
	}

	public override void Step(){
		if(isGetDamage){
			hp-=Time.deltaTime*reduceSpeed;
			if(hp<=remainHP){
				hp=remainHP;
				isGetDamage=false;
				if(hp<=0){
					if(isBigMouse){
						GameCtrl.inst.heroctl.StartEndBigMouse();
					}else{
						gobj.animation.CrossFade(anim_name[ANIM_ID_DEAD],0.2f);
						cond=MOUSE_COND.DEAD;
						state=MOUSE_STATE.REMOVE;
						csound.SeReq(53);
						CleanBadStat();
					}
				}
			}
			updateHp();
		}
		switch(state){
		case MOUSE_STATE.HEAL:
			if(powerupTime==3){
				GameObject ob=GameObject.Instantiate(GamePrefabController.Load("Prefabs/special/magick/cure")) as GameObject;
				ob.transform.position=gobj.transform.position;
				heal(25);
				csound.SeReq(50);
			}
			powerupTime-=Time.deltaTime;
			if(powerupTime<=0){
				powerupTime=0;
				state=MOUSE_STATE.STANDING;
			}
			break;		
		case MOUSE_STATE.ADVANCE://前進
			break;
		case MOUSE_STATE.VICTORY:
			break;
		case MOUSE_STATE.STANDING://待機
			//何もしない
			break;
		case MOUSE_STATE.DEFEND:
			if(anims[ANIM_ID_DEFEND01].time>=anims[ANIM_ID_DEFEND01].length){
				state=MOUSE_STATE.STANDING;
				gobj.animation.CrossFade(anim_name[idle_anim],0.2f);
			}
			break;
		case MOUSE_STATE.DAMAGE:
			if(!isGetDamage){
				gobj.animation.CrossFade(anim_name[idle_anim],0.2f);
				state=MOUSE_STATE.STANDING;
			}else{
				if(anims[ANIM_ID_DAMAGE].time>=anims[ANIM_ID_DAMAGE].length){
					gobj.animation.CrossFade(anim_name[idle_anim],0.2f);
				}
			}
			break;
		case MOUSE_STATE.POWERUP:
			powerupTime-=Time.deltaTime;
			if(powerupTime<=0){
				if(doAttack){
					state=MOUSE_STATE.ATTACK;
					doAttack=false;
					attackAnimStarted=false;
					current_active_skill=(battleMode==BATTLE_MODE.ATTACK)?0:1;
					int loopc=(battleMode==BATTLE_MODE.ATTACK)?getAttackTimes():getSpecialAttackTimes();
					CharBase[] ctarget=new CharBase[10];
					int ctc=0;
					for(int i=0;i<10;i++){
						CharBase tg=getTarget(i);
						bool f=false;
						if(tg!=null){
							for(int j=0;j<ctc;j++){
								if(tg==ctarget[j]){//既に
									f=true;
									break;
								}
							}
							if(!f){
								ctarget[ctc++]=tg;
								if(ctc>=loopc){
									break;
								}
							}
						}else{
							break;
						}
					}
					if(ctc>0){
						CharBase tg=ctarget[0];
						skills[current_active_skill].SetTargetNum(ctc);
						for(int i=1;i<ctc;i++){
							skills[current_active_skill].AddTarget(ctarget[i]);
						}
						skills[current_active_skill].attack_anim_idx=(current_active_skill==0)?ANIM_ID_ATTACK:ANIM_ID_SPECIAL;
						skills[current_active_skill].initTarget(this,tg);
						attackLane|=(1 << (tg.GetLane()&31));
						if(battleMode==BATTLE_MODE.ATTACK){
							skills[current_active_skill].attackHt=attack_height;
						}
					}else{
						state=MOUSE_STATE.STANDING;
					}
					break;
				}else{
					powerupTime=0;
				}
			}
			if(powerupTime==0){
				state=MOUSE_STATE.STANDING;
			}
			break;
		case (MOUSE_STATE.ATTACK):
			if(skills[current_active_skill].skillActive()){
				//攻撃武器マルチターゲット対応
				attackRemain--;
				if(attackRemain==0){
					state=MOUSE_STATE.STANDING;
					updateHp();
					if(battleMode==BATTLE_MODE.ATTACK){attackMult=0;SetPowerDisp(false);}
					current_active_skill=-1;
				}else{
					state=MOUSE_STATE.POWERUP;
					doAttack=true;
				}
				battleMode=BATTLE_MODE.ATTACK;
			}
			break;
		case (MOUSE_STATE.JOIN):
			switch(join_step){
			case 1:
				csound.SeReq(17);
				HeroMouse leader=GameCtrl.inst.heroctl.GetLeader();
				GameCtrl.inst.beffect.HideMouseUI(lane);
				SetPowerRing(false,0);
				spturn=Random.Range(1+spturn_set/2,spturn_set);
				int bm_move_step=lane;
				if(lane==leader.lane){
					bm_move_step=4;//振り向くまで
					move_delay=(((float)bm_move_step)*0.2f)+0.5f;
					move_jump=7;
					leader.bigmouse_stack=0;
					
					Vector3 ofs=new Vector3(0,4,GameCtrl.inst.heroctl.heroZ()+5);
					HeroCtl.inst.bigMouseEmblem=GameObject.Instantiate(Resources.Load("Prefabs/special/bigmouseemblem") as GameObject,ofs,Quaternion.identity) as GameObject;
				}else if(leader.lane<lane){
					bm_move_step--;
					move_delay=((float)bm_move_step)*0.2f;
					move_jump=(bm_move_step==0)?0:3;
				}
				path=new Vector3[1];
				path[0]=new Vector3(0,((float)bm_move_step*0.3f),GameCtrl.inst.heroctl.battleLineZ-2);
				pathi=0;
				afterMoveState=MOUSE_STATE.JOIN;
				state=MOUSE_STATE.MOVE;
				move_speed=20.0f;//走る
				didBigMouseMerge=false;
				join_step++;
				break;
			case 2:
				HeroMouse led=GameCtrl.inst.heroctl.GetLeader();
				if(!didBigMouseMerge){
					didBigMouseMerge=true;
					led.BigMouseMerge(attackMult);
					attackMult=0;SetPowerDisp(false);
				
					if(led.bigmouse_stack==2){
						GameObject child = GameObject.Instantiate(GamePrefabController.Load("Prefabs/power/BigMouseImpact")) as GameObject;
						child.transform.position=new Vector3(0,0,GameCtrl.inst.heroctl.battleLineZ);
					}
				}
				if(led.bigmouse_stack==5){
					join_step++;
				}
				break;			
			case 3:
				HeroMouse le=GameCtrl.inst.heroctl.GetLeader();
				path=new Vector3[1];
				pathi=0;
				int ss=lane;
				if(lane==le.lane){
					ss=4;
					path[0]=new Vector3(0,((float)ss*0.1f),GameCtrl.inst.heroctl.battleLineZ);
					shrink=0;
					csound.SeReq(18,0.1f);
				}else{
					shrink=0.1f;
					if(le.lane<lane){
						ss--;
					}
					path[0]=new Vector3(0,((float)ss*0.2f),GameCtrl.inst.heroctl.battleLineZ);
				}
				afterMoveState=MOUSE_STATE.JOIN;
				state=MOUSE_STATE.MOVE;
				move_speed=10.0f;//走る
				move_jump=0;
				join_step++;
				le.bigmouse_stack=0;
				didBigMouseMerge=false;
				break;
			case 4:
				HeroMouse ler=GameCtrl.inst.heroctl.GetLeader();
				if(!didBigMouseMerge){
					ler.bigmouse_stack++;
					didBigMouseMerge=true;
					if(lane!=ler.lane){
						join_step++;
						state=MOUSE_STATE.STANDING;
					}else{
						join_step=100;
					}
				}
				if(ler.bigmouse_stack==5){
					if(ler.lane!=lane){
						RenderOff();
					}
					ler.state=MOUSE_STATE.JOIN;
				}
				break;
			case 5:
				
				for(int i=0;i<renders.Length;i++){
					renders[i].enabled=true;
				}
				if(spturn<=0){
					SpecialAttackEnable();
				}
				path=new Vector3[1];
				path[0]=GetBattlePosition();
				pathi=0;
				afterMoveState=MOUSE_STATE.STANDING;
				state=MOUSE_STATE.MOVE;
				move_speed=10.0f;//走る
				move_jump=5;
				break;
			case 100:
				join_step++;
				move_delay=0.3f;//x秒間回転
				toScale=gobj.transform.localScale.z - 0.05f;//縮む
				oscDir=1.0f;
				break;
			case 101:
				if(move_delay>0){
					move_delay-=Time.deltaTime;
					toScale+=0.5f*Time.deltaTime*oscDir;
					if(toScale>0.32f){
						oscDir=-1.0f;
					}
					if(toScale<0.27f){
						oscDir=1.0f;
					}
					gobj.transform.localScale=new Vector3(toScale,toScale,toScale);
				}else{
					toScale=0;
					state=MOUSE_STATE.STANDING;
					GameCtrl.inst.heroctl.GetLeader().InstBigMouse();
					break;
				}
				break;
			default:
				state=MOUSE_STATE.STANDING;
				break;
			}
			break;

			//ステップ１～５完。６へ

		case MOUSE_STATE.BIGMOUSE:
			if(join_step==6){//wait for scale
				toScale=0.9f;
				state=MOUSE_STATE.SCALE;
				afterMoveState=MOUSE_STATE.BIGMOUSE;
				join_step++;
				gobj.animation.CrossFade(anim_name[ANIM_ID_POWERUP],0.2f);
				gobj.animation.PlayQueued(anim_name[idle_anim]);
				//巨大化開始。
			}else if(join_step==7){
				shrink=0.0f;
				path=new Vector3[1];
				path[0]=new Vector3(0,0,GameCtrl.inst.heroctl.battleLineZ+2);
				pathi=0;
				afterMoveState=MOUSE_STATE.BIGMOUSE;
				state=MOUSE_STATE.MOVE;
				join_step++;
				GameCtrl.inst.camctrl.moveToBigMouse(GameCtrl.inst.heroctl.heroZ()+GameCtrl.inst.zcamdiff);
			}else if(join_step==8){
				GameCtrl.inst.camctrl.moveToBigMouse(GameCtrl.inst.heroctl.heroZ()+GameCtrl.inst.zcamdiff);
				GameCtrl.inst.gameWait=false;
				join_step++;
				state=MOUSE_STATE.STANDING;//計算が終わったら
				GameObject.Destroy(HeroCtl.inst.bigMouseEmblem);
				HeroCtl.inst.bigMouseEmblem=null;
			}else if(join_step==9){//つぶれる
				Vector3 toEdit=gobj.transform.localScale;
				toEdit.x-=Time.deltaTime*2;
				toEdit.y=toEdit.z=toEdit.x;
				gobj.transform.localScale=toEdit;
				if(toEdit.x<=0.3f){
					join_step++;
				}
			}else if(join_step==10){

				GameCtrl.inst.heroctl.EndBigMouse();
				//巨大化終了。
			}
			break;
		case MOUSE_STATE.SCALE:
			float rate=gobj.transform.localScale.z;
			if(rate!=toScale){
				if(rate<toScale){
					rate+=scaleSpeed;
					if(rate>toScale){
						rate=toScale;
					}
				}else{
					rate-=scaleSpeed;
					if(rate<toScale){
						rate=toScale;
					}
				}
			}
			gobj.transform.localScale=new Vector3(rate,rate,rate);				
			if(rate==toScale){
				state=afterMoveState;
				toScale=0;
			}
			break;
		case MOUSE_STATE.MOVE:	//前進後退
			if(move_delay>0){
				move_delay-=Time.deltaTime;
				gobj.transform.LookAt(new Vector3(path[pathi].x,gobj.transform.position.y,path[pathi].z));
			}else{
				goBackPos=gobj.transform.position;
				Vector3 dir=path[pathi]-gobj.transform.position;
				if(move_jump>0){
					dir.y+=move_jump;
					move_jump+=-0.2f;
				}
				float dist=dir.magnitude;
				dir.Normalize();
				float move_step=move_speed*Time.deltaTime;

				if(shrink!=0 || move_step<dist){
					gobj.transform.LookAt(new Vector3(path[pathi].x,gobj.transform.position.y,path[pathi].z));
					

					if(shrink==0){
						if(!gobj.animation.IsPlaying(anim_name[ANIM_ID_WALK])){
							gobj.animation.CrossFade(anim_name[ANIM_ID_WALK],0.2f);
						}
					}
					Vector3 t=gobj.transform.position+dir*move_step;
					if(t.y<0){
						t.y=0;
					}
					gobj.transform.position=t;
					if(shrink!=0){
						float toSC=gobj.transform.localScale.y;
						if(toSC>shrink){
							toSC-=0.7f*Time.deltaTime;
							gobj.transform.localScale=new Vector3(gobj.transform.localScale.x,toSC,gobj.transform.localScale.z);
						}else{
							shrink=0;
						}
					}

				}else{
					gobj.transform.position=path[pathi];
					pathi++;
					GameCtrl.inst.heroctl.battleLineZ=gobj.transform.position.z;
					if(pathi>=path.Length){//移動終了
						pathi=0;
						state=afterMoveState;
						SetPowerDisp(false);
						updateHp();
						gobj.animation.CrossFade(anim_name[idle_anim],0.2f);
						gobj.transform.localRotation=Quaternion.identity;
					}else{
						gobj.transform.LookAt(new Vector3(path[pathi].x,gobj.transform.position.y,path[pathi].z));
					}
				}
				GameCtrl.inst.beffect.UpdateMouse(this);
			}
			break;
		case MOUSE_STATE.REMOVE:
			if(!deadHide){
				if(anims[ANIM_ID_DEAD].time>=anims[ANIM_ID_DEAD].length){
					HeroCtl.inst.removeHero(lane);
				}
			}		break;
		}
	}
	public void RenderOff() {
		for(int i=0;i<renders.Length;i++){
		
			renders[i].enabled=false;
		}
	}
	public void destroy() {
		deadHide=true;
		PowerRing.gameObject.SetActiveRecursively(false);
		NumberCtl.inst.hidePowerNumber(lane);
		CleanBadStat();
	}
	public void destroyObjects() {
		GameObject.Destroy(gobj);
	}
	public override void Revive() {
		deadHide=false;
		remainHP=hp=getMaxHP();
		attackMult=0;
		state=MOUSE_STATE.STANDING;
		cond=MOUSE_COND.OK;
		SetPowerDisp(false);
		badstatus=-1;
		float rrz=GameCtrl.inst.rivalctl.NextRivalZ();
		float rz=rrz-(GameCtrl.RIVAL_ATTACK_DIST-4);
		float d=Mathf.Abs(rz-gobj.transform.position.z);
		if(d>0.01f && !UserDataCtrl.isBossStage){
			path=new Vector3[1];
			path[0]=new Vector3(gobj.transform.position.x,0,rz);
			pathi=0;
			state=MOUSE_STATE.MOVE;
			move_speed=10.0f;//走る
			move_jump=0;
			afterMoveState=MOUSE_STATE.STANDING;
			gobj.transform.LookAt(path[0]);
		}else{
			gobj.animation.Play(anim_name[idle_anim]);
			SetUpright();
		}
	}
	public void WalkTo(Vector3 pos1,Vector3 pos2){
		float d=Vector3.Distance(pos1,gobj.transform.position);
		if(d>0.00001f){
			path=new Vector3[2];
			path[0]=pos1;
			path[1]=pos2;
			pathi=0;
			state=MOUSE_STATE.MOVE;
			move_speed=10.0f;//走る
			move_jump=0;
			afterMoveState=MOUSE_STATE.STANDING;
			gobj.transform.LookAt(path[0]);
		}
	}
	void SetUpright() {
		Transform tr=gobj.transform.Find("Bip001");
		if(tr!=null){
			tr.localEulerAngles=new Vector3(270,90,0);
		}
	}
	public void Initialize(int idx,int dtype,int setMouseLevel=0) {
		switch(dtype){
		case 0://area mouse
			cdata=MouseInventory.getAreaMouseData(idx);
			mu=MouseInventory.getAreaSelectedMouse(idx);
			unit_index=mu.data_idx;
			isHero=false;//hero;
			break;
		case 1://hero
			cdata=HeroInventory.inst.getSelectedHeroData();
			mu=HeroInventory.inst.getSelectedHero();
			unit_index=HeroInventory.inst.getSelectedHeroIndex();
			isHero=true;//hero;
			cMotivation=mu.cMotivation;
			HeroInventory.inst.decreaseHeroMotivation(HeroInventory.inst.getSelectedHeroIndex());
			break;
		case 2://bigmouse
			if(idx==0){
				cdata=CharDataCtrl.inst.getMouseDataByName("BigMouse");
			}else{
				cdata=CharDataCtrl.inst.getMouseDataByName("BigMouseC1");
			}
			mu=null;//little mouse
			isHero=false;//hero;
			break;
		}
		MouseData md = cdata as MouseData;
		index=idx;
		lane=idx;
		
		gobj=GameObject.Instantiate(Resources.Load("mouse/"+cdata.cname)) as GameObject;//mchwkr2001_C1
		gobj.name=cdata.cname+idx;
		gobj.transform.parent=GameObject.Find("unit_obj").transform;
		gobj.transform.localScale=new Vector3(0.35f,0.35f,0.35f);
		bigMouseIndex=idx;
		anims=new AnimationState[ANIM_ID_MAX];
		anim_name=new string[ANIM_ID_MAX];
		
		renders=gobj.GetComponentsInChildren<Renderer>();
		int c=0;
		foreach(AnimationState aa in gobj.animation){
			anims[c]=aa;
  			anim_name[c]=anims[c].name;
			c++;
		}
		
		anims[ANIM_ID_IDLE].wrapMode = WrapMode.Loop;
		anims[ANIM_ID_WALK].wrapMode = WrapMode.Loop;
		anims[ANIM_ID_DAMAGE].wrapMode=WrapMode.ClampForever;
		anims[ANIM_ID_POWERUP].wrapMode=WrapMode.Once;
		anims[ANIM_ID_WEAK].wrapMode=WrapMode.Loop;
		anims[ANIM_ID_VICTORY].wrapMode=WrapMode.Once;
		anims[ANIM_ID_ATTACK].wrapMode = WrapMode.ClampForever;
		anims[ANIM_ID_DEAD].wrapMode = WrapMode.ClampForever;
		anims[ANIM_ID_DEFEND01].wrapMode=WrapMode.ClampForever;
		anims[ANIM_ID_SPECIAL].wrapMode=WrapMode.ClampForever;
		idle_anim=ANIM_ID_IDLE;
		animate(idle_anim,0);
		
		GameObject cobj=(GameObject)GameObject.Instantiate(GamePrefabController.Load("Prefabs/charge"));
		charge=cobj.GetComponent<FireChargeController>();
		charge.StopCharge();
		charge.gameObject.transform.parent=gobj.transform;
		charge.gameObject.SetActiveRecursively(false);
		
		GameObject prefab=GameObject.Instantiate(GamePrefabController.Load("Prefabs/PowerRingP")) as GameObject;
		PowerRing=prefab.GetComponentInChildren(typeof(Attacher)) as Attacher;
		prefab.transform.parent=gobj.transform;
		PowerRing.gameObject.SetActiveRecursively(false);
		
		
		if(mu==null){
			level=setMouseLevel;
			classNo=0;
		}else{
			level=mu.level;
			classNo=mu.getClassNumber();
		}
		hp=getMaxHP();
		MouseATB li = md.cATB[level] as MouseATB;
		spturn_set=li.spturn;
		switch(cMotivation){
		case MOTIVATION.GENKI:
			spturn_set=(int)(spturn_set*0.9f);
			break;
		case MOTIVATION.TIRED:
			spturn_set=(int)(spturn_set*1.5f);
			break;
		case MOTIVATION.SHINDOI:
			spturn_set=(int)(spturn_set*2.0f);
			break;
		}
		spturn=Random.Range(1+spturn_set/2,spturn_set);//必殺技準備
		remainHP=hp;
		
		
		join_step=0;

		skills=new SkillBase[2];
		//基本攻撃
		skills[0]=SkillManager.inst.getSkill(cdata.attack_type);
		//必殺攻撃
		skills[1]=SkillManager.inst.getSkill(cdata.skill_idx);

	}
	

	public void AddAttack(float mult,bool fullRow) {
		attackFullRow=fullRow;
		if(badstatus==3){//stun
			state=MOUSE_STATE.STANDING;
			return;
		}
		attackMult+=mult;
		if(state==MOUSE_STATE.STANDING || state==MOUSE_STATE.WAIT){
			gobj.animation.CrossFade(anim_name[ANIM_ID_POWERUP],0.2f);
			gobj.animation.PlayQueued(anim_name[ANIM_ID_IDLE]);
		}
	}
	public void Victory() {
		if(cond!=MOUSE_COND.DEAD){
			state=MOUSE_STATE.VICTORY;
			gobj.animation.CrossFade(anim_name[ANIM_ID_VICTORY],0.2f);
			gobj.animation.PlayQueued(anim_name[ANIM_ID_IDLE]);
		}
		CleanBadStat();
	}
	
	//攻撃力ゲージを設定
	public void SetPowerDisp(bool reset) {
		float val=0;
		if(!reset){
			val=attackMult;
			if(val>MAX_POWR){
				val=MAX_POWR;
			}
			val/=(float)MAX_POWR;
		}
		GameCtrl.inst.beffect.UpdatePower(index,cdata.element,val);
	}
	//攻撃力ゲージを設定
	public void SetPowerRing(bool vis,float alph) {
		if(vis){
			PowerRing.gameObject.SetActiveRecursively(true);
			PowerRing.color=(cdata.element);
			PowerRing.Alpha=alph;
		}else{
			PowerRing.gameObject.SetActiveRecursively(false);
		}
	}
	

	//ジュエル装着前の溜め攻撃
	public void JewelCharge() {
		if(attackMult>0){
			gobj.animation.CrossFade(anim_name[ANIM_ID_POWERUP],0.2f);
			gobj.animation.PlayQueued(anim_name[ANIM_ID_IDLE],QueueMode.CompleteOthers);
			ChargeAttack();
			SetPowerDisp(false);
		}

	}
	
	public override int GetLane() {
		return lane;
	}
	
	//攻撃力溜め込み
	public void ChargeAttack() {
		if(state!=MOUSE_STATE.STANDING && state!=MOUSE_STATE.WAIT){
			return;
		}
		if(badstatus==3){//stun
			state=MOUSE_STATE.STANDING;
			return;
		}
		Charging();
		doAttack=false;
		if(powerupTime==0){
			//パワーアップからすぐに動かすとパワーが開放されないことあり。（肩から手が離れない。）
			if(!charge.gameObject.active){
				charge.StopCharge();
			}
			powerupTime=0.35f;
		}
		state=MOUSE_STATE.POWERUP;
		SetPowerDisp(false);
	}
	
	public override void updateHp() {
		if(cond!=MOUSE_COND.DEAD){
			float rt=(hp)/getMaxHP();
		#if !UNITY_FLASH
			GameCtrl.inst.beffect.UpdateHp(index,rt);
		#endif
		}
	}
	
	public override void doDefense() {
		if(battleMode==BATTLE_MODE.DEFEND && attackMult>0){
			gobj.animation.CrossFade(anim_name[ANIM_ID_DEFEND01],0.2f);
			GameObject.Instantiate(GamePrefabController.Load("Prefabs/ShieldP"),gobj.transform.position,Quaternion.identity);
		}
	}
	public override void AddDamage(float dmg, DAMAGE_TYPE dtype=DAMAGE_TYPE.HIT_MOUSE) {
		if(cond==MOUSE_COND.DEAD){
			return;
		}
		if(hp<=0){//hp=0のやられている状態で攻撃してくる場合がある。
			return;
		}
		if(battleMode==BATTLE_MODE.DEFEND && attackMult>0){
			dmg-=attackMult*getDefense();
			if(dmg<0){
				dmg=0;
			}
			attackMult=0;
		}
		dmg*=influenceDefense;//防御状態影響

		DamageNOCtrl.inst.setDamage(gobj.transform.position,(int)(dmg*10), dtype);
		if(dtype==DAMAGE_TYPE.POISON){
			GameObject.Instantiate(GamePrefabController.Load("Prefabs/special/magick/poisontake"),gobj.transform.GetChild(0).position+Vector3.up*1.5f,Quaternion.identity);
		}
		
		if(dmg>0){//攻撃力が０なら画面を震わせない。
			GameCtrl.inst.BoardShake(0.5f);
			
		}
		isGetDamage=true;
		reduceSpeed=dmg/(0.5f);//0.5秒で減らす
		remainHP-=dmg;
		if(remainHP<0){
			remainHP=0;
			reduceSpeed=hp/(0.5f);//0.5秒で減らす
		}		
		if(reduceSpeed<2){
			reduceSpeed=2;
		}
		if(battleMode!=BATTLE_MODE.DEFEND || attackMult==0){
			gobj.animation.CrossFade(anim_name[ANIM_ID_DAMAGE],0.2f);
			gobj.animation.PlayQueued(anim_name[ANIM_ID_IDLE],QueueMode.CompleteOthers);
			state=MOUSE_STATE.DAMAGE;
		}else{
			SetPowerDisp (false);
			state=MOUSE_STATE.DEFEND;
		}

	}
	public void Advance() {
		float rrz=GameCtrl.inst.rivalctl.NextRivalZ();
		float rz=rrz-(GameCtrl.RIVAL_ATTACK_DIST-2);
		if(rz!=0 && rrz!=2147483647){
			path=new Vector3[1];
			if(isBigMouse){
				path[0]=new Vector3(gobj.transform.position.x,0,rz);
			}else{
				path[0]=new Vector3(gobj.transform.position.x,0,rz);
			}
			pathi=0;
			state=MOUSE_STATE.MOVE;
			move_speed=10.0f;//走る
			move_jump=0;
			afterMoveState=MOUSE_STATE.STANDING;
			gobj.transform.LookAt(path[0]);
		}
	}
	void ExecuteAttack() {//unused
		RivalCat target=GameCtrl.inst.rivalctl.GetRandomTarget(gobj.transform.position.z,10);
		if(target!=null){
			target.AddDamage(attackMult*getAttackPow(),DAMAGE_TYPE.HIT_CAT);
			attackMult=0;
		}
	}

	public void Attack() {
		if(cond==MOUSE_COND.DEAD){
			return;
		}
		if(badstatus==3){//stun
			state=MOUSE_STATE.STANDING;
			return;
		}
		battleMode=BATTLE_MODE.ATTACK;
		if(attackMult>0){
			state=MOUSE_STATE.POWERUP;
			doAttack=true;
			attackLane=0;
			attackRemain=1;
			GameCtrl.inst.AttackFade();
		}
	}
	
	//次の行動に移っても良い状態
	public bool IsReady() {
		return state==MOUSE_STATE.STANDING || deadHide || state==MOUSE_STATE.VICTORY;
	}

	void Charging() {
		GameObject child = GameObject.Instantiate(GamePrefabController.Load("Prefabs/SCharge")) as GameObject;
		SCharge sc=child.GetComponent<SCharge>();
		sc.color=cdata.element;
		child.transform.parent=gobj.transform;
		sc.transform.localPosition=new Vector3(0,5,0);
	}
	
	/**
	 * @brief 戦闘時の位置座標を返す。
	 * @detail 戦闘時の位置座標を返す。
	 * @return 戦闘時に配置する座標
	 */
	public Vector3 GetBattlePosition() {
		return new Vector3(-3.934422f+lane*2.1f,0,GameCtrl.inst.heroctl.battleLineZ);
	}
	
	public override bool reduceHPinProgress() {
		return isGetDamage;
	}
	public int getTurnCount() {
		MouseATB li = cdata.cATB[level] as MouseATB;
		return li.puzzle_turns;
	}
	
	public override float getSkillPow(){
		float retpow=cdata.cATB[level].special_power;
		switch(cMotivation){
		case MOTIVATION.GENKI:
			retpow*=1.2f;
			break;
		case MOTIVATION.TIRED:
			retpow*=0.5f;
			break;
		case MOTIVATION.SHINDOI:
			retpow*=0.3f;
			break;
		}
		return retpow;
	}
	

	public override float getAgility(){
		float retpow=cdata.cATB[level].agility*influenceAgility;
		switch(cMotivation){
		case MOTIVATION.GENKI:
			retpow*=1.1f;
			break;
		case MOTIVATION.TIRED:
			retpow*=0.7f;
			break;
		case MOTIVATION.SHINDOI:
			retpow*=0.3f;
			break;
		}
		return retpow;
	}
	/**
	 * @brief 攻撃力を返す。
	 * @detail 攻撃力を返す。
	 * @return 攻撃力
	 */
	public override float getAttackPow() {
		if(current_active_skill==1){
			return getSkillPow()*influenceAttack;
		}else{
			float retpow=attackMult*influenceAttack*cdata.cATB[level].attack_power;
			switch(cMotivation){
			case MOTIVATION.GENKI:
				retpow*=1.2f;
				break;
			case MOTIVATION.TIRED:
				retpow*=0.5f;
				break;
			case MOTIVATION.SHINDOI:
				retpow*=0.3f;
				break;
			}
			return retpow;
		}
	}

	public override CharBase getTarget(int ntime) {
		CharBase result=null;
		bool isMouseSkill=SkillManager.IsTeamSkill(cdata.skill_idx);
		bool isMouseDeadSkill=SkillManager.IsTeamDeadSkill(cdata.skill_idx);
		bool maahuri=true;
		if(badstatus==2){//魅了
			if(!(battleMode==BATTLE_MODE.SPECIAL && isMouseSkill)){
				maahuri=false;
			}
		}else{
			if(battleMode==BATTLE_MODE.SPECIAL && isMouseSkill){
				maahuri=false;
			}
		}
		if(battleMode==BATTLE_MODE.SPECIAL && isMouseDeadSkill){
			result=GameCtrl.inst.heroctl.GetRandomDeadMember();
			if(result==null && ntime==0){
				spturn=0;
				SetPowerRing(true,1.0f);
			}
		}else
		if(maahuri){
			if(ntime==0 && GameCtrl.inst.attackCatTarget!=null &&GameCtrl.inst.attackCatTarget.IsReady()){
				result=GameCtrl.inst.attackCatTarget;
			}else{
				result=GameCtrl.inst.rivalctl.GetRandomTarget(gobj.transform.position.z,GameCtrl.RIVAL_ATTACK_DIST);
			}
		}else{
			if(cdata.skill_idx==3){//mlief
				result=HeroCtl.inst.GetMouseByHealth(ntime);
			}else{
				if(Random.Range(0,100)<20){//20%
					return this;
				}
				result=HeroCtl.inst.GetRandomTarget();
			}
		}
		return result;
	}
	public override CHAR_TYPE getCharType() {
		return CHAR_TYPE.MOUSE;
	}
	public void BigMouseMerge(float amt) {
		attackMult+=amt;
		addScale+=0.2f;
		bigmouse_stack++;
	}
	public void JoinBigMouse() {
		state=MOUSE_STATE.JOIN;
		join_step=1;
		isJoinBig=true;
		CleanBadStat();
	}
	public void UnJoinBigMouse() {
		state=MOUSE_STATE.JOIN;
		join_step=5;
		isJoinBig=false;
		gobj.transform.localScale=new Vector3(default_scale,default_scale,default_scale);
	}
	public void InitBigMouse(float attck) {
		state=MOUSE_STATE.BIGMOUSE;
		isBigMouse=true;
		join_step=6;
		attackMult=attck;
		lane=5;
		index=5;
		hp=getMaxHP();
		remainHP=hp;
	}
	public void SetBigMouse() {
		state=MOUSE_STATE.BIGMOUSE;
		join_step=0;
		addScale=0;
		isJoinBig=true;
		GameCtrl.inst.beffect.HideMouseUI(lane);
		bigMouseStack=0;
	}
	public void InstBigMouse() {
		GameCtrl.inst.heroctl.InstantiateBigMouse(((MouseData)cdata).classNo,gobj.transform,attackMult,level);
		attackMult=0;
		SetPowerDisp(false);
		csound.SeReq(19);
	}
	
	public void UnSetBigMouse() {
		state=MOUSE_STATE.BIGMOUSE;
		join_step=9;
		CleanBadStat();
	}
	
	//必殺技実行
	public void DoSpecialAttack() {
		if(cdata.skill_idx==0 || badstatus==3){
			state=MOUSE_STATE.STANDING;
			return;
		}
		if(IsReady() && spturn<=0){
			battleMode=BATTLE_MODE.SPECIAL;
			state=MOUSE_STATE.POWERUP;
			doAttack=true;
			attackRemain=1;
			spturn=spturn_set;
			SetPowerRing(false,0);
		}
	}
	//行動可能を音とリングとアニメで示す
	public void SpecialAttackEnable() {
		if(cdata.skill_idx!=0){
			SetPowerRing(true,1);
		}
	}
	private void CleanBadStat() {
		if(badstatobj!=null){
			GameObject.Destroy(badstatobj);
			badstatobj=null;
		}
		bad_stat_turn=0;
		badstatus=-1;
	}
	
	public override void HealStatus() {
		CleanBadStat();
		idle_anim=ANIM_ID_IDLE;
		gobj.animation.CrossFade(anim_name[idle_anim],0.2f);
	}
	
	public void OnTurn() {
		if(badstatus==3){//stun
			bad_stat_turn++;
			if(bad_stat_turn>2){
				CleanBadStat();
				idle_anim=ANIM_ID_IDLE;
				gobj.animation.CrossFade(anim_name[idle_anim],0.2f);
			}
		}
	}
	public override bool DoItem(int itemtype) {
		if(IsReady()){
			if(itemtype==3){//heal
				state=MOUSE_STATE.HEAL;
				powerupTime=3;
				csound.SeReq(27);
			}else if(itemtype==5){//demage heal
				if(badstatus==1){//poison
					CleanBadStat();
					
					GameObject ob=GameObject.Instantiate(GamePrefabController.Load("Prefabs/special/magick/cure")) as GameObject;
					ob.transform.position=gobj.transform.position;
					csound.SeReq(29);
				}else{
					return false;
				}
			}else if(itemtype==4){//stun recovery
				if(badstatus==3){//stun
					CleanBadStat();
					idle_anim=ANIM_ID_IDLE;
					gobj.animation.CrossFade(anim_name[idle_anim],0.2f);
					csound.SeReq(27);
				}else{
					return false;
				}
			}
			return true;
		}
		return false;
		
	}
	
	public override void SetBadStat(int s) {
		CleanBadStat();
		badstatus=s;
		bad_stat_turn=0;
		switch(badstatus){
		case 1://poison
			badstatobj=GameObject.Instantiate(GamePrefabController.Load("Prefabs/special/magick/poison")) as GameObject;
			badstatobj.transform.parent=gobj.transform;
			badstatobj.transform.localPosition=new Vector3(0,3,3);
			break;
		case 3://stun
			idle_anim=ANIM_ID_WEAK;
			gobj.animation.CrossFade(anim_name[idle_anim],0.2f);
			badstatobj=GameObject.Instantiate(GamePrefabController.Load("Prefabs/special/item/StunRingP")) as GameObject;
			badstatobj.transform.parent=gobj.transform;
			badstatobj.transform.localPosition=new Vector3(0,5,0);
			
			GameObject ss=GameObject.Instantiate(GamePrefabController.Load("Prefabs/special/explode/bindhit")) as GameObject;
			ss.transform.parent=gobj.transform;
			ss.transform.localPosition=new Vector3(0,4,2);
			
			break;
		case 2://charm
			badstatobj=GameObject.Instantiate(GamePrefabController.Load("Prefabs/special/item/charmed")) as GameObject;
			badstatobj.transform.parent=gobj.transform;
			badstatobj.transform.localPosition=new Vector3(0,3,-3);
			csound.SeReq(26);
			break;
		}
	}
}
