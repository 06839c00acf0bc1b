using UnityEngine;

/// <summary>
/// Normal attack that uses the same sound for plain and critical hits.
/// </summary>
public class SwordAttackSkill : NormalAttackSkill
{
	protected override int GetSE(){
		return (int)SE.PD_NORMAL;	
	}
	protected override int GetCriticalSE(){
		return (int)SE.PD_NORMAL;
   	}
}
