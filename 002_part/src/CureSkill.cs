/*
 * Heals the main target and every extra target by the attacker's attack power, 2.5 seconds after
 * the cure effect has spawned.
 */
using UnityEngine;

public class CureSkill : EffectSkill {
	public CureSkill():base(){}
	public override float getEffectTime()
	{
		return 2.5f;
	}
	public override string getEffectName()
	{
		effectSelf = true;
		return "Prefabs/special/magick/cure";
	}

	public override int getSE()
	{
		return 50;
	}

	public override void execResult()
	{

		target.heal(attacker.getAttackPow());
		if( numTargets >1){
			for( int ix=0; ix<numTargets-1; ix++){
				otherTargets[ix].heal(attacker.getAttackPow());				
			}
		}
	}
}
