/*
 * Keeps the player's owned heroes in one list, with a single entry selected by index, or -1 when
 * none is. Most changes write back through UserDataCtrl, either the whole inventory or one unit by
 * its list index, so indices must stay stable between a change and its save. An entry whose amount
 * reaches zero stays in the list until checkHeroAmount removes it and shifts the selection to
 * match. The per-unit helpers treat an entry with amount n as n separate units.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroInventory
{
	public static HeroInventory inst = null;
	private List<HeroUnit> hero_list = new List<HeroUnit>();
	
	private int selected_idx = -1;

	public void init()
	{
		// The selection is reset after loading, because earlier indices may no longer match the
		// reloaded list.
		UserDataCtrl.loadHeroInventory();
		selected_idx = -1;
		for(int i=0; i<hero_list.Count; i++)
		{
			hero_list[i].update();
		}
	}

	public void selectHero(int idx)
	{
		selected_idx = idx;
	}
	public int getSelectedHeroIndex()
	{
		return selected_idx;
	}
	
	public void ClearList()
	{
		hero_list.Clear ();
	}
	public void addHero(HERO_DATA mdata)
	{
		HeroUnit nmu = new HeroUnit();
		nmu.data_idx = (int)mdata;
		nmu.level = 1;
		nmu.addAmount(1);
		hero_list.Add(nmu);
		UserDataCtrl.saveHeroInventory();
	}
	
	public void decreaseHeroMotivation(int idx)
	{
		// Steps motivation down one enum value, stopping at 0, and saves the whole inventory.
		int current_value = (int)hero_list[idx].cMotivation;
		if(current_value > 0)
		{
			current_value--;
		}
		saveHeroMotivation(idx, (MOTIVATION)current_value);
	}
	
	public void maxHeroMotivation(int idx)
	{
		saveHeroMotivation(idx, MOTIVATION.GENKI);
	}
	
	public void setHeroMotivation(int idx, MOTIVATION m)
	{
		hero_list[idx].cMotivation = m;
	}
	
	public void saveHeroMotivation(int idx, MOTIVATION m)
	{
		setHeroMotivation(idx, m);
		UserDataCtrl.saveHeroInventory();
	}
	
	public void addHero(HeroUnit mu, bool save = true)
	{
		bool added = false;
		if(!added)
		{
			if(hero_list.Count > 0)
			{
				HeroUnit u;
				// New heroes go before the first entry with a larger data_idx, or before the first
				// entry with the same data_idx and a lower level. With [(2,L3),(2,L1),(5,L0)],
				// adding (2,L2) lands at index 1. This keeps the order only if the list was
				// already ordered.
				for(int i=0; i<hero_list.Count; i++)
				{
					u = hero_list[i];
					if(mu.data_idx < u.data_idx)
					{
						hero_list.Insert (i, mu);
						break;
					}
					else if(mu.data_idx == u.data_idx && mu.level > u.level)
					{
						hero_list.Insert (i, mu);
						break;
					}
					else if(i+1>= hero_list.Count)
					{
						hero_list.Add(mu);
						break;
					}
				}
			}
			else 
			{
				hero_list.Add(mu);
			}
			if(save) UserDataCtrl.saveHeroInventory();
		}
	}
	
	/// <summary>
	/// A saved stack of n is expanded into n units of its own, each with amount 1; the inventory is
	/// saved again only when a stack was split.
	/// </summary>
	public void insertLoadedHero(HeroUnit mu)
	{
		int amount = mu.amount;
		for(int i=0; i < amount; i++)
		{
			HeroUnit u = new HeroUnit();
			u.data_idx = mu.data_idx;
			u.level = mu.level;
			u.amount = 1;
			u.cMotivation = mu.cMotivation;
			hero_list.Add(u);
		}
		if(amount>1)
		{
			UserDataCtrl.saveHeroInventory();
		}
	}
	
	public HeroUnit getSelectedHero()
	{
		return getHeroUnit(selected_idx);
	}
	public HeroData getSelectedHeroData()
	{
		return getHeroData(selected_idx);
	}
	/// <summary>
	/// Out-of-range indices, including the -1 "none selected" value, return null rather than
	/// throwing.
	/// </summary>
	public HeroUnit getHeroUnit(int idx)
	{
		HeroUnit mu = null;
		if(idx >= 0 && idx < hero_list.Count)
		{
			mu = hero_list[idx];
		}
		return mu;
	}
	public int getDataIndex(int idx)
	{
		return hero_list[idx].data_idx;
	}
	public HeroData getHeroData(int idx)
	{
		HeroData md = null;
		if(idx >= 0 && idx < hero_list.Count)
		{
			md = CharDataCtrl.inst.getHeroData(hero_list[idx].data_idx);
		}
		return md;
	}
	
	
	public int totalUnit()
	{
		return hero_list.Count;
	}
	
	public void levelUp(int uidx)
	{
		HeroUnit mu = hero_list[uidx];
		mu.addLevel(1);
		hero_list[uidx] = mu;
		
		UserDataCtrl.saveHeroUnit(uidx);
	}
	
	public void setAmount(int uidx, int n)
	{
		hero_list[uidx].setAmount( n );
		UserDataCtrl.saveHeroUnit(uidx);
	}
	public void reduceSelectedHeroAmount()
	{
		if(selected_idx != -1)
		{
			addAmount(selected_idx, -1);
		}
		// The usage log is written even when no hero is selected.
		UserDataCtrl.LogHeroUsed();
	}
	public void addAmount(int uidx, int n, bool save = true)
	{
		hero_list[uidx].addAmount( n );
		if(save) UserDataCtrl.saveHeroUnit(uidx);
	}
	
	public void checkHeroAmount()
	{
		if(hero_list.Count > 0)
		{
			bool changed = false;
			bool repeat = true;
			while(repeat)
			{
				repeat = false;
				for(int i=0; i < hero_list.Count; i++)
				{
					if(hero_list[i].amount <= 0)
					{
						// Removing index i shifts later entries down, so a selection past i is
						// decremented to keep pointing at the same hero. Because the list changes,
						// the scan restarts after each removal.
						if(selected_idx == i) selected_idx = -1;
						else if(selected_idx > i) selected_idx--;
						hero_list.RemoveAt(i);
						changed = true;
						repeat = true;
						break;
					}
				}
			}
			if(changed) UserDataCtrl.saveHeroInventory();
		}
	}
	
	public int getTotalHeroPerUnit()
	{
		int total = 0;
		foreach(var u in hero_list)
		{
			total += u.amount;
		}
		return total;
	}
	
	public List<HeroUnit> getHeroListPerUnit()
	{
		List<HeroUnit> list = new List<HeroUnit>();
		foreach(var u in hero_list)
		{
			for(int j=0; j<u.amount; j++)
			{
				// The same HeroUnit reference is added amount times, not copies.
				list.Add(u);
			}
		}
		return list;
	}
	
	public int getHeroIndexByUnitIndex(int uidx)
	{
		// Maps a flat unit position to a list index by subtracting amounts. With amounts [2,3] and
		// uidx 3, it goes 3-2=1 and then 1-3=-2, so it returns 1. A position past the total
		// returns 0.
		int n = 0;
		for(int i=0; i < hero_list.Count; i++)
		{
			uidx -= hero_list[i].amount;
			if(uidx < 0)
			{
				n = i;
				break;
			}
		}
		return n;
	}
}
