using UnityEngine;

/// <summary>
/// Normal attack with pan sounds.
/// </summary>
public class FrypanAttackSkill : NormalAttackSkill
{
	protected override int GetSE(){
		return (int)SE.DOG_SMACK;	
	}
	protected override int GetCriticalSE(){
		return (int)SE.PD_CRITICAL;
   	}
}
