/*
 * Inspector-configured component that builds a new attack skill from its fields on each call.
 * atk_type 0 yields a ModShootSkill, 1 a ModNormalSkill, and any other value a ModChargeSkill that
 * also takes jump_time, animCharge and speedY. The special skill is returned only as skill_idx.
 */
using UnityEngine;

public class SkillDescriptor3 : MonoBehaviour
{
	public GameObject shootprefab;

	public float PREF_DELAY;

	public int atk_type;

	public int skill_idx;

	public float jump_time = 0.2f;

	public float animCharge = 0.3f;

	public GameObject attackerPrefab;

	public float speedY;

	public int HIT_SE = 51;

	public int SE = 47;

	public int BAD_STAT = -1;

	public SkillDescriptor3()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public SkillBase GetAttackSkill()
	{
		if (this.atk_type == 0)
		{
			return new ModShootSkill(this.shootprefab, this.HIT_SE, this.SE, this.BAD_STAT, this.PREF_DELAY);
		}
		if (this.atk_type == 1)
		{
			return new ModNormalSkill(this.shootprefab, this.HIT_SE, this.SE, this.PREF_DELAY);
		}
		return new ModChargeSkill(this.shootprefab, this.HIT_SE, this.SE, this.PREF_DELAY, this.jump_time, this.animCharge, this.speedY);
	}

	public int GetSpecialSkillIndex()
	{
		return this.skill_idx;
	}
}
