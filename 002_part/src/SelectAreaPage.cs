/*
 * Runs a map-screen page whose icon buttons open four fading dialogs: announcements (0), presents
 * (1), events (2) and friend messages (3). Start loads textures, lays out rects around the centred
 * dialog background and starts GetServerData; the SAget methods fill server_info, event_info,
 * invite_info and the counts shown as badges. draw handles the icons and fade-in handshake,
 * drawDialog stacks rows from the draw* helpers into a scrolled group and records maxScrollY, and
 * Update feeds input to doTouchSelect and turns a pressed event start button into a confirm dialog
 * whose OK path runs LoadEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectAreaPage : BodyPage
{
	/// <summary>
	/// Icon rects on the map edges, computed once in Start from texture sizes through fixSize.
	/// </summary>
	Rect friendR;
	Rect tegamiR;
	Rect presentR;
	Rect eventR;
	Rect lboardR;
	/// <summary>
	/// Badge-circle rects that sit behind the count numbers drawn by draw.
	/// </summary>
	Rect tegaminbgR;
	Rect presentnbgR;
	Rect fbnbgR;
	Rect eventnbgR;
	/// <summary>
	/// Dialog layout rects; all are placed relative to the centred ann_dbrownbg background.
	/// </summary>
	Rect dialogbgR;
	Rect closeR;
	Rect shiraseR;
	Rect prsnttitleR;
	Rect shiraseilR;
	Rect shiraseirR;
	Rect presentilR;
	Rect presentirR;
	Rect evtilR;
	Rect evtirR;
	Rect eventtitleR;
	Rect fbtitleR;
	Rect divideR;
	Rect takeAllR;
	Rect scrollview_bg_rect;
	Rect scrollview_button_rect;

	/// <summary>
	/// Which dialog is open: -1 none, 0 announcements, 1 presents, 2 events, 3 friend messages. It
	/// only returns to -1 when the fade-out in drawDialog reaches zero alpha.
	/// </summary>
	int showDialog = -1;
	/// <summary>
	/// Badge counts filled by the SAget callbacks; numPresent also drops by one for each present
	/// claimed with a real info id.
	/// </summary>
	int numPresent;
	int numAnnounce;
	int numEvents;
	int numInvite;
	/// <summary>
	/// Set in Start to the background width minus 70 and used as the label width in the row
	/// helpers.
	/// </summary>
	float dialogW = 1.0f;
	/// <summary>
	/// Top of the scroll area in layout units; added to row positions to place the native text
	/// lines.
	/// </summary>
	float scrollStart;
	Rect scrollR;
	/// <summary>
	/// Drag multiplier, set to 1 when a touch begins inside the scroll area.
	/// </summary>
	float scroll;
	/// <summary>
	/// Scroll offset: 0 at the top and negative as content moves up; doTouchSelect keeps it between
	/// -(maxScrollY - visible height) and 0.
	/// </summary>
	float scrollY;
	bool isHold;
	float last_y;
	/// <summary>
	/// Total content height measured on the last drawDialog pass; used both to clamp dragging and
	/// to size the thumb travel.
	/// </summary>
	float maxScrollY;
	/// <summary>
	/// -1 means idle, -2 means the player's rank is outside the event's range, any other value is
	/// an event id waiting for Update to open the confirm dialog.
	/// </summary>
	int startEventId = -1;
	/// <summary>
	/// While true every doPicButton on this page is passed as disabled; set by an event start or
	/// LoadEvent and cleared by CloseMe or GoEventButtonNO.
	/// </summary>
	bool isDialogLocked;
	float slideInTime = 0;
	/// <summary>
	/// Digit textures 0-9 at indices 0-9, plus one extra glyph at index 10 that drawNumber adds
	/// when dPlus is true.
	/// </summary>
	Texture2D[] nums;
	Texture2D ann_tegamiicon;
	Texture2D ann_friendicon;
	Texture2D ann_presicon;
	Texture2D ann_bluecir;
	Texture2D ann_redcir;
	Texture2D ann_dbrownbg;
	Texture2D ann_close;
	Texture2D ann_shirase;
	Texture2D ann_presenttitle;
	Texture2D ann_allget;
	Texture2D ann_present1;
	Texture2D ann_present2;
	Texture2D ann_tegami1;
	Texture2D ann_tegami2;
	Texture2D ann_evt1;
	Texture2D ann_evt2;
	Texture2D ann_divide;
	Texture2D ann_itembg;
	Texture2D ann_uketori;

	Texture2D scrollview_bg;
	Texture2D scrollview_btn;

	Texture2D ann_fbtitle;
	Texture2D ann_fbbg1;
	Texture2D ann_fbbg2;
	Texture2D ann_fbcheck;
	Texture2D ann_fbsall;
	Texture2D ann_fbagree;
	Rect fbsallR;
	Rect fbsallcheckR;
	Rect fbagreeR;

	Texture2D ann_eventicon;
	Texture2D ann_greencir;
	Texture2D ann_eventtitle;
	Texture2D ann_eventeasy;
	Texture2D ann_eventnorm;
	Texture2D ann_eventhard;
	Texture2D ann_evtclear;
	Texture2D ann_lboardicon;
	Texture2D ann_eventlabel;
	Texture2D evt_start_btn;
	Texture2D event_text_popup;
	Texture2D event_text_popup2;
	Texture2D event_text_popup3;
	Texture2D ann_evtdiv;
	Texture2D reward_icon;
	/// <summary>
	/// Reference height for ScaledLabel; row helpers scale label rects by label_size /
	/// Screen.height.
	/// </summary>
	float label_size = 640;
	/// <summary>
	/// Captured when an event's start button is pressed so Update can pick the matching confirm
	/// message.
	/// </summary>
	int startEventClearTime;
	bool hasEventItem;

	GUIStyle guistyle;

	/// <summary>
	/// Server rows with item_count, info_id, title, date, contents and item_id; a row with
	/// item_count above zero is treated as a present, otherwise as an announcement.
	/// </summary>
	List<Dictionary<string, object>> server_info;
	List<Dictionary<string, object>> event_info;
	/// <summary>
	/// One entry per pending invite, each holding RARE_TICKET under "item_id"; built by
	/// SAgetInviteNum.
	/// </summary>
	List<Dictionary<string, MISC_INDEX>> invite_info;

	//for facebook apprequests
	string fb_names = string.Empty;
	/// <summary>
	/// Comma-joined strings rebuilt every frame by drawAnnounce and drawFBMsg and handed to
	/// NativeAPI.DisplayText; each entry's x is 99999 when its line lies outside the visible scroll
	/// range.
	/// </summary>
	string fb_names_x = string.Empty;
	string fb_names_y = string.Empty;

	/// <summary>
	/// Tracks whether friendR has been added as a map mask, so the mask is added once when messages
	/// appear and pushed once when they are gone.
	/// </summary>
	bool fbShown = false;
	/// <summary>
	/// When true the select-all button will check every message; when false all are checked and the
	/// check mark is drawn on the button.
	/// </summary>
	bool fbcheckAll = true;
	/// <summary>
	/// Page to switch to once the fade-out finishes; -1 for none, set to 19 by a successful
	/// LoadEvent.
	/// </summary>
	int goToPage = -1;
	/// <summary>
	/// Time GetServerData last started; Update restarts it after 60 seconds.
	/// </summary>
	float last_check;
	float dialogBgAlpha;
	/// <summary>
	/// Fade state: 1 fading in, 0 fully shown, -1 fading out.
	/// </summary>
	int doFadeProc;

	void Start()
	{
		// Starts with ten row groups; each dialog button later sets MAX_GROUP to its own row count
		// capped at 10.
		MAX_GROUP = 10;
		init();

		slideInTime = 0;
		isLoading = false;

		// Resource Loading
		ann_friendicon = Resources.Load("GUIs/fb/friendicon") as Texture2D;
		ann_fbsall = Resources.Load("GUIs/fb/select_all_btn") as Texture2D;
		ann_fbagree = Resources.Load("GUIs/fb/agree_btn") as Texture2D;
				
		ann_tegamiicon = Resources.Load("GUIs/ainfo/tegamiicon") as Texture2D;
		ann_presicon = Resources.Load("GUIs/ainfo/presicon") as Texture2D;
		ann_eventicon = Resources.Load("GUIs/ainfo/evticon") as Texture2D;
		ann_greencir = Resources.Load("GUIs/ainfo/greencir") as Texture2D;
		ann_bluecir = Resources.Load("GUIs/ainfo/bluecir") as Texture2D;
		ann_redcir = Resources.Load("GUIs/ainfo/redcir") as Texture2D;

		ann_dbrownbg = Resources.Load("GUIs/ainfo/dbrownbg") as Texture2D;
		ann_close = Resources.Load("GUIs/ainfo/close") as Texture2D;
		ann_shirase = Resources.Load("GUIs/ainfo/shirase") as Texture2D;
		ann_presenttitle = Resources.Load("GUIs/ainfo/presenttitle") as Texture2D;
		ann_eventtitle = Resources.Load("GUIs/ainfo/evttitle") as Texture2D;
		ann_allget = Resources.Load("GUIs/ainfo/allget") as Texture2D;
		ann_present1 = Resources.Load("GUIs/ainfo/present1") as Texture2D;
		ann_present2 = Resources.Load("GUIs/ainfo/present2") as Texture2D;
		ann_tegami1 = Resources.Load("GUIs/ainfo/tegami1") as Texture2D;
		ann_tegami2 = Resources.Load("GUIs/ainfo/tegami2") as Texture2D;
		ann_divide = Resources.Load("GUIs/ainfo/divide") as Texture2D;

		scrollview_bg = Resources.Load("GUIs/title/backgrounds/scrollview_bg") as Texture2D;
		scrollview_btn = Resources.Load("GUIs/title/buttons/scrollview_btn") as Texture2D;

		ann_itembg = Resources.Load("GUIs/ainfo/itembg") as Texture2D;

		ann_eventeasy = Resources.Load("GUIs/ainfo/evtbeasy") as Texture2D;
		ann_eventnorm = Resources.Load("GUIs/ainfo/evtbnorm") as Texture2D;
		ann_eventhard = Resources.Load("GUIs/ainfo/evtbhard") as Texture2D;
		ann_evtdiv = Resources.Load("GUIs/ainfo/evtline") as Texture2D;

		ann_evt1 = Resources.Load("GUIs/ainfo/evtcat1") as Texture2D;
		ann_evt2 = Resources.Load("GUIs/ainfo/evtcat2") as Texture2D;

		ann_lboardicon = Resources.Load("GUIs/ainfo/lb_map_icon") as Texture2D;
		ann_eventlabel = Resources.Load("GUIs/ainfo/evtlabel") as Texture2D;
		evt_start_btn = Resources.Load("GUIs/ainfo/evt_start_btn") as Texture2D;
		event_text_popup = Resources.Load("GUIs/ainfo/event_text_popup") as Texture2D;
		event_text_popup2 = Resources.Load("GUIs/ainfo/event_text_popup2") as Texture2D;
		event_text_popup3 = Resources.Load("GUIs/ainfo/event_text_popup3") as Texture2D;
		ann_evtclear = Resources.Load("GUIs/ainfo/evtclear") as Texture2D;
		reward_icon = Resources.Load("GUIs/ItemData/ItemIcon/EvoCapsule1") as Texture2D;

		ann_fbtitle = Resources.Load("GUIs/fb/friend_title") as Texture2D;
		ann_fbbg1 = Resources.Load("GUIs/fb/get_bg") as Texture2D;
		ann_fbbg2 = Resources.Load("GUIs/fb/send_bg") as Texture2D;
		ann_fbcheck = Resources.Load("GUIs/fb/check") as Texture2D;
		// Set Positions

		tegamiR = fixSize(5, 200, ann_tegamiicon.width, ann_tegamiicon.height);
		// Left icons stack downward from y = 200 with a 15-unit gap, so each y adds the heights of
		// the icons above it plus 15 each.
		presentR = fixSize(5, 200 + ann_tegamiicon.height + 15, ann_presicon.width, ann_presicon.height);
		friendR = fixSize(5, 200 + ann_tegamiicon.height + 15 + ann_presicon.height + 15, ann_friendicon.width, ann_friendicon.height);
		eventR = fixSize(wt - ann_eventicon.width - 5, 200, ann_eventicon.width, ann_eventicon.height);
		lboardR = fixSize(wt - ann_lboardicon.width - 5, ht - 140 - ann_lboardicon.height, ann_lboardicon.width, ann_lboardicon.height);

		// Badge positions use fixed offsets from the same stack, with the numbers drawn by draw
		// placed about 20 units lower.
		tegaminbgR = fixSize(5, 275, ann_bluecir.width, ann_bluecir.height);
		presentnbgR = fixSize(5, 200 + ann_tegamiicon.height + 15 + 75, ann_redcir.width, ann_redcir.height);
		fbnbgR = fixSize(5, 200 + ann_tegamiicon.height + 15 + 75 + 154, ann_redcir.width, ann_redcir.height);
		eventnbgR = fixSize(wt - ann_eventicon.width, 305, ann_greencir.width, ann_greencir.height);

		// Edges of the background centred in wt by ht; for example wt 640 and a 560-wide
		// background give posl 40 and posr 600.
		Texture2D fsR = ann_dbrownbg;
		float posl = wt / 2 - fsR.width / 2;
		float post = ht / 2 - fsR.height / 2;
		float posb = ht / 2 + fsR.height / 2;
		float posr = wt / 2 + fsR.width / 2;
		dialogbgR = fixSize(posl, post, fsR.width, fsR.height);
		Texture2D fclR = ann_close;
		// Close button is centred horizontally and its bottom touches the background's bottom
		// edge.
		closeR = fixSize(wt / 2 - fclR.width / 2, ht / 2 + fsR.height / 2 - fclR.height, fclR.width, fclR.height);

		Texture2D shiraseRs = ann_shirase;
		shiraseR = fixSize(posl + 55, post + 45, shiraseRs.width, shiraseRs.height);
		Texture2D presentRs = ann_presenttitle;
		prsnttitleR = fixSize(posl + 55, post + 45, presentRs.width, presentRs.height);
		Texture2D evttitleRs = ann_eventtitle;
		// The event title sits 75 units above the background top, unlike the other titles which
		// sit 45 below it.
		eventtitleR = fixSize(posl + 55, post - 75, evttitleRs.width, evttitleRs.height);

		fbtitleR = fixSize(wt / 2 - ann_fbtitle.width/2, post + 40, ann_fbtitle.width, ann_fbtitle.height); 

		Texture2D presentAll = ann_allget;
		// The take-all button is right-aligned to the background edge on the title row.
		takeAllR = fixSize(posr - presentAll.width, post + 45, presentAll.width, presentAll.height);

		Texture2D pil = ann_present1;
		presentilR = fixSize(posl, posb - 90, pil.width, pil.height);
		Texture2D pir = ann_present2;
		presentirR = fixSize(posr - pir.width, posb - 90, pir.width, pir.height);

		Texture2D sil = ann_tegami1;
		shiraseilR = fixSize(posr-sil.width-10, posb - 95, sil.width, sil.height);
		Texture2D sir = ann_tegami2;
		shiraseirR = fixSize(posl-20, posb -110, sir.width, sir.height);

		Texture2D eil = ann_evt1;
		evtilR = fixSize(posr - eil.width - 10, posb - 95, eil.width, eil.height);
		Texture2D eir = ann_evt2;
		evtirR = fixSize(posl, posb - 110, eir.width, eir.height);

		// Facebook
		fbsallR = fixSize(90, ht/ 2 + fsR.height / 2 - ann_fbsall.height-20, ann_fbsall.width, ann_fbsall.height);
		fbagreeR = fixSize(posr - ann_fbagree.width - 80, ht/ 2 + fsR.height / 2 - ann_fbagree.height - 20, ann_fbagree.width, ann_fbagree.height);
		fbsallcheckR = fixSize(108, ht/ 2 + fsR.height / 2 - ann_fbsall.height - 10, ann_fbcheck.width, ann_fbcheck.height);

		// Set Numbers
		nums = new Texture2D[11];
		for (int i = 0; i < 11; ++i)
		{
			// Index 10 takes a separate texture; indices 0-9 load the file named after the digit.
			if (i == 10)
				nums[i] = Resources.Load("GUIs/title/numbers/14") as Texture2D;
			else
				nums[i] = Resources.Load("GUIs/title/numbers/" + i) as Texture2D;
		}

		dialogW = fsR.width - 70;
		// The scroll area starts 60 units below the background top plus the title height and is
		// 200 units shorter than the background.
		scrollStart = post + 60 + shiraseRs.height;
		scrollR = fixSize(posl + 55, scrollStart, fsR.width - 70, fsR.height - 200);

		scrollview_bg_rect = fixSize(posr - 10, post + 60 + shiraseRs.height, 20, fsR.height - 200);
		// The 24-wide, 80-high thumb is offset 2 units left and up so it straddles the 20-wide
		// track at the right edge.
		scrollview_button_rect = fixSize(posr - 12, post + 60 + shiraseRs.height - 2, 24, 80);

		// Create Text Area GUIStyle
		guistyle = new GUIStyle();
		// One shared style; the row helpers change only its text colour before each label.
		guistyle.font = Resources.Load("Font/font") as Font;
		guistyle.alignment = TextAnchor.MiddleLeft;
		guistyle.wordWrap = false;

		// Server data is requested before masks are set; draw shows no icons until server_info is
		// filled.
		StartCoroutine(GetServerData());

		TitleSceneCtrl.inst.isDialog = false;
		// Masks for the three always-present icons; friendR is masked later in draw only while
		// friend messages exist.
		MapCtrl.inst.AddMask(tegamiR);
		MapCtrl.inst.AddMask(presentR);
		MapCtrl.inst.AddMask(eventR);
	}

	/// <summary>
	/// Removes every mask this page added and hides the native map icons when the page goes away.
	/// </summary>
	void OnDestroy()
	{
		MapCtrl.inst.ClearMask();
		FacebookManager.inst.HideMapIcons();
	}

	/// <summary>
	/// Requests announcements, then events, then the invite count in sequence, each waiting for the
	/// previous one. last_check is reset before the first yield, so Update starts at most one
	/// refresh per 60 seconds.
	/// </summary>
	IEnumerator GetServerData()
	{
		last_check = Time.time;
		yield return StartCoroutine(ServerControl.GetAnnounce(TitleSceneCtrl.inst.gameObject, "getAnnounceCallback"));
		yield return StartCoroutine(ServerControl.GetEvents(TitleSceneCtrl.inst.gameObject, "getEventsCallback"));

		string enternum = PlayerPrefs.GetString("SNSMYCODE", string.Empty);
		// Without a stored invite code the invite list is reset directly with a count of "0".
		if (enternum.Length > 0)
			yield return StartCoroutine(ServerControl.NumberInviteCode(enternum, TitleSceneCtrl.inst.gameObject, "getInviteNum"));
		else
			SAgetInviteNum("0");

		NativeAPI.FBGetAppRequests();
	}

	/// <summary>
	/// Opens dialog dn with a fade-in from zero alpha and the list scrolled to the top; goToPage is
	/// cleared so an earlier navigation request does not fire on close.
	/// </summary>
	public void OpenDialog(int dn)
	{
		csound.SeReq(12);
		showDialog = dn;
		TitleSceneCtrl.inst.isDialog = true;
		ResetFadeIn();
		doFadeProc = 1;
		goToPage = -1;
		dialogBgAlpha = 0;
		scrollY = 0;
		if (dn == 0)
		{
			// Stores the current time as last read, so SAgetAnnounceCallback only counts
			// announcements dated after this moment.
			UserDataCtrl.messagesLastRead = System.DateTime.Now.Ticks;
			numAnnounce = 0;
		}
		if (dn == 3) // load texture resources for friend messages
		{
			TitleSceneCtrl.inst.StartCoroutine(UserDataCtrl.loadMsgResources(TitleSceneCtrl.inst));
		}
		if (dn == 2)
		{
			GameEvent.erase();
		}
	}

	/// <summary>
	/// Starts the fade-out; showDialog stays set until drawDialog ramps alpha to zero. The null
	/// DisplayText call clears any natively drawn text at once.
	/// </summary>
	public void CloseDialog()
	{
		ResetFadeOut();
		doFadeProc = -1;
		dialogBgAlpha = 1;
		NativeAPI.DisplayText(null, null, null, 0);
	}

	/// <summary>
	/// Called every GUI pass while a dialog may be visible; fades the background at 2 alpha units
	/// per second (half a second each way) and draws rows offset by scrollY.
	/// </summary>
	public override void drawDialog(float alpha)
	{
		GUI.color = Color.white;
		if (doFadeProc == 1)
		{
			if (dialogBgAlpha < 1) dialogBgAlpha += Time.deltaTime * 2;
			else dialogBgAlpha = 1;
			GUI.color = new Color(1, 1, 1, dialogBgAlpha);
		}
		else if (doFadeProc == -1 && fadeDone == false)
		{
			// The background fades only after the base fade-out has reported fadeDone as false.
			if (dialogBgAlpha > 0) dialogBgAlpha -= Time.deltaTime * 2;
			else
			{
				dialogBgAlpha = 0;
				if (showDialog != -1)
				{
					// Closing completes here: the dialog flag is cleared and any pending page
					// change from LoadEvent runs.
					showDialog = -1;
					TitleSceneCtrl.inst.isDialog = false;

					if (goToPage != -1) TitleSceneCtrl.inst.changePage((PAGE_INDEX)goToPage);
				}
			}
			GUI.color = new Color(1, 1, 1, dialogBgAlpha);
		}
		else GUI.color = Color.white;

		if (showDialog == 0)
		{
			GUI.DrawTexture(dialogbgR, ann_dbrownbg);
			GUI.DrawTexture(shiraseR, ann_shirase);

			GUI.BeginGroup(scrollR);
			float s = 0;
			int h = 0;
			int msgCt = numAnnounce;

			fb_names = string.Empty;
			fb_names_x = string.Empty;
			fb_names_y = string.Empty;

			for (int i = 0; i < server_info.Count; ++i)
			{
				string item_ct = server_info[i]["item_count"].ToString();
				// Rows with a positive item_count belong to the presents dialog and are skipped
				// here.
				if (item_ct != null && item_ct.Length > 0 && int.Parse(item_ct) > 0) continue;
				// Rows beyond MAX_GROUP are drawn without their own group.
				if (h < MAX_GROUP) GUI.BeginGroup(grp_rect[h]);
				// s sums row heights, so each row's top is the height of all rows above it shifted
				// by scrollY.
				s += drawAnnounce(s + scrollY, server_info[i]["title"].ToString(), server_info[i]["date"].ToString(), server_info[i]["contents"].ToString());
				if (h < MAX_GROUP) GUI.EndGroup();
				++h;
			}

			// Native text is only pushed once the fade-in has finished, so it is not shown during
			// fades.
			if (doFadeProc == 0) NativeAPI.DisplayText(fb_names, fb_names_x, fb_names_y, 0);

			maxScrollY = s;
			GUI.EndGroup();

			GUI.DrawTexture(shiraseilR, ann_tegami1);
			GUI.DrawTexture(shiraseirR, ann_tegami2);

			if (doPicButton(closeR, ann_close, !isDialogLocked))
			{
				CloseDialog();
			}
		}
		else if (showDialog == 1) // presents
		{
			GUI.DrawTexture(dialogbgR, ann_dbrownbg);
			
			GUI.DrawTexture(prsnttitleR, ann_presenttitle);

			if (doPicButton(takeAllR, ann_allget, !isDialogLocked))
			{
				GetAllPresents(); 
			}

			GUI.BeginGroup(scrollR);

			float s = 0;
			int h = 0;
			int presentCt = numPresent;

			// Rows are listed as extra presents first, then invite rewards, then unclaimed server
			// presents, matching the count used for the badge.
			List<XtraPresentDef> xps = UserDataCtrl.xtraPresents;
			foreach (XtraPresentDef xp in xps) 
			{

				if (h < MAX_GROUP) GUI.BeginGroup(grp_rect[h]);
				s += drawPresent(xp.type, LangSupport.lang_strings[xp.reason], s + scrollY, xp.id + string.Empty, xp.datestr, xp.count);
				if (h < MAX_GROUP) GUI.EndGroup();
				++h;
			}

			if (numInvite > 0)
			{
				for (int i = 0; i < invite_info.Count; ++i)
				{
					if (h < MAX_GROUP) GUI.BeginGroup(grp_rect[h]);
					s += drawPresent(PRESENT_XTRA.CHEESE, LangSupport.lang_strings[33], s + scrollY, ((int)invite_info[i]["item_id"]).ToString(), null);
					if (h < MAX_GROUP) GUI.EndGroup();
					++h;
				}
			}

			for (int i = 0; i < server_info.Count; ++i)
			{
				string item_ct = server_info[i]["item_count"].ToString();
				int info_id = 0;
				int.TryParse(server_info[i]["info_id"].ToString(), out info_id);
				// A present already claimed has its info_id zeroed so the check below skips it.
				if (UserDataCtrl.PresentGotten(info_id)) info_id = 0;

				if (item_ct != null && item_ct.Length > 0 && ((int.Parse(item_ct) > 0 && info_id > 0)))
				{
					if (h < MAX_GROUP) GUI.BeginGroup(grp_rect[h]);
					System.DateTime date = ServerControl.DateFromString(server_info[i]["date"].ToString());
					string datestr = StringFromDate(date);
					s += drawPresent(PRESENT_XTRA.SERVER, LangSupport.lang_strings[32], s + scrollY, server_info[i]["item_id"].ToString(), datestr, int.Parse(item_ct)); //reason: gift from site admin
					if (h < MAX_GROUP) GUI.EndGroup();
					++h;
				}
			}

			maxScrollY = s;
			GUI.EndGroup();

			GUI.DrawTexture(presentilR, ann_present1);
			GUI.DrawTexture(presentirR, ann_present2);

			if (doPicButton(closeR, ann_close, !isDialogLocked))
			{
				CloseDialog();
			}
		}
		else if (showDialog == 2)
		{
			GUI.DrawTexture(dialogbgR, ann_dbrownbg);

			GUI.DrawTexture(eventtitleR, ann_eventtitle);

			GUI.BeginGroup(scrollR);

			float s = 0;
			int h = 0;
			int evtCt = numEvents;
			if (event_info != null)
			{
				foreach (Dictionary<string, object> evtdic in event_info)
				{
					if (h < MAX_GROUP) GUI.BeginGroup(grp_rect[h]);
					s += drawEvent(s + scrollY, evtdic);
					if (h < MAX_GROUP) GUI.EndGroup();
					++h;
				}

				// Event content gets 20 units of padding at the end; maxScrollY is left unchanged
				// when no event data has arrived.
				maxScrollY = s + 20;
			}
			GUI.EndGroup();

			GUI.DrawTexture(evtilR, ann_evt1);
			GUI.DrawTexture(evtirR, ann_evt2);

			if (doPicButton(closeR, ann_close, !isDialogLocked))
			{
				CloseDialog();
			}
		}
		else if (showDialog == 3) // friend send/receive message
		{
			GUI.DrawTexture(dialogbgR, ann_dbrownbg);
			
			GUI.DrawTexture(fbtitleR, ann_fbtitle);

			GUI.BeginGroup(scrollR);

			float s = 0;
			int h = 0;
			int presentCt = UserDataCtrl.fbMessages.Count;
			fb_names = string.Empty;
			fb_names_x = string.Empty;
			fb_names_y = string.Empty;

			for (int i = 0; i < presentCt; i++)
			{
				if (h < MAX_GROUP) GUI.BeginGroup(grp_rect[h]);
				s += drawFBMsg(s + scrollY, i);
				if (h < MAX_GROUP) GUI.EndGroup();
				++h;
			}

			if (doFadeProc == 0) NativeAPI.DisplayText(fb_names, fb_names_x, fb_names_y, 1);

			maxScrollY = s + 20;

			GUI.EndGroup();

			if (doPicButton(fbsallR, ann_fbsall, !isDialogLocked))
			{
				// Sets every message to the current fbcheckAll value and then flips it; from true,
				// all become accepted and the check mark appears.
				for (int i = 0; i < UserDataCtrl.fbMessages.Count; i++)
				{
					UserDataCtrl.fbMessages[i].accept = fbcheckAll;
				}
				fbcheckAll = !fbcheckAll;
			}

			if (doPicButton(fbagreeR, ann_fbagree, !isDialogLocked))
			{
				// Registers HandleFBDone as the completion callback before handing the messages to
				// ServerControl.
				ServerControl.inst.setFBDelg(gameObject, "HandleFBDone");
				ServerControl.inst.HandleFBMessages();
			}

			if (!fbcheckAll)
			{
				GUI.DrawTexture(fbsallcheckR, ann_fbcheck);
			}
		}

		// The scrollbar track is drawn for every open dialog, but the thumb only when content is
		// taller than the visible area.
		if (showDialog >= 0)
		{
			GUI.DrawTexture(scrollview_bg_rect, scrollview_bg);

			// Example: content 900 high and a visible area of 600 gives scrollRange = 300. At
			// scrollY = -150 the thumb sits halfway down the track.
			float showAreaH = scrollR.height * sdp;
			if (maxScrollY > showAreaH)
			{
				float scrollRange = maxScrollY - showAreaH;
				Rect scrollButtonR = scrollview_button_rect;
				// scrollY / scrollRange runs from 0 at the top to -1 at the bottom, so subtracting
				// it moves the thumb down by up to the track height minus the thumb height.
				scrollButtonR.y = scrollview_bg_rect.y - ((scrollview_bg_rect.height - scrollview_button_rect.height) * (scrollY / scrollRange));
				GUI.DrawTexture(scrollButtonR, scrollview_btn);
			}
		}
	}

	/// <summary>
	/// Completion callback for the friend message request: clears native text and closes the
	/// dialog.
	/// </summary>
	public void HandleFBDone()
	{
		NativeAPI.DisplayText(null, null, null, 0);
		CloseDialog();
	}

	/// <summary>
	/// Draws the map icons and badges; nothing is drawn without a map or during tutorial phases 7,
	/// 8, 13 and 20.
	/// </summary>
	public override void draw(float alpha)
	{
		if (MapCtrl.inst == null) return;
		if (TutorialCtrl.inst != null) {
			if (UserDataCtrl.tutorialPhase == 7 || UserDataCtrl.tutorialPhase == 8 || 
				UserDataCtrl.tutorialPhase == 13 || UserDataCtrl.tutorialPhase == 20) {
				return;
			}
		}

		GUI.color = new Color(1, 1, 1, alpha);

		// Icons only respond once announcement data has arrived and while no dialog is open here
		// or elsewhere in the title scene.
		if (server_info != null && showDialog == -1)
		{
			if (doPicButton(tegamiR, ann_tegamiicon, !isDialogLocked) && !TitleSceneCtrl.inst.isDialog)
			{
				OpenDialog(0);
				// MAX_GROUP is set after OpenDialog to the row count capped at 10; for example 3
				// unread announcements give 3 groups.
				if (numAnnounce < 10) MAX_GROUP = numAnnounce;
				else MAX_GROUP = 10;
			}

			if (doPicButton(presentR, ann_presicon, !isDialogLocked) && !TitleSceneCtrl.inst.isDialog)
			{
				OpenDialog(1);
				// The present count sums server presents, invites and extra presents, as listed by
				// drawDialog.
				int presentCt = numPresent + numInvite + UserDataCtrl.xtraPresents.Count;
				if (presentCt < 10) MAX_GROUP = presentCt;
				else MAX_GROUP = 10;
			}

			// The friend icon exists only while messages exist; its mask is added on the first
			// frame with messages and pushed on the first frame without.
			if (UserDataCtrl.fbMessages.Count > 0)
			{
				if (!fbShown)
				{
					fbShown = true;
					MapCtrl.inst.AddMask(friendR);
				}

				if (doPicButton(friendR, ann_friendicon, !isDialogLocked) && !TitleSceneCtrl.inst.isDialog)
				{
					OpenDialog(3);
				}
			}
			else
			{
				if (fbShown)
				{
					fbShown = false;
					MapCtrl.inst.PushMask();
				}
			}
						
			if (doPicButton(eventR, ann_eventicon, !isDialogLocked) && !TitleSceneCtrl.inst.isDialog)
			{
				csound.SeReq(4);
				OpenDialog(2);
				if (numEvents < 10) MAX_GROUP = numEvents;
				else MAX_GROUP = 10;
			}

			if (numAnnounce > 0)
			{
				GUI.DrawTexture(tegaminbgR, ann_bluecir);
				// Badge numbers are drawn 20 units below their circles; numbers never appear for a
				// count of zero.
				drawNumber(28, 295, numAnnounce);
			}

			int totalPresentCt = numPresent + numInvite + UserDataCtrl.xtraPresents.Count;
			if (totalPresentCt > 0)
			{
				GUI.DrawTexture(presentnbgR, ann_redcir);
				drawNumber(28, 200 + ann_tegamiicon.height + 15 + 95, totalPresentCt);
			}

			if (numEvents > 0)
			{
				GUI.DrawTexture(eventnbgR, ann_greencir);
				drawNumber(wt - ann_eventicon.width + 23, 325, numEvents);
			}

			if (UserDataCtrl.fbMessages.Count > 0)
			{
				GUI.DrawTexture(fbnbgR, ann_redcir);
				drawNumber(28, 200 + ann_tegamiicon.height + 15 + 95 + 155, UserDataCtrl.fbMessages.Count);
			}
		}

		// Fade handshake with the base page: once the background reaches full alpha, fadeIn runs
		// until fadeDone, then the dialog counts as shown (0). During fade-out fadeOut runs while
		// fadeDone is true.
		if (doFadeProc == 1)
		{
			if (dialogBgAlpha == 1)
			{
				if (fadeDone == false)
				{
					fadeIn();
				}
				else doFadeProc = 0;
			}
		}
		else if (doFadeProc == -1 && fadeDone == true) fadeOut();
	}

	/// <summary>
	/// Draws n right to left from its lowest digit, 18 units per digit times scl, centred on x. For
	/// n = 123, l = 3 and x moves right by 18, so digits 3, 2 and 1 land at x+18, x and x-18. The
	/// do-while makes 0 one digit.
	/// </summary>
	void drawNumber(float x, float y, int n, float scl = 1, bool dPlus = false)
	{
		int l = 0; int nn = n;
		do
		{
			nn /= 10;
			++l;
		} while (nn > 0);

		nn = n;
		x += 9 * (l - 1);

		Rect r;
		int i;
		for (i = 0; i < l; i++)
		{
			r = fixSize(x - i * (18.0f * scl), y, 20 * scl, 27 * scl);
			GUI.DrawTexture(r, nums[nn % 10]);
			nn /= 10;
		}
		if (dPlus)
		{
			// The extra glyph goes one slot left of the highest digit.
			r = fixSize(x - i * (18.0f * scl), y, 20 * scl, 27 * scl);
			GUI.DrawTexture(r, nums[10]);
		}
	}

	/// <summary>
	/// Draws one event row and returns its height. The first set difficulty flag wins (easy,
	/// normal, hard); retY tracks layout units while rt moves in label units divided by sdp.
	/// </summary>
	float drawEvent(float topy, Dictionary<string, object> evtdic)
	{
		float labelScl = label_size / Screen.height;
		float l = 38;
		float scl = l / sdp;

		float retY = 0;

		bool isEasy = evtdic["easy"].Equals("1");
		bool isNorm = evtdic["normal"].Equals("1");
		bool isHard = evtdic["hard"].Equals("1");

		string difft = "easy";
		if (isEasy) difft = "easy";
		else if (isNorm) difft = "normal";
		else if (isHard) difft = "hard";

		Texture2D bg = ann_dbrownbg;
		float lw = (float)ann_eventlabel.width / (float)ann_eventlabel.height;
		// The label keeps its texture's aspect ratio at a width of the background minus 100.
		Rect evtlbl = fixSize(0, topy, bg.width - 100, (bg.width - 100) / lw);
		GUI.DrawTexture(evtlbl, ann_eventlabel);

		Rect rt = fixSize(25f, topy + 4f, dialogW * labelScl, 32f * labelScl);

		guistyle.normal.textColor = Color.yellow;
		ScaledLabel(ref rt, evtdic["event_title"].ToString(), label_size, guistyle);

		retY += l + 10;

		rt.y += scl + 10f / sdp;
		rt.x = 38f / sdp;

		guistyle.normal.textColor = Color.black;
		// Description lines are split on '#' and blank pieces are skipped.
		string[] evtDesc = evtdic["event_desc"].ToString().Split("#".ToCharArray());
		foreach (string dsc in evtDesc) 
		{
			if (dsc.Trim().Length > 0)
			{
				ScaledLabel(ref rt, dsc, label_size, guistyle);
			}
		}

		retY += l;
		rt.y += scl;

		guistyle.normal.textColor = Color.yellow;
		System.DateTime date = ServerControl.DateFromString(evtdic["event_to"].ToString());
		// Countdown to event_to with unbounded hours: 5h 4m 9s gives "05:04:09", while at 100
		// hours or more seconds are dropped, so 125h 4m gives "125:04".
		System.TimeSpan rm = date - System.DateTime.Now;
		string dd = string.Empty;
		dd += ((int)rm.TotalHours).ToString("00") + ":";
		dd += rm.Minutes.ToString("00");
		if (rm.TotalHours < 100) dd += ":" + rm.Seconds.ToString("00");

		rt.x = 145f / sdp;
		ScaledLabel(ref rt, dd, label_size, guistyle);

		float itemY = retY;

		rt.y += scl + 15f / sdp;

		retY += l + 15;

		int itemInt = int.Parse(evtdic["item_id"].ToString());
		string itemStr = LangSupport.lang_strings[22];
		// Picks the reward text and icon; an unmatched item keeps the default text and whatever
		// reward_icon was last loaded.
		switch((SERVER_ITEM)itemInt) 
		{
		case SERVER_ITEM.ITEM_FRUIT1:
			itemStr = LangSupport.lang_strings[22];
			reward_icon = Resources.Load("GUIs/ItemData/ItemIcon/EvoCapsule1") as Texture2D;
			break;
		case SERVER_ITEM.ITEM_SUPERHERO_TICKET:
			itemStr = LangSupport.lang_strings[38];
			reward_icon = Resources.Load("GUIs/ItemData/ItemIcon/RareLab") as Texture2D;
			break;
		case SERVER_ITEM.CHEESE_1:
			itemStr = LangSupport.lang_strings[40];
			reward_icon = Resources.Load("GUIs/ItemData/CheeseIcon/Cheese") as Texture2D;
			break;
		case SERVER_ITEM.ITEM_EXP:
			itemStr = LangSupport.lang_strings[25];
			reward_icon = Resources.Load("GUIs/ItemData/ItemIcon/Exp10k") as Texture2D;
			break;
		case SERVER_ITEM.HERO_GIFT:
			// For a hero gift the icon name is the first comma-separated value of the chosen
			// difficulty's getchar field.
			string hgf = evtdic[difft+"_getchar"].ToString();
			string[] hgs = hgf.Split(",".ToCharArray());
			itemStr = LangSupport.lang_strings[47];
			reward_icon = Resources.Load("GUIs/MouseData/HeroIcons/"+hgs[0]) as Texture2D;
			break;
		}

		rt.x = 235f / sdp;
		guistyle.normal.textColor = Color.white;
		ScaledLabel(ref rt, itemStr, label_size, guistyle);

		rt.y += scl + 7f / sdp;

		retY += l + 7;

		GUI.DrawTexture(fixSize(130, topy + retY - 45, 90, 90), reward_icon);


		int eventid = int.Parse(evtdic["event_id"].ToString());
		int penalty = 3;
		int rank = 1;
		int rank_lim = 9999;
		int try_energy = 15;
		int type = 0;
		int clear = 0;
		// Difficulty parameters; when no flag is set the hard fields are read, and type 0, 1 or 2
		// selects the stored clear record.
		if (isEasy) 
		{
			penalty = int.Parse(evtdic["easy_getfruitn"].ToString());
			rank = int.Parse(evtdic["easy_rank"].ToString());
			rank_lim = int.Parse(evtdic["easy_rank_limit"].ToString());
			try_energy = int.Parse(evtdic["easy_try_energy"].ToString());
			type = 0;
		}
		else if (isNorm) 
		{
			penalty = int.Parse(evtdic["normal_getfruitn"].ToString());
			rank = int.Parse(evtdic["normal_rank"].ToString());
			rank_lim = int.Parse(evtdic["normal_rank_limit"].ToString());
			try_energy = int.Parse(evtdic["normal_try_energy"].ToString());
			type = 1;
		}
		else 
		{
			penalty = int.Parse(evtdic["hard_getfruitn"].ToString());
			rank = int.Parse(evtdic["hard_rank"].ToString());
			rank_lim = int.Parse(evtdic["hard_rank_limit"].ToString());
			try_energy = int.Parse(evtdic["hard_try_energy"].ToString());
			type = 2;
		}

		clear = UserDataCtrl.GetEventCleared(eventid, type);

		retY += 5;

		drawNumber(270f, topy + retY + 10, penalty, 0.8f);

		int remains = int.Parse(evtdic["remains"].ToString());

		// Popup choice: a cleared event shows popup3, one with items left shows popup with the
		// remaining count in red, otherwise popup2.
		if (clear > 0) 
		{
			GUI.DrawTexture(fixSize(310, topy + retY - 5, event_text_popup3.width, event_text_popup3.height), event_text_popup3);
		}
		else if (remains > 0) 
		{
			GUI.DrawTexture(fixSize(310, topy + retY - 5, event_text_popup.width, event_text_popup.height), event_text_popup);
			guistyle.normal.textColor = Color.red;
			rt.y = (topy + retY + 5) / sdp;
			rt.x = 385 / sdp;
			ScaledLabel(ref rt, remains.ToString(), label_size, guistyle);
		}
		else 
		{
			GUI.DrawTexture(fixSize(310, topy + retY - 5, event_text_popup2.width, event_text_popup2.height), event_text_popup2);
		}
		retY += 53;

		drawNumber(110f, topy + retY + 12, rank, 0.8f);
		drawNumber(200f, topy + retY + 12, rank_lim, 0.8f);

		// Energy cost sits on the reward row captured in itemY and carries the extra glyph.
		drawNumber(432f, topy + itemY + 7, try_energy, 0.8f, true);

		// start button
		float evbw = evt_start_btn.width * 1;
		float evbh = evt_start_btn.height * 1;
		retY += 60;
		Rect evlBtn = fixSize(100, topy + retY, evbw, evbh);

		if (doPicButton(evlBtn, evt_start_btn, !isDialogLocked))
		{
			csound.SeReq(12);
			// The event id is kept only if the player's rank lies within [rank, rank_lim]; with
			// rank 5, limit 20 and player rank 3 the result is -2. Update acts on this value next
			// frame.
			startEventId = 
				rank <= UserDataCtrl.player_rank && 
				rank_lim >= UserDataCtrl.player_rank ? eventid : -2;

			startEventClearTime = clear;
			hasEventItem = (remains == 0 ? false : true);

			UserDataCtrl.CreateEvent(eventid, evtdic, type);
			// Locks the dialog until the confirm dialog answers.
			isDialogLocked = true;
		}

		if (clear > 0)
		{
			evlBtn = fixSize(80, topy + retY, ann_evtclear.width * 1, ann_evtclear.height * 1);
			GUI.DrawTexture(evlBtn, ann_evtclear);
		}

		retY += 100;
		Rect evlDivR = fixSize(20f, topy + retY + 10, bg.width - 130, 7);
		GUI.DrawTexture(evlDivR, ann_divide);

		retY += 20;

		// Row height adds 10 units of spacing after the divider.
		return retY + 10;
	}

	/// <summary>
	/// Downloads the current game event with the page locked. On failure the error dialog's button
	/// calls CloseMe to unlock; on success the dialog closes and goToPage makes the fade-out switch
	/// to page 19.
	/// </summary>
	IEnumerator LoadEvent(int evt)
	{
		if (UserDataCtrl.game_event == null) yield break;

		isDialogLocked = true;
		yield return StartCoroutine(ServerControl.DownloadEvent(UserDataCtrl.game_event));
		if (!ServerControl.downloadEventOK)
		{
			ServerControl.DisplayLoading(false);

			CommonDialog cdlg = CommonDialog.CreateDialog(547,518);
			cdlg.Set1Button(Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D, "CloseMe");
			cdlg.deleg = gameObject;
			cdlg.SetMessage(Resources.Load("GUIs/title/txt/error_txt") as Texture2D, false);
			GameEvent.erase();
		}
		else
		{
			CloseDialog();

			goToPage = 19;
			UserDataCtrl.isBossStage = false;
			UserDataCtrl.isExtraStage = false;
			ServerControl.DisplayLoading(false);
		}
	}

	/// <summary>
	/// Button callback from the error dialog; re-enables this page's buttons.
	/// </summary>
	public void CloseMe()
	{
		isDialogLocked = false;
	}

	/// <summary>
	/// Draws one friend message row of fixed height 130 and appends its sender name to the native
	/// text lists; the y sent is (scrollStart + topy + 15) / 2.
	/// </summary>
	float drawFBMsg(float topy, int i)
	{
		Texture2D bg = ann_dbrownbg;
		Texture2D fbbg = UserDataCtrl.fbMessages[i].msg_type == 0 ? ann_fbbg1 : ann_fbbg2;
		Rect fbR = fixSize(0, topy, 541, 121);
		GUI.DrawTexture(fbR, fbbg);

		float labelScl = label_size / Screen.height;

		//backend rendered text for facebook friend names
		if (fb_names.Length == 0) 
		{
			fb_names = UserDataCtrl.fbMessages[i].btcnickname;

			float showAreaH = scrollR.height * sdp;
			if (topy + 5 >= 0 && topy + 5 <= showAreaH) fb_names_x = "130";
			else fb_names_x = "99999";

			fb_names_y = ((scrollStart + topy + 15) / 2) + string.Empty;
		}
		else 
		{
			fb_names = fb_names + "," + UserDataCtrl.fbMessages[i].btcnickname;

			float showAreaH = scrollR.height * sdp;
			if (topy + 5 >= 0 && topy + 5 <= showAreaH) fb_names_x = fb_names_x + ",130";
			else fb_names_x = fb_names_x + ",99999";

			fb_names_y = fb_names_y + "," + (scrollStart + topy + 15) / 2;
		}

		Rect rt = fixSize(165f, topy + 60, bg.width * labelScl, 32f * labelScl);
		guistyle.normal.textColor = Color.black;
		// Text 42 or 43 by message type, replaced by 45 when the message is over its limit.
		int txtidx = UserDataCtrl.fbMessages[i].msg_type == 0 ? 42 : 43;
		if (UserDataCtrl.fbMessages[i].overLimit) txtidx = 45;
		ScaledLabel(ref rt, LangSupport.lang_strings[txtidx], label_size, guistyle);


		rt = fixSize(25f, topy + 40, ann_fbcheck.width, ann_fbcheck.height);
		// Over-limit messages always show the check mark regardless of accept.
		if (UserDataCtrl.fbMessages[i].accept || UserDataCtrl.fbMessages[i].overLimit)
		{
			GUI.DrawTexture(rt, ann_fbcheck);
		}

		// The whole row toggles accept; fbcheckAll is then recomputed so it is false only when
		// every message is accepted.
		if (doPicButton(fbR, null, !isDialogLocked)) 
		{
			UserDataCtrl.fbMessages[i].accept = !UserDataCtrl.fbMessages[i].accept;

			bool ck = true;
			for (int j = 0; j < UserDataCtrl.fbMessages.Count; j++)
			{
				if (UserDataCtrl.fbMessages[j].accept == false) ck = false;
			}
			fbcheckAll = !ck;
		}

		if (UserDataCtrl.fbMessages[i].pic_loaded && UserDataCtrl.fbMessages[i].pic) 
		{
			GUI.DrawTexture(fixSize(70, topy + 15, 90, 90), UserDataCtrl.fbMessages[i].pic);
		}
		return 130;
	}

	/// <summary>
	/// Draws one present row and returns its fixed height of 150. pty picks which id enum itemid is
	/// read as, which builds the description and the icon path under GUIs/ItemData.
	/// </summary>
	float drawPresent(PRESENT_XTRA pty, string desc, float topy, string itemid, string datestr, int num = 1)
	{
		int id = int.Parse(itemid);
		Texture2D bg = ann_dbrownbg;

		Texture2D iconTex = null;

		string desstr = string.Empty;
		string iconStr = string.Empty;
		switch (pty)
		{
		case PRESENT_XTRA.SERVER:
			switch ((SERVER_ITEM)id)
			{
			case SERVER_ITEM.WEAPON_CHARM:
				desstr += LangSupport.lang_strings[9];
				iconStr = "WeaponIcon/Confuse";
				break;
			case SERVER_ITEM.WEAPON_REDCOW:
				desstr += LangSupport.lang_strings[10];
				iconStr = "WeaponIcon/RedCow";
				break;
			case SERVER_ITEM.WEAPON_BOMB:
				desstr += LangSupport.lang_strings[11];
				iconStr = "WeaponIcon/MouseBomb";
				break;
			case SERVER_ITEM.WEAPON_TORNADO:
				desstr += LangSupport.lang_strings[12];
				iconStr = "WeaponIcon/Tornado";
				break;
			case SERVER_ITEM.WEAPON_POTION:
				desstr += LangSupport.lang_strings[13];
				iconStr = "WeaponIcon/Potion";
				break;
			case SERVER_ITEM.WEAPON_BATASCO:
				desstr += LangSupport.lang_strings[14]; 
				iconStr = "WeaponIcon/RopeCutter";
				break;
			case SERVER_ITEM.WEAPON_ONION:
				desstr += LangSupport.lang_strings[15];  
				iconStr = "WeaponIcon/Onion";
				break;
			case SERVER_ITEM.ITEM_FRUIT1:
				desstr += LangSupport.lang_strings[22]; 
				iconStr = "ItemIcon/EvoCapsule1";
				break;
			case SERVER_ITEM.ITEM_FRUIT10:
				desstr += LangSupport.lang_strings[23]; 
				iconStr = "ItemIcon/EvoCapsule10";
				break;
			case SERVER_ITEM.ITEM_COIN:
				desstr += LangSupport.lang_strings[24]; 
				iconStr = "ItemIcon/Coin10k";
				break;
			case SERVER_ITEM.ITEM_COIN5K:
				desstr += LangSupport.lang_strings[35]; 
				iconStr = "ItemIcon/Coin5k";
				break;
			case SERVER_ITEM.ITEM_EXP:
				desstr += LangSupport.lang_strings[25]; 
				iconStr = "ItemIcon/Exp10k";
				break;
			case SERVER_ITEM.CHEESE_1:
				desstr += LangSupport.lang_strings[40]; 
				iconStr = "CheeseIcon/Cheese";
				break;
			case SERVER_ITEM.CHEESE_30:
				desstr += LangSupport.lang_strings[26];  
				iconStr = "CheeseIcon/Cheese30";
				break;
			case SERVER_ITEM.CHEESE_90:
				desstr += LangSupport.lang_strings[27];  
				iconStr = "CheeseIcon/Cheese90";
				break;
			case SERVER_ITEM.CHEESE_200:
				desstr += LangSupport.lang_strings[28];  
				iconStr = "CheeseIcon/Cheese200";
				break;
			case SERVER_ITEM.CHEESE_400:
				desstr += LangSupport.lang_strings[29];  
				iconStr = "CheeseIcon/Cheese400";
				break;
			case SERVER_ITEM.CHEESE_1000:
				desstr += LangSupport.lang_strings[30];  
				iconStr = "CheeseIcon/Cheese900";
				break;
			case SERVER_ITEM.CHEESE_1500:
				desstr += LangSupport.lang_strings[31];  
				iconStr = "CheeseIcon/Cheese1400";
				break;
			case SERVER_ITEM.CHEESE_2400:
				desstr += LangSupport.lang_strings[46];  
				iconStr = "CheeseIcon/Cheese2400";
				break;
			case SERVER_ITEM.ITEM_SUPERHERO_TICKET:
				desstr += LangSupport.lang_strings[38]; 
				iconStr = "ItemIcon/RareLab";
				break;
			case SERVER_ITEM.ITEM_HEROBOX_8:
				desstr += LangSupport.lang_strings[41]; 
				iconStr = "ItemIcon/add8_herobox";
				break;
			}
			break;
		case PRESENT_XTRA.HERO:
			 // Hero presents use a generic present icon whatever the hero is.
			 desstr = LangSupport.lang_strings[6]; 
			iconStr = "ItemIcon/icon_present";
			HERO_DATA hd = (HERO_DATA)id;
			switch (hd)
			{
			case HERO_DATA.FOX_REDTAIL:
				 desstr += LangSupport.lang_strings[7]; 
				break;
			}
			break;
		case PRESENT_XTRA.WEAPON:
			desstr = LangSupport.lang_strings[8]; 
			switch ((WEAPON_INDEX)id)
			{
			case WEAPON_INDEX.CONFUSE:
				desstr += LangSupport.lang_strings[9]; 
				iconStr = "WeaponIcon/Confuse";
				break;
			case WEAPON_INDEX.RED_COW:
				desstr += LangSupport.lang_strings[10]; 
				iconStr = "WeaponIcon/RedCow";
				break;
			case WEAPON_INDEX.MOUSE_BOMB:
				desstr += LangSupport.lang_strings[11];  
				iconStr = "WeaponIcon/MouseBomb";
				break;
			case WEAPON_INDEX.TORNADO:
				desstr += LangSupport.lang_strings[12];  
				iconStr = "WeaponIcon/Tornado";
				break;
			case WEAPON_INDEX.POTION:
				desstr += LangSupport.lang_strings[13];  
				iconStr = "WeaponIcon/Potion";
				break;
			case WEAPON_INDEX.ROPE_CUTTER:
				desstr += LangSupport.lang_strings[14];  
				iconStr = "WeaponIcon/RopeCutter";
				break;
			case WEAPON_INDEX.ONION:
				desstr += LangSupport.lang_strings[15];  
				iconStr = "WeaponIcon/Onion";
				break;
			}
			break;
		case PRESENT_XTRA.CHEESE:
			switch ((MISC_INDEX)id)
			{
			case MISC_INDEX.CHEESE_30:
				desstr += LangSupport.lang_strings[26]; 
				iconStr = "CheeseIcon/Cheese30";
				break;
			case MISC_INDEX.EXP_10K:
				desstr += LangSupport.lang_strings[25];  
				iconStr = "ItemIcon/Exp10k";
				break;
			case MISC_INDEX.RARE_TICKET:
				desstr += LangSupport.lang_strings[38]; 
				iconStr = "ItemIcon/RareLab";
				break;
			}
			break;
		}

		// A count above one appends it, so num 3 adds " 3" followed by lang_strings[16].
		if (num > 1) desstr += (" " + num + LangSupport.lang_strings[16]);

		iconTex = Resources.Load("GUIs/ItemData/" + iconStr) as Texture2D;

		Rect iR = fixSize(0, topy, iconTex.width, iconTex.height);
		Rect rt = fixSize(iconTex.width + 5, topy, bg.width - 70 - iconTex.width - 5, ann_itembg.height);
		bool hasDate = (datestr != null);

		GUI.DrawTexture(iR, iconTex);

		float labelScl = label_size / Screen.height;
		float ll = 38 / sdp;
		// Rows without a date start their text 10 units lower to fill the gap.
		Rect rt2 = fixSize(115, topy + (!hasDate ? 10 : 0), dialogW * labelScl, 32f * labelScl);
		guistyle.normal.textColor = Color.yellow;
		ScaledLabel(ref rt2, desstr, label_size, guistyle);

		rt2.y += ll;
		guistyle.normal.textColor = Color.white;

		if (hasDate)
		{
			ScaledLabel(ref rt2, datestr, label_size, guistyle);
			rt2.y += ll;
		}
			
		ScaledLabel(ref rt2, desc, label_size, guistyle);
		Rect rt3 = fixSize(5, topy + 125, bg.width - 90, 7);
		GUI.DrawTexture(rt3, ann_divide);

		return 150;
	}

	/// <summary>
	/// Grants every listed present at once: extra presents, unclaimed server presents and invite
	/// rewards, then clears the extra and invite lists. The sound plays only when a server or
	/// invite present was granted.
	/// </summary>
	void GetAllPresents()
	{
		bool gotPresent = false;
		List<XtraPresentDef> xps = UserDataCtrl.xtraPresents;
		foreach (XtraPresentDef xp in xps) 
		{
			switch (xp.type)
			{
			case PRESENT_XTRA.HERO:
				// Hero presents are added directly as level 9 units.
				HeroUnit nuhero = new HeroUnit();
				nuhero.data_idx = xp.id;
				nuhero.level = 9;
				nuhero.amount = 1;
				nuhero.cMotivation = MOTIVATION.GENKI;
				nuhero.update();
				HeroInventory.inst.addHero(nuhero, true);
				break;
			case PRESENT_XTRA.WEAPON:
				// An info id of "-1" parses to -1, so no claim record is saved and numPresent is
				// not changed.
				GetPresent("-1", xp.count + string.Empty, xp.id + string.Empty);
				break;
			case PRESENT_XTRA.CHEESE:
				getMiscPresent(xp.id, xp.count);
				break;
			case PRESENT_XTRA.SERVER:
				GetServerPresent("-1", xp.count + string.Empty, xp.id + string.Empty);
				break;
			}
		}
		UserDataCtrl.ClearXtraPresents();

		for (int i = 0; i < server_info.Count; ++i)
		{
			string item_ct = server_info[i]["item_count"].ToString();
			string info_id = server_info[i]["info_id"].ToString();
			int ct = 0;
			int ii = 0;
			int.TryParse(item_ct, out ct);
			int.TryParse(info_id, out ii);
			// Already claimed presents get ii zeroed so they are not granted twice.
			if (UserDataCtrl.PresentGotten(ii)) ii = 0;

			if (item_ct != null && item_ct.Length > 0 && ct > 0 && ii > 0)
			{
				gotPresent = true;
				GetServerPresent(info_id, server_info[i]["item_count"].ToString(), server_info[i]["item_id"].ToString());
			}
		}

		for (int i = 0; i < invite_info.Count; ++i)
		{
			gotPresent = true;
			GetInvitePresent(invite_info[i]["item_id"]);
		}

		if (gotPresent) csound.SeReq(3);

		numInvite = 0;
		invite_info.Clear();
		ServerControl.FinishGetInvitePrsents();
	}

	/// <summary>
	/// Grants a server item scaled by count; for example ITEM_COIN with count 2 adds 20000 coins
	/// and CHEESE_1000 adds 900 cheese per unit.
	/// </summary>
	void GetServerPresent(string info_id, string itemct, string itemid)
	{
		int itm = 0;
		int nfo = 0;
		int.TryParse(itemid, out itm);
		int.TryParse(info_id, out nfo);

		int ct = int.Parse(itemct);
		switch ((SERVER_ITEM)itm)
		{
		case SERVER_ITEM.WEAPON_CHARM:
			ItemInventory.inst.addItem(WEAPON_INDEX.CONFUSE, ct);
			break;
		case SERVER_ITEM.WEAPON_REDCOW:
			ItemInventory.inst.addItem(WEAPON_INDEX.RED_COW, ct);
			break;
		case SERVER_ITEM.WEAPON_BOMB:
			ItemInventory.inst.addItem(WEAPON_INDEX.MOUSE_BOMB, ct);
			break;
		case SERVER_ITEM.WEAPON_TORNADO:
			ItemInventory.inst.addItem(WEAPON_INDEX.TORNADO, ct);
			break;
		case SERVER_ITEM.WEAPON_POTION:
			ItemInventory.inst.addItem(WEAPON_INDEX.POTION, ct);
			break;
		case SERVER_ITEM.WEAPON_BATASCO:
			ItemInventory.inst.addItem(WEAPON_INDEX.ROPE_CUTTER, ct);
			break;
		case SERVER_ITEM.WEAPON_ONION:
			ItemInventory.inst.addItem(WEAPON_INDEX.ONION, ct);
			break;
		case SERVER_ITEM.ITEM_FRUIT1:
			UserDataCtrl.addSeed(1 * ct);
			break;
		case SERVER_ITEM.ITEM_FRUIT10:
			UserDataCtrl.addSeed(10 * ct);
			break;
		case SERVER_ITEM.ITEM_COIN:
			UserDataCtrl.addCoins(10000 * ct);
			break;
		case SERVER_ITEM.ITEM_COIN5K:
			UserDataCtrl.addCoins(5000 * ct);
			break;
		case SERVER_ITEM.ITEM_EXP:
			UserDataCtrl.addExp(30000 * ct);
			break;
		case SERVER_ITEM.CHEESE_1:
			UserDataCtrl.addCheese(1 * ct);
			break;
		case SERVER_ITEM.CHEESE_30:
			UserDataCtrl.addCheese(30 * ct);
			break;
		case SERVER_ITEM.CHEESE_90:
			UserDataCtrl.addCheese(90 * ct);
			break;
		case SERVER_ITEM.CHEESE_200:
			UserDataCtrl.addCheese(200 * ct);
			break;
		case SERVER_ITEM.CHEESE_400:
			UserDataCtrl.addCheese(400 * ct);
			break;
		case SERVER_ITEM.CHEESE_1000:
			UserDataCtrl.addCheese(900 * ct);
			break;
		case SERVER_ITEM.CHEESE_1500:
			UserDataCtrl.addCheese(1400 * ct);
			break;
		case SERVER_ITEM.ITEM_HEROBOX_8:
			UserDataCtrl.upgradeHeroBox();
			break;
		case SERVER_ITEM.CHEESE_2400:
			UserDataCtrl.addCheese(2400 * ct);
			break;
		case SERVER_ITEM.ITEM_SUPERHERO_TICKET:
			UserDataCtrl.addRareTicket(ct);
			break;
		}
		// Any info id that is not negative is recorded as claimed and lowers numPresent; an
		// unparsable id counts as 0 and is also recorded.
		if (nfo >= 0)
		{
			UserDataCtrl.savePresntGet(nfo);
			numPresent--;
		}
	}

	/// <summary>
	/// Grants one fixed unit per invite, with no count.
	/// </summary>
	void GetInvitePresent(MISC_INDEX idx)
	{
		switch (idx)
		{
		case MISC_INDEX.CHEESE_30:
			UserDataCtrl.addCheese(30);
			break;
		case MISC_INDEX.EXP_10K:
			UserDataCtrl.addExp(30000);
			break;
		case MISC_INDEX.RARE_TICKET:
			UserDataCtrl.addRareTicket(1);
			break;
		}
	}

	/// <summary>
	/// Adds itemct of the weapon with index itemid, with the same claim bookkeeping as
	/// GetServerPresent.
	/// </summary>
	void GetPresent(string info_id, string itemct, string itemid)
	{
		int itm = 0;
		int nfo = 0;
		int.TryParse(itemid, out itm);
		int.TryParse(info_id, out nfo);

		ItemInventory.inst.addItem((WEAPON_INDEX)itm, int.Parse(itemct));
		if (nfo >= 0)
		{
			UserDataCtrl.savePresntGet(nfo);
			numPresent--;
		}
	}

	/// <summary>
	/// Multiplies the fixed reward by count: 30 cheese, 10000 experience or one rare ticket each.
	/// </summary>
	void getMiscPresent(int idx, int count)
	{
		switch ((MISC_INDEX)idx)
		{
		case MISC_INDEX.CHEESE_30:
			UserDataCtrl.addCheese(30 * count);
			break;
		case MISC_INDEX.EXP_10K:
			UserDataCtrl.addExp(10000 * count);
			break;
		case MISC_INDEX.RARE_TICKET:
			UserDataCtrl.addRareTicket(count);
			break;
		}
	}

	/// <summary>
	/// Lays out one announcement without drawing its text: the title, date and each '#'-separated
	/// content line are appended to the native text lists. Returns 115 plus 38 per content line, so
	/// 3 lines give 229.
	/// </summary>
	float drawAnnounce(float topy, string title, string date, string content)
	{
		float labelScl = label_size / Screen.height;

		Texture2D bg = ann_dbrownbg;
		float l = 38;
		float scl = l / sdp;

		Rect iR = fixSize(0f, topy, bg.width - 90, ann_itembg.height + 10);

		string[] cts = content.Split("#".ToCharArray());

		Rect rt = fixSize(25f, topy + 10, dialogW * labelScl, 32f * labelScl);
		guistyle.normal.textColor = Color.yellow;

		float showAreaH = scrollR.height * sdp;
		// plusY is the offset of the current text line from the row top, growing by 38 after each
		// line.
		float plusY = 0.0f;
		if (fb_names.Length == 0) 
		{
			fb_names = title;
			if (topy + 10 + plusY >= 0 && topy + 10 + plusY <= showAreaH) fb_names_x = "40";
			else fb_names_x = "99999";

			fb_names_y = ((scrollStart + topy + 10+plusY) / 2) + string.Empty;
		}
		else 
		{
			fb_names = fb_names + "," + title;
			if (topy + 10+plusY >= 0 && topy + 10+plusY <= showAreaH) fb_names_x = fb_names_x + ",40";
			else fb_names_x = fb_names_x + ",99999";

			fb_names_y = fb_names_y + "," + (scrollStart + topy + 10+plusY) / 2;
		}

		plusY += l;

		rt.y += scl;
		guistyle.normal.textColor = Color.white;
		System.DateTime date2 = ServerControl.DateFromString(date);
		string dd = StringFromDate(date2);
		fb_names = fb_names + "," + dd;
		if (topy + 10+plusY >= 0 && topy + 10+plusY <= showAreaH) fb_names_x = fb_names_x + ",40";
		else fb_names_x = fb_names_x + ",99999";

		fb_names_y = fb_names_y + "," + (scrollStart + topy + 10+plusY) / 2;

		plusY += l;

		foreach (string c in cts) 
		{
			rt.y += scl;

			// Lines holding a link get an invisible button over the line that opens it.
			if (c.Contains("http://") || c.Contains("https://"))
			{
				guistyle.normal.textColor = Color.green;
				if (GUI.Button(rt, GUIContent.none, GUIStyle.none)) Application.OpenURL(c);
			}
			else
			{
				guistyle.normal.textColor = Color.white;
			}

			fb_names = fb_names + "," + c;
			if (topy + 10+plusY >= 0 && topy + 10+plusY <= showAreaH) fb_names_x = fb_names_x + ",40";
			else fb_names_x = fb_names_x + ",99999";

			fb_names_y = fb_names_y + "," + (scrollStart + topy + 10+plusY) / 2;

			plusY += l;
		}
		guistyle.normal.textColor = Color.white;

		divideR = fixSize(25, topy + 105 + l * cts.Length, dialogW - 70, 7);
		GUI.DrawTexture(divideR, ann_divide);

		return 115 + (l * cts.Length);
	}

	/// <summary>
	/// Builds Year/Month/Day without zero padding, so single-digit months and days have one digit.
	/// </summary>
	string StringFromDate(System.DateTime datetime)
	{
		return (datetime.Year + "/" + datetime.Month + "/" + datetime.Day);
	}

	public void SAgetEventsCallback(List<Dictionary<string, object>> evts)
	{
		event_info = evts;
		// Every event counts toward the badge.
		numEvents = evts.Count;
	}

	/// <summary>
	/// Stores the announcement list and recounts badges: unclaimed rows with a positive item_count
	/// count as presents, and other rows dated after messagesLastRead count as unread
	/// announcements.
	/// </summary>
	public void SAgetAnnounceCallback(List<Dictionary<string, object>> infos)
	{	
		server_info = infos;
		numPresent = 0;
		numAnnounce = 0;

		long msgsLastR = UserDataCtrl.messagesLastRead;

		for (int i = 0; i < infos.Count; ++i)
		{
			Dictionary<string, object> nfo = infos[i];

			string item_ct = nfo["item_count"].ToString();
			int ict = 0;
			int info_id = 0;
			int.TryParse(item_ct, out ict);
			int.TryParse(nfo["info_id"].ToString(), out info_id);

			if (UserDataCtrl.PresentGotten(info_id)) info_id = 0;

			if (item_ct != null && item_ct.Length > 0 && ict > 0) 
			{
				// A present row that is already claimed counts as neither, since it does not fall
				// through to the announcement branch.
				if (info_id > 0) ++numPresent;
			}
			else if (ServerControl.DateFromString(nfo["date"].ToString()).Ticks > msgsLastR)
			{
				++numAnnounce;
			}
		}
	}

	/// <summary>
	/// Parses the invite count, treating unparsable or negative input as 0, and builds that many
	/// RARE_TICKET entries; "2" gives two.
	/// </summary>
	public void SAgetInviteNum(string num)
	{
		numInvite = 0;
		int.TryParse(num, out numInvite);
		if (numInvite < 0) numInvite = 0;

		invite_info = new List<Dictionary<string, MISC_INDEX>>();

		if (numInvite > 0)
		{
			for (int i = 0; i < numInvite; ++i)
			{
				Dictionary<string, MISC_INDEX> iinfo = new Dictionary<string, MISC_INDEX>();
				iinfo.Add("item_id", MISC_INDEX.RARE_TICKET);
				invite_info.Add(iinfo);
			}
		}
	}


	/// <summary>
	/// Runs the 60-second refresh, routes input to scrolling and opens any pending event dialog.
	/// </summary>
	void Update()
	{
		if (Time.time - last_check > 60) 
		{
			StartCoroutine(GetServerData());
		}

		// On phones every active touch is forwarded with its phase; elsewhere mouse button 0 is
		// mapped onto the same phases.
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
		    Application.platform == RuntimePlatform.Android)
		{
			int fc = Input.touchCount;

			if (fc > 0)
			{
				for (int i = 0; i < fc; ++i)
				{
					Touch f = Input.GetTouch(i);
					Vector2 touch = f.position;
					doTouchSelect(touch, f.phase);
				}
			}

		}
		else
		{
			bool down = Input.GetMouseButtonDown(0);

			if (Input.GetMouseButtonUp(0))
			{
				Vector2 touch = Input.mousePosition;
				doTouchSelect(touch, TouchPhase.Ended);
			}
			else if (Input.GetMouseButton(0))
			{
				Vector2 touch = Input.mousePosition;
				// GetMouseButtonDown is true only on the press frame, so that frame begins a drag
				// and later held frames move it.
				doTouchSelect(touch, down ? TouchPhase.Began : TouchPhase.Moved);
			}

		}

		if (startEventId == -2)
		{
			// Rank check failed: a one-button notice is shown once and the prepared event is
			// discarded.
			CommonDialog cdlg = CommonDialog.CreateDialog(547,518);
			cdlg.Set1Button(Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D, "GoEventButtonNO");
			cdlg.deleg = gameObject;
			cdlg.SetMessage(Resources.Load("GUIs/ainfo/text_event_norank") as Texture2D, false);
			startEventId = -1;
			startEventClearTime = 0;
			GameEvent.erase();
		}
		else if (startEventId != -1)
		{
			// A real event id: a cancel/go dialog whose buttons call GoEventButtonNO or
			// GoEventButtonOK.
			Texture2D btn1 = Resources.Load("GUIs/title/buttons/cancel_btn") as Texture2D;
			Texture2D btn2 = Resources.Load("GUIs/ainfo/event_btn_go") as Texture2D;
			CommonDialog cdlg = CommonDialog.CreateDialog(547, 518);
			cdlg.Set2Buttons(btn1, btn2, 20f, "GoEventButtonNO", "GoEventButtonOK");
			cdlg.deleg = gameObject;
			// Message: cleared event, fresh event, or no items remaining.
			if (hasEventItem)
			{
				if (startEventClearTime > 0)
					cdlg.SetMessage(Resources.Load("GUIs/ainfo/text_event_clear") as Texture2D, true);
				else 
					cdlg.SetMessage(Resources.Load("GUIs/ainfo/text_event_popup") as Texture2D, true);
			}
			else 
			{
				cdlg.SetMessage(Resources.Load("GUIs/ainfo/text_event_noitem") as Texture2D, true);
			}
			// Resetting here makes the dialog open only once per button press.
			startEventId = -1;
			startEventClearTime = 0;
		}
	}

	/// <summary>
	/// Cancel: discards the prepared event and re-enables the page.
	/// </summary>
	public void GoEventButtonNO()
	{
		GameEvent.erase();
		isDialogLocked = false;
	}

	/// <summary>
	/// Go: shows loading and starts the download if an event was prepared.
	/// </summary>
	public void GoEventButtonOK()
	{
		if (UserDataCtrl.game_event != null)
		{
			ServerControl.DisplayLoading(true);
			StartCoroutine(LoadEvent(UserDataCtrl.game_event.id));
		}
	}

	/// <summary>
	/// Drags only start inside scrollR, and only scroll when content is taller than the visible
	/// area. With maxScrollY 900 and a visible height of 600, scrollY stays in [-300, 0]; from
	/// -100, a move that lowers touch.y by 50 gives -50.
	/// </summary>
	void doTouchSelect(Vector2 touch, TouchPhase phase)
	{
		switch (phase)
		{
		case TouchPhase.Began:
			if (scrollR.Contains(touch))
			{
				last_y = touch.y;
				isHold = true;
				scroll = 1;
			}
			break;
		case TouchPhase.Moved:
			if (isHold)
			{
				float tMaxY = maxScrollY;
				float tShowY = scrollR.height * sdp;
				if (tMaxY > tShowY)
				{
					scrollY += (last_y - touch.y) * scroll;
					last_y = touch.y;

					if (scrollY > 0) scrollY = 0;
					else if (scrollY - tShowY < -tMaxY) scrollY = -(tMaxY - tShowY);
				}
			}
			break;
		case TouchPhase.Ended:
			isHold = false;
			break;
		}
	}

}
