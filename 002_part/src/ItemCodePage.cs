/*
 * サブタイトル後の最初のページ
 * 招待コードページ
 */

using UnityEngine;

/// <summary>
/// Entry page after the subtitle. It offers a button to view your own code and, until a code has
/// been entered, a button to enter a friend's code, with each element in its own slide group.
/// </summary>
public class ItemCodePage : BodyPage2
{
	/** 定数定義 */
	// 大きさ
	private const float OPEN_INPUTCODE_BTN_WIDTH = 478f;
	private const float OPEN_INPUTCODE_BTN_HEIGHT = 98f;
	private const float HEADER_HEIGHT = 269f;			//ヘッダの高さ
	
	/** テクスチャをロード */
	private Texture2D black_bg;
	private Texture2D scene_bg;
	private Texture2D header;
	private Texture2D back_btn;
	private Texture2D item_code_img;
	private Texture2D open_mycode_btn;
	private Texture2D open_inputcode_btn;
	private Texture2D friend_hd;
	
	/** 矩形の宣言 */
	private Rect scene_rect;
	private Rect header_rect;
	private Rect back_btn_rect;
	private Rect item_code_img_rect;
	private Rect open_mycode_btn_rect;
	private Rect open_inputcode_btn_rect;
	private Rect friend_hd_rect;
	
	/**
	 * 初期化
	 */
	void Start ()
	{
		init();
		
		// テクスチャをロード
		black_bg = Resources.Load("GUIs/Black") as Texture2D;
		scene_bg = Resources.Load("GUIs/title/backgrounds/b0") as Texture2D;
		header = Resources.Load("GUIs/before_title/header/item_code") as Texture2D;
		back_btn = Resources.Load("GUIs/title/buttons/back_btn") as Texture2D;
		item_code_img = Resources.Load("GUIs/before_title/img/invite_hd") as Texture2D;
		open_mycode_btn = Resources.Load("GUIs/before_title/buttons/open_mycode_btn") as Texture2D;
		open_inputcode_btn = Resources.Load("GUIs/before_title/buttons/open_inputcode_btn") as Texture2D;
		friend_hd = Resources.Load("GUIs/before_title/img/friend_hd") as Texture2D;
		
		// 各矩形の位置合わせ
		float padding = ht - HEADER_HEIGHT - item_code_img.height - OPEN_INPUTCODE_BTN_HEIGHT - OPEN_INPUTCODE_BTN_HEIGHT - friend_hd.height;
		scene_rect = fixSize(0, 0, wt, ht);
		header_rect = fixSize(0, 0, wt, HEADER_HEIGHT);
		back_btn_rect = fixSize(20f, 20f, back_btn.width, back_btn.height);
		
		float x = (wt - item_code_img.width) * 0.5f;
		float y = HEADER_HEIGHT + padding * 0.02f;
		item_code_img_rect = fixSize(x, y, item_code_img.width, item_code_img.height);
		
		x = (wt - OPEN_INPUTCODE_BTN_WIDTH) * 0.5f;
		// No gap is added here, so the my-code button sits directly under the image.
		y = y + item_code_img.height;
		open_mycode_btn_rect = fixSize(x, y, OPEN_INPUTCODE_BTN_WIDTH, OPEN_INPUTCODE_BTN_HEIGHT);
		
		x = (wt - friend_hd.width) * 0.5f;
		y = y + OPEN_INPUTCODE_BTN_HEIGHT + padding * 0.02f;
		friend_hd_rect = fixSize(x, y, friend_hd.width, friend_hd.height);
		
		x = (wt - OPEN_INPUTCODE_BTN_WIDTH) * 0.5f;
		// The input button likewise sits directly under the friend heading.
		y = y + friend_hd.height;
		open_inputcode_btn_rect = fixSize(x, y, OPEN_INPUTCODE_BTN_WIDTH, OPEN_INPUTCODE_BTN_HEIGHT);
		
		isLoading = false;
	}
	
	/**
	 * 更新
	 */
	void Update () {
		
	}
	
	/**
	 * 描画
	 * 演出による透明度を受け取る。
	 * @param	alpha		演出透明度
	 */
	public override void draw(float alpha) {
		GUI.DrawTexture(scene_rect, scene_bg);
		GUI.color = new Color(1f, 1f, 1f, alpha);
		GUI.DrawTexture(header_rect, header);
		
		if (doPicButton(back_btn_rect, back_btn))
		{
			BeforeTitleCtrl.inst.backPage();
		}
		// Elements use groups 1 to 4. Group 0 holds nothing on this page, so the first slide step
		// shows no visible movement.
		GUI.BeginGroup(grp_rect[1]);
		GUI.DrawTexture(item_code_img_rect, item_code_img);
		GUI.EndGroup();
		
		GUI.BeginGroup(grp_rect[2]);
		if (doPicButton(open_mycode_btn_rect, open_mycode_btn))
		{
			BeforeTitleCtrl.inst.changePage(BF_PAGE_INDEX.MY_CODE);
		}
		GUI.EndGroup();
		
		GUI.BeginGroup(grp_rect[3]);
		GUI.DrawTexture(friend_hd_rect, friend_hd);
		GUI.EndGroup();
		
		// Once InputResultPage records a successful entry, this button is no longer drawn or
		// clickable.
		if (UserDataCtrl.invite_code_entered == 0)
		{
			GUI.BeginGroup(grp_rect[4]);
			if (doPicButton(open_inputcode_btn_rect, open_inputcode_btn))
			{
				BeforeTitleCtrl.inst.changePage(BF_PAGE_INDEX.INPUT_CODE);
			}
			GUI.EndGroup();
		}
	}
}
