/*
 * Title screen page. Start loads textures and lays out the rectangles, then waits for
 * ServerControl.Create before clearing isLoading. Update moves from CHECK_VERSION straight to
 * IDLE, blinks the start button while idle, and forwards touch or mouse input to doTouchSelect.
 * draw shows the background and, when no dialog is open, the start button and the banners. A tap
 * anywhere starts the game, the invite banner opens the item code page, and the second banner logs
 * in to or out of Facebook. The version-check callbacks raise update dialogs.
 */
using UnityEngine;
using System.Collections;

public class StartPage : BodyPage2
{
	// ページの状態
	enum SCENE_STATE
	{
		CHECK_VERSION,		//タイトルページチェック
		CHECK_VERSION_WAIT,	//タイトルページチェック完了待ち
		FADEIN,			//フェードイン中
		IDLE,			//タッチ待ち
		FADEOUT,		//フェードアウト中
	}
	
	private static bool isCheckVersionDone = false;
	
	/// <summary>
	/// Blink cycle while idle: hidden for 0.375 s, then shown for 0.5 s, switched by hide_timer.
	/// </summary>
	const float	HIDE_TIME = 0.375f;		// 非表示継続時間
	const float	SHOW_TIME = 0.5f;		// 表示継続時間
	
	Texture2D	black_bg;
	Texture2D	d_bg;			//背景
	Texture2D	scene_bg;		//タイトル画像
	Texture2D	start_btn;
	Texture2D	banner_invite_btn;
	Texture2D	banner_SNS_btn;
	Texture2D	fb_cpn_btn;

	// Rect
	private Rect		scene_rect;		//タイトル画像
	private Rect		start_btn_rect;
	private Rect		banner_invite_btn_rect;
	private Rect		banner_SNS_btn_rect;
	
	const float	BANNER_INVITE_BTN_WIDTH = 306;
	const float	BANNER_INVITE_BTN_HEIGHT = 106;
	const float	START_BTN_WIDTH = 402;
	const float	START_BTN_HEIGHT = 45;
	
    bool isHide;
    float hide_timer;
	
	private bool foundNewVersion;
	//取得したバージョンチェック情報の
	//コールバック貰うまでロード画面やるための
	private bool versionCheckCallbackDone;
	
	SCENE_STATE state = SCENE_STATE.CHECK_VERSION;
	
	/// <summary>
	/// 初期処理
	/// </summary>
	IEnumerator Start ()
	{
		init();
		
		versionCheckCallbackDone = false;
	
		// 画像読み込み
		black_bg = Resources.Load("GUIs/Black") as Texture2D;
		d_bg = Resources.Load("GUIs/title/backgrounds/b0") as Texture2D;
		scene_bg = Resources.Load("GUIs/before_title/backgrounds/splash") as Texture2D;
		start_btn = Resources.Load("GUIs/before_title/buttons/start_btn") as Texture2D;
		banner_invite_btn = Resources.Load("GUIs/before_title/buttons/banner_invite_btn") as Texture2D;		
		// The Facebook banner shows logout art when already connected and login art otherwise;
		// StartFBLoginDone chooses it again after the login flow.
		if(UserDataCtrl.fb_connected)
		{
			fb_cpn_btn = Resources.Load("GUIs/before_title/buttons/fb_logout_cpn") as Texture2D;
		}
		else
		{
			fb_cpn_btn = Resources.Load("GUIs/before_title/buttons/fb_login_cpn") as Texture2D;
		}	
		
		scene_rect = fixSize(0, 0, wt, ht);		
		
		// Vertical layout before fixSize, for example with ht 640: h_r = 640-45-106 = 489. The
		// start button sits at y ≈ 484.1, and the banners at 484.1+45+2.4 ≈ 531.6.
		float h_r = ht-START_BTN_HEIGHT-BANNER_INVITE_BTN_HEIGHT;
		
		float yy = h_r*0.990f;
		start_btn_rect = fixSize((wt-START_BTN_WIDTH)*0.5f, yy, START_BTN_WIDTH, START_BTN_HEIGHT);	
		
		// w_r is the width left after the two banners: 40% goes left of the first, 20% between
		// them, and the rest to the right. With wt 960, w_r = 348, the first banner is at x 139.2
		// and the second at 514.8.
		float w_r = wt-BANNER_INVITE_BTN_WIDTH-BANNER_INVITE_BTN_WIDTH;
		float xx = w_r*0.4f;
		yy = yy+START_BTN_HEIGHT+h_r*0.005f;
		banner_invite_btn_rect = fixSize(xx, yy, BANNER_INVITE_BTN_WIDTH, BANNER_INVITE_BTN_HEIGHT);	
		xx = xx+BANNER_INVITE_BTN_WIDTH+w_r*0.2f;
		banner_SNS_btn_rect = fixSize(xx, yy, BANNER_INVITE_BTN_WIDTH, BANNER_INVITE_BTN_HEIGHT);	
		

		// isLoading is cleared only after the ServerControl.Create coroutine finishes.
		yield return StartCoroutine(ServerControl.Create());
		isLoading = false;
	}
	
	/// <summary>
	/// 更新処理
	/// </summary>
	void Update() 
	{
		switch(state)
		{
		//バージョンチェック
		case SCENE_STATE.CHECK_VERSION:
			// This case hides the loading display, marks the version callback as done and moves
			// directly to IDLE in the same frame.
			ServerControl.DisplayLoading(false);
			versionCheckCallbackDone = true;
			state = SCENE_STATE.IDLE;
			break;
			
		case SCENE_STATE.IDLE:
			hide_timer+= Time.deltaTime;
			
			if(isHide){
				if(hide_timer>=HIDE_TIME){
					isHide = false;
					hide_timer = 0;
				}
			}else{	
				if(hide_timer>=SHOW_TIME){
					isHide = true;
					hide_timer = 0;
				}
			}
			
            // On Android and iPhone, each touch is passed with its own phase; elsewhere, the left
            // mouse button is mapped to touch phases.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                int nFingers = Input.touchCount;
                if (nFingers > 0) {
                    foreach (Touch finger in Input.touches) {
						Vector2 action_pos = finger.position;
						doTouchSelect(action_pos, finger.phase);
                    }
                }
            }
            else {
				// The press is read first, so the first held frame is reported as Began and later
				// held frames as Moved; the release frame is reported as Ended.
				bool pressed = Input.GetMouseButtonDown(0);
				if ( Input.GetMouseButtonUp(0) ) {
					Vector2 action_pos = Input.mousePosition;
					doTouchSelect(action_pos, TouchPhase.Ended);
				} else if ( Input.GetMouseButton(0) ) {
					Vector2 action_pos = Input.mousePosition;
					doTouchSelect(action_pos, (pressed ? TouchPhase.Began : TouchPhase.Moved));
				}
			}
			break;
		}
	}
	
	private void doTouchSelect(Vector2 touch, TouchPhase phase )
    {
	}
	
		/// <summary>
	/// 描画処理
	/// </summary>
	public override void draw(float alpha)
	{			
		// During a fade (alpha below 1), the b0 background is drawn before GUI.color changes, so
		// the faded title shows over it.
		if(alpha<1) GUI.DrawTexture (scene_rect, d_bg, ScaleMode.StretchToFill);
		// GUI色変更
		GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
		// タイトル描画	
		GUI.DrawTexture (scene_rect, scene_bg, ScaleMode.StretchToFill);

		if(!BeforeTitleCtrl.inst.isDialog)
		{
			//  START Button.
			GUI.BeginGroup(grp_rect[2]);
			{
				if(isHide == false)
				{
					GUI.DrawTexture (start_btn_rect, start_btn);					
				}
			}
			GUI.EndGroup ();
			
			GUI.BeginGroup(grp_rect[3]);
			{
				// The branches run in order. Without an invite code, both banners are neither
				// drawn nor clickable because of short-circuiting. The full-screen start button
				// comes last, so banner clicks take priority. Every branch needs both page states
				// IDLE and no server dialog open.
				if(UserDataCtrl.hasInviteCode && doPicButton (banner_invite_btn_rect, banner_invite_btn, true) && state == SCENE_STATE.IDLE && BeforeTitleCtrl.inst.state == PAGE_STATE.IDLE && ServerControl.isDialog == false)
				{
					BeforeTitleCtrl.inst.changePage(BF_PAGE_INDEX.ITEM_CODE);
					state = SCENE_STATE.FADEOUT;
				}
				else if(UserDataCtrl.hasInviteCode && doPicButton (banner_SNS_btn_rect, fb_cpn_btn, true) && state == SCENE_STATE.IDLE && BeforeTitleCtrl.inst.state == PAGE_STATE.IDLE && ServerControl.isDialog == false)
				{
					// StartFBLoginDone is registered as the callback. On logout it is called
					// directly. On login, isDialog and the loading display block the other buttons
					// until the callback clears them.
					ServerControl.inst.setFBDelg( gameObject, "StartFBLoginDone"  );
					// booloが立っていればFacebookは接続状態	
					if(UserDataCtrl.fb_connected)
					{
           				ServerControl.inst.FacebookLogout();
            			StartFBLoginDone();
					}
					else
					{
						ServerControl.isDialog = true;
						ServerControl.DisplayLoading(true);
						ServerControl.inst.FacebookLogin();
					}
				}
				// START
				else if(GUI.Button (scene_rect, GUIContent.none, GUIStyle.none) && state == SCENE_STATE.IDLE && BeforeTitleCtrl.inst.state == PAGE_STATE.IDLE && ServerControl.isDialog == false)
				{
					csound.SeReq(4);
					
					// Closing the page and moving to FADEOUT stop further button handling, since
					// every branch requires both states to be IDLE.
					BeforeTitleCtrl.inst.state = PAGE_STATE.CLOSE;
					state = SCENE_STATE.FADEOUT;
				}
			}
			GUI.EndGroup();
		}
	}
	
	public void StartFBLoginDone()
	{
		ServerControl.DisplayLoading(false);
		ServerControl.isDialog = false;
		// The banner art is chosen from fb_did_connect after the login attempt.
		if(UserDataCtrl.fb_did_connect)
		{		
			fb_cpn_btn = Resources.Load("GUIs/before_title/buttons/fb_logout_cpn") as Texture2D;
		}
		else
		{		
			fb_cpn_btn = Resources.Load("GUIs/before_title/buttons/fb_login_cpn") as Texture2D;
		}
	}

	private void checkVersion()
	{
		// Passes the callback's method name and this object, so VersionCheckDone is invoked on
		// this page when the check ends.
		StartCoroutine(ServerControl.VersionCheck("VersionCheckDone", gameObject));
	}

	public void VersionCheckDone()
	{
		ServerControl.DisplayLoading(false);
		//最新ではない
		if(!ServerControl.versionIsLeast)
		{
			CommonDialog cd = CommonDialog.CreateDialog(547, 518);
			cd.Set1Button(Resources.Load ("GUIs/before_title/buttons/update_btn") as Texture2D, "DoUpdate");
			cd.deleg = gameObject;
			//選択ボタンで破棄出来ないようにしちゃう。
			cd.NoDestroyButton = 2;
			cd.SetMessage(Resources.Load ("GUIs/before_title/txt/found_new_version_msg") as Texture2D, false);
			BeforeTitleCtrl.inst.isDialog = true;
		}
		else if(!ServerControl.versionIsBest)
		//ベスト・バージョンではない
		{
			// Latest but not best: Cancel leads to CancelUpdate and OK to DoUpdate. Either way,
			// versionCheckCallbackDone is set only by those handlers.
			CommonDialog cd = CommonDialog.CreateDialog(547, 518);
			cd.Set2Buttons(Resources.Load ("GUIs/title/buttons/cancel_btn") as Texture2D, Resources.Load ("GUIs/title/buttons/ok_btn")as Texture2D, 30.0f, "CancelUpdate", "DoUpdate");
			cd.deleg = gameObject;
			//選択ボタンで破棄出来ないようにしちゃう。
			cd.NoDestroyButton = 3;
			cd.SetMessage(Resources.Load ("GUIs/before_title/txt/found_new_version_msg") as Texture2D, false);
			BeforeTitleCtrl.inst.isDialog = true;
		}
		else
		{
			versionCheckCallbackDone = true;
		}
	}
	
	//強制アップデート用
	public void DoUpdate()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
		// Unlike CancelUpdate, this neither closes the dialog nor clears BeforeTitleCtrl's
		// isDialog.
		versionCheckCallbackDone = true;
		ServerControl.DisplayLoading(false);
	}
	
	public void CancelUpdate()
	{
		// Closing the dialog and clearing isDialog lets draw show the title buttons again.
		CommonDialog.CloseDialog();
		versionCheckCallbackDone = true;
		ServerControl.DisplayLoading(false);
		BeforeTitleCtrl.inst.isDialog = false;
	}
}
