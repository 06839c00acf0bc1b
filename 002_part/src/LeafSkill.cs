/// <summary>
/// SongwaveSkill variant; attacker must be set before getPrefabname, because an attacker GameObject
/// name containing Fox_9tail selects the leafc prefab.
/// </summary>
public class LeafSkill : SongwaveSkill
{
	public override string getPrefabname()
	{
		anim_time = 0.1f;
		if (attacker.gobj.name.Contains("Fox_9tail"))
		{
			return "Prefabs/special/magick/leafc";
		}
		return "Prefabs/special/magick/leaf";
	}

	public override int getSE()
	{
		return 75;
	}

	public override int getHitSE()
	{
		return 89;
	}

	public override float GetPrefabDelay()
	{
		return 0.8f;
	}
}
