/*
 * Makes a charge attack with a 0.4 second wind-up and a 0.25 second dash that stops 2 units short.
 * The rest follows the base charge flow.
 */
using UnityEngine;

public class PigChargeSkill : ChargeAttackSkill{
	public override void initTarget(CharBase _attacker, CharBase _target)
	{
		base.initTarget( _attacker, _target );
		sk_timer = 0;
		jump_time = 0.25f;
		float jump_dist = Vector3.Magnitude( target.gobj.transform.position - attacker.gobj.transform.position ) - 2;
		speed = attacker.gobj.transform.forward * ( jump_dist / jump_time );
		speed.y = 0.0f;
		animCharge = 0.4f;
	}
}
