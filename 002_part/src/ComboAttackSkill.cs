/*
 * Makes a charge attack with three hits per target at fixed animation times, with criticals turned
 * off.
 */
using UnityEngine;

public class ComboAttackSkill : ChargeAttackSkill
{
	public override void initTarget(CharBase _attacker, CharBase _target)
	{
		base.initTarget( _attacker, _target );
		attack_power = attacker.getAttackPow();
		comboN = 3;
		isCrit = false;
	}
	
	/// <summary>
	/// Index 2 and above share the 1.5 hit time.
	/// </summary>
	protected override float getAnimHitTime( int cmbn ) {
		switch(cmbn){
		case 0: return 0.55f;
		case 1: return 0.9f;
		default: return 1.5f;
		}
	}
}
