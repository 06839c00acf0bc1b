/*
 * Makes a charge attack with a slower 0.25 second dash and a hit at animation time 0.8, played
 * with the punch sound.
 */
using UnityEngine;

public class CorkscrewAttackSkill : ChargeAttackSkill
{
	public override void initTarget(CharBase _attacker, CharBase _target)
	{
		base.initTarget( _attacker, _target );
		jump_time = 0.25f;
		// Unlike the other dashes, this one runs the full distance with no 2-unit stopping gap.
		float jump_dist = Vector3.Magnitude( target.gobj.transform.position - attacker.gobj.transform.position );
		speed = attacker.gobj.transform.forward * ( jump_dist / jump_time );
		speed.y = 0.0f;
	}
	
	protected override float getAnimHitTime( int cmbn ) { return 0.8f; }
	protected override int GetSE(){
		return csound.SE_HIT_PUNCH;	
	}
}
