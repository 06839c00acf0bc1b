/*
 * Makes a charge attack with a long 1.2 second wind-up that spawns the whisper effect when it
 * starts. A 0.25 second dash stops 2 units short, the hit comes early at animation time 0.1, and
 * every hit plays the samba sound.
 */
using UnityEngine;

public class DancerAttackSkill : ChargeAttackSkill
{
	public override void initTarget(CharBase _attacker, CharBase _target)
	{
		base.initTarget( _attacker, _target );
		sk_timer = 0;
		jump_time = 0.25f;
		float jump_dist = Vector3.Magnitude( target.gobj.transform.position - attacker.gobj.transform.position ) - 2;
		speed = attacker.gobj.transform.forward * ( jump_dist / jump_time );
		speed.y = 0.0f;
		animCharge = 1.2f;
	}
	
	protected override float getAnimHitTime( int cmbn ) { return 0.1f; }
	protected override string getAnimStartPrefabName(){ return "Prefabs/special/magick/whisper";	}
	protected override int GetSE(){
		return csound.SE_HIT_SAMBA;	
	}
	protected override int GetCriticalSE(){
		return csound.SE_HIT_SAMBA;
   	}
}
