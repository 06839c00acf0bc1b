using UnityEngine;

/// <summary>
/// Charge attack configured by constructor arguments for its prefab, sounds, hit time, jump time,
/// charge time and vertical speed.
/// </summary>
public class ModChargeSkill : ChargeAttackSkill{
	private GameObject hitPrefab;
	private int hit_se=51;
	private int critical_se=51;
	private float anim_hit_time=0.3f;
	private float charge_jump_time;
	private float charge_time;
	private float speedY;
	
	public ModChargeSkill(GameObject shoot, int _hit_se, int _critical_se, float _anim_hit_time, float _jump_time, float _animCharge, float _speedY)
	{
		hitPrefab=shoot;
		hit_se=_hit_se;
		critical_se=_critical_se;
		anim_hit_time=_anim_hit_time;
		
		charge_jump_time = _jump_time;
		speedY = _speedY;
		charge_time = _animCharge;
	}
	
	/// <summary>
	/// Target and attacker are known only here, so the dash is worked out here, with this skill's
	/// own jump time, charge time and vertical speed in place of the base's.
	/// </summary>
	public override void initTarget(CharBase _attacker, CharBase _target)
	{
		base.initTarget( _attacker, _target );
		jump_time = charge_jump_time;
		// The stop 2 units short leaves room for the strike.
		float jump_dist = Vector3.Magnitude( target.gobj.transform.position - attacker.gobj.transform.position ) - 2;
		// Sets the forward speed so the dash covers jump_dist in jump_time, e.g. 10 units in 0.25
		// s gives 40 units/s.
		speed = attacker.gobj.transform.forward * ( jump_dist / jump_time );
		speed.y = speedY;
		
		animCharge = charge_time;
	}
	
	protected override void executeHit()
	{
		if( comboix >= comboN || hitExectued[comboix] )
			return;

		hitExectued[comboix] = true;
		float ap = attack_power;
		
		if( isCrit ) {
			ap *= 3;
			Object.Instantiate( GamePrefabController.Load("Prefabs/CriticalFX"), target.gobj.transform.position + new Vector3(0, 1.2f, -1.2f), Quaternion.identity );
			csound.SeReq(GetCriticalSE());
		}
		else{
			Object.Instantiate( hitPrefab, target.gobj.transform.position + new Vector3(0, 1.2f, -1.2f), Quaternion.identity );
			csound.SeReq(GetSE());
		}

		comboix++;
		
		target.AddDamage( ap/(float)(comboN), DAMAGE_TYPE.HIT_CAT);
	}
	
	protected override float getAnimHitTime( int cmbn ) {
		return anim_hit_time;
	}
	protected override int GetSE(){
		return hit_se;	
	}
	protected override int GetCriticalSE(){
		return critical_se;
   	}
}
