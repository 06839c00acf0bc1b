/*
 * Makes a shooting skill set up through its constructor with a projectile prefab, hit and fire
 * sound ids, a bad-status value and a prefab delay. The ShootSkill overrides return these values
 * unchanged.
 */
using UnityEngine;

public class ModShootSkill : ShootSkill
{
	private GameObject shootPrefab;
	private float pfdelay;
	private int hit_se=51;
	private int se=47;
	private int badstat=-1;
	
	public ModShootSkill(GameObject shoot, int _hit_se, int _se , int _badstat, float _pfdelay){
		shootPrefab=shoot;
		hit_se=_hit_se;
		se=_se;
		badstat=_badstat;
		pfdelay=_pfdelay;
	}
	/// <summary>
	/// Builds one projectile for the main target, plus one for each extra target. Each projectile
	/// is parented to the attacker at the same launch offset, and its aim point is the target
	/// position taken at this moment.
	/// </summary>
	public override void initFireball(){
		GameObject go = Object.Instantiate( shootPrefab ) as GameObject;
		
		fireball = go.GetComponent<HeroAttack>();
		fireball.transform.parent = attacker.gobj.transform;
		fireball.transform.localPosition = new Vector3(0f, 1.755882f, 0.02999979f);
		fireball.tgt_v = GetTargetTransform(target).position;
		fireball.target = target;
		fireball.attacker = attacker;
		fireball.statusbad=getBadStat();
		// otherTargets[i] pairs with otherFireball[i]. Both need at least numTargets-1 slots.
		if(numTargets>1){
			for(int i=0; i<numTargets-1; i++){
				GameObject o = Object.Instantiate( shootPrefab ) as GameObject;
				otherFireball[i] = o.GetComponent<HeroAttack>();
				otherFireball[i].transform.parent = attacker.gobj.transform;
				otherFireball[i].transform.localPosition = new Vector3(0f, 1.755882f, 0.02999979f);
				otherFireball[i].tgt_v = GetTargetTransform(otherTargets[i]).position;
				otherFireball[i].target = otherTargets[i];
				otherFireball[i].attacker = attacker;
				otherFireball[i].statusbad=getBadStat();
			}
		}
		
	}
	/// <summary>
	/// The crit rate is read as a percent. Rate 25 succeeds when the 0..99 roll is below 25, one
	/// time in four.
	/// </summary>
	public override bool GetCriticalEnable(){
		return Random.Range( 0, 100 ) < attacker.getCriRate();
   	}
	public override int getHitSE(){
		return hit_se;	
	}
	public override int getSE(){
		return se;
	}
	public override int getBadStat(){
		return badstat;
	}
	public override float GetPrefabDelay(){
		return pfdelay;
	}
}
