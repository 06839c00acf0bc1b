/*
 * A ViolinPlaySkill with a 3 second effect wait and its own sound. Each target gets the violin's
 * agility multiplier plus a heal equal to the attacker's attack power, and a mouse attacker also
 * sets the agility modifier.
 */
using UnityEngine;

public class GuitarPlaySkill : ViolinPlaySkill {
	public GuitarPlaySkill():base(){}
	public override int getSE()
	{
		return 13;
	}
	
	public override float getEffectTime()
	{
		return 3f;
	}
	
	public override void execResult()
	{
		
		target.InfluenceAgility(1f+attacker.getAttackPow()/100f);
		target.heal(attacker.getAttackPow());
		
		if( numTargets >1){
			for( int ix=0; ix<numTargets-1; ix++){
				otherTargets[ix].InfluenceAgility(1f+attacker.getAttackPow()/100f);
				otherTargets[ix].heal(attacker.getAttackPow());
			}
		}
		
		if(attacker.getCharType() == CHAR_TYPE.MOUSE)
		{
			GameCtrl.inst.puzzle.SetMod(MOD_NAME.AGILITY);
		}
	}
	
}
