/// <summary>
/// ArrowSkill with its own prefab, getSE id and 0.3 prefab delay.
/// </summary>
public class FireCrossbowSkill : ArrowSkill
{
	public override string getPrefabname()
	{
		return "Prefabs/special/magick/firecrossbow";
	}

	public override int getSE()
	{
		return 75;
	}

	public override float GetPrefabDelay()
	{
		return 0.3f;
	}
}
