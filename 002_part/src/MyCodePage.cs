/*
 * Shows the player's invite code and a set of sharing buttons on one pre-title page. Start loads
 * every texture and lays out all rectangles top to bottom from the free vertical space. It then
 * starts a server coroutine, handing it this GameObject and the name setInviteCode as the receiver
 * of the code. Each frame, draw renders the code text area and a copy button that puts the code on
 * the clipboard and opens a one-button dialog. It also draws buttons that hand off to mail, the
 * store, LINE, Facebook and Twitter. The clipCopied flag, set on copy and cleared by CopyDone from
 * the dialog's button, stops a second dialog opening meanwhile.
 */
using UnityEngine;

// My Code Page
public class MyCodePage : BodyPage2 {
	/// <summary>
	/// Maximum character count passed to the text area that shows the code.
	/// </summary>
	private const int ID_LENGTH = 32;
	/// <summary>
	/// Fixed sizes for elements whose textures are not measured; they feed both the rectangles and
	/// the free-space sum in Start.
	/// </summary>
	private const float AREA_TEXT_WIDTH = 430;
	private const float AREA_TEXT_HEIGHT = 79;
	private const float COPY_CODE_BTN_WIDTH = 315;
	private const float COPY_CODE_BTN_HEIGHT = 58;
	private const float INVITE_TITLE_WIDTH = 563;
	private const float INVITE_TITLE_HEIGHT = 157;
	private const float INPUT_FRIEND_ID_TXT_WIDTH = 465;
	private const float INPUT_FRIEND_ID_TXT_HEIGHT = 23;
	private const float HEADER_HEIGHT = 269;

	private Texture2D black_bg;
	private Texture2D scene_bg;
	private Texture2D header;
	private Texture2D back_btn;
	private Texture2D input_friend_id_txt;
	private Texture2D area_text_bg;
	private Texture2D copy_code_btn;
	private Texture2D mail_btn;
	private Texture2D store_btn;
	private Texture2D line_btn;
	private Texture2D facebook_btn;
	private Texture2D twitter_btn;
	private Texture2D invite_title;

	private Rect scene_rect;
	private Rect header_rect;
	private Rect back_btn_rect;
	private Rect input_friend_id_txt_rect;
	private Rect area_text_bg_rect;
	private Rect copy_code_btn_rect;
	private Rect mail_btn_rect;
	private Rect store_btn_rect;
	private Rect line_btn_rect;
	private Rect facebook_btn_rect;
	private Rect twitter_btn_rect;
	private Rect invite_title_rect;

	private GUIStyle area_text_st;

	/// <summary>
	/// True from the moment the code is copied until CopyDone runs; while set, further copy presses
	/// do nothing.
	/// </summary>
	private bool clipCopied;
	
	/// <summary>
	/// Stays empty until setInviteCode is called; while it is empty the copy button is not drawn.
	/// </summary>
	private string friend_id = string.Empty;
	
	/// <summary>
	/// Positions are computed once here; draw only reuses the stored rectangles.
	/// </summary>
	void Start(){
		init();

		black_bg = Resources.Load("GUIs/Black") as Texture2D;
		scene_bg = Resources.Load("GUIs/title/backgrounds/b0") as Texture2D;
		header = Resources.Load("GUIs/before_title/header/item_code") as Texture2D;
		back_btn = Resources.Load("GUIs/title/buttons/back_btn") as Texture2D;
		input_friend_id_txt = Resources.Load("GUIs/before_title/txt/input_friend_id_txt") as Texture2D;		
		area_text_bg = Resources.Load("GUIs/before_title/backgrounds/area_text_bg") as Texture2D;
		copy_code_btn = Resources.Load("GUIs/before_title/buttons/copy_code_btn") as Texture2D;
		mail_btn = Resources.Load("GUIs/before_title/buttons/mail_btn") as Texture2D;
		line_btn = Resources.Load("GUIs/before_title/buttons/line_btn") as Texture2D;
		facebook_btn = Resources.Load("GUIs/before_title/buttons/facebook_btn") as Texture2D;
		twitter_btn = Resources.Load("GUIs/before_title/buttons/twitter_btn") as Texture2D;
		invite_title = Resources.Load("GUIs/before_title/img/invite_title") as Texture2D;
		// The store button texture depends on the platform: iPhone gets its own image, and every
		// other platform gets the other one.
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			store_btn = Resources.Load("GUIs/before_title/buttons/app_store_btn") as Texture2D;
		}
		else {
			store_btn = Resources.Load("GUIs/before_title/buttons/google_play_btn") as Texture2D;
		}

		// yp_sum is the height left after all stacked elements, and each gap below takes a share
		// of it. For example, with ht 1136 and the four social button textures totalling 200
		// pixels, yp_sum = 1136 - 586 - 200 = 350, so the invite title starts at 269 + 10.5.
		float yp_sum = ht - HEADER_HEIGHT - INPUT_FRIEND_ID_TXT_HEIGHT - AREA_TEXT_HEIGHT -
			COPY_CODE_BTN_HEIGHT - mail_btn.height - line_btn.height - facebook_btn.height -
			twitter_btn.height - INVITE_TITLE_HEIGHT;


		scene_rect = fixSize(0f,0f,wt,ht);
		header_rect = fixSize(0f,0f,wt,HEADER_HEIGHT);
		back_btn_rect = fixSize(20,20,back_btn.width,back_btn.height);

		// Each element is centred horizontally by halving the spare width; yp advances by the
		// previous element's height plus its share of the gap.
		float xp = (wt-INVITE_TITLE_WIDTH)*0.5f;
		float yp = HEADER_HEIGHT+yp_sum*0.03f;
		invite_title_rect = fixSize(xp,yp,INVITE_TITLE_WIDTH,INVITE_TITLE_HEIGHT);
		xp = (wt-AREA_TEXT_WIDTH)*0.5f;
		yp=yp+INVITE_TITLE_HEIGHT+yp_sum*0.06f;
		area_text_bg_rect = fixSize(xp,yp,AREA_TEXT_WIDTH,AREA_TEXT_HEIGHT);
		xp = (wt-INPUT_FRIEND_ID_TXT_WIDTH)*0.5f;
		yp=yp+AREA_TEXT_HEIGHT+yp_sum*0.05f;
		input_friend_id_txt_rect = fixSize(xp,yp,INPUT_FRIEND_ID_TXT_WIDTH,INPUT_FRIEND_ID_TXT_HEIGHT);
		xp = (wt-COPY_CODE_BTN_WIDTH)*0.5f;
		yp=yp+INPUT_FRIEND_ID_TXT_HEIGHT+yp_sum*0.06f;
		copy_code_btn_rect = fixSize(xp,yp,COPY_CODE_BTN_WIDTH,COPY_CODE_BTN_HEIGHT);

		// The mail and store buttons share a row. x_sum is the spare width, split into a 45% left
		// margin, 10% between the buttons and 45% on the right, so the pair is centred.
		float x_sum = wt-mail_btn.width-store_btn.width;
		xp = x_sum * 0.45f;
		yp=yp+COPY_CODE_BTN_HEIGHT+yp_sum*0.14f;
		mail_btn_rect = fixSize(xp,yp,mail_btn.width,mail_btn.height);
		xp=xp+mail_btn.width+x_sum*0.1f;
		store_btn_rect = fixSize(xp,yp,store_btn.width,store_btn.height);
		
		xp=(wt-line_btn.width)*0.5f;
		// The row's height is taken from the mail button alone when stepping down to the LINE
		// button.
		yp=yp+mail_btn.height+yp_sum*0.16f;
		line_btn_rect = fixSize(xp,yp,line_btn.width,line_btn.height);
		xp=(wt-facebook_btn.width)*0.5f;
		yp=yp+line_btn.height+yp_sum*0.06f;
		facebook_btn_rect = fixSize(xp,yp,facebook_btn.width,facebook_btn.height);
		xp=(wt-twitter_btn.width)*0.5f;
		yp=yp+facebook_btn.height+yp_sum*0.06f;
		twitter_btn_rect = fixSize(xp,yp,twitter_btn.width,twitter_btn.height);

		// Style for the code text: centred, single line, white, with the font loaded from
		// Font/arialbd.
		area_text_st = new GUIStyle();
		area_text_st.alignment = TextAnchor.MiddleCenter;
		area_text_st.wordWrap = false;
		area_text_st.normal.textColor = Color.white;
		area_text_st.font = Resources.Load("Font/arialbd") as Font;
		
		// Clearing isLoading before the code arrives lets the page draw with an empty code; the
		// copy button appears once setInviteCode fills friend_id.
		isLoading = false;
		clipCopied = false;
		StartCoroutine(ServerControl.GetInviteCode(gameObject,"setInviteCode"));
	}

	/// <summary>
	/// Callback target for the invite-code coroutine; stores the code shown in the text area and
	/// copied by the copy button.
	/// </summary>
	public void setInviteCode(string icode) {
		friend_id = icode;
	}

	void Update() {
	}
	
	// ページ内の描画
	public override void draw(float alpha) {
		GUI.DrawTexture(scene_rect,scene_bg);
		// Alpha is applied after the background is drawn, so the fade affects only the header and
		// the elements after it.
		GUI.color = new Color(1f,1f,1f,alpha);
		GUI.DrawTexture(header_rect,header);
		if(doPicButton(back_btn_rect,back_btn,true)){
			BeforeTitleCtrl.inst.backPage();
		}
		// Elements are grouped by row into grp_rect slots, and positions inside a group are
		// relative to that group's rectangle.
		GUI.BeginGroup(grp_rect[0]);
			GUI.DrawTexture(invite_title_rect,invite_title);
		GUI.EndGroup();
		GUI.BeginGroup(grp_rect[1]);
			GUI.DrawTexture(input_friend_id_txt_rect,input_friend_id_txt);
			GUI.DrawTexture(area_text_bg_rect,area_text_bg);
			// The text area reuses the background's rectangle so the code sits centred on it, and
			// ID_LENGTH caps its length.
			GUI.TextArea(area_text_bg_rect, friend_id, ID_LENGTH, area_text_st );
			// The && short-circuits, so with an empty code the button is neither drawn nor
			// clickable.
			if(friend_id.Length > 0 && doPicButton(copy_code_btn_rect,copy_code_btn,true)){
				if (!clipCopied) {
					clipCopied = true;
					NativeAPI.SetClipboardText(friend_id);
					// The dialog's OK button names CopyDone, sent to this GameObject through
					// deleg; isDialog is raised on the controller while the dialog is open.
					CommonDialog cd = CommonDialog.CreateDialog(547,518);
					cd.Set1Button(Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D,"CopyDone");
					cd.deleg = gameObject;
					cd.SetMessage(Resources.Load("GUIs/before_title/txt/code_copy_popup") as Texture2D,false);
					BeforeTitleCtrl.inst.isDialog = true;
				}
			}
		GUI.EndGroup();
		GUI.BeginGroup(grp_rect[2]);
			// The mail subject and body come from localized strings 4 and 5, URL-encoded before
			// they go into the mailto link.
			if(doPicButton(mail_btn_rect,mail_btn,true)){
				Application.OpenURL("mailto:recipient@gmail.com?subject="
					+ NativeAPI.UrlEncode(LangSupport.lang_strings[4])
					+ "&body=" + NativeAPI.UrlEncode(LangSupport.lang_strings[5]));
			}
			if(doPicButton(store_btn_rect,store_btn,true)){
				Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_PACKAGE_ID");
				// Opening the store page also sets review_send to -1 in the user data.
				UserDataCtrl.review_send = -1;
			}
		GUI.EndGroup();
		GUI.BeginGroup(grp_rect[3]);
			if(doPicButton(line_btn_rect,line_btn,true)){
				Application.OpenURL("line://");
			}
			if(doPicButton(facebook_btn_rect,facebook_btn,true)){
				// Called with "0" for both arguments, whereas SNSPage passes its profile and page
				// id.
				NativeAPI.OpenFacebookLink("0","0");
			}
		GUI.EndGroup();
		GUI.BeginGroup(grp_rect[4]);
			if(doPicButton(twitter_btn_rect,twitter_btn,true)){
				Application.OpenURL("https://twitter.com/login");
			}
		GUI.EndGroup();
	}

	/// <summary>
	/// Named as the dialog's OK action; it clears the copy guard and the controller's dialog flag
	/// so the next copy can open a new dialog.
	/// </summary>
	public void CopyDone() {
		clipCopied = false;
		BeforeTitleCtrl.inst.isDialog = false;
	}
}
