/// <summary>
/// Has the same settings as SebastianSkill, but derives straight from ShootSkill and loads the
/// sebastion2 prefab.
/// </summary>
public class SebastianSkill2 : ShootSkill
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
		return "Prefabs/special/magick/sebastion2";
	}

	public override float GetPrefabDelay()
	{
		return 0.5f;
	}
}
