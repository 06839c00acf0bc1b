/*
 * The settings page of the title scene: it lays out a three-by-two grid of animated page buttons
 * with caption images, plus a bottom row of social links and on/off toggles. Start loads every
 * texture, computes all rectangles from the width wt, then creates and registers the six
 * AniButtons; Update and draw rely on those buttons existing, and isLoading is cleared only at the
 * end of that setup. Each frame Update animates the buttons, feeds them touch or mouse input and
 * acts on their clicks while TitleSceneCtrl is idle. draw paints two GUI groups, and the bottom
 * row is handled inside draw, where doPicButton both draws and reports presses that flip
 * UserDataCtrl flags.
 */
using UnityEngine;


public class SettingPage : BodyPage {
	private const float BUTTON_WIDTH = 129f;
	private const float BUTTON_HEIGHT = 129f;

	private AniButton help_btn;
	private AniButton cat_memo_btn;
	private AniButton support_btn;
	private AniButton gallery_btn;
	private AniButton purchase_btn;
	private AniButton moregames_btn;

	private Texture2D help_btn_tex;
	private Texture2D cat_memo_btn_tex;
	private Texture2D support_btn_tex;
	private Texture2D gallery_btn_tex;
	private Texture2D purchase_btn_tex;
	private Texture2D moregames_btn_tex;

	private Rect help_btn_rect;
	private Rect cat_memo_btn_rect;
	private Rect support_btn_rect;
	private Rect gallery_btn_rect;
	private Rect purchase_btn_rect;
	private Rect moregames_btn_rect;
	
	// ------------------ 背景 -------------
	private Texture2D backsheet_tex;

	private Texture2D help_txt_tex;
	private Texture2D cat_memo_txt_tex;
	private Texture2D support_txt_tex;
	private Texture2D gallery_txt_tex;
	private Texture2D purchase_txt_tex;
	private Texture2D moregames_txt_tex;

	private Rect help_txt_rect;
	private Rect cat_memo_txt_rect;
	private Rect support_txt_rect;
	private Rect gallery_txt_rect;
	private Rect purchase_txt_rect;
	private Rect moregames_txt_rect;

	private Texture2D m_tw_tex;
	private Texture2D m_fb_tex;
	private Texture2D m_ln_tex;

	private Texture2D m_bgm_on_btn;
	private Texture2D m_bgm_off_btn;
	private Texture2D m_sound_on_btn;
	private Texture2D m_sound_off_btn;
	private Texture2D m_notice_on;

	private Texture2D m_notice_off;

	private Rect m_tw_rect;
	private Rect m_fb_rect;
	private Rect m_ln_rect;

	private Rect m_bgm_on_btn_rect;
	private Rect m_sound_on_btn_rect;
	private Rect m_notice_on_btn_rect;
	
	// ------------------------------ メソッド ---------------------
	
	//------------------------
	// 初期化
	//------------------------
	private void Start() {
		
		// Set before init() and matching the two group rectangles, grp_rect[0] and grp_rect[1],
		// that draw opens.
		MAX_GROUP = 2;
		
		init();

		// 画像
		// ボタン
		help_btn_tex = Resources.Load("GUIs/title/setting/etc_top_01") as Texture2D;
		cat_memo_btn_tex = Resources.Load("GUIs/title/setting/etc_top_03") as Texture2D;
		support_btn_tex = Resources.Load("GUIs/title/setting/etc_top_05") as Texture2D;

		gallery_btn_tex = Resources.Load("GUIs/title/setting/etc_top_07") as Texture2D;
		purchase_btn_tex = Resources.Load("GUIs/title/setting/etc_top_09") as Texture2D;
		moregames_btn_tex = Resources.Load("GUIs/title/setting/etc_top_11") as Texture2D;

		// 背景
		backsheet_tex = Resources.Load("GUIs/title/setting/etc_top_back") as Texture2D;

		// テキスト
		help_txt_tex = Resources.Load("GUIs/title/setting/etc_top_02") as Texture2D;
		cat_memo_txt_tex = Resources.Load("GUIs/title/setting/etc_top_04") as Texture2D;
		support_txt_tex = Resources.Load("GUIs/title/setting/etc_top_06") as Texture2D;
		gallery_txt_tex = Resources.Load("GUIs/title/setting/etc_top_08") as Texture2D;
		purchase_txt_tex = Resources.Load("GUIs/title/setting/etc_top_10") as Texture2D;
		moregames_txt_tex = Resources.Load("GUIs/title/setting/etc_top_12") as Texture2D;

		// SNSボタン
		m_tw_tex = Resources.Load("GUIs/title/setting/etc_top_tw") as Texture2D;
		m_fb_tex = Resources.Load("GUIs/title/setting/etc_top_fb") as Texture2D;
		m_ln_tex = Resources.Load("GUIs/title/setting/etc_top_ln") as Texture2D;

		// BGNボタン
		m_bgm_on_btn = Resources.Load("GUIs/title/setting/etc_top_music") as Texture2D;
		m_bgm_off_btn = Resources.Load("GUIs/title/setting/etc_top_music_no") as Texture2D;
		m_sound_on_btn = Resources.Load("GUIs/title/setting/etc_top_sound") as Texture2D;
		m_sound_off_btn = Resources.Load("GUIs/title/setting/etc_top_sound_no") as Texture2D;
		m_notice_on = Resources.Load("GUIs/title/setting/etc_top_local") as Texture2D;

		m_notice_off = Resources.Load("GUIs/title/setting/etc_top_local_no") as Texture2D;

		// ------------------------------------
		// 座標算出
		float BUTTON1_X = 50;

		// Four equal gaps share the width left after a 50-unit inset on each side and three
		// buttons: one before each button and one after the last. With wt = 640 the gap is (640 -
		// 100 - 387) / 4 = 38.25, giving columns at 88.25, 255.5 and 422.75.
		float margin = (wt - (BUTTON1_X * 2) - (BUTTON_WIDTH * 3)) / 4;   // ボタンとボタンの隙間

		// Column n (0, 1 or 2) starts at BUTTON1_X + margin * (n + 1) + BUTTON_WIDTH * n. The
		// second row below reuses the same three x positions.
		float pos_x = BUTTON1_X + (margin * 1) + (BUTTON_WIDTH * 0);
		float pos_y = 227;

		help_btn_rect = new Rect (pos_x, pos_y, BUTTON_WIDTH, BUTTON_HEIGHT);

		float y_margin = 3;
		float char_height = 37;

		// The caption sits 3 units below the bottom of its button, with the button's width and a
		// fixed 37-unit height. Buttons use a raw Rect while captions go through fixSize.
		help_txt_rect = fixSize(pos_x, (pos_y + BUTTON_HEIGHT) + y_margin, BUTTON_WIDTH, char_height);
		
		pos_x = BUTTON1_X + (margin * 2) + (BUTTON_WIDTH * 1);

		cat_memo_btn_rect = new Rect (pos_x, pos_y, BUTTON_WIDTH, BUTTON_HEIGHT);
		cat_memo_txt_rect = fixSize(pos_x, (pos_y + BUTTON_HEIGHT) + y_margin, BUTTON_WIDTH, char_height);

		pos_x = BUTTON1_X + (margin * 3) + (BUTTON_WIDTH * 2);
		support_btn_rect = new Rect (pos_x, pos_y, BUTTON_WIDTH, BUTTON_HEIGHT);
		support_txt_rect = fixSize(pos_x, (pos_y + BUTTON_HEIGHT) + y_margin, BUTTON_WIDTH, char_height);

		pos_x = BUTTON1_X + (margin * 1) + (BUTTON_WIDTH * 0);
		pos_y = 433;
		
		gallery_btn_rect = new Rect (pos_x, pos_y, BUTTON_WIDTH, BUTTON_HEIGHT);
		gallery_txt_rect = fixSize(pos_x, (pos_y + BUTTON_HEIGHT) + y_margin, BUTTON_WIDTH, char_height);
		
		pos_x = BUTTON1_X + (margin * 2) + (BUTTON_WIDTH * 1);

		purchase_btn_rect = new Rect (pos_x, pos_y, BUTTON_WIDTH, BUTTON_HEIGHT);
		purchase_txt_rect = fixSize(pos_x, (pos_y + BUTTON_HEIGHT) + y_margin, BUTTON_WIDTH, char_height);
		
		pos_x = BUTTON1_X + (margin * 3) + (BUTTON_WIDTH * 2);

		moregames_btn_rect = new Rect (pos_x, pos_y, BUTTON_WIDTH, BUTTON_HEIGHT);
		moregames_txt_rect = fixSize(pos_x, (pos_y + BUTTON_HEIGHT) + y_margin, BUTTON_WIDTH, char_height);

		// 下段ボタン群
		float btm_y = 694;
		float snsWidth = 137;
		float btm_x_margin = 20;
		float btnWidth = 75;
		// Seven gaps surround six bottom items: five 75-wide buttons and the wider notice toggle.
		// With wt = 640 each gap is (640 - 40 - 375 - 137) / 7 ≈ 12.57.
		float btm_x_margin2 = (wt - (btm_x_margin * 2) - (5 * btnWidth) - snsWidth) / 7;   // ボタンとボタンの隙間

		pos_x = btm_x_margin + (btm_x_margin2 * 1) + (btnWidth * 0); 
		float btnHeight = 75;
		m_tw_rect = fixSize (pos_x, btm_y, btnWidth, btnHeight);
		
		pos_x = btm_x_margin + (btm_x_margin2 * 2) + (btnWidth * 1); 
		m_fb_rect = fixSize (pos_x, btm_y, btnWidth, btnHeight);

		pos_x = btm_x_margin + (btm_x_margin2 * 3) + (btnWidth * 2); 
		m_ln_rect = fixSize (pos_x, btm_y, btnWidth, btnHeight);

		pos_x = btm_x_margin + (btm_x_margin2 * 4) + (btnWidth * 3); 
		m_bgm_on_btn_rect = fixSize (pos_x, btm_y, btnWidth, btnHeight);

		pos_x = btm_x_margin + (btm_x_margin2 * 5) + (btnWidth * 4);
		m_sound_on_btn_rect = fixSize (pos_x, btm_y, btnWidth, btnHeight);

		pos_x = btm_x_margin + (btm_x_margin2 * 6) + (btnWidth * 5);
		// The notice toggle is the last item and the only one drawn at the wider snsWidth.
		m_notice_on_btn_rect = fixSize (pos_x, btm_y, snsWidth, btnHeight);

		// ボタン初期化
		help_btn = new AniButton();
		cat_memo_btn = new AniButton();
		support_btn = new AniButton();

		gallery_btn = new AniButton();
		purchase_btn = new AniButton();
		moregames_btn = new AniButton();

		// ボタン登録
		help_btn.init(help_btn_tex, help_btn_rect, base.sdp);
		cat_memo_btn.init(cat_memo_btn_tex, cat_memo_btn_rect, sdp);
		support_btn.init(support_btn_tex, support_btn_rect, sdp);

		gallery_btn.init(gallery_btn_tex, gallery_btn_rect, sdp);
		purchase_btn.init(purchase_btn_tex, purchase_btn_rect, sdp);
		moregames_btn.init(moregames_btn_tex, moregames_btn_rect, sdp);

		isLoading = false;
	}

	//------------------------
	// 毎フレーム処理
	//------------------------
	private void Update() {
		// Animation runs before the idle check, so buttons keep animating while a page change is
		// in progress.
		help_btn.process(0);
		cat_memo_btn.process(0);
		support_btn.process(0);

		gallery_btn.process(0);
		purchase_btn.process(0);
		moregames_btn.process(0);

		// Clicks are only acted on while the controller is IDLE. Returning here also skips input
		// forwarding for this frame.
		if(TitleSceneCtrl.inst.state != PAGE_STATE.IDLE) {
			return;
		}

		if(help_btn.isClick) {
			TitleSceneCtrl.inst.changePage(PAGE_INDEX.HELP);
			// The flag is cleared after use so the same click does not trigger a second page
			// change on the next frame.
			help_btn.isClick = false;
		}
		if(cat_memo_btn.isClick) {
			TitleSceneCtrl.inst.changePage(PAGE_INDEX.CAT_MEMO);
			cat_memo_btn.isClick = false;
		}
		if(support_btn.isClick) {
			TitleSceneCtrl.inst.changePage(PAGE_INDEX.SUPPORT);
			support_btn.isClick = false;
		}

		if(gallery_btn.isClick) {
			TitleSceneCtrl.inst.changePage(PAGE_INDEX.GALLERY);
			gallery_btn.isClick = false;
		}
		if(purchase_btn.isClick) {
			TitleSceneCtrl.inst.changePage(PAGE_INDEX.PURCHASE);
			purchase_btn.isClick = false;
		}
		if(moregames_btn.isClick) {
			Application.OpenURL ("http://moregames.example/btc/");
			moregames_btn.isClick = false;
		}
		// Mobile players forward every active touch with its real phase. Other platforms emulate
		// one touch with the left mouse button.
		if(Application.platform == RuntimePlatform.Android 
			|| Application.platform == RuntimePlatform.IPhonePlayer) {
			int num_touches = Input.touchCount;
			if (num_touches > 0){
				for (int i = 0; i < num_touches; i++){
					Touch touch = Input.GetTouch(i);
					Vector2 pos = touch.position;
					// 処理を通す
					doTouchSelect(pos, touch.phase);
				}
			}
		}
		else {
			var isTouched = Input.GetMouseButtonDown(0);
			// On the release frame GetMouseButton is already false, so Ended is sent. While held,
			// the press frame is sent as Began and later frames as Moved.
			if(Input.GetMouseButtonUp(0)) { 
				Vector2 pos = Input.mousePosition;
				doTouchSelect(pos, TouchPhase.Ended);
			} else if(Input.GetMouseButton(0)) { 
				Vector2 pos = Input.mousePosition;
				doTouchSelect(pos, isTouched ? TouchPhase.Began : TouchPhase.Moved);
			}
		}
	}
	//------------------------
	// ボタンタッチ処理
	//------------------------
	private void doTouchSelect(Vector2 touch, TouchPhase phase) {

		// Every button gets the same position and phase; each one decides for itself whether the
		// point falls on it.
		help_btn.doTouchSelect(touch, phase);
		cat_memo_btn.doTouchSelect(touch, phase);
		support_btn.doTouchSelect(touch, phase);

		gallery_btn.doTouchSelect(touch, phase);
		purchase_btn.doTouchSelect(touch, phase);
		moregames_btn.doTouchSelect(touch, phase);
	}

	//------------------------
	// 削除
	//------------------------
	private void OnDestroy() {
	}
	
	//------------------------
	// 描画処理
	//------------------------
	public override void draw(float alpha) {
		// The alpha tint set here applies to everything drawn in both groups below.
		GUI.color = new Color(1, 1, 1, alpha);

		///child of backGroup///
		GUI.BeginGroup(grp_rect[0]);
		// 背景
		GUI.DrawTexture(fixSize(19, 155, 601, 510), backsheet_tex);

		// ボタン
		help_btn.draw();
		GUI.DrawTexture(help_txt_rect, help_txt_tex);

		cat_memo_btn.draw();
		GUI.DrawTexture(cat_memo_txt_rect, cat_memo_txt_tex);

		support_btn.draw();
		GUI.DrawTexture(support_txt_rect, support_txt_tex);

		gallery_btn.draw();
		GUI.DrawTexture(gallery_txt_rect, gallery_txt_tex);
		
		purchase_btn.draw();
		GUI.DrawTexture(purchase_txt_rect, purchase_txt_tex);

		moregames_btn.draw();
		GUI.DrawTexture(moregames_txt_rect, moregames_txt_tex);

		GUI.EndGroup();

		/// child of BottomGroup///
		GUI.BeginGroup(grp_rect[1]);
		
		///	------ ボタン ------

		if (UserDataCtrl.bgm_on) {
			// The toggle keeps one rectangle and swaps only the texture to show its state. A press
			// flips the stored flag, and the next draw picks the other texture.
			if (doPicButton(m_bgm_on_btn_rect, m_bgm_on_btn, true)) {
				// In both branches the sound effect is requested at a point where the flag being
				// flipped is true. Here that is before switching off; in the other branch it is
				// after switching on.
				csound.SeReq (14);
				UserDataCtrl.bgm_on = false;
			}
		} else {
			if (doPicButton(m_bgm_on_btn_rect, m_bgm_off_btn, true)) {
				UserDataCtrl.bgm_on = true;
				csound.SeReq (14);
			}
		}

		if (UserDataCtrl.sound_on) {
			if (doPicButton(m_sound_on_btn_rect, m_sound_on_btn, true)) {
				csound.SeReq (14);
				UserDataCtrl.sound_on = false;
			}
		} else {
			if (doPicButton(m_sound_on_btn_rect, m_sound_off_btn, true)) {
				UserDataCtrl.sound_on = true;
				csound.SeReq (14);
			}
		}

		if (UserDataCtrl.notice_on) {
			if (doPicButton(m_notice_on_btn_rect, m_notice_on, true)) {
				csound.SeReq (14);
				UserDataCtrl.notice_on = false;
			}
		} else {
			if (doPicButton(m_notice_on_btn_rect, m_notice_off, true)) {
				UserDataCtrl.notice_on = true;
				csound.SeReq (14);
			}
		}

		///	------ ボタンTwitter ------
		if (doPicButton (m_tw_rect, m_tw_tex, true)) {

			Application.OpenURL ("https://twitter.com/example_account");
			// Twitter初回フォローチェック
			if( UserDataCtrl.GetXtraFlagValue("TwitterFollow") == 0 ) {
				UserDataCtrl.AddExtraPresent( PRESENT_XTRA.WEAPON, 5, 5, 1);
				UserDataCtrl.SetXtraFlagValue("TwitterFollow", 1);
			}
		}

		///	------ ボタンFB ------
		if (doPicButton (m_fb_rect, m_fb_tex, true)) {
			// Unlike the other links, this one goes through NativeAPI rather than
			// Application.OpenURL.
			NativeAPI.OpenFacebookLink("Beatthecat", "FACEBOOK_PAGE_ID");
		}

		///	------ ボタンLINE ------
		if (doPicButton (m_ln_rect, m_ln_tex, true)) {
			Application.OpenURL ("line://");
		}

		GUI.EndGroup();
	}
}
