/// <summary>
/// ShootSkill with a 0.5 prefab delay; getPrefabname also sets anim_time to a long 1.5.
/// </summary>
public class FoodSkill : ShootSkill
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
		return "Prefabs/special/magick/FoodFX";
	}

	public override float GetPrefabDelay()
	{
		return 0.5f;
	}
}
