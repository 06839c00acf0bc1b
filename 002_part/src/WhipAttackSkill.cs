/*
 * Makes a sword attack that hits at animation time 0.45 and plays the whip sound for every hit.
 */
using UnityEngine;

public class WhipAttackSkill : SwordAttackSkill{
	protected override float getAnimHitTime( int cmbn ) { return 0.45f; }
	protected override int GetSE(){
		return csound.SE_HIT_WHIP;	
	}
	protected override int GetCriticalSE(){
		return csound.SE_HIT_WHIP;
   	}
}
