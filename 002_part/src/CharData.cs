/*
 * Per-level character stats and getters that read them. Each CharData keeps a list of CharATB stat
 * blocks, and MouseData's getters use the level as an index into that list. Mouse-only fields such
 * as turns and energy come from entries that must be MouseATB. Required experience is looked up
 * through CharDataCtrl by classNo.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharATB
{
	public float max_hp;
	public float attack_power;

	public int attack_time;

	public float special_power;

	public int special_time;
	public int defense;
	public int agility;

	public int cri_rate;
}

public class MouseATB : CharATB
{
	public int puzzle_turns;
	public int energy;
	public int spturn;
	public int cost;
}


public abstract class CharData {

	public string cname;
	
	public string	description;
		
	public int		element;
	public int	attack_type;
	public int 	skill_idx;
	
    /// <summary>
    /// One stat block per level; an index outside 0 to Count-1 throws ArgumentOutOfRangeException.
    /// </summary>
    public List<CharATB> cATB;
}

public class MouseData : CharData {
	public int maxLevel;
	public int nextLevelMouseIdx;
	public int fruit_require;
	public int bigMouseIndex;
	public int classNo;
	
	/// <summary>
	/// The cast throws InvalidCastException if this level's entry is a plain CharATB.
	/// </summary>
	public int getTurns(int level) {
		return ((MouseATB)cATB[level]).puzzle_turns;
	}
	
	public float getAttackPower(int level) {
		return cATB[level].attack_power;
	}
	
	public int getAttackTime(int level) {
		return cATB[level].attack_time;
	}
	
	public float getSpecialPower(int level) {
		return cATB[level].special_power;
	}
	
	public int getSpecialTime(int level) {
		return cATB[level].special_time;
	}

	/// <summary>
	/// defense is stored as an int and comes back widened to float.
	/// </summary>
	public float getDef(int level) {
		return cATB[level].defense;
	}
	
	public float getMaxHP(int level) {
		return cATB[level].max_hp;
	}
	
	public int getAgility(int level) {
		return cATB[level].agility;
	}

	public int getCriticalRate(int level) {
		return cATB[level].cri_rate;
	}

	
	/// <summary>
	/// Depends on classNo and the level, not on cATB.
	/// </summary>
	public int getReqExp(int level) {
		return CharDataCtrl.inst.getExpTable(classNo, level);
	}
	
	public int getSeedRequire() {
		return fruit_require;
	}
	
	public int getEnergy(int level) {
		return ((MouseATB)cATB[level]).energy;
	}
}

public class HeroData : MouseData {
	
}

public  class CatData : CharData {	
	public int		exp_reward;		//Exp reward when defeat the enemy 
	public int		gold_reward;		//Gold reward when defeat the enemy 
	
	public int turn_min;				//Appeared interval (min)の短い方 
	public int turn_max;				//Appeared interval (max)の長い方 


}
