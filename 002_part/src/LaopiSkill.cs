/// <summary>
/// LeafSkill whose prefab ignores the attacker's name and whose getPrefabname leaves anim_time
/// untouched.
/// </summary>
public class LaopiSkill : LeafSkill
{
	public override string getPrefabname()
	{
		return "Prefabs/special/magick/feather";
	}

	public override float GetPrefabDelay()
	{
		return 0.4f;
	}
}
