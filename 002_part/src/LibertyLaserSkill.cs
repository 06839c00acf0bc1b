/// <summary>
/// LaserSkill that starts its beams at height 7.2 with a 0.5 prefab delay.
/// </summary>
public class LibertyLaserSkill : LaserSkill
{
	public override float getStartHt()
	{
		return 7.2f;
	}

	public override float GetPrefabDelay()
	{
		return 0.5f;
	}
}
