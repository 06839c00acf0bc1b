/*
 * Makes a charge attack with a 0.5 second wind-up and a 0.25 second dash that stops 2 units short.
 * Ordinary hits spawn the triple-slash effect, and every hit plays the slash sound.
 */
using UnityEngine;

public class SunSlasherSkill : ChargeAttackSkill{
	public override void initTarget(CharBase _attacker, CharBase _target)
	{
		base.initTarget( _attacker, _target );
		sk_timer = 0;
		jump_time = 0.25f;
		float jump_dist = Vector3.Magnitude( target.gobj.transform.position - attacker.gobj.transform.position ) - 2;
		speed = attacker.gobj.transform.forward * ( jump_dist / jump_time );
		speed.y = 0.0f;
		animCharge = 0.5f;		
	}
	
	protected override string getExplodeString(){ return "Prefabs/special/magick/TripleSlash";	}
	protected override int GetSE(){
		return csound.SE_SLASH_HIT;	
	}
	protected override int GetCriticalSE(){
		return csound.SE_SLASH_HIT;
   	}	
}
