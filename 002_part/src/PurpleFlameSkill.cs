/// <summary>
/// ShootSkill with a 0.5 prefab delay; getPrefabname also sets anim_time to 1.5 as a side effect.
/// </summary>
public class PurpleFlameSkill : ShootSkill
{
	public override int getSE()
	{
		return 46;
	}

	public override int getHitSE()
	{
		return 51;
	}

	public override string getPrefabname()
	{
		anim_time = 1.5f;
		return "Prefabs/special/magick/PurpleFlame";
	}

	public override float GetPrefabDelay()
	{
		return 0.5f;
	}
}
