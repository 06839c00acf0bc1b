/*
 * Shows a Unity dialog that asks for a nickname and, when UserDataCtrl.hasInviteCode is set, an
 * invite code, then sends them to the server. Init loads every texture and lays out all rectangles
 * around a dialog centred on wt/ht, so it must run before draw; CreateDialog does this. The status
 * field drives both draw and CloseDialog. From ENTER or ERROR, CloseDialog starts
 * ServerControl.SendNickname with "NicknameChecked" as the reply handler. NicknameChecked moves
 * status to END or ERROR. From END, CloseDialog stores the nickname, destroys the dialog and calls
 * ServerControl.inst.NicknameEnterFinished. The static inst links the live dialog to those
 * callbacks and is cleared in OnDestroy.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class NicknameDialog : BaseDialog
{
	private const int STATUS_ENTER = 0;
	private const int STATUS_ERROR = 1;
	private const int STATUS_END = 2;
	private const int STATUS_SKIP = 3;
	
	/// <summary>
	/// Assigned in Init and cleared in OnDestroy; CloseDialog and the "later" button destroy the
	/// dialog through it.
	/// </summary>
	public static NicknameDialog inst;
	
	private Texture2D title_text;
	private Texture2D nickname_text;
	private Texture2D nickname_label;
	private Texture2D invite_label;
	private Texture2D textbox;
	private Texture2D error_txt;
	private Texture2D nickname_ok;
	private Texture2D later;
	private Rect later_rect;
	
	private Texture2D invite_result_txt;
	private Texture2D error_alphabet;
	
	/// <summary>
	/// Dialog size in the same design units passed to fixSize, used to centre the background and
	/// place the buttons.
	/// </summary>
	private float DIALOG_W = 500f;
	private float DIALOG_H = 600f;
	
	private Rect title_text_rect;
	private Rect nickname_text_rect;
	private Rect nickname_label_rect;
	private Rect invite_label_rect;
	private Rect textbox_rect;
	private Rect textbox_area_rect;
	private Rect error_alphabet_rect;
	private Rect inv_textbox_rect;
	private Rect inv_textbox_area_rect;
	private Rect error_txt_rect;
	private Rect nickname_ok_rect;
	private Rect invite_result_txt_rect;
	
	
	/// <summary>
	/// Starts at zero, which is STATUS_ENTER.
	/// </summary>
	private int status;
	/// <summary>
	/// Holds the nickname after filtering in draw; this is the value sent to the server and copied
	/// into UserDataCtrl.nickname on success.
	/// </summary>
	private string input_code = String.Empty;
	private string invite_code = String.Empty;
	/// <summary>
	/// Set once draw strips a disallowed character; this class never clears it, so the hint
	/// replaces the intro text for as long as the status is ENTER.
	/// </summary>
	private bool showAlphabet = false;
	
	private GUIStyle area_text_st;
	
	
	public NicknameDialog ()
	{
	}
	
	/// <summary>
	/// Maximum character counts passed to GUI.TextArea for the nickname and invite fields.
	/// </summary>
	private static int CODE_LENGTH = 20;
	private static int INVITE_LENGTH = 12;
	
	/// <summary>
	/// Creates a new GameObject, adds this component and runs Init on it before returning it to the
	/// caller.
	/// </summary>
	public static NicknameDialog CreateDialog() {
		GameObject go = new GameObject("nickname");
		NicknameDialog dlg = go.AddComponent<NicknameDialog>();
		
		dlg.Init();
		return dlg;
	}
	
	public void Init() {
		
		targetWidth = 640;
		targetHt = 960;

		// targetWidth and targetHt are assigned before this call; wt and ht are only read after
		// it.
		base.Init();
		
		
		inst = this;
		animateDown = ANIMATE_TIME;

		bonus_bg = Resources.Load("GUIs/title/backgrounds/buy_item_dialog_bg") as Texture2D;
		
		// Top-left corner of the centred dialog; for example, with wt 640 and ht 960 this gives x
		// = 70 and y = 180.
		float x = wt / 2f - DIALOG_W / 2;
		float y = ht / 2f - DIALOG_H / 2;
		float y2 = ht / 2f + DIALOG_H / 2;
		float x2 = wt / 2f + DIALOG_W / 2;
		bonus_bg_rect = fixSize(x, y, DIALOG_W, DIALOG_H);	
		
		ok_btn = Resources.Load("GUIs/before_title/buttons/submit_btn") as Texture2D;
		// Centred horizontally, with its bottom edge 50 units above the dialog bottom: for ht 960
		// and a button 80 high, y = 480 + 300 - 80 - 50 = 650.
		ok_btn_rect = fixSize(wt / 2f - ok_btn.width / 2, ht / 2f + DIALOG_H /2 - ok_btn.height - 50f, ok_btn.width, ok_btn.height);
		
		later = Resources.Load("GUIs/title/buttons/later") as Texture2D;
		
		float baseSize = ok_btn.height + 10;
		
		// The texture width and height are ints, so the aspect ratio uses integer division; a
		// 250x100 image yields 2, not 2.5.
		float width = baseSize * (later.width / later.height);

		later_rect = fixSize(wt / 2f - width + 20f, ht / 2f + DIALOG_H /2 - baseSize - 45f, width, baseSize);
		
		
		allscreen = new Rect(0, 1500, Screen.width, Screen.height);
		black_bg = Resources.Load("GUIs/Black") as Texture2D;
		scene_rect = new Rect(0, 0, Screen.width, Screen.height);
		
		


		title_text = Resources.Load("GUIs/nickname/nickname_reg_title") as Texture2D;
		nickname_text = Resources.Load("GUIs/nickname/nickname_reg_text01") as Texture2D;
		nickname_label = Resources.Load("GUIs/nickname/nickname") as Texture2D;
		invite_label = Resources.Load("GUIs/nickname/invite_ID") as Texture2D;
		textbox = Resources.Load("GUIs/before_title/backgrounds/area_text_bg") as Texture2D;
		error_txt = Resources.Load("GUIs/nickname/nickname_reg_error") as Texture2D;
		nickname_ok = Resources.Load("GUIs/nickname/nickname_reg_done") as Texture2D;
		
		error_alphabet = Resources.Load("GUIs/nickname/error_alphabet") as Texture2D;
		
		invite_result_txt = Resources.Load("GUIs/before_title/txt/input_code_success_txt") as Texture2D;
		
		title_text_rect = fixSize(wt / 2f - title_text.width / 2, y + 50, title_text.width, title_text.height);
		
		nickname_text_rect = fixSize(wt / 2f - nickname_text.width / 2, y + 50f + title_text.height + 5, nickname_text.width, nickname_text.height);

		// Shares the intro text's position, because draw shows only one of the two depending on
		// status.
		error_txt_rect = fixSize(wt / 2f - error_txt.width / 2, y + 50f + title_text.height + 5, error_txt.width, error_txt.height);
		
		nickname_ok_rect = fixSize(wt / 2f - nickname_ok.width / 2, y + 50f + title_text.height + 50, nickname_ok.width, nickname_ok.height);
		
		// The alphabet warning is drawn at 1.3 times its texture size, centred, in the same slot
		// as the intro text.
		error_alphabet_rect = fixSize(wt / 2f - error_alphabet.width * 1.3f / 2, y + 50f + title_text.height + 5f, error_alphabet.width * 1.3f, error_alphabet.height * 1.3f);
		
		invite_result_txt_rect = fixSize(wt / 2f - invite_result_txt.width / 2, y + 50f + title_text.height + 140, 
			invite_result_txt.width, invite_result_txt.height);

		
		// Both input boxes are 1.5 times the textbox texture's width. Their text-area rects are
		// inset 10 units on each side, so typed text stays inside the drawn frame.
		float textW = textbox.width * 1.5f;
		float textH = textbox.height;
		nickname_label_rect = fixSize(wt / 2f - textW / 2, 
		                              y + 50 + title_text.height + nickname_text.height + 50f, 
		                              nickname_label.width, nickname_label.height);
		
		invite_label_rect = fixSize(wt / 2f - textW / 2, 
		                            y + 50 + title_text.height + nickname_text.height + 200f,
		                            invite_label.width, invite_label.height);
		
		textbox_rect = fixSize(wt / 2f - textW / 2, 
		                       y + 50 + title_text.height + nickname_text.height + 50f + nickname_label.height + 10, 
		                       textW, textH);
		
		textbox_area_rect = fixSize(wt / 2f - textW / 2 + 10, 
		                            y + 50 + title_text.height + nickname_text.height + 50f + nickname_label.height + 10, 
		                            textW - 20, textH);
		
		// Stacked under the invite label, using the same horizontal placement as the nickname box.
		inv_textbox_rect = fixSize(wt / 2f - textW / 2, 
		                                 y + 50 + title_text.height + nickname_text.height + 
		                                 130f + nickname_label.height + 10 + invite_label.height + 10, 
		                                 textW, textH);
		
		inv_textbox_area_rect = fixSize(wt / 2f - textW / 2 + 10, 
		                                       y + 50 + title_text.height + nickname_text.height + 
		                                		130f + nickname_label.height + 10 + invite_label.height + 10, 
		                                 textW - 20, textH);

		
		// The same style is shared by the nickname and invite text areas.
		area_text_st = new GUIStyle();
		area_text_st.alignment = TextAnchor.MiddleLeft;
		area_text_st.wordWrap = false;
		area_text_st.normal.textColor = Color.white;
		
		area_text_st.font = Resources.Load("Font/arialbd") as Font;
		
	}
	
	/// <summary>
	/// Clears the title scene's dialog flag and the static instance, so later code that checks inst
	/// sees that no dialog is open.
	/// </summary>
	void OnDestroy() {
		if (TitleSceneCtrl.inst != null) {
			TitleSceneCtrl.inst.isDialog = false;
		}
		inst = null;
	}
	
	public override void onDialogDisplayFinished()
	{
	}
	
	public override void CloseDialog() {
		
		// ENTER and ERROR both resubmit the current input; any other status does nothing here.
		switch(status) {
			case STATUS_ENTER:
			case STATUS_ERROR:
				// The coroutine reports back by calling NicknameChecked on this GameObject; the
				// loading indicator shown next is hidden in that callback.
				StartCoroutine(ServerControl.SendNickname(input_code, invite_code, gameObject, "NicknameChecked"));
				ServerControl.DisplayLoading(true);
				break;
			case STATUS_END:
				if (inst != null) {
					UserDataCtrl.nickname = input_code;
					UnityEngine.GameObject.Destroy(inst.gameObject);
				}
				ServerControl.inst.NicknameEnterFinished();
				break;
		}
		
	}
	
	public override bool canClickButton() {
		
		// The button is only enabled once the filtered nickname has at least one character.
		bool rtn = input_code.Length > 0;
		
		if (!rtn) {
			
		}
		
		return rtn;
	}
	
	/// <summary>
	/// Expects a colon-separated reply. A first field of "1" means success and requires a second
	/// field, for example "1:ok", where "ok" also grants the invite reward. Any other first field,
	/// such as "0", switches the dialog to ERROR.
	/// </summary>
	public void NicknameChecked(string result) {
		
		Debug.Log("result " + result);
		
		string[] skeys = result.Split(":".ToCharArray());
		
		ServerControl.DisplayLoading(false);
		if (skeys[0].Equals("1")) {
			status = STATUS_END;
			animateDown = ANIMATE_TIME;
			
			// On success the submit button is swapped for an OK button and re-laid out using the
			// new texture's size.
			ok_btn = Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D;
			ok_btn_rect = fixSize(wt / 2f - ok_btn.width / 2, ht / 2f + DIALOG_H /2 - ok_btn.height - 50f, ok_btn.width, ok_btn.height);
			
			if (skeys[1].Equals("ok")) {
				UserDataCtrl.AddExtraPresent(PRESENT_XTRA.HERO, 30, 1, 0);
				UserDataCtrl.invite_code_entered = 1;
			}
			else {
				
			}
		}
		else {
			animateDown = ANIMATE_TIME;
			status = STATUS_ERROR;
			// In ERROR the submit button moves right of centre, leaving room for the "later"
			// button placed left of centre in Init.
			ok_btn_rect = fixSize(wt / 2f + 50, ht / 2f + DIALOG_H / 2 - ok_btn.height - 50f, ok_btn.width, ok_btn.height);
			
		}
	}
	
	public override void draw()
	{
		GUI.DrawTexture(title_text_rect, title_text);
		if (status == STATUS_ENTER) {
			
			if (showAlphabet) {
				GUI.DrawTexture(error_alphabet_rect, error_alphabet);
			}
			else {
				GUI.DrawTexture(nickname_text_rect, nickname_text);
			}
			
		}
		else if (status == STATUS_ERROR) {
			GUI.DrawTexture(error_txt_rect, error_txt);
			
			// Lets the user leave without a nickname: the dialog is destroyed and the server
			// control is told entry is finished.
			if (doPicButton(later_rect, later)) {
				UnityEngine.GameObject.Destroy(inst.gameObject);
				ServerControl.inst.NicknameEnterFinished();
			}
			
		}
		else if (status == STATUS_END) {
			GUI.DrawTexture(nickname_ok_rect, nickname_ok);
			if (UserDataCtrl.invite_code_entered == 1)
				GUI.DrawTexture(invite_result_txt_rect, invite_result_txt);
		}
		
		// The inputs stay visible in ERROR as well, so the user can edit the nickname and
		// resubmit.
		if (status != STATUS_END) {
			GUI.DrawTexture(nickname_label_rect, nickname_label);
			GUI.DrawTexture(textbox_rect, textbox);
			GUI.SetNextControlName("GUITextArea");
			string edited = GUI.TextArea(textbox_area_rect, input_code, CODE_LENGTH, area_text_st);
			
			// Keeps only ASCII letters, digits and spaces. For example, "ab_c!" becomes "abc", and
			// the mismatch with the edited text turns on the alphabet warning.
			input_code = Regex.Replace(edited, "[^a-zA-Z0-9 ]", String.Empty);
			
			if (!input_code.Equals(edited)) {
				showAlphabet = true;
			}
			
			if (UserDataCtrl.hasInviteCode) {
				GUI.DrawTexture(invite_label_rect, invite_label);
				GUI.DrawTexture(inv_textbox_rect, textbox);
				invite_code = GUI.TextArea(inv_textbox_area_rect, invite_code, INVITE_LENGTH, area_text_st);
			}
		}
	}
}
