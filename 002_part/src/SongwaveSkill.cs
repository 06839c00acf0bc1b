/// <summary>
/// ShootSkill with its own ids and a 0.5 prefab delay, and anim_time is set to 0.4 by
/// getPrefabname.
/// </summary>
public class SongwaveSkill : ShootSkill
{
	public override int getSE()
	{
		return 64;
	}

	public override int getHitSE()
	{
		return 51;
	}

	public override string getPrefabname()
	{
		anim_time = 0.4f;
		return "Prefabs/special/magick/songwave";
	}

	public override float GetPrefabDelay()
	{
		return 0.5f;
	}
}
