/*
 * A CureSkill that uses the monk cure effect. Each target is healed by the attacker's attack power
 * and then has HealStatus called on it.
 */
using UnityEngine;

public class MonkHealSkill : CureSkill {
	public MonkHealSkill():base(){}
	public override float getEffectTime()
	{
		return 2.5f;
	}
	public override string getEffectName()
	{
		effectSelf = true;
		return "Prefabs/special/magick/monkcure";
	}
	
	public override int getSE()
	{
		return 50;
	}
	
	public override void execResult()
	{
		
		target.heal(attacker.getAttackPow());
		target.HealStatus();
		if( numTargets >1){
			for( int ix=0; ix<numTargets-1; ix++){
				otherTargets[ix].heal(attacker.getAttackPow());
				otherTargets[ix].HealStatus();
			}
		}
	}
	/// <summary>
	/// The effect stays at the target's own height.
	/// </summary>
	protected override float GetYUp()
	{
		return 0;
	}

}
