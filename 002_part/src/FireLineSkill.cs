/*
 * Overrides SongwaveSkill's ids, prefab and 0.5 prefab delay, and builds one wave effect per
 * target, parented to the attacker. initFireball spawns the main wave for target. It then spawns
 * numTargets - 1 extra waves, paired with otherTargets by index, and tags each wave with
 * getBadStat().
 */
using UnityEngine;

public class FireLineSkill : SongwaveSkill
{
	public override int getSE()
	{
		return 47;
	}

	public override int getHitSE()
	{
		return 51;
	}

	public override string getPrefabname()
	{
		anim_time = 0.4f;
		return "Prefabs/special/magick/flamewave";
	}

	public virtual void initFireball()
	{
		GameObject wave = Object.Instantiate(GamePrefabController.Load(getPrefabname())) as GameObject;
		fireball = wave.GetComponent<HeroAttack>();
		fireball.transform.parent = attacker.gobj.transform;
		fireball.transform.localPosition = new Vector3(0f, 1.755882f, 0.02999979f);
		// The fixed local rotation is applied after parenting, so it is relative to the attacker
		// and does not depend on where the target stands.
		fireball.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
		fireball.tgt_v = GetTargetTransform(target).position;
		fireball.target = target;
		fireball.attacker = attacker;
		fireball.statusbad = getBadStat();
		if (numTargets <= 1)
		{
			return;
		}
		// With numTargets 2, only i = 0 runs, which adds one wave.
		for (int i = 0; i < numTargets - 1; i++)
		{
			GameObject extraWave = Object.Instantiate(GamePrefabController.Load(getPrefabname())) as GameObject;
			otherFireball[i] = extraWave.GetComponent<HeroAttack>();
			otherFireball[i].transform.parent = attacker.gobj.transform;
			otherFireball[i].transform.localPosition = new Vector3(0f, 1.755882f, 0.02999979f);
			otherFireball[i].transform.localEulerAngles = new Vector3(90f, 0f, 0f);
			otherFireball[i].tgt_v = GetTargetTransform(otherTargets[i]).position;
			otherFireball[i].target = otherTargets[i];
			otherFireball[i].attacker = attacker;
			otherFireball[i].statusbad = getBadStat();
		}
	}

	public override float GetPrefabDelay()
	{
		return 0.5f;
	}
}
