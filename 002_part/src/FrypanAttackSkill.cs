/*
 * Makes a normal attack that only swaps in frying-pan sounds for ordinary and critical hits.
 */
using UnityEngine;

public class FrypanAttackSkill : NormalAttackSkill
{
	protected override int GetSE(){
		return csound.SE_FRYPAN;	
	}
	protected override int GetCriticalSE(){
		return csound.SE_FRYPAN_CRITICAL;
   	}
}
