/*
 * Reuses ArrowSkill with its own prefab and a prefab delay of 1.2.
 */
using UnityEngine;

public class AxeSkill : ArrowSkill
{
	public override string getPrefabname()
	{
		anim_time = 0.2f;
		return "Prefabs/special/magick/AxeAttack";
	}

	public override float GetPrefabDelay()
	{
		return 1.2f;
	}

	public override string getAttackerEffect()
	{
		// Range(0, 100) yields 0 to 99, so only 76 to 99 pass, a 24% chance to heal.
		if (Random.Range(0, 100) > 75)
		{
			attacker.heal(25f);
			return "Prefabs/special/magick/cure";
		}
		return null;
	}
}
