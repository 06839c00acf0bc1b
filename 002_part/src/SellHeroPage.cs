/*
 * Shows the player's heroes in a paged four-by-three grid, lets the player select several heroes,
 * and sells the selected ones for experience after a confirm dialog. Start loads textures, lays
 * out the twelve slot rectangles once, reads the hero list from HeroInventory and builds a sort
 * order. draw renders the slots through sorted_unit, and clicking an icon toggles that hero's
 * hero_list index in select_idx. Update routes touch or mouse input to whichever button set is
 * live, either the sell panel or the dialog, and opens the dialog only when something is selected.
 * After a sale, sellUnit reloads the list, returns to the first page and reruns the current sort,
 * because every stored index refers to the old list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SellHeroPage : BodyPage {
		/// <summary>
		/// Twelve slots per page, equal to HERO_PER_ROW times ROW_COUNT; page p shows overall
		/// sorted positions p*12 through p*12+11.
		/// </summary>
		private const int TOTAL_HERO_PER_PAGE = 12;
		private const int HERO_PER_ROW = 4;
		private const int ROW_COUNT = 3;
		/// <summary>
		/// Box capacity; Start replaces the default with UserDataCtrl.getHeroBoxMax, and draw stops
		/// adding rows once a row's first slot reaches it.
		/// </summary>
		private int max_hero = 8;
		/// <summary>
		/// Per-slot layout and display cache for the twelve on-screen positions, reused across
		/// pages and refilled by updatePage.
		/// </summary>
		private HeroPageData[] all_udata;
	private const float HERO_SELL_DIALOG_WIDTH = 603f;
	private const float HERO_SELL_DIALOG_HEIGHT = 204f;
		private float select_start_y = 120f;
		private List<HeroUnit> hero_list;
		private float hold_timer = 0f;
		private int active_count;
		/// <summary>
		/// Static, so the page index survives leaving and re-entering this page; sellUnit sets it
		/// back to 0.
		/// </summary>
		private static int current_page = 0;
		private int max_page;
		private int total_hero;
		
		private int total_cost;
		private bool openSellDialog = false;
		/// <summary>
		/// Selected heroes as hero_list indices, not slot numbers, kept in descending order by the
		/// insertion in drawUnit.
		/// </summary>
		private List<int> select_idx;

		private List<int> max_page_num;
		private List<int> page_num = null;
		private List<int> hero_count = null;
		private List<int> hero_box_max;
		private List<int> total_cost_d;
		private List<int> select_num;
		private List<int> hero_num;

		private const float ICON_SIZE = 112f;

		//sort
		private const int SORT_LV = 0, SORT_HP=1, SORT_ATK=2, SORT_TURN=3;
		/// <summary>
		/// Starts at -1 so the first nextSort call lands on SORT_LV.
		/// </summary>
		private int sort_idx = -1;
		/// <summary>
		/// Display order: sorted_unit[k] is the hero_list index shown at overall position k.
		/// </summary>
		private List<int> sorted_unit;

		private Texture2D lv_bg;
		private Texture2D page_num_bg;
		private Texture2D prev_page_btn;
		private Texture2D next_page_btn;
		private Texture2D blank_hero;
		private Texture2D icon_select;
		private Texture2D hero_sell_bg;
		private Texture2D sell_dialog_bg;
		private Texture2D sell_txt;
		private Texture2D select_num_txt;
		private Texture2D sell_num_txt;
		private Texture2D max_tex;
		private Texture2D current_sort_tex;
		private Texture2D sorting_bg;
		private Texture2D sort_btn;
		private Texture2D sort_lv_btn;
		private Texture2D sort_hp_btn;
		private Texture2D sort_atk_btn;
		private Texture2D sort_turn_btn;
		private Dictionary<MOTIVATION, Texture2D> motivation_tex;

		private Rect page_num_bg_rect;
		private Rect prev_page_btn_rect;
		private Rect next_page_btn_rect;
		private Rect hero_sell_bg_rect;
		private Rect sell_dialog_bg_rect;
		private Rect sell_txt_rect;

		private AniButton btn_select;
		private AniButton btn_clear;

		private AniButton cancel_btn;
		private AniButton ok_btn;

		private float tutorialTimer;
		
		// Use this for initialization
		void Start () {
			init();

			lv_bg = Resources.Load("GUIs/title/backgrounds/lv_bg") as Texture2D;
			page_num_bg = Resources.Load("GUIs/title/backgrounds/memo_page_num_bg") as Texture2D;
			prev_page_btn = Resources.Load("GUIs/title/buttons/prev_memo_page_btn") as Texture2D;
			next_page_btn = Resources.Load("GUIs/title/buttons/next_memo_page_btn") as Texture2D;
			blank_hero = Resources.Load("GUIs/title/icons/blank_hero") as Texture2D;
			icon_select = Resources.Load("GUIs/title/icons/icon_select") as Texture2D;
			hero_sell_bg = Resources.Load("GUIs/title/backgrounds/hero_sell_bg") as Texture2D;
			sell_dialog_bg = Resources.Load("GUIs/title/backgrounds/buy_item_dialog_bg") as Texture2D;
			sell_txt = Resources.Load("GUIs/title/txt/hero_sell_text") as Texture2D;
			select_num_txt = Resources.Load("GUIs/title/txt/select_number") as Texture2D;
			sell_num_txt = Resources.Load("GUIs/title/txt/sell_number") as Texture2D;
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

			// Last zero-based page index: with 25 heroes, (25-1)/12 = 2, so pages 0, 1 and 2
			// exist; 12 heroes gives only page 0.
			max_page = (hero_list.Count - 1) / TOTAL_HERO_PER_PAGE;
			max_page_num = calDigit(max_page + 1);
			page_num = calDigit(current_page + 1);

			// Number of filled slots on the first page; updatePage recomputes this for the current
			// page.
			active_count = (hero_list.Count > TOTAL_HERO_PER_PAGE) ? TOTAL_HERO_PER_PAGE : hero_list.Count;

			max_hero = UserDataCtrl.getHeroBoxMax();
			total_hero = HeroInventory.inst.getTotalHeroPerUnit();
			hero_count = calDigit(total_hero);
			hero_box_max = calDigit(max_hero);
			
			all_udata = new HeroPageData[TOTAL_HERO_PER_PAGE];
			// Equal gaps around four 112-wide icons: if wt were 640, init_x = (640-448)/5 = 38.4
			// and the columns start at 38.4, 188.8, 339.2 and 489.6.
			float init_x = (wt - ICON_SIZE*HERO_PER_ROW)/(HERO_PER_ROW+1), margin;
			float x, y;
			for(int i=0; i<TOTAL_HERO_PER_PAGE; ++i) {
				// margin holds the row number (0, 1 or 2), so rows sit 148 apart starting at
				// select_start_y + 50.
				margin = (i / HERO_PER_ROW);
				x = init_x + (init_x + ICON_SIZE) * (i % HERO_PER_ROW);
				y = select_start_y + 50f + margin * 148f;
				all_udata[i] = new HeroPageData();
				all_udata[i].ico_rect = fixSize (x, y, ICON_SIZE, ICON_SIZE);
				all_udata[i].element_rect = fixSize(x, y+70f, 36f, 36f);
				all_udata[i].lv_turn_rect = fixSize(x + 10f, y + ICON_SIZE + 2f, 92f, 26f);
				all_udata[i].lv_num_x = x + 10f + 66f;
				all_udata[i].mo_rect = fixSize(x + 80f, y, 63f, 50f);
			}

			hero_sell_bg_rect = fixSize((wt - HERO_SELL_DIALOG_WIDTH)*0.5f, select_start_y + 494f, HERO_SELL_DIALOG_WIDTH, HERO_SELL_DIALOG_HEIGHT);

			Texture2D btn_select_tex = Resources.Load("GUIs/title/buttons/btn_select") as Texture2D;
			Texture2D btn_clear_tex = Resources.Load("GUIs/title/buttons/btn_clear") as Texture2D;
			btn_select = new AniButton();
			btn_clear = new AniButton();
			// Both panel buttons are placed relative to the sell panel, 400 to the right of its
			// left edge after scaling back by sdp.
			btn_select.init(btn_select_tex, new Rect(hero_sell_bg_rect.x*sdp+400f, hero_sell_bg_rect.y*sdp+20f, 167f, 83f), sdp);
			btn_clear.init (btn_clear_tex, new Rect(hero_sell_bg_rect.x*sdp+400f, hero_sell_bg_rect.y*sdp+110f, 168f, 60f), sdp);
			
			//[ < ]  1 / 2    [ > ]
			float btn_init_y = ht - page_num_bg.height - 120f;
			float btn_init_x;
			
			// Horizontal space left after the counter box and both arrows; 45% becomes the left
			// margin and 5% each gap, which leaves 45% on the right so the row is centred.
			btn_init_x =  wt - page_num_bg.width - prev_page_btn.width - next_page_btn.width;
			float margin_size = btn_init_x * 0.45f;
			float btn_gap = btn_init_x * 0.05f;
			
			// Shifts the arrows down by half the height difference so they are vertically centred
			// on the counter box, whose own y subtracts the same offset again.
			btn_init_y = btn_init_y + (page_num_bg.height - prev_page_btn.height)*0.5f;
			prev_page_btn_rect = fixSize(margin_size, btn_init_y, prev_page_btn.width, prev_page_btn.height);
			
			btn_init_x = margin_size + prev_page_btn.width + btn_init_x * 0.05f;
			page_num_bg_rect = fixSize(btn_init_x, btn_init_y-(page_num_bg.height - prev_page_btn.height)*0.5f , page_num_bg.width, page_num_bg.height);
			
			btn_init_x = btn_init_x + page_num_bg.width + btn_gap;
			next_page_btn_rect = fixSize(btn_init_x, btn_init_y, next_page_btn.width, next_page_btn.height);

			select_idx = new List<int>();

			//sell dialog
			sell_dialog_bg_rect = fixSize(46, 240, 547, 518);
			sell_txt_rect = fixSize(89, 280, 462, 90);
			
			cancel_btn = new AniButton();
			ok_btn = new AniButton();
			cancel_btn.init(TitleResCtrl.inst.cancel_btn, new Rect(117.66f, 639f, 182, 75f), sdp);
			ok_btn.init(TitleResCtrl.inst.ok_btn, new Rect(351.33f, 640f, 181, 73f), sdp);
			
			sorted_unit = new List<int>();
			// nextSort moves sort_idx from -1 to SORT_LV, fills sorted_unit and refreshes the
			// slots; updateSellUnit then sets the initial zero totals.
			nextSort();
			updatePage();
			updateSellUnit();
			isLoading = false;
		}
		
		// Update is called once per frame
		void Update () {
			// Counts time spent on this page for the tutorial step in doTouchSelect.
			tutorialTimer += Time.deltaTime;

			btn_select.process(0);
			btn_clear.process(0);

			// The sell dialog opens only when at least one hero is selected; isClick is cleared by
			// hand so one click acts only once.
			if(btn_select.isClick) {
				if(select_idx.Count > 0)
					openSellDialog = true;
				btn_select.isClick = false;
			}
			else if(btn_clear.isClick) {
				select_idx.Clear();
				updateSellUnit();
				btn_clear.isClick = false;
			}
			
			// Dialog buttons are processed only while the dialog is open; OK plays sound 9, sells
			// and closes the dialog.
			if(openSellDialog) {
				cancel_btn.process(0);
				ok_btn.process(0);

				if(cancel_btn.isClick) {
					openSellDialog = false;
					cancel_btn.isClick = false;
				}
				else if(ok_btn.isClick) {
					csound.SeReq(9);
					sellUnit();
					openSellDialog = false;
					ok_btn.isClick = false;
				}
			}

			// On Android and iOS every active touch is forwarded with its own phase.
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				int count = Input.touchCount;
				if(count > 0) {
					for(int i=0; i<count; ++i) {
						Touch touch = Input.GetTouch(i);
						Vector2 position = touch.position;
						doTouchSelect(position, touch.phase);
					}
				}
			} else {
				// Mouse input is mapped onto touch phases: the press frame gives Began, later held
				// frames give Moved and the release frame gives Ended; is_pressed is read first
				// because GetMouseButton is also true on the press frame.
				bool is_pressed = Input.GetMouseButtonDown(0);
				if(Input.GetMouseButtonUp(0)) {
					Vector2 position = (Vector2)Input.mousePosition;
					doTouchSelect(position, TouchPhase.Ended);
				}
				else if (Input.GetMouseButton(0)) {
					Vector2 position = (Vector2)Input.mousePosition;
					doTouchSelect(position, is_pressed ? TouchPhase.Began : TouchPhase.Moved);
				}
			}
		}

		private void doTouchSelect(Vector2 touch, TouchPhase phase) {
			// In tutorial phase 7 all button input is swallowed; once 1.5 seconds have passed and
			// TutorialCtrl.worki is 7, a touch moves to the area select page and reports step 7
			// done.
			if(UserDataCtrl.tutorialPhase == 7) {
				if(tutorialTimer > 1.5f) {
					if(TutorialCtrl.worki == 7) {
						TitleSceneCtrl.inst.changePage(PAGE_INDEX.SELECT_AREA);
						TutorialCtrl.OnWorkDone(7);
					}
				}
				return;
			}
			// Only one button set receives input: the dialog's buttons while it is open, otherwise
			// the panel's Select and Clear.
			if(openSellDialog) {
				ok_btn.doTouchSelect (touch, phase);
				cancel_btn.doTouchSelect (touch, phase);
			} else {
				btn_select.doTouchSelect(touch, phase);
				btn_clear.doTouchSelect(touch, phase);
			}
		}

		/// <summary>
		/// GUI rects have y growing downward while touch and mouse positions grow upward, so the
		/// rect's vertical span is flipped against Screen.height before comparing.
		/// </summary>
		private bool hitTest(Rect rec, Vector2 pos) {
			return (pos.x >= rec.x && pos.x <= rec.x + rec.width 
			        && pos.y >= Screen.height - (rec.y + rec.height) && pos.y <= Screen.height-rec.y);
		}

		public override void draw (float alpha) {
			GUI.color = new Color(1f, 1f, 1f, alpha);
			GUI.BeginGroup(grp_rect[0]);
			// Sort header: pressing the sort button plays sound 14 and advances to the next of the
			// four orders.
			GUI.DrawTexture(fixSize(364f, 100f, 249f, 58.5f), sorting_bg);
			if(doPicButton(fixSize(492f, 108f, 99.75f, 42f), sort_btn, true)) {
				csound.SeReq(14);
				nextSort();
			}
			if(current_sort_tex != null) {
				//133
				float sx, sy;
				// Centres the 0.75-scaled label of the current order inside a 133-wide area
				// starting at x 470.
				sx = 470 + (133 - current_sort_tex.width*0.75f)*0.5f;
				sy = 118;
				GUI.DrawTexture(fixSize(sx, sy, current_sort_tex.width*0.75f, current_sort_tex.height*0.75f), current_sort_tex);
			}
			GUI.EndGroup();

			for(int i=0; i<ROW_COUNT; ++i) {
				// Rows past box capacity are not drawn: with max_hero 8 on page 0, rows start at 0
				// and 4, and the third row (8) breaks the loop.
				if(current_page*TOTAL_HERO_PER_PAGE + (i * HERO_PER_ROW) >= max_hero) break;
				GUI.BeginGroup(grp_rect[i]);
				for(int j=0; j<HERO_PER_ROW; ++j) {
					int idx = (i*HERO_PER_ROW+j);
					// idx is a slot number, and drawUnit maps it to a hero; slots past this page's
					// heroes show blank_hero.
					if(idx < active_count) {
						drawUnit(idx, alpha);
					}
					else {		//창고 기본칸
						GUI.DrawTexture(all_udata[idx].ico_rect, blank_hero);
					}
				}
				GUI.EndGroup();
			}
			
			GUI.BeginGroup(grp_rect[4]);
			GUI.DrawTexture(hero_sell_bg_rect, hero_sell_bg);
			// Panel totals: cost of the selection, number selected and total heroes.
			drawNumber(350f, 642f, 0.8f, total_cost_d, 0);
			drawNumber(350f, 698f, 0.8f, select_num, 0);
			drawNumber(350f, 752f, 0.8f, hero_num, 0);
			btn_select.draw();
			btn_clear.draw();
			
			// Arrows appear only when a neighbouring page exists; their last argument is false
			// while the dialog is open, as for the hero icons.
			if(current_page > 0 && doPicButton(prev_page_btn_rect, prev_page_btn, !openSellDialog)) {
				current_page--;
				updatePage();
			}
			if (current_page < max_page && doPicButton(next_page_btn_rect, next_page_btn, !openSellDialog)) {
				current_page++;
				updatePage();
			}
			GUI.DrawTexture(page_num_bg_rect, page_num_bg);
			// The counter box shows the hero count and the box capacity, with the second number 54
			// to the right of the first.
			float pcx = page_num_bg_rect.x*sdp + 148f;
			float pcy = page_num_bg_rect.y*sdp+16f;
			drawNumber(pcx, pcy, 0.6f, hero_count, 0);
			pcx += 54;
			drawNumber(pcx, pcy, 0.6f, hero_box_max, 0);
			GUI.EndGroup();

			if(openSellDialog) {
				drawSellDialog();
			}
		}

		private void drawUnit(int idx, float alpha) {
			// Slot idx maps to overall position page*12+idx, then through sorted_unit to a
			// hero_list index; selection is tracked by that hero_list index, so it still matches
			// after a page or sort change.
			int page_idx = current_page * TOTAL_HERO_PER_PAGE + idx;
			int sorted_unit_idx = sorted_unit[page_idx];
			int data_idx = hero_list[sorted_unit_idx].data_idx;
			bool isSelected = false; 
			for(int i=0; i<select_idx.Count; ++i) {
				if(select_idx[i] == sorted_unit_idx) {
					isSelected = true;
					break;
				}
			}
			// Selected heroes are drawn at half brightness until the colour is restored before the
			// select mark.
			if(isSelected)
				GUI.color = new Color(0.5f, 0.5f, 0.5f, alpha);
			if(doPicButton(all_udata[idx].ico_rect, MouseResCtrl.inst.getHeroIcon(data_idx), !openSellDialog)) {
				csound.SeReq(9);
				// A click toggles the hero: an existing entry is removed, otherwise the index is
				// inserted before the first smaller entry or appended, which keeps select_idx
				// descending; with [7,5,3], clicking 4 gives [7,5,4,3] and clicking 1 appends it.
				if(select_idx.Count == 0) {
					select_idx.Add(sorted_unit_idx);
				} else {
					bool selected = false;
					for(int i=0; i<select_idx.Count; ++i) {
						if(select_idx[i] == sorted_unit_idx) {
							select_idx.Remove(sorted_unit_idx);
							selected = true;
							break;
						}
					}
					if(!selected) {
						for(int i=0; i<select_idx.Count; ++i) {
							if(select_idx[i] < sorted_unit_idx) {
								select_idx.Insert(i, sorted_unit_idx);
								break;
							}
							if(i+1 >= select_idx.Count) {
								select_idx.Add(sorted_unit_idx);
								break;
							}
						}
					}
				}
				// Totals are recomputed after every toggle.
				updateSellUnit();
			}
			GUI.DrawTexture(all_udata[idx].mo_rect, all_udata[idx].mo_tex);
			GUI.DrawTexture(all_udata[idx].element_rect, MouseResCtrl.inst.getElementIcon(all_udata[idx].unit_element));
			if(isSelected) {
				GUI.color = new Color(1f, 1f, 1f, alpha);
				GUI.DrawTexture(new Rect(all_udata[idx].element_rect.x, all_udata[idx].ico_rect.y, 78f/sdp, 60f/sdp), icon_select);
			}
			GUI.DrawTexture(all_udata[idx].lv_turn_rect, lv_bg);
			float l_y = all_udata[idx].lv_turn_rect.y*sdp+2f;
			// Max-level heroes show max_tex instead of the level digits.
			if(all_udata[idx].isLevelMax) {
				GUI.DrawTexture(fixSize(all_udata[idx].lv_num_x-22, l_y+4f, 43.8f, 17.4f), max_tex);
			} else {
				drawNumber(all_udata[idx].lv_num_x, l_y, 0.6f, all_udata[idx].lv, 0);
			}
		}

		private void drawSellDialog() {
			// Dims everything below y 90 with a 75% opaque black layer before drawing the dialog.
			GUI.color = new Color(1f, 1f, 1f, 0.75f);
			GUI.DrawTexture(fixSize(0f, 90f, wt, ht-90f), TitleResCtrl.inst.black_bg);
			
			GUI.color = new Color(1f, 1f, 1f, 1f);
			GUI.BeginGroup(grp_rect[1]);
			GUI.DrawTexture(sell_dialog_bg_rect, sell_dialog_bg);

			GUI.DrawTexture(sell_txt_rect, sell_txt);
			GUI.DrawTexture(fixSize(150f, 440f, 115f, 35f), select_num_txt);
			// Selected count and sale total are drawn at 1.5 scale.
			drawNumber(480f, 426f, 1.5f, select_num, 1);

			GUI.DrawTexture(fixSize(150f, 540f, 167f, 35f), sell_num_txt);
			drawNumber(480f, 526f, 1.5f, total_cost_d, 1);
			
			cancel_btn.draw();
			ok_btn.draw();
			GUI.EndGroup();
		}

		private void sellUnit() {
			// Each selected hero gives experience equal to its cost and loses one from the
			// inventory amount of the hero index matching its unit index.
			for(int i=0; i<select_idx.Count; ++i) {
				int unit_idx = select_idx[i];
				UserDataCtrl.addExp(hero_list[unit_idx].getCost());
				int hero_idx = HeroInventory.inst.getHeroIndexByUnitIndex(unit_idx);
				HeroInventory.inst.addAmount(hero_idx, -1, true);
			}
			//0개가 된 영웅이 있을 수 있는 것 같다.. (근본적으로 처리하기 어려우니 여기에서 체크하자)
			HeroInventory.inst.checkHeroAmount();

			// hero_list is rebuilt, so every stored index (selection, sort order, page) is reset
			// rather than reused.
			select_idx.Clear();
			total_hero = HeroInventory.inst.getTotalHeroPerUnit();
			hero_list = HeroInventory.inst.getHeroListPerUnit();

			max_page = (hero_list.Count - 1) / TOTAL_HERO_PER_PAGE;
			current_page = 0;
			max_page_num = calDigit(max_page + 1);
			page_num = calDigit(current_page + 1);
			active_count = (hero_list.Count > TOTAL_HERO_PER_PAGE) ? TOTAL_HERO_PER_PAGE : hero_list.Count;
			hero_count = calDigit(total_hero);

			// Stepping back one before nextSort reruns the same order on the new list: 2 becomes 1
			// and nextSort returns it to 2, while 0 becomes -1 and comes back to 0.
			sort_idx--;
			nextSort();

			// nextSort has already refreshed the slots; updateSellUnit resets the totals for the
			// now empty selection and the new hero count.
			updatePage();
			updateSellUnit();
		}

		private void updatePage() {
			page_num = calDigit(current_page + 1);

			// Heroes remaining from this page onward, capped at 12: with 25 heroes, page 2 gets
			// 25-24 = 1 active slot.
			active_count = hero_list.Count - current_page * TOTAL_HERO_PER_PAGE;
			active_count = (active_count > TOTAL_HERO_PER_PAGE) ? TOTAL_HERO_PER_PAGE : active_count;
			for(int i=0; i<TOTAL_HERO_PER_PAGE; ++i) {
				if(i < active_count) {
					int page_idx = current_page * TOTAL_HERO_PER_PAGE + i;
					int sorted_unit_idx = sorted_unit[page_idx];
					all_udata[i].unit_element = hero_list[sorted_unit_idx].getElement();
					// The level is shown plus one, so a stored 0 reads as 1.
					all_udata[i].lv = calDigit(hero_list[sorted_unit_idx].level + 1);
					all_udata[i].isLevelMax = hero_list[sorted_unit_idx].isLevelMax();
					all_udata[i].mo_tex = motivation_tex[hero_list[sorted_unit_idx].cMotivation];
				}
				else {
					// Empty slots reset only element and level; they are drawn as blank_hero, and
					// their motivation texture is left as it was.
					all_udata[i].unit_element = 0;
					all_udata[i].lv = calDigit(1);
				}
			}
		}

		private void updateSellUnit() {
			// Sums getCost over the selection; sellUnit later grants these same amounts as
			// experience.
			total_cost = 0;
			for(int i=0; i<select_idx.Count; ++i) {
				total_cost += hero_list[select_idx[i]].getCost();
			}
			total_cost_d = calDigit(total_cost);
			select_num = calDigit(select_idx.Count);
			// hero_num is refreshed here as well, so the panel count follows a sale.
			hero_num = calDigit(total_hero);
		}

		private void nextSort() {
			++sort_idx;
			// Cycles through 0 to 3 and wraps: LV, HP, ATK, TURN, then LV again.
			if(sort_idx > 3) sort_idx = 0;
			// Each sort rebuilds sorted_unit from scratch.
			sorted_unit.Clear();
			switch(sort_idx) {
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
		/// Insertion sort by element group (data_idx % 3), higher group first, then by level,
		/// higher first; on a tie the newer index goes ahead. For example, data_idx 4 at level 5 is
		/// group 1 and data_idx 2 at level 1 is group 2, so the latter comes first.
		/// </summary>
		private void sortByLV() {
			MouseUnit new_unit, unit;
			int new_unit_element, unit_element;
			bool getMore = false;
			// Index 0 seeds the order; indices 1 to total_hero-1 are each inserted before the
			// first entry they rank at or above, otherwise appended.
			sorted_unit.Add(0);
			for(int i=1; i<total_hero; ++i) {
				new_unit = hero_list[i];
				new_unit_element = new_unit.data_idx % 3;
				for(int j=0; j<sorted_unit.Count; ++j) {
					unit = hero_list[sorted_unit[j]];
					unit_element = unit.data_idx % 3;
					if(new_unit_element > unit_element) getMore = true;
					else if(new_unit_element == unit_element) {
						if(new_unit.level >= unit.level)	getMore = true;
					}
					if(getMore) {
						sorted_unit.Insert(j, i);
						getMore = false;
						break;
					} else if(j+1 >= sorted_unit.Count) {
						sorted_unit.Add(i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Same insertion scheme ordered by getMaxHP, highest first; on equal values the later
		/// index goes in front.
		/// </summary>
		private void sortByHP() {
			sorted_unit.Add(0);
			float new_unit_m_hp, m_hp;
			for(int i=1; i<total_hero; ++i) {
				new_unit_m_hp = hero_list[i].getMaxHP();
				for(int j=0; j<sorted_unit.Count; ++j) {
					m_hp = hero_list[sorted_unit[j]].getMaxHP();
					if(new_unit_m_hp >= m_hp) {
						sorted_unit.Insert(j, i);
						break;
					} else if(j+1 >= sorted_unit.Count) {
						sorted_unit.Add(i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Insertion by getAttackPower, highest first, with ties handled as in sortByHP.
		/// </summary>
		private void sortByATK() {
			sorted_unit.Add(0);
			float new_unit_atk, atk;
			for(int i=1; i<total_hero; ++i) {
				new_unit_atk = hero_list[i].getAttackPower();
				for(int j=0; j<sorted_unit.Count; ++j) {
					atk = hero_list[sorted_unit[j]].getAttackPower();
					if(new_unit_atk >= atk) {
						sorted_unit.Insert(j, i);
						break;
					} else if(j+1 >= sorted_unit.Count) {
						sorted_unit.Add(i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Insertion by getPuzzleTurn, largest first, with ties handled as in sortByHP.
		/// </summary>
		private void sortByTurn() {
			sorted_unit.Add(0);
			int new_unit_t, t;
			for(int i=1; i<total_hero; ++i) {
				new_unit_t = hero_list[i].getPuzzleTurn();
				for(int j=0; j<sorted_unit.Count; ++j) {
					t = hero_list[sorted_unit[j]].getPuzzleTurn();
					if(new_unit_t >= t) {
						sorted_unit.Insert(j, i);
						break;
					} else if(j+1 >= sorted_unit.Count) {
						sorted_unit.Add(i);
						break;
					}
				}
			}
		}
}
