/// <summary>
/// ArrowSkill with its own prefab and a 0.3 prefab delay.
/// </summary>
public class CrossbowSkill : ArrowSkill
{
	public override string getPrefabname()
	{
		return "Prefabs/special/magick/crossbow";
	}

	public override float GetPrefabDelay()
	{
		return 0.3f;
	}
}
