/*
 * A WhisperSkill with a 1.5 second effect delay and a 3 second effect wait.
 */
using UnityEngine;

public class DancerSpecialSkill : WhisperSkill {
	public DancerSpecialSkill():base(){}
	public override float GetPrefabDelay()
	{
		return 1.5f;
	}

	public override float getEffectTime()
	{
		return 3.0f;
	}
}
