/// <summary>
/// ArrowSkill that overrides only its prefab and the getSE and getHitSE ids.
/// </summary>
public class GuitarNoteSkill : ArrowSkill
{
	public override string getPrefabname()
	{
		return "Prefabs/special/magick/guitarnotes";
	}

	public override int getSE()
	{
		return 6;
	}

	public override int getHitSE()
	{
		return 74;
	}
}
