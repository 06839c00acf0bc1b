using UnityEngine;
using System.Collections.Generic;

public class UnitDialogData {

	public Rect			ico_rect;				// アイコン領域
	public Rect			element_rect;			// 属性名
	public Rect			lv_turn_rect;			// Lv + 進化段階
	/// <summary>
	/// X position where the Lv number chips are drawn.
	/// </summary>
	public float		lv_num_x;				// Lvは数値画像チップを使う

	public int			unit_element;			// 属性情報
	public bool 		isLevelMax;				// Ｌｖマックスか
	public List<int>	lv;						// 進化段階
}
public class ItemDialogData {
	
	public Texture2D	ico_tex;			// アイコン画像
	public Rect			itm_rect;			// アイテム名
	public Rect			itm_count_rect;		// アイテム数
	/// <summary>
	/// X position where the count chips are drawn.
	/// </summary>
	public float		item_count_x;		// アイテム数には数値画像チップを使う
	public List<int>	itm_count;			// 所有数
}
