/*
 * Makes a sword attack whose hit lands early, at animation time 0.25.
 */
using UnityEngine;

public class KnifeAttackSkill : SwordAttackSkill
{
	protected override float getAnimHitTime( int cmbn ) { return 0.25f; }
}
