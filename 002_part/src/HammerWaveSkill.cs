/// <summary>
/// ShootSkill with GetCriticalEnable false and a 0.7 prefab delay; getPrefabname also sets
/// anim_time to 0.1, and HammerWaveSkill2 inherits these.
/// </summary>
public class HammerWaveSkill : ShootSkill
{
	public override int getSE()
	{
		return 61;
	}

	public override int getHitSE()
	{
		return 71;
	}

	public override bool GetCriticalEnable()
	{
		return false;
	}

	public override string getPrefabname()
	{
		anim_time = 0.1f;
		return "Prefabs/special/magick/hammersplit";
	}

	public override float GetPrefabDelay()
	{
		return 0.7f;
	}
}
