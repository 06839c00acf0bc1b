/*
 * Loads title and card screen textures and two label styles from Resources into public fields and
 * lists that other code reads. Nothing is loaded until init runs, so before that every texture
 * field is null and both lists are empty. Calling init a second time appends another copy to each
 * list instead of replacing the entries. The static inst slot starts null and is not assigned
 * anywhere in this class.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResTitleCtrl 
{
	/// <summary>
	/// Holds a single entry after init: the page background loaded first, at index 0.
	/// </summary>
	public List<Texture2D> 	bg		= new List<Texture2D>();
	/// <summary>
	/// Filled in load order, so after init indexes 0 to 3 are the four title headers and index 4 is
	/// the card header.
	/// </summary>
	public List<Texture2D> 	header	= new List<Texture2D>();
	public Texture2D 	header_bg;
	public Texture2D 	LV;
	public Texture2D 	counter;
	public Texture2D	arrows;
	public Texture2D	mixSelected;
	public Texture2D	ok_btn_tex;
	
	public Texture2D	back_btn;
	public Texture2D	battle_bm_btn;
	public Texture2D	mouse_bm_btn;
	public Texture2D	shop_bm_btn;
	public Texture2D	gacha_bm_btn;
	public Texture2D	setting_bm_btn;
	
	/// <summary>
	/// Index 0 is the yellow style and index 1 the black one; otherwise both are bold,
	/// right-aligned and size 10.
	/// </summary>
	public List<GUIStyle> 	guiStyle	= new List<GUIStyle>();

	public static ResTitleCtrl inst = null;

	public void		init () {
		//------ Load pages bg --------------------
		Texture2D tex	= Resources.Load ( "GUIs/title/backgrounds/b0" ) as Texture2D ;
		bg.Add( tex );
		
		//------ Load headers ---------------------
		tex	= Resources.Load ( "GUIs/title/headers/select_area" ) as Texture2D ;
		header.Add( tex );
		tex	= Resources.Load ( "GUIs/title/headers/select_stage" ) as Texture2D ;
		header.Add( tex );
		tex	= Resources.Load ( "GUIs/title/headers/select_hero" ) as Texture2D ;
		header.Add( tex );
		tex	= Resources.Load ( "GUIs/title/headers/select_mouse" ) as Texture2D ;
		header.Add( tex );
		
		tex	= Resources.Load ( "GUIs/card/header" ) as Texture2D ;
		header.Add( tex );
		
		header_bg = Resources.Load ( "GUIs/title/headers/head_bg" ) as Texture2D;
		
		LV	= Resources.Load ( "GUIs/CardPage/LV" ) as Texture2D;
		counter	= Resources.Load ( "GUIs/CardPage/Counter" ) as Texture2D;
		arrows = Resources.Load ( "GUIs/CardPage/Fusion/Arrows0") as Texture2D;
		mixSelected = Resources.Load ( "GUIs/CardPage/Fusion/MixSelected") as Texture2D;
		ok_btn_tex = Resources.Load ( "GUIs/button/ok_btn" ) as Texture2D;

		back_btn = Resources.Load ( "GUIs/title/buttons/back_btn" ) as Texture2D;
		battle_bm_btn = Resources.Load ( "GUIs/title/buttons/battle_bm_btn" ) as Texture2D;
		mouse_bm_btn = Resources.Load ( "GUIs/title/buttons/mouse_bm_btn" ) as Texture2D;
		shop_bm_btn = Resources.Load ( "GUIs/title/buttons/shop_bm_btn" ) as Texture2D;
		gacha_bm_btn = Resources.Load ( "GUIs/title/buttons/gacha_bm_btn" ) as Texture2D;
		setting_bm_btn = Resources.Load ( "GUIs/title/buttons/setting_bm_btn" ) as Texture2D;
		
		GUIStyle guiSty		= new GUIStyle ();
        guiSty.fontStyle	= FontStyle.Bold;
        guiSty.normal.textColor	= Color.yellow;
        guiSty.alignment	= TextAnchor.MiddleRight;
        guiSty.fontSize		= 10;
		guiStyle.Add ( guiSty );

		guiSty = new GUIStyle ();
        guiSty.fontStyle	= FontStyle.Bold;
        guiSty.normal.textColor	= Color.black;
        guiSty.alignment	= TextAnchor.MiddleRight;
        guiSty.fontSize		= 10;
		guiStyle.Add ( guiSty );
	}
}
