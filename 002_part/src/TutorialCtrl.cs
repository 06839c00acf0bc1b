/*
 * Runs a step-by-step tutorial overlay whose current step is the saved UserDataCtrl.tutorialPhase,
 * drawing dialog images, arrows, a hand and highlight frames over the game and title screens. Each
 * frame, Update calls the phase's Init method until it returns true, then calls its Upd method,
 * and OnGUI calls its GUI method; the static worki counter tracks the sub-step inside a phase.
 * Other code moves the tutorial on through the static OnPuzzleTurn, OnScreenTouch and OnWorkDone
 * hooks and through taps inside the highlight rect, and asks CanMoveJewel and CanRotateJewel
 * before letting the player act. endPhase raises and saves the phase and destroys the object at
 * scene-switch points, so Create builds a fresh single instance for the next scene.
 */
using UnityEngine;
using System;

public class TutorialCtrl : SpriteManagerBehaviour {

    /// <summary>
    /// Phase numbers at which a new part of the tutorial begins; endPhase destroys the object when
    /// the phase reaches TITLE_START, GAME_2_START, TITLE2_START, GAME_3_START or 21, and
    /// GAME_0_START and TITLE3_START are not among those checks.
    /// </summary>
    public const int TUTORIAL_GAME_0_START = 1;
    public const int TUTORIAL_TITLE_START = 7;
    public const int TUTORIAL_GAME_2_START = 9;
    public const int TUTORIAL_TITLE2_START = 13;
    public const int TUTORIAL_GAME_3_START = 14;
    public const int TUTORIAL_TITLE3_START = 20;
    
    /// <summary>
    /// Scene name passed to Create; only "game" makes Start measure toBoard from the puzzle board,
    /// so in other scenes toBoard stays 0.
    /// </summary>
    public string scene = "game";
	
	/// <summary>
	/// Current tutorial phase, loaded from UserDataCtrl.tutorialPhase in Start and raised only by
	/// endPhase; a value with no switch case, such as 15, runs and draws nothing.
	/// </summary>
	private int phase;

    /// <summary>
    /// Dialog image for the current step, replaced by Init and by the hooks; setDialogRect must run
    /// after each load because dialogR is worked out from this texture's size.
    /// </summary>
    private Texture2D dialog;
    private Rect dialogR;
    private Texture2D downorange;
    private Texture2D hand;
    private Texture2D handside;
    private Texture2D jewelhl;
    private Texture2D jewelhl_long;
    private Texture2D rightarrow;
    private Texture2D turnhl;
    private Texture2D uparrow;
    private Texture2D uporange;
    private Texture2D diagarrow;
    /// <summary>
    /// Screen rects for the textures above, built with fixSize or written as layout numbers divided
    /// by sdp; the arrow and hand y values are rewritten every frame by the Upd methods.
    /// </summary>
    private Rect downorangeR;
    private Rect handR;
    private Rect handsideR;
    private Rect jewelhlR;
    private Rect rightarrowR;
    private Rect turnhlR;
    private Rect uparrowR;
    private Rect uporangeR;
    private Rect diagarrowR;

    /// <summary>
    /// False until the current phase's Init succeeds; while it is false, Update retries Init every
    /// frame and OnGUI draws nothing. endPhase clears it so the next phase initialises.
    /// </summary>
    private bool phaseInit = false;
    /// <summary>
    /// Distance from the top of the screen down to the board, ht minus board_t_ht; most game-phase
    /// rects are placed as offsets from it.
    /// </summary>
    private float toBoard;
	/// <summary>
	/// Top edge of the bobbing arrow when it points at a 3D object, kept so the bob can be added to
	/// a fixed base each frame.
	/// </summary>
	private float orangeYStart;
    /// <summary>
    /// Seconds since the phase, or some sub-steps, began; the Upd methods turn it into a repeating
    /// 0–99 cycle for animations.
    /// </summary>
    private float timer = 0;
    /// <summary>
    /// Sub-step inside the current phase, static so CanMoveJewel and CanRotateJewel can read it;
    /// reset to 0 on every Init attempt and raised by the hooks and taps.
    /// </summary>
    public static int worki;
    /// <summary>
    /// Countdown in seconds; while it is positive, Update lowers it and calls endPhase once it
    /// reaches zero, giving a delayed end.
    /// </summary>
    private float endPhaseAfter = 0f;
    /// <summary>
    /// Static flag set true in several title-screen steps and cleared by Create, Start, OnDestroy,
    /// on entering phase 8 and at one lab step; this class does not read it.
    /// </summary>
    public static bool NoTabs = false;

    private bool tabPushed = false;
    /// <summary>
    /// Top-origin position where the current touch began; a tap counts only when both this point
    /// and the release point lie in jewelhlR, so a drag that only ends inside the frame does not
    /// count.
    /// </summary>
    private Vector2 beganTouch;

	/// <summary>
	/// Single live instance; the static hooks do nothing while it is null.
	/// </summary>
	public static TutorialCtrl inst = null;

	/// <summary>
	/// Clearing the statics lets Create build a new instance later and makes CanMoveJewel and
	/// CanRotateJewel allow everything again.
	/// </summary>
	void OnDestroy(){
		TutorialCtrl.inst = null;
        NoTabs = false;
	}

	/// <summary>
	/// Adds the component to a new GameObject only when no instance exists; if one exists, its
	/// scene is left unchanged and only NoTabs is reset.
	/// </summary>
	public static void Create(string scn){
        if (TutorialCtrl.inst == null){
            GameObject go = new GameObject("tutorial");
            TutorialCtrl.inst = go.AddComponent<TutorialCtrl>();
            TutorialCtrl.inst.scene = scn;
        }
        NoTabs = false;
    }
	
	/// <summary>
	/// Reads the saved phase and loads the shared overlay textures once, while dialog textures are
	/// loaded per step later. toBoard needs GameCtrl.inst.board, so it is measured only in the game
	/// scene.
	/// </summary>
	void Start () {
		this.Init();
		this.phase = UserDataCtrl.tutorialPhase;

		downorange = Resources.Load("GUIs/tutorial/downorange") as Texture2D;
		hand = Resources.Load("GUIs/tutorial/hand") as Texture2D;
		jewelhl = Resources.Load("GUIs/tutorial/jewelhl") as Texture2D;
		jewelhl_long = Resources.Load("GUIs/tutorial/jewelhl_long") as Texture2D;
		rightarrow = Resources.Load("GUIs/tutorial/rightarrow") as Texture2D;
		turnhl = Resources.Load("GUIs/tutorial/turnhl") as Texture2D;
		uparrow = Resources.Load("GUIs/tutorial/uparrow") as Texture2D;
        uporange = Resources.Load("GUIs/tutorial/uporange") as Texture2D;
        diagarrow = Resources.Load("GUIs/tutorial/diagarrow") as Texture2D;

		if (this.scene.Equals("game")){
			toBoard = ht - GameCtrl.inst.board.board_t_ht;
		}

		this.phaseInit = false;
        NoTabs = false;
    }
	
	void Update () {
		// Init methods return false while their scene is not ready (for game phases: not in
		// JEWEL_TIME or matches still resolving), so this block repeats each frame until one
		// succeeds; timer, worki and tabPushed are reset on every attempt.
		if (!this.phaseInit) {
			bool r = false;
			switch (this.phase) {
				case 1: r = InitMoveJewelPhase(); break;
				case 2: r = InitRotJewelPhase(); break;
				case 3: r = InitTurnPhase(); break;
				case 4: r = InitPlusJewelPhase(); break;
				case 5: r = InitComboPhase(); break;
				case 6: r = InitBattlePhase(); break;
				case 7: r = InitLabPhase(); break;
				case 8: r = InitStorePhase(); break;
				case 9: r = InitRockPhase(); break;
				case 10: r = InitJamaPhase(); break;
				case 11: r = InitOnionPhase(); break;
				case 12: r = InitBigShitPhase(); break;
				case 13: r = InitPowerupPhase(); break;
				case 14: r = InitBossPhase(); break;
				case 20: r = InitDeckPhase(); break;
			}
			this.timer = 0;
			TutorialCtrl.worki = 0;
			this.phaseInit = r;
			this.tabPushed = false;
		}
		
		if (!this.phaseInit) return;

		switch (this.phase) {
			case 1: UpdMoveJewelPhase(); break;
			case 2: UpdRotJewelPhase(); break;
			case 3: UpdTurnPhase(); break;
			case 4: UpdPlusJewelPhase(); break;
			case 5: UpdComboPhase(); break;
			case 6: UpdBattlePhase(); break;
			case 7: UpdLabPhase(); break;
			case 8: UpdStorePhase(); break;
			case 9: UpdRockPhase(); break;
			case 10: UpdJamaPhase(); break;
			case 11: UpdOnionPhase(); break;
			case 12: UpdBigShitPhase(); break;
			case 13: UpdPowerupPhase(); break;
			case 14: UpdBossPhase(); break;
			case 20: UpdDeckPhase(); break;
		}

        // Counts down the delay that onWorkDone sets in phase 5; endPhase runs on the frame the
        // value crosses zero, and it is set back to exactly 0, which GUIComboPhase reads as no
        // delay pending.
        if (this.endPhaseAfter > 0)
        {
            this.endPhaseAfter -= Time.deltaTime;
            if (this.endPhaseAfter <= 0)
            {
                this.endPhaseAfter = 0;
                endPhase();
            }
        }

        // On mobile each active touch is forwarded with its own phase; elsewhere the left mouse
        // button is mapped to touch phases: the press frame gives Began, holding gives Moved and
        // release gives Ended.
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer) {
            int n = Input.touchCount;
            if (n > 0) {
                for (int i = 0; i < n; i++) {
                    Touch tc = Input.GetTouch(i);
                    Vector2 touch = tc.position;
                    doTouchSelect( touch, tc.phase );
                }
            }
        } else {
            bool down = Input.GetMouseButtonDown(0);
            if (Input.GetMouseButtonUp(0)) {
                Vector2 m = Input.mousePosition;
                doTouchSelect( m, TouchPhase.Ended );
            } else if (Input.GetMouseButton(0)) {
                Vector2 m = Input.mousePosition;
                // GetMouseButton is also true on the press frame, so down picks Began there.
                doTouchSelect(m, down?TouchPhase.Began:TouchPhase.Moved);
            }
        }
	}

    public static void TouchTab()
    {
        if (TutorialCtrl.inst != null)
        {
            TutorialCtrl.inst.touchTab();
        }
    }
    public void touchTab()
    {
        tabPushed = true;
    }

    private void doTouchSelect(Vector2 touch, TouchPhase tpha)
    {
        // Input positions have their origin at the bottom left; flipping y moves them into the
        // top-left GUI space the rects use.
        touch.y = Screen.height - touch.y;
        Vector2 pos = new Vector2(touch.x, touch.y);

        if (tpha == TouchPhase.Began) {
            this.beganTouch = pos;

        } else if (tpha == TouchPhase.Ended) {
            switch(this.phase) {
			case 8:
				// Phase 8 ends only on a tap in the highlight at worki 5, which OnWorkDone(10)
				// reaches, and it then opens the area selection page.
				if (TutorialCtrl.worki == 5 && this.jewelhlR.Contains(pos) && this.jewelhlR.Contains(this.beganTouch)){
					endPhase();
					TitleSceneCtrl.inst.changePage( PAGE_INDEX.SELECT_AREA );
				}
			break;
            case 12:
                if (this.jewelhlR.Contains(pos) && this.jewelhlR.Contains(this.beganTouch))
                {
                    endPhase();
                }
            break;
            case 14:
                // Boss phase takes two taps: the first, inside the top-right frame from
                // InitBossPhase, loads the second dialog, moves the frame to a wide bar at the top
                // (drawn with jewelhl_long from worki 1 on) and lifts the arrow beneath it; the
                // second tap inside that bar ends the phase.
                if (TutorialCtrl.worki == 0){
                    if (this.jewelhlR.Contains(pos) && this.jewelhlR.Contains(this.beganTouch)){
                        TutorialCtrl.worki++;
                        this.dialog = Resources.Load("GUIs/tutorial/game3_1") as Texture2D;
                        setDialogRect(2f);
                        jewelhlR = this.fixSize(45, 0, 350, 60);
                        this.uporangeR = fixSize(wt/2 - uporange.width/2, 90, uporange.width, uporange.height);
                    }
                } else if (TutorialCtrl.worki == 1){
                    if (this.jewelhlR.Contains(pos) && this.jewelhlR.Contains(this.beganTouch)){
                        endPhase();
                    }
                }
            break;
            }
            this.tabPushed = false;
        }
    }

    /// <summary>
    /// Returns true outside the tutorial. Otherwise moving is blocked in phases 2, 5, 6, 9, 10, 11
    /// and 12, and in phase 4 until worki passes 0: phase 4 with worki 0 gives false, with worki 1
    /// true. It reads the saved UserDataCtrl.tutorialPhase, not the instance's phase field.
    /// </summary>
    public static bool CanMoveJewel(){
        if (TutorialCtrl.inst == null) return true;
        return UserDataCtrl.tutorialPhase != 2 
            && (UserDataCtrl.tutorialPhase != 4 || TutorialCtrl.worki > 0)
            && UserDataCtrl.tutorialPhase != 5
            && UserDataCtrl.tutorialPhase != 6
            && UserDataCtrl.tutorialPhase != 9
            && UserDataCtrl.tutorialPhase != 10
            && UserDataCtrl.tutorialPhase != 11
            && UserDataCtrl.tutorialPhase != 12;
    }

    /// <summary>
    /// Same rules as CanMoveJewel except that rotating is blocked in phase 1 instead of phase 2, so
    /// each of the first two phases allows only one of the two actions.
    /// </summary>
    public static bool CanRotateJewel(){
        if (TutorialCtrl.inst == null) return true;
        return UserDataCtrl.tutorialPhase != 1
            && (UserDataCtrl.tutorialPhase != 4 || TutorialCtrl.worki > 0)
            && UserDataCtrl.tutorialPhase != 5 
            && UserDataCtrl.tutorialPhase != 6 
            && UserDataCtrl.tutorialPhase != 9
            && UserDataCtrl.tutorialPhase != 10
            && UserDataCtrl.tutorialPhase != 11
            && UserDataCtrl.tutorialPhase != 12;
    }
    
	void OnGUI () {
		if (!this.phaseInit) return;
		// Unity draws GUI with lower depth on top, so the overlay at depth 10 sits beneath OnGUI
		// scripts using lower depths; depth goes back to 0 afterwards.
		GUI.depth = 10;
		switch (this.phase) {
			case 1: GUIMoveJewelPhase(); break;
			case 2: GUIRotJewelPhase(); break;
			case 3: GUITurnPhase(); break;
			case 4: GUIPlusJewelPhase(); break;
			case 5: GUIComboPhase(); break;
			case 6: GUIBattlePhase(); break;
			case 7: GUILabPhase(); break;
			case 8: GUIStorePhase(); break;
			case 9: GUIRockPhase(); break;
			case 10: GUIJamaPhase(); break;
			case 11: GUIOnionPhase(); break;
			case 12: GUIBigShitPhase(); break;
			case 13: GUIPowerupPhase(); break;
			case 14: GUIBossPhase(); break;
			case 20: GUIDeckPhase(); break;
		}
		GUI.depth = 0;
	}
	

	/// <summary>
	/// Scales the current dialog to 75% and centres it horizontally with its middle at ht/divd; a
	/// 400×200 texture becomes 300×150 with x = wt/2 − 150, and divd 4 puts its centre a quarter of
	/// the way down. dialog must already be loaded.
	/// </summary>
	private void setDialogRect(float divd = 4) {
        float f = 0.75f;
		this.dialogR = fixSize( wt/2-(dialog.width*f)/2, ht/divd - (dialog.height*f)/2, dialog.width*f, dialog.height*f);
	}

	public static void OnPuzzleTurn(){
		if (TutorialCtrl.inst != null) {
			TutorialCtrl.inst.onPuzzleTurn();
		}		
	}
	public static void OnScreenTouch() {
        if (TutorialCtrl.inst != null){
            TutorialCtrl.inst.onScreenTouch();
        }
    }
    /// <summary>
    /// In phases 3, 6, 9 and 10, any screen touch reported by other code ends the phase.
    /// </summary>
    public void onScreenTouch() {
        switch(this.phase) {
        case 3: case 6: case 9: case 10:
            endPhase();
            break;
        }
    }

	public static void OnWorkDone(int w) {
		if (TutorialCtrl.inst != null) {
			TutorialCtrl.inst.onWorkDone(w);
		}
	}
	/// <summary>
	/// Other code reports numbered tasks w; each phase maps certain w values to its sub-steps,
	/// moving the arrow (downorangeR) and the frame (jewelhlR) and swapping the dialog. Values a
	/// phase does not list are ignored.
	/// </summary>
	public void onWorkDone(int w) {
        switch (this.phase) {
		case 4:
			// Phase 4: w 0 switches to the turn-button highlight and raises worki, which also
			// unblocks moving and rotating; any higher w ends the phase.
			if (w == 0) {
				TutorialCtrl.worki++;
				dialog = Resources.Load("GUIs/tutorial/game1_3_1") as Texture2D;
				setDialogRect(5f);
				turnhlR = fixSize( wt-300f,toBoard-110f,150,60 );
			} else if (w > 0) {
				endPhase();
			}
		break;
        case 13:
            if (w == 0){
                // Positions are layout numbers divided by sdp, written straight into the rect; y
                // subtracts the arrow height so its bottom edge lands on the given y, here 375.
                downorangeR.x = 50 / sdp;
                downorangeR.y = (375 - downorange.height) / sdp;
                TutorialCtrl.worki++;
                this.timer = 0;
                NoTabs = true;
            } else if (w == 1){
                downorangeR.x = 330 / sdp;
                downorangeR.y = (570 - downorange.height) / sdp;
                TutorialCtrl.worki++;
                this.timer = 0;
            } else if (w == 2){
                this.dialog = Resources.Load("GUIs/tutorial/title2_0_1") as Texture2D;
                setDialogRect(2f);
                TutorialCtrl.worki++;
            } else if (w == 3){
                endPhase();
            }
            break;
        case 20:
            if (w == 0){
                downorangeR.x = 350 / sdp;
                downorangeR.y = (370 - downorange.height) / sdp;
                jewelhlR = fixSize(155, 510, 180, 115);
                TutorialCtrl.worki++;
                this.timer = 0;
                NoTabs = true;
            } else if (w == 1){
                downorangeR.x = 330 / sdp;
                downorangeR.y = (540 - downorange.height) / sdp;
                jewelhlR = fixSize(280, 540, 170, 55);
                TutorialCtrl.worki++;
                this.timer = 0;
                this.dialog = Resources.Load("GUIs/tutorial/title2_2") as Texture2D;
                setDialogRect(1.5f);
            } else if (w == 2){
                TutorialCtrl.worki++;
            } else if (w == 3 && TutorialCtrl.worki >= 3){
                endPhase();
            }
            break;
        case 7:
            // Phase 7 walks worki from 0 to 7 as w 0 through 6 arrive, and each step moves the
            // arrow and frame; w 7 ends the phase. The separate ifs cannot chain because w is
            // fixed for the call.
            if (w == 0){
                this.dialog = Resources.Load("GUIs/tutorial/title1_0_0") as Texture2D;
                setDialogRect(4f);
                downorangeR.x = 340 / sdp;
                downorangeR.y = (350 - downorange.height) / sdp;
                jewelhlR = fixSize(282, 540, 170, 85);
                TutorialCtrl.worki++;
                this.timer = 0;
                NoTabs = true;
            } if (w == 1){
                TutorialCtrl.worki++;
            } if (w == 2){
                this.dialog = Resources.Load("GUIs/tutorial/title1_0_1") as Texture2D;
                setDialogRect(4f);
                downorangeR.x = 110 / sdp;
                downorangeR.y = (ht - 120 - downorange.height) / sdp;
                jewelhlR = fixSize( 95, ht - 80, 100, 80 );
                // NoTabs is released for this step only and set again at w 3.
                NoTabs = false;
                TutorialCtrl.worki++;
            } if (w == 3){
                NoTabs = true;
                this.dialog = Resources.Load("GUIs/tutorial/title1_0_2") as Texture2D;
                setDialogRect(4f);
                jewelhlR = fixSize( 60, 500, 150, 100 );
                downorangeR.x = 110 / sdp;
                downorangeR.y = (490 - downorange.height) / sdp;
                TutorialCtrl.worki++;
            } if (w == 4){
                this.dialog = Resources.Load("GUIs/tutorial/title1_0_3") as Texture2D;
                setDialogRect(2f);
                downorangeR.x = 200 / sdp;
                downorangeR.y = (150 - downorange.height) / sdp;
                TutorialCtrl.worki++;
            } if (w == 5){
                this.dialog = Resources.Load("GUIs/tutorial/title1_0_4") as Texture2D;
                setDialogRect(4f);
                jewelhlR = fixSize(270, 500, 150, 100);
                downorangeR.x = 310 / sdp;
                downorangeR.y = (490 - downorange.height) / sdp;
                TutorialCtrl.worki++;
            } if (w == 6){
                TutorialCtrl.worki++;
            } if (w == 7){
                endPhase();
            }
            break;
        case 8:
            // Phase 8 steps follow w 0 to 3; w 4 to 9 do nothing, and w 10 moves on to the final
            // step whose tap doTouchSelect handles.
            if (w == 0){
                downorangeR.x = 378 / sdp;
                downorangeR.y = (173 - downorange.height) / sdp;
                TutorialCtrl.worki++;
            } else if (w == 1){
                downorangeR.x = 285 / sdp;
                downorangeR.y = (480 - downorange.height) / sdp;
                TutorialCtrl.worki++;
            } else if (w == 2){
                TutorialCtrl.worki++;
                downorangeR.x = 210 / sdp;
                downorangeR.y = (480 - downorange.height) / sdp;
            } else if (w == 3){
                this.dialog = Resources.Load("GUIs/tutorial/title1_2") as Texture2D;
                downorangeR.x = 10 / sdp;
                downorangeR.y = (ht - 120 - downorange.height) / sdp;
                jewelhlR = fixSize( 0, ht - 80, 100, 80 );
                TutorialCtrl.worki++;
            } else if (w == 10){
                downorangeR.x = 340 / sdp;
                downorangeR.y = (530 - downorange.height) / sdp;
                TutorialCtrl.worki++;
                // Tops cheese up only when it is below 1; a player with 0 gets exactly 1 and other
                // counts are left alone.
                int cheese = UserDataCtrl.getCheese();
                if (cheese < 1){
                    UserDataCtrl.addCheese(1);
                }
                NoTabs = true;
            }
            break;
        case 11:
            // Phase 11 advances only when w matches the current worki, so a report that comes
            // early or repeats a finished step is ignored; w 0, then 1, then 2 ends it.
            if (TutorialCtrl.worki == 0 && TutorialCtrl.worki == w){
                uporangeR.x = (wt - 145)/this.sdp;
                uporangeR.y = 40/sdp;
                jewelhlR = fixSize(wt - 137, 12, GameCtrl.inst.board.board_cell_tw + 10, GameCtrl.inst.board.board_cell_tw + 10);
                TutorialCtrl.worki++;
            } if (TutorialCtrl.worki == 1 && TutorialCtrl.worki == w){
                jewelhlR = fixSize(275, toBoard + 72, GameCtrl.inst.board.board_cell_tw + 10, GameCtrl.inst.board.board_cell_tw + 10);
                TutorialCtrl.worki++;
            } if (TutorialCtrl.worki == 2 && TutorialCtrl.worki == w){
                endPhase();
            }
            break;
        case 5:
            // Phase 5: w 0 resets hero 0's spturn, enables its special attack and points the arrow
            // above that hero; w 1 after that schedules the end four seconds later instead of
            // ending at once.
            if (TutorialCtrl.worki == 0 && w == 0){
                dialog = Resources.Load("GUIs/tutorial/game1_4_1") as Texture2D;
				setDialogRect(1.5f);

				HeroMouse h = GameCtrl.inst.heroctl.GetHeroByIndex( 0 );
				h.spturn = 0;
				h.SpecialAttackEnable();

				// WorldToScreenPoint gives bottom-origin pixels; multiplying by sdp puts them in
				// the units of ht, and ht − (y + arrow height) flips to top-origin with the
				// arrow's bottom edge on the point.
				Vector3 pos = Camera.main.WorldToScreenPoint( h.gobj.transform.GetChild(0).position + Vector3.up * 2);
				pos *= sdp;

				orangeYStart = ht - (pos.y + downorange.height);
				downorangeR.y = orangeYStart / sdp;
				downorangeR.x = ( pos.x - downorange.width/2 ) / sdp;

				TutorialCtrl.worki++;
            }
            if (TutorialCtrl.worki == 1 && w == 1){
                this.endPhaseAfter = 4.0f;
            }
            break;
		}
	}
	
	/// <summary>
	/// Phase 1 needs two puzzle turns: the first raises worki to 1, loads the next dialog and makes
	/// the GUI draw the right arrow instead of the up arrow; the second ends the phase. Phase 2
	/// also ends on its second turn.
	/// </summary>
	public void onPuzzleTurn() {
        switch (this.phase) {
			case 1: 
				TutorialCtrl.worki++;
				if (TutorialCtrl.worki > 1) {
					endPhase();
				} else {
					dialog = Resources.Load("GUIs/tutorial/game1_0_1") as Texture2D;
					setDialogRect(4f);
				}
			break;
			case 2: 
				TutorialCtrl.worki++;
				if (TutorialCtrl.worki > 1) {
					endPhase();
				}
			break;
		}
	}

	/// <summary>
	/// Moves to the next phase and saves it. At 7, 9, 13, 14 and 21 the object is destroyed,
	/// closing this scene's part of the tutorial; Unity destroys it at the end of the frame, so the
	/// current Update still finishes, and OnDestroy then clears the statics. Entering phase 8
	/// releases NoTabs.
	/// </summary>
	private void endPhase() {
		this.phaseInit = false;
		this.phase++;
		UserDataCtrl.updateTutorialPhase(this.phase);

		if (this.phase == TUTORIAL_TITLE_START || this.phase == TUTORIAL_GAME_2_START || 
            this.phase == 21 || this.phase == TUTORIAL_TITLE2_START || this.phase == TUTORIAL_GAME_3_START){
			Destroy(this.gameObject);
		}
        if (this.phase == 8)
        {
            NoTabs = false;
        }
	}


	//////// phase1
	private void GUIMoveJewelPhase(){
		// Game phases draw and animate only in JEWEL_TIME with checkMatchFinished set.
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return;
		
		GUI.DrawTexture(this.dialogR, this.dialog);

		if (TutorialCtrl.worki == 0){
			GUI.DrawTexture(this.uparrowR, this.uparrow);
		} else {
			GUI.DrawTexture(this.rightarrowR, this.rightarrow);
		}
		GUI.DrawTexture(this.handR, this.hand);
	}
	private bool InitMoveJewelPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return false;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return false;

		this.dialog = Resources.Load("GUIs/tutorial/game1_0") as Texture2D;
		setDialogRect(4f);

		// All y inputs are offsets from toBoard, so the hints follow the board's position.
		this.uparrowR = fixSize( 270, toBoard+40, this.uparrow.width, this.uparrow.height);
		this.handR = fixSize( 260, toBoard+40, this.hand.width, this.hand.height);
		this.rightarrowR = fixSize( 100,  toBoard+5, this.rightarrow.width, this.rightarrow.height);

		return true;
	}

	private void UpdMoveJewelPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return;
		this.timer += Time.deltaTime;
		// tm cycles 0..99 once per second (timer 1.37 s gives 37); with fsr equal to tm, the hand
		// slides 99 units down in step 0 or right in step 1, then jumps back.
		int tm = (int)(this.timer * 100) % 100;
		float fsr = tm * 1f;
		
		if (TutorialCtrl.worki == 0){
			float posy = toBoard+40;
			this.handR.y = (posy + fsr)/sdp;
		} else {
			float posx = 100;
			this.handR.y = (toBoard+30)/sdp;
			this.handR.x = (posx + fsr)/sdp;
		}
    }

	//////// phase 2
	private void GUIRotJewelPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return;

		GUI.DrawTexture(this.dialogR, this.dialog);
		GUI.DrawTexture(this.handR, this.hand);
	}
	private bool InitRotJewelPhase() {
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return false;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return false;
		
		this.dialog = Resources.Load("GUIs/tutorial/game1_1") as Texture2D;
		setDialogRect(4f);
		
		this.handR = fixSize( 260, toBoard + 130, this.hand.width, this.hand.height);
		
		return true;
	}
	private void UpdRotJewelPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return;
		this.timer += Time.deltaTime;
		int tm = (int)(this.timer * 100) % 100;
		float fsr = tm * 1f;
		
		if (TutorialCtrl.worki == 0){
			// Step 0 shrinks the hand from 1.0 toward 0.7 each second, so tm 50 gives 0.85; m is
			// half the lost width, added to x and y to keep the smaller hand centred: width 100 at
			// 0.85 gives m 7.5.
			float px = 0.7f + (0.3f - ((float)tm)/100*0.3f);
			
			float m = (hand.width - hand.width*px)*0.5f;
			
			this.handR = fixSize( 260 + m, toBoard + 130 + m, hand.width*px, hand.height*px);
		} else {
			// Step 1 moves the hand right by fsr and down by a sine arc that peaks at 30 units
			// mid-cycle; tm 50 gives 50 right and 30 down.
			this.handR = fixSize( 260 + fsr, toBoard + 180 + Mathf.Sin(fsr/100f*Mathf.PI)*30, this.hand.width, this.hand.height);
		}		
	}

	//////// phase3
	private void GUITurnPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		
		GUI.DrawTexture(this.dialogR, this.dialog);
		GUI.DrawTexture(this.downorangeR, this.downorange);
		GUI.DrawTexture(this.turnhlR, this.turnhl);
	}
	private bool InitTurnPhase() {
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return false;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return false;
		
		this.dialog = Resources.Load("GUIs/tutorial/game1_2") as Texture2D;
		setDialogRect(4f);
		
		// The arrow's bottom edge sits 20 units above the turn-button frame, right-aligned with a
		// 2-unit margin.
		this.downorangeR = fixSize( wt - this.downorange.width - 2, toBoard - 110 - this.downorange.height - 20, this.downorange.width, this.downorange.height);
		this.turnhlR = fixSize( wt - 170 - 1, toBoard - 110, 170, 50);
		
		return true;
	}
	private void UpdTurnPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return;
		this.timer += Time.deltaTime;
		int tm = (int)(this.timer * 100) % 100;
		// fsr = tm × 0.3 gives a 0–29.7 unit bob: the arrow drops that far from its base over each
		// second and jumps back. The later phases use the same pattern.
		float fsr = tm * 0.3f;
		
		float posy = toBoard - 110 - this.downorange.height - 20;
		this.downorangeR.y = (posy + fsr)/sdp;
	}	

	//////// phase 4
	private void GUIPlusJewelPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		
		GUI.DrawTexture(this.dialogR, this.dialog);
		// At worki 0 the special jewel is framed; after onWorkDone(0) the turn button is framed
		// instead.
		if (TutorialCtrl.worki > 0){
			GUI.DrawTexture(this.turnhlR, this.turnhl);
		} else {
			GUI.DrawTexture(this.jewelhlR, this.jewelhl);
			GUI.DrawTexture(this.downorangeR, this.downorange);
		}
	}
	private bool InitPlusJewelPhase() {
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return false;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return false;
		
		this.dialog = Resources.Load("GUIs/tutorial/game1_3") as Texture2D;
		setDialogRect(4f);
		
		this.jewelhlR = fixSize( 275, toBoard + 72, GameCtrl.inst.board.board_cell_tw + 10, GameCtrl.inst.board.board_cell_tw + 10);
		this.downorangeR = fixSize( 270, toBoard - 20, this.downorange.width, this.downorange.height);

        // Point 10 units inside the cell 4 cell widths across and 3 down from the board margin;
        // the jewel there becomes a JEWEL_SPECIAL_ADD10 piece and its sprite is refreshed. If no
        // jewel is found, endPhase skips the phase.
        Vector2 pos = new Vector2(GameCtrl.inst.board.margin + 4*GameCtrl.inst.board.board_cell_w + 10, GameCtrl.inst.board.margin + 3*GameCtrl.inst.board.board_cell_w + 10);

        JewelPiece jw = GameCtrl.inst.jewelctl.GetJewel(pos);
		if (jw != null) {
			jw.color = jw.disp_color = JEWEL_COLOR.JEWEL_SPECIAL_ADD10;
            GameCtrl.inst.jewelctl.SetSprite(ref jw);
        } else {
			endPhase();
		}

		return true;
	}
	private void UpdPlusJewelPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return;
		this.timer += Time.deltaTime;
		int tm = (int)(this.timer * 100) % 100;
		float fsr = tm * 0.3f;
		
		float posy = toBoard - 20;
		this.downorangeR.y = (posy + fsr)/sdp;
	}
	
	//////// phase 5
	private void GUIComboPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return;

		// The overlays hide once endPhaseAfter starts counting, so nothing is shown during the 4 s
		// before the phase ends.
		if (endPhaseAfter == 0){
			GUI.DrawTexture(this.dialogR, this.dialog);
			GUI.DrawTexture(this.downorangeR, this.downorange);
		}
	}
	private bool InitComboPhase() {
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return false;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return false;
		
		this.dialog = Resources.Load("GUIs/tutorial/game1_4") as Texture2D;
		setDialogRect(1.5f);

		// Points at the first rival within RIVAL_ATTACK_DIST of the hero, 3 units above its
		// position; the list must hold at least one rival.
		RivalCat[] rivals = GameCtrl.inst.rivalctl.GetCloseRivals (GameCtrl.inst.heroctl.heroZ(), GameCtrl.RIVAL_ATTACK_DIST);
		Vector3 pos = Camera.main.WorldToScreenPoint(rivals[0].gobj.transform.position + Vector3.up*3);
		pos *= sdp;

		orangeYStart = ht - (pos.y + downorange.height);
		this.downorangeR = fixSize( pos.x - downorange.width/2, orangeYStart, this.downorange.width, this.downorange.height);

		return true;
	}
	private void UpdComboPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return;
		this.timer += Time.deltaTime;
		int tm = (int)(this.timer * 100) % 100;
		float fsr = tm * 0.3f;
		
		if (TutorialCtrl.worki == 0){
			float posy = this.orangeYStart;
			this.downorangeR.y = (posy + fsr)/sdp;
		} if (TutorialCtrl.worki == 1){
			float posy = this.orangeYStart;
			this.downorangeR.y = (posy + fsr)/sdp;
		}
	}
	
	//////// phase 6
	private void GUIBattlePhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		
		GUI.DrawTexture(this.dialogR, this.dialog);
	}
	private bool InitBattlePhase() {
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return false;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return false;
		
		this.dialog = Resources.Load("GUIs/tutorial/game1_5") as Texture2D;
		setDialogRect(4f);
		
		return true;
	}
	private void UpdBattlePhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return;
	}

	//////// phase 7
	private void GUILabPhase(){
		// Title phases draw only while TitleSceneCtrl's state is IDLE. Steps 2 and 7 draw nothing,
		// and steps 1 and 5 show no frame.
		if (TitleSceneCtrl.inst.state != PAGE_STATE.IDLE) return;
        if (TutorialCtrl.worki == 0)
        {
            GUI.DrawTexture(this.dialogR, this.dialog);
            GUI.DrawTexture(this.downorangeR, this.downorange);
            GUI.DrawTexture(this.jewelhlR, this.jewelhl);
        }
        if (TutorialCtrl.worki == 1 || TutorialCtrl.worki == 5)
        {
            GUI.DrawTexture(this.dialogR, this.dialog);
            GUI.DrawTexture(this.downorangeR, this.downorange);
        }
        if (TutorialCtrl.worki == 3 || TutorialCtrl.worki == 4 || TutorialCtrl.worki == 6)
        {
            GUI.DrawTexture(this.dialogR, this.dialog);
            GUI.DrawTexture(this.downorangeR, this.downorange);
            GUI.DrawTexture(this.jewelhlR, this.jewelhl);
        }
	}
	/// <summary>
	/// Title phases have no readiness check, so Init succeeds on the first frame.
	/// </summary>
	private bool InitLabPhase(){
		this.dialog = Resources.Load("GUIs/tutorial/title1_0") as Texture2D;
		setDialogRect(2f);
		
		this.downorangeR = fixSize( 300, ht - 120 - this.downorange.height, this.downorange.width, this.downorange.height);
		this.jewelhlR = fixSize( 285, ht - 80, 100, 80 );
		
		return true;
	}
	private void UpdLabPhase(){
		this.timer += Time.deltaTime;
		int tm = (int)(this.timer * 100) % 100;
		float fsr = tm * 0.3f;

        if (TutorialCtrl.worki == 0)
        {
            float posy = ht - 120 - this.downorange.height;
            this.downorangeR.y = (posy + fsr) / sdp;
        }
        if (TutorialCtrl.worki == 1)
        {
            float posy = 350 - this.downorange.height;
            this.downorangeR.y = (posy + fsr) / sdp;
        }
        if (TutorialCtrl.worki == 3)
        {
            float posy = ht - 120 - this.downorange.height;
            this.downorangeR.y = (posy + fsr) / sdp;
        }
        if (TutorialCtrl.worki == 4 || TutorialCtrl.worki == 6)
        {
            float posy = 490 - this.downorange.height;
            this.downorangeR.y = (posy + fsr) / sdp;
        }
        if (TutorialCtrl.worki == 5)
        {
            float posy = 150 - this.uparrow.height;
            this.downorangeR.y = (posy + fsr) / sdp;
        }
	}

    //////// phase 8
	private void GUIStorePhase(){
		if (TitleSceneCtrl.inst.state != PAGE_STATE.IDLE) return;
        if (TutorialCtrl.worki == 0 || TutorialCtrl.worki == 5)
        {
            GUI.DrawTexture(this.dialogR, this.dialog);
            GUI.DrawTexture(this.downorangeR, this.downorange);
            GUI.DrawTexture(this.jewelhlR, this.jewelhl);
        }
        // Steps 1 to 4 show only the arrow; steps 0 and 5 add the dialog and the frame.
        if (TutorialCtrl.worki >= 1 && TutorialCtrl.worki <= 4){
            GUI.DrawTexture(this.downorangeR, this.downorange);
        }
	}
	private bool InitStorePhase(){
		this.dialog = Resources.Load("GUIs/tutorial/title1_1") as Texture2D;
		setDialogRect(2f);
		
		this.downorangeR = fixSize( 205, ht - 120 - this.downorange.height, this.downorange.width, this.downorange.height);
		this.jewelhlR = fixSize( 190, ht - 80, 100, 80 );
        return true;
    }
    
    
	private void UpdStorePhase(){
		this.timer += Time.deltaTime;
		int tm = (int)(this.timer * 100) % 100;
		float fsr = tm * 0.3f;
		
		if (TutorialCtrl.worki == 0)
		{
			float posy = ht - 120 - this.downorange.height;
			this.downorangeR.y = (posy + fsr) / sdp;
		}
		if (TutorialCtrl.worki == 1)
		{
			float posy = 530 - this.downorange.height;
			this.downorangeR.y = (posy + fsr) / sdp;
		}
		if (TutorialCtrl.worki == 2)
		{
			float posy = 173 - this.downorange.height;
			this.downorangeR.y = (posy + fsr) / sdp;
		}
		if (TutorialCtrl.worki == 3)
		{
			float posy = 480 - this.downorange.height;
			this.downorangeR.y = (posy + fsr) / sdp;
		}
		if (TutorialCtrl.worki == 4)
		{
			float posy = 480 - this.downorange.height;
			this.downorangeR.y = (posy + fsr) / sdp;
		}
        if (TutorialCtrl.worki == 5)
        {
            float posy = ht - 120 - this.downorange.height;
            this.downorangeR.y = (posy + fsr) / sdp;
        }
    }    
    
	//////// phase 9
	private void GUIRockPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		
		GUI.DrawTexture(this.dialogR, this.dialog);
		GUI.DrawTexture(this.jewelhlR, this.jewelhl);
	}
	/// <summary>
	/// The rock phase ends through OnScreenTouch, and its Upd has nothing to animate.
	/// </summary>
	private bool InitRockPhase() {
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return false;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return false;
		
		this.dialog = Resources.Load("GUIs/tutorial/game2_0") as Texture2D;
		setDialogRect(4f);
		
		this.jewelhlR = fixSize( 15, toBoard - 55, GameCtrl.inst.board.board_cell_tw + 10, GameCtrl.inst.board.board_cell_tw + 10);
		return true;
	}
	private void UpdRockPhase(){
	}
	
	//////// phase 10
	private void GUIJamaPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		
		GUI.DrawTexture(this.dialogR, this.dialog);
		GUI.DrawTexture(this.jewelhlR, this.jewelhl);
		GUI.DrawTexture(this.downorangeR, this.downorange);
	}
	/// <summary>
	/// Same setup as the plus-jewel phase, but with JEWEL_SPECIAL_ADD15 and the dialog centred a
	/// fifth of the way down.
	/// </summary>
	private bool InitJamaPhase() {
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return false;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return false;
		
		this.dialog = Resources.Load("GUIs/tutorial/game2_1") as Texture2D;
		setDialogRect(5f);
		
		this.jewelhlR = fixSize( 275, toBoard + 72, GameCtrl.inst.board.board_cell_tw + 10, GameCtrl.inst.board.board_cell_tw + 10);
		this.downorangeR = fixSize( 270, toBoard - 20, this.downorange.width, this.downorange.height);

		Vector2 pos = new Vector2(GameCtrl.inst.board.margin + 4*GameCtrl.inst.board.board_cell_w + 10, GameCtrl.inst.board.margin + 3*GameCtrl.inst.board.board_cell_w + 10);
		JewelPiece jw = GameCtrl.inst.jewelctl.GetJewel(pos);
		if (jw != null) {
			jw.color = jw.disp_color = JEWEL_COLOR.JEWEL_SPECIAL_ADD15;
			GameCtrl.inst.jewelctl.SetSprite(ref jw);
        } else {
			endPhase();
		}
		return true;
	}
	private void UpdJamaPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return;
		this.timer += Time.deltaTime;
		int tm = (int)(this.timer * 100) % 100;
		float fsr = tm * 0.3f;
		
		float posy = toBoard - 20;
		this.downorangeR.y = (posy + fsr)/sdp;
	}	

	//////// phase 11
	private void GUIOnionPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		
		GUI.DrawTexture(this.dialogR, this.dialog);
		if (TutorialCtrl.worki < 2){
			GUI.DrawTexture(this.uporangeR, this.uporange);
			GUI.DrawTexture(this.jewelhlR, this.jewelhl);
		} else if (TutorialCtrl.worki == 2){
			GUI.DrawTexture(this.downorangeR, this.downorange);
			GUI.DrawTexture(this.jewelhlR, this.jewelhl);
		}
	}
	private bool InitOnionPhase() {
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return false;
		if (!GameCtrl.inst.jewelctl.checkMatchFinished) return false;

		this.dialog = Resources.Load("GUIs/tutorial/game2_2") as Texture2D;
		setDialogRect(4f);
		
		this.uporangeR = fixSize( wt - this.uporange.width, this.uporange.height, this.uporange.width, this.uporange.height);
		this.jewelhlR = fixSize( wt-40, 17, GameCtrl.inst.board.board_cell_tw + 10, GameCtrl.inst.board.board_cell_tw + 10);
		this.downorangeR = fixSize( 270, toBoard - 20, this.downorange.width, this.downorange.height);

        // Raises onion stock only when it is 0, to 1; other counts are left alone. If ItemsOpen is
        // set, ToggleItemMenu(true) is called.
        int oni_num = GameCtrl.inst.battleUI.getItemStock(ITEM_NAME.ONION);
		if (oni_num == 0){
			GameCtrl.inst.battleUI.setItemStock(ITEM_NAME.ONION, 1);
		}
		if (GameCtrl.inst.battleUI.ItemsOpen) {
			GameCtrl.inst.battleUI.ToggleItemMenu(true);
		}
		return true;
	}
	private void UpdOnionPhase(){
		if (GameCtrl.inst.gameMode != GameMode.JEWEL_TIME) return;
		
		this.timer += Time.deltaTime;
		int tm = (int)(this.timer * 100) % 100;
		float fsr = tm * 0.3f;

		// The up arrow bobs upward from its base (fsr is subtracted) while it points at the item;
		// at step 2 the down arrow bobs over the board instead.
		if (TutorialCtrl.worki < 2){
			float posy = this.uporange.height;
			this.uporangeR.y = (posy - fsr)/sdp;
		} else if (TutorialCtrl.worki == 2){
			float posy = toBoard - 20;
			this.downorangeR.y = (posy + fsr)/sdp;
		}

	}

	//////// phase 12
	private void GUIBigShitPhase(){
	}
	/// <summary>
	/// Ends at once, so phase 12 shows nothing and the tutorial passes straight to 13, a number at
	/// which endPhase also destroys the object.
	/// </summary>
	private bool InitBigShitPhase() {
		endPhase();
		return true;
	}
	private void UpdBigShitPhase(){
	}

	//////// phase 13
	private void GUIPowerupPhase(){
		if (TitleSceneCtrl.inst.state != PAGE_STATE.IDLE) return;
		
        if (TutorialCtrl.worki == 0)
        {
            GUI.DrawTexture(this.dialogR, this.dialog);
            GUI.DrawTexture(this.downorangeR, this.downorange);
            GUI.DrawTexture(this.jewelhlR, this.jewelhl);
        }
        if (TutorialCtrl.worki >= 1 && TutorialCtrl.worki < 3)
        {
            GUI.DrawTexture(this.downorangeR, this.downorange);
        }else if (TutorialCtrl.worki == 3){
            GUI.DrawTexture(this.dialogR, this.dialog);
        }
	}
	private bool InitPowerupPhase(){
		if (TitleSceneCtrl.inst.state != PAGE_STATE.IDLE) return false;

        this.dialog = Resources.Load("GUIs/tutorial/title2_0") as Texture2D;
        setDialogRect(2f);

        Debug.Log("InitPowerupPhase");
		this.downorangeR = fixSize( 110, ht - 120 - this.downorange.height, this.downorange.width, this.downorange.height);
        this.jewelhlR = fixSize(95, ht - 80, 100, 80);

        // Raises experience to 1001 when it is below 1000: 400 gets 601 added, and exactly 1000 is
        // left as it is.
        int exp = UserDataCtrl.getExp();
        if (exp < 1000)
        {
            UserDataCtrl.addExp(1001 - exp);
        }

        return true;
	}
	private void UpdPowerupPhase(){
		this.timer += Time.deltaTime;
		int tm = (int)(this.timer * 100) % 100;
		float fsr = tm * 0.3f;

        if (TutorialCtrl.worki == 0)
        {
            float posy = ht - 120 - this.downorange.height;
            this.downorangeR.y = (posy + fsr) / sdp;
        }
        if (TutorialCtrl.worki == 1)
        {
            float posy = 375 - this.downorange.height;
            this.downorangeR.y = (posy + fsr) / sdp;
        }
        if (TutorialCtrl.worki == 2)
        {
            float posy = 570 - this.downorange.height;
            this.downorangeR.y = (posy + fsr) / sdp;
        }
	}

	//////// phase 20
	private void GUIDeckPhase(){
		if (TitleSceneCtrl.inst.state != PAGE_STATE.IDLE) return;
        if (TutorialCtrl.worki == 0)
        {
            GUI.DrawTexture(this.dialogR, this.dialog);
            GUI.DrawTexture(this.downorangeR, this.downorange);
            GUI.DrawTexture(this.jewelhlR, this.jewelhl);
        }
        if (TutorialCtrl.worki == 1)
        {
            GUI.DrawTexture(this.downorangeR, this.downorange);
        }
        if (TutorialCtrl.worki == 2)
        {
            GUI.DrawTexture(this.dialogR, this.dialog);
            GUI.DrawTexture(this.diagarrowR, this.diagarrow);
            GUI.DrawTexture(this.handR, this.hand);
        }
        if (TutorialCtrl.worki == 3)
        {
            GUI.DrawTexture(this.dialogR, this.dialog);
            GUI.DrawTexture(this.rightarrowR, this.rightarrow);
            GUI.DrawTexture(this.handR, this.hand);
        }
	}
	private bool InitDeckPhase(){
        this.dialog = Resources.Load("GUIs/tutorial/title2_1") as Texture2D;
        setDialogRect(2f);

        this.downorangeR = fixSize(110, ht - 120 - this.downorange.height, this.downorange.width, this.downorange.height);
        this.jewelhlR = fixSize(95, ht - 80, 100, 80);
        // The hand starts one hand-height below y 250, and step 2 animates it up from there along
        // the diagonal arrow.
        this.handR = fixSize(5, 250 + hand.height, hand.width, hand.height );
        this.diagarrowR = fixSize(5, 260, diagarrow.width, diagarrow.height);
        this.rightarrowR = fixSize(60, 205, rightarrow.width, rightarrow.height);
        return true;
    }
    
    
	private void UpdDeckPhase(){
		this.timer += Time.deltaTime;
		int tm = (int)(this.timer * 100) % 100;
		float fsr = tm * 0.3f;

		if (TutorialCtrl.worki == 0)
		{
			float posy = ht - 120 - this.downorange.height;
			this.downorangeR.y = (posy + fsr) / sdp;
		}
		if (TutorialCtrl.worki == 1)
		{
			float posy = 370 - this.downorange.height;
			this.downorangeR.y = (posy + fsr) / sdp;
		}
        // Step 2 moves the hand diagonally up and right: each cycle x gains up to 59.4 and y loses
        // up to 207.9 units. Step 3 slides it right by up to 148.5 at a fixed y of 240.
        if (TutorialCtrl.worki == 2)
        {
            float posx = 5;
            float posy = 250 + this.hand.height;
            this.handR.x = (posx + fsr*2) / sdp;
            this.handR.y = (posy - fsr*7) / sdp;
        }
        if(TutorialCtrl.worki == 3)
        {
            float posx = 20;
            this.handR.x = (posx + fsr*5) / sdp;
            this.handR.y = 240 / sdp;
        }
    }    

    //////// phase 14
    private void GUIBossPhase(){
        // Step 0 frames the top-right area with jewelhl; after the first tap, the wide bar uses
        // jewelhl_long.
        GUI.DrawTexture(this.dialogR, this.dialog);
        GUI.DrawTexture(this.jewelhlR, TutorialCtrl.worki == 0 ? this.jewelhl : this.jewelhl_long);
        GUI.DrawTexture(this.uporangeR, this.uporange);
    }
    
    /// <summary>
    /// Runs without readiness checks; worki is set to 0 here as well as by Update.
    /// </summary>
    private bool InitBossPhase() {
        this.dialog = Resources.Load("GUIs/tutorial/game3_0") as Texture2D;
        setDialogRect(2f);

        jewelhlR = fixSize(wt - 120, 0, 120, 110);
        this.uporangeR = fixSize(wt - 95, 130, uporange.width, uporange.height);
        TutorialCtrl.worki = 0;
        return true;
    }
    
    
    private void UpdBossPhase() {
        this.timer += Time.deltaTime;
        int tm = (int)(this.timer * 100) % 100;
        float fsr = tm * 0.3f;
        
        // The up arrow bobs upward beneath the frame, from a base of 130 before the first tap and
        // 90 after it.
        if (TutorialCtrl.worki == 0){
            float posy = 130;
            this.uporangeR.y = (posy - fsr) / sdp;
        }else if (TutorialCtrl.worki == 1){
            float posy = 90;
            this.uporangeR.y = (posy - fsr) / sdp;
        } 
    } 
}
