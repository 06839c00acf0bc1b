/*
 * Holds the data for one shop item: textures and screen rects for its icon, name, description and
 * discount mark, plus buy count, costs, store product ids and button state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopPageItemData
{
	public Texture2D ico_tex;
	public Texture2D name_tex;
	public Texture2D des_tex;
	public Texture2D off_tex;
	
	public Rect ico_rec;
	public Rect dialog_bg_rec;
	public Rect name_rec;
	public Rect des_rec;
	public Rect add_number_btn_rec;
	public Rect buy_btn_rec;
	public Rect off_ico_rec;
	public Rect cost_txt_rec;
	
	public int buy_num = 1;
	public int dcost;
	public int ucost;
	public List<int> cost;
	public List<int> buy_no;
	public string appstore_id = "";
	public string googleplay_id = "";
    
    public float num_y;
    public AniButton buy_btn;
	public bool isDiscount;

	public bool isMax;
}
