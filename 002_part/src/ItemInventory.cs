using UnityEngine;

/// <summary>
/// プレイヤーアイテム収集状態
/// </summary>
public class ItemProp
{
	public ItemData					idata;

	public int 						count;				/// 所持数	

	public ItemProp()
	{ }

	/// <summary>
	/// 道具名取得
	/// </summary>
	/// <returns>
	/// The name.
	/// </returns>
	public string getName()
	{
		return idata.name;
	}

	/// <summary>
	/// 値段取得
	/// </summary>
	/// <returns>
	/// The cost.
	/// </returns>
	public int getCost()
	{
		return idata.cost;
	}

	/// <summary>
	/// 所持数取得
	/// </summary>
	/// <returns>
	/// The count.
	/// </returns>
	public int getCount()
	{
		return count;
	}

	/// <summary>
	/// アイテム起動
	/// </summary>
	public bool active()
	{
		return idata.useItem();
	}
}

/// <summary>
/// プレイヤーアイテムインベントリー
/// </summary>
public class ItemInventory
{
	public static ItemInventory			inst = null;
	
	private ItemProp[]					item_list;			/// 道具テーブル
	
	public ItemInventory()
	{}

	/// <summary>
	/// 初期化
	/// </summary>
	public void init()
	{
		// Seven slots, one per weapon; the weapon table needs at least seven rows or init throws.
		item_list = new ItemProp[7];

		for (int i = 0; i < 7; i ++) {
			ItemProp iprop = new ItemProp();
			iprop.idata = ItemDataCtrl.inst.getWeaponData(i);
			iprop.count = 0;

			item_list[i] = iprop;
		}
	}

	/// <summary>
	/// アイテム追加
	/// </summary>
	/// <param name='widx'>
	/// Number.
	/// </param>
	public void addItem(WEAPON_INDEX widx, int _count)
	{
		// Counts are capped at 99; negative amounts are not clamped at zero here.
		item_list[(int)widx].count += _count;
		if (item_list[(int)widx].count > 99) {
			item_list[(int)widx].count = 99;
		}

		// Saved on every change so the stored count stays in step with memory.
		UserDataCtrl.saveWeaponCount(widx);
	}

	/// <summary>
	/// アイテム情報取得
	/// </summary>
	/// <returns>
	/// The item prop.
	/// </returns>
	/// <param name='widx'>
	/// Number.
	/// </param>
	public ItemProp getItemProp(WEAPON_INDEX widx)
	{
		return item_list[(int)widx];
	}

	/// <summary>
	/// アイテム名取得
	/// </summary>
	/// <returns>
	/// The item name.
	/// </returns>
	/// <param name='widx'>
	/// Number.
	/// </param>
	public string getItemName(WEAPON_INDEX widx)
	{
		return item_list[(int)widx].getName();
	}

	/// <summary>
	/// アイテムデータ取得
	/// </summary>
	/// <returns>
	/// The item data.
	/// </returns>
	/// <param name='widx'>
	/// Number.
	/// </param>
	public ItemData getItemData(WEAPON_INDEX widx)
	{
		return item_list[(int)widx].idata;
	}

	/// <summary>
	/// アイテム所持数取得
	/// </summary>
	/// <returns>
	/// The item count.
	/// </returns>
	/// <param name='widx'>
	/// Number.
	/// </param>
	public int getItemCount(WEAPON_INDEX widx)
	{
		return item_list[(int)widx].getCount();
	}

	/// <summary>
	/// アイテム使用
	/// </summary>
	/// <param name='widx'>
	/// Number.
	/// </param>
	public void useItem(WEAPON_INDEX widx)
	{
		ItemProp iprop = item_list[(int)widx];
		// Using an item at zero count does nothing and saves nothing.
		if (iprop.count > 0) {
			iprop.count --;
			UserDataCtrl.saveWeaponCount(widx);
		}
	}

	/// <summary>
	/// 道具全数
	/// </summary>
	/// <returns>
	/// The item.
	/// </returns>
	public int totalItem()
	{
		return item_list.Length;
	}

}
