/// <summary>
/// ShootSkill with GetCriticalEnable false, with getAnimEndTime and GetPrefabDelay both returning
/// 1, and anim_time set to 0.2 by getPrefabname.
/// </summary>
public class LightBeamSkill : ShootSkill
{
	public override int getSE()
	{
		return 40;
	}

	public override bool GetCriticalEnable()
	{
		return false;
	}

	public override int getHitSE()
	{
		return 37;
	}

	public override string getPrefabname()
	{
		anim_time = 0.2f;
		return "Prefabs/special/magick/LightBeam";
	}

	public override float getAnimEndTime()
	{
		return 1f;
	}

	public override float GetPrefabDelay()
	{
		return 1f;
	}
}
