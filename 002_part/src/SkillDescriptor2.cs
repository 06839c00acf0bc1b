/*
 * Inspector-configured component that builds a new attack skill per call: atk_type 0 gives a
 * ModShootSkill, and any other value gives a ModNormalSkill without BAD_STAT. The special skill is
 * exposed only as an index.
 */
using UnityEngine;

public class SkillDescriptor2 : MonoBehaviour
{
	public GameObject shootprefab;

	public float PREF_DELAY;

	public int atk_type;

	public int skill_idx;

	public int HIT_SE = 51;

	public int SE = 47;

	public int BAD_STAT = -1;

	public SkillDescriptor2()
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
		return new ModNormalSkill(this.shootprefab, this.HIT_SE, this.SE, this.PREF_DELAY);
	}

	public int GetSpecialSkillIndex()
	{
		return this.skill_idx;
	}
}
