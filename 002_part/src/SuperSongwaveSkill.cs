/// <summary>
/// ShootSkill with a 0.5 prefab delay; getPrefabname also sets anim_time to 0.4 before returning.
/// </summary>
public class SuperSongwaveSkill : ShootSkill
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
		return "Prefabs/special/magick/Supersongwave";
	}

	public override float GetPrefabDelay()
	{
		return 0.5f;
	}
}
