/// <summary>
/// ShootSkill with GetCriticalEnable false and getHitSE -1 instead of an id; getPrefabname sets
/// anim_time to 0.5.
/// </summary>
public class MPGunShot : ShootSkill
{
	public override int getSE()
	{
		return 20;
	}

	public override bool GetCriticalEnable()
	{
		return false;
	}

	public override int getHitSE()
	{
		return -1;
	}

	public override string getPrefabname()
	{
		anim_time = 0.5f;
		return "Prefabs/special/magick/MPGunShot";
	}

	public override float GetPrefabDelay()
	{
		return 0.5f;
	}
}
