/*
 * An EffectSkill that fires the shoot-bolt effect 0.5 seconds after the step and applies the base
 * damage, with no criticals, 0.5 seconds after that.
 */
using UnityEngine;

public class ThunderShootSkill : EffectSkill {

	public ThunderShootSkill():base(){}
	public override float GetPrefabDelay()
	{
		return 0.5f;
	}

	public override int getSE()
	{
		return 90;
	}

	public override string getEffectName()
	{
		return "Prefabs/special/magick/shootbolt";
	}
	public override float getEffectTime()
	{
		return 0.5f;
	}

}
