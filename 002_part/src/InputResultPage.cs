/*
 * シリアルコード入力
 */

using UnityEngine;

/// <summary>
/// Shows the outcome of a code submission. It picks a result image from the stored SNSCODERESULT
/// value, and on success it also grants a present and marks the code as entered.
/// </summary>
public class InputResultPage : BodyPage2
{
	/** 定数定義 */
	private const float HOME_BTN_WIDTH = 327f;
	private const float HOME_BTN_HEIGHT = 81f;
	private const float HEADER_HEIGHT = 256f;
	
	/** テクスチャをロード */
	private Texture2D black_bg;
	private Texture2D scene_bg;
	private Texture2D header;
	private Texture2D back_btn;
	private Texture2D result_txt;
	private Texture2D home_btn;
	
	/** 矩形の宣言 */
	private Rect scene_rect;
	private Rect header_rect;
	private Rect back_btn_rect;
	private Rect result_txt_rect;
	private Rect home_btn_rect;
	
	//成功か否か
	public int isSuccess = 1;
	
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
		home_btn = Resources.Load("GUIs/before_title/buttons/home_btn") as Texture2D;
		
		isSuccess = PlayerPrefs.GetInt("SNSCODERESULT", 0);
		if (isSuccess == 1) //成功
		{
			result_txt = Resources.Load("GUIs/before_title/txt/input_code_success_txt") as Texture2D;
			// Setting invite_code_entered to 1 is what hides the input button on ItemCodePage.
			UserDataCtrl.AddExtraPresent(PRESENT_XTRA.HERO, 30, 1, 0);
            UserDataCtrl.invite_code_entered = 1;
		}
		else if (isSuccess == 2)
		{
			result_txt = Resources.Load("GUIs/before_title/txt/input_code_fail_txt") as Texture2D;		//NG
		}
		else
		{
			result_txt = Resources.Load("GUIs/before_title/txt/input_code_no_exist") as Texture2D;	//存在しない
		}
		
		// 各矩形の位置合わせ
		float padding = ht - HEADER_HEIGHT - result_txt.height - HOME_BTN_HEIGHT;
		scene_rect = fixSize(0, 0, wt, ht);
		header_rect = fixSize(0, 0, wt, HEADER_HEIGHT);
		back_btn_rect = fixSize(20f, 20f, back_btn.width, back_btn.height);
		
		float x = (wt - result_txt.width) * 0.5f;
		float y = HEADER_HEIGHT + padding * 0.04f;
		result_txt_rect = fixSize(x, y, result_txt.width, result_txt.height);
		
		x = (wt - HOME_BTN_WIDTH) * 0.5f;
		y = y + result_txt.height + padding * 0.08f;
		home_btn_rect = fixSize(x, y, HOME_BTN_WIDTH, HOME_BTN_HEIGHT);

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
		GUI.BeginGroup(grp_rect[0]);
		GUI.DrawTexture(result_txt_rect, result_txt);
		GUI.EndGroup();
		
		GUI.BeginGroup(grp_rect[1]);
		if (doPicButton(home_btn_rect, home_btn))
		{
			// The home button goes straight to the item code page instead of stepping back through
			// page history.
			BeforeTitleCtrl.inst.changePage(BF_PAGE_INDEX.ITEM_CODE);
		}
		GUI.EndGroup();
	}
}
