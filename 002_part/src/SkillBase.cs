/*
 * Abstract base holding a skill's attacker, target, target count and timing fields. Subclasses
 * supply skillActive and initTarget, and they may override the no-op target hooks and the zero
 * prefab delay.
 */
using UnityEngine;

public abstract class SkillBase
{
	public string name;

	public SKILL skill;

	public int sk_state;

	public float sk_timer;

	public float attackHt;

	protected float prefab_delay;

	protected bool doPrefab;

	protected bool donePrefab;

	public bool autoActive;

	public int attack_anim_idx = -1;

	protected CharBase attacker;

	protected CharBase target;

	public int numTargets = 1;

	public virtual void AddTarget(CharBase target)
	{
	}

	public virtual void SetTargetNum(int num)
	{
	}

	public virtual float GetPrefabDelay()
	{
		return 0f;
	}

	public abstract bool skillActive();

	public virtual Transform GetTargetTransform(CharBase target)
	{
		// Find matches a direct child by name. Bip001 is tried before Dummy001, and the root
		// transform is the fallback, so a Transform is always returned.
		Transform bone = target.gobj.transform.Find("Bip001");
		if (bone != null)
		{
			return bone;
		}
		bone = target.gobj.transform.Find("Dummy001");
		if (bone != null)
		{
			return bone;
		}
		return target.gobj.transform;
	}

	public abstract void initTarget(CharBase attacker, CharBase target);
}
