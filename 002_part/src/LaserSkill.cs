/*
 * Fires one beam per target from the attacker's transform, starting at the local height from the
 * virtual getStartHt, which subclasses can raise. initFireball builds the main beam for target,
 * then numTargets - 1 extra beams paired with otherTargets by index.
 */
using UnityEngine;

public class LaserSkill : ShootSkill
{
	public override void initFireball()
	{
		GameObject beam = Object.Instantiate(GamePrefabController.Load(getPrefabname())) as GameObject;
		beam.transform.localScale = new Vector3(0.03f, 0.3f, 0.3f);
		fireball = beam.GetComponent<HeroAttack>();
		fireball.transform.parent = attacker.gobj.transform;
		fireball.transform.localPosition = new Vector3(0f, getStartHt(), 0.02999979f);
		// tgt_v takes the position of the bone found by GetTargetTransform, while the later LookAt
		// aims at the target's root position.
		fireball.tgt_v = GetTargetTransform(target).position;
		fireball.target = target;
		fireball.attacker = attacker;
		beam.transform.LookAt(target.gobj.transform.position);
		if (numTargets <= 1)
		{
			return;
		}
		// numTargets 3 runs i = 0 and 1, two extra beams.
		for (int i = 0; i < numTargets - 1; i++)
		{
			GameObject extraBeam = Object.Instantiate(GamePrefabController.Load(getPrefabname())) as GameObject;
			extraBeam.transform.localScale = new Vector3(0.03f, 0.3f, 0.3f);
			otherFireball[i] = extraBeam.GetComponent<HeroAttack>();
			otherFireball[i].transform.parent = attacker.gobj.transform;
			otherFireball[i].transform.localPosition = new Vector3(0f, getStartHt(), 0.02999979f);
			otherFireball[i].tgt_v = GetTargetTransform(otherTargets[i]).position;
			otherFireball[i].target = otherTargets[i];
			otherFireball[i].attacker = attacker;
			extraBeam.transform.LookAt(otherTargets[i].gobj.transform.position);
		}
	}

	/// <summary>
	/// Read once per beam, so an override changes the start height of the main beam and every extra
	/// beam alike.
	/// </summary>
	public virtual float getStartHt()
	{
		return 1.755882f;
	}

	public override string getPrefabname()
	{
		return "Prefabs/special/magick/Laser";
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
