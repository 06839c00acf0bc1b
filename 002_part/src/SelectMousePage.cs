/*
 * Runs a deck-building page: up to four chosen units sit in a deck row with summed stats, and the
 * unchosen inventory units fill a sortable grid of ten cells. Start loads textures, lays out every
 * cell rect, totals the deck stats into digit lists and runs the first sort. Update turns touch or
 * mouse input into phases for doTouchSelect, a press/hold/drag/drop state machine that swaps units
 * through MouseInventory and opens the stats page on a tap. After each drop a ghost icon glides
 * back for BOUNCE_TIME while input is skipped. Swaps refresh the cached digits and cell data
 * through updateSelectUnit and updateUnit, and draw repaints everything from those caches each
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectMousePage:BodyPage
{
	/// <summary>
	/// Caps the deck row at four slots; draw also uses it to decide where the dark placeholder
	/// cells begin.
	/// </summary>
	private const int MAX_SLOT		= 4;
	/// <summary>
	/// Sort modes, cycled in order by nextSort; after SORT_TURN it wraps back to SORT_LV.
	/// </summary>
	private const int SORT_LV		= 0;
	private const int SORT_HP		= 1;
	private const int SORT_ATK		= 2;
	private const int SORT_TURN		= 3;
	
	/// <summary>
	/// Read once in Start: when true the page builds an OK button and then clears the flag, so it
	/// must be set again before each new page's Start.
	/// </summary>
	public static bool showOKButton = false;
	/// <summary>
	/// Serves both as the bounce-back duration and as the hold time needed before a press turns
	/// into a drag.
	/// </summary>
	private const float BOUNCE_TIME = 0.2f;
	
	private Texture2D select_mouse_dlg_bg;
	private Texture2D deck_bg;
	private Texture2D leader_txt;		
	private Texture2D lv_bg;
	private Texture2D sorting_bg;
	private Texture2D sort_btn;		
	private Texture2D sort_lv_btn;
	private Texture2D sort_hp_btn;
	private Texture2D sort_atk_btn;		
	private Texture2D sort_turn_btn;
	private Texture2D energy_bar;
	private Texture2D max_tex;
	private Texture2D ok_btn;
	
	private AniButton ok_button;
	
	/// <summary>
	/// One entry per deck slot; only the first min(total_unit, MAX_SLOT) entries are allocated, the
	/// rest stay null.
	/// </summary>
	private MousePageData[] udata;
	/// <summary>
	/// Ten grid cells in two rows of five; the index is the grid position, not the inventory index.
	/// </summary>
	private MousePageData[] all_udata;
	private MousePageData[] empty_udata;

	private Rect leader_txt_rec;
	private Rect group_bg_rect;	
	private Rect deck_btn_rec;
	private Rect energy_bar_rect;		
	private Rect deck_bg_rect;
	
	/// <summary>
	/// Totals turned into digit lists by calDigit so drawNumber can paint them.
	/// </summary>
	private List<int> exp;
	private List<int> en;
	private List<int> turn;
	private List<int> atk;
	private List<int> def;
	private List<int> hp;	
	private List<int> agi;
	private List<int> atkn;

	/// <summary>
	/// Inventory indices of unselected units in the current sort order; entry i is drawn in cell
	/// all_udata[i].
	/// </summary>
	private List<int> sorted_unit;
	private int total_unit;
	/// <summary>
	/// Starts at -1 so the first nextSort call in Start lands on SORT_LV.
	/// </summary>
	private int sort_idx = -1;
	
	/// <summary>
	/// Drag state: holdSelected is true when the press began on a deck slot, drag_sidx is that slot
	/// or grid position, drag_uidx is the held unit's inventory index (-1 for none).
	/// </summary>
	private bool isHold;
	private bool isDrag;
	private bool isBounce;
	private bool holdSelected;
	private int drag_uidx = -1;
	private int drag_sidx = -1;
	private Vector2 drag_pos;
	/// <summary>
	/// Bounce ghost position in GUI coordinates, with y growing downward.
	/// </summary>
	private Vector2 bounce_pos = new Vector2();
	private Vector2 bounce_speed = new Vector2();
	
	private float bounce_timer;
	private float hold_timer;
	/// <summary>
	/// Top offsets of the deck row and of the grid; the cell rects and level labels are placed
	/// relative to them.
	/// </summary>
	private float deck_start_y = 175.0f;
	private float select_start_y = 440.0f;
			
	private Texture2D current_sort_tex;

	void Start () {
		
		init();
		
		// Cached once; every later loop assumes the inventory count does not change while the page
		// is open.
		total_unit = MouseInventory.inst.totalUnit();
		
		select_mouse_dlg_bg = Resources.Load("GUIs/title/backgrounds/mouse_dlg_bg") as Texture2D;
		deck_bg = Resources.Load("GUIs/title/backgrounds/deck_bg") as Texture2D;
		leader_txt = Resources.Load("GUIs/title/txt/leader_txt") as Texture2D;
		lv_bg = Resources.Load("GUIs/title/backgrounds/lv_bg") as Texture2D;
		sort_btn = Resources.Load("GUIs/title/buttons/sort_btn") as Texture2D;
		sorting_bg = Resources.Load("GUIs/title/backgrounds/sorting_bg") as Texture2D;
		sort_lv_btn = Resources.Load("GUIs/title/buttons/sort_lv_btn") as Texture2D;
		sort_hp_btn = Resources.Load("GUIs/title/buttons/sort_hp_btn") as Texture2D;
		sort_atk_btn = Resources.Load("GUIs/title/buttons/sort_atk_btn") as Texture2D;
		sort_turn_btn = Resources.Load("GUIs/title/buttons/sort_turn_btn") as Texture2D;
		energy_bar = Resources.Load("GUIs/title/backgrounds/energy_bar") as Texture2D;
		max_tex = Resources.Load("GUIs/title/txt/max_txt") as Texture2D;
		
		if(showOKButton){
			ok_btn = Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D;
			ok_button = new AniButton();
			// The button is anchored to the bottom of the page height ht, 114 units above the
			// edge.
			ok_button.init(ok_btn, new Rect(35, ht - ok_btn.height - 114, ok_btn.width, ok_btn.height), sdp);
			showOKButton = false;
		}
		
		udata = new MousePageData[MAX_SLOT];
		all_udata = new MousePageData[10];
		
		MouseUnit unit;

		// Running sums over the filled deck slots, converted to digit lists after the loops.
		float ahitMax = 0;
		float defTotal = 0;
		float hpMax = 0;
		
		int totalTime = 0;
		int	totalEnergy = 0;
		int	totalAgility = 0;
		int totalAhit = 0;
		
		float sx = 34;

		// For example 2 units give 2 slots and 7 units give 4.
		int mouse_count = (total_unit > MAX_SLOT) ? MAX_SLOT : total_unit;
		for (int i=0; i <mouse_count; i++) {
			udata[i] = new MousePageData();
			// Slots are 148 apart from x = 34, so slot 2 starts at 330.
			float offsetx = sx + 148*i;
			udata[i].ico_rect = fixSize(offsetx, 100+deck_start_y, 128, 128);
			udata[i].element_rect = fixSize(offsetx, 180+deck_start_y, 48, 48);
			udata[i].lv_turn_rect = fixSize(offsetx+18, 228+deck_start_y+2, 92, 26);
			udata[i].lv_num_x = offsetx + 17.5f + 66;
			
			unit = MouseInventory.inst.getSelectedMouse(i);
			// An empty slot keeps default cell data and adds nothing to the totals.
			if (unit != null){
				udata[i].lv = calDigit(unit.level + 1);
				
				int turn = MouseInventory.inst.getTurns(i);

				ahitMax += MouseInventory.inst.getAttackPower(i);
				totalAhit += unit.getAttackTime();
				defTotal += MouseInventory.inst.getDef(i);
				hpMax += MouseInventory.inst.getMaxHP(i);
				
				totalTime += turn;
				totalEnergy += MouseInventory.inst.getEnergy(i);
				totalAgility += MouseInventory.inst.getAgility(i);
				
				udata[i].unit_element = MouseInventory.inst.getSelectedMouseData(i).element;

				udata[i].isLevelMax = unit.isLevelMax();
			}
		}
		
		leader_txt_rec = fixSize(sx, 100.0f+deck_start_y, 132, 45);
		deck_bg_rect = fixSize(0, 100.0f+deck_start_y+2, 640, 158);	
		group_bg_rect = fixSize((wt-614)*0.5f, 146, 614, 130);		
		sorted_unit = new List<int>();
		
		for (int i=0; i < all_udata.Length; i++) {
			// Five cells per row, 128 wide; i = 7 gives x = 256 and py = 170, the third cell of
			// the second row.
			float x = (128 * ((i < 5) ? i : i - 5));
			float py = (i < 5) ? 0 : 170;
			all_udata[i] = new MousePageData();
			all_udata[i].ico_rect = fixSize(x, select_start_y+py, 128, 128);
			all_udata[i].element_rect = fixSize(x, select_start_y+80+py, 48, 48);
			all_udata[i].lv_turn_rect = fixSize(x+18, select_start_y+128+py, 92, 26);
			all_udata[i].lv_num_x = x + 17.5f + 66;
			
			if(i < total_unit){
				unit = MouseInventory.inst.getMouseUnit(i);		
				all_udata[i].unit_element = MouseInventory.inst.getMouseData(i).element;
				all_udata[i].lv = calDigit(unit.level + 1);
				all_udata[i].isLevelMax = unit.isLevelMax();
				
			}else{
				all_udata[i].unit_element = MouseInventory.inst.getMouseData(0).element;
				all_udata[i].lv = calDigit(1);
			}
		}
						
		energy_bar_rect = fixSize((wt-387)*0.5f, 90, 387, 71);
		exp = calDigit(UserDataCtrl.getExp());		
		en = calDigit(totalEnergy);
		turn = calDigit(totalTime);
		// Attack and HP are multiplied by 10 before truncation, so 12.34 becomes 123.
		atk = calDigit((int)(ahitMax * 10));
		def = calDigit((int)defTotal);
		atkn = calDigit(totalAhit);
		hp = calDigit((int)(hpMax * 10));
		agi = calDigit(totalAgility);
		
		// An extra entry 14 follows the turn digits; updateSelectUnit appends it too, so the list
		// keeps the same shape.
		turn.Add(14);
		// Must come after the cell loop, because it fills sorted_unit and updateUnit writes into
		// all_udata.
		nextSort();	

		isLoading = false;
	}
	
	void Update () {
		if (ok_button != null) {
			ok_button.process(0);
			// isClick is cleared after handling so one click leads to only one backPage.
			if (ok_button.isClick){
				TitleSceneCtrl.inst.backPage();
				ok_button.isClick = false;
			}
		}
	
		// While the ghost glides back, its position moves linearly; once BOUNCE_TIME passes the
		// drag index is cleared, and the early return skips input until then.
		if (isBounce){
			bounce_timer += Time.deltaTime;
			bounce_pos += Time.deltaTime * bounce_speed;
			if (bounce_timer >= BOUNCE_TIME){
				bounce_timer = 0;
				drag_uidx = -1;
				isBounce = false;
			}
			return;
		}
		
		// On mobile every touch is processed; elsewhere the left button maps to Began on its press
		// frame, Moved while held and Ended on release.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
			int touchCount = Input.touchCount;
			if (touchCount >0){
				for(int i = 0; i<touchCount; i++){
					Touch touch = Input.GetTouch(i);
					Vector2 touchPos = touch.position;				
					doTouchSelect(touchPos, touch.phase);
				}					
			}
		}else {
			bool mouseDown = Input.GetMouseButtonDown(0);
			if (Input.GetMouseButtonUp(0)){
				Vector2 mpos = (Vector2)Input.mousePosition;					
				doTouchSelect(mpos, TouchPhase.Ended);					
			}else if (Input.GetMouseButton(0)){
				Vector2 mpos = (Vector2)Input.mousePosition;
				doTouchSelect(mpos, (mouseDown)? TouchPhase.Began : TouchPhase.Moved);									
			}	
		}
	}
	
	/// <summary>
	/// touch is in screen coordinates with y growing upward; hitTest flips the GUI rects to match.
	/// </summary>
	private void doTouchSelect(Vector2 touch, TouchPhase phase){
		if (ok_button != null) {
			ok_button.doTouchSelect(touch, phase);
		}
		
		int mouse_count = (total_unit > MAX_SLOT) ? MAX_SLOT : total_unit;
		switch (phase){
		case TouchPhase.Began:
			// Began: a hit on a deck slot or a grid cell records where the press started and which
			// unit it holds.
			for (int i = 0; i < mouse_count; i++) {
				if (hitTest(udata[i].ico_rect, touch)){
					holdSelected = true;
					isHold = true;
					drag_sidx = i;
					drag_uidx = MouseInventory.inst.getSelectedMouseIndex(i);
				}
			}
			for (int i = 0; i < sorted_unit.Count; i++) {
				int table_index = sorted_unit[i];
				if (hitTest(all_udata[i].ico_rect, touch)){
					holdSelected = false;
					isHold = true;
					drag_sidx = i;
					drag_uidx = sorted_unit[i];
				}
			}
			break;
		case TouchPhase.Moved:
			// hold_timer grows only on Moved frames; once it exceeds BOUNCE_TIME the press becomes
			// a drag and drag_pos follows the touch, so a quick tap never drags.
			if (isHold){
				hold_timer += Time.deltaTime;
				if (hold_timer > BOUNCE_TIME){
					drag_pos = touch;
					isDrag = true;
				}
			}
			break;
		case TouchPhase.Ended:
			if (isDrag){
				if (holdSelected){
					bool swaped = false;
					// Deck to deck: the two slots swap, and drag_uidx becomes the unit that was in
					// the target slot, because the bounce flies to slot drag_sidx where that unit
					// now sits.
					for (int i = 0; i < mouse_count ; i++) {
						if (drag_sidx != i){
							int temp_idx = MouseInventory.inst.getSelectedMouseIndex(i);
							if (hitTest(udata[i].ico_rect, touch)){
								TutorialCtrl.OnWorkDone(3);
								csound.SeReq(17);
								MouseInventory.inst.swapSelect(i, drag_sidx);
								drag_uidx = temp_idx;
								swaped = true;
								updateSelectUnit();
								break;
							}
						}
					}
					// Deck to grid: the grid cell takes the dragged unit, the grid unit goes into
					// the deck slot, and the displaced grid unit is the one that bounces back.
					if (!swaped){
						for (int i = 0; i < sorted_unit.Count; i++) {
							if (hitTest(all_udata[i].ico_rect, touch)){
								csound.SeReq(17);
								int temp = sorted_unit[i];
								sorted_unit[i] = drag_uidx;
								drag_uidx = temp;
								MouseInventory.inst.insertMouse(drag_sidx, temp);
								updateSelectUnit();
								updateUnit();
								break;
							}
						}
					}
				}else{
					// Grid to deck: the grid cell receives the unit that sat in deck slot i, the
					// dragged unit is inserted at slot i, and the displaced unit bounces to the
					// grid cell.
					for (int i = 0; i < mouse_count ; i++) {
						if (hitTest(udata[i].ico_rect, touch)){
							TutorialCtrl.OnWorkDone(2);
							csound.SeReq(17);
							int temp = drag_uidx;
							drag_uidx = MouseInventory.inst.getSelectedMouseIndex(i);
							sorted_unit[drag_sidx] = drag_uidx;
							MouseInventory.inst.insertMouse(i, temp);
							updateSelectUnit();
							updateUnit();
							break;
						}							
					}					
				}
				// Flips y into GUI coordinates and subtracts half the icon size (64/sdp) so the
				// ghost starts centred on the finger.
				float x = drag_pos.x - 64/sdp;
				float y = Screen.height - drag_pos.y - 64/sdp;
				
				bounce_pos = new Vector2(x,y);
				
				// Speed is distance over BOUNCE_TIME so the ghost reaches the source cell's corner
				// exactly when the bounce ends; 100 units away gives 500 per second. A drop on no
				// target still bounces the dragged unit home.
				if (holdSelected){
					bounce_speed.x = (udata[drag_sidx].ico_rect.x - x) / BOUNCE_TIME;
					bounce_speed.y = (udata[drag_sidx].ico_rect.y - y) / BOUNCE_TIME;
				}else{
					bounce_speed.x = (all_udata[drag_sidx].ico_rect.x - x) / BOUNCE_TIME;
					bounce_speed.y = (all_udata[drag_sidx].ico_rect.y - y) / BOUNCE_TIME;
				}
				
				isBounce = true;
				
			}else if (isHold && UserDataCtrl.tutorialPhase != 20){
				if ( (holdSelected && hitTest(udata[drag_sidx].ico_rect, touch)) || (!holdSelected && hitTest(all_udata[drag_sidx].ico_rect, touch)) ){
					csound.SeReq(9);
					TitleSceneCtrl.inst.setBackPage(PAGE_INDEX.MOUSE_STAT, PAGE_INDEX.SELECT_MOUSE);
					TitleSceneCtrl.inst.changePage(PAGE_INDEX.MOUSE_STAT);
					TitleSceneCtrl.inst.selected_unit = drag_uidx;
					return;
				}
			}
			
			// Hold state is cleared after every release that does not open the stats page.
			hold_timer	= 0;
			isHold 		= false;
			isDrag 		= false;
			break;
		}
	}
	
	/// <summary>
	/// rec is in GUI coordinates and pos in screen coordinates, so the y bounds are flipped; edges
	/// count as hits. With Screen.height 960 and a rect at y 100, height 128, pos.y must lie in
	/// 732..860.
	/// </summary>
	private bool hitTest(Rect rec, Vector2 pos){
		return (pos.x >= rec.x && pos.x <= rec.x + rec.width && pos.y >= Screen.height - (rec.y + rec.height) &&	pos.y <= Screen.height - rec.y);
	}
	
	/// <summary>
	/// Paints five groups: stats panel, deck row, first grid row, second grid row with
	/// placeholders, and sort bar; drag and bounce ghosts are drawn last, outside any group.
	/// </summary>
	public override void draw (float alpha)
	{
		GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);	
		GUI.BeginGroup(grp_rect[0]);
		GUI.DrawTexture(group_bg_rect, select_mouse_dlg_bg);
		GUI.DrawTexture(energy_bar_rect, energy_bar);
		// The energy total is tinted red; the other totals are drawn in white.
		GUI.color = new Color(1.0f, 0f, 0.0f, alpha);
		drawNumber(415+25, 100+6+6, 0.8f, en, 0);
		GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
		drawNumber(200+60, 130+30+6, 0.8f, atk, 0);
		drawNumber(510+40, 130+30+6, 0.8f, atkn, 0);	
		drawNumber(200+60, 150+60+12, 0.8f, hp, 0);
		drawNumber(510+40, 150+60+12, 0.8f, agi, 0);
		
		GUI.EndGroup();
		
		GUI.BeginGroup (grp_rect[1]);
		GUI.DrawTexture(deck_bg_rect, deck_bg);
		
		int mouse_count = (total_unit > 4) ? 4 : total_unit;
		for (int i=0; i<mouse_count; i++) {
			drawSelectUnit(i);
		}

		GUI.DrawTexture(leader_txt_rec, leader_txt);		
		GUI.EndGroup();
		
		GUI.BeginGroup(grp_rect[2]);		
		// The first five sorted units go in one group and the rest in the next, each using the
		// cell rect of its list position.
		for (int i = 0; i<5; i++) {		
			if (i + 1 > sorted_unit.Count)
				break;
			drawUnit(i, sorted_unit[i], alpha);
		}
		GUI.EndGroup();
		
		GUI.BeginGroup(grp_rect[3]);		
		for (int i=5; i < sorted_unit.Count; i ++){			
			drawUnit(i, sorted_unit[i], alpha);					
		}
		
		GUI.color = new Color(0f, 0f, 0f, alpha);
		// Dark placeholder icons fill cells from total_unit - MAX_SLOT onward, clamped to 0; 7
		// units darken cells 3 to 9.
		int stx = total_unit - MAX_SLOT;
		if (stx < 0) stx = 0;
		for (int i=stx; i<all_udata.Length; i++) {
			GUI.DrawTexture(all_udata[i].ico_rect, MouseResCtrl.inst.getMouseIcon(0));
			GUI.DrawTexture(all_udata[i].element_rect, MouseResCtrl.inst.getElementIcon(0));
			GUI.DrawTexture(all_udata[i].lv_turn_rect, lv_bg);
			
		}
		
		GUI.color = new Color(1f, 1f, 1f, alpha);
		GUI.EndGroup();
		
		GUI.BeginGroup (grp_rect[4]);		
		GUI.DrawTexture(fixSize(294, ht-180-10, 332, 78), sorting_bg);
		if (doPicButton(fixSize(462, ht-180-10+11, 133,56), sort_btn, true)){
			csound.SeReq(14);
			nextSort();
		}
		if (current_sort_tex != null){
			// Centres the current sort label in the 133-wide button area, shifted 8 to the left.
			float x = (462 + (133-current_sort_tex.width)*0.5f);
			GUI.DrawTexture(fixSize(x-8, ht-168, current_sort_tex.width, current_sort_tex.height), current_sort_tex);
		}
		if (ok_button != null){
			ok_button.draw();
		}
		GUI.EndGroup();
		
		// The dragged unit is drawn at 75% opacity under the finger.
		if (isDrag && drag_uidx < total_unit){
			int dataIndex = MouseInventory.inst.getDataIndex(drag_uidx);
			float x = drag_pos.x - 64/sdp;
			float y = Screen.height - drag_pos.y - 64/sdp;
			GUI.color = new Color(1f, 1f, 1f, 0.75f);
			GUI.DrawTexture(new Rect(x, y, 128/sdp, 128/sdp), MouseResCtrl.inst.getMouseIcon(dataIndex));
		}		
		
		if (isBounce){
			int dataIndex = MouseInventory.inst.getDataIndex(drag_uidx);
			float x = bounce_pos.x;
			float y = bounce_pos.y;
			GUI.color = new Color(1f, 1f, 1f, 0.75f);
			GUI.DrawTexture(new Rect(x, y, 128/sdp, 128/sdp), MouseResCtrl.inst.getMouseIcon(dataIndex));

		}				
	}
	
	/// <summary>
	/// The dragged unit's own slot is painted black while it moves or bounces; max-level units show
	/// the MAX label instead of a level number.
	/// </summary>
	private void drawSelectUnit(int idx){
		MouseUnit unit = MouseInventory.inst.getSelectedMouse(idx);
		if (unit == null || idx >= udata.Length)
			return;
		
		int selUnitIdx = MouseInventory.inst.getSelectedMouseIndex(idx);
		
		if (isBounce || isDrag){
			if (drag_uidx == selUnitIdx){
				GUI.color = new Color(0, 0, 0, 1);
			}
		}
		GUI.DrawTexture(udata[idx].ico_rect, MouseResCtrl.inst.getMouseIcon(unit.data_idx));
		GUI.DrawTexture(udata[idx].element_rect, MouseResCtrl.inst.getElementIcon(udata[idx].unit_element));
		
		if (isBounce || isDrag){
			if (drag_uidx == selUnitIdx){
				GUI.color = new Color(1, 1, 1, 1);
			}
		}
		GUI.DrawTexture(udata[idx].lv_turn_rect, lv_bg);
		
		
		if(udata[idx].isLevelMax){
			GUI.DrawTexture(fixSize((udata[idx].lv_num_x - 22),  235 + deck_start_y , 26 + 17.8f, 10 + 7.4f), max_tex);	
		}else{
			drawNumber(udata[idx].lv_num_x, 230+deck_start_y+2, 0.6f, udata[idx].lv, 0);
		}
	
	}
	
	/// <summary>
	/// idx is the grid position and uidx the inventory index; units already in the deck are dimmed
	/// to a quarter grey, and colour is reset afterward.
	/// </summary>
	private void drawUnit(int idx, int uidx, float alpha){
	
		if (isBounce || isDrag){
			if (drag_uidx == uidx){
				GUI.color = new Color(0, 0, 0, alpha);
			}
		}
		
		int unit_index = MouseInventory.inst.getDataIndex(uidx);
		if (MouseInventory.inst.findSelect(uidx)){
			GUI.color = new Color(0.25f, 0.25f, 0.25f, alpha);
		}
		
		GUI.DrawTexture(all_udata[idx].ico_rect, MouseResCtrl.inst.getMouseIcon(unit_index));
		GUI.DrawTexture(all_udata[idx].element_rect, MouseResCtrl.inst.getElementIcon(all_udata[idx].unit_element));
		
		
		if (isBounce || isDrag){
			if (drag_uidx == uidx){
				GUI.color = new Color(1, 1, 1, alpha);
			}
		}
		GUI.DrawTexture(all_udata[idx].lv_turn_rect, lv_bg);		

		// Level labels sit lower for the second row.
		float c = (idx < 5) ? 108 : 278;
		c += select_start_y;

		if (all_udata[idx].isLevelMax){
			GUI.DrawTexture(fixSize((all_udata[idx].lv_num_x - 22), c+26, 26 + 17.8f, 10+7.4f), max_tex);	
		}else{
			drawNumber(all_udata[idx].lv_num_x, c+22, 0.6f, all_udata[idx].lv, 0);
		}
		
		if (MouseInventory.inst.findSelect(uidx)){
			GUI.color = new Color(1f, 1f, 1f, alpha);
		}
	}
	
	/// <summary>
	/// Recomputes deck totals and slot data after a swap; it expects a unit in each of the first
	/// mouse_count slots.
	/// </summary>
	private void updateSelectUnit(){
		float ahitMax   = 0;
		float defTotal  = 0;
		float hpMax	    = 0;
		int	  totalTime = 0;
		int	  totalAhit = 0;
		int	  totalAgility = 0;
		int	  totalEnergy = 0;
        MouseUnit unit;
        int mouse_count = (total_unit > MAX_SLOT)?MAX_SLOT : total_unit;
		for (int i = 0; i < mouse_count ; i++) {
            unit = MouseInventory.inst.getSelectedMouse(i);
            udata[i].unit_element = MouseInventory.inst.getSelectedMouseData(i).element;
			udata[i].lv = calDigit(unit.level + 1);
			udata[i].isLevelMax = unit.isLevelMax();
			
			ahitMax += MouseInventory.inst.getAttackPower(i);
			defTotal += MouseInventory.inst.getDef(i);
			hpMax += MouseInventory.inst.getMaxHP(i);
			totalTime += MouseInventory.inst.getTurns(i);
			totalEnergy += MouseInventory.inst.getEnergy(i);
			totalAhit += unit.getAttackTime();
			totalAgility += MouseInventory.inst.getAgility(i);
		}
		
		turn = calDigit(totalTime);
		atk = calDigit( (int)(ahitMax * 10));
		def = calDigit((int)defTotal);
		hp = calDigit( (int)(hpMax * 10) );
		atkn = calDigit(totalAhit);
		agi = calDigit(totalAgility);
		en = calDigit(totalEnergy);				
		turn.Add(14);
	}
	
	/// <summary>
	/// Rewrites cell data for each sorted position; cells past sorted_unit.Count keep their
	/// previous values.
	/// </summary>
	private void updateUnit(){
		for (int i = 0; i < sorted_unit.Count; i++) {
			int idx = sorted_unit[i];
			MouseUnit unit = MouseInventory.inst.getMouseUnit(idx);
			all_udata[i].unit_element = MouseInventory.inst.getMouseData(idx).element;
			all_udata[i].lv = calDigit(unit.level + 1);
			
			all_udata[i].isLevelMax = unit.isLevelMax();
		}
	}
	
	/// <summary>
	/// Advances the sort mode, rebuilds sorted_unit from scratch and refreshes the cells.
	/// </summary>
	private void nextSort(){
		sort_idx++;

		if (sort_idx > SORT_TURN)
			sort_idx  = SORT_LV;
		
		sorted_unit.Clear();		
		switch (sort_idx){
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
		
		updateUnit();
	}
	
	/// <summary>
	/// Insertion sort by level, highest first, skipping deck units: each unit goes before the first
	/// entry with a lower level, so ties keep inventory order; levels 3, 5, 3 at indices 0, 1, 2
	/// give [1, 0, 2].
	/// </summary>
	private void sortByLV(){		
		for (int i=0; i < total_unit; i++) {
			MouseUnit unit = MouseInventory.inst.getMouseUnit(i);
			if (unit.isSelected) continue;
			
			if (sorted_unit.Count == 0){
				sorted_unit.Add (i);
			}else{
				int min_lv = unit.level;
				for (int j = 0; j< sorted_unit.Count; j++) {
					int idx = sorted_unit[j];
					unit = MouseInventory.inst.getMouseUnit(idx);
					if (unit.level < min_lv){
						sorted_unit.Insert(j, i);
						break;
					}else if (j == sorted_unit.Count - 1){
						sorted_unit.Add(i);
						break;
					}
				}				
			}
		}
	}
	
	/// <summary>
	/// Same insertion as sortByLV, keyed on max HP at each unit's current level.
	/// </summary>
	private void sortByHP(){
		for (int i=0; i < total_unit; i++) {
			MouseUnit unit = MouseInventory.inst.getMouseUnit(i);
			if (unit.isSelected) continue;
			
			if (sorted_unit.Count == 0){
				sorted_unit.Add (i);
			}else{
				MouseData mdata = MouseInventory.inst.getMouseData(i);
				float min_hp = mdata.getMaxHP(unit.level);
				for (int j = 0; j< sorted_unit.Count; j++) {
					int idx = sorted_unit[j];
					unit = MouseInventory.inst.getMouseUnit(idx);
					mdata = MouseInventory.inst.getMouseData(idx);	
					if (mdata.getMaxHP(unit.level) < min_hp){
						sorted_unit.Insert(j, i);
						break;
					}else if (j == sorted_unit.Count - 1){
						sorted_unit.Add(i);
						break;
					}
				}				
			}
		}	
	}
	
	/// <summary>
	/// Same insertion as sortByLV, keyed on attack power at each unit's current level.
	/// </summary>
	private void sortByATK(){
		for (int i=0; i < total_unit; i++) {
			MouseUnit unit = MouseInventory.inst.getMouseUnit(i);
			if (unit.isSelected) continue;
			
			if (sorted_unit.Count == 0){
				sorted_unit.Add (i);
			}else{
				MouseData mdata = MouseInventory.inst.getMouseData(i);				
				float min_atk = mdata.getAttackPower(unit.level);
				for (int j = 0; j< sorted_unit.Count; j++) {
					int idx = sorted_unit[j];
					unit = MouseInventory.inst.getMouseUnit(idx);
					mdata = MouseInventory.inst.getMouseData(idx);	
					
					if (mdata.getAttackPower(unit.level) < min_atk){
						sorted_unit.Insert(j, i);
						break;
					}else if (j == sorted_unit.Count - 1){
						sorted_unit.Add(i);
						break;
					}
				}				
			}
		}			
	}

	/// <summary>
	/// Same insertion as sortByLV, keyed on turn count at each unit's current level, largest first.
	/// </summary>
	private void sortByTurn(){
		for (int i=0; i < total_unit; i++) {
			MouseUnit unit = MouseInventory.inst.getMouseUnit(i);
			if (unit.isSelected) continue;
			
			if (sorted_unit.Count == 0){
				sorted_unit.Add (i);
			}else{
				MouseData mdata = MouseInventory.inst.getMouseData(i);			
				
				int min_turns = mdata.getTurns(unit.level);
				for (int j = 0; j< sorted_unit.Count; j++) {
					int idx = sorted_unit[j];
					unit = MouseInventory.inst.getMouseUnit(idx);
					mdata = MouseInventory.inst.getMouseData(idx);	
					
					if (mdata.getTurns(unit.level) < min_turns){
						sorted_unit.Insert(j, i);
						break;
					}else if (j == sorted_unit.Count - 1){
						sorted_unit.Add(i);
						break;
					}
				}				
			}
		}			
	}
}
