/*
 * Holds one shared instance of each skill in a fixed list and tracks at most one running skill.
 * init must run first. getSkill and setSkillAuto then address skills by list position, which the
 * SKILL enum values and the hard-coded indices in IsTeamSkill and IsTeamDeadSkill depend on.
 * setSkillAuto marks a skill as running and, for two skills, picks a random target. process is
 * called repeatedly until that skill reports it is finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillManager
{
	/// <summary>
	/// Built once by init. Entries are reused, so state such as autoActive set on one persists into
	/// later uses of that skill.
	/// </summary>
	private List<SkillBase> skill_list;

	/// <summary>
	/// Index of the skill started by setSkillAuto, or -1 when none is running.
	/// </summary>
	private int current_active_skill = -1;

	public static SkillManager inst = null;

	/// <summary>
	/// Positions run from 0 (NormalAttackSkill) to 93 (BeetleAttackSkill). Inserting, removing or
	/// reordering entries shifts every later index, breaking the casts from SKILL and the constants
	/// in IsTeamSkill and IsTeamDeadSkill.
	/// </summary>
	public void init()
	{
		this.skill_list = new List<SkillBase>();
		SkillBase item = new NormalAttackSkill();
		this.skill_list.Add(item);
		item = new ThunderAboveSkill();
		this.skill_list.Add(item);
		item = new WindSlashSkill();
		this.skill_list.Add(item);
		item = new CureSkill();
		this.skill_list.Add(item);
		item = new ShootSkill();
		this.skill_list.Add(item);
		item = new TornadoSkill();
		this.skill_list.Add(item);
		item = new ArrowSkill();
		this.skill_list.Add(item);
		item = new PoisonSkill();
		this.skill_list.Add(item);
		item = new FireArrowSkill();
		this.skill_list.Add(item);
		item = new CookingSkill();
		this.skill_list.Add(item);
		item = new ChargeAttackSkill();
		this.skill_list.Add(item);
		item = new SongwaveSkill();
		this.skill_list.Add(item);
		item = new ComboAttackSkill();
		this.skill_list.Add(item);
		item = new WhisperSkill();
		this.skill_list.Add(item);
		item = new JumpAttackSkill();
		this.skill_list.Add(item);
		item = new HammerWaveSkill();
		this.skill_list.Add(item);
		item = new StealSkill();
		this.skill_list.Add(item);
		item = new CorkscrewAttackSkill();
		this.skill_list.Add(item);
		item = new TripleSlashSkill();
		this.skill_list.Add(item);
		item = new BossPoisonSkill();
		this.skill_list.Add(item);
		item = new KaraDanceSkill();
		this.skill_list.Add(item);
		item = new SambaDanceSkill();
		this.skill_list.Add(item);
		item = new HeavyImpactSkill();
		this.skill_list.Add(item);
		item = new LaserSkill();
		this.skill_list.Add(item);
		item = new ThunderShootSkill();
		this.skill_list.Add(item);
		item = new ViolinBashSkill();
		this.skill_list.Add(item);
		item = new ViolinPlaySkill();
		this.skill_list.Add(item);
		item = new KappaSkill();
		this.skill_list.Add(item);
		item = new LeafSkill();
		this.skill_list.Add(item);
		item = new SebastianSkill();
		this.skill_list.Add(item);
		item = new SwordAttackSkill();
		this.skill_list.Add(item);
		item = new FrypanAttackSkill();
		this.skill_list.Add(item);
		item = new GunShot();
		this.skill_list.Add(item);
		item = new CyBorgPunchSkill();
		this.skill_list.Add(item);
		item = new BindAttackSkill();
		this.skill_list.Add(item);
		item = new BazookaSkill();
		this.skill_list.Add(item);
		item = new BigSaberSkill();
		this.skill_list.Add(item);
		item = new DogSwordAttackSkill();
		this.skill_list.Add(item);
		item = new AlienLaserSkill();
		this.skill_list.Add(item);
		item = new KnifeAttackSkill();
		this.skill_list.Add(item);
		item = new WhipAttackSkill();
		this.skill_list.Add(item);
		item = new ComboAttackSkillMacho();
		this.skill_list.Add(item);
		item = new FastArrowSkill();
		this.skill_list.Add(item);
		item = new FireLineSkill();
		this.skill_list.Add(item);
		item = new LibertyLaserSkill();
		this.skill_list.Add(item);
		item = new SpikeSkill();
		this.skill_list.Add(item);
		item = new BeeStingerSkill();
		this.skill_list.Add(item);
		item = new BiteSkill();
		this.skill_list.Add(item);
		item = new LightballSkill();
		this.skill_list.Add(item);
		item = new PurpleFlameSkill();
		this.skill_list.Add(item);
		item = new FoodSkill();
		this.skill_list.Add(item);
		item = new FlameSwordSkill();
		this.skill_list.Add(item);
		item = new BigFireBallSkill();
		this.skill_list.Add(item);
		item = new DragonFlameSkill();
		this.skill_list.Add(item);
		item = new PigChargeSkill();
		this.skill_list.Add(item);
		item = new MonkeyStickSkill();
		this.skill_list.Add(item);
		item = new MonkeyStickBind();
		this.skill_list.Add(item);
		item = new LionRoarSkill();
		this.skill_list.Add(item);
		item = new MPGunShot();
		this.skill_list.Add(item);
		item = new CannonSkill();
		this.skill_list.Add(item);
		item = new SuperSongwaveSkill();
		this.skill_list.Add(item);
		item = new SebastianSkill2();
		this.skill_list.Add(item);
		item = new FireCrossbowSkill();
		this.skill_list.Add(item);
		item = new CrossbowSkill();
		this.skill_list.Add(item);
		item = new BurglarSpearSkill();
		this.skill_list.Add(item);
		item = new ComboAttackSkillLiam();
		this.skill_list.Add(item);
		item = new MonkHealSkill();
		this.skill_list.Add(item);
		item = new LaserSmallSkill();
		this.skill_list.Add(item);
		item = new FireBreathSkill();
		this.skill_list.Add(item);
		item = new ComboAttackSkillPatissier();
		this.skill_list.Add(item);
		item = new FireSpiralSkill();
		this.skill_list.Add(item);
		item = new WindMagicSkill();
		this.skill_list.Add(item);
		item = new LightBeamSkill();
		this.skill_list.Add(item);
		item = new StealSkillMultiple();
		this.skill_list.Add(item);
		item = new LaopiSkill();
		this.skill_list.Add(item);
		item = new WhisperCharmSkill();
		this.skill_list.Add(item);
		item = new FullCourseSkill();
		this.skill_list.Add(item);
		item = new GuitarPlaySkill();
		this.skill_list.Add(item);
		item = new GuitarNoteSkill();
		this.skill_list.Add(item);
		item = new PandaSkill();
		this.skill_list.Add(item);
		item = new HammerWaveSkill2();
		this.skill_list.Add(item);
		item = new DancerAttackSkill();
		this.skill_list.Add(item);
		item = new DancerSpecialSkill();
		this.skill_list.Add(item);
		item = new SpiderSkill();
		this.skill_list.Add(item);
		item = new LaserBlue();
		this.skill_list.Add(item);
		item = new DragonFireball();
		this.skill_list.Add(item);
		item = new SunSlasherSkill();
		this.skill_list.Add(item);
		item = new AxeSkill();
		this.skill_list.Add(item);
		item = new KameEggSkill();
		this.skill_list.Add(item);
		item = new MinotaurThunder();
		this.skill_list.Add(item);
		item = new ReviveSkill();
		this.skill_list.Add(item);
		item = new PhoenixFlameSkill();
		this.skill_list.Add(item);
		item = new DeathChargeSkill();
		this.skill_list.Add(item);
		item = new BeetleAttackSkill();
		this.skill_list.Add(item);
	}

	/// <summary>
	/// In init's order, indices 3, 9, 26, 66, 76 and 77 are CureSkill, CookingSkill,
	/// ViolinPlaySkill, MonkHealSkill, FullCourseSkill and GuitarPlaySkill.
	/// </summary>
	public static bool IsTeamSkill(int skix)
	{
		return skix == 3 || skix == 9 || skix == 26 || skix == 66 || skix == 76 || skix == 77;
	}

	/// <summary>
	/// Index 90 is ReviveSkill in init's order.
	/// </summary>
	public static bool IsTeamDeadSkill(int skix)
	{
		return skix == 90;
	}

	/// <summary>
	/// Replaces any running skill without waiting for it to finish.
	/// </summary>
	public void setSkillAuto(SKILL skill_idx, CharBase attacker)
	{
		this.current_active_skill = (int)skill_idx;
		this.skill_list[this.current_active_skill].autoActive = true;
		SKILL skill = skill_idx;
		// Only these two skills receive a target here. An attacker of char type 0 targets a random
		// rival of RivalCtl's front wave, and any other type targets a random hero.
		// Random.Range(0, count) picks from 0 to count - 1.
		if (skill == SKILL.NORMAL_ATTACK || skill == SKILL.THUNDER)
		{
			int count2;
			int index2;
			CharBase target2;
			if ((int)attacker.getCharType() == 0)
			{
				count2 = RivalCtl.inst.getCount();
				index2 = UnityEngine.Random.Range(0, count2);
				target2 = RivalCtl.inst.getCat(index2);
			}
			else
			{
				count2 = HeroCtl.inst.getCount();
				index2 = UnityEngine.Random.Range(0, count2);
				target2 = HeroCtl.inst.GetHeroByIndex(index2);
			}
			this.skill_list[this.current_active_skill].initTarget(attacker, target2);
		}
	}

	/// <summary>
	/// Returns true when nothing is running, or when the running skill's skillActive call returns
	/// true, which also clears it. Returns false while that skill is still in progress, so callers
	/// keep calling until it returns true.
	/// </summary>
	public bool process()
	{
		if (this.current_active_skill != -1)
		{
			if (this.skill_list[this.current_active_skill].skillActive())
			{
				this.current_active_skill = -1;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the shared instance, not a copy; skill_idx must be in 0 to 93.
	/// </summary>
	public SkillBase getSkill(int skill_idx)
	{
		return this.skill_list[skill_idx];
	}
}
