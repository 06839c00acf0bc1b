using UnityEngine;

/// <summary>
/// An EffectSkill using the thunder effect with a 0.5 second delay. Unlike the base, it can
/// critical by rolling against the attacker's rate, and a critical triples damage.
/// </summary>
public class ThunderAboveSkill : EffectSkill {
	public ThunderAboveSkill():base(){}

	public override float GetPrefabDelay()
	{
		return 0.5f;
	}
	public override float getEffectTime()
	{
		return 0.5f;
	}

	public override string getEffectName()
	{
		return "Prefabs/special/magick/spthunder";
	}
	public override bool GetCriticalEnable()
	{
		return Random.Range(0,100)<attacker.getCriRate() ;
	}
	public override int getSE()
	{
		return 49;
	}
}
