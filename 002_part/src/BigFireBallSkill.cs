/// <summary>
/// ShootSkill with GetCriticalEnable false and a prefab delay of 0.8; getPrefabname also writes 0.2
/// into anim_time as a side effect.
/// </summary>
public class BigFireBallSkill : ShootSkill
{
	public override int getSE()
	{
		return 47;
	}

	public override bool GetCriticalEnable()
	{
		return false;
	}

	public override int getHitSE()
	{
		return 51;
	}

	public override string getPrefabname()
	{
		anim_time = 0.2f;
		return "Prefabs/special/magick/BigFireBall";
	}

	public override float GetPrefabDelay()
	{
		return 0.8f;
	}
}
