/*
 * An EffectSkill that plays the violin effect near the attacker and shows the influence effect on
 * each target. Two seconds after that effect spawns, it raises every target's agility by a
 * multiplier that grows with the attacker's attack power.
 */
using UnityEngine;

public class ViolinPlaySkill : EffectSkill {
	public ViolinPlaySkill():base(){}
	public override float getEffectTime()
	{
		return 2;
	}
	public override string getAttackerEffect()
	{
		return  "Prefabs/special/magick/violin";
	}
	public override string getEffectName()
	{
		effectSelf = true;
		return "Prefabs/special/magick/influence";
	}

	public override Vector3 getAttackerOffset()
	{
		return new Vector3(-0.2f,0.3f,-0.5f); 
	}

	public override int getSE()
	{
		return 50;
	}

	public override void execResult()
	{
		
		// The multiplier is 1 plus attack power over 100, so 30 power gives 1.3.
		target.InfluenceAgility(1f+attacker.getAttackPow()/100f);
		if( numTargets >1){
			for( int ix=0; ix<numTargets-1; ix++){
				otherTargets[ix].InfluenceAgility(1f+attacker.getAttackPow()/100f);
			}
		}
		
		// Only a mouse attacker also sets the agility modifier on the puzzle board.
		if(attacker.getCharType() == CHAR_TYPE.MOUSE)
		{
			GameCtrl.inst.puzzle.SetMod(MOD_NAME.AGILITY);
		}
	}

}
