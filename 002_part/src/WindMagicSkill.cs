/// <summary>
/// ShootSkill with GetCriticalEnable false and a long 1.5 prefab delay; getPrefabname also sets
/// anim_time to 0.4.
/// </summary>
public class WindMagicSkill : ShootSkill
{
	public override int getSE()
	{
		return 52;
	}

	public override bool GetCriticalEnable()
	{
		return false;
	}

	public override int getHitSE()
	{
		return 51;
	}

	public override string getPrefabname()
	{
		anim_time = 0.4f;
		return "Prefabs/special/magick/WindMagic";
	}

	public override float GetPrefabDelay()
	{
		return 1.5f;
	}
}
