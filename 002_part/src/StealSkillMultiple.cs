/*
 * Makes a steal with three hits per target at animation times 0.6, 0.9 and 1.2, each stealing one
 * item.
 */
using UnityEngine;

public class StealSkillMultiple : StealSkill{
	public override void initTarget(CharBase _attacker, CharBase _target)
	{
		base.initTarget( _attacker, _target );
		isCrit = false;
		comboN = 3;
		comboix = 0;
	}
	protected override float getAnimHitTime( int cmbn ) {
		switch(cmbn){
		case 0: return 0.6f;
		case 1: return 0.9f;
		default: return 1.2f;
		}
	}
}
