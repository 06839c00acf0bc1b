/*
 * After the influence effect appears, this skill waits 2.5 seconds, then revives only the main
 * target and refreshes its HP display.
 */
using UnityEngine;

public class ReviveSkill : EffectSkill {
	public ReviveSkill():base(){}
	public override float getEffectTime()
	{
		return 2.5f;
	}
	public override string getEffectName()
	{
		effectSelf = true;
		return "Prefabs/special/magick/influence";
	}
	public override int getSE()
	{
		return 50;
	}

	public override void execResult()
	{
		target.Revive();
		target.updateHp();
	}
}
