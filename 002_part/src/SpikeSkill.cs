/// <summary>
/// LaserSkill starting beams at height 5.5 with a 0.5 prefab delay; getPrefabname also sets
/// anim_time to 0.1.
/// </summary>
public class SpikeSkill : LaserSkill
{
	public override string getPrefabname()
	{
		anim_time = 0.1f;
		return "Prefabs/special/magick/spikes";
	}

	public override int getSE()
	{
		return 75;
	}

	public override int getHitSE()
	{
		return 77;
	}

	public override float GetPrefabDelay()
	{
		return 0.5f;
	}

	public override float getStartHt()
	{
		return 5.5f;
	}
}
