/// <summary>
/// ShootSkill with GetCriticalEnable false and a prefab delay of 0.8; getPrefabname also sets
/// anim_time to 0.2.
/// </summary>
public class BazookaSkill : ShootSkill
{
	public override int getSE()
	{
		return 47;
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
		anim_time = 0.2f;
		return "Prefabs/special/magick/BazookaBlast";
	}

	public override float GetPrefabDelay()
	{
		return 0.8f;
	}
}
