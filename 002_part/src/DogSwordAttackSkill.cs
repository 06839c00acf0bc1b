/*
 * Makes a sword attack whose hit lands later, at animation time 0.9.
 */
using UnityEngine;

public class DogSwordAttackSkill : SwordAttackSkill
{
	protected override float getAnimHitTime( int cmbn ) { return 0.9f; }
}
