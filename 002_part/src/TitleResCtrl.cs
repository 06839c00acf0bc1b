/*
 * Loads the title-screen textures and GUI styles once into public fields and lists for other
 * screens to read. init fills everything in one pass with no fallback, so a missing asset leaves a
 * null entry. Callers index the lists by position, which makes the order of the Add calls part of
 * the contract.
 */
using UnityEngine;
using System.Collections.Generic;

public class TitleResCtrl{
	/// <summary>
	/// This field is not assigned in this class, and init must be called on the instance before any
	/// field is read.
	/// </summary>
	public static TitleResCtrl inst = null;
	/// <summary>
	/// bg, header and guiStyle start empty and init appends to them, so a second init call would
	/// duplicate every entry.
	/// </summary>
	public List<Texture2D> bg = new List<Texture2D>();
	public List<Texture2D> header = new List<Texture2D>();
	public List<GUIStyle> guiStyle = new List<GUIStyle>();
	
	public Texture2D black_bg;
	public Texture2D white_bg;
	public Texture2D header_bg;
	public Texture2D back_btn;
	public Texture2D battle_bm_btn;
	public Texture2D mouse_bm_btn;
	public Texture2D shop_bm_btn;
	public Texture2D gacha_bm_btn;
	public Texture2D setting_bm_btn;

	public Texture2D blank_item;
	public Texture2D ok_btn;
	public Texture2D cancel_btn;
	public Texture2D[] number_tex;
	public Texture2D[] number_tex1;

	public void init(){
		Texture2D tex = Resources.Load("GUIs/title/backgrounds/b0") as Texture2D;
		bg.Add(tex);

		// The header index follows this order: 0 select_area, 1 select_japan_stage, 2 select_hero,
		// 3 select_mouse, 4 mouse, 5 shop, 6 gacha, 7 mouse_powerup, 8 mouse_evo, 9 setting, 10
		// cat_memo, 11 gallery, 12 team, 13 hero_list, 14 hero_sell.
		tex = Resources.Load("GUIs/title/headers/select_area") as Texture2D;
		header.Add(tex);
		tex = Resources.Load("GUIs/title/headers/select_japan_stage") as Texture2D;
		header.Add(tex);
		tex = Resources.Load("GUIs/title/headers/select_hero") as Texture2D;
		header.Add(tex);
		tex = Resources.Load("GUIs/title/headers/select_mouse") as Texture2D;
		header.Add(tex);
		tex = Resources.Load("GUIs/title/headers/mouse") as Texture2D;
		header.Add(tex);
		tex = Resources.Load("GUIs/title/headers/shop") as Texture2D;
		header.Add(tex);
		tex = Resources.Load("GUIs/title/headers/gacha") as Texture2D;
		header.Add(tex);
		tex = Resources.Load("GUIs/title/headers/mouse_powerup") as Texture2D;
		header.Add(tex);
		tex = Resources.Load("GUIs/title/headers/mouse_evo") as Texture2D;
		header.Add(tex);
		tex = Resources.Load("GUIs/title/headers/setting") as Texture2D;
		header.Add(tex);
		tex = Resources.Load("GUIs/title/headers/cat_memo") as Texture2D;
		header.Add(tex);
		tex = Resources.Load("GUIs/title/headers/gallery") as Texture2D;
		header.Add(tex);
		tex = Resources.Load("GUIs/title/headers/team") as Texture2D;
		header.Add(tex);
		tex = Resources.Load("GUIs/title/headers/hero_list") as Texture2D;
		header.Add(tex);
		tex = Resources.Load("GUIs/title/headers/hero_sell") as Texture2D;
		header.Add(tex);

		black_bg = Resources.Load("GUIs/Black") as Texture2D;
		white_bg = Resources.Load("GUIs/White") as Texture2D;
		header_bg = Resources.Load("GUIs/title/headers/head_bg") as Texture2D;
		back_btn = Resources.Load("GUIs/title/buttons/back_btn") as Texture2D;
		battle_bm_btn = Resources.Load("GUIs/title/buttons/battle_bm_btn") as Texture2D;
		mouse_bm_btn = Resources.Load("GUIs/title/buttons/mouse_bm_btn") as Texture2D;
		shop_bm_btn = Resources.Load("GUIs/title/buttons/shop_bm_btn") as Texture2D;
		gacha_bm_btn = Resources.Load("GUIs/title/buttons/gacha_bm_btn") as Texture2D;
		setting_bm_btn = Resources.Load("GUIs/title/buttons/setting_bm_btn") as Texture2D;

		blank_item = Resources.Load("GUIs/title/icons/blank_item") as Texture2D;
		ok_btn = Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D;
		cancel_btn = Resources.Load("GUIs/title/buttons/cancel_btn") as Texture2D;


		// Loaded from files named 0 to 28, so number_tex[n] is the texture from file n.
		number_tex = new Texture2D[29];
		for(int i=0; i<number_tex.Length; i++){
			number_tex[i] = Resources.Load("GUIs/title/numbers/"+i) as Texture2D;
		}
		// The second set comes from files a0 to a10, indexed 0 to 10.
		number_tex1 = new Texture2D[11];
		for(int i=0; i<number_tex1.Length; i++){
			number_tex1[i] = Resources.Load("GUIs/title/numbers/a"+i) as Texture2D;
		}

		// guiStyle[0] is bold yellow text at font size 10, aligned middle-right; guiStyle[1] below
		// differs only in using black text.
		GUIStyle tmp = new GUIStyle();
		tmp.fontStyle = FontStyle.Bold;
		tmp.normal.textColor = Color.yellow;
		tmp.alignment = TextAnchor.MiddleRight;
		tmp.fontSize = 10;
		guiStyle.Add(tmp);

		tmp = new GUIStyle();
		tmp.fontStyle = FontStyle.Bold;
		tmp.normal.textColor = Color.black;
		tmp.alignment = TextAnchor.MiddleRight;
		tmp.fontSize = 10;
		guiStyle.Add(tmp);
	}
}
