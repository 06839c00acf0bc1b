/*
 * Shows the player's hero roster as pages of 16 icons in a 4x4 grid, ordered by one of four sort
 * keys that the sort button cycles through. Start loads the textures, reads the hero list and box
 * capacity from HeroInventory and UserDataCtrl, and precomputes a rectangle set for each of the 16
 * slots. It then calls nextSort, which builds sorted_unit and calls updatePage to fill each slot's
 * display data. draw maps each slot through sorted_unit to a hero, and a click opens that hero's
 * stat page. current_page is static, so the page a player was on carries over to the next
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroPage : BodyPage
{
	/// <summary>
	/// Slots per page; must equal HERO_PER_ROW * ROW_COUNT, because all_udata and the draw loops
	/// index slots 0..15 as row * 4 + column.
	/// </summary>
	const int TOTAL_HERO_PER_PAGE = 16;
	const int HERO_PER_ROW = 4;
	const int ROW_COUNT = 4;
	const float ICON_SIZE = 112;

	const float HERO_LIST_BG_WIDTH = 676;
	const float HERO_LIST_BG_HEIGHT = 650;

	/// <summary>
	/// One entry per on-screen slot, not per hero: Start fills the rectangles and updatePage fills
	/// the hero fields for the current page.
	/// </summary>
	HeroPageData[] all_udata;
	List<HeroUnit> hero_list;
	/// <summary>
	/// Number of slots on the current page that hold a hero, from 0 to 16; slots at or past it are
	/// drawn as blank icons.
	/// </summary>
	int active_count;

	int max_page;
	int total_hero;
	/// <summary>
	/// Hero box capacity; Start overwrites the default 8 with UserDataCtrl.getHeroBoxMax().
	/// </summary>
	int max_hero = 8;

	/// <summary>
	/// Static, so it survives the page being rebuilt; Start does not reset it.
	/// </summary>
	static int current_page = 0;
	List<int> max_page_num;
	List<int> page_num;
	List<int> hero_count;
	List<int> hero_box_max;
	/// <summary>
	/// Permutation of hero_list indices in display order; slot k on page p shows
	/// hero_list[sorted_unit[p * 16 + k]].
	/// </summary>
	List<int> sorted_unit;

	Texture2D hero_list_bg;
	Texture2D lv_bg;
	Texture2D page_num_bg;
	Texture2D prev_page_btn;
	Texture2D next_page_btn;

	Texture2D blank_hero;
	Texture2D max_tex;

	Rect hero_list_bg_rect;
	Rect page_num_bg_rect;
	Rect prev_page_btn_rect;
	Rect next_page_btn_rect;

	float tutorialTimer;

	float select_start_y = 120;

	Texture2D current_sort_tex;
	Texture2D sorting_bg;
	Texture2D sort_btn;
	Texture2D sort_lv_btn;
	Texture2D sort_hp_btn;
	Texture2D sort_atk_btn;
	Texture2D sort_turn_btn;
	Dictionary<MOTIVATION, Texture2D> motivation_tex;

	/// <summary>
	/// Starts at -1 so the first nextSort call in Start moves it to SORT_LV.
	/// </summary>
	int sort_idx = -1;
	const int SORT_LV = 0;
	const int SORT_HP = 1;
	const int SORT_ATK = 2;
	const int SORT_TURN = 3;

	void Start()
	{
		init();

		hero_list_bg = Resources.Load("GUIs/title/backgrounds/cat_memo_bg") as Texture2D;
		lv_bg = Resources.Load("GUIs/title/backgrounds/lv_bg") as Texture2D;
		page_num_bg = Resources.Load("GUIs/title/backgrounds/memo_page_num_bg") as Texture2D;
		prev_page_btn = Resources.Load("GUIs/title/buttons/prev_memo_page_btn") as Texture2D;
		next_page_btn = Resources.Load("GUIs/title/buttons/next_memo_page_btn") as Texture2D;
		blank_hero = Resources.Load("GUIs/title/icons/blank_hero") as Texture2D;
		max_tex = Resources.Load("GUIs/title/txt/max_txt") as Texture2D;

		sort_btn = Resources.Load("GUIs/title/buttons/sort_btn") as Texture2D;
		sorting_bg = Resources.Load("GUIs/title/backgrounds/sorting_bg") as Texture2D;
		sort_lv_btn = Resources.Load("GUIs/title/buttons/sort_lv_btn") as Texture2D;
		sort_hp_btn = Resources.Load("GUIs/title/buttons/sort_hp_btn") as Texture2D;
		sort_atk_btn = Resources.Load("GUIs/title/buttons/sort_atk_btn") as Texture2D;
		sort_turn_btn = Resources.Load("GUIs/title/buttons/sort_turn_btn") as Texture2D;

		motivation_tex = new Dictionary<MOTIVATION, Texture2D>();
		motivation_tex.Add(MOTIVATION.FUTSU, Resources.Load("GUIs/title/icons/motivation_thm_futsu") as Texture2D);
		motivation_tex.Add(MOTIVATION.SHINDOI, Resources.Load("GUIs/title/icons/motivation_thm_shindoi") as Texture2D);
		motivation_tex.Add(MOTIVATION.TIRED, Resources.Load("GUIs/title/icons/motivation_thm_tired") as Texture2D);
		motivation_tex.Add(MOTIVATION.GENKI, Resources.Load("GUIs/title/icons/motivation_thm_genki") as Texture2D);

		hero_list = HeroInventory.inst.getHeroListPerUnit();
		max_hero = UserDataCtrl.getHeroBoxMax();
		total_hero = HeroInventory.inst.getTotalHeroPerUnit();
		hero_count = calDigit(total_hero);
		hero_box_max = calDigit(max_hero);

		// Last zero-based page index; with max_hero = 40, (40 - 1) / 16 = 2, giving pages 0..2.
		max_page = (max_hero - 1) / TOTAL_HERO_PER_PAGE;
		max_page_num = calDigit(max_page + 1);

		page_num = calDigit(current_page + 1);
		active_count = hero_list.Count > TOTAL_HERO_PER_PAGE ?
						TOTAL_HERO_PER_PAGE : hero_list.Count;

		all_udata = new HeroPageData[TOTAL_HERO_PER_PAGE];
		// Splits the width left after the 20-unit margin and four 112-wide icons (448) into five
		// gaps; with wt = 640 the gap is (640 - 468) / 5 = 34.4.
		float x_gap = (wt - 448 - 20) / 5;
		float x, y;
		for(int i = 0 ; i < TOTAL_HERO_PER_PAGE ; i++)
		{
			// The first column starts at 20 + gap and each further column adds gap + 112; with the
			// 34.4 gap the columns sit at 54.4, 200.8, 347.2 and 493.6. Rows are 148 apart.
			x = 20 + x_gap + (x_gap + ICON_SIZE) * (i % HERO_PER_ROW);
			y = 50 + (i / HERO_PER_ROW) * 148;

			all_udata[i] = new HeroPageData();
			all_udata[i].ico_rect = fixSize(x, select_start_y + y, ICON_SIZE, ICON_SIZE);
			all_udata[i].element_rect = fixSize(x, select_start_y + 70 + y, 36, 36);
			all_udata[i].lv_turn_rect = fixSize(x + 10, select_start_y + ICON_SIZE + y + 2, 92, 26);
			all_udata[i].lv_num_x = x + 10 + 66;
			all_udata[i].mo_rect = fixSize(x + 80, select_start_y + y, 63, 50);
		}

		// Places the page counter row 120 units above the bottom. The previous button, the counter
		// background and the next button are laid out left to right, starting at 45% of the spare
		// width and separated by 5% of it, with the buttons centred vertically on the background.
		float temp_h = ht - page_num_bg.height - 120;
		float temp_w = wt - page_num_bg.width - prev_page_btn.width - next_page_btn.width;
		var temp_x = temp_w * 0.45f;
		var temp_y = temp_h + (page_num_bg.height - prev_page_btn.height) * 0.5f;

		prev_page_btn_rect = fixSize(temp_x, temp_y, prev_page_btn.width, prev_page_btn.height);
		temp_x += prev_page_btn.width + temp_w * 0.05f;

		page_num_bg_rect = fixSize(temp_x, temp_h, page_num_bg.width, page_num_bg.height);
		temp_x += page_num_bg.width + temp_w * 0.05f;

		next_page_btn_rect = fixSize(temp_x, temp_y, next_page_btn.width, next_page_btn.height);

		hero_list_bg_rect = fixSize(0, 146, HERO_LIST_BG_WIDTH, HERO_LIST_BG_HEIGHT);

		sorted_unit = new List<int>();
		// Must run after hero_list, total_hero and sorted_unit are set, because it sorts and then
		// fills all_udata through updatePage.
		nextSort(); // first sort
		isLoading = false;
	}

	void Update()
	{
		tutorialTimer += Time.deltaTime;

		// Touch Check
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			int count = Input.touchCount;
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					Touch touch = Input.GetTouch(i);
					Vector2 pos = touch.position;
					doTouchSelect(pos, touch.phase);
				}
			}
		}
		else
		{
			// On the first frame of a press both GetMouseButtonDown and GetMouseButton are true,
			// so that frame reports Began and later frames report Moved. Release is checked first,
			// so the release frame reports Ended.
			bool began = Input.GetMouseButtonDown(0);
			if (Input.GetMouseButtonUp(0))
			{
				Vector2 pos = (Vector2)Input.mousePosition;
				doTouchSelect(pos, TouchPhase.Ended);
			}
			else if (Input.GetMouseButton(0))
			{
				Vector2 pos = (Vector2)Input.mousePosition;
				doTouchSelect(pos, began ? TouchPhase.Began : TouchPhase.Moved);
			}
		}
	}

	/// <summary>
	/// Only Ended has an effect. During tutorial phase 7, step 5, a release more than one second
	/// after this page opened moves to the mouse page and marks the step done.
	/// </summary>
	void doTouchSelect(Vector2 touch, TouchPhase phase)
	{
		switch (phase)
		{
			case TouchPhase.Began:
				break;

			case TouchPhase.Moved:
				break;

			case TouchPhase.Ended:
				if (UserDataCtrl.tutorialPhase == 7 && tutorialTimer > 1 && TutorialCtrl.worki == 5)
				{
					TitleSceneCtrl.inst.changePage(PAGE_INDEX.MOUSE);
					TutorialCtrl.OnWorkDone(5);
				}

				break;
		}
	}

	bool hitTest(Rect rec, Vector2 pos)
	{
		// Converts the GUI rectangle's top-left-origin y range into screen coordinates, whose y
		// runs upward from the bottom, before comparing.
		return pos.x >= rec.x && pos.x <= rec.x + rec.width && pos.y >= Screen.height - (rec.y + rec.height) && pos.y <= Screen.height - rec.y;
	}

	public override void draw(float alpha)
	{
		GUI.color = new Color(1, 1, 1, alpha);

		// sort
		GUI.BeginGroup(grp_rect[0]);

		GUI.DrawTexture(fixSize(364, 100, 249, 58.5f), sorting_bg);
		// Each press advances to the next sort key and rebuilds the order.
		if (doPicButton(fixSize(492, 108, 99.75f, 42), sort_btn))
		{
			csound.SeReq(14);
			nextSort();
		}
		if (current_sort_tex != null)
		{
			// Centres the label, drawn at 75% size, inside a 133-unit area starting at x = 470.
			float sort_x = 470 + (133 - current_sort_tex.width * 0.75f) * 0.5f;
			GUI.DrawTexture(fixSize(sort_x, 118, current_sort_tex.width * 0.75f, current_sort_tex.height * 0.75f), current_sort_tex);
		}

		GUI.DrawTexture(hero_list_bg_rect, hero_list_bg);
		GUI.EndGroup();

		for (int i = 0; i < ROW_COUNT; i++)
		{
			// Stops drawing rows once the first slot of a row reaches the box capacity. With
			// max_hero = 20 on page 1, row 0 starts at 16 and is drawn, and row 1 starts at 20 and
			// is skipped.
			if (current_page * TOTAL_HERO_PER_PAGE + i * HERO_PER_ROW >= max_hero)
				break;

			GUI.BeginGroup(grp_rect[i]);
			for (int j = 0; j < HERO_PER_ROW; j++)
			{
				int idx = i * HERO_PER_ROW + j;
				if (idx < active_count)
				{
					drawUnit(idx, alpha);
				}
				else
				{
					GUI.DrawTexture(all_udata[idx].ico_rect, blank_hero);
				}
			}
			GUI.EndGroup();
		}

		GUI.BeginGroup(grp_rect[4]);
		
		// Each button is shown only when a page exists in that direction. After a page change,
		// updatePage must run so all_udata describes the new page's heroes. sorted_unit is left as
		// it is.
		if (current_page > 0 && doPicButton(prev_page_btn_rect, prev_page_btn))
		{
			current_page--;
			updatePage();
		}

		if (current_page < max_page && doPicButton(next_page_btn_rect, next_page_btn))
		{
			current_page++;
			updatePage();
		}

		GUI.DrawTexture(page_num_bg_rect, page_num_bg);
		float x = page_num_bg_rect.x * sdp + 148;
		float y = page_num_bg_rect.y * sdp + 16;
		// Draws the hero count and the box capacity side by side, 54 units apart, positioned from
		// the counter background rectangle.
		drawNumber(x, y, 0.6f, hero_count);
		x += 54;
		drawNumber(x, y, 0.6f, hero_box_max);
		
		GUI.EndGroup();
	}

	void drawUnit(int idx, float alpha)
	{
		// Converts the slot index to a position in the sorted order and then to a hero_list index.
		// A click during tutorial phase 7 is ignored.
		int index = current_page * TOTAL_HERO_PER_PAGE + idx;
		int unit_idx = sorted_unit[index];
		int mouse_idx = hero_list[unit_idx].data_idx;

		if (doPicButton(all_udata[idx].ico_rect, MouseResCtrl.inst.getHeroIcon(mouse_idx)) && UserDataCtrl.tutorialPhase != 7)
		{
			csound.SeReq(9);
			TitleSceneCtrl.inst.changePage(PAGE_INDEX.HERO_STAT);
			// Hands the stat page the inventory index of the clicked hero, which
			// HeroStatPage.Start reads back.
			TitleSceneCtrl.inst.selected_unit = HeroInventory.inst.getHeroIndexByUnitIndex(unit_idx);
		}

		GUI.DrawTexture(all_udata[idx].mo_rect, all_udata[idx].mo_tex);
		GUI.DrawTexture(all_udata[idx].element_rect, MouseResCtrl.inst.getElementIcon(all_udata[idx].unit_element));
		GUI.DrawTexture(all_udata[idx].lv_turn_rect, lv_bg);

		float lv_turn_y = all_udata[idx].lv_turn_rect.y * sdp + 2;
		if(all_udata[idx].isLevelMax)
		{
			GUI.DrawTexture(fixSize(all_udata[idx].lv_num_x - 22, lv_turn_y + 4, 43.8f, 17.4f), max_tex);
		}
		else
		{
			drawNumber(all_udata[idx].lv_num_x, lv_turn_y, 0.6f, all_udata[idx].lv);
		}

	}

	/// <summary>
	/// Refreshes the per-slot fields from the current page and sorting. With 20 heroes, page 0 gets
	/// 16 active slots and page 1 gets 20 - 16 = 4.
	/// </summary>
	void updatePage()
	{
		page_num = calDigit(current_page + 1);
		active_count = hero_list.Count - current_page * TOTAL_HERO_PER_PAGE;
		active_count = active_count > TOTAL_HERO_PER_PAGE ? TOTAL_HERO_PER_PAGE : active_count;
		for (int k = 0; k < TOTAL_HERO_PER_PAGE; k++)
		{
			// 마우스 정보
			if (k < active_count)
			{
				int index = current_page * TOTAL_HERO_PER_PAGE + k;
				int unit_idx = sorted_unit[index];
				all_udata[k].unit_element = hero_list[unit_idx].getElement();
				// Levels are stored from zero, so the displayed level is one higher.
				all_udata[k].lv = calDigit(hero_list[unit_idx].level + 1);
				all_udata[k].isLevelMax = hero_list[unit_idx].isLevelMax();
				all_udata[k].mo_tex = motivation_tex[hero_list[unit_idx].cMotivation];
			}
			else
			{
				// Inactive slots get only placeholder values, because draw shows them as blank
				// icons and never reads these fields.
				all_udata[k].unit_element = 0;
				all_udata[k].lv = calDigit(1);
			}
		}
	}

	void nextSort()
	{
		// Cycles LV, HP, ATK, TURN and back to LV. sorted_unit is cleared first because each sort
		// method appends into it.
		sort_idx++;
		if (sort_idx > 3)
			sort_idx = 0;

		sorted_unit.Clear();
		switch (sort_idx)
		{
			case SORT_LV:
				current_sort_tex = sort_lv_btn;
				sortByLV();
				break;

			case SORT_HP:
				current_sort_tex = sort_hp_btn;
				sortByHP();
				break;

			case SORT_ATK:
				current_sort_tex = sort_atk_btn;
				sortByATK();
				break;

			case SORT_TURN:
				current_sort_tex = sort_turn_btn;
				sortByTurn();
				break;
		}
		updatePage();
	}

	/// <summary>
	/// Insertion sort that puts the data_idx % 3 group with the highest value first and, within a
	/// group, the higher level first. Each new hero is placed before the first entry it ties or
	/// beats, so among equal keys later heroes come first. Hero 0 seeds the list. Like the other
	/// sorts, it reads total_hero entries of hero_list.
	/// </summary>
	void sortByLV()
	{
		MouseUnit temp_unit0, temp_unit1;
		int attr0, attr1;
		bool pass = false;

		sorted_unit.Add(0);
		for (int i = 1; i < total_hero; i++)
		{
			temp_unit0 = hero_list[i];
			attr0 = temp_unit0.data_idx % 3;

			for (int j = 0; j < sorted_unit.Count; j++)
			{
				temp_unit1 = hero_list[sorted_unit[j]];
				attr1 = temp_unit1.data_idx % 3;

				if (attr0 > attr1)
				{
					pass = true;
				}
				else if (attr0 == attr1 && temp_unit0.level >= temp_unit1.level)
				{
					pass = true;
				}

				if (pass)
				{
					sorted_unit.Insert(j, i);
					pass = false;
					break;
				}

				// 만약 마지막 비교에서 여전히 낮을 경우~
				if (j + 1 >= sorted_unit.Count)
				{
					sorted_unit.Add(i);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Descending insertion sort by max HP. For HP values [5, 8, 5] the list becomes [0], then [1,
	/// 0], then [1, 2, 0], because hero 2 ties hero 0 and is placed before it.
	/// </summary>
	void sortByHP()
	{
		sorted_unit.Add(0);
		float hp0, hp1;

		for (int i = 1; i < total_hero; i++)
		{
			hp0 = hero_list[i].getMaxHP();

			for (int j = 0; j < sorted_unit.Count; j++)
			{
				hp1 = hero_list[sorted_unit[j]].getMaxHP();
				if (hp0 >= hp1)
				{
					sorted_unit.Insert(j, i);
					break;
				}

				// 만약 마지막 비교에서 여전히 낮을 경우~
				if (j + 1 >= sorted_unit.Count)
				{
					sorted_unit.Add(i);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Same insertion scheme as sortByHP, ordered by attack power from highest to lowest.
	/// </summary>
	void sortByATK()
	{
		sorted_unit.Add(0);
		float atk0, atk1;

		for (int i = 1; i < total_hero; i++)
		{
			atk0 = hero_list[i].getAttackPower();

			for (int j = 0; j < sorted_unit.Count; j++)
			{
				atk1 = hero_list[sorted_unit[j]].getAttackPower();
				if (atk0 >= atk1)
				{
					sorted_unit.Insert(j, i);
					break;
				}

				// 만약 마지막 비교에서 여전히 낮을 경우~
				if (j + 1 >= sorted_unit.Count)
				{
					sorted_unit.Add(i);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Same insertion scheme, ordered by puzzle turns from highest to lowest.
	/// </summary>
	void sortByTurn()
	{
		sorted_unit.Add(0);
		int t0, t1;

		for (int i = 1; i < total_hero; i++)
		{
			t0 = hero_list[i].getPuzzleTurn();

			for (int j = 0; j < sorted_unit.Count; j++)
			{
				t1 = hero_list[sorted_unit[j]].getPuzzleTurn();
				if (t0 >= t1)
				{
					sorted_unit.Insert(j, i);
					break;
				}

				// 만약 마지막 비교에서 여전히 낮을 경우~
				if (j + 1 >= sorted_unit.Count)
				{
					sorted_unit.Add(i);
					break;
				}
			}
		}
	}
}
