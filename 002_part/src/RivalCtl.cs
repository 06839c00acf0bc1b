/*
 * Loads a stage's enemy list into waves of RivalCat objects and answers the battle's questions
 * about the wave at the front. Initialize is a coroutine that reads comma-separated rows and
 * groups them into waves in rivals. Only after that does it publish the instance through the
 * static inst. Afterwards every query and command works on rivals[0], mostly filtering for live
 * rivals a short distance ahead of a given Z, so callers are expected to check isEmpty first.
 * KillRival removes a rival, pays its coin reward and brings the next wave forward when the front
 * one empties; the rival's GameObject waits in rival_trash until DestroyTrash or DestroyBehind
 * destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class RivalCtl
{
	/// <summary>
	/// Caps the number of stored waves, not rivals: Initialize compares it against rivals.Count,
	/// which grows only when a wave is closed.
	/// </summary>
	private const int MAX_RIVAL = 128;

	public const int MAX_WAVE_RIVAL = 8;

	public const float VisibleZ = 40f;

	/// <summary>
	/// Waves in load order; index 0 is the wave currently in play, and KillRival drops it when its
	/// last rival is removed.
	/// </summary>
	private List<List<RivalCat>> rivals;

	/// <summary>
	/// Rivals removed by KillRival whose GameObjects have not been destroyed yet.
	/// </summary>
	private List<RivalCat> rival_trash;

	/// <summary>
	/// Distinct CAT_DATA values seen while loading, in first-seen order, maintained by
	/// addCatIndexList.
	/// </summary>
	public List<CAT_DATA> cidx_list;

	/// <summary>
	/// Set by AdvanceAfterMove and consumed by Proc, which turns it into a single Advance call.
	/// </summary>
	private bool advanceAfterMove;

	public float StartZ = 23.30133f;

	public float LeftX = -5.5f;

	/// <summary>
	/// Lane spacing along X: lane 0 sits at LeftX = -5.5, lane 2 at -5.5 + 2 * 2.2 = -1.1, lane 5
	/// at 5.5.
	/// </summary>
	private float laneWidth = 2.2f;

	public float advanceLength = 3f;

	private float advanceDelay;

	private float FrontZ = 2.95f;

	private string stage = "00";

	/// <summary>
	/// Not updated until Initialize has loaded every wave.
	/// </summary>
	public static RivalCtl inst = null;

	private float advanceDelaySet = 3f;

	/// <summary>
	/// Countdown for the walking sound in Proc; reset to 0.3 s each time the sound plays.
	/// </summary>
	private float walk_delay;

	public RivalCtl()
	{
	}

	/// <summary>
	/// Must run to completion, for example through StartCoroutine, before any other member is used,
	/// since it creates the lists. The enemy text comes from the server during an event and from
	/// Resources otherwise.
	/// </summary>
	public IEnumerator Initialize(string _stage)
	{
		this.stage = _stage;
		this.rivals = new List<List<RivalCat>>();
		this.rival_trash = new List<RivalCat>();
		this.cidx_list = new List<CAT_DATA>();
		string eventName = null;
		TextAsset textAsset;
		if (UserDataCtrl.game_event != null)
		{
			yield return GameCtrl.inst.StartCoroutine(ServerControl.GetEventObject(UserDataCtrl.game_event.id, UserDataCtrl.game_event.level, "enemy"));
			textAsset = (TextAsset)AssetBunTool.instObject;
		}
		else
		{
			textAsset = (TextAsset)Resources.Load("Stage/" + UserDataCtrl.getCurrentStagePath() + "/enemy", typeof(TextAsset));
		}
		// Each row is lane,name,z. The lane is 1-based. The name is looked up as a cat index, or
		// passed through as the event name. The third column is both the Z offset from StartZ and
		// the wave key.
		StringReader reader = new StringReader(textAsset.text);
		int wave = 0;
		int lastWave = -1;
		List<RivalCat> waveList = null;
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			if (this.rivals.Count >= MAX_RIVAL)
			{
				break;
			}
			string[] parts = line.Split(",".ToCharArray());
			// Rows without exactly three fields, including blank lines, are skipped; a non-numeric
			// lane or third field makes Parse throw.
			if (parts.Length != 3)
			{
				continue;
			}
			int lane = int.Parse(parts[0]) - 1;
			int catIndex = -1;
			// Outside events an unknown cat name skips the row; in event mode catIndex stays -1
			// and the name column is used instead.
			if (UserDataCtrl.game_event == null)
			{
				catIndex = CharDataCtrl.inst.getCatDataIndexByName(parts[1]);
				if (catIndex < 0)
				{
					continue;
				}
			}
			float offsetZ = float.Parse(parts[2]);
			wave = int.Parse(parts[2]);
			// Consecutive rows with the same third column form one wave; a change closes the
			// previous wave and opens a new one, so rows of one wave must be adjacent.
			if (lastWave != wave)
			{
				if (waveList != null)
				{
					// A wave of a single rival in lane 2 or 3 is centred: LeftX + 2.5 * 2.2 = -5.5
					// + 5.5 = 0, keeping its Z.
					if (waveList.Count == 1 && (waveList[0].GetLane() == 2 || waveList[0].GetLane() == 3))
					{
						Vector3 position = waveList[0].gobj.transform.position;
						waveList[0].setPos(new Vector3(this.LeftX + 2.5f * this.laneWidth, 0f, position.z));
					}
					this.rivals.Add(waveList);
				}
				waveList = new List<RivalCat>();
				lastWave = wave;
			}
			if (UserDataCtrl.game_event != null)
			{
				eventName = parts[1];
			}
			RivalCat rivalCat = new RivalCat();
			// Waits for the rival's own loading before positioning it, so rivals are created one
			// after another.
			yield return GameCtrl.inst.StartCoroutine(rivalCat.Initialize(eventName, catIndex, lane));
			// Example: lane 1 with offset 4 lands at x = -5.5 + 2.2 = -3.3, z = 23.30133 + 4 =
			// 27.30133.
			rivalCat.setPos(new Vector3(this.LeftX + (float)lane * this.laneWidth, 0f, this.StartZ + offsetZ));
			waveList.Add(rivalCat);
			this.addCatIndexList((CAT_DATA)catIndex);
		}
		// The last open wave has no following row to close it, so it is added here.
		if (waveList != null)
		{
			this.rivals.Add(waveList);
		}
		// Boss stages use the first rival of the first wave, so the file must yield at least one
		// rival. It is moved to z 5.89, shown at once and scaled by 1.4, so a scale of 1 becomes
		// 1.4.
		if (UserDataCtrl.isBossStage)
		{
			this.rivals[0][0].setBoss(true);
			this.rivals[0][0].setPos(new Vector3(0f, 0f, 5.89f));
			this.show(0);
			this.rivals[0][0].animate(0, 0f);
			float scale = this.rivals[0][0].gobj.transform.localScale.x;
			scale *= 1.4f;
			this.rivals[0][0].gobj.transform.localScale = new Vector3(scale, scale, scale);
		}
		RivalCtl.inst = this;
	}

	/// <summary>
	/// True when no waves remain; otherwise true only when every non-null rival of the front wave
	/// reports ready.
	/// </summary>
	public bool IsReady()
	{
		if (this.isEmpty())
		{
			return true;
		}
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				if (!rivalCat.IsReady())
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Orders a one-step move only for front-wave rivals whose Z is below maxz; the parameterless
	/// overload orders every one.
	/// </summary>
	public void Advance(float maxz)
	{
		if (this.rivals.Count > 0)
		{
			for (int i = 0; i < this.rivals[0].Count; i++)
			{
				if (this.rivals[0][i] != null)
				{
					if (this.rivals[0][i].gobj.transform.position.z < maxz)
					{
						this.rivals[0][i].SetMoveTo(1);
					}
				}
			}
		}
	}

	public void Advance()
	{
		if (this.rivals.Count > 0)
		{
			for (int i = 0; i < this.rivals[0].Count; i++)
			{
				if (this.rivals[0][i] != null)
				{
					this.rivals[0][i].SetMoveTo(1);
				}
			}
		}
	}

	public void AdvanceAfterMove()
	{
		this.advanceAfterMove = true;
	}

	/// <summary>
	/// Per-frame update: steps each front-wave rival, applies a pending advance, then handles the
	/// walking sound.
	/// </summary>
	public void Proc()
	{
		if (!this.isEmpty())
		{
			for (int i = 0; i < this.rivals[0].Count; i++)
			{
				if (this.rivals[0][i] != null)
				{
					this.rivals[0][i].Step();
					// A step can remove the last rival and its wave, so the loop stops instead of
					// indexing an empty list.
					if (this.isEmpty())
					{
						break;
					}
				}
			}
		}
		// The pending advance runs once the heroes report ready.
		if (this.advanceAfterMove && GameCtrl.inst.heroctl.IsReady())
		{
			this.advanceAfterMove = false;
			this.Advance();
		}

		// isEmpty is checked first because IsAdvancing reads rivals[0]. While any rival advances,
		// the sound repeats every 0.3 s.
		if (!this.isEmpty() && this.IsAdvancing())
		{
			this.walk_delay -= Time.deltaTime;
			if (this.walk_delay <= 0f)
			{
				this.walk_delay = 0.3f;
				csound.SeReq(44);
			}
		}
	}

	/// <summary>
	/// Requires a non-empty wave list. Affects live rivals whose Z exceeds heroZ by more than 0 and
	/// at most GameCtrl.RIVAL_ATTACK_DIST. StartAttack, AddTurns, the Reset methods, OnPuzzleTurn
	/// and KillRow use the same window.
	/// </summary>
	public void SetVictory()
	{
		float z = GameCtrl.inst.heroctl.heroZ();
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				float dz = rivalCat.gobj.transform.position.z - z;
				RIVAL_STATE state = rivalCat.GetState();
				if (state != RIVAL_STATE.DEAD && dz > 0f && dz <= GameCtrl.RIVAL_ATTACK_DIST)
				{
					rivalCat.Victory();
					GameCtrl.inst.beffect.HideCatGauge(rivalCat);
				}
			}
		}
	}

	public void StartAttack()
	{
		float z = GameCtrl.inst.heroctl.heroZ();
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				float dz = rivalCat.gobj.transform.position.z - z;
				RIVAL_STATE state = rivalCat.GetState();
				if (state != RIVAL_STATE.DEAD && dz > 0f && dz <= GameCtrl.RIVAL_ATTACK_DIST)
				{
					rivalCat.StartAttack();
				}
			}
		}
	}

	public bool IsAdvancing()
	{
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			if (this.rivals[0][i] != null)
			{
				if (this.rivals[0][i].GetState() == RIVAL_STATE.ADVANCE)
				{
					return true;
				}
			}
		}
		return false;
	}


	/// <summary>
	/// Any front-wave rival at z &lt;= -3 ends the game; its attack animation is started before
	/// returning true.
	/// </summary>
	public bool IsGameOver()
	{
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				if (rivalCat.gobj.transform.position.z <= -3f)
				{
					rivalCat.gobj.animation.Play("cat_JangGum_attack");
					return true;
				}
			}
		}
		return false;
	}

	public void updateHp()
	{
		if (this.isEmpty())
		{
			return;
		}
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				rivalCat.updateHp();
			}
		}
	}

	/// <summary>
	/// True when no live rival lies in (myz, myz + within]; the inverse of HasLiveRival, except
	/// that HasLiveRival also accepts a null or empty wave list.
	/// </summary>
	public bool CloseRivalDead(float myz, float within)
	{
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				float dz = rivalCat.gobj.transform.position.z - myz;
				RIVAL_STATE state = rivalCat.GetState();
				if (state != RIVAL_STATE.DEAD && dz > 0f && dz <= within)
				{
					return false;
				}
			}
		}
		return true;
	}

	public void DoStandAll(float myz, float within)
	{
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				float dz = rivalCat.gobj.transform.position.z - myz;
				RIVAL_STATE state = rivalCat.GetState();
				if (state != RIVAL_STATE.DEAD && dz > 0f && dz <= within)
				{
					rivalCat.DoStand();
				}
			}
		}
	}

	/// <summary>
	/// Counts rivals in the attack window whose attackWaitTurn is 1 or less.
	/// </summary>
	public int GetNumAttackers()
	{
		float z = GameCtrl.inst.heroctl.heroZ();
		int count = 0;
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				float dz = rivalCat.gobj.transform.position.z - z;
				RIVAL_STATE state = rivalCat.GetState();
				if (state != RIVAL_STATE.DEAD && dz > 0f && dz <= GameCtrl.RIVAL_ATTACK_DIST && rivalCat.attackWaitTurn <= 1)
				{
					count++;
				}
			}
		}
		return count;
	}
	/// <summary>
	/// Candidates must be ready and neither dying nor dead. Random.Range with int bounds excludes
	/// the upper bound, so the pick falls on index 0 to count - 1. Returns null if none qualify.
	/// </summary>
	public RivalCat GetRandomTarget(float myz, float within)
	{
		RivalCat[] candidates = new RivalCat[this.rivals[0].Count];
		int count = 0;
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				float dz = rivalCat.gobj.transform.position.z - myz;
				RIVAL_STATE state = rivalCat.GetState();
				if (rivalCat.IsReady() && state != RIVAL_STATE.DYING && state != RIVAL_STATE.DEAD && dz > 0f && dz <= within)
				{
					candidates[count++] = rivalCat;
				}
			}
		}
		if (count > 0)
		{
			return candidates[UnityEngine.Random.Range(0, count)];
		}
		return null;
	}

	/// <summary>
	/// This filter ignores state, so ready rivals in range are returned even when dying or dead.
	/// </summary>
	public RivalCat[] GetCloseRivals(float myz, float within)
	{
		List<RivalCat> list = new List<RivalCat>();
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				float dz = rivalCat.gobj.transform.position.z - myz;
				if (rivalCat.IsReady() && dz > 0f && dz <= within)
				{
					list.Add(rivalCat);
				}
			}
		}
		return list.ToArray();
	}

	public bool HasLiveRival(float myz, float within)
	{
		if (this.rivals != null && this.rivals.Count > 0)
		{
			for (int i = 0; i < this.rivals[0].Count; i++)
			{
				RivalCat rivalCat = this.rivals[0][i];
				if (rivalCat != null)
				{
					float dz = rivalCat.gobj.transform.position.z - myz;
					RIVAL_STATE state = rivalCat.GetState();
					if (state != RIVAL_STATE.DEAD && dz > 0f && dz <= within)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	public void AddTurns(int t)
	{
		float z = GameCtrl.inst.heroctl.heroZ();
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				float dz = rivalCat.gobj.transform.position.z - z;
				RIVAL_STATE state = rivalCat.GetState();
				if (state != RIVAL_STATE.DEAD && dz > 0f && dz <= GameCtrl.RIVAL_ATTACK_DIST)
				{
					rivalCat.AddTurns(t);
				}
			}
		}
	}

	public void ResetAttackTurn()
	{
		float z = GameCtrl.inst.heroctl.heroZ();
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				float dz = rivalCat.gobj.transform.position.z - z;
				RIVAL_STATE state = rivalCat.GetState();
				if (state != RIVAL_STATE.DEAD && dz > 0f && dz <= GameCtrl.RIVAL_ATTACK_DIST)
				{
					rivalCat.ResetAttackTurn();
				}
			}
		}
	}

	public void ResetPuzzleTurn()
	{
		float z = GameCtrl.inst.heroctl.heroZ();
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				float dz = rivalCat.gobj.transform.position.z - z;
				RIVAL_STATE state = rivalCat.GetState();
				if (state != RIVAL_STATE.DEAD && dz > 0f && dz <= GameCtrl.RIVAL_ATTACK_DIST)
				{
					rivalCat.ResetTurn();
				}
			}
		}
	}

	public void OnPuzzleTurn()
	{
		float z = GameCtrl.inst.heroctl.heroZ();
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				float dz = rivalCat.gobj.transform.position.z - z;
				RIVAL_STATE state = rivalCat.GetState();
				if (state != RIVAL_STATE.DEAD && dz > 0f && dz <= GameCtrl.RIVAL_ATTACK_DIST)
				{
					rivalCat.OnTurn();
				}
			}
		}
		this.ResetAttackTurn();
	}

	/// <summary>
	/// Collects the same candidates as GetRandomTarget, orders them from highest to lowest agility
	/// and returns the one at position skip. Example: agilities 5, 9, 7 sort to 9, 7, 5, so skip 1
	/// returns the 7 and skip 3 returns null. List.Sort is unstable, so ties may come back in any
	/// order.
	/// </summary>
	public RivalCat GetCloseRivalSkipByAgil(int skip, float myz, float within)
	{
		List<RivalCat> list = new List<RivalCat>();
		int count = 0;
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				float dz = rivalCat.gobj.transform.position.z - myz;
				RIVAL_STATE state = rivalCat.GetState();
				if (rivalCat.IsReady() && state != RIVAL_STATE.DYING && state != RIVAL_STATE.DEAD && dz > 0f && dz <= within)
				{
					list.Add(rivalCat);
					count++;
				}
			}
		}
		if (count > 0)
		{
			list.Sort((RivalCat r1, RivalCat r2) => 
			{
				return (r1.getAgility() != r2.getAgility()) ? ((r1.getAgility() <= r2.getAgility()) ? 1 : -1) : 0;
			});
			if (skip < count)
			{
				return list[skip];
			}
		}
		return null;
	}

	/// <summary>
	/// Same filter in list order; skip counts qualifying rivals passed over, so skip 0 returns the
	/// first.
	/// </summary>
	public RivalCat GetCloseRivalSkip(int skip, float myz, float within)
	{
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				float dz = rivalCat.gobj.transform.position.z - myz;
				RIVAL_STATE state = rivalCat.GetState();
				if (rivalCat.IsReady() && state != RIVAL_STATE.DYING && state != RIVAL_STATE.DEAD && dz > 0f && dz <= within)
				{
					if (skip == 0)
					{
						return rivalCat;
					}
					skip--;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Nearest positive Z among live front-wave rivals; 2.14748365E+09 is returned when none
	/// qualify, including when no waves remain.
	/// </summary>
	public float NextRivalZ()
	{
		float result = 2.14748365E+09f;
		if (this.rivals != null && this.rivals.Count > 0)
		{
			for (int i = 0; i < this.rivals[0].Count; i++)
			{
				RivalCat rivalCat = this.rivals[0][i];
				if (rivalCat != null)
				{
					if (rivalCat.GetState() != RIVAL_STATE.DEAD)
					{
						float z = rivalCat.gobj.transform.position.z;
						// A rival with badstatus 2 is treated as 4 units farther, so one at z 3
						// counts as 7.
						if (rivalCat.badstatus == 2)
						{
							z += 4f;
						}
						if (z > 0f && z < result)
						{
							result = z;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// True when a live rival in the same lane is ahead of z by more than 0 and at most 3: with z
	/// 10, a rival at 8 gives dz 2 and returns true.
	/// </summary>
	public bool CheckFront(int id, int lane, float z)
	{
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				if (rivalCat.GetState() != RIVAL_STATE.DEAD)
				{
					if (rivalCat.GetLane() == lane)
					{
						float dz = z - rivalCat.gobj.transform.position.z;
						if (dz > 0f && dz <= 3f)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Compares the absolute Z of each live rival in the lane with z, so a rival at -2 qualifies
	/// when z is 2.
	/// </summary>
	public bool CheckCanAttack(int lane, float z)
	{
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				if (rivalCat.GetState() != RIVAL_STATE.DEAD)
				{
					if (rivalCat.GetLane() == lane)
					{
						float absZ = Mathf.Abs(rivalCat.gobj.transform.position.z);
						if (absZ <= z)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	public void KillRow()
	{
		float z = GameCtrl.inst.heroctl.heroZ();
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				float dz = rivalCat.gobj.transform.position.z - z;
				RIVAL_STATE state = rivalCat.GetState();
				if (state != RIVAL_STATE.DEAD && dz > 0f && dz <= GameCtrl.RIVAL_ATTACK_DIST)
				{
					rivalCat.AddDamageDebug();
				}
			}
		}
	}
	/// <summary>
	/// Covers every wave, not just the front one, and calls AddDamageDebug on each rival that is
	/// not yet dead.
	/// </summary>
	public void KillAll()
	{
		for (int i = 0; i < this.rivals.Count; i++)
		{
			for (int j = 0; j < this.rivals[i].Count; j++)
			{
				RivalCat rivalCat = this.rivals[i][j];
				if (rivalCat != null)
				{
					RIVAL_STATE state = rivalCat.GetState();
					if (state != RIVAL_STATE.DEAD)
					{
						rivalCat.AddDamageDebug();
					}
				}
			}
		}
	}

	/// <summary>
	/// Matches by GameObject; the death effect is spawned at the rival's position before Clean
	/// runs.
	/// </summary>
	public void KillRival(GameObject r)
	{
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			RivalCat rivalCat = this.rivals[0][i];
			if (rivalCat != null)
			{
				if (r == rivalCat.gobj)
				{
					GameObject dieEffect = UnityEngine.Object.Instantiate(GamePrefabController.Load("Prefabs/diechar")) as GameObject;
					dieEffect.transform.position = rivalCat.gobj.transform.position;
					rivalCat.Clean();
					if (rivalCat == GameCtrl.inst.attackCatTarget)
					{
						GameCtrl.inst.ClearAttackTarget();
					}
					this.rival_trash.Add(rivalCat);
					// getRewards reads rivals[0][i], so it must run before RemoveAt. Removing the
					// last rival drops the wave and brings the next one to the front. The break
					// avoids iterating the changed list.
					this.getRewards(i);
					this.rivals[0].RemoveAt(i);
					if (this.rivals[0].Count == 0)
					{
						this.rivals.RemoveAt(0);
					}
					break;
				}
			}
		}
	}

	private void getRewards(int index)
	{
		GameCtrl.inst.config.coins += this.rivals[0][index].GetCoinReward();
	}

	/// <summary>
	/// Each RemoveAt shifts later items down, so i is decremented to re-read the same slot; the
	/// loop ends with the trash empty.
	/// </summary>
	public void DestroyTrash()
	{
		for (int i = 0; i < this.rival_trash.Count; i++)
		{
			UnityEngine.Object.Destroy(this.rival_trash[i].gobj);
			this.rival_trash.RemoveAt(i);
			i--;
		}
	}

	public void DestroyBehind(Vector3 eyepos, Vector3 eyedir)
	{
		for (int i = 0; i < this.rival_trash.Count; i++)
		{
			Vector3 fromEye = this.rival_trash[i].gobj.transform.position - eyepos;
			// A negative dot product means the object lies behind the eye direction; only those
			// are destroyed, and the rest stay queued.
			if (Vector3.Dot(fromEye, eyedir) < 0f)
			{
				UnityEngine.Object.Destroy(this.rival_trash[i].gobj);
				this.rival_trash.RemoveAt(i);
				i--;
			}
		}
	}

	public bool isEmpty()
	{
		return this.rivals.Count == 0;
	}

	/// <summary>
	/// Searches only the front wave by GameObject name and returns null if none matches.
	/// </summary>
	public RivalCat getCat(string _name)
	{
		RivalCat result = null;
		for (int i = 0; i < this.rivals[0].Count; i++)
		{
			if (this.rivals[0][i].gobj.name == _name)
			{
				result = this.rivals[0][i];
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// These index accessors read the front wave directly; idx must be in 0 to getCount() - 1.
	/// </summary>
	public RivalCat getCat(int idx)
	{
		return this.rivals[0][idx];
	}

	public int getCount()
	{
		return this.rivals[0].Count;
	}

	public int getWaveCount()
	{
		return this.rivals.Count;
	}

	public float getHP(int idx)
	{
		return this.rivals[0][idx].hp;
	}

	public void show(int idx)
	{
		this.rivals[0][idx].show();
	}

	public void hide(int idx)
	{
		this.rivals[0][idx].hide();
	}

	/// <summary>
	/// Adds cdata only if it is not already listed, so each value appears once, in first-seen
	/// order.
	/// </summary>
	public void addCatIndexList(CAT_DATA cdata)
	{
		if (this.cidx_list.Count == 0)
		{
			this.cidx_list.Add(cdata);
		}
		else
		{
			bool found = false;
			foreach (CAT_DATA current in this.cidx_list)
			{
				if (current == cdata)
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				this.cidx_list.Add(cdata);
			}
		}
	}
}
