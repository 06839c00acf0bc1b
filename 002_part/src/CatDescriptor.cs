/*
 * Holds a cat's stats as inspector fields and turns them into new data on each GetData call,
 * splitting them between the CatData itself and a single CharATB entry in its cATB list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatDescriptor : MonoBehaviour {

	public string cname;
	public string description;
	public int element;
	public int attack_type;
	public int skill_idx;
	public float max_hp;
	public float attack_power;
	public int attack_time;
	public float special_power;
	public int special_time;
	public int agility;
	public int defense;
	public int cri_rate;
	public int exp_reward;
	public int gold_reward;
	public int turnMax = 2;
	public int turnMin = 1;

	/// <summary>
	/// Builds new objects on every call, so callers can change the result without touching this
	/// component; hp, attack, special, agility, defense and crit rate go into the CharATB, and the
	/// rest go onto CatData.
	/// </summary>
	public CatData GetData(){
		CatData cd = new CatData ();
		CharATB cb = new CharATB ();
		cd.cname = cname;
		cd.description = description;
		cb.max_hp = max_hp;
		cd.element = element;
		cb.attack_power = attack_power;
		cb.attack_time = attack_time;
		cb.special_power = special_power;
		cb.special_time = special_time;
		cd.attack_type = attack_type;
		cd.skill_idx = skill_idx;
		cb.agility = agility;
		cb.defense = defense;
		cb.cri_rate = cri_rate;
		cd.exp_reward = exp_reward;
		cd.gold_reward = gold_reward;
		cd.turn_max = turnMax;
		cd.turn_min = turnMin;
		cd.cATB = new List<CharATB> ();
		cd.cATB.Add(cb);
		return cd;
	}


}
