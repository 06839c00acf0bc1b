/// <summary>
/// ArrowSkill with GetCriticalEnable false and a 0.2 prefab delay; getPrefabname also sets
/// anim_time to 0.2 as a side effect.
/// </summary>
public class KameEggSkill : ArrowSkill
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
		return "Prefabs/special/magick/Kame_egg";
	}

	public override float GetPrefabDelay()
	{
		return 0.2f;
	}
}
