/*
 * A CookingSkill that plays the full-course attacker effect in place of the cooking one.
 */
using UnityEngine;

public class FullCourseSkill : CookingSkill {
	public FullCourseSkill():base(){}
	public override string getAttackerEffect()
	{
		return "Prefabs/special/magick/fullcourse";
	}
}
