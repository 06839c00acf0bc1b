/*
 * A WhisperSkill that, instead of binding, deals the attacker's skill power to every target, then
 * explodes all rocks through the jewel controller. It spawns no attacker effect.
 */
using UnityEngine;

public class LionRoarSkill : WhisperSkill {
	public LionRoarSkill():base(){}
	public override void execResult()
	{
		float power = attacker.getSkillPow();
		target.AddDamage(power,DAMAGE_TYPE.HIT_CAT);
		if( numTargets >1){
			for( int ix=0; ix<numTargets-1; ix++){
				otherTargets[ix].AddDamage(power,DAMAGE_TYPE.HIT_CAT);
			}
		}
		GameCtrl.inst.jewelctl.ExplodeRockAll();
	}
	public override int getSE()
	{
		return 64;
	}

	public override string getAttackerEffect()
	{
		return null;
	}
}
