/*
 * Holds the player's owned mouse units and an ordered list of up to four selected unit indices,
 * one per lane. A fifth lane, at index TOTAL_SELECT, is served by the hero currently selected in
 * HeroInventory. init loads the saved inventory, seeds default units when it is empty, creates
 * HeroInventory if needed, and refreshes every unit's cached data. The per-lane stat getters
 * combine the lane's data with its unit level. The static area helpers swap in fixed lineups for
 * areas 5 and 6.
 */
using UnityEngine;
using System.Collections.Generic;

public class MouseInventory
{
	public static MouseInventory inst = null;
	
	public const int TOTAL_SELECT = 4;

	public const int MAX_MOUSE_SLOT = 5;
	
	private List<MouseUnit> mu_list = new List<MouseUnit>();
	private List<int> selected_idx = new List<int>();
	
	public void init()
	{
		UserDataCtrl.loadMouseInventory();
		// New players get the default units, which are saved right away.
		if(mu_list.Count <= 0)
		{
			getDefaultMouseUnit();
			UserDataCtrl.saveMouseInventory();
			
			Debug.Log ("set Default Mouse");
		}
		if(HeroInventory.inst == null)
		{
			HeroInventory.inst = new HeroInventory();
			HeroInventory.inst.init();
		}
		for(int i=0; i < mu_list.Count; i++)
		{
			mu_list[i].update();
		}
	}

	public void AddStageMouse(int area)
	{
		// FIGHTER is the "nothing to add" marker here, since every inventory starts with it. Area
		// 3 grants two units.
		MOUSE_DATA md = MOUSE_DATA.FIGHTER, md2=MOUSE_DATA.FIGHTER;
		switch (area)
		{
		case 0:
			md = MOUSE_DATA.COCK;
			// For area 0, the tutorial phase is set before the unit is added, while it is still
			// missing.
			if(!haveMouse(md))
				UserDataCtrl.tutorialPhase = 20;
				
			break;
		case 1:
			md = MOUSE_DATA.MONK;
			break;
		case 2:
			md = MOUSE_DATA.BORG;
			break;
		case 3:
			md = MOUSE_DATA.MUSICA;
			md2 = MOUSE_DATA.BARD;
			break;
		case 4:
			md = MOUSE_DATA.HAKASE;
			break;
		}

		if(md != MOUSE_DATA.FIGHTER && !haveMouse(md))
		{
			addNewMouse(md);
		}
		if(md2 != MOUSE_DATA.FIGHTER && !haveMouse(md2))
		{
			addNewMouse(md2);
		}
	}

	public void getDefaultMouseUnit()
	{
		addNewMouse(MOUSE_DATA.FIGHTER);
		addNewMouse(MOUSE_DATA.THIEF);
		addNewMouse(MOUSE_DATA.ARCHER);
		// Only three units exist at this point, so selectMouse(3) fails its count check and just
		// three lanes are selected.
		for(int i=0; i<4; i++)
			selectMouse(i);
	}
	
	public void swapSelect(int x1, int x2)
	{
		int swaprd;
		swaprd = selected_idx[x1];
		selected_idx[x1] = selected_idx[x2];
		selected_idx[x2] = swaprd;
		// Both lanes are saved separately because each save covers one slot.
		UserDataCtrl.saveSelectedMouse(x1);
		UserDataCtrl.saveSelectedMouse(x2);
	}

	
	public void insertMouse(int sidx, int uidx)
	{
		// The unit leaving the slot loses its selected flag before the new one gains it.
		mu_list[selected_idx[sidx]].isSelected = false;
		selected_idx[sidx] = uidx;
		mu_list[uidx].isSelected = true;
		
		UserDataCtrl.saveSelectedMouse(sidx);
	}

	public void selectMouse(int uidx)
	{
		// Selection only appends; it cannot pass the number of owned units or TOTAL_SELECT.
		if(selected_idx.Count < mu_list.Count && selected_idx.Count < TOTAL_SELECT)
		{
			selected_idx.Add(uidx);
			mu_list[uidx].isSelected = true;
			
			UserDataCtrl.saveSelectedMouse(selected_idx.Count - 1);
		}
	}
	
	
	public bool haveMouse(MOUSE_DATA mdata)
	{
		for(int i=0; i < mu_list.Count; i++)
		{
			if(mu_list[i].data_idx == (int)mdata)
			{
				return true;
			}
		}
		return false;
	}
	
	public void addNewMouse(MOUSE_DATA mdata)
	{
		// Adding a data index already owned does nothing, so each data index appears at most once.
		for(int i=0; i < mu_list.Count; i++)
		{
			if(mu_list[i].data_idx == (int)mdata)
			{
				return;
			}
		}
		MouseUnit mu = new MouseUnit();
		mu.data_idx = (int)mdata;
		mu.level = 0;

		addMouseToList(mu);
		// update runs after the unit is in the list, so its cached data matches the new index
		// before saving.
		mu.update();

		UserDataCtrl.saveMouseInventory();
	}

	public void addMouseToList(MouseUnit mu)
	{
		mu_list.Add(mu);
	}
	
	public int getSelectedMouseIndex(int lane_idx)
	{
		if(lane_idx < selected_idx.Count)
		{
			return selected_idx[lane_idx];
		}
		else
		{
			return -1;
		}
	}
	
	public int getSelectedDataIndex(int lane_idx)
	{
		int idx = -1;
		MouseUnit mu = getSelectedMouse(lane_idx);
		if(mu != null)
		{
			idx = mu.data_idx;
		}
		return idx;
	}
	
	public MouseUnit getMouseByBaseType(MOUSE_DATA mdata)
	{
		for(int i=0; i < mu_list.Count; i++)
		{
			int temp_mdata = mu_list[i].data_idx;
			// The base type is taken as data_idx % 10, so for example 13 matches base value 3. The
			// first unit found in list order is returned.
			temp_mdata = temp_mdata % 10;
			if(temp_mdata == (int)mdata)
			{
				return mu_list[i];
			}
		}
		return null;
	}
	public MouseUnit getSelectedMouse(int lane_idx)
	{
		MouseUnit mu = null;
		// Lanes below the selection count map to owned units, lane TOTAL_SELECT maps to the
		// selected hero, and any other lane yields null.
		if(lane_idx < selected_idx.Count)
		{
			int n = selected_idx[lane_idx];
			mu = getMouseUnit(n);
		}
		else if(lane_idx == TOTAL_SELECT)//HERO
		{
			mu = HeroInventory.inst.getSelectedHero();
		}
		return mu;
	}
	
	public MouseData getSelectedMouseData(int lane_idx)
	{
		MouseData md = null;
		if(lane_idx < TOTAL_SELECT)
		{
			if(lane_idx < selected_idx.Count)
			{
				int n = selected_idx[lane_idx];
				md = getMouseData(n);
			}
		}
		else
		{
			// Every lane at or above TOTAL_SELECT reads hero data, which is null when no hero is
			// selected.
			md = HeroInventory.inst.getSelectedHeroData();
		}
		return md;
	}
	
	public bool findSelect(int idx)
	{
		bool found = false;
		
		foreach(int n in selected_idx)
		{
			if(n == idx)
			{
				found = true;
				break;
			}
		}
		return found;
	}
	
	public int getDataIndex(int idx)
	{
		return mu_list[idx].data_idx;
	}
	
	public MouseUnit getMouseUnit(int idx)
	{
		return mu_list[idx];
	}
	
	public MouseData getMouseData(int idx)
	{
		return CharDataCtrl.inst.getMouseData(mu_list[idx].data_idx);
	}
	
	public int getTurns(int lane_idx)
	{
		MouseData md = getSelectedMouseData(lane_idx);
		MouseUnit omu = getSelectedMouse(lane_idx);
		// These getters take their data and level from the same lane, so that lane must resolve to
		// a unit.
		return md.getTurns(omu.level);
	}
	
	public float getAttackPower(int lane_idx)
	{
		MouseData md = getSelectedMouseData(lane_idx);
		MouseUnit omu = getSelectedMouse(lane_idx);
		return md.getAttackPower(omu.level);
	}
	
	public float getDef(int lane_idx)
	{
		MouseData md = getSelectedMouseData(lane_idx);
		MouseUnit omu = getSelectedMouse(lane_idx);
		return md.getDef(omu.level);
	}
	
	public float getMaxHP(int lane_idx)
	{
		MouseData md = getSelectedMouseData(lane_idx);
		MouseUnit omu = getSelectedMouse(lane_idx);
		return md.getMaxHP(omu.level);
	}
	
	public int getEnergy(int lane_idx)
	{
		MouseData md = getSelectedMouseData(lane_idx);
		MouseUnit omu = getSelectedMouse(lane_idx);
		return md.getEnergy(omu.level);
	}
	
	public int getAgility(int lane_idx)
	{
		MouseUnit omu = getSelectedMouse(lane_idx);
		return omu.getAgility();
	}
	
	public int getSelectCount()
	{
		return selected_idx.Count;
	}

	public int totalUnit()
	{
		return mu_list.Count;
	}

	public void levelUp(int uidx)
	{
		MouseUnit mu = mu_list[uidx];
		mu.addLevel(1);
		mu_list[uidx] = mu;
		UserDataCtrl.saveMouseUnit(uidx);
	}
	
	public void evolution(int uidx)
	{
		// The next data index is read from the unit's current data before it changes.
		MouseData nmd = CharDataCtrl.inst.getMouseData(mu_list[uidx].data_idx);
		MouseUnit mu = mu_list[uidx];
		// Class-0 units restart at level 0. Other classes keep their level, capped after the new
		// data is loaded.
		if(mu.getClassNumber() == 0)
		{
			mu.level = 0;
		}
		mu.data_idx = nmd.nextLevelMouseIdx;
		mu.update();
		if(mu.level > mu.getMaxLevel())
		{
			mu.level = mu.getMaxLevel();
		}
		UserDataCtrl.saveMouseUnit(uidx);
	}
	
	public static MouseData getAreaMouseData(int i) //needed when setting up unit on lane, need to sync original MouseData used at GetAreaSelectedMouse.
	{
		// Areas 5 and 6 look up data through the same fixed lineup as getAreaSelectedMouse, so
		// lane setup matches the unit actually placed.
		switch (UserDataCtrl.current_area_no)
		{
		case 5:
		case 6:
			MouseUnit mu = getAreaSelectedMouse(i);
			return CharDataCtrl.inst.getMouseData(mu.data_idx);
		default:
			return inst.getSelectedMouseData(i);
		}
	}
	
	public static MouseUnit getAreaSelectedMouse(int i) //this is needed for PvP and Area
	{
		// Any active game event overrides the area lineups and uses the player's own selection.
		if(UserDataCtrl.game_event!=null)
		{
			return inst.getSelectedMouse(i);
		} 
		switch (UserDataCtrl.current_area_no)
		{
		case 5:	//DOG FOUNTAIN
			switch (i)	//diff. for each lane
			{
			case 0:	//IN STOCK: F,H,B,A,M (H goes instead of T)
				return inst.getMouseByBaseType(MOUSE_DATA.FIGHTER);
			case 1:
				return inst.getMouseByBaseType(MOUSE_DATA.HAKASE);
			case 2:
				return inst.getMouseByBaseType(MOUSE_DATA.BORG);
			case 3:
				return inst.getMouseByBaseType(MOUSE_DATA.ARCHER);
			default:
				// Lane 4 and above all fall to this default case.
				return inst.getMouseByBaseType(MOUSE_DATA.MONK);
			}
		case 6:	//CAT OBSERVATORY
			switch (i)	//diff. for each lane
			{
			case 0:	//IN STOCK: Mu,C,K,B,T (B goes instead of A)
				return inst.getMouseByBaseType(MOUSE_DATA.MUSICA);
			case 1:
				return inst.getMouseByBaseType(MOUSE_DATA.COCK);
			case 2:
				return inst.getMouseByBaseType(MOUSE_DATA.KNIGHT);
			case 3:
				return inst.getMouseByBaseType(MOUSE_DATA.BARD);
			default:
				return inst.getMouseByBaseType(MOUSE_DATA.THIEF);
			}
		default:
			return inst.getSelectedMouse(i);
		}
	}
	

}
