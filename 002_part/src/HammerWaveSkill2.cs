/// <summary>
/// Keeps every HammerWaveSkill setting but loads the hammersplit2 prefab instead.
/// </summary>
public class HammerWaveSkill2 : HammerWaveSkill
{
	public override string getPrefabname()
	{
		anim_time = 0.1f;
		return "Prefabs/special/magick/hammersplit2";
	}
}
