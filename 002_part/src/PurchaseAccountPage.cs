/*
 * Lists the player's purchase history as a scrollable page: item name, code and a copy button per
 * record, plus a scrollbar. Start builds one PurchaseItemData per record, stacking rectangles top
 * to bottom, and derives the content height and scroll limits. Update runs the copy buttons and
 * feeds touch or mouse input into doTouchSelect. doTouchSelect updates the shared scroll offset
 * dialog_y, either by dragging the list or by dragging the scrollbar thumb. draw renders the
 * records inside nested GUI groups shifted by dialog_y and places the thumb with the same formula
 * doTouchSelect uses to hit-test it.
 */
using UnityEngine;
using System.Collections.Generic;

//---------------------------------------------------------------------
public class PurchaseItemData
{
	public AniButton		open_btn;   ///< 開くボタン
	public Rect				open_btn_rect;
	public Rect				board_rect;
	public Rect				codeString_rect;
	public Rect				itemString_rect;
	/// <summary>
	/// Copied to the system clipboard when this record's button is clicked.
	/// </summary>
	public string			codeString;
	public string			itemString;
	public Rect				bar_rect;
}

//---------------------------------------------------------------------
/**
 *  @brief アカウントページ
 */
public class PurchasePage : BodyPage
{
	/// <summary>
	/// Last code copied to the clipboard.
	/// </summary>
	public	string				clipboard_str;
	
	Texture2D					title_kounyurireki_tex;     ///< タイトル「お買い物履歴」
	Texture2D					clipboard_btn_tex;          ///< コピーボタン
	Texture2D					board_tex;                  ///< 下の白い部分
	Texture2D					bar_tex;                    ///< 下の区切り線
	PurchaseItemData[]			purchase_list;              ///< 購入リスト
	List<PurchaseRecord>		purchase_history;			///< 購入履歴データ
	int				current_purchase_idx;       ///< どれのコピーボタンを書いたか
	
	PurchaseItemData[]			help_list;                  ///< ヘルプ情報
	List<string>				help_txt;					///< ヘルプ用テキスト
	Texture2D					help_btn_tex;               ///< ヘルプボタン
	Texture2D					help_bg;                    ///< ヘルプの背景
	
	Texture2D					scrollview_bg;              ///< スクロールビューの背景
	Texture2D					scrollview_btn;             ///< スクロールビューのボタン
	
	Rect					dialog_rect;                ///< アイテムが表示される表示枠
	Rect					itm_dialog_rect;            ///< アイテム一覧表示領域
	Rect					help_bg_rect;
	Rect					detail_rect;
	
	Rect					scrollview_bg_rect;         ///< スクロールビューの背景の領域
	Rect					scrollview_btn_rect;        ///< スクロールビューのボタンの領域
	/// <summary>
	/// Zero at the top of the list and negative when scrolled down; kept between max_dialog_y and
	/// 0.
	/// </summary>
	float					dialog_y;                   ///< アイテム一覧表示領域のローカル座標
	/// <summary>
	/// View height minus content height, so it is negative whenever the list is taller than the
	/// view.
	/// </summary>
	float					max_dialog_y;               ///< アイテム一覧表示領域の最大スクロール可能値
	float					last_y;                     ///< 最後にタッチされていた座標
	float					max_y = 1000;				///< 最下部に対応するY座標
	float					scrollview_btn_scale;       ///< スクロールビューのボタンのスケール値
	/// <summary>
	/// Net vertical drag since the press began; a click only copies when this stays within 20, so a
	/// scroll gesture does not copy a code.
	/// </summary>
	float					delta_y;
	/// <summary>
	/// 1 when dragging the list itself. It is -1/scrollview_btn_scale when dragging the thumb,
	/// which maps thumb travel to content travel: with a 618 view and 1236 content the scale is
	/// 0.5, giving -2.
	/// </summary>
	float					scroll = 1.0f;				///< スクロール量
	
	int						current_help_idx;           ///< ヘルプの何を開いているか
	
	bool					isHold;                     ///< タッチ状態
	bool					isHelpOpen;                 ///< ヘルプ画面表示フラグ
	
	/// <summary>
	/// Shared label style whose text colour draw switches between black and white for each label.
	/// </summary>
	GUIStyle Gs1 = new GUIStyle();
	
	float				label_size = 640.0f;


	//-------------------------------------------
	// Use this for initialization
	//-------------------------------------------
	void Start ()
	{
		init();
		// purchase_list is sized from this list once. Update, doTouchSelect and draw index
		// purchase_list by purchase_history.Count, so both must keep the same length.
		purchase_history	= UserDataCtrl.PurchaseHistory;

		//読み込み
		title_kounyurireki_tex	= Resources.Load("GUIs/title/setting/etc_buy_history_title") as Texture2D;
		clipboard_btn_tex		= Resources.Load("GUIs/title/setting/etc_buy_history_bt") as Texture2D;
		board_tex				= Resources.Load("GUIs/title/setting/etc_buy_history_waku") as Texture2D;
		bar_tex					= Resources.Load("GUIs/title/setting/line") as Texture2D;
		
		help_btn_tex			= Resources.Load("GUIs/HelpData/help_btn") as Texture2D;
		help_bg					= Resources.Load("GUIs/HelpData/help_bg") as Texture2D;
		
		scrollview_bg			= Resources.Load("GUIs/title/backgrounds/scrollview_bg") as Texture2D;
		scrollview_btn			= Resources.Load("GUIs/title/buttons/scrollview_btn") as Texture2D;
		
		//----------------------------------
		// 購入一覧の作成
		//----------------------------------
		purchase_list = new PurchaseItemData[purchase_history.Count];
		float itm_h	= ht-200.0f-(purchase_history.Count*84);
		float	off = 40.0f;
		float	off_y = 20.0f;
		
		Rect	btn_rect	= new Rect((wt-323.0f)*0.5f, off_y, 323.0f, 67.0f);
		Rect	test_rect1;
		test_rect1	= new Rect();
		
		float iconsize = 30;
		
		// Running vertical cursor. Each record takes 234 units (20 gap + 50 + 87 + 77), so record
		// i starts at 30 + 234*i, with the first record's button at 167.
		float _y = iconsize;
		
		for (int i=0; i<purchase_history.Count; i++) {
			purchase_list[i] = new PurchaseItemData();
			
			purchase_list[i].itemString = server_item_id_To_LangString(purchase_history[i].server_item_id);
			purchase_list[i].codeString = purchase_history[i].code;
			
			if (i>0) {
				_y += 20.0f;
			}
			
			purchase_list[i].itemString_rect = fixSize(175, _y, 485, 40);
			_y += 50.0f;
			purchase_list[i].board_rect = fixSize(106, _y, 428, 77);
			purchase_list[i].codeString_rect = fixSize(131, _y+12, 378, 57);
			_y += 87.0f;
			
			btn_rect.y		= _y;
			purchase_list[i].open_btn = new AniButton();
			purchase_list[i].open_btn.init(clipboard_btn_tex, btn_rect, sdp);
			_y += 77;
			
			purchase_list[i].bar_rect = fixSize(66, _y, 508, 7);
		}
		
		// Content height is the last button's top plus 104. With one record that is 167 + 104 =
		// 271; with no records btn_rect.y stays at 20, giving 124.
		max_y				= btn_rect.y + 104;
		
		
		//----------------------
		// 領域矩形情報
		//----------------------
		dialog_rect		= fixSize(10, 195, 610, 618);
		itm_dialog_rect	= fixSize(0, 0, 620, max_y);
		scrollview_bg_rect	= fixSize(620, 240, 20, ht-260-120);
		
		// Fraction of the content that fits in the view; it is also used to scale thumb drags into
		// content scrolling.
		scrollview_btn_scale	= dialog_rect.height/itm_dialog_rect.height;
		scrollview_btn_rect		= fixSize(620, 200, 20, 89);
		
		max_dialog_y	= dialog_rect.height - itm_dialog_rect.height;
		
		// Scales the detail box by 640 over the screen height; on a 1280-pixel-high screen rate is
		// 0.5.
		float rate = label_size / Screen.height;
		float bw = 500;
		float bh = 650;
		detail_rect	= fixSize((wt-bw)*0.5f, 210, bw*rate, bh*rate);
		
		help_bg_rect	= fixSize((wt-621)*0.5f, 100, 621, 738);

		isLoading = false;
		
		Gs1.font = Resources.Load("Font/font") as Font;
		Gs1.wordWrap = true;
	}
	
	//-------------------------------------------
	// Update is called once per frame
	//-------------------------------------------
	void Update ()
	{
		// Itemの更新
		for (int i=0; i<purchase_history.Count; i++) {
			purchase_list[i].open_btn.process(0f);
			if (purchase_list[i].open_btn.isClick) {
				// Uses the net movement accumulated in doTouchSelect. The button's click flag is
				// cleared below either way, so a rejected click is not kept for later.
				if (Mathf.Abs(delta_y)<=20.0f) {
					current_purchase_idx		= i;
					clipboard_str			= purchase_list[i].codeString;
					NativeAPI.SetClipboardText(clipboard_str);
				}
				purchase_list[i].open_btn.isClick	= false;
			}
		}
		
		
		//-----------------------------
		//アイテムのドラッグ
		//-----------------------------
		if ((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android)) {
			// Every active touch is processed in order each frame.
			int tcnt = Input.touchCount;
			if(0 < tcnt)
			{
				for(int i=0 ; i<tcnt ; ++i)
				{
					Touch	tc  = Input.GetTouch(i);
					Vector2	pos = tc.position;
					doTouchSelect(pos, tc.phase);
				}
			}
		}
		else {
			// Emulates touch phases with the mouse: the press frame becomes Began, held frames
			// become Moved, and release becomes Ended.
			bool isIn = Input.GetMouseButtonDown(0);
			if (Input.GetMouseButtonUp(0)) {
				Vector2 pos = (Vector2)Input.mousePosition;
				doTouchSelect(pos, TouchPhase.Ended);
			}
			else if (Input.GetMouseButton(0)) {
				Vector2 pos = (Vector2)Input.mousePosition;
				doTouchSelect(pos, isIn ? TouchPhase.Began : TouchPhase.Moved);
			}
		}
		
	}
	
	//-------------------------------------------
	/** @brief 選択
	 *  @param touch :       タッチされた座標
	 *  @param phase :       タッチの状態
	 */
	//-------------------------------------------
	private void doTouchSelect(Vector2 touch, TouchPhase phase) {
		
		// Input positions use a bottom-left origin, so this ignores presses within 122/sdp of the
		// screen bottom.
		if (touch.y < 122.0f / sdp) return;
		
		//----------------------
		// 購入一覧部分
		//----------------------
		
		for (int i=0; i<purchase_history.Count; i++) {
			// Each button receives the touch shifted by the view's top plus the current scroll
			// offset.
			purchase_list[i].open_btn.doTouchSelect(touch + new Vector2(0.0f, dialog_rect.y+dialog_y), phase);
		}
		
		// When the content fits in the view, buttons still get the touch but no scrolling starts.
		if (itm_dialog_rect.height <= dialog_rect.height) return;
		switch (phase) {
			case TouchPhase.Began:
				delta_y			= 0.0f;
				Rect btn_rect	= scrollview_btn_rect;
				// The thumb sits at fraction dialog_y/max_dialog_y of the track: 0 at the top, 1
				// when fully scrolled; draw uses the same formula.
				btn_rect.y		= scrollview_bg_rect.y + (scrollview_bg_rect.height-scrollview_btn_rect.height)*(dialog_y/max_dialog_y);
				if (hitTest(btn_rect, touch)) {
					last_y		= touch.y;
					isHold		= true;
					scroll		= -1.0f / scrollview_btn_scale;
				}
				else if (hitTest(dialog_rect, touch)) {
					last_y		= touch.y;
					isHold		= true;
					scroll		= 1.0f;
				}
				break;
			case TouchPhase.Moved:
				if (isHold) {
					delta_y		+= last_y - touch.y;
					dialog_y	+= (last_y - touch.y) * scroll;
					last_y		= touch.y;
					if (dialog_y > 0.0f) {
						dialog_y = 0.0f;
					}
					else if (dialog_y - dialog_rect.height < -itm_dialog_rect.height) {
						dialog_y = -(itm_dialog_rect.height-dialog_rect.height);
					}
				}
				break;
			case TouchPhase.Ended:
				isHold	= false;
				break;
		}
	}
	
	
	//-------------------------------------------
	/** @brief 当たり判定
	 *  @param rec :         判定矩形
	 *  @param pos :         判定座標
	 *  @return          判定結果
	 */
	//-------------------------------------------
	private bool hitTest(Rect rec, Vector2 pos) {
		// Rects use a top-left origin while touches use a bottom-left origin, so the rect's
		// vertical span is flipped against Screen.height before comparing.
		return ((pos.x >= rec.x) && 
		        (pos.x <= (rec.x + rec.width)) && 
		        (pos.y >= (Screen.height - (rec.y + rec.height))) && 
		        (pos.y <= (Screen.height - rec.y)));
	}
	
	void OnDestroy() {
		
	}
	
	//------------------------------------
	/** @brief GUIの描画
	 *  @param alpha :       透明度
	 */
	//------------------------------------
	public override void draw(float alpha)
	{
		// The alpha applies to every GUI draw that follows in this call.
		GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
		
		GUI.DrawTexture(help_bg_rect, help_bg);
		
		// The outer group clips to the visible view, and the inner group moves the whole list by
		// dialog_y.
		GUI.BeginGroup(dialog_rect);
		
		Rect rect = new Rect(itm_dialog_rect.x, itm_dialog_rect.y+dialog_y, itm_dialog_rect.width, itm_dialog_rect.height);
		GUI.BeginGroup(rect);
		
		Rect item_rect;
		item_rect	= new Rect();
		
		for (int i=0; i<purchase_history.Count; i++)
		{
			// Record i uses group i+1, clamped to the last group. Since dialog_y is zero or
			// negative, the group's height grows by the scrolled distance.
			int		gr_idx = (i+1) >= MAX_GROUP ? MAX_GROUP-1: i+1;
			
			item_rect		= grp_rect[gr_idx];
			item_rect.height	-= dialog_y;
			//白枠
			GUI.BeginGroup(item_rect);
			Gs1.normal.textColor = Color.black;
			base.ScaledLabel(ref purchase_list[i].itemString_rect, purchase_list[i].itemString, 600f, Gs1);
			
			GUI.DrawTexture(purchase_list[i].board_rect, board_tex);
			
			Gs1.normal.textColor = Color.white;
			base.ScaledLabel(ref purchase_list[i].codeString_rect, purchase_list[i].codeString, 428f, Gs1);
			
			purchase_list[i].open_btn.draw();
			
			GUI.DrawTexture(purchase_list[i].bar_rect, bar_tex);
			
			GUI.EndGroup();
		}
		
		GUI.EndGroup();
		GUI.EndGroup();
		
		// The scrollbar is drawn only when the list is taller than the view, matching the scroll
		// guard in doTouchSelect.
		if (itm_dialog_rect.height > dialog_rect.height) {
			GUI.BeginGroup(grp_rect[0+4]);
			GUI.DrawTexture(scrollview_bg_rect, scrollview_bg);
			
			rect		= scrollview_btn_rect;
			rect.y		= scrollview_bg_rect.y + (scrollview_bg_rect.height-scrollview_btn_rect.height)*(dialog_y/max_dialog_y);
			GUI.DrawTexture(rect, scrollview_btn);
			GUI.EndGroup();
		}
	}
	
	//------------------------------------
	/** @brief タイトル領域の描画
	 *  @param alpha :       透明度
	 */
	//------------------------------------
	public override void drawDialog(float alpha) {
		// ページタイトル
		Rect rect = fixSize(2, 36, 624, 207);
		GUI.DrawTexture(rect, title_kounyurireki_tex);
		
		
	}
	
	
	// ヘルプ画面を閉じているか
	public override bool cantBack() {
		// If help is open, this closes it and returns true, so the caller treats the back action
		// as consumed; otherwise it returns false.
		bool rtn	= false;
		if (isHelpOpen) {
			isHelpOpen	= false;
			rtn = true;
		}
		return rtn;
	}
	
	// アイテムIDからアイテム名への変換
	private string	server_item_id_To_LangString(int server_item_id)
	{
		// Item IDs not listed below return an empty name.
		string	str = string.Empty;
		
		switch(server_item_id)
		{
			case 13: str=LangSupport.lang_strings[26]; break;
			case 14: str=LangSupport.lang_strings[27]; break;
			case 15: str=LangSupport.lang_strings[28]; break;
			case 16: str=LangSupport.lang_strings[29]; break;
			case 17: str=LangSupport.lang_strings[30]; break;
			case 18: str=LangSupport.lang_strings[31]; break;
			case 22: str=LangSupport.lang_strings[46]; break;
		}
		
		return str;
	}
}
