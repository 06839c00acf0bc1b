/*
 * Configures an EffectSkill as an attack buff. The base state machine plays the cooking effect at
 * the attacker, spawns the influence effect on each target after a 2 second delay, and then calls
 * execResult.
 */
using UnityEngine;

public class CookingSkill : EffectSkill {
	public CookingSkill():base(){}
	public override float getEffectTime()
	{
		return 1f;
	}
	public override float GetPrefabDelay()
	{
		return 2f;
	}

	public override string getAttackerEffect()
	{
		return "Prefabs/special/magick/cooking";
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
		return 57;
	}

	public override void execResult()
	{
		
		// The multiplier is 1 plus attack power over 100: 50 power gives 1.5, and 0 gives 1, which
		// leaves attack unchanged.
		target.InfluenceAttack(1f+attacker.getAttackPow()/100f);
		if( numTargets >1){
			for( int ix=0; ix<numTargets-1; ix++){
				otherTargets[ix].InfluenceAttack(1f+attacker.getAttackPow()/100f);
			}
		}

		// Only a mouse attacker also sets the attack modifier on the puzzle board.
		if(attacker.getCharType() == CHAR_TYPE.MOUSE)
		{
			GameCtrl.inst.puzzle.SetMod(MOD_NAME.ATTACK);

		}

	}
}
