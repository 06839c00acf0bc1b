/*
 * Title-menu page listing the four selected mouse slots, their combined stats and five navigation
 * buttons. Start builds all layout rectangles and digit lists once, from the inventory and user
 * data. Each frame, Update first handles at most one button click, in fixed priority and gated by
 * the tutorial phase, then forwards touch or mouse input to every button. draw renders the cached
 * data inside five GUI groups.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Layout and display values cached for one selected-mouse slot; lv, unit_element and isLevelMax
/// stay at their defaults for an empty slot, which drawUnit skips.
/// </summary>
public class MousePageData
{
	public Rect ico_rect;
	public Rect element_rect;
	public Rect lv_turn_rect;
	public float lv_num_x;
	public int unit_element;
	public bool isLevelMax;
	public List<int> lv;
}

public class MousePage : BodyPage
{
	private const int MAX_SLOT = 4;

	private MousePageData[] udata;
	private Rect mouse_page_rect;
	private Rect leader_txt_rec;
	private Rect group_bg_rect;
	private Rect deck_btn_rec;
	private List<int> exp, coins, en, turn, atk_times, atk, def, hp, agi;

	AniButton select_mouse_btn;
	AniButton powerup_btn;
	AniButton evo_btn;
	AniButton hero_list_btn;
	AniButton hero_sell_btn;

	/* Texture reference */
	Texture2D leader_txt;
	Texture2D lv_turn;
	Texture2D mouse_page;
	Texture2D mouse_dlg_bg;
	Texture2D max_tex;
	
	private void Start()
	{
		init();

		leader_txt = Resources.Load("GUIs/title/txt/leader_txt") as Texture2D;
		lv_turn = Resources.Load("GUIs/title/backgrounds/lv_bg") as Texture2D;
		mouse_page = Resources.Load("GUIs/title/img/mouse_page") as Texture2D;
		mouse_dlg_bg = Resources.Load("GUIs/title/backgrounds/mouse_dlg_bg") as Texture2D;
		max_tex = max_tex = Resources.Load("GUIs/title/txt/max_txt") as Texture2D;

		udata = new MousePageData[MAX_SLOT];
		MouseUnit mu;
		int tt;
		float total_atk = 0;
		float total_def = 0;
		float total_hp = 0;
		int total_ta = 0;
		int total_turn = 0;
		int total_en = 0;
		int total_agi = 0;
		float tos = 34;

		for (int i = 0; i < MAX_SLOT; i++)
		{
			udata[i] = new MousePageData();

			// Slots start at x 34, 182, 330 and 478, each 148 apart.
			float x = tos + (148 * i);
			udata[i].ico_rect = fixSize(x, 155, 128f, 128f);
			udata[i].element_rect = fixSize(x, 235, 48f, 48f);
			udata[i].lv_turn_rect = fixSize(x + 18, 283, 92f, 34f);
			udata[i].lv_num_x = x + 18 + 92f - 24;
			mu = MouseInventory.inst.getSelectedMouse(i);

			if (mu != null)
			{
				// Levels are displayed one higher than the stored value.
				udata[i].lv = calDigit(mu.level + 1);
				tt = MouseInventory.inst.getTurns(i);
				total_atk += MouseInventory.inst.getAttackPower(i);
				total_def += MouseInventory.inst.getDef(i);
				total_hp += MouseInventory.inst.getMaxHP(i);
				total_turn += tt;
				total_en += MouseInventory.inst.getEnergy(i);
				total_agi += MouseInventory.inst.getAgility(i);
				total_ta += mu.getAttackTime();
				udata[i].unit_element = MouseInventory.inst.getSelectedMouseData(i).element;
				udata[i].isLevelMax = mu.isLevelMax();
			}
		}

		mouse_page_rect = fixSize(17.5f, 100f, 605f, 45f);
		leader_txt_rec = fixSize(tos, 155, 132f, 45f);
		group_bg_rect = fixSize((wt - 614f) / 2, 344, 614f, 130f);
		exp = calDigit(UserDataCtrl.getExp());
		coins = calDigit(UserDataCtrl.getCoins());
		en = calDigit(total_en);
		turn = calDigit(total_turn);
		// Attack and HP totals are multiplied by 10 before truncating, so one decimal digit
		// survives; for example, 12.34 becomes 123. Defense is truncated directly.
		atk = calDigit((int)(total_atk * 10));
		atk_times = calDigit(total_ta);
		def = calDigit((int)total_def);
		hp = calDigit((int)(total_hp * 10));
		agi = calDigit(total_agi);
		turn.Add(14);

		Texture2D poweup_page_btn_tex = Resources.Load("GUIs/title/buttons/powerup_page_btn") as Texture2D;
		Texture2D evo_page_btn_tex = Resources.Load("GUIs/title/buttons/evo_page_btn") as Texture2D;
		Texture2D select_mouse_btn_tex = Resources.Load("GUIs/title/buttons/select_mouse_btn") as Texture2D;
		Texture2D hero_list_btn_tex = Resources.Load("GUIs/title/buttons/hero_list_btn") as Texture2D;
		Texture2D hero_sell_btn_tex = Resources.Load("GUIs/title/buttons/hero_sell_btn") as Texture2D;

		select_mouse_btn = new AniButton();
		powerup_btn = new AniButton();
		evo_btn = new AniButton();
		hero_list_btn = new AniButton();
		hero_sell_btn = new AniButton();

		// Spreads three 183-wide buttons evenly; with wt 640 the gap is 22.75, giving x 22.75,
		// 228.5 and 434.25.
		float total_space_size = wt - 549;
		float space_size = total_space_size / 4;
		powerup_btn.init(poweup_page_btn_tex, new Rect(space_size, 500, 183f, 126f), sdp);
		evo_btn.init(evo_page_btn_tex, new Rect(space_size * 2 + 183, 500, 183f, 126f), sdp);
		select_mouse_btn.init(select_mouse_btn_tex, new Rect(space_size * 3 + 183 * 2, 500, 183f, 126f), sdp);

		// The second row spreads two buttons over three gaps; with wt 640 they sit at x ≈ 91.3 and
		// 365.7.
		total_space_size = wt - (183 * 2);
		space_size = total_space_size / 3;
		hero_list_btn.init(hero_list_btn_tex, new Rect(space_size, 680, 183f, 126f), sdp);
		hero_sell_btn.init(hero_sell_btn_tex, new Rect(space_size * 2 + 183, 680, 183f, 126f), sdp);

		// Cleared only after every texture and button is ready.
		isLoading = false;
	}

	void Update()
	{
		select_mouse_btn.process(0);
		powerup_btn.process(0);
		evo_btn.process(0);
		hero_list_btn.process(0);
		hero_sell_btn.process(0);

		// The else-if chain handles at most one click per frame. Phase 20 allows only this button,
		// phase 13 only power-up, and phase 7 only hero list or sell, when worki is 4 or 6
		// respectively.
		if (select_mouse_btn.isClick && (UserDataCtrl.tutorialPhase != 13) && (UserDataCtrl.tutorialPhase != 7))
		{
			SelectMousePage.showOKButton = false;
			TitleSceneCtrl.inst.changePage(PAGE_INDEX.SELECT_MOUSE);
			select_mouse_btn.isClick = false;
			if (UserDataCtrl.tutorialPhase == 20)
				TutorialCtrl.OnWorkDone(1);
		}
		else
			if (powerup_btn.isClick && (UserDataCtrl.tutorialPhase != 20) && (UserDataCtrl.tutorialPhase != 7))
			{
				TitleSceneCtrl.inst.changePage(PAGE_INDEX.MOUSE_POWERUP);
				powerup_btn.isClick = false;
				if (UserDataCtrl.tutorialPhase == 13)
					TutorialCtrl.OnWorkDone(1);
			}
			else
				if (evo_btn.isClick && (UserDataCtrl.tutorialPhase != 13) && (UserDataCtrl.tutorialPhase != 20) && (UserDataCtrl.tutorialPhase != 7))
				{
					TitleSceneCtrl.inst.changePage(PAGE_INDEX.MOUSE_EVO);
					evo_btn.isClick = false;
				}
				else
					if (hero_list_btn.isClick && (UserDataCtrl.tutorialPhase != 13) && (UserDataCtrl.tutorialPhase != 20)
					    && ((UserDataCtrl.tutorialPhase != 7) || (TutorialCtrl.worki == 4)))
					{
						TitleSceneCtrl.inst.changePage(PAGE_INDEX.HERO);
						hero_list_btn.isClick = false;
						if (UserDataCtrl.tutorialPhase == 7)
							TutorialCtrl.OnWorkDone(4);
					}
					else
						if (hero_sell_btn.isClick && (UserDataCtrl.tutorialPhase != 13) && (UserDataCtrl.tutorialPhase != 20)
						    && ((UserDataCtrl.tutorialPhase != 7) || (TutorialCtrl.worki == 6)))
						{
							// Registers this page as the return target before switching to the
							// sell page.
							TitleSceneCtrl.inst.setBackPage(PAGE_INDEX.SELL_HERO, PAGE_INDEX.MOUSE);
							TitleSceneCtrl.inst.changePage(PAGE_INDEX.SELL_HERO);
							hero_sell_btn.isClick = false;
							if (UserDataCtrl.tutorialPhase == 7)
								TutorialCtrl.OnWorkDone(6);
						}

		if (Application.platform == RuntimePlatform.IPhonePlayer ||
		    Application.platform == RuntimePlatform.Android)
		{
			// multi touch
			int touch_count = Input.touchCount;
			if (touch_count > 0)
			{
				for (int i = 0; i < touch_count; i++)
				{
					Touch t = Input.GetTouch(i);
					Vector2 pos = t.position;
					doTouchSelect(pos, t.phase);
				}
			}
		}
		else
		{
			// On desktop the left button is mapped to touch phases: release gives Ended, the press
			// frame gives Began, and holding gives Moved. A release takes precedence when both
			// happen in one frame.
			bool startTouch = Input.GetMouseButtonDown(0);
			if (Input.GetMouseButtonUp(0))
			{
				Vector2 pos = Input.mousePosition;
				doTouchSelect(pos, TouchPhase.Ended);
			}
			else
			{
				if (Input.GetMouseButton(0))
				{
					Vector2 pos = Input.mousePosition;
					doTouchSelect(pos, startTouch ? TouchPhase.Began : TouchPhase.Moved);
				}
			}
		}
	}

	private void doTouchSelect(Vector2 touch, TouchPhase phase)
	{
		select_mouse_btn.doTouchSelect(touch, phase);
		powerup_btn.doTouchSelect(touch, phase);
		evo_btn.doTouchSelect(touch, phase);
		hero_list_btn.doTouchSelect(touch, phase);
		hero_sell_btn.doTouchSelect(touch, phase);
	}

	public override void draw(float alpha)
	{
		UnityEngine.GUI.color = new Color(1, 1, 1, alpha);
		// The leader label is drawn after the slots, so it sits on top of slot 0's icon, which has
		// the same origin.
		UnityEngine.GUI.BeginGroup(grp_rect[0]);
		{
			UnityEngine.GUI.DrawTexture(mouse_page_rect, mouse_page);
		}
		UnityEngine.GUI.EndGroup();
		UnityEngine.GUI.BeginGroup(grp_rect[1]);
		{
			for (int i = 0; i < MAX_SLOT; i++)
			{
				drawUnit(i);
			}
			UnityEngine.GUI.DrawTexture(leader_txt_rec, leader_txt);
		}
		UnityEngine.GUI.EndGroup();
		UnityEngine.GUI.BeginGroup(grp_rect[2]);
		{
			UnityEngine.GUI.DrawTexture(group_bg_rect, mouse_dlg_bg);

			drawNumber(260, 365, 0.8f, atk, 0);
			drawNumber(550, 365, 0.8f, atk_times, 0);
			drawNumber(260, 420, 0.8f, hp, 0);
			drawNumber(550, 420, 0.8f, agi, 0);
		}

		UnityEngine.GUI.EndGroup();

		UnityEngine.GUI.BeginGroup(grp_rect[3]);
		{
			powerup_btn.draw();
			evo_btn.draw();
			select_mouse_btn.draw();
		}
		UnityEngine.GUI.EndGroup();

		UnityEngine.GUI.BeginGroup(grp_rect[4]);
		{
			hero_list_btn.draw();
			hero_sell_btn.draw();
		}
		UnityEngine.GUI.EndGroup();
	}

	private void drawUnit(int idx)
	{
		MouseUnit mu = MouseInventory.inst.getSelectedMouse(idx);
		if (mu == null)
		{
			return;
		}
		int unit_ix = MouseInventory.inst.getSelectedDataIndex(idx);

		//mouse image & button
		if (doPicButton(udata[idx].ico_rect, MouseResCtrl.inst.getMouseIcon(unit_ix), true))
		{
			if ((UserDataCtrl.tutorialPhase != 20) && (UserDataCtrl.tutorialPhase != 13) && (UserDataCtrl.tutorialPhase != 7))
			{
				TitleSceneCtrl.inst.setBackPage(PAGE_INDEX.MOUSE_STAT, PAGE_INDEX.MOUSE);
				TitleSceneCtrl.inst.changePage(PAGE_INDEX.MOUSE_STAT);
				TitleSceneCtrl.inst.selected_unit = MouseInventory.inst.getSelectedMouseIndex(idx);
			}
		}
		//level and turn bg
		UnityEngine.GUI.DrawTexture(udata[idx].lv_turn_rect, lv_turn);

		//element image
		UnityEngine.GUI.DrawTexture(udata[idx].element_rect, MouseResCtrl.inst.getElementIcon(udata[idx].unit_element));

		//number of level
		if (udata[idx].isLevelMax)
		{
			// A maxed unit shows the MAX texture, shifted 26 left of the digit position, instead
			// of its level number.
			UnityEngine.GUI.DrawTexture(fixSize(udata[idx].lv_num_x - 26, 290, 43.8f, 17.4f), max_tex);
		}
		else
		{
			drawNumber(udata[idx].lv_num_x, 288f, 0.6f, udata[idx].lv, 0);
		}
	}
}
