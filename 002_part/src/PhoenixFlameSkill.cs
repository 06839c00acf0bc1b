/*
 * An EffectSkill that spawns the phoenix flame 2 units above the attacker when its step ends. A
 * blast follows 0.3 seconds later, 1.5 units up and 1.5 units toward -Z from each target. Damage
 * uses the base execResult, which has no criticals here.
 */
using UnityEngine;

public class PhoenixFlameSkill : EffectSkill {
	public PhoenixFlameSkill():base(){}
	public override string getEffectName()
	{
		return "Prefabs/special/magick/PheonixBlast";
	}

	public override string getAttackerEffect()
	{
		return "Prefabs/special/magick/PhoenixFlame";
	}

	public override float getEffectTime()
	{
		return 0.5f;
	}
	
	protected override float GetYUp()
	{
		return 1.5f;
	}
	public override Vector3 getAttackerOffset()
	{
		return new Vector3(-0.2f,2,-0.5f);
	}
	
	protected override float GetZForward()
	{
		return 1.5f;
	}
	
	public override float GetPrefabDelay()
	{
		return 0.3f;
	}
	public override int getSE()
	{
		return 51;
	}
}
