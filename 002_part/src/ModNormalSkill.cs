/*
 * Makes a normal attack set up entirely through its constructor: a hit prefab, hit and critical
 * sound ids, and one hit time shared by every combo index.
 */
using UnityEngine;

public class ModNormalSkill : NormalAttackSkill
{
	private GameObject hitPrefab;
	private int hit_se=51;
	private int critical_se=51;
	
	private float anim_hit_time=0.3f;
	
	public ModNormalSkill(GameObject shoot, int _hit_se, int _critical_se, float _anim_hit_time){
		hitPrefab=shoot;
		hit_se=_hit_se;
		critical_se=_critical_se;
		anim_hit_time=_anim_hit_time;
	}
	protected override void executeHit()
	{
		if( comboix >= comboN || hitExectued[comboix] )
			return;

		hitExectued[comboix] = true;
		float ap = attack_power;
		
		// Unlike the base, ordinary hits always use the given prefab and hit sound, with no
		// combo-finisher effect. Each hit deals ap/comboN, so power 30 over 3 hits gives 10 per
		// hit, or 30 on a crit.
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
