/*
 * Keeps the three-hit combo but moves the final hit later, to 1.85.
 */
using UnityEngine;

public class ComboAttackSkillMacho : ComboAttackSkill
{
	protected override float getAnimHitTime( int cmbn ) {
		switch(cmbn){
		case 0: return 0.55f;
		case 1: return 0.9f;
		default: return 1.85f;
		}
	}
}
