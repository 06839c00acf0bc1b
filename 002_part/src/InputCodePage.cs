/*
 * シリアルコード入力
 */

using UnityEngine;

/// <summary>
/// Code entry page. The controller calls draw with a fade alpha. Submitting starts a server
/// coroutine, which reports back through getInviteSendResponse by the name passed as a string, and
/// that method records the outcome and opens the result page.
/// </summary>
public class InputCodePage : BodyPage2
{
	/** 定数定義 */
	private const int CODE_LENGTH = 12;		//文字数
	
	// 大きさ
	private const float AREA_TEXT_WIDTH = 430;			//入力欄の大きさX
	private const float AREA_TEXT_HEIGHT = 79;			//入力欄の大きさY
	private const float SUBMIT_BTN_HEIGHT = 79;			//ボタンの大きさY
	private const float SUBMIT_BTN_WIDTH = 147f;		//ボタンの大きさX
	private const float INVITE_TITLE_WIDTH = 628;		//タイトルの大きさX
	private const float INVITE_TITLE_HEIGHT = 189;		//タイトルの大きさY
	private const float HEADER_HEIGHT = 269f;			//ヘッダの高さ
	
	/** テクスチャをロード */
	private Texture2D black_bg;
	private Texture2D scene_bg;
	private Texture2D header;
	private Texture2D back_btn;
	private Texture2D input_code_txt;
	private Texture2D area_text_bg;
	private Texture2D submit_btn;
	private Texture2D friend_title;
	
	/** 矩形の宣言 */
	private Rect scene_rect;
	private Rect header_rect;
	private Rect back_btn_rect;
	private Rect input_code_txt_rect;
	private Rect area_text_bg_rect;
	private Rect submit_btn_rect;
	private Rect friend_title_rect;
	
	/** 入力欄のスタイル */
	private GUIStyle area_text_st;
	
	/** 入力文字列の宣言と初期化 */
	private string input_code = string.Empty;
	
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
		input_code_txt = Resources.Load("GUIs/before_title/txt/input_code_txt") as Texture2D;
		area_text_bg = Resources.Load("GUIs/before_title/backgrounds/area_text_bg") as Texture2D;
		submit_btn = Resources.Load("GUIs/before_title/buttons/submit_btn") as Texture2D;
		friend_title = Resources.Load("GUIs/before_title/img/friend_title") as Texture2D;
		
		// 各矩形の位置合わせ
		float padding = ht - HEADER_HEIGHT - input_code_txt.height - AREA_TEXT_HEIGHT - SUBMIT_BTN_HEIGHT - INVITE_TITLE_HEIGHT;
		scene_rect = fixSize(0, 0, wt, ht);
		header_rect = fixSize(0, 0, wt, HEADER_HEIGHT);
		back_btn_rect = fixSize(20f, 20f, back_btn.width, back_btn.height);
		
		float x = (wt - INVITE_TITLE_WIDTH) * 0.5f;
		float y = HEADER_HEIGHT + padding * 0.04f;
		friend_title_rect = fixSize(x, y, INVITE_TITLE_WIDTH, INVITE_TITLE_HEIGHT);
		
		x = (wt - input_code_txt.width) * 0.5f;
		y = y + INVITE_TITLE_HEIGHT + padding * 0.16f;
		input_code_txt_rect = fixSize(x, y, input_code_txt.width, input_code_txt.height);
		
		x = (wt - AREA_TEXT_WIDTH) * 0.5f;
		y = y + input_code_txt.height + padding * 0.04f;
		area_text_bg_rect = fixSize(x, y, AREA_TEXT_WIDTH, AREA_TEXT_HEIGHT);
		
		x = (wt - SUBMIT_BTN_WIDTH) * 0.5f;
		y = y + AREA_TEXT_HEIGHT + padding * 0.08f;
		submit_btn_rect = fixSize(x, y, SUBMIT_BTN_WIDTH, SUBMIT_BTN_HEIGHT);
		
		// 入力欄スタイルの初期化
		area_text_st = new GUIStyle();
		area_text_st.alignment = TextAnchor.MiddleCenter;
		area_text_st.wordWrap = false;
		area_text_st.normal.textColor = Color.white;
		area_text_st.font = Resources.Load("Font/arialbd") as Font;
		
		// Cleared only after every texture and rect is ready.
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
		// scene_bg is drawn before the alpha is set, so only the header and later elements take
		// the fade alpha.
		GUI.color = new Color(1f, 1f, 1f, alpha);
		GUI.DrawTexture(header_rect, header);
		
		if (doPicButton(back_btn_rect, back_btn))
		{
			BeforeTitleCtrl.inst.backPage();
		}
		// Each element sits in its own slide group, so fadeIn and fadeOut move them in order 0 to
		// 3.
		GUI.BeginGroup(grp_rect[0]);
		GUI.DrawTexture(friend_title_rect, friend_title);
		GUI.EndGroup();
		
		GUI.BeginGroup(grp_rect[1]);
		GUI.DrawTexture(input_code_txt_rect, input_code_txt);
		GUI.EndGroup();
		
		GUI.BeginGroup(grp_rect[2]);
		//入力欄
		GUI.DrawTexture(area_text_bg_rect, area_text_bg);
		// TextArea returns the edited text on every GUI pass, so it must be assigned back or
		// typing would be lost.
		input_code = GUI.TextArea(area_text_bg_rect, input_code, CODE_LENGTH, area_text_st);
		GUI.EndGroup();
		
		GUI.BeginGroup(grp_rect[3]);
		// An empty code is never sent, even if the button is clicked.
		if (doPicButton(submit_btn_rect, submit_btn) && input_code.Length > 0)
		{
			StartCoroutine(ServerControl.EnterInviteCode(input_code, gameObject, "getInviteSendResponse"));
		}
		GUI.EndGroup();
	}
	
	/**
	 * sns serial code　入力完了の戻り値
	 * 
	 */
	public void getInviteSendResponse(string resp)
	{
		Debug.Log("getInviteSendResponse " + resp);

		// Maps the reply to a value stored under SNSCODERESULT, which InputResultPage reads in
		// Start. OK stores 1, NG stores 2, and any other reply stores -1. The pref is written
		// before the page change so the next page sees it.
		if (resp == "OK")			//success
		{
			PlayerPrefs.SetInt("SNSCODERESULT", 1);
		}
		else if (resp == "NG")		//error input, the code is not mine
		{
			PlayerPrefs.SetInt("SNSCODERESULT", 2);
		}
		else						//no exist code
		{
			PlayerPrefs.SetInt("SNSCODERESULT", -1);
		}
		
		BeforeTitleCtrl.inst.changePage(BF_PAGE_INDEX.INPUT_RESULT);
	}
}
