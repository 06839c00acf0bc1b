/// <summary>
/// ShootSkill with GetCriticalEnable false and a prefab delay of 0.8; getPrefabname sets anim_time
/// to 0.2 and returns the Ganesha_LightBall prefab.
/// </summary>
public class LightballSkill : ShootSkill
{
	public override int getSE()
	{
		return 40;
	}

	public override bool GetCriticalEnable()
	{
		return false;
	}

	public override int getHitSE()
	{
		return 37;
	}

	public override string getPrefabname()
	{
		anim_time = 0.2f;
		return "Prefabs/special/magick/Ganesha_LightBall";
	}

	public override float GetPrefabDelay()
	{
		return 0.8f;
	}
}
