/*
 * Makes a charge attack with a near-instant 0.1 second wind-up and a 0.25 second dash that stops 2
 * units short. The hit comes at animation time 0.5, and every hit plays the samba sound.
 */
using UnityEngine;

public class ViolinBashSkill : ChargeAttackSkill
{
	public override void initTarget(CharBase _attacker, CharBase _target)
	{
		base.initTarget( _attacker, _target );
		sk_timer = 0;
		jump_time = 0.25f;
		float jump_dist = Vector3.Magnitude( target.gobj.transform.position - attacker.gobj.transform.position ) - 2;
		speed = attacker.gobj.transform.forward * ( jump_dist / jump_time );
		speed.y = 0.0f;
		animCharge = 0.1f;
	}
	
	protected override float getAnimHitTime( int cmbn ) { return 0.5f; }
	protected override int GetSE(){
		return csound.SE_HIT_SAMBA;	
	}
	protected override int GetCriticalSE(){
		return csound.SE_HIT_SAMBA;
   	}
}
