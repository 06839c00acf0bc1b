/// <summary>
/// ArrowSkill with its own prefab and getSE id; everything else is inherited.
/// </summary>
public class FireArrowSkill : ArrowSkill
{
	public override string getPrefabname()
	{
		return "Prefabs/special/magick/firearrow";
	}

	public override int getSE()
	{
		return 75;
	}
}
