/*
 * Inspector-configured component whose attack and special methods both build a new ModShootSkill
 * from the same fields, so the two methods return identical but separate instances.
 */
using UnityEngine;

public class SkillDescriptor : MonoBehaviour
{
	public GameObject shootprefab;

	public float PREF_DELAY;

	public int HIT_SE = 51;

	public int SE = 47;

	public int BAD_STAT = -1;

	public SkillDescriptor()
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
		return new ModShootSkill(this.shootprefab, this.HIT_SE, this.SE, this.BAD_STAT, this.PREF_DELAY);
	}

	public SkillBase GetSpecialSkill()
	{
		return new ModShootSkill(this.shootprefab, this.HIT_SE, this.SE, this.BAD_STAT, this.PREF_DELAY);
	}
}
