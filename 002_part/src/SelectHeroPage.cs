/*
 * Builds and runs a title-screen page for picking a hero: a scrollable list of hero rows, a button
 * that cycles the sort order, a skip button, and, when there are no heroes, a message with a
 * button to the gacha page. Start lays out all rectangles and picks the first sort. nextSort
 * rebuilds sorted_unit and then update caches each row's numbers and icons in hdata, which draw
 * reads every frame. Update and doTouchSelect turn touches or mouse input into scrolling and taps.
 * A tap selects a hero, going through a confirm dialog, a delay and optionally a cheese purchase
 * before SelectHeroConfirm switches to the setup page.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-row cache for the list. Rectangles come from Start, and the number lists and textures come
/// from update. The index is the sorted display position, not the inventory index.
/// </summary>
public class HeroDialogData
{
	public Rect dialog_rect;
	public Rect hero_icon_rect;
	public Rect hero_element_rect;
	public Rect hero_name_rect;
	public Rect mo_rect;
	public float atk_num_y;
	
	/// <summary>
	/// Each list holds the calDigit result for one stat, which drawNumber renders. The list fields
	/// are all replaced on every call to update.
	/// </summary>
	public List<int> lv;
	public List<int> en;
	public List<int> hp;
	public List<int> atk;
	public List<int> atkn;
	public List<int> turns;
	public List<int> amount;
	
	/// <summary>
	/// Motivation icon picked from the hero's current motivation in update.
	/// </summary>
	public Texture2D mo_tex;
	
	public bool isLevelMax;
}

/// <summary>
/// Draws in fixSize units inherited from BodyPage. The list content sits inside dialog_rect and is
/// shifted by dialog_y to scroll.
/// </summary>
public class SelectHeroPage : BodyPage
{
	private const int	HERO_DIALOG_BG_WIDTH		= 640;
	private const int	HERO_DIALOG_BG_HEIGHT		= 153;
	private const int	NO_HERO_DIALOG_WIDTH		= 606;
	private const int	NO_HERO_DIALOG_HEIGHT		= 157;
	
	private const int	HERO_LIST_IMG_WIDTH			= 609;
	private const int	HERO_LIST_IMG_HEIGHT		= 48;		
	
	// SORT
	private const int	SORT_LV						= 0;
	private const int	SORT_HP						= 1;
	private const int	SORT_ATK					= 2;
	private const int	SORT_TURN					= 3;
	private const int 	SORT_MOTIV					= 4;
	
	
	/// <summary>
	/// Taken once in Start. It decides between the no-hero layout (zero or less) and the list
	/// layout, and it bounds every loop over hdata and sorted_unit.
	/// </summary>
	private int		hero_count;
	
	/// <summary>
	/// Vertical offset added to the title, the no-hero dialog and the list top in Start.
	/// </summary>
	private	float	move_y		= 80.0f;
	
	private Rect	dialog_rect;
	private Rect	hero_dialog_rect;			// graphic rectangle
	private Rect	title_rect;
	private Rect	scrollview_bg_rect;
	private Rect	scrollview_btn_rect;
	private Rect	no_hero_dlg_rect;
	
	private HeroDialogData[]	hdata;
	
	
	/// <summary>
	/// sorted_unit[i] is the inventory index of the hero shown at row i. Its length always equals
	/// hero_count after a sort.
	/// </summary>
	private List<int>	sorted_unit;			// list of unit_idx for sorted
	
	private int		selected_uidx;			// selected unit_index
	
	/// <summary>
	/// Scroll offset of the list content. It stays between max_dialog_y (zero or negative) and 0,
	/// so 0 shows the first row at the top.
	/// </summary>
	private float	dialog_y		= 0.0f;		// scroll y position
	private float	max_y			= 1000.0f;	// max scrolling length
	/// <summary>
	/// Visible height minus content height. For example, 400 minus 1575 gives -1175, the lowest
	/// value dialog_y may take.
	/// </summary>
	private float	max_dialog_y;				// max_y of hero_dialog_rect;
	
	/// <summary>
	/// isHold is set when a drag starts on the list or on the scroll thumb, and is cleared on
	/// release.
	/// </summary>
	private bool	isHold				= false;
	private	bool	onClickHero			= false;
		
	/// <summary>
	/// Seconds a hero row has been held, counted in Update while onClickHero is set. It is compared
	/// against 0.8 on release to tell a tap from a hold.
	/// </summary>
	private float	push_timer			= 0.0f;
	private float	start_push			= 0.0f;
	private float	last_y				= 0.0f;
	/// <summary>
	/// Multiplier for drag distance: 1 when dragging the list, or a negative ratio when dragging
	/// the thumb.
	/// </summary>
	private float	scroll				= 1.0f;
	
	/************************************************************/
	
	private Texture2D	hero_list_img;
	private Texture2D	hero_dialog_bg;
	
	private Texture2D	scrollview_bg;
	private Texture2D	scrollview_btn;
	private float		scrollview_btn_scale = 1.0f;
	
	private Texture2D	no_hero_dlg;
	
	private Texture2D		max_tex;
	
	private Texture2D		current_sort_tex;
	private Texture2D		sorting_bg;
	private Texture2D		sort_btn;
	private Texture2D		sort_lv_btn;
	private Texture2D		sort_hp_btn;
	private Texture2D		sort_atk_btn;
	private Texture2D		sort_turn_btn;
	private Texture2D		sort_taichou_btn;
	
	//motivation
	private Texture2D		m_futsu;     // 普通
	private Texture2D		m_shindoi;   // 辛そう
	private Texture2D		m_tired;     // 疲れている
	private Texture2D		m_genki;     // 元気
	
	// arrow
	private Texture2D		arrow_up;	// arrow
	private Texture2D		arrow_down;	// arrow
	
	private float	default_x			= 0.0f;
	
	/// <summary>
	/// Index of the current sort, 0 to 4. Start sets it to 3 so that its first nextSort call lands
	/// on the motivation sort.
	/// </summary>
	private int		sort_idx			= -1;
	
	/**************************************************************/
	
	private	bool	hasHero				= true;
	
	private AniButton skip_btn;						// skip hero button
	private AniButton open_lab_btn;					// open lab button
	
	/// <summary>
	/// Row background tints for the two low-motivation states.
	/// </summary>
	private	Color	color_tired			= new Color(0.8f, 0.8f, 1.0f, 1.0f);
	private Color	color_shindoi		= new Color(0.6f, 0.6f, 0.8f, 1.0f);
	
	/// <summary>
	/// Countdown in seconds. When it reaches zero, Update calls SelectHeroConfirm, so the selection
	/// happens after a delay.
	/// </summary>
	private float	doSelectHeroConfirm	= 0.0f;
	
	private	bool	isDialog			= false;
	/// <summary>
	/// Countdown started by FeedCheese when cheese runs short. Update lowers it by 0.1 each frame,
	/// not by elapsed time.
	/// </summary>
	private float	timeGoCheeseShop	= 0.0f;
	
	//function
	
	void Start()
	{
		// The amount check runs before totalUnit is read, both here and for hero_count below.
		HeroInventory.inst.checkHeroAmount();

		// Kept at 5 or more. draw opens grp_rect by row index only below MAX_GROUP and also uses
		// fixed indices 0, 1, 2 and 4.
		MAX_GROUP	= HeroInventory.inst.totalUnit();
		if(MAX_GROUP < 5)
		{
			MAX_GROUP	= 5;
		}
		
		init();

		hasHero		= UserDataCtrl.AreaHasHero();

		hero_count	= HeroInventory.inst.totalUnit();
		
		hero_list_img	= Resources.Load("GUIs/title/img/hero_list") as Texture2D;
		max_tex			= Resources.Load("GUIs/title/txt/max_txt") as Texture2D;
		
		sort_btn		= Resources.Load("GUIs/title/buttons/sort_btn") as Texture2D;
		sorting_bg		= Resources.Load("GUIs/title/backgrounds/sorting_bg") as Texture2D;
		sort_lv_btn		= Resources.Load("GUIs/title/buttons/sort_lv_btn") as Texture2D;
		sort_hp_btn		= Resources.Load("GUIs/title/buttons/sort_hp_btn") as Texture2D;
		sort_atk_btn	= Resources.Load("GUIs/title/buttons/sort_atk_btn") as Texture2D;
		sort_turn_btn	= Resources.Load("GUIs/title/buttons/sort_turn_btn") as Texture2D;
		sort_taichou_btn= Resources.Load("GUIs/title/buttons/sort_taichou_btn") as Texture2D;
		
		Texture2D	sb_tex		= Resources.Load("GUIs/title/buttons/skip_hero_btn") as Texture2D;

		float	bx;
		float	by;
		
		// calculate fixed widget position
		bx = (wt - HERO_LIST_IMG_WIDTH) * 0.5f;
		by = 95.0f;
		
		title_rect	= fixSize(bx, by + move_y, HERO_LIST_IMG_WIDTH, HERO_LIST_IMG_HEIGHT);	// title_rect is fixed.
		
		by += HERO_LIST_IMG_HEIGHT;
		
		bx = (wt - sb_tex.width) * 0.5f;
		
		// With no heroes, the skip button sits below the no-hero dialog and the lab button. For
		// example, 100+80+48+131+40 = 399, +157+40 = 596, +80+40 = 716. Otherwise it is anchored
		// 120 above the bottom edge ht.
		if(hero_count <= 0)
		{
			by = 100 + move_y + HERO_LIST_IMG_HEIGHT + 131 + 40;
			by += NO_HERO_DIALOG_HEIGHT + 40;		// OPEN_LAB_BTN_HEIGHT === NO_HERO_DIALOG_HEIGHT !!!
			by += 80 + 40;
		}
		else
		{
			by = ht - 120.0f - (float)sb_tex.height + 5.0f;
		}
		
		Rect	sb_rect	= new Rect(bx, by, sb_tex.width, sb_tex.height);
		skip_btn		= new AniButton();
		skip_btn.init(sb_tex, sb_rect, sdp);
		
		// Only one branch runs. open_lab_btn exists only when there are no heroes, and hdata,
		// sorted_unit and the list textures exist only when there are heroes. Update,
		// doTouchSelect and draw check hero_count the same way before using them.
		if(hero_count <= 0)
		{
			no_hero_dlg				= Resources.Load("GUIs/title/img/no_hero_dlg") as Texture2D;
			Texture2D	ol_tex		= Resources.Load("GUIs/title/buttons/open_lab_btn") as Texture2D;
			
			bx	= (wt - NO_HERO_DIALOG_WIDTH) * 0.5f;
			by	= 100 + move_y + HERO_LIST_IMG_HEIGHT + 131 + 40;
			
			no_hero_dlg_rect	= fixSize(bx, by, NO_HERO_DIALOG_WIDTH, NO_HERO_DIALOG_HEIGHT);
			
			bx	= (wt - ol_tex.width) * 0.5f;
			by += NO_HERO_DIALOG_HEIGHT + 40;

			Rect	ol_rect		= new Rect(bx, by, (float)ol_tex.width, (float)ol_tex.height);
			open_lab_btn		= new AniButton();
			open_lab_btn.init(ol_tex, ol_rect, sdp);
		}
		else
		{
			hero_dialog_bg	= Resources.Load("GUIs/title/backgrounds/hero_dialog_bg") as Texture2D;

			scrollview_bg	= Resources.Load("GUIs/title/backgrounds/scrollview_bg") as Texture2D;
			scrollview_btn	= Resources.Load("GUIs/title/buttons/scrollview_btn") as Texture2D;
			
			m_futsu 		= Resources.Load("GUIs/title/icons/motivation_futsu") as Texture2D;
			m_shindoi 		= Resources.Load("GUIs/title/icons/motivation_shindoi") as Texture2D;
			m_tired 		= Resources.Load("GUIs/title/icons/motivation_tired") as Texture2D;
			m_genki 		= Resources.Load("GUIs/title/icons/motivation_genki") as Texture2D;
			
			arrow_up 		= Resources.Load("GUIs/title/icons/arrow_up") as Texture2D;
			arrow_down 		= Resources.Load("GUIs/title/icons/arrow_down") as Texture2D;
			
			// Each row is 153 high with a 5 gap, so row i starts at 158*i in content coordinates.
			hdata			= new HeroDialogData[hero_count];
			sorted_unit		= new List<int>();
			
			float	w	= HERO_DIALOG_BG_WIDTH;
			float	h	= HERO_DIALOG_BG_HEIGHT;
			
			bx				= 0.0f;
			by				= 0.0f;
			
			float	ty		= 0.0f;
			
			for(int i=0; i<hero_count; i++)
			{
				hdata[i]	= new HeroDialogData();

				ty							= by + (h + 5.0f) * i;
				
				hdata[i].dialog_rect		= fixSize(bx, ty, w, h);
				hdata[i].hero_icon_rect		= fixSize(bx + 25, ty + 10, 128, 128);
				hdata[i].hero_element_rect	= fixSize(bx + 25, ty + 90, 48, 48);
				hdata[i].hero_name_rect		= fixSize(bx + 128 + 30, ty + 20, 128, 32);
				hdata[i].mo_rect			= fixSize(bx+ 100, ty + 70, 145, 70);
				
				hdata[i].atk_num_y			= ty + 100;
			}
			
			bx						= (w - HERO_DIALOG_BG_WIDTH) * 0.5f;
			by						= 200 + move_y + 2;
			
			// Content height is the last row's top plus one row. With 10 heroes this is 158*9 +
			// 153 = 1575.
			max_y					= ty + HERO_DIALOG_BG_HEIGHT;
			
			// The visible list area runs from the list top down to just above the skip button.
			dialog_rect				= fixSize(bx - 5.0f, by, HERO_DIALOG_BG_WIDTH, ht - 120.0f - sb_tex.height - by);
			hero_dialog_rect		= fixSize(0, 0, HERO_DIALOG_BG_WIDTH, (float)max_y);
			
			scrollview_bg_rect		= fixSize(HERO_DIALOG_BG_WIDTH - 20, by, 20, ht - 120.0f - sb_tex.height - by);

			// Visible-to-content height ratio. It is used to convert thumb drags into content
			// scroll.
			scrollview_btn_scale	= dialog_rect.height / hero_dialog_rect.height;
			scrollview_btn_rect		= fixSize(HERO_DIALOG_BG_WIDTH - 20, by, 20, 89);
			
			max_dialog_y			= dialog_rect.height - hero_dialog_rect.height;

			// nextSort increments first, so 3 becomes 4 and the list opens in motivation order.
			// This call also fills hdata through update.
			sort_idx				= 3;
			nextSort();
			
		}
		
		// No hero is selected until a tap confirms one.
		HeroInventory.inst.selectHero(-1);
		
		isLoading		= false;
		
		doSelectHeroConfirm = 0.0f;
		
		// With no hero for the area, the page goes straight to setup. Otherwise Back from this
		// page leads to stage selection.
		if(!hasHero)
		{
			TitleSceneCtrl.inst.changePage(PAGE_INDEX.SETUP);
		}
		else
		{
			TitleSceneCtrl.inst.setBackPage(PAGE_INDEX.SELECT_HERO, PAGE_INDEX.SELECT_STAGE);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		#region チーズショップに飛ばす
		// Once the countdown set by FeedCheese runs out, a single-button dialog opens whose
		// callback is GoToCheeseShop. Setting isDialog blocks list input while it is open.
		if (timeGoCheeseShop > 0)
		{
			timeGoCheeseShop -= 0.1f;
			if (timeGoCheeseShop <= 0)
			{
				timeGoCheeseShop = 0;
				isDialog = true;
				CommonDialog cs_btns = CommonDialog.CreateDialog(547, 518);
				cs_btns.Set1Button(Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D, "GoToCheeseShop");
				cs_btns.deleg = this.gameObject;
				
				cs_btns.SetMessage(Resources.Load("GUIs/title/txt/go_to_cheese_shop") as Texture2D, false);
			}
		}
		#endregion
		
		// Times the current press on a hero row, for the tap check in doTouchSelect.
		if(onClickHero)
		{
			push_timer	+= Time.deltaTime;
		}

		// The skip button is checked every frame, but it acts only when the scene is idle. Its
		// click flag is cleared after use.
		skip_btn.process();
		if(TitleSceneCtrl.inst.state == PAGE_STATE.IDLE && skip_btn.isClick)
		{
			TitleSceneCtrl.inst.changePage(PAGE_INDEX.SETUP);
			skip_btn.isClick	= false;
		}

		// The lab button exists only without heroes. It sets the back page to this page before
		// switching to gacha.
		if(hero_count <= 0)
		{
			open_lab_btn.process();
			if(TitleSceneCtrl.inst.state == PAGE_STATE.IDLE && open_lab_btn.isClick)
			{
				TitleSceneCtrl.inst.forcePage = PAGE_INDEX.SELECT_HERO;
				TitleSceneCtrl.inst.setBackPage(PAGE_INDEX.GACHA, PAGE_INDEX.SELECT_HERO);
				TitleSceneCtrl.inst.changePage(PAGE_INDEX.GACHA);
				open_lab_btn.isClick	= false;
			}
		}

		#region 画面操作
		// On mobile, every active touch is handed to doTouchSelect with its own phase. Elsewhere,
		// mouse button 0 is mapped onto touch phases.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			int	ts_count = Input.touchCount;
			
			// Handle native touch events
			if (ts_count > 0)
			{
				foreach(Touch touch in Input.touches)
				{
					Vector2 	pos	= touch.position;
					
					doTouchSelect(pos, touch.phase);
				}
				
			}
		}
		else 	// UnityEditor and Handle Mouse events
		{
			bool	isDown = false;
			
			// The press frame is reported as Began, later held frames as Moved, and the release
			// frame as Ended.
			if(Input.GetMouseButtonDown(0))
			{
				isDown = true;
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				Vector2 		mouse 		= (Vector2)Input.mousePosition;
				doTouchSelect(mouse, TouchPhase.Ended);
			}
			else if(Input.GetMouseButton(0))
			{
				Vector2 		mouse 		= (Vector2)Input.mousePosition;
				doTouchSelect(mouse, isDown ? TouchPhase.Began : TouchPhase.Moved);
			}
		}
		#endregion
		
		//待機状態でないと即反応してしまっていた
		if(doSelectHeroConfirm > 0)
		{
			doSelectHeroConfirm -= Time.deltaTime;
			if(doSelectHeroConfirm <= 0)
			{
				SelectHeroConfirm();
			}
		}
	}
		
	void doTouchSelect(Vector2 touch, TouchPhase phase)
	{
		// Any open dialog blocks all page input, including the buttons.
		if (isDialog)
			return;
		
		if(TitleSceneCtrl.inst.state == PAGE_STATE.IDLE)
		{
			skip_btn.doTouchSelect(touch, phase);
	
			if(hero_count <= 0)
			{
				open_lab_btn.doTouchSelect(touch, phase);
			}
		}
		
		// False when there are no heroes, because both rectangles are then default and zero
		// height.
		bool	isScrollable	= hero_dialog_rect.height > dialog_rect.height;

		// Only the scaled y is used, as a band filter. Touches outside 190 to ht-280 skip list
		// handling, but the buttons above have already received them.
		Vector2	p				= touch * sdp;
		
		if(p.y < 190 || p.y > (ht - 280))
		{
			return;
		}
		
		switch(phase)
		{
		case TouchPhase.Began:
		{
			for(int i=0; i<hero_count; i++)
			{
				// The offset moves the screen touch into list-content coordinates. hitTest flips y
				// using Screen.height, so adding dialog_rect.y plus the scroll offset lines the
				// touch up with the row rectangles.
				if(hitTest(hdata[i].dialog_rect, (touch + new Vector2(0, dialog_rect.y + dialog_y))))
				{
					selected_uidx		= sorted_unit[i];
					
					onClickHero			= true;
					start_push			= touch.y;
					
					break;
				}
			}
		
			if(isScrollable)
			{
				Rect	sbr				= scrollview_btn_rect;
				// The thumb runs from the track top at dialog_y 0 to the track bottom at
				// max_dialog_y. This is the same formula draw uses.
				sbr.y				= scrollview_bg_rect.y + (scrollview_bg_rect.height - scrollview_btn_rect.height) * (dialog_y / max_dialog_y);
					
				if(hitTest(sbr, touch))
				{
					last_y				= touch.y;
					isHold				= true;
					// Finger motion on the thumb scrolls the content in the opposite sense, scaled
					// up. With a ratio of 0.25, 10 units of drag move the content 40.
					scroll				= -1.0f / scrollview_btn_scale;
				} 
				else if(hitTest(dialog_rect, touch))
				{
					last_y				= touch.y;
					isHold				= true;
					scroll				= 1.0f;
				}
			} 
			break;
		}
		case TouchPhase.Moved:
			if(isHold)
			{
				// Unity screen y grows upward, so moving the finger down makes last_y - touch.y
				// positive. With scroll 1 that raises dialog_y and the content follows the finger.
				dialog_y				+= (last_y - touch.y) * scroll;
				last_y					= touch.y;
				
				// Clamp to the range 0 down to max_dialog_y. The second test is the same as
				// dialog_y < dialog_rect.height - hero_dialog_rect.height.
				if(dialog_y > 0)
				{
					dialog_y			= 0.0f;
				}
				else if(dialog_y - dialog_rect.height < -hero_dialog_rect.height)
				{
					dialog_y			= -(hero_dialog_rect.height - dialog_rect.height);
				}
			}
			break;
		case TouchPhase.Ended:
			isHold						= false;
			
				if (onClickHero)
				{
					// A tap counts only if it was released within 0.8 s and moved less than 20
					// units vertically. Longer presses or drags only scroll.
					if (push_timer < 0.8f && Mathf.Abs(touch.y - start_push) < 20f)
					{
						HeroUnit	selHero			= HeroInventory.inst.getHeroUnit(selected_uidx);
						
						// A hero below the FUTSU motivation opens a confirm dialog instead of
						// being selected at once.
						if ((int)selHero.cMotivation < (int)MOTIVATION.FUTSU && !isDialog)
						{
							isDialog = true;
							CommonDialog cs_btns = CommonDialog.CreateDialog(547, 518);
							// The no and yes textures are passed together with the callbacks
							// DoSelectHeroConfirm and FeedCheese, in that order. Both callbacks
							// are called on this GameObject through deleg.
							cs_btns.Set2Buttons(Resources.Load("GUIs/title/buttons/no_btn") as Texture2D
								, Resources.Load("GUIs/title/buttons/yes_btn") as Texture2D
								, 20, "DoSelectHeroConfirm",
								"FeedCheese");//チーズショップに飛ぶかの確認
							cs_btns.deleg = this.gameObject;

							cs_btns.SetMessage(Resources.Load("GUIs/title/txt/feed_cheese") as Texture2D, false);
						}
						else
						{
							SelectHeroConfirm();
						}
					}
					
					push_timer = 0.0f;
					onClickHero = false;
				}
			
			break;
		}
	}
	
	public void DoSelectHeroConfirm()
	{
		// Delays selection by 0.2 s through the countdown in Update.
		doSelectHeroConfirm = 0.2f;
	}
	
	//チーズを与える(チーズショップに飛ぶ)
	public void FeedCheese()
	{
		// Costs 10 cheese. After maxing the hero's motivation, update refreshes the cached row
		// stats, and selection follows after 1 s.
		if (UserDataCtrl.getCheese() >= 10)
		{
			//チーズ消費
			UserDataCtrl.addCheese(-10);
			//モチベーション最大
			HeroInventory.inst.maxHeroMotivation(selected_uidx);
			csound.SeReq(csound.SE_RECHARGE_ENERGY);

			doSelectHeroConfirm = 1.0f;
			update();
		}
		else
		{
			// Only starts the shop countdown if none is already running.
			if (timeGoCheeseShop == 0)
				timeGoCheeseShop = FADE_IN_TIME;
		}
	}
	
	public void GoToCheeseShop()
	{
		// Back from the cheese shop returns to this page.
		TitleSceneCtrl.inst.setBackPage(PAGE_INDEX.CHEESE_SHOP, PAGE_INDEX.SELECT_HERO);
		TitleSceneCtrl.inst.changePage(PAGE_INDEX.CHEESE_SHOP);	
	}
	
	public void SelectHeroConfirm()
	{
		// Commits selected_uidx and leaves for setup. It is reached directly on a tap, or through
		// the doSelectHeroConfirm countdown.
		csound.SeReq(csound.SE_SELECT_HERO);
		
		HeroInventory.inst.selectHero(selected_uidx);

		TitleSceneCtrl.inst.changePage(PAGE_INDEX.SETUP);
	}
	
	/// <summary>
	/// rec is in GUI coordinates (origin top-left) and pos is in screen coordinates (origin
	/// bottom-left). Edges count as hits.
	/// </summary>
	bool hitTest(Rect rec, Vector2 pos)
	{
		if(pos.x >= rec.x && pos.x <= rec.x + rec.width 
			&& pos.y >= Screen.height - (rec.y + rec.height) && pos.y <= Screen.height - rec.y)
			return true;
		else
			return false;
	}
	
	public override void draw(float alpha)
	{
		GUI.color	= new Color(1.0f, 1.0f, 1.0f, alpha);
		
		GUI.BeginGroup(grp_rect[0]);
		{
			GUI.DrawTexture(title_rect, hero_list_img);
			
			if(hero_count > 0)
			{
				// The sort controls are drawn only when there are heroes. A click on the sort
				// button moves to the next sort.
				float	yy		= 222;
				GUI.DrawTexture(fixSize(195, yy, 249, 58.5f), sorting_bg);
				
				if(doPicButton(fixSize(323, yy +8, 99.75f, 42), sort_btn, true))
				{
					csound.SeReq(csound.SE_SORT_BTN);
					nextSort(); 
				}
				if(current_sort_tex != null)
				{
					// Centers the 0.75-scaled sort label in a 133-wide slot starting at 301. For a
					// width of 100 the label is 75 wide and starts at 301 + 29 = 330.
					float	sx			= 301 + (133.0f - current_sort_tex.width * 0.75f) * 0.5f;
					GUI.DrawTexture(fixSize(sx, yy + 18, current_sort_tex.width * 0.75f, current_sort_tex.height * 0.75f), current_sort_tex);
				}
			}
			
			
		}
		GUI.EndGroup();
		
		/*****************************************************/
		
		// no hero
		if(hero_count <= 0)
		{
			GUI.BeginGroup(grp_rect[1]);
			{
				GUI.DrawTexture(no_hero_dlg_rect, no_hero_dlg);
			}
			GUI.EndGroup();
			
			GUI.BeginGroup(grp_rect[2]);
			{
				open_lab_btn.draw();				
			}
			GUI.EndGroup();
		}
		else
		{		
			GUI.BeginGroup(dialog_rect);
			{
				// The inner group is shifted by dialog_y, so scrolling moves every row while the
				// outer group clips to the visible area.
				Rect	dr	= new Rect(hero_dialog_rect.x, hero_dialog_rect.y + dialog_y, hero_dialog_rect.width, hero_dialog_rect.height);
				GUI.BeginGroup(dr);
				{
					for(int i=0; i<hero_count; i++)
					{
						// Only rows below MAX_GROUP get their own grp_rect group. Rows from
						// MAX_GROUP onward are drawn directly in the scrolled group.
						if(i < MAX_GROUP)
						{
							GUI.BeginGroup(grp_rect[i]);
						}
						
						drawHeroDialog(i);
						
						if(i < MAX_GROUP)
						{
							GUI.EndGroup();
						}
					}
				}
				GUI.EndGroup();
			}
			GUI.EndGroup();

			GUI.BeginGroup(grp_rect[4]);
			{
				// The scrollbar is shown only when the content is taller than the visible area.
				if(hero_dialog_rect.height > dialog_rect.height)
				{
					GUI.DrawTexture(scrollview_bg_rect, scrollview_bg);

					Rect	srt 				= scrollview_btn_rect;
					srt.y						= scrollview_bg_rect.y + (scrollview_bg_rect.height - scrollview_btn_rect.height) * (dialog_y / max_dialog_y);
					
					GUI.DrawTexture(srt, scrollview_btn);
				}
			}
			GUI.EndGroup();
		}
		
		// The skip button is drawn in both layouts.
		GUI.BeginGroup(grp_rect[4]);
		{
			skip_btn.draw();			
		}
		GUI.EndGroup();
				
	}
	
	/// <summary>
	/// idx is the display row. Cached values come from hdata[idx], and live data comes from the
	/// hero at sorted_unit[idx].
	/// </summary>
	void drawHeroDialog(int idx)
	{
		int		uidx;
		
		uidx				= sorted_unit[idx];
		
		
		HeroUnit	hunit	= HeroInventory.inst.getHeroUnit(uidx);

		// Only the background takes the motivation tint. Color is reset to white right after it.
		switch(hunit.cMotivation)
		{
		case MOTIVATION.SHINDOI:
			GUI.color	= color_shindoi;
			break;
		case MOTIVATION.TIRED:
			GUI.color	= color_tired;
			break;
		}
		
		GUI.DrawTexture(hdata[idx].dialog_rect, hero_dialog_bg);
		
		GUI.color		= Color.white;
		
		GUI.DrawTexture(hdata[idx].hero_icon_rect	, MouseResCtrl.inst.getHeroIcon(hunit.data_idx));
		GUI.DrawTexture(hdata[idx].hero_element_rect, MouseResCtrl.inst.getElementIcon(hunit.getElement()));
		GUI.DrawTexture(hdata[idx].hero_name_rect	, MouseResCtrl.inst.getHeroName(hunit.data_idx));
		GUI.DrawTexture(hdata[idx].mo_rect, hdata[idx].mo_tex);
		
		if(hdata[idx].isLevelMax)
		{
			GUI.DrawTexture(fixSize(563, hdata[idx].atk_num_y - 77.0f, 43.8f, 17.4f), max_tex);
		}
		else
		{
			//レベルは現在のレベルから1足したもの
			drawNumber(590, hdata[idx].atk_num_y - 78.0f, 0.5f, hdata[idx].lv);
		}
		
		// Low motivation gets down arrows and red numbers, high motivation gets up arrows and
		// green. The arrow offsets are divided by sdp.
		if(hunit.cMotivation < MOTIVATION.FUTSU)
		{
			Rect	dr	= new Rect();
			dr.x 		= hdata[idx].hero_element_rect.x + 494.0f / sdp;
			dr.y 		= hdata[idx].hero_element_rect.y - 20.0f / sdp;
			dr.width 	= 25.0f / sdp;
			dr.height 	= 25.0f / sdp;
			
			GUI.DrawTexture(dr, arrow_down);
			dr.y 		+= 38.0f / sdp;
			GUI.DrawTexture(dr, arrow_down);
			
			GUI.color	= Color.red;
		}
		//元気~~~
		else if (hunit.cMotivation > MOTIVATION.FUTSU)
		{
			Rect	dr	= new Rect();
			dr.x 		= hdata[idx].hero_element_rect.x + 494.0f / sdp;
			dr.y 		= hdata[idx].hero_element_rect.y - 20.0f / sdp;
			dr.width 	= 25.0f / sdp;
			dr.height 	= 25.0f / sdp;
			
			GUI.DrawTexture(dr, arrow_up);
			dr.y 		+= 38.0f / sdp;
			GUI.DrawTexture(dr, arrow_up);
			
			GUI.color	= Color.green;
		}
		// The color set above applies to the energy, HP and attack numbers. The atkn number is
		// drawn after resetting to white.
		drawNumber(396, hdata[idx].atk_num_y - 28.0f, 0.5f, hdata[idx].en);
		drawNumber(590, hdata[idx].atk_num_y - 28.0f, 0.5f, hdata[idx].hp);
		drawNumber(590, hdata[idx].atk_num_y + 12.0f, 0.5f, hdata[idx].atk);

		GUI.color		= Color.white;
		drawNumber(396, hdata[idx].atk_num_y + 12.0f, 0.5f, hdata[idx].atkn);
	}
	
	
	
	
	/// <summary>
	/// Refills hdata in sorted order, so it must run after any re-sort or stat change. nextSort and
	/// FeedCheese both call it.
	/// </summary>
	void update()
	{
		for(int i=0; i<hero_count; i++)
		{
			int 		idx 		= sorted_unit[i];			
			HeroUnit	hero		= HeroInventory.inst.getHeroUnit(idx);
			
			// The stats shown are scaled by motivation. SHINDOI scales HP by 0.35 and attack by
			// 0.25, TIRED by 0.7 and 0.5, and GENKI by 1.1 and 1.2. FUTSU leaves them unchanged.
			float	hp			= hero.getMaxHP();
			float	atk			= hero.getAttackPower();
			int		atk_anum	= hero.getAttackTime();
			
			switch(hero.cMotivation)
			{
			case MOTIVATION.FUTSU:
				hdata[i].mo_tex			= m_futsu;
				break;
			case MOTIVATION.SHINDOI:
				hp	*= 0.35f;
				atk	*= 0.25f;
				hdata[i].mo_tex			= m_shindoi;
				break;
			case MOTIVATION.TIRED:
				hp						*= 0.7f;
				atk						*= 0.5f;
				hdata[i].mo_tex			= m_tired;
				break;
			case MOTIVATION.GENKI:
				hp						*= 1.1f;
				atk						*= 1.2f;
				hdata[i].mo_tex			= m_genki;
				break;
			}
			
			//レベルは現在のレベルから1足したもの
			hdata[i].lv 				= calDigit(hero.level + 1);
			hdata[i].en 				= calDigit(hero.getEnergy());
			// Attack and HP are multiplied by 10 and truncated before calDigit. For example, HP
			// 100 at SHINDOI gives 35.0, which becomes 350.
			hdata[i].atk				= calDigit((int)(atk * 10.0f));
			hdata[i].atkn				= calDigit(atk_anum);
			hdata[i].hp					= calDigit((int)(hp * 10.0f));
			
			hdata[i].turns				= calDigit(hero.getPuzzleTurn());
			hdata[i].amount				= calDigit(hero.amount);
			hdata[i].turns.Add(14);
			if(hero.amount < 10)
			{
				hdata[i].amount.Add(0);
			}
			
			Texture2D	tn				= MouseResCtrl.inst.getHeroName(hero.data_idx);
			// The name rectangle keeps its position but takes the name texture's size divided by
			// sdp.
			hdata[i].hero_name_rect		= new Rect(hdata[i].hero_name_rect.x, hdata[i].hero_name_rect.y,
													tn.width / sdp, tn.height / sdp);		// to make Rect for GUI
		
			hdata[i].isLevelMax			= hero.isLevelMax();
		}
	}
	
	/// <summary>
	/// Cycles 4, 0, 1, 2, 3, 4: motivation, level, HP, attack, turn. The list is cleared first
	/// because each sort builds it from scratch.
	/// </summary>
	void nextSort()
	{
		sort_idx++;
		
		if(sort_idx > 4)
		{
			sort_idx	= 0;
		}
		
		sorted_unit.Clear();
		
		switch(sort_idx)
		{
		case 0:
			current_sort_tex		= sort_lv_btn;
			sortByLV();
			break;
		case 1:
			current_sort_tex		= sort_hp_btn;
			sortByHP();
			break;
		case 2:
			current_sort_tex		= sort_atk_btn;
			sortByATK();
			break;
		case 3:
			current_sort_tex		= sort_turn_btn;
			sortByTurn();
			break;
		case 4:
			current_sort_tex		= sort_taichou_btn;
			sortByMotivation();
			break;
		}
		
		update();
	}
	
	/// <summary>
	/// Insertion sort over inventory indices. Higher data_idx % 3 comes first, then higher level.
	/// On a tie the later index is placed before the earlier one.
	/// </summary>
	void sortByLV()
	{
		MouseUnit	mu;
		
		int		sor_d;
		int		dat_d;
		int		sor_lv;
		int 	dat_lv;
		
		bool	hit;
		
		// Index 0 starts the list, so with zero heroes the list holds one entry but no loop reads
		// it.
		sorted_unit.Add(0);
		
		for(int i=1; i<hero_count; i++)
		{				
			mu		= HeroInventory.inst.getHeroUnit(i);
			
			dat_d	= mu.data_idx % 3;		// to get element
			dat_lv	= mu.level;		
			
			for(int j=0; j<sorted_unit.Count; j++)
			{
				mu		= HeroInventory.inst.getHeroUnit(sorted_unit[j]);
				
				
				sor_d	= mu.data_idx % 3;	// to get element
				sor_lv	= mu.level;
				
				hit		= false;
				
				// to compare element
				if(dat_d > sor_d)
				{
					hit		= true;
				}
				// to compare level 
				else if(dat_d == sor_d && dat_lv >= sor_lv)
				{
					hit		= true;
				}
				
				if(hit)
				{
					// Inserting at j places hero i ahead of the first entry it beats or ties.
					sorted_unit.Insert(j, i);
					
					hit	= false;
					
					break;
				}
				
				// If no entry was beaten by the last position, the hero goes to the end.
				if(j + 1 >= sorted_unit.Count)
				{
					sorted_unit.Add(i);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Applies the same attack factors as update. It also changes GUI.color, which is reset to
	/// white before row text in drawHeroDialog.
	/// </summary>
	float motivAtk(float atk, MOTIVATION m)
	{
		switch(m)
		{
		case MOTIVATION.SHINDOI:
			GUI.color	= Color.blue;
			atk			*= 0.25f;
			break;
		case MOTIVATION.TIRED:
			GUI.color	= Color.yellow;
			atk			*= 0.5f;
			break;
		case MOTIVATION.GENKI:
			GUI.color	= Color.red;
			atk			*= 1.2f;
			break;
		}		
		
		return atk;
	}
	
	/// <summary>
	/// HP counterpart of motivAtk, using the factors 0.35, 0.7 and 1.1.
	/// </summary>
	float motivHP(float hp, MOTIVATION m)
	{
		switch(m)
		{
		case MOTIVATION.SHINDOI:
			GUI.color	= Color.blue;
			hp			*= 0.35f;
			break;
		case MOTIVATION.TIRED:
			GUI.color	= Color.yellow;
			hp			*= 0.7f;
			break;
		case MOTIVATION.GENKI:
			GUI.color	= Color.red;
			hp			*= 1.1f;
			break;
		}		
		return hp;
	}
	
	/// <summary>
	/// Descending insertion sort on motivation-adjusted max HP. Given HP 100, 200 and 100 for
	/// heroes 0, 1 and 2, it yields [1, 2, 0].
	/// </summary>
	void sortByHP()
	{
		float	sort_hp, data_hp;
		
		sorted_unit.Add(0);
		
		for(int i=1; i<hero_count; i++)
		{				
			data_hp	= motivHP(HeroInventory.inst.getHeroUnit(i).getMaxHP(), HeroInventory.inst.getHeroUnit(i).cMotivation);
			
			for(int j=0; j<sorted_unit.Count; j++)
			{
				sort_hp = motivHP(HeroInventory.inst.getHeroUnit(sorted_unit[j]).getMaxHP(), HeroInventory.inst.getHeroUnit(sorted_unit[j]).cMotivation);
				
				if(data_hp >= sort_hp)
				{
					sorted_unit.Insert(j, i);
					
					break;
				}
				
				if(j + 1 >= sorted_unit.Count)
				{
					sorted_unit.Add(i);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Same scheme as sortByHP, but on motivation-adjusted attack power.
	/// </summary>
	void sortByATK()
	{
		float	sort_atk, data_atk;
		
		sorted_unit.Add(0);
		
		for(int i=1; i<hero_count; i++)
		{				
			data_atk	= motivAtk(HeroInventory.inst.getHeroUnit(i).getAttackPower(), HeroInventory.inst.getHeroUnit(i).cMotivation);
			
			for(int j=0; j<sorted_unit.Count; j++)
			{
				sort_atk = motivAtk(HeroInventory.inst.getHeroUnit(sorted_unit[j]).getAttackPower(), HeroInventory.inst.getHeroUnit(sorted_unit[j]).cMotivation);
				
				if(data_atk >= sort_atk)
				{
					sorted_unit.Insert(j, i);
					
					break;
				}
				
				if(j + 1 >= sorted_unit.Count)
				{
					sorted_unit.Add(i);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Orders by motivation value, highest first. Equal motivation falls back to data_idx % 3, then
	/// to level, and a later index wins a full tie.
	/// </summary>
	void sortByMotivation()
	{
		int	sort_m, data_m;
		
		sorted_unit.Add(0);
		
		for(int i=1; i<hero_count; i++)
		{				
			data_m	= (int)HeroInventory.inst.getHeroUnit(i).cMotivation;
			
			for(int j=0; j<sorted_unit.Count; j++)
			{
				sort_m = (int)HeroInventory.inst.getHeroUnit(sorted_unit[j]).cMotivation;
				
				if(data_m > sort_m)
				{
					sorted_unit.Insert(j, i);
					
					break;
				}
				else if(data_m == sort_m)
				{
					// sor_d here belongs to the candidate i and dat_d to the listed entry, the
					// reverse of sortByLV's naming.
					int sor_d	= HeroInventory.inst.getHeroUnit(i).data_idx % 3;
					int dat_d	= HeroInventory.inst.getHeroUnit(sorted_unit[j]).data_idx % 3;
					
					if(sor_d > dat_d)
					{
						sorted_unit.Insert(j, i);
						break;
					}
					else if(sor_d == dat_d)
					{
						int sor_lv	= HeroInventory.inst.getHeroUnit(i).level;
						int dat_lv	= HeroInventory.inst.getHeroUnit(sorted_unit[j]).level;

						// If the candidate loses on level, the loop moves on and may still be
						// appended at the end below.
						if(sor_lv >= dat_lv)
						{
							sorted_unit.Insert(j, i);
							
							break;
						}						
					}
				}
				
				if(j + 1 >= sorted_unit.Count)
				{
					sorted_unit.Add(i);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Descending insertion sort on getPuzzleTurn.
	/// </summary>
	void sortByTurn()
	{
		int	sort_turn, data_turn;
		
		sorted_unit.Add(0);
		
		for(int i=1; i<hero_count; i++)
		{				
			data_turn	= HeroInventory.inst.getHeroUnit(i).getPuzzleTurn();
			
			for(int j=0; j<sorted_unit.Count; j++)
			{
				sort_turn = HeroInventory.inst.getHeroUnit(sorted_unit[j]).getPuzzleTurn();
				
				// With >=, equal turn counts put the later inventory index first.
				if(data_turn >= sort_turn)
				{
					sorted_unit.Insert(j, i);
					
					break;
				}
				
				if(j + 1 >= sorted_unit.Count)
				{
					sorted_unit.Add(i);
					break;
				}
			}
		}
	}
}
