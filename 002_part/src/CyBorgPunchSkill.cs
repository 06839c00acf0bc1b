/// <summary>
/// ShootSkill with a short 0.1 prefab delay; getPrefabname also sets anim_time to 0.2 as a side
/// effect.
/// </summary>
public class CyBorgPunchSkill : ShootSkill
{
	public override int getSE()
	{
		return 47;
	}

	public override int getHitSE()
	{
		return 51;
	}

	public override string getPrefabname()
	{
		anim_time = 0.2f;
		return "Prefabs/special/magick/Cyborg_Punch";
	}

	public override float GetPrefabDelay()
	{
		return 0.1f;
	}
}
