/*
 * Loads the mouse, hero and cat character tables and the per-class experience tables from text
 * data, then serves lookups by index or name. init must run first: it builds the three experience
 * tables, then the mouse, hero and cat lists in that order. Mouse and hero rows each pull a second
 * per-character file through getAttribute to build their stat lists. Every loader shares one line
 * format: comma-separated fields, with lines starting with # skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class CharDataCtrl
{
	public static CharDataCtrl inst = null;
	/// <summary>
	/// Number of experience tables loaded by init, one per class index from 0 to 2.
	/// </summary>
	public const int TOTAL_CLASS = 3;
	
	List< MouseData > mouse_list;
	List< HeroData > hero_list;
	List< CatData > cat_list;
	List<int>[] exp_table;

	public void init()
	{
		mouse_list = new List<MouseData>();
		hero_list = new List<HeroData>();
		cat_list = new List<CatData>();
		exp_table = new List<int>[TOTAL_CLASS];
		for(int i=0; i<TOTAL_CLASS; i++)
		{
			// getExpTable indexes this array directly, so a class_index outside 0 to TOTAL_CLASS-1
			// throws.
			exp_table[i] = initExpTable(i);
		}
		// Each mouse and hero row triggers one more text load in getAttribute, named after that
		// row's cname.
		initMouseData();
		initHeroData();
		initCatData();
	}
	
	public void initMouseData()
	{
		TextAsset asset = ServerControl.GetServerTextAsset("mouses", "data/mouses/mouses");
		StringReader r = new StringReader(asset.text);
		string temp;
		int count = 0;
		while(true)// read every line
		{				
			temp = r.ReadLine();
			// A blank line ends parsing, so any rows after an empty line are never read. The same
			// rule holds in every loader below.
			if( temp == null || temp.Length <= 0)
			{
				break;
			}
			else if(temp[0] == '#')
			{
				continue;
			}
			// A plain comma split with no quoting: a description that contains a comma shifts
			// every later column, and int.Parse then throws on the misplaced text.
			string[] parts = temp.Split(",".ToCharArray());
			MouseData md = new MouseData();
			md.cname = parts[0];
			md.description = parts[1];
			md.element = int.Parse(parts[2]);
			md.attack_type = int.Parse(parts[3]);
			md.skill_idx = int.Parse(parts[4]);
			md.maxLevel = int.Parse(parts[5]);
			md.nextLevelMouseIdx = int.Parse(parts[6]);
			md.fruit_require = int.Parse(parts[7]);
			md.bigMouseIndex = int.Parse(parts[8]);
			md.cATB = getAttribute(md);
			// count counts only data rows, so each block of ten rows shares a class. For example,
			// the 23rd mouse row (count 22) gets classNo 2.
			md.classNo = count /10;
			mouse_list.Add(md);
			count++;
		}
		
	}
	
	public List< CharATB > getAttribute(MouseData mdata)
	{
		List< CharATB > clist = new List< CharATB >();
		// The per-character stat file is found by the row's cname under data/mouses/, so every
		// cname must have a matching file.
		TextAsset asset = ServerControl.GetServerTextAsset(mdata.cname, "data/mouses/" + mdata.cname);
		StringReader r = new StringReader(asset.text);
		string temp;
		while(true)// read every line
		{				
			temp = r.ReadLine();
			if( temp == null || temp.Length <= 0)
			{
				break;
			}
			else if(temp[0] == '#')
			{
				continue;
			}
			string[] parts = temp.Split(",".ToCharArray());
			// parts[0] is not read. Each row becomes one entry, so row order sets the order of the
			// returned list.
			MouseATB matb = new MouseATB();
			matb.max_hp 		= float.Parse(parts[1]);
			matb.attack_power 	= float.Parse(parts[2]);
			matb.attack_time 	= int.Parse(parts[3]);
			matb.special_power 	= float.Parse(parts[4]);
			matb.special_time 	= int.Parse(parts[5]);
			matb.agility 		= int.Parse(parts[6]);
			matb.defense 		= int.Parse(parts[7]);
			matb.cri_rate 		= int.Parse(parts[8]);
			matb.puzzle_turns 	= int.Parse(parts[9]);
			matb.energy 		= int.Parse(parts[10]);
			matb.spturn 		= int.Parse(parts[11]);
			// The cost column is optional; rows with only 12 fields get cost 0.
			matb.cost			= (parts.Length>12) ? int.Parse(parts[12]): 0;
			clist.Add(matb);
		}
		return clist;
	}
	
	public void initHeroData()
	{
		TextAsset asset = ServerControl.GetServerTextAsset("heroes", "data/mouses/heroes");
		StringReader r = new StringReader(asset.text);
		string temp;

		while(true)// read every line
		{				
			temp = r.ReadLine();
			if( temp == null || temp.Length <= 0)
			{
				break;
			}
			else if(temp[0] == '#')
			{
				continue;
			}
			string[] parts = temp.Split(",".ToCharArray());
			// Hero rows lack the fruit column, so bigMouseIndex comes from parts[7] and
			// fruit_require is fixed at 9999. classNo is never set here, unlike for mice.
			HeroData md = new HeroData();
			md.cname = parts[0];
			md.description = parts[1];
			md.element = int.Parse(parts[2]);
			md.attack_type = int.Parse(parts[3]);
			md.skill_idx = int.Parse(parts[4]);
			md.maxLevel = int.Parse(parts[5]);
			md.nextLevelMouseIdx = int.Parse(parts[6]);
			md.fruit_require = 9999;
			md.bigMouseIndex = int.Parse(parts[7]);
			md.cATB = getAttribute(md);
			hero_list.Add(md);
		}
		
	}
	
	public void initCatData()
	{
		//#name,description,hp,element,atk,atk_t,sp,sp_t,type,skill idx,spd,vit,crt,exp,gold,[turns 1 [turns 2]]
		TextAsset asset = ServerControl.GetServerTextAsset("cats", "data/cats/cats");
		StringReader r = new StringReader(asset.text);
		string temp;
		while(true)// read every line
		{				
			temp = r.ReadLine();
			if( temp == null || temp.Length <= 0)
			{
				break;
			}
			else if(temp[0] == '#')
			{
				continue;
			}
			string[] parts = temp.Split(",".ToCharArray());
			CatData cd = new CatData();
			CharATB matb = new CharATB();
			cd.cname = parts[0];
			cd.description = parts[1];
			matb.max_hp = float.Parse(parts[2]);
			cd.element = int.Parse(parts[3]);
			matb.attack_power = float.Parse(parts[4]);
			matb.attack_time = int.Parse(parts[5]);
			matb.special_power = float.Parse(parts[6]);
			matb.special_time = int.Parse(parts[7]);
			cd.attack_type = int.Parse(parts[8]);
			cd.skill_idx = int.Parse(parts[9]);
			matb.agility = int.Parse(parts[10]);
			matb.defense = int.Parse(parts[11]);
			matb.cri_rate = int.Parse(parts[12]);
			cd.exp_reward = int.Parse(parts[13]);
			cd.gold_reward = int.Parse(parts[14]);
			// Turn bounds: 17 or more fields give both bounds; exactly 16 fields, for example
			// ending in ",3", give turn_min = turn_max = 3; fewer fields default to 1 and 2.
			if(parts.Length >= 17)
			{
				cd.turn_min = int.Parse(parts[15]);
				cd.turn_max = int.Parse(parts[16]);
			}
			else if(parts.Length >= 16)
			{
				cd.turn_min = cd.turn_max = int.Parse(parts[15]);
			}
			else
			{
				cd.turn_min = 1;
				cd.turn_max = 2;
			}
			// Cats get a single stat entry rather than a list loaded from a file.
			cd.cATB = new List<CharATB>();
			cd.cATB.Add(matb);
			cat_list.Add(cd);
		}
	}
	
	public List<int> initExpTable(int class_index)
	{
		// Experience tables come straight from Resources, not through ServerControl.
		TextAsset asset = Resources.Load("data/exp_table_" +class_index) as TextAsset;
		StringReader r = new StringReader(asset.text);
		List<int> temp_list = new List<int>();
		string temp;
		while(true)// read every line
		{				
			temp = r.ReadLine();
			if( temp == null || temp.Length <= 0)
			{
				break;
			}
			else if(temp[0] == '#')
			{
				continue;
			}
			string[] parts = temp.Split(",".ToCharArray());
			// Only the second column is kept, so list position, not any value in the row, is the
			// level index used by getExpTable.
			int exp = int.Parse(parts[1]);
			temp_list.Add(exp);
		}
		return temp_list;
	}
	
	public MouseData getMouseDataByName(string mname)
	{
		for(int i=0; i < mouse_list.Count; i++)
		{
			// Matches case-insensitively through culture-aware ToLower and returns the first
			// match, or null when no name matches.
			if(mouse_list[i].cname.ToLower().Equals(mname.ToLower()))
			{
				return mouse_list[i];
			}
		}
		return null;
	}
	
	public MouseData getLastMouseData()
	{
		// Requires at least one loaded mouse; with an empty list the index is -1 and the list
		// indexer throws.
		return mouse_list[mouse_list.Count-1];
	}
	
	public MouseData getMouseData(int idx)
	{
		return mouse_list[idx];
	}

	public HeroData getHeroData(int idx)
	{
		return hero_list[idx];
	}
	public int getHeroIndexByName(string name)
	{
		name = name.ToLower();
		for(int i=0; i<hero_list.Count; i++)
		{
			if(hero_list[i].cname.ToLower().Equals(name))
			{
				return i;
			}
		}
		// -1 signals no hero with that name, compared case-insensitively.
		return -1;
	}
	
	public CatData getCatData(int idx)
	{
		return cat_list[idx];
	}
	public int getCatDataIndexByName(string _name)
	{
		int idx = -1;
		for(int i=0; i<cat_list.Count; i++)
		{
			// Ordinal case-insensitive comparison; idx stays -1 when nothing matches.
			if(string.Compare(cat_list[i].cname, _name, System.StringComparison.OrdinalIgnoreCase)==0)
			{
				idx = i;
				break;
			}
		}
		return idx;
	}
	
	
	public int getExpTable(int class_index, int level)
	{
		// Both indices are zero-based. Level 0 reads the first data row of that class's table.
		return exp_table[class_index][level];
	}

	public int totalCat()
	{
		return cat_list.Count;
	}
	
}
