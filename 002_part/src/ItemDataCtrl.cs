using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

/// <summary>
/// アイテムデータコントローラー
/// </summary>
public class ItemDataCtrl
{
	public static ItemDataCtrl			inst = null;

	public List<ItemData> 				cheese_list;		/// チーズ道具
	public List<ItemData> 				itm_list;			/// 道具テーブル
	public List<ItemData> 				weapon_list;		/// 武器テーブル

	public ItemDataCtrl()
	{}

	/// <summary>
	/// 初期化
	/// </summary>
	public void init()
	{
		initCheeseItems();
		initItems();
		initWeapons();
	}

	/// <summary>
	/// チーズアイテム
	/// </summary>
	private void initCheeseItems()
	{
		cheese_list = new List<ItemData>();

		// The file must exist under Resources or itemdata is null and the read throws.
		TextAsset itemdata = Resources.Load("data/item/cheese_items_android") as TextAsset;
		
		StringReader data = new StringReader(itemdata.text);
		string line;
		while ((line = data.ReadLine()) != null)
		{
			// An empty line ends the table, so nothing after a blank line is loaded.
			if (line.Length <= 0)
				break;

			// Lines starting with '#' are comments and skipped.
			if (line[0]== '#')
				continue;
			
			ItemData idata = null;

			CheeseData cdata = new CheeseData();
			idata = cdata;

			// Each row is name,description,cost; fewer than three fields or a non-integer cost
			// throws.
			string[] items = line.Split((",").ToCharArray());
			
			idata.name = items[0];
			idata.description = items[1];
			idata.cost = int.Parse(items[2]);
			
			cheese_list.Add(idata);
		}
	}

	/// <summary>
	/// 道具材料テーブル
	/// </summary>
	private void initItems()
	{
		itm_list = new List<ItemData>();
		
		TextAsset itemdata = Resources.Load("data/item/items") as TextAsset;
		
		StringReader data = new StringReader(itemdata.text);
		string line;
		// index counts only accepted rows, so row order in the file must match ITEM_INDEX order.
		int index = 0;
		while ((line = data.ReadLine()) != null)
		{
			if (line.Length <= 0)
				break;

			if (line[0]== '#')
				continue;

			ItemData idata = null;

			switch ((ITEM_INDEX)index) {
			case ITEM_INDEX.EVO_CAPSULE_1:
				idata = new EvoCapsuleData();
				((EvoCapsuleData)idata).initAmount(1);
				break;
			case ITEM_INDEX.EVO_CAPSULE_10:
				idata = new EvoCapsuleData();
				((EvoCapsuleData)idata).initAmount(10);
				break;
			case ITEM_INDEX.HBOX_8:
				idata = new HeroBoxAddData();
				((HeroBoxAddData)idata).initAmount(1);
				break;
			case ITEM_INDEX.COIN_10K:
				idata = new AddCoinData();
				((AddCoinData)idata).initAmount(10000);
				break;
			case ITEM_INDEX.COIN_5K:
				idata = new AddCoinData();
				((AddCoinData)idata).initAmount(5000);
				break;
			case ITEM_INDEX.EXP_10K:
				// This entry grants 30000 even though its enum name reads 10K.
				idata = new AddExpData();
				((AddExpData)idata).initAmount(30000);
				break;
			}
			
			string[] items = line.Split((",").ToCharArray());
			
			// A row with no matching ITEM_INDEX case is dropped and index stops advancing, so no
			// later row is loaded either.
			if (idata != null) {
				idata.name = items[0];
				idata.description = items[1];
				idata.cost = int.Parse(items[2]);
				
				itm_list.Add(idata);
				index ++;
			}
		}
	}


	/// <summary>
	/// 武器テーブル
	/// </summary>
	private void initWeapons()
	{
		weapon_list = new List<ItemData>();
		
		TextAsset itemdata = Resources.Load("data/item/weapons") as TextAsset;
		
		StringReader data = new StringReader(itemdata.text);
		string line;
		int index = 0;
		while ((line = data.ReadLine()) != null)
		{
			if (line.Length <= 0)
				break;

			if (line[0]== '#')
				continue;
			
			ItemData idata = null;

			// Row order must match WEAPON_INDEX; most entries share ConfuseData and only TORNADO
			// has its own type.
			switch ((WEAPON_INDEX)index) {
			case WEAPON_INDEX.CONFUSE:
				idata = new ConfuseData();
				break;
			case WEAPON_INDEX.RED_COW:
				idata = new ConfuseData();
				break;
			case WEAPON_INDEX.MOUSE_BOMB:
				idata = new ConfuseData();
				break;
			case WEAPON_INDEX.TORNADO:
				idata = new TornadoData();
				break;
			case WEAPON_INDEX.ONION:
				idata = new ConfuseData();
				break;
			case WEAPON_INDEX.POTION:
				idata = new ConfuseData();
				break;
			case WEAPON_INDEX.ROPE_CUTTER:
				idata = new ConfuseData();
				break;
			}
						
			string[] items = line.Split((",").ToCharArray());
			
			// An unmatched row stops all following rows, leaving weapon_list short.
			if (idata != null) {
				idata.name = items[0];
				idata.description = items[1];
				idata.cost = int.Parse(items[2]);
				
				weapon_list.Add(idata);
				index ++;
			}
		}
	}

	/// <summary>
	/// アイテムデータ取得
	/// </summary>
	/// <returns>
	/// The item data.
	/// </returns>
	/// <param name='idx'>
	/// Index.
	/// </param>
	public ItemData getItemData(int idx)
	{
		return itm_list[idx];
	}

	/// <summary>
	/// 武器データ取得
	/// </summary>
	/// <returns>
	/// The weapon data.
	/// </returns>
	/// <param name='idx'>
	/// Index.
	/// </param>
	public ItemData getWeaponData(int idx)
	{
		return weapon_list[idx];
	}


	/// <summary>
	/// チーズ名取得
	/// </summary>
	/// <returns>
	/// The cheese name.
	/// </returns>
	/// <param name='idx'>
	/// Index.
	/// </param>
	public string getCheeseName(int idx)
	{
		return cheese_list[idx].name;
	}

	/// <summary>
	/// 道具名前取得
	/// </summary>
	/// <returns>
	/// The item name.
	/// </returns>
	/// <param name='idx'>
	/// Index.
	/// </param>
	public string getItemName(int idx)
	{
		return itm_list[idx].name;
	}

	/// <summary>
	/// 武器名取得
	/// </summary>
	/// <returns>
	/// The weapon name.
	/// </returns>
	/// <param name='idx'>
	/// Index.
	/// </param>
	public string getWeaponName(int idx)
	{
		return weapon_list[idx].name;
	}

	/// <summary>
	/// ガチャ材料価格取得
	/// </summary>
	/// <returns>
	/// The cost.
	/// </returns>
	/// <param name='idx'>
	/// Index.
	/// </param>
	public int getCost(int idx)
	{
		return itm_list[idx].cost;
	}

	/// <summary>
	/// 武器材料価格取得
	/// </summary>
	/// <returns>
	/// The weapon cost.
	/// </returns>
	/// <param name='idx'>
	/// Index.
	/// </param>
	public int getWeaponCost(int idx)
	{
		return weapon_list[idx].cost;
	}

	/// <summary>
	/// チーズ材料価格取得
	/// </summary>
	/// <returns>
	/// The cheese cost.
	/// </returns>
	/// <param name='idx'>
	/// Index.
	/// </param>
	public int getCheeseCost(int idx)
	{
		return cheese_list[idx].cost;
	}

	/// <summary>
	/// チーズ材料数
	/// </summary>
	/// <returns>
	/// The item count.
	/// </returns>
	public int cheeseItemCount()
	{
		return cheese_list.Count;
	}

	/// <summary>
	/// 武器数
	/// </summary>
	/// <returns>
	/// The count.
	/// </returns>
	public int weaponCount()
	{
		return weapon_list.Count;
	}

	/// <summary>
	/// 合計
	/// </summary>
	/// <returns>
	/// The count.
	/// </returns>
	public int totalCount()
	{
		return itm_list.Count;
	}
}
