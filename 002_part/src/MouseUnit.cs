/*
 * Holds a unit's level, selection flag and motivation, plus the data and per-level attribute row
 * that are looked up by data_idx. The stat getters read the cached row, so update must run after
 * data_idx or level is changed directly. setLevel clamps level to 0..maxLevel-1, while addLevel
 * only caps the top, and both refresh the row themselves.
 */
using UnityEngine;

public class MouseUnit : CharUnit
{
	public int level;
	public bool isSelected;
	
	protected MouseData mdata;
	protected MouseATB matb;
	
	/// <summary>
	/// Multiplier sets for attack, special turn, agility and HP, one set per motivation. This class
	/// does not apply them itself.
	/// </summary>
	public const float MOTIV_SHINDOI_ATTACK = 0.30f;
	public const float MOTIV_SHINDOI_SPTURN = 2.00f;
	public const float MOTIV_SHINDOI_AGILITY = 0.30f;
	public const float MOTIV_SHINDOI_HP		= 0.35f;
	
	public const float MOTIV_TIRED_ATTACK	= 0.50f;
	public const float MOTIV_TIRED_SPTURN	= 1.50f;
	public const float MOTIV_TIRED_AGILITY	= 0.70f;
	public const float MOTIV_TIRED_HP		= 0.70f;
	
	public const float MOTIV_GENKI_ATTACK	= 1.20f;
	public const float MOTIV_GENKI_SPTURN	= 0.90f;
	public const float MOTIV_GENKI_AGILITY	= 1.10f;
	public const float MOTIV_GENKI_HP		= 1.10f;
	
	public MOTIVATION cMotivation = MOTIVATION.FUTSU;

	public virtual void update()
	{
		mdata = CharDataCtrl.inst.getMouseData(data_idx);
		matb = (MouseATB)mdata.cATB[level];
	}
	
	public void setLevel(int n)
	{
		level = n;
		// With maxLevel 10, setLevel(12) stores 9 and setLevel(-1) stores 0.
		if(level + 1 > mdata.maxLevel)
		{
			level = mdata.maxLevel - 1; 
		}
		else if(level < 0)
		{
			level = 0; 
		}
		matb = (MouseATB)mdata.cATB[level];
	}
	
	public void addLevel(int n)
	{
		level += n;
		if(level + 1 > mdata.maxLevel)
		{
			// A negative n can push level below zero here, since only the upper bound is checked.
			level = mdata.maxLevel - 1; 
		}
		matb = (MouseATB)mdata.cATB[level];
	}
	
	
	
	public int getDataIndex()
	{
		return data_idx;
	}
	
	public MouseData getData()
	{
		return mdata;
	}
	
	public MouseATB getATB()
	{
		return matb;
	}
	
	public int getMaxLevel()
	{
		return mdata.maxLevel;
	}

	public bool isLevelMax()
	{
		// The top level is maxLevel-1, so level 9 of maxLevel 10 counts as maxed.
		return level+1 >= mdata.maxLevel;
	}
	
	public string getName()
	{
		return mdata.cname;
	}
	public string getDescription()
	{
		return mdata.description;
	}
	public int getElement()
	{
		return mdata.element;
	}
	public int getAttackType()
	{
		return mdata.attack_type;
	}
	public int getSkillIndex()
	{
		return mdata.skill_idx;
	}
	public float getMaxHP()
	{
		return matb.max_hp;
	}
	public float getAttackPower()
	{
		return matb.attack_power;
	}
	public int getAttackTime()
	{
		return matb.attack_time;
	}

	public float getSpecialPower()
	{
		return matb.special_power;
	}
	public int getSpecialTime()
	{
		return matb.special_time;
	}
	public int getAgility()
	{
		return matb.agility;
	}
	public int getDefense()
	{
		return matb.defense;
	}

	public int getCriticalRate()
	{
		return matb.cri_rate;
	}
	public int getPuzzleTurn()
	{
		return matb.puzzle_turns;
	}
	public int getEnergy()
	{
		return matb.energy;
	}
	public int getSpecialTurn()
	{
		return matb.spturn;
	}
	public int getClassNumber()
	{
		return mdata.classNo;
	}
	public int getFruitReq()
	{
		return mdata.fruit_require;
	}
}
