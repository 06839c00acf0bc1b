/*
 * Saves the id, fruit, level and item_type of a GameEvent to PlayerPrefs as one '*'-joined string,
 * and rebuilds an event from it. Fields outside those four are not stored and come back at their
 * defaults.
 */
using System;
using UnityEngine;

public class GameEvent
{
	public int id;
	public int level = -1;
	public int item_type = 9;
	public int expwin0;
	public int expwin1;
	public int explose;
	public int fruit;
	public string hero;
	public string url;
	public int energy;
	public bool isFruitLimit;
	public int remains;
	public string jewelcut = string.Empty;
	public int filesize;

	public void save()
	{
		string temp = id + "*" + fruit + "*" + level + "*" + item_type;
		PlayerPrefs.SetString("EVENT_DATA_SAVE", temp);
	}
	
	public static GameEvent restore()
	{
		string saved = PlayerPrefs.GetString("EVENT_DATA_SAVE", string.Empty);
		
		// Returns null when nothing is saved or the string has fewer than four parts. int.Parse
		// throws on a part that is not a number.
		if (saved.Length > 0)
		{
			string[] saved_e_data = saved.Split(("*").ToCharArray());
			
			if (saved_e_data.Length >= 4)
			{
				GameEvent hot_event = new GameEvent();					
				hot_event.id = int.Parse(saved_e_data[0]);
				hot_event.fruit = int.Parse(saved_e_data[1]);
				hot_event.level = int.Parse(saved_e_data[2]);
				hot_event.item_type = int.Parse(saved_e_data[3]);

				return hot_event;
			}
		}
		
		return null;
	}
	
	public static void erase()
	{
		PlayerPrefs.DeleteKey("EVENT_DATA_SAVE");

		// Also clears the event held in memory, not just the saved copy.
		UserDataCtrl.game_event = null;
	}
}
