/*
 * Shows a page with Facebook and Twitter buttons that open linked pages and grant a one-time
 * reward for each. Start loads the textures, stacks the text and two buttons below the header with
 * equal gaps, and anchors a smoke image to the bottom-right corner. draw renders these each frame.
 * Each button press opens its link; if that button's extra flag is still 0, it also adds a weapon
 * present and sets the flag to 1. Repeated presses therefore open the link again without granting
 * more.
 */
using UnityEngine;

// SNS Page
public class SNSPage : BodyPage2 {
	private const float FACEBOOK_CONNECT_BTN_WIDTH = 361;
	private const float FACEBOOK_CONNECT_BTN_HEIGHT = 95;
	private const float TWITTER_CONNECT_BTN_WIDTH = 364;
	private const float TWITTER_CONNECT_BTN_HEIGHT = 96;
	private const float HEADER_HEIGHT = 282;

	public const string fb_url = "https://www.facebook.com/ExampleGamePage";
	public const string tw_url = "https://twitter.com/ExampleGameStudio";
	/// <summary>
	/// fb_profile and fb_pageid are the two arguments the Facebook button passes to
	/// OpenFacebookLink.
	/// </summary>
	public const string fb_profile = "ExampleGamePage";
	public const string fb_pageid = "YOUR_FACEBOOK_PAGE_ID";

	private Texture2D black_bg;
	private Texture2D scene_bg;
	private Texture2D header;
	private Texture2D back_btn;
	private Texture2D sns_txt;
	private Texture2D facebook_connect_btn;
	private Texture2D twitter_connect_btn;
	private Texture2D smoke_img;

	private Rect scene_rect;
	private Rect header_rect;
	private Rect back_btn_rect;
	private Rect sns_txt_rect;
	private Rect facebook_connect_btn_rect;
	private Rect twitter_connect_btn_rect;
	private Rect smoke_img_rect;

	void Start(){
		init();

		black_bg = Resources.Load("GUIs/Black") as Texture2D;
		scene_bg = Resources.Load("GUIs/title/backgrounds/b0") as Texture2D;
		header = Resources.Load("GUIs/before_title/header/SNS") as Texture2D;
		back_btn = Resources.Load("GUIs/title/buttons/back_btn") as Texture2D;
		sns_txt = Resources.Load("GUIs/before_title/txt/sns_txt") as Texture2D;
		facebook_connect_btn = Resources.Load("GUIs/before_title/buttons/facebook_connect_btn") as Texture2D;
		twitter_connect_btn = Resources.Load("GUIs/before_title/buttons/twitter_connect_btn") as Texture2D;
		smoke_img = Resources.Load("GUIs/before_title/img/smoke_img") as Texture2D;

		// yp_sum is the height left below the header, and three gaps of 8% each separate the text
		// and buttons. For example, ht 1136 with a 100-pixel text gives 1136 - 282 - 100 - 95 - 96
		// = 563, so the text starts at 282 + 45.04.
		float yp_sum = ht - HEADER_HEIGHT - sns_txt.height - FACEBOOK_CONNECT_BTN_HEIGHT - TWITTER_CONNECT_BTN_HEIGHT;


		scene_rect = fixSize(0f,0f,wt,ht);
		header_rect = fixSize(0f,0f,wt,HEADER_HEIGHT);
		back_btn_rect = fixSize(20,20,back_btn.width,back_btn.height);
		float xp = (wt - sns_txt.width) * 0.5f;
		float yp = HEADER_HEIGHT + yp_sum * 0.08f;
		sns_txt_rect = fixSize(xp,yp,sns_txt.width,sns_txt.height);
		xp = (wt - FACEBOOK_CONNECT_BTN_WIDTH) * 0.5f;
		yp = yp + sns_txt.height + yp_sum * 0.08f;
		facebook_connect_btn_rect = fixSize(xp,yp,FACEBOOK_CONNECT_BTN_WIDTH,FACEBOOK_CONNECT_BTN_HEIGHT);
		xp = (wt - TWITTER_CONNECT_BTN_WIDTH) * 0.5f;
		yp = yp + FACEBOOK_CONNECT_BTN_HEIGHT + yp_sum * 0.08f;
		twitter_connect_btn_rect = fixSize(xp,yp,TWITTER_CONNECT_BTN_WIDTH,TWITTER_CONNECT_BTN_HEIGHT);
		
		// Placed flush with the bottom-right corner, using the texture's own size.
		smoke_img_rect = fixSize(wt-smoke_img.width,ht-smoke_img.height,
			smoke_img.width,smoke_img.height);
		isLoading = false;
	}
	
	void Update() {
	}
	
	// ページ内の描画
	public override void draw(float alpha) {
		GUI.DrawTexture(scene_rect,scene_bg);
		GUI.color = new Color(1f,1f,1f,alpha);
		GUI.DrawTexture(header_rect,header);
		if(doPicButton(back_btn_rect,back_btn,true)){
			BeforeTitleCtrl.inst.backPage();
		}
		// The smoke is drawn first, in group 4, so later elements are painted on top of it.
		GUI.BeginGroup(grp_rect[4]);
			GUI.DrawTexture(smoke_img_rect,smoke_img);
		GUI.EndGroup();
		GUI.BeginGroup(grp_rect[1]);
			GUI.DrawTexture(sns_txt_rect,sns_txt);
		GUI.EndGroup();
		GUI.BeginGroup(grp_rect[2]);
			if(doPicButton(facebook_connect_btn_rect,facebook_connect_btn,true)){
				NativeAPI.OpenFacebookLink(fb_profile,fb_pageid);
				// The flag makes the reward one-time: it is read before granting and set to 1
				// right after.
				if(UserDataCtrl.GetXtraFlagValue("FacebookLike") == 0) {
					UserDataCtrl.AddExtraPresent(PRESENT_XTRA.WEAPON,5,5,2);
					UserDataCtrl.SetXtraFlagValue("FacebookLike",1);
				}
			}
		GUI.EndGroup();
		GUI.BeginGroup(grp_rect[3]);
			if(doPicButton(twitter_connect_btn_rect,twitter_connect_btn,true)){
				Application.OpenURL(tw_url);
				if(UserDataCtrl.GetXtraFlagValue("TwitterFollow") == 0) {
					// Same one-time pattern under the TwitterFollow flag; only the last argument
					// differs from the Facebook reward, 1 instead of 2.
					UserDataCtrl.AddExtraPresent(PRESENT_XTRA.WEAPON,5,5,1);
					UserDataCtrl.SetXtraFlagValue("TwitterFollow",1);
				}
			}
		GUI.EndGroup();
	}
}
