/// <summary>
/// ShootSkill with GetCriticalEnable false and a 0.5 prefab delay; getPrefabname also sets
/// anim_time to 0.3 as a side effect.
/// </summary>
public class SebastianSkill : ShootSkill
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
		anim_time = 0.3f;
		return "Prefabs/special/magick/sebastion";
	}

	public override float GetPrefabDelay()
	{
		return 0.5f;
	}
}
