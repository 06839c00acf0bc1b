/*
 * Defines the shared state and stat rules for a battle character, leaving stepping, damage,
 * targeting and lane to subclasses. Stat getters read the table row cdata.cATB[level], and some
 * also apply the influence multipliers or the motivation scaling. heal and the poison tick take
 * their amounts from the motivation-scaled max HP.
 */
using UnityEngine;

public abstract class CharBase
{
	/// <summary>
	/// Multipliers that the Influence methods compound and InfluenceClear resets to 1. Of the
	/// three, only getAgility applies one in this class.
	/// </summary>
	public float influenceAttack = 1;
	public float influenceDefense = 1;
	public float influenceAgility = 1;
	public int index;
	public GameObject gobj;
	protected CharData cdata;

	public MOTIVATION cMotivation = MOTIVATION.FUTSU;
	

	public float hp;
	protected float remainHP;
	protected float reduceSpeed;

	public int idle_anim;
	public int level;
	/// <summary>
	/// -1 means no status. StartAttack reacts to 1, while charm and bind only pass 2 and 3 to
	/// SetBadStat, which does nothing unless overridden.
	/// </summary>
	public int badstatus = -1;	//1:poison 2:charm 3:bind
	
	protected int current_active_skill = -1;

	public AnimationState[] anims;

	public string[] anim_name;	
	
	protected SkillBase[] skills;

	protected CharBase(){ //allow override constructor
	}

	public void InfluenceAttack(float pct)
	{
		// Calls compound: two calls with 0.5 leave 0.25 until InfluenceClear.
		influenceAttack *= pct;
	}
	
	
	public void InfluenceDefense(float pct)
	{
		influenceDefense *= pct;
	}
	
	
	public void InfluenceAgility(float pct)
	{
		influenceAgility *= pct;
	}


	public void InfluenceClear()
	{
		influenceAttack = influenceDefense = influenceAgility = 1;
	}
	
	
	
	public abstract void Step();
	
	public abstract void AddDamage(float dmg, DAMAGE_TYPE dtype = DAMAGE_TYPE.HIT_MOUSE);

	public abstract bool reduceHPinProgress();

	public virtual void doDefense(){

	}

	public virtual void StartAttack(){
		// Poison costs 10% of the scaled max HP each time an attack starts, e.g. 100 for a max of
		// 1000, applied through the subclass AddDamage.
		if(badstatus == 1){
			float poison_dmg = getMaxHP()*.1f;
			AddDamage(poison_dmg, DAMAGE_TYPE.POISON);
		}
	}

	public virtual float getSkillPow(){
		return cdata.cATB[level].special_power;
	}
	
	
	public abstract float getAttackPow();

	
	public abstract CHAR_TYPE getCharType();
	
	
	public virtual void SetBadStat(int s)
	{
	}	
	
	public virtual int GetCoinReward()
	{
		return 0;
	}
	
	public virtual bool IsAppear()
	{
		return true;
	}

	public abstract void updateHp();
	
	public virtual bool DoItem(int itemtype)
	{
		return false;
	}
	
	//Status
	
	public void charm()
	{
		SetBadStat(2);
	}
	
	public void bind()
	{
		SetBadStat(3);
	}
	
	public virtual void HealStatus(){
		
	}
	public virtual void Revive(){	//condition dead->ok
		
	}
	
	//---------------------------------------
	
	public void heal(float h)
	{
		// h is a percent of max HP: h=20 with max 500 heals 100, and the popup shows 1000 because
		// it multiplies by 10. hp is then capped at max.
		float per = h/100;
		float mh = getMaxHP();
		float pm = mh * per;
		DamageNOCtrl.inst.setDamage(gobj.transform.position,(int)(pm*10.0f),DAMAGE_TYPE.HEAL);
		
		hp += pm;
		
		if(hp > getMaxHP()) hp = getMaxHP();
		
		// remainHP is matched to hp before the subclass updateHp runs.
		remainHP = hp;
		
		updateHp();
	}
	
	public void animate(int idx, float fade=0){
		
		// A positive fade blends over that many seconds; zero or less switches at once.
		if(fade > 0){
			gobj.animation.CrossFade(anim_name[idx],fade);
		}else{
			gobj.animation.Play(anim_name[idx]);
		}
		
	}
	
	public void setPos(Vector3 v){
		gobj.transform.position = v;	
	}
	
	public abstract int GetLane();

	public abstract CharBase getTarget(int ntime);
	
	public int getAttackTimes(){
		return cdata.cATB[level].attack_time;
	}
	
	public int getSpecialAttackTimes(){
		return cdata.cATB[level].special_time;
	}

	public virtual float getAgility(){
		return cdata.cATB[level].agility*influenceAgility;
	}
	
	public int getCriRate(){
		return cdata.cATB[level].cri_rate;
	}
	
	public int getElement(){
		return cdata.element;
	}
	
	public virtual float getMaxHP(){
		// Motivation scales the level's base: 1000 becomes 1100 for GENKI, 700 for TIRED and 350
		// for SHINDOI, and other values leave it as is.
		float mhp = cdata.cATB[level].max_hp;
		switch(cMotivation){
		case MOTIVATION.GENKI:
			mhp *= 1.1f;
			break;
		case MOTIVATION.TIRED:
			mhp *= 0.7f;
			break;
		case MOTIVATION.SHINDOI:
			mhp *= 0.35f;
			break;
		}
		return mhp;
	}
	
	public int getDefense(){
		return cdata.cATB[level].defense;
	}
	
	public int getSpecialSkillIndex(){
		return cdata.skill_idx;
	}
	
	
}
