/*
 * Makes a normal attack that plays the slash sound for both ordinary and critical hits.
 */
using UnityEngine;

public class SwordAttackSkill : NormalAttackSkill
{
	protected override int GetSE(){
		return csound.SE_SLASH_HIT;	
	}
	protected override int GetCriticalSE(){
		return csound.SE_SLASH_HIT;
   	}
}
