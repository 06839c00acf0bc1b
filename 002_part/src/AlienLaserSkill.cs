/*
 * Spawns one beam per target, parents each to the attacker and aims it at its target. When
 * numTargets is above 1, otherTargets adds extra beams. The other overrides return fixed values,
 * and GetPrefabDelay returns 0.2.
 */
using UnityEngine;

public class AlienLaserSkill : ShootSkill
{
	public override void initFireball()
	{
		GameObject beam = Object.Instantiate(GamePrefabController.Load(getPrefabname())) as GameObject;
		// Scale is set before parenting, so the parent assignment keeps this as the beam's world
		// scale.
		beam.transform.localScale = new Vector3(0.03f, 0.3f, 0.3f);
		fireball = beam.GetComponent<HeroAttack>();
		fireball.transform.parent = attacker.gobj.transform;
		fireball.transform.localPosition = new Vector3(0f, 1.755882f, 0.02999979f);
		fireball.tgt_v = GetTargetTransform(target).position;
		fireball.target = target;
		fireball.attacker = attacker;
		// Aiming comes after the local position is set, so the rotation starts from the beam's
		// final start point.
		beam.transform.LookAt(target.gobj.transform.position);
		if (numTargets <= 1)
		{
			return;
		}
		// Index i pairs otherFireball[i] with otherTargets[i]; numTargets 3 runs i = 0 and 1,
		// which adds two beams.
		for (int i = 0; i < numTargets - 1; i++)
		{
			GameObject extraBeam = Object.Instantiate(GamePrefabController.Load(getPrefabname())) as GameObject;
			extraBeam.transform.localScale = new Vector3(0.03f, 0.3f, 0.3f);
			otherFireball[i] = extraBeam.GetComponent<HeroAttack>();
			otherFireball[i].transform.parent = attacker.gobj.transform;
			otherFireball[i].transform.localPosition = new Vector3(0f, 1.755882f, 0.02999979f);
			otherFireball[i].tgt_v = GetTargetTransform(otherTargets[i]).position;
			otherFireball[i].target = otherTargets[i];
			otherFireball[i].attacker = attacker;
			extraBeam.transform.LookAt(otherTargets[i].gobj.transform.position);
		}
	}

	public override string getPrefabname()
	{
		return "Prefabs/special/magick/AlienLaser";
	}

	public override int getSE()
	{
		return 74;
	}

	public override int getHitSE()
	{
		return 51;
	}

	public override float GetPrefabDelay()
	{
		return 0.2f;
	}
}
