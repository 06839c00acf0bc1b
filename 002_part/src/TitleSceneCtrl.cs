/*
 * Runs the title menu scene: after an asynchronous setup in Start it fills a table of per-page
 * settings, then drives a per-frame state machine that swaps one page component at a time on this
 * GameObject behind a slide-and-fade transition. changePage only records the target page and
 * starts FADEOUT. Update then steps FADEOUT, INIT (removeOldPage then initNewPage), LOADING,
 * FADEIN and IDLE, and only IDLE reads touch input or accepts buttons. OnGUI draws the background,
 * the active page body, the energy bar, the header, the back button and five bottom tabs whose
 * locks depend on tutorialPhase. A map event chosen in Start, or queued by SetEvent, is handled in
 * Update; goBattle fades to black, and OnGUI then loads the battle scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lookups cast currentPage or an index to int and read pdata at that position, so the Adds in
/// Start must run in PAGE_INDEX order.
/// </summary>
public class TitleSceneCtrl : SpriteManagerBehaviour
{
	const float FADEIN_TIME   = 0.55f;			// フェードインの時間
	/// <summary>
	/// Alpha rises by 1/0.55 per second, so the fade takes the same 0.55 s as FADEIN_TIME.
	/// </summary>
	const float alpha_speed   = 1.0f/0.55f;
	/// <summary>
	/// Moves 640 units in 0.55 s, about 1163.6 per second. At 60 fps that is about 19.4 per frame,
	/// so a full slide takes roughly 33 frames.
	/// </summary>
	const float slide_xspeed  = 640.0f/0.55f;

	/// <summary>
	/// Filled once in Start. setBackPage rewrites backPage entries at runtime, so the back target
	/// follows the route the user took rather than a fixed tree.
	/// </summary>
	List<PageData> pdata      = new List<PageData>();
	List<SelectMouseT> select_list = new List<SelectMouseT>();

    /// <summary>
    /// Pending map event. Update handles it once and then resets it to NO_EVENT.
    /// </summary>
    MAP_EVENT doEventCode; 

	BodyPage body;
	public PAGE_INDEX forcePage = PAGE_INDEX.NONE;
	/// <summary>
	/// Static, so the value stays across scene loads. Start does not reset it, and OnGUI indexes
	/// pdata with it from the first frame after init.
	/// </summary>
	public static PAGE_INDEX currentPage = PAGE_INDEX.SELECT_AREA;
    PAGE_INDEX nextPage;
    
	public PAGE_STATE state;
public int selected_unit = -1;

	/// <summary>
	/// Header x offset. 640 puts it off-screen to the right of the 640-wide layout and 0 is its
	/// resting place; back_slide_x mirrors it so the back button slides in from the left.
	/// </summary>
	public float	slide_x		= +640;
	float	back_slide_x = -640;
	
	/// <summary>
	/// Page fade level from 0 to 1, passed to body.draw and used for the header. scene_alpha is the
	/// separate full-screen black overlay.
	/// </summary>
	float alpha;
	float scene_alpha;
	
	bool startScene;
	/// <summary>
	/// 0 means no exit, 1 means fading to black, and 2 means fully black, at which point OnGUI
	/// loads the battle scene.
	/// </summary>
	int  endScene;
	/// <summary>
	/// True once the slide-in has finished. FADEOUT only animates while it is true and clears it at
	/// the end, so the two fades alternate.
	/// </summary>
	bool fadeDone;
	/// <summary>
	/// Copied from body.isBusy on every OnGUI. While set, the tabs and the back button do nothing.
	/// </summary>
	bool isBusy;
	
	/// <summary>
	/// True while a touch that began on the rank badge is still down; drawEnergyBar then shows the
	/// next-rank panel.
	/// </summary>
	bool isHold;
	/// <summary>
	/// Set when leaving SELECT_AREA, so the next page's background fades in with alpha instead of
	/// appearing at once.
	/// </summary>
	bool isLastPageNoBG;
	
	/// <summary>
	/// Set from outside this class by pages that open dialogs. While true, tabs and back navigation
	/// are blocked or redirected to CloseDialog.
	/// </summary>
	public bool isDialog;
	
	public soundbank sbank;
	public soundbgm sbgm;
	
	/// <summary>
	/// Navigation depth. changePage adds one and backPage subtracts, and reaching zero sends the
	/// user back to SELECT_AREA.
	/// </summary>
	int forword_page_count;
	
	/// <summary>
	/// Used as the header instead of the pdata header while SELECT_AREA shows the map in COUNTRY
	/// state.
	/// </summary>
	public Texture2D currentSubAreaTex;
	Texture2D lab_free_tex;
	
	Texture2D energy_bg;
	Texture2D energy_bar;
	Texture2D energy_txt;
	Texture2D energy_fill;
	Texture2D time_txt;
	Texture2D rank_small;
	Texture2D next_rank;
	
	/// <summary>
	/// Computed once in Start through fixSize, so they are already in screen pixels; hitTest
	/// compares touches against them directly.
	/// </summary>
	Rect energy_bg_rect;
	Rect energy_bar_rect;
	Rect energy_txt_rect;
	Rect time_txt_rect;
	Rect rank_small_rect;
	Rect next_rank_rect;
	
	
	public static TitleSceneCtrl	inst;
	
	/// <summary>
	/// Start yields on server creation, so Update and OnGUI return early until the coroutine
	/// reaches its last line.
	/// </summary>
	bool isInit	= false;
	
	int		qualset	= 0;
	
	void onDestroy()
	{
		inst	= null;

        // for iOS 7, fix memory leak
        Resources.UnloadUnusedAssets();
	}
	
	void Awake()
	{
        UserDataCtrl.initTitle();
		isInit	= false;
	}
	
	/// <summary>
	/// Runs as a coroutine. Everything after the first yield happens only after
	/// ServerControl.Create completes, and isInit is set last so the frame loop never sees a
	/// half-built scene.
	/// </summary>
	IEnumerator Start()
	{
		// -1 asks Unity for the platform's default frame rate.
		Application.targetFrameRate = -1;
		
		ServerControl.curScene = SCENE_TYPE.TITLE;
		yield return StartCoroutine(ServerControl.Create());
		
		gameObject.GetComponent<MapCtrl>().InitMap();
		
		// The layout is 640 by 960: the header is 640 wide and the five 128-wide tabs at x 0, 128,
		// 256, 384 and 512 fill the width exactly.
		targetWidth  = 640.0f;
		targetHt     = 960.0f;
		base.Init();
		
		// Created only if no instance exists yet, so the shared textures survive later reloads of
		// this scene.
		if (TitleResCtrl.inst == null) {
			TitleResCtrl.inst = new TitleResCtrl();
			TitleResCtrl.inst.init();
		}

		energy_bg   = Resources.Load("GUIs/title/backgrounds/energy_bg") as Texture2D;
		energy_bar  = Resources.Load("GUIs/title/backgrounds/energy_tab") as Texture2D;
		energy_txt  = Resources.Load("GUIs/title/txt/energy") as Texture2D;
		energy_fill = Resources.Load("GUIs/title/img/energyFill") as Texture2D;
		time_txt	= Resources.Load("GUIs/title/txt/TimeTxt") as Texture2D;
		rank_small	= Resources.Load("GUIs/title/backgrounds/rank_small") as Texture2D;
		next_rank	= Resources.Load("GUIs/title/backgrounds/next_rank") as Texture2D;
		
		energy_bg_rect		= fixSize(0.0f, 80.0f, wt, 94);
		energy_bar_rect		= fixSize(210.0f, 130.0f, 407, 27);
		energy_txt_rect		= fixSize(110.0f, 128.0f, 118, 30);
		time_txt_rect		= fixSize(490.0f, 106.0f, 47, 27);
		rank_small_rect		= fixSize(10.0f, 100.0f, 100.0f, 100.0f);
		next_rank_rect		= fixSize(70.0f, 90.0f, 202, 42);

		// The nth Add becomes the settings for the page whose PAGE_INDEX value is n. bg_idx -1
		// draws no background, hd_idx -1 hides the header and energy bar, alpha is the background
		// opacity, and backPage NONE hides the back button.
		PageData itm;

        itm = new PageData();
        itm.backPage = PAGE_INDEX.NONE;
        itm.bg_idx = -1;
        itm.hd_idx = 0;
        itm.alpha = 0.0f;
        itm.isShowEnergy = true;
        pdata.Add(itm);

        itm = new PageData();
        itm.backPage = PAGE_INDEX.SELECT_AREA;
        itm.bg_idx = 0;
        itm.hd_idx = 1;
        itm.alpha = 0.6f;
        itm.isShowEnergy = true;
        pdata.Add(itm);

		itm = new PageData();
        itm.backPage = PAGE_INDEX.SELECT_STAGE;
		itm.bg_idx   = 0;
		itm.hd_idx   = 2;
		itm.alpha    = 0.6f;
		itm.isShowEnergy = true;
		pdata.Add(itm);
		
		itm = new PageData();
		itm.backPage = PAGE_INDEX.MOUSE;
		itm.bg_idx   = 0;
		itm.hd_idx   = 3;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.SELECT_HERO;
		itm.bg_idx   = 0;
		itm.hd_idx   = 3;
		itm.alpha    = 0.6f;
		itm.isShowEnergy = true;
		pdata.Add(itm);
		
		itm = new PageData();
		itm.backPage = PAGE_INDEX.NONE;
		itm.bg_idx   = 0;
		itm.hd_idx   = 12;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.MOUSE;
		itm.bg_idx   = -1;
		itm.hd_idx   = 4;
		itm.alpha    = 0;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.MOUSE;
		itm.bg_idx   = -1;
		itm.hd_idx   = 7;
		itm.alpha    = 0;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.MOUSE;
		itm.bg_idx   = -1;
		itm.hd_idx   = 8;
		itm.alpha    = 0;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.NONE;
		itm.bg_idx   = 0;
		itm.hd_idx   = 5;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.SHOP;
		itm.bg_idx   = 0;
		itm.hd_idx   = 5;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.SHOP;
		itm.bg_idx   = 0;
		itm.hd_idx   = 5;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.SHOP;
		itm.bg_idx   = 0;
		itm.hd_idx   = 5;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.NONE;
		itm.bg_idx   = 0;
		itm.hd_idx   = 6;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);
		
		itm = new PageData();
		itm.backPage = PAGE_INDEX.GACHA;
		itm.bg_idx   = -1;
		itm.hd_idx   = 6;
		itm.alpha    = 0;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.GACHA;
		itm.bg_idx   = 0;
		itm.hd_idx   = 6;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);
		

		itm = new PageData();
		itm.backPage = PAGE_INDEX.NONE;
		itm.bg_idx   = 0;
		itm.hd_idx   = 9;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.SETTING;
		itm.bg_idx   = 0;
		itm.hd_idx   = 9;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);
		
		itm = new PageData();
		itm.backPage = PAGE_INDEX.SETTING;
		itm.bg_idx   = -1;
		itm.hd_idx   = 10;
		itm.alpha    = 0;
		itm.isShowEnergy = false;
		pdata.Add(itm);
		
		itm = new PageData();
		itm.backPage = PAGE_INDEX.SELECT_AREA;
		itm.bg_idx   = 0;
		itm.hd_idx   = 2;
		itm.alpha = 0.6f;
		itm.isShowEnergy = true;
		pdata.Add(itm);
		
		itm = new PageData();
		itm.backPage = PAGE_INDEX.SELECT_AREA;
		itm.bg_idx   = 0;
		itm.hd_idx   = 2;
		itm.alpha    = 0.6f;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.SETTING;
		itm.bg_idx   = 0;
		itm.hd_idx   = 11;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);
	
		itm = new PageData();
		itm.backPage = PAGE_INDEX.SETTING;
		itm.bg_idx   = 0;
		itm.hd_idx   = 9;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.MOUSE;
		itm.bg_idx   = 0;
		itm.hd_idx   = 13;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.NONE;
		itm.bg_idx   = 0;
		itm.hd_idx   = 14;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.HERO;
		itm.bg_idx   = -1;
		itm.hd_idx   = 2;
		itm.alpha    = 0;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.SELECT_AREA;
		itm.bg_idx   = 0;
		itm.hd_idx   = 2;
		itm.alpha    = 0.6f;
		itm.isShowEnergy = false;
		pdata.Add(itm);

		itm = new PageData();
		itm.backPage = PAGE_INDEX.SETTING;
		itm.bg_idx   = 0;
		itm.hd_idx   = 9;
		itm.alpha    = 1;
		itm.isShowEnergy = false;
		pdata.Add(itm);
	
		// The scene opens fully black and Update lowers scene_alpha by 0.5 per second, so the
		// fade-in lasts 2 seconds.
		scene_alpha	= 1.0f;

		startScene	= true;
		endScene	= 0;
		
		sbank.LoadClips(22, "title");
		sbgm.Init("bgm02", null);
		
		inst = this;
		
		// The key is deleted as soon as it is read, so an event carried from another scene plays
		// once and is not replayed on the next visit.
		if(PlayerPrefs.HasKey("MAP_EVENT"))
		{
			doEventCode = (MAP_EVENT)PlayerPrefs.GetInt("MAP_EVENT",0);
			PlayerPrefs.DeleteKey("MAP_EVENT");
		}
		else
		{
			if(UserDataCtrl.game_event == null)
			{
				doEventCode = MAP_EVENT.QUICK_START;	
			}
		}

		// Brings the saved stage up to the last cleared stage. For example, saved 4 and cleared 5
		// becomes saved 5; the two are then equal, and if getStageType(5) is not 0 the scene opens
		// with NEXT_AREA.
		if( doEventCode != MAP_EVENT.NEXT_AREA && doEventCode != MAP_EVENT.EVENT_CLEAR)
		{
			if(UserDataCtrl.loadUserStage() < UserDataCtrl.getLastClearedStageIndex())
			{
				UserDataCtrl.SaveUserStage( UserDataCtrl.getLastClearedStageIndex() );
			}
		
			if( UserDataCtrl.loadUserStage() == UserDataCtrl.getLastClearedStageIndex())
			{
                int lci = UserDataCtrl.getLastClearedStageIndex();
				int styp = UserDataCtrl.getStageType(lci);
				if(styp != 0)
				{
					doEventCode = MAP_EVENT.NEXT_AREA;
				}
			}
		}
		// When a login bonus is due and no area or boss progression is pending, the nickname entry
		// opens and any other event, such as QUICK_START, is dropped.
		if( doEventCode != MAP_EVENT.NEXT_AREA && 
		    doEventCode != MAP_EVENT.EVENT_CLEAR &&
		    doEventCode != MAP_EVENT.BOSS_CLEAR &&
		    UserDataCtrl.canDoLoginBonus)
		{
			ServerControl.inst.OpenNicknameEnter();
			doEventCode = MAP_EVENT.NO_EVENT;
		}
		
		// The free-lab icon is loaded only if the condition holds at scene start; OnGUI also
		// checks the texture for null before drawing it.
		if (UserDataCtrl.GetFreeLab() == 1 && UserDataCtrl.tutorialPhase >= 7) {			
			lab_free_tex = Resources.Load("GUIs/title/icons/icon_labfree") as Texture2D;
		}

		ServerControl.DisplayLoading(false);
		
		// anti-binary modify
		if(!NativeAPI.VerifyBinary()) {
			Application.Quit();
		}
		// Set last so that Update and OnGUI only run after every field above is ready.
		isInit = true;
	}
		
	/// <summary>
	/// Same login-bonus check as in Start, but skipped while a ServerControl dialog is already
	/// open, so calling it again does not stack a second one.
	/// </summary>
	public void RefreshTitlePage()
	{
		if (UserDataCtrl.canDoLoginBonus && !ServerControl.isDialog) {
            ServerControl.inst.OpenNicknameEnter();
        }
	}

    /// <summary>
    /// NoTabs is cleared first so the tabs unlock unless the tutorial sets it again. A tutorial is
    /// created only in phases 7, 8 and 20, or in phase 13 once the stage stat for Kyoto stage 1 is
    /// above 0.
    /// </summary>
    public void StartTutorial()
    {
        TutorialCtrl.NoTabs = false;
        if (UserDataCtrl.tutorialPhase == 7 || UserDataCtrl.tutorialPhase == 8)
        {
            TutorialCtrl.Create("Title");
        }
        else if (UserDataCtrl.tutorialPhase == 13)
        {
            if ((int)UserDataCtrl.getStageStat("Kyoto", 1) > 0)
            {
                TutorialCtrl.Create("Title");
            }
        }
        else if (UserDataCtrl.tutorialPhase == 20)
        {
            TutorialCtrl.Create("Title");
        }
    }

    /// <summary>
    /// Queues an event for the next Update. Called during HandleEvent, it keeps the new event
    /// instead of letting Update clear it.
    /// </summary>
    public void SetEvent(MAP_EVENT ev)
    {
        doEventCode = ev;
    }

    /// <summary>
    /// Each case either positions the map or calls changePage, which only starts a transition; the
    /// page swap happens in later frames.
    /// </summary>
    void HandleEvent()
    {

        switch( doEventCode )
	    {
            case MAP_EVENT.POWERUP:
                {
                    MapCtrl.inst.SetCurrentCountryArea(UserDataCtrl.current_area_no, UserDataCtrl.current_subarea_no);
                    changePage(PAGE_INDEX.MOUSE_POWERUP);
                }
                break;
            case MAP_EVENT.SUB_AREA:
                {
                    MapCtrl.inst.SetCurrentCountryArea(UserDataCtrl.current_area_no, UserDataCtrl.current_subarea_no);
                    // Before phase 14 the map is not moved into the sub-area view, which leaves
                    // the tutorial's own steps in control.
                    if (UserDataCtrl.tutorialPhase > 13)
                    {
                        MapCtrl.inst.goSubAreaState(true);
                    }
                    StartTutorial();
                }
                break;
            case MAP_EVENT.STAGE_CLEAR:
                {
                    // back to sub area
                    MapCtrl.inst.SetCurrentCountryArea(UserDataCtrl.current_area_no, UserDataCtrl.current_subarea_no);
                    if (UserDataCtrl.tutorialPhase > 13)
                    {
                        MapCtrl.inst.goSubAreaState(true);
                        MapCtrl.inst.goStageState(true);
                        NativeAPI.FBRequestScores();
                    }
                    StartTutorial();
                }
                break;
            // If the free reward is available, the AREA_CLEAR page is shown first, and
            // removeOldPage queues NEXT_AREA when that page is left. Otherwise NEXT_AREA is queued
            // at once and handled on the next frame.
            case MAP_EVENT.BOSS_CLEAR:
                {
                    if (UserDataCtrl.FreeCheeseCanGet(UserDataCtrl.current_subarea, true))
                    {
                        changePage(PAGE_INDEX.AREA_CLEAR);
                    }
                    else
                    {
                        SetEvent(MAP_EVENT.NEXT_AREA);
                    }
                }
                break;
            // Targets the sub-area after the last cleared one. Example: a country with 4 sub-areas
            // and last cleared index 3 gives 4, which equals Count, so the map resets to sub-area
            // 0 and SetNextGoWorld points at country clearAreaNo+1.
            case MAP_EVENT.NEXT_AREA:
                {                    
                    int clearAreaNo = UserDataCtrl.getLastClearedArea();
                    int clearSubAreaNo = UserDataCtrl.getLastClearedSubAreaNo() + 1;
                    CountryData cd = MapCtrl.inst.getCountryData(clearAreaNo);
                    if(clearSubAreaNo == cd.area_data.Count)
                    {
                        MapCtrl.inst.SetCurrentCountryArea( clearAreaNo, 0 );
                        MapCtrl.inst.goSubAreaState(true);
                        MapCtrl.inst.SetNextGoWorld(clearAreaNo+1);
                    }
                    else
                    {
                        MapCtrl.inst.SetCurrentCountryArea( clearAreaNo, clearSubAreaNo);
						MapCtrl.inst.goSubAreaState(true);
						
	                    MapCtrl.inst.SetSubstageUnlock(clearAreaNo, clearSubAreaNo);
                        StartTutorial();
                    }                    
                }
                break;
            case MAP_EVENT.QUICK_START:
	            {
                    StartTutorial();
    	        }
      	        break;
            // The event is restored if it was lost, and the finished page opens only when the
            // event has fruit above 0 and GetEventCleared returns 1 for its id and level.
            case MAP_EVENT.EVENT_CLEAR:
                {
                    if(UserDataCtrl.game_event == null){
                        UserDataCtrl.game_event = GameEvent.restore();
                    }
                    
                    if(UserDataCtrl.game_event != null && 
                    UserDataCtrl.game_event.fruit>0 && 
                    UserDataCtrl.GetEventCleared(UserDataCtrl.game_event.id, UserDataCtrl.game_event.level) == 1)
                    {
                        changePage(PAGE_INDEX.EVENT_FINISHED);
                    }
                    
                }
                break;
        }
        
    }
	
	void Update()
	{
		if(!isInit)
			return;
 		// 音響設定準備
 		csound.Prepare();
 		// pause wait
 	
 		if(ServerControl.waitPauseForTitle)
 		{
			StartCoroutine( ServerControl.inst.onEnumPause(false) );
			ServerControl.waitPauseForTitle	= false;
 		}
 		// Events are handled once per frame after Start has finished, then cleared. A handler that
 		// calls SetEvent, such as BOSS_CLEAR queuing NEXT_AREA, keeps the queued event for the
 		// next frame.
 		if(doEventCode != MAP_EVENT.NO_EVENT)
        {
            MAP_EVENT handledEvent = doEventCode;
            HandleEvent();
            if(doEventCode == handledEvent)
                doEventCode = MAP_EVENT.NO_EVENT;
        }
        
        // The Escape key (the Android back key) works only in IDLE with no tutorial. A page with a
        // backPage goes back unless its body is busy. On SELECT_AREA it closes a dialog, leaves
        // COUNTRY for WORLD, or from WORLD loads before_title.
        if(state == PAGE_STATE.IDLE && Input.GetKeyDown(KeyCode.Escape) && TutorialCtrl.inst == null)
        {
            Debug.Log("pdata[(int)currentPage].backPage " + pdata[(int)currentPage].backPage);
		    if( pdata[(int)currentPage].backPage != PAGE_INDEX.NONE)
            {
                if(body == null || !body.isBusy)
                {
                    backPage();
                }
            }
            else
            {
                if(currentPage == PAGE_INDEX.SELECT_AREA)
                {
                    if(isDialog)
                    {
                        ((SelectAreaPage)body).CloseDialog();
                    }
                    else
                    {
                        if(MapCtrl.inst.current_state == MAP_STATE.COUNTRY)
                        {
                            MapCtrl.inst.goWorld();
                        }
                        else if(MapCtrl.inst.current_state == MAP_STATE.WORLD)
                        {
                            ServerControl.DisplayLoading(true);                        
                            Application.LoadLevel("before_title");                        
                        }
                    }
                }
            }
        }
        
		switch( state )
		{
		// Destroys the old page and adds the new one in the same frame. Pages without a component
		// case leave body null and skip straight to FADEIN.
		case PAGE_STATE.INIT: 
			isBusy = true;
			removeOldPage();
			initNewPage();
			state = body == null ? PAGE_STATE.FADEIN : PAGE_STATE.LOADING;
			csound.SeReq(13);
			break;
			
		case PAGE_STATE.LOADING:
			isBusy = true;		
	 		// Waits as many frames as the new page needs to finish loading before the slide-in
	 		// starts.
	 		if(!body.isLoading) {
       			csound.SeReq(13);
       			state = PAGE_STATE.FADEIN;
       		}
       		
			break;
			
		// Slides the header in from 640 to 0 and snaps it to exactly 0, alpha to 1, when it
		// arrives. IDLE follows only once the body also reports fadeDone, so the slower of the two
		// sets the timing.
		case PAGE_STATE.FADEIN:
			if( !fadeDone ) { 
				slide_x		-= Time.deltaTime * slide_xspeed;
				back_slide_x = -slide_x;
				alpha		+= Time.deltaTime * alpha_speed; 
				if( slide_x <= 0.0f ) {
					back_slide_x	= 0;
					slide_x			= 0;
					alpha			= 1.0f;
					fadeDone		= true;
					isLastPageNoBG	= false;
				}
			}
			
			if(body != null)
				body.fadeIn();
			
			if(fadeDone) {
				if(body == null || body.fadeDone) {
					state = PAGE_STATE.IDLE;
					isBusy = false;
				}
			}
			break;
			
		// Reverse of FADEIN. If fadeDone is already false, for example when changePage is called
		// before a fade-in finished, nothing slides and INIT follows as soon as the body reports
		// it is not faded in.
		case PAGE_STATE.FADEOUT:
			if( fadeDone ) { 
				slide_x		+= Time.deltaTime * slide_xspeed;
				back_slide_x = -slide_x;
				alpha		-= Time.deltaTime * alpha_speed; 
				if( slide_x >= 640.0f ) {
					back_slide_x	= -640;
					slide_x			= 640;
					alpha			= 0;
					fadeDone		= false;
				}
			}
			
			if(body != null)
				body.fadeOut();
			
			if(!fadeDone) {
				if(body == null || !body.fadeDone) {
					state = PAGE_STATE.INIT;
				}
			}
			break;
			
		// Removes the current page component every frame while in this state.
		case PAGE_STATE.CLOSE:
			removeOldPage();
			break;
		
		// Touch input is read only in IDLE. On desktop the left mouse button stands in for a
		// touch: released gives Ended, and held gives Began on its first frame (GetMouseButton is
		// also true then) and Moved afterwards.
		case PAGE_STATE.IDLE:
				int	i;
				if	(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
					int touchCount = Input.touchCount;
					if	(touchCount > 0) {
						Touch	t;	
						Vector2	p;
						
						for	(i = 0; i < touchCount; i++){
						
							t	= Input.GetTouch(i); 
							p	= t.position; 
							
							doTouchSelect(p, t.phase); 
						}
					}
					
				} else {
					bool isMouseDown	= false;
					if( Input.GetMouseButtonDown(0) )
					{
						isMouseDown	= true;
					}
					if( Input.GetMouseButtonUp(0) )
					{
						Vector2	m = (Vector2)Input.mousePosition;
				
						doTouchSelect(m, TouchPhase.Ended); 
					}
					else if( Input.GetMouseButton(0) )
					{
						Vector2	m = (Vector2)Input.mousePosition;
						
						doTouchSelect(m, isMouseDown ? TouchPhase.Began : TouchPhase.Moved ); 
					}
				}

	            break;
		
		}
		
		// Runs on its own, outside the page states, so pages can change while the opening black
		// fade is still clearing.
		if( startScene ) {
			scene_alpha	-= Time.deltaTime * 0.5f;
			if( scene_alpha <= 0.0f ) {
				scene_alpha		= 0.0f;
				startScene	= false;
			}
		}
		
		// Rises at 1 per second. At 2, OnGUI sees the full-black frame and loads the next scene.
		if( endScene == 1 ) {
			scene_alpha	+= Time.deltaTime;
			if( scene_alpha >= 1.0f ) {
				scene_alpha		= 1.0f;
				endScene	= 2;
			}
		}
	}
	
	/// <summary>
	/// Only the rank badge is hit-tested. Ended clears isHold wherever the touch ends, and Moved
	/// does nothing, so dragging off the badge keeps the panel open until release.
	/// </summary>
	void doTouchSelect(Vector2 touch, TouchPhase phase)
	{
		switch( phase )
		{
		case TouchPhase.Began:
			
			if(hitTest(rank_small_rect, touch))
			{
				isHold = true;
			}
			
		break;
		
		case TouchPhase.Moved:
			
		break;
		
		case TouchPhase.Ended:
			
			isHold = false;
			
		break;
		}
	}
	
	/// <summary>
	/// GUI rects have their origin at the top left and touch positions at the bottom left, so the y
	/// range is flipped. With Screen.height 960, a rect at y 100 with height 100 accepts y from 760
	/// to 860, edges included.
	/// </summary>
	bool hitTest(Rect rec, Vector2 pos)
	{
		return (pos.x >= rec.x && pos.x <= rec.x + rec.width && pos.y >= Screen.height - (rec.y + rec.height) && pos.y <= Screen.height - rec.y );
	}
	
	/// <summary>
	/// Draw order sets layering: background, page body, energy bar and header, back button, tabs,
	/// black overlay, and page dialog last on top of everything.
	/// </summary>
	void OnGUI()
	{
		if(!isInit || (body != null && body.hideEntirePage))
			return;
		
		PageData pd = pdata[(int)currentPage];
				
		if(pd.bg_idx != -1) {
			// After leaving SELECT_AREA the background opacity is scaled by the fade. For example,
			// pd.alpha 0.6 times alpha 0.5 gives 0.3.
			if(isLastPageNoBG)
				GUI.color = new Color(1.0f, 1.0f, 1.0f, pd.alpha*alpha);
			else
				GUI.color = new Color(1.0f, 1.0f, 1.0f, pd.alpha);
			GUI.DrawTexture(fixSize(0, 0, wt, ht), getBG((int)currentPage));
		}
		GUI.color = Color.white;
				
		if(body != null) {
			body.draw(alpha);
			isBusy = body.isBusy;
		}
		
		GUI.color = Color.white;
		
		if(pd.hd_idx != -1) {
						
			if(pd.isShowEnergy)
			{
				drawEnergyBar();
			}
			
			GUI.DrawTexture(fixSize(0, 0, 640, 103), TitleResCtrl.inst.header_bg);
			
			// Compares enum values, so it depends on the declared order of PAGE_STATE. Header x is
			// centred in a 670-wide span plus slide_x; a 300-wide header sits at 185 once the
			// slide ends.
			if(state > PAGE_STATE.LOADING) {
				GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
				Texture2D htex = getHeader((int)currentPage);
				GUI.DrawTexture(fixSize(slide_x + (670 - htex.width) * 0.5f, 18.0f, htex.width, htex.height), htex);
			}
		}
		
		// Pages with a backPage show the back button only after loading, when not busy and with no
		// tutorial running. SELECT_AREA has no backPage and uses the branches below instead.
		if(pd.backPage != PAGE_INDEX.NONE && state > PAGE_STATE.LOADING && !isBusy && TutorialCtrl.inst == null) {
			if(doPicButton(fixSize(back_slide_x + 25, 13, 105, 64), TitleResCtrl.inst.back_btn) && !isDialog) {
				backPage();
			}
		} else if(currentPage == PAGE_INDEX.SELECT_AREA) {
			if(isDialog)
			{
				if(doPicButton(fixSize(back_slide_x + 25, 13, 105, 64), TitleResCtrl.inst.back_btn)) {
					((SelectAreaPage)body).CloseDialog();
				}
			} else {
				if(MapCtrl.inst.current_state == MAP_STATE.WORLD) {
					if(doPicButton(fixSize(back_slide_x + 25, 13, 105, 64), TitleResCtrl.inst.back_btn) && TutorialCtrl.inst == null) {
						ServerControl.DisplayLoading(true);
						Application.LoadLevel("before_title");						
					}
				} else if(MapCtrl.inst.current_state == MAP_STATE.COUNTRY)  {
					if(doPicButton(fixSize(back_slide_x + 25, 13, 105, 64), TitleResCtrl.inst.back_btn)) {
						// Even after the button is pressed, leaving COUNTRY waits until MapCtrl
						// allows it through ClickBack.
						if(MapCtrl.inst.ClickBack )
							MapCtrl.inst.goWorld();
					}
				}
			}
		}

        GUI.color = Color.white;

        // isTouchLock is recomputed for each tab. doPicButton is called first in each condition,
        // so the tab is always drawn and still reports TouchTab even when the lock or busy flags
        // block its action.
        bool isTouchLock;
        #region bottom button
        isTouchLock = false;
        if (UserDataCtrl.tutorialPhase == 7 || UserDataCtrl.tutorialPhase == 8 || 
            UserDataCtrl.tutorialPhase == 13 || UserDataCtrl.tutorialPhase == 20 || 
            TutorialCtrl.NoTabs)
        {
            isTouchLock = true;
        }
        if (doPicButton(fixSize(0, ht - 120.0f, 128, 120), TitleResCtrl.inst.battle_bm_btn) && currentPage != PAGE_INDEX.SELECT_AREA
            && !isBusy && !isDialog && !isTouchLock)
		{
			changePage(PAGE_INDEX.SELECT_AREA);
		}

        isTouchLock = false;
        if ((UserDataCtrl.tutorialPhase == 7 && TutorialCtrl.worki != 3) ||
            UserDataCtrl.tutorialPhase == 8 || TutorialCtrl.NoTabs)
        {
            isTouchLock = true;
        }
        if (doPicButton(fixSize(128.0f, ht - 120.0f, 128, 120), TitleResCtrl.inst.mouse_bm_btn) && currentPage != PAGE_INDEX.MOUSE
            && !isBusy && !isDialog && !isTouchLock)
		{
			// The origin is recorded only when arriving from outside the mouse pages. Back from
			// MOUSE therefore returns to where the user came from, not to one of its own
			// sub-pages.
			if(currentPage != PAGE_INDEX.SELECT_MOUSE && 
				currentPage != PAGE_INDEX.MOUSE_STAT &&
				currentPage != PAGE_INDEX.MOUSE_POWERUP &&
				currentPage != PAGE_INDEX.MOUSE_EVO)
			{
				setBackPage(PAGE_INDEX.MOUSE, currentPage);
			}
			changePage(PAGE_INDEX.MOUSE);
			if (UserDataCtrl.tutorialPhase == 20 || UserDataCtrl.tutorialPhase == 13)
            {
				TutorialCtrl.OnWorkDone(0);
			}
            if (UserDataCtrl.tutorialPhase == 7 && TutorialCtrl.worki == 3)
            {
                TutorialCtrl.OnWorkDone(3);
            }
		}

        isTouchLock = false;
        if (UserDataCtrl.tutorialPhase == 7 || UserDataCtrl.tutorialPhase == 13 || 
            UserDataCtrl.tutorialPhase == 20 || TutorialCtrl.NoTabs)
        {
            isTouchLock = true;
        }
		if(doPicButton(fixSize(256.0f, ht - 120.0f, 128, 120), TitleResCtrl.inst.shop_bm_btn) 
			&& !isBusy && !isDialog && currentPage != PAGE_INDEX.SHOP && !isTouchLock)
		{
			// Same rule as the mouse tab, applied to the three shop sub-pages.
			if(currentPage != PAGE_INDEX.CHEESE_SHOP &&
				currentPage != PAGE_INDEX.ITEM_SHOP&& 
				currentPage != PAGE_INDEX.WEAPON_SHOP)
			{
				setBackPage(PAGE_INDEX.SHOP, currentPage);
			}
			changePage(PAGE_INDEX.SHOP);
            if (UserDataCtrl.tutorialPhase == 8)
            {
                TutorialCtrl.OnWorkDone(10);
            }
		}

        isTouchLock = false;
        // && binds tighter than ||, so in phase 7 the gacha tab is unlocked only at worki 0.
        if (UserDataCtrl.tutorialPhase == 7 && TutorialCtrl.worki != 0 ||
            UserDataCtrl.tutorialPhase == 8 || UserDataCtrl.tutorialPhase == 13 ||
            UserDataCtrl.tutorialPhase == 20 || TutorialCtrl.NoTabs )
        {
            isTouchLock = true;
        }
		if(doPicButton(fixSize(384.0f, ht - 120.0f, 128, 120), TitleResCtrl.inst.gacha_bm_btn)
			&& !isBusy && !isDialog && !isTouchLock && currentPage != PAGE_INDEX.GACHA)
		{
			if(currentPage != PAGE_INDEX.SINGLE_GACHA &&
				currentPage != PAGE_INDEX.MULTI_GACHA)
			{
				setBackPage(PAGE_INDEX.GACHA, currentPage);
			}
			inst.forcePage = PAGE_INDEX.NONE;
			changePage(PAGE_INDEX.GACHA);
            if (UserDataCtrl.tutorialPhase == 7)
            {
                TutorialCtrl.OnWorkDone(0);
            }
		}
		
		// Drawn over the gacha tab area after the tab itself, so it sits on top of the tab.
		if(UserDataCtrl.GetFreeLab() == 1 && UserDataCtrl.tutorialPhase > 7 && lab_free_tex != null)
			GUI.DrawTexture(fixSize(386,ht - 110.0f, 120, 67), lab_free_tex);
		
		
		isTouchLock = false;
        if(UserDataCtrl.tutorialPhase == 7 || UserDataCtrl.tutorialPhase == 8 || 
		   UserDataCtrl.tutorialPhase == 13 || UserDataCtrl.tutorialPhase == 20 || 
		   TutorialCtrl.NoTabs)
        {
            isTouchLock = true;
        }
		    
		if(doPicButton(fixSize(512.0f, ht - 120.0f, 128, 120), TitleResCtrl.inst.setting_bm_btn) 
			&& !isBusy && !isDialog && !isTouchLock && currentPage != PAGE_INDEX.SETTING)
		{
			if(currentPage != PAGE_INDEX.CAT_MEMO && currentPage != PAGE_INDEX.HELP)
			{
				setBackPage(PAGE_INDEX.SETTING, currentPage);
			}
			changePage(PAGE_INDEX.SETTING);
		}

        #endregion
        
		// The overlay covers the screen during the opening fade and the battle exit. At endScene 2
		// the battle scene loads, choosing "boss" or "game" by isBossStage.
		if(startScene || endScene > 0) {
			GUI.color = new Color(1.0f, 1.0f, 1.0f, scene_alpha);
			GUI.DrawTexture(fixSize(0, 0, wt, ht), TitleResCtrl.inst.black_bg);
			
			if(endScene == 2) {
				ServerControl.DisplayLoading(true);
				Application.LoadLevel(UserDataCtrl.isBossStage ? "boss":"game");
			}
		}
		
		if(body != null)
			body.drawDialog(1.0f);
	}

	/// <summary>
	/// A page can veto going back through cantBack. Counts traced: depth 1 becomes 0, then -1, and
	/// changePage brings it to 0 at SELECT_AREA. Depth 2 becomes 1, then 0, and changePage brings
	/// it to 1 at the recorded backPage.
	/// </summary>
	public void backPage()
	{
		if(body != null && body.cantBack())
				return;
				
		forword_page_count--;
			
		if(forword_page_count <= 0) {
			forword_page_count = -1;
			changePage(PAGE_INDEX.SELECT_AREA);
		} else {
			forword_page_count--;
			changePage(pdata[(int)currentPage].backPage);
		}
	}
	
	/// <summary>
	/// Does not check the current state. It records the target and restarts FADEOUT, and a later
	/// call before INIT replaces the target.
	/// </summary>
	public void changePage(PAGE_INDEX pidx)
	{			
        forword_page_count++;	
		nextPage = pidx;
		state = PAGE_STATE.FADEOUT;
		csound.SeReq(0);
	}
	
	public void goBattle()
	{
		endScene = 1;
	}
	
	/// <summary>
	/// Commits nextPage as currentPage, which is why removeOldPage must run first. slide_x is reset
	/// to 640 so the header always slides in from the right, even when no slide-out ran.
	/// </summary>
	void initNewPage()
	{
		currentPage = nextPage;
		body = null;
		switch( currentPage )
		{
		case PAGE_INDEX.SELECT_AREA:
			body = gameObject.AddComponent<SelectAreaPage>();
			break;
			
		case PAGE_INDEX.SELECT_STAGE:
			// The stage list is taken from the map's current area at the moment the page opens.
			body = gameObject.AddComponent<SelectStagePage>();
			((SelectStagePage)body).setStage(MapCtrl.inst.getCurrentAreaData());
			break;
			
		case PAGE_INDEX.SELECT_HERO:
			body = gameObject.AddComponent<SelectHeroPage>();
			break;
			
		case PAGE_INDEX.SELECT_EVENT_HERO:
			body = gameObject.AddComponent<SelectHeroPage>();
			break;
			
	   	case PAGE_INDEX.SETUP:
	   		body = gameObject.AddComponent<SetupPage>();
	   		break;
	   		
	   	case PAGE_INDEX.MOUSE:
	   		body = gameObject.AddComponent<MousePage>();
	   		break;
	   		
	   	case PAGE_INDEX.MOUSE_STAT:
	   		body = gameObject.AddComponent<MouseStatPage>();
	   		break;
	   		
	   	case PAGE_INDEX.MOUSE_POWERUP:
	   		body = gameObject.AddComponent<MousePowerUpPage>();
	   		break;
	   		
	   	case PAGE_INDEX.MOUSE_EVO:
	   		body = gameObject.AddComponent<MouseEvoPage>();
	   		break;
			
		case PAGE_INDEX.SELECT_MOUSE:
	   		body = gameObject.AddComponent<SelectMousePage>();
	   		break;


		case PAGE_INDEX.SHOP:
	   		body = gameObject.AddComponent<ShopPage>();
	   		break;
	   		
	   	case PAGE_INDEX.CHEESE_SHOP:
	   		body = gameObject.AddComponent<CheeseShopPage>();
	   		break;

	   	case PAGE_INDEX.ITEM_SHOP:
	   		body = gameObject.AddComponent<ItemShopPage>();
	   		break;
	   		
	   	case PAGE_INDEX.WEAPON_SHOP:
	   		body = gameObject.AddComponent<WeaponShopPage>();
	   		break;
	   		
	   	case PAGE_INDEX.GACHA:
	   		body = gameObject.AddComponent<NGachaPage>();
	   		break;
	   	case PAGE_INDEX.SINGLE_GACHA:
	   		body = gameObject.AddComponent<SingleGachaPage>();
	   		 break;
	   		
	   	case PAGE_INDEX.MULTI_GACHA:
	   		body = gameObject.AddComponent<MultiGachaPage>();
	   		break;


	   	case PAGE_INDEX.SETTING:
	   		body = gameObject.AddComponent<SettingPage>();
	   		break;

		case PAGE_INDEX.HELP:
	   		body = gameObject.AddComponent<HelpPage>();
	   		break;

		case PAGE_INDEX.CAT_MEMO:
	   		body = gameObject.AddComponent<CatMemoPage>();
	   		break;

        case PAGE_INDEX.EVENT_FINISHED:
            {
                EventFinishedPage efp = gameObject.AddComponent<EventFinishedPage>();
                body = efp;
                // HandleEvent opens this page only after checking that game_event is not null.
                efp.numFruit = UserDataCtrl.game_event.fruit;
            }
            break;

        case PAGE_INDEX.AREA_CLEAR:
            {
                AreaClearPage acp = gameObject.AddComponent<AreaClearPage>();
                body = acp;
                acp.numFruit = 10;
            }
            break;

        case PAGE_INDEX.GALLERY:
	   		body = gameObject.AddComponent<GalleryPage>();
	   		break;

        case PAGE_INDEX.SUPPORT:
	   		body = gameObject.AddComponent<SupportPage>();
	   		break;

		case PAGE_INDEX.HERO:
	   		body = gameObject.AddComponent<HeroPage>();
	   		break;

        case PAGE_INDEX.SELL_HERO:
	   		body = gameObject.AddComponent<SellHeroPage>();
	   		break;

		case PAGE_INDEX.HERO_STAT:
	   		body = gameObject.AddComponent<HeroStatPage>();
	   		break;
		
		case PAGE_INDEX.PURCHASE:
			body = gameObject.AddComponent<PurchasePage>();
			break;
		
		}
		
		slide_x = +640; 
	}
	
	/// <summary>
	/// Reads currentPage before initNewPage overwrites it, so it removes the page that is being
	/// left.
	/// </summary>
	void removeOldPage()
	{
		switch( currentPage )
		{
		case PAGE_INDEX.SELECT_AREA:
			isLastPageNoBG	= true;
			Destroy(gameObject.GetComponent<SelectAreaPage>());
			break;
			
		case PAGE_INDEX.SELECT_STAGE:
			Destroy(gameObject.GetComponent<SelectStagePage>());
			break;

		case PAGE_INDEX.SELECT_HERO:
			Destroy(gameObject.GetComponent<SelectHeroPage>());
			break;

		case PAGE_INDEX.SELECT_EVENT_HERO:
			Destroy(gameObject.GetComponent<SelectHeroPage>());
			break;

	   	case PAGE_INDEX.SETUP:
			Destroy(gameObject.GetComponent<SetupPage>());
	   		break;

	   	case PAGE_INDEX.MOUSE:
	   		Destroy(gameObject.GetComponent<MousePage>());
	   		break;
	   		
	   	case PAGE_INDEX.MOUSE_STAT:
	   		Destroy(gameObject.GetComponent<MouseStatPage>());
	   		break;
	   		
	   	case PAGE_INDEX.MOUSE_POWERUP:
	   		Destroy(gameObject.GetComponent<MousePowerUpPage>());
	   		break;
	   		
	   	case PAGE_INDEX.MOUSE_EVO:
	   		Destroy(gameObject.GetComponent<MouseEvoPage>());
	   		break;

		case PAGE_INDEX.SELECT_MOUSE:
	   		Destroy(gameObject.GetComponent<SelectMousePage>());
	   		break;


		case PAGE_INDEX.SHOP:
	   		Destroy(gameObject.GetComponent<ShopPage>());
	   		break;
	   		
	   	case PAGE_INDEX.CHEESE_SHOP:
	   		Destroy(gameObject.GetComponent<CheeseShopPage>());
	   		break;
	   		
	   	case PAGE_INDEX.ITEM_SHOP:
	   		Destroy(gameObject.GetComponent<ItemShopPage>());
	   		break;
	   		
	   	case PAGE_INDEX.WEAPON_SHOP:
	   		Destroy(gameObject.GetComponent<WeaponShopPage>());
	   		break;
	   		
	   	case PAGE_INDEX.GACHA:
	   		Destroy(gameObject.GetComponent<NGachaPage>());
	   		break;

	   	case PAGE_INDEX.SINGLE_GACHA:
	   		Destroy(gameObject.GetComponent<SingleGachaPage>());
	   		break;

	   	case PAGE_INDEX.MULTI_GACHA:
	   		Destroy(gameObject.GetComponent<MultiGachaPage>());
	   		break;


	   	case PAGE_INDEX.SETTING:
	   		Destroy(gameObject.GetComponent<SettingPage>());
	   		break;
	   		
	   	case PAGE_INDEX.HELP:
	   		Destroy(gameObject.GetComponent<HelpPage>());
	   		break;

		case PAGE_INDEX.CAT_MEMO:
	   		Destroy(gameObject.GetComponent<CatMemoPage>());
	   		break;

        case PAGE_INDEX.EVENT_FINISHED:
            {
                Destroy(gameObject.GetComponent<EventFinishedPage>());
            }
            break;

        case PAGE_INDEX.AREA_CLEAR:
            {
                Destroy(gameObject.GetComponent<AreaClearPage>());
                // Leaving the area-clear page queues NEXT_AREA, which continues the BOSS_CLEAR
                // flow on the next Update.
                SetEvent(MAP_EVENT.NEXT_AREA);
            }
            break;

		case PAGE_INDEX.GALLERY:
            Destroy(gameObject.GetComponent<GalleryPage>());
            break;

        case PAGE_INDEX.SUPPORT:
	   		Destroy(gameObject.GetComponent<SupportPage>());
	   		break;

		case PAGE_INDEX.HERO:
	   		Destroy(gameObject.GetComponent<HeroPage>());
	   		break;

        case PAGE_INDEX.SELL_HERO:
	   		Destroy(gameObject.GetComponent<SellHeroPage>());
	   		break;

		case PAGE_INDEX.HERO_STAT:
	   		Destroy(gameObject.GetComponent<HeroStatPage>());
	   		break;
		
		case PAGE_INDEX.PURCHASE:
			Destroy(gameObject.GetComponent<PurchasePage>());
			break;
		
		}		
	}
	
	
	/// <summary>
	/// The gacha result pages are mapped back to GACHA. For example, reaching the mouse tab from
	/// SINGLE_GACHA makes back go to the gacha menu rather than the result page.
	/// </summary>
	public void setBackPage(PAGE_INDEX src, PAGE_INDEX dest)
	{
		if(dest == PAGE_INDEX.SINGLE_GACHA || dest == PAGE_INDEX.MULTI_GACHA)
		{
			dest = PAGE_INDEX.GACHA;
		}
		pdata[(int)src].backPage = dest;	
	}
	
	public void changeBG(PAGE_INDEX src, int idx)
	{
		pdata[(int)currentPage].bg_idx = idx;	
	}
	
	/// <summary>
	/// Changes currentPage's bg_idx in the shared table. OnGUI reads it on the next draw, and -1
	/// hides the background.
	/// </summary>
	public void changeBG( int idx)
	{
		pdata[(int)currentPage].bg_idx = idx;	
	}

	/// <summary>
	/// Draws the texture with an invisible button over it. TouchTab is reported on any click, but
	/// the result is true only in IDLE, so clicks during transitions do nothing else.
	/// </summary>
	bool doPicButton(Rect rec, Texture2D tex)
	{
		GUI.DrawTexture(rec, tex);
		bool isClick	= GUI.Button(rec, System.String.Empty, GUIStyle.none);
		if(isClick)
		{
			TutorialCtrl.TouchTab();
		}
		return (state == PAGE_STATE.IDLE && isClick );
	}
	
	/// <summary>
	/// The map may move only on SELECT_AREA, in IDLE, with no dialog open, and not while a tutorial
	/// is active in phases 7, 8, 13 or 20.
	/// </summary>
	public bool canMoveMap()
	{
		bool isLocked	= TutorialCtrl.inst != null && ( UserDataCtrl.tutorialPhase == 7 || UserDataCtrl.tutorialPhase == 8 || 
			UserDataCtrl.tutorialPhase == 13 || UserDataCtrl.tutorialPhase == 20 );
		return ( currentPage == PAGE_INDEX.SELECT_AREA && 
			state == PAGE_STATE.IDLE  && !isDialog && !isLocked);
	}
	
	public void changeHeaderTexture(Texture2D _tex)
	{
		int tex_idx = pdata[(int)currentPage].hd_idx;
		// The slot is shared: every pdata entry with the same hd_idx (several use 2) shows the new
		// texture, and it persists with TitleResCtrl.inst across scene loads.
		TitleResCtrl.inst.header[tex_idx] = _tex;
	}
	
	Texture2D getHeader(int idx)
	{
		Texture2D  ret = null;
		
		if(currentPage == PAGE_INDEX.SELECT_AREA && MapCtrl.inst.current_state == MAP_STATE.COUNTRY)
		{
			ret = currentSubAreaTex;
		}
		else
		{
			int tex_idx = pdata[idx].hd_idx; 
			// Precondition: hd_idx is not -1; OnGUI checks this before calling.
			ret = TitleResCtrl.inst.header[tex_idx];
		}
		return ret;
	}
	
	Texture2D getBG(int idx)
	{
		// Precondition: bg_idx is not -1; OnGUI calls this only after checking.
		int tex_idx = pdata[idx].bg_idx; 
		return TitleResCtrl.inst.bg[tex_idx];
	}
	
	public float getWT()
	{
		return wt;
	}
	
	public float getHT()
	{
		return ht;
	}
	
	void drawEnergyBar()
	{

		// Example: energy 3 of MAX_ENERGY 5 gives a ratio of 0.6 and a fill width of 403 × 0.6 =
		// 241.8 inside the bar.
		float ratio	= (float)UserDataCtrl.getEnergy() / (float)UserDataCtrl.MAX_ENERGY;
		
		
		// main background
		GUI.DrawTexture(energy_bg_rect, energy_bg);
		GUI.DrawTexture(rank_small_rect, rank_small);

		// Shifts a two-digit rank left so it stays centred on the badge.
		float x	= UserDataCtrl.player_rank >= 10? 30: 42;
		drawNumber( x , 146, 1.0f, GetIntListSpecialNum(UserDataCtrl.player_rank.ToString()));
		
		GUI.DrawTexture(energy_bar_rect, energy_bar);
		
		// bar

        GUI.DrawTexture(fixSize(212, 134, 403*ratio, 19), energy_fill);
        GUI.DrawTexture(energy_txt_rect, energy_txt);

        // number
        string txt = UserDataCtrl.getEnergy().ToString() + "/" + UserDataCtrl.MAX_ENERGY.ToString();
        drawNumber(110.0f, 104.0f, 0.6f, GetIntListSpecialNum(txt));	
		
		// countdown timer
		
		int timerRemain		= 480 - UserDataCtrl.energy_timer_second;
		int minutes		= timerRemain / 60;
		int seconds		= timerRemain % 60;
		
		if( seconds >= 10 )
		{
			txt	= minutes.ToString() + ":" + seconds.ToString();
		}
		else
		{			
			
			txt	= minutes.ToString() + ":0" + seconds.ToString();
		}
		// The countdown appears only while energy is below the maximum.
		if( UserDataCtrl.getEnergy() < UserDataCtrl.MAX_ENERGY )
		{
			GUI.DrawTexture(time_txt_rect, time_txt);
			drawNumber(532.0f, 100, 0.7f, GetIntListSpecialNum(txt));
		}
		if(isHold)
		{
			GUI.DrawTexture(next_rank_rect, next_rank);
			
			int next_star = UserDataCtrl.CalculateNextRankStars();
			x	= next_star >= 10? 200: 216;
			drawNumber( x , 98, 0.6f, GetIntListSpecialNum(next_star.ToString()));
		}
	}
	
	protected void drawNumber(float x, float y, float scale, List<int> digit)
	{
		Texture2D	tex;
		float		w = 0.0f, h = 0.0f;
		
		// The digit list arrives reversed, so walking it from the end draws left to right. An
		// out-of-range index draws nothing but still advances x by the previous glyph's width, or
		// by 0 for the first.
		for (int k = digit.Count-1; k >= 0; k--) {
			int		i = digit[k];
			if	(i >= 0 && i < TitleResCtrl.inst.number_tex.Length) {
				tex	= TitleResCtrl.inst.number_tex[i];
				w		= tex.width * scale;
				h		= tex.height * scale;
				GUI.DrawTexture(fixSize(x, y, w, h), tex);
			}
			x	+=	w;
		}
	}
	
	/// <summary>
	/// Builds the list last character first. '/' becomes 10 and ':' becomes 11; other characters
	/// become their offset from '0'. For example, "12/50" gives [0,5,10,2,1], while '-' gives -3,
	/// which drawNumber skips.
	/// </summary>
	private List<int> GetIntListSpecialNum(string txt)
	{
		List<int> digit = new List<int>();
		for (int k = txt.Length-1; k >= 0; k--) {
			if( txt[k] == Convert.ToChar("/")){
				digit.Add(10);
			}else if( txt[k] == Convert.ToChar(":")){
				digit.Add(11);
			} else {
				digit.Add(Convert.ToInt32(txt[k] - '0'));
			}
				
		}
		
		return digit;
	}
	
	public void UpdatePage(string s)
	{
		if(body != null)
			body.UpdatePage(s);
	}
	
	public void getEventsCallback(List<Dictionary<string,object>> evts)
	{
        // Server callbacks are forwarded only while SELECT_AREA is current; on any other page the
        // data is dropped.
        if (currentPage == PAGE_INDEX.SELECT_AREA)
        {
            ((SelectAreaPage)body).SAgetEventsCallback(evts);
        }
	}
	
	public void getAnnounceCallback(List<Dictionary<string, object>> infos)
	{
		if(currentPage == PAGE_INDEX.SELECT_AREA)
		{
			((SelectAreaPage)body).SAgetAnnounceCallback(infos);
		}
	}
	
	public void getInviteNum(string num)
	{
		if(currentPage == PAGE_INDEX.SELECT_AREA)
		{
			((SelectAreaPage)body).SAgetInviteNum(num);
		}
	}
    
}
