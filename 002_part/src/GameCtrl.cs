/*
 * Runs one stage of the jewel puzzle battle, from loading to the win or loss result. Start sets up
 * the server, sound and lighting, then AnimToStartGame loads the stage and initializes every
 * controller. Setting startAnimTime makes Update call StartAnim each frame until StartGame runs.
 * After that, Update sends touch or mouse input into doTouchSelect's board state machine and ticks
 * every controller's Proc. ModeProc then moves gameMode through ADVANCE, JEWEL_TIME and ATTACK,
 * using switchDelay for deferred switches. isGameEnd checks for a win or loss every frame and
 * saves the rewards once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class GameCtrl : MonoBehaviour {

	#region vars
	//constants
	// Debug flag
	public const bool DEBUG = false;
	// Time constants
	public const int ROT_SPEED = 5; // degree/sec
	public const int SHIFT_SPEED = 10; // sq/sec
	public const float FADE_SPEED = 4f; // 4 mul/sec
	private const int MAX_PUP = 150;
	// board states
	public const int BOARD_STATE_WAIT = 0;
	public const int BOARD_STATE_DRAGGING = 1;
	public const int BOARD_STATE_MOVEMOUSE = 2;
	public const int BOARD_STATE_ROTATE = 3;
	/// <summary>
	/// Set in Awake for the listed device generations; when true, AnimToStartGame disables
	/// "bgxtra"-tagged objects and skips weather.
	/// </summary>
	public static bool isLowSpec;

	//jewel controller
	public JewelControl jewelctl;

	//hero control
	public HeroCtl heroctl = new HeroCtl();

	//board controller
	public BoardControl board;
	
	//battle effect controller
	public EffectControl beffect;
	
	//enemy controller
	public RivalCtl rivalctl = new RivalCtl();
	
	//stage number read/write
	public NumberCtl number;
	
	//puzzle controller
	public PuzzleGUICtrl puzzle;
	
	//battle UI
	public BattleUI battleUI;
	
	//status UI
	public StatusUI statusUI;
	
	//sound controllers
	public soundbank sbank;
	public soundbgm sbgm;
	
	//extra effect plane
	public EffectControlBelow effbelow;

	//camera controller
	public CameraControl camctrl;

	//attack
	public RivalCat attackCatTarget;
	private GameObject attackCatObject;
	
	/// <summary>
	/// Created fresh in Start and filled by LoadMetaData; isGameEnd turns config.deaths into the
	/// star count that is saved.
	/// </summary>
	public GameConfig config;
	public bool canHaveBigmouse = true;
	public bool shownBigmouse = false;
	/// <summary>
	/// Set to 3 by the big-mouse special jewel and counted down in ModeProc once per rival attack
	/// round; at zero the big mouse is ended.
	/// </summary>
	public int bigMouseTurns = 0;
	
	/// <summary>
	/// Assigned only in Start, after the server coroutine finishes, so it is null while Start is
	/// still waiting.
	/// </summary>
	public static GameCtrl inst;
	/// <summary>
	/// Read by doTouchSelect and OnPuzzleTurn; with value 1, special jewels and puzzle turns drive
	/// the releaseHellTurns freeze countdown.
	/// </summary>
	public static int COMBO_HOLD_TYPE = 1; // 0 = orig match-4 release hell; 1 = rapid gameover on fail
	/// <summary>
	/// Range ahead of the heroes' Z in which rivals count as close: it sets the advance target, the
	/// touch hit lists, the attack order and the live-rival checks.
	/// </summary>
	public static float RIVAL_ATTACK_DIST = 14f; 
	private static Dictionary<string, int> cq;
	/// <summary>
	/// Makes sure the Clear or GameOver GUI prefab is created only once; StartContinue resets it so
	/// a new end can show again.
	/// </summary>
	private bool endprefab = false;
	public bool isDialogOpen = false;
	
	/// <summary>
	/// Passed unchanged to every controller's Initialize call in AnimToStartGame.
	/// </summary>
	private string stage = "00";
	public GAME_TYPE gameType = GAME_TYPE.TURNS;
	private int testTurns = 5;
	private int testTime = 15;
	private float victoryDispTime = 5f;
	private float gameoverDispTime = 5f;
	
	//game mode
	public GameMode gameMode = GameMode.ADVANCE;

	//attack Proc
	private int attackPtr = 0;
	/// <summary>
	/// attackHero and attackRival index into the agility-ordered hero and close-rival lists.
	/// attackPtr stays 0 while turns are being taken and becomes 1 once AttackProc runs out of
	/// attackers. attackSide 0 lets heroes act and 1 lets rivals act, whenever release-hell is
	/// still on.
	/// </summary>
	private int attackHero = 0;
	private int attackRival = 0;
	private int attackSide = 0;
	/// <summary>
	/// While positive, ModeProc only counts it down; at zero it copies switchGameMode into gameMode
	/// and calls SwitchMode.
	/// </summary>
	private float switchDelay = 0f;

	// attack mode
	private ATTACK_MODE attackMode = ATTACK_MODE.HERO_MENU;
	private GameMode switchGameMode;
	private JEWEL_MODE jewelMode = JEWEL_MODE.MENU;
	
	// jewel switching
	private JewelPiece prevReplaceJewel = null;
	
	// rotation mode members
	private float rotDegree = 0f;
	/// <summary>
	/// The four corners of the selected 2x2 rotation square, in the order upper-left, upper-right,
	/// lower-right, lower-left; rotPos keeps their original positions, and both are null or zero
	/// for a corner that is missing or holds a moving rock.
	/// </summary>
	private JewelPiece[] rotJP = new JewelPiece[4];
	private Vector2[] rotPos = new Vector2[4];
	
	//attack delay
	private float attackDelay = 0;
	
	//Camera Z diff from Hero
	public float zcamdiff;
	
	/// <summary>
	/// feverModeMatch is the last match count given to SetFeverMode; fever only switches on when a
	/// new count also exceeds feverModeMatchMin.
	/// </summary>
	public int feverModeMatch = 0;
	public int feverModeMatchMin = 0;
	public bool feverModeOn = false;
	
	/// <summary>
	/// Set once the end of the game is first seen, so the UI clearing in Update runs only once;
	/// StartContinue clears it.
	/// </summary>
	public bool gameEndProc = false;
	
	// wait status
	public bool gameWait = false;
	private bool isInit = false;
	public bool attackInitiated = false;
	
	private GameObject weather;
	
	/// <summary>
	/// Power-up effects currently flying to heroes; entries are added in MakePowerUp and removed in
	/// KillPowerUp.
	/// </summary>
	public List<PowerUpCtl> powerups = new List<PowerUpCtl> {};
	/// <summary>
	/// Set to 5 when AnimToStartGame finishes. While it is positive, Update calls StartAnim each
	/// frame; StartAnim sets it to 0 and then calls StartGame.
	/// </summary>
	private float startAnimTime = 0f;
	public bool gameStarted = false;
	
	//fireball prefabs
	private GameObject[] fball;
	/// <summary>
	/// Step of the boss-stage intro sequence in StartAnim, advanced from 0 to 4.
	/// </summary>
	private int introState = 0;
	#endregion
	
	/// <summary>
	/// Becomes true once jewelctl.JewelExplode reports the board explosion done after all heroes
	/// are gone; only then is the GameOver prefab shown.
	/// </summary>
	public bool BoardExplode = false;

	/// <summary>
	/// ADVANCE sub-step: 0 means rivals still need to be sent forward, 1 means waiting for them to
	/// be ready, and 2 means the switch to JEWEL_TIME is queued.
	/// </summary>
	private int advProc = 0;
	/// <summary>
	/// True after a short tap has selected a 2x2 square; the next touch Began in the WAIT state
	/// enters BOARD_STATE_ROTATE instead of starting a drag.
	/// </summary>
	private bool isRotSet = false;
	
	/// <summary>
	/// Example with feverModeMatch 3 and feverModeMatchMin 3: a count of 4 turns fever on and
	/// stores 4, another 4 changes nothing, and then 2 turns fever off and stores 2. With a
	/// threshold of 0, any rise turns fever on.
	/// </summary>
	public void SetFeverMode(int matchCount)
	{
		if (matchCount > feverModeMatch) {
			if (matchCount > feverModeMatchMin) {
				feverModeOn = true;
			}
			feverModeMatch = matchCount;
		} else if (matchCount < feverModeMatch) {
			feverModeOn = false;
			feverModeMatch = matchCount;
		}
	}

	#region UnityCallbacks
	/// <summary>
	/// Runs before Start; low-spec detection must happen here so it is ready before AnimToStartGame
	/// checks it.
	/// </summary>
	void Awake()
	{
		if	(iPhoneSettings.generation == iPhoneGeneration.iPodTouch4Gen 	||
			 iPhoneSettings.generation == iPhoneGeneration.iPhone4 	||
			 iPhoneSettings.generation == iPhoneGeneration.iPad1Gen
			) {
				isLowSpec = true;
			}
		
		this.isInit = false;
		GameObject go = new GameObject();
		go.name = "unit_obj";
	}

	/// <summary>
	/// Matches the GamePrefabController.Init call in Start.
	/// </summary>
	void OnDestroy()
	{
		GamePrefabController.Release();
	}
	
	//Initialize game
	IEnumerator Start()
	{
		// setup server
		yield return StartCoroutine(ServerControl.Create());
		
		// Runs only after the server object exists; a value of -1 leaves the frame rate at the
		// platform default.
		Application.targetFrameRate = -1;
		ServerControl.curScene = SCENE_TYPE.GAME;
		GamePrefabController.Init();
		// The title resource holder is created only when none survives from an earlier scene.
		if (TitleResCtrl.inst == null) {
			TitleResCtrl.inst = new TitleResCtrl();
			TitleResCtrl.inst.init();
		}
		
		// get aspect ratio and select camera
		float appaspect = (float)Screen.width / (float)Screen.height;
		
		config = new GameConfig();
		config.isAutoFire = false;
		
		// Update does nothing until isInit is set further down, so the controllers are not ticked
		// before this point.
		inst = this;

		//sound setting
		sbank.LoadClips(91, "se");
		// Music choice in order of precedence: boss stage, then event stage (its clip is
		// downloaded from the event bundle), then area 5 or higher, and otherwise the default
		// track.
		if(UserDataCtrl.isBossStage)
		{
			sbgm.Init("bgm03", null);
		}
		else if(UserDataCtrl.game_event != null)
		{
			// The downloaded object is read from AssetBunTool.instObject once the coroutine has
			// finished.
			yield return StartCoroutine(ServerControl.GetEventObject
				(UserDataCtrl.game_event.id, UserDataCtrl.game_event.level, "bgm"));
			AudioClip ebgm = (AudioClip)AssetBunTool.instObject;
			sbgm.Init("bgm04", ebgm);
		}
		else if( UserDataCtrl.current_area_no >= 5 )
		{
			sbgm.Init("bgm06", null);
		}
		else
		{
			sbgm.Init("bgm01", null);
		}
		
		powerups = new List<PowerUpCtl>();
		
		gameStarted = false;
		gameEndProc = false;
		gameWait = false;
		
		//camera
		camctrl = new CameraControl();
		
		canHaveBigmouse = true;
		shownBigmouse = false;
		bigMouseTurns = 0;
		
		// lighting
		if(UserDataCtrl.current_stage >= 3 && UserDataCtrl.current_stage < 9)
		{
			// Stages 3 to 8 get tinted ambient light, with 7 and 8 reddish and 3 to 6 bluish;
			// every other stage gets neutral grey.
			if(UserDataCtrl.current_stage > 6)
			{
				RenderSettings.ambientLight = new Color(1.00f, 0.784313725f, 0.784313725f, 1f);
			}
			else
			{
				RenderSettings.ambientLight = new Color(0.47f, 0.47f, 0.65f, 1f);
			}
		}
		else
		{
			RenderSettings.ambientLight = new Color(0.785f, 0.785f, 0.785f, 1f);
		}

		//fireball init
		fball = new GameObject[5];
		// Loads fball0 to fball4; MakePowerUp indexes this array by jewel colour, so only colours
		// 0 to 4 are valid, which matches the normal jewels (colour below 5).
		for (int i = 0; i < fball.Length; i++) {
			fball[i] = Resources.Load("Prefabs/special/puzzle/fball" + i) as GameObject;
		}
		
		ServerControl.DisplayLoading(false);
		// From here Update runs, but it stays limited to drag visuals and StartAnim until
		// gameStarted becomes true.
		this.isInit = true;
		// Boss stages start with the boss camera and mark the big mouse as already shown; other
		// stages put the camera at the fixed non-battle pose.
		if( UserDataCtrl.isBossStage ) {
			camctrl.SetBossStart();
			shownBigmouse = true;
		} else {
			Camera.main.transform.position = CameraControl.baseNonBattle;
			Camera.main.transform.rotation = Quaternion.Euler(CameraControl.baseNonBattleEuler);
		}
		
		// Not awaited; the stage loads in the background while Update waits for startAnimTime.
		StartCoroutine(AnimToStartGame());
	}
	#endregion
	
	/// <summary>
	/// Parses the stage meta text as key=value lines, taken from the event bundle on event stages
	/// or from Resources otherwise; unknown keys are ignored.
	/// </summary>
	IEnumerator LoadMetaData()
	{
		TextAsset txt;
		if(UserDataCtrl.game_event != null) {
			yield return StartCoroutine(ServerControl.GetEventObject(UserDataCtrl.game_event.id, UserDataCtrl.game_event.level, "meta"));
			txt = (TextAsset)AssetBunTool.instObject;
		} else {
			txt = Resources.Load("Stage/" + UserDataCtrl.getCurrentStagePath() + "/meta") as TextAsset;
		}
		StringReader sr = new StringReader(txt.text);
		
		// Reset before parsing, because remjewel and jewelcut only OR bits into it.
		jewelctl.disableJewel = 0;

		// Cleared for each stage load before any of the stage's stars are counted.
		UserDataCtrl.stageAddedStars = 0;
		string line;
		string[] field;
		while ((line = sr.ReadLine()) != null) {
			field = line.Split("=".ToCharArray());
			switch(field[0]) {
				case "exp":
					config.exp = int.Parse(field[1]);
					break;
				case "hardrock":
					jewelctl.Rocks = field[1];
					break;
				case "softrock":
					jewelctl.SoftRocks = field[1];
					break;
				case "time":
					config.bosstime = int.Parse(field[1]);
					break;
				case "weather":
					config.weather = field[1];
					break;
				case "turns":
					config.puzzleturns = int.Parse(field[1]);
					break;
				case "remjewel":
					// Each listed jewel number sets one bit; "& 31" keeps the shift within an int.
					// For example, "0,3" gives 1 | 8 = 9, and 33 would map to bit 1.
					string[] jewels = field[1].Split(",".ToCharArray());
					for(int i=0; i<jewels.Length; i++)
						jewelctl.disableJewel |= (1 << (int.Parse(jewels[i]) & 31));
					break;
			}
		}
		// On event stages, the exp value from the meta file is replaced by the event's first-win
		// or repeat-win value, and the event's jewelcut list disables more jewels.
		if(UserDataCtrl.game_event != null) {
			int cleared = UserDataCtrl.GetEventCleared(UserDataCtrl.game_event.id, UserDataCtrl.game_event.level);
			if(cleared == 0) {
				config.exp = UserDataCtrl.game_event.expwin0;
			} else {
				config.exp = UserDataCtrl.game_event.expwin1;
			}
			if(UserDataCtrl.game_event.jewelcut != null && UserDataCtrl.game_event.jewelcut.Length > 0) {
				string[] jewel_cuts = UserDataCtrl.game_event.jewelcut.Split(",".ToCharArray());
				for(int i=0; i<jewel_cuts.Length; i++)
					jewelctl.disableJewel |= (1 << (int.Parse(jewel_cuts[i]) & 31));
				
			}
		}
	}
	
	/// <summary>
	/// Loads the meta data first, then the stage scene, then initializes the controllers in a fixed
	/// order. The rival setup is awaited before puzzle and UI initialization. It ends by setting
	/// startAnimTime, which hands control to StartAnim.
	/// </summary>
	public IEnumerator AnimToStartGame()
	{
		yield return StartCoroutine(LoadMetaData());
		
		if(UserDataCtrl.game_event != null) {
			yield return StartCoroutine(ServerControl.GetEventObject(UserDataCtrl.game_event.id, UserDataCtrl.game_event.level, "Scene"));
			GameObject sceneo = Instantiate(((GameObject)AssetBunTool.instObject)) as GameObject;
			// The event stats are sent only after the event scene has been created.
			yield return StartCoroutine(ServerControl.SendEventStats(UserDataCtrl.game_event.id, null, null));
		} else {
			GameObject sceneo = Instantiate(Resources.Load("Stage/" + UserDataCtrl.getCurrentStageScenePath())) as GameObject;
		}
		// Runs after the scene is created, so the "bgxtra" objects it hides already exist.
		if(isLowSpec)
			LowerQuality();
		
		// initialize objects
		number.Initialize(stage);
		board.Initialize(stage);
		jewelctl.Initialize(stage);
		effbelow.Initialize(stage);
		beffect.Initialize(stage);
		heroctl.Initialize(stage);
		// This is the only initialization that is awaited; puzzle and UI setup wait until the
		// rivals are ready.
		yield return StartCoroutine(rivalctl.Initialize(stage));
		puzzle.Initialize(stage);
		battleUI.Initialize();
		statusUI.Initialize();
		
		// Weather is added only on devices that are not low-spec, and only when the meta file
		// named one. ModeProc later keeps it at heroZ()+10 while advancing.
		if(!isLowSpec) {
			if(config.weather != null && config.weather.Length > 0) {
				weather = Instantiate(Resources.Load("Prefabs/special/weather/" + config.weather)) as GameObject;
				if(weather != null)
					weather.transform.position = new Vector3(0f, 0f, 5f);
			}
		}

		// Update sees this and starts calling StartAnim every frame.
		startAnimTime = 5f;
	}
	
	/// <summary>
	/// Disables every object tagged "bgxtra", including their children.
	/// </summary>
	void LowerQuality()
	{
		GameObject[] xtra = GameObject.FindGameObjectsWithTag("bgxtra");
		foreach(GameObject go in xtra)
			go.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// On boss stages, each hero is placed 5.5 units in front of the cat along -Z and turned around
	/// it by 18*count-45*i degrees. For 3 heroes that gives 54, 9 and -36. No hero is left closer
	/// than 0.2 units in Z to the cat. The game then runs as a timed JEWEL_TIME. Other stages begin
	/// in ADVANCE, and the tutorial starts on the first two stages of the first area.
	/// </summary>
	public void StartGame()
	{
		gameStarted = true;
		if(UserDataCtrl.isBossStage) {
			camctrl.setCameraBossScene();
			camctrl.doNow = true;
			Vector3 targetCatPos = RivalCtl.inst.getCat(0).gobj.transform.position;
			int unit_cnt = HeroCtl.inst.getCount();
			float toZ = 0f;
			for(int i=0; i<unit_cnt; i++) {
				HeroMouse hero = HeroCtl.inst.GetHeroByIndex(i);
				hero.gobj.transform.position = targetCatPos - new Vector3(0f, 0f, 5.5f);
				hero.gobj.transform.RotateAround(targetCatPos, Vector3.up, 18f*unit_cnt - 45f*i);
				if(hero.gobj.transform.position.z >= targetCatPos.z - 0.2f)
					hero.gobj.transform.position = new Vector3(hero.gobj.transform.position.x, hero.gobj.transform.position.y, targetCatPos.z - 0.2f);
			}
			HeroCtl.inst.updateHP();
			gameType = GAME_TYPE.TIME;
			gameMode = GameMode.JEWEL_TIME;
			SwitchMode();
		} else {
			attackCatTarget = null;
			attackCatObject = null;
			// Stores the camera's starting Z; ModeProc adds it to heroZ() to keep the camera
			// following during advances.
			zcamdiff = Camera.main.transform.position.z;
			gameMode = GameMode.ADVANCE;
			advProc = 0;
			SwitchMode();
			if(UserDataCtrl.current_area_no == 0 && UserDataCtrl.current_subarea_no == 0) {
				if(UserDataCtrl.current_stage == 0 && 
					UserDataCtrl.tutorialPhase < 7 && UserDataCtrl.tutorialPhase != 0) 
					TutorialCtrl.Create("game");
				if(UserDataCtrl.current_stage == 1 && 
					UserDataCtrl.tutorialPhase < 13 && UserDataCtrl.tutorialPhase != 0) 
					TutorialCtrl.Create("game");
			}
		}
	}
	
	// swith proc according to game mode
	public void SwitchMode()
	{
		// Runs the entry actions for the gameMode just set, so callers must assign gameMode first.
		switch(gameMode)
		{
		case GameMode.ADVANCE:
			// The advance setup runs only for turn-based games; in timed games ADVANCE does
			// nothing here.
			if(gameType == GAME_TYPE.TURNS) 
			{
				jewelctl.FadeJewels (true);//fade ----
				heroctl.ResetPower();
				heroctl.AdvanceAll();
				puzzle.ClearMods();
				if(rivalctl.getWaveCount() == 1)
					statusUI.ShowFinalWave();
			}
			break;
		case GameMode.JEWEL_TIME:
			jewelMode = JEWEL_MODE.MENU;
			break;
		case GameMode.ATTACK:
			// Hero attackers only count once release-hell is off. Without attackers, the
			// puzzle-turn and attack-turn callbacks still run, and JEWEL_TIME is queued 0.1 s
			// later.
			int attackers = rivalctl.GetNumAttackers();
			if(jewelctl.releaseHellOff)
				attackers += heroctl.GetNumAttackers();
			// Starts a rival-side attack round (side 1) after a 0.1 s delay, with the jewels faded
			// out.
			if(attackers > 0) {
				jewelctl.FadeJewels (true);//fade ----
				battleUI.ToggleItemMenu(true);
				attackDelay = 0.1f;
				jewelctl.HoldSpriteEnd();
				InitAttackProc(1);
			} else {
				switchGameMode = GameMode.JEWEL_TIME;
				rivalctl.OnPuzzleTurn();
				heroctl.OnAttackTurn();
				switchDelay = 0.1f;
			}

			break;
		}
	}

	/// <summary>
	/// Enters ATTACK for the hero side (side 0) without calling SwitchMode, so jewels are not faded
	/// and no attack delay is set.
	/// </summary>
	public void GameReleaseHell() {
		gameMode = GameMode.ATTACK;
		InitAttackProc();
	}

	/// <summary>
	/// Resets the attack counters and effects for a new round; the side decides which AttackProc
	/// branch runs while release-hell is on.
	/// </summary>
	public void InitAttackProc(int side = 0)
	{
		beffect.ClearAll();
		effbelow.ClearAll();
		attackPtr = 0;
		attackHero = 0;
		attackRival = 0;
		attackSide = side;
		attackMode = ATTACK_MODE.HERO_MENU;
	}
	
	/// <summary>
	/// Moves to the next mode and runs its entry actions. ATTACK always goes back to JEWEL_TIME.
	/// onPushJewelStart passes this method's name to the puzzle counter as its end callback.
	/// </summary>
	public void EndMode()
	{
		switch(gameMode)
		{
		case GameMode.ADVANCE:
			gameMode = GameMode.JEWEL_TIME;
			break;
		case GameMode.JEWEL_TIME:
			gameMode = GameMode.ATTACK;
			break;
		case GameMode.ATTACK:
			gameMode = GameMode.JEWEL_TIME;
			break;
		}
		
		SwitchMode();
	}

	//make power up effect
	public void MakePowerUp(JewelPiece jp, int color)
	{
		// create fireball
		for(int i=0; i<HeroCtl.inst.getCount(); i++)
		{
			// In big-mouse mode every iteration picks the big mouse, so it gets one fireball per
			// hero index. Otherwise only heroes whose element matches the colour, that are not
			// joined to the big mouse and are not being removed, receive one.
			HeroMouse hero = null;
			if(heroctl.isBigMouse) {
				hero = heroctl.bigMouse;
			} else {
				if(heroctl.heros[i].getElement() == color &&
					heroctl.heros[i].isJoinBig == false &&
					heroctl.heros[i].state != MOUSE_STATE.REMOVE )
					hero = heroctl.heros[i];
			}
			
			if(hero != null) {
				hero.state = MOUSE_STATE.WAIT;

				// The fireball is parented to the hero and flies from the matched jewel's 3D
				// position to the hero at index i.
				GameObject pupo = Instantiate(fball[color]) as GameObject;
				pupo.transform.parent = hero.gobj.transform;
				ChargeFX(color, pupo);
				PowerUpCtl pup = pupo.GetComponent<PowerUpCtl>();
				pup.Init(jewelctl.get3DPos(jp.sprite), heroctl.GetHeroPos(i), color);
				powerups.Add(pup);
			}
		}
	}
	
	public void KillPowerUp(PowerUpCtl pup)
	{
		powerups.Remove(pup);
		Destroy(pup.gameObject);
	}
	
	
	// Function for GUI test
	void Victory() {
		// Draws a full-screen label; GUI calls like this only work while Unity is running OnGUI.
		GUIStyle style = new GUIStyle();
		style.fontSize = 50;
		style.normal.textColor = Color.red;
		GUI.Label(new Rect(0f, 0f, Screen.width, Screen.height), "!!!!VICTORY!!!!");
	}
	/// <summary>
	/// Same as Victory, but passes the red 50-point style to the label.
	/// </summary>
	void GameOver() {
		GUIStyle style = new GUIStyle();
		style.fontSize = 50;
		style.normal.textColor = Color.red;
		GUI.Label(new Rect(0f, 0f, Screen.width, Screen.height), "Game Over.", style);
	}
	
	/// <summary>
	/// On normal stages it ends the intro at once. On boss stages it runs a state machine, one step
	/// per frame, and ticks the needed controllers itself, because Update returns before its main
	/// Proc calls while gameStarted is false.
	/// </summary>
	void StartAnim() 
	{
		if(!UserDataCtrl.isBossStage) {
			startAnimTime = 0f;
			camctrl.ReCalibrate();
		} else {
			int unit_cnt = HeroCtl.inst.getCount();
			// Zoom distance grows with screen height divided by width; for a 640x1136 screen,
			// 1136/640 = 1.775, times 2.8169 gives about 5.0, so toZ is about 19.0.
			float toZ = 14f + (float)Screen.height/(float)Screen.width * 2.8169014f;
			heroctl.Proc();
			camctrl.Proc();
			battleUI.Proc();
			effbelow.Proc();
			statusUI.Proc();
			switch(introState)
			{
				// Heroes start at z -20 and walk to -5, facing toward z 0.
				case 0:
					camctrl.calibrateDisable = true;
					for(int i=0; i<unit_cnt; i++) {
						HeroMouse hero = HeroCtl.inst.GetHeroByIndex(i);
						hero.gobj.transform.position = new Vector3(hero.gobj.transform.position.x, hero.gobj.transform.position.y, -20f);
						hero.WalkTo(new Vector3(hero.gobj.transform.position.x, hero.gobj.transform.position.y, -5f), new Vector3(hero.gobj.transform.position.x, hero.gobj.transform.position.y, 0f));
					}
					HeroCtl.inst.updateHP();
					introState++;
					break;
				// Once the heroes have arrived and the camera is still, the camera zooms in
				// quickly (0.3 s) and the screen flashes red.
				case 1:
					if(heroctl.IsReady() && camctrl.isMoving == false) {
						camctrl.TimeToLerp = 0.3f;
						camctrl.moveToBossZoom(0, toZ);
						statusUI.ShowBossBattle();
						effbelow.ScreenFlashRed(true);
						introState++;
					}
					break;
				// A second, slower zoom (2 s) toward the same target.
				case 2:
					if(!camctrl.isMoving) {
						camctrl.TimeToLerp = 2f;
						camctrl.moveToBossZoom(0, toZ);
						introState++;
					}
					break;
				// The flash stops and the camera moves to the boss view. Each hero walks to a ring
				// of radius 5.9 around the cat, at the same angles StartGame uses, facing a point
				// at radius 5.5.
				case 3:
					if(!camctrl.isMoving) {
						effbelow.ScreenFlashRed(false);
						camctrl.TimeToLerp = 1f;
						camctrl.calibrateDisable = false;
						camctrl.moveToBossScene();
						Vector3 targetCatPos = RivalCtl.inst.getCat(0).gobj.transform.position;
						float angle = 0f;
						for(int i=0; i<unit_cnt; i++) {
							HeroMouse hero = HeroCtl.inst.GetHeroByIndex(i);
							angle = (18f*unit_cnt - 45f*i)*Mathf.Deg2Rad;
							Vector3 toPos = targetCatPos;
							toPos -= new Vector3(Mathf.Sin(angle)*5.9f, 0f, Mathf.Cos(angle)*5.9f);
							Vector3 toDir = targetCatPos;
							toDir -= new Vector3(Mathf.Sin(angle)*5.5f, 0f, Mathf.Cos(angle)*5.5f);
							hero.WalkTo(toPos, toDir);
						}
						introState++;
					}
					break;
				// On the first stage area with the tutorial phase at or below 14, the tutorial is
				// forced to phase 14 and startAnimTime stays positive. This step then repeats
				// every frame until the tutorial changes the phase or area.
				case 4:
					if(!camctrl.isMoving && heroctl.IsReady()) {
						if(TutorialCtrl.inst == null && 
							UserDataCtrl.current_area_no == 0 &&
							UserDataCtrl.current_subarea_no == 0 &&
							UserDataCtrl.tutorialPhase != 0 &&
							UserDataCtrl.tutorialPhase <= 14) {
							UserDataCtrl.tutorialPhase = 14;
							TutorialCtrl.Create("game");
						}
						if(UserDataCtrl.tutorialPhase != 14 || 
							UserDataCtrl.current_subarea_no != 0 ||
							UserDataCtrl.current_area_no != 0) {
							startAnimTime = 0f;
						}
					}
					break;
			}
		}
		
		// Normal stages reach this in the same call; on boss stages StartGame replaces the reset
		// camera pose with the boss camera.
		if(startAnimTime <= 0f) {
			Camera.main.transform.position = CameraControl.baseNonBattle;
			Camera.main.transform.rotation = Quaternion.Euler(CameraControl.baseNonBattleEuler);
			StartGame();
		}
	}

	
	#region UnityCallbacks
	void Update()
	{
		// Nothing runs until Start has finished its setup.
		if(isInit == false) return;
		
		csound.Prepare();
		
		// Editor-only shortcut during JEWEL_TIME: sets the turns to 0, gives each cat 999.9 damage
		// and forces ATTACK.
		if (Input.GetKeyUp(KeyCode.End) && Application.isEditor && gameMode == GameMode.JEWEL_TIME) {
			for( int i = 0; i < RivalCtl.inst.getCount(); i++ ) {
				puzzle.turnsLeft = 0;
				puzzle.Proc();
				RivalCtl.inst.getCat(i).AddDamage(999.9f, DAMAGE_TYPE.HIT_CAT);
				gameMode = GameMode.ATTACK;
				SwitchMode();
			}
		}
		
		// Drag visuals run before the gameStarted check. Arrows appear after 0.1 s (in fever mode,
		// from the jewel's current cell with no axis), and the held-jewel effect starts after 0.3
		// s.
		if(board_state == BOARD_STATE_DRAGGING) {
			
			float tsd = Time.timeSinceLevelLoad - timeDragged;
			if(tsd > 0.1f)
				// arrows
				if(feverModeOn)
					effbelow.ShowArrows(dragJP.pos, -1);
				else
					effbelow.ShowArrows(initDrag, dragAxis);
			
			// long-drag, jiggle ether
			if(tsd > 0.3f && board_state == BOARD_STATE_DRAGGING) {
				jewelctl.HoldSprite(ref dragJP);
			}
		}
		
		if(startAnimTime > 0f) {
			StartAnim();
		}
		
		// Until StartGame runs, input, controller ticks and mode logic are all skipped.
		if(gameStarted == false)
			return;
		
		// Once the game has ended, the UI and puzzle are cleared once; later frames return here,
		// while isGameEnd keeps running the explosion and result screens.
		if(isGameEnd()) {
			if(gameEndProc == false) {
				statusUI.ClearAllUI();
				puzzle.ClearAll();
				gameEndProc = true;
			}
			return;
		}
		
		// The back or menu key opens the pause menu, but not during a tutorial or when already
		// paused.
		if(Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Menu)) {
			if(TutorialCtrl.inst == null && !PauseMenu.IsGamePause) {
				csound.SeReq(32);
				PauseMenu.OpenPause();
			}
		}
		
		// Touch
		if(Application.platform == RuntimePlatform.IPhonePlayer ||
		   Application.platform == RuntimePlatform.Android) {
			// Every active touch is handled in order during the same frame.
			int touchCount = Input.touchCount;
			if(touchCount > 0) {
				for (int i = 0; i < touchCount; i++) {
					Touch touchPT = Input.GetTouch(i);
					Vector2 touch = touchPT.position;
					doTouchSelect(touch, touchPT.phase);
				}
			}
		} else {
			// The mouse is treated as one touch: the press frame is Began, held frames are Moved
			// and the release is Ended; the release check comes first.
			bool down = Input.GetMouseButtonDown(0);
			if(Input.GetMouseButtonUp(0)) {
				Vector2 touch = (Vector2)(Input.mousePosition);
				doTouchSelect(touch, TouchPhase.Ended);
			} else if(Input.GetMouseButton(0)) {
				Vector2 touch = (Vector2)(Input.mousePosition);
				doTouchSelect(touch, down ? TouchPhase.Began : TouchPhase.Moved);
			}
		}
		
		// ModeProc runs after every controller's Proc, so its mode decisions see this frame's
		// readiness states.
		puzzle.Proc();
		jewelctl.Proc();
		rivalctl.Proc();
		heroctl.Proc();
		beffect.Proc();
		effbelow.Proc();
		number.Proc();
		board.Proc();
		
		camctrl.Proc();
		
		battleUI.Proc();
		statusUI.Proc();
		
		ModeProc();
	}
	#endregion
	
	void ModeProc()
	{
		// for delayed switch
		if(switchDelay > 0f) {
			// While a switch is pending, no other mode logic runs.
			switchDelay -= Time.deltaTime;
			if(switchDelay <= 0f) {
				switchDelay = 0f;
				gameMode = switchGameMode;
				SwitchMode();
			}
			return;
		}
		
		switch(gameMode)
		{
		case GameMode.ADVANCE:
			// Step 0 waits for the heroes to finish walking, counts a wave and sends rivals to
			// heroZ()+RIVAL_ATTACK_DIST. Step 1 waits for the rivals and queues JEWEL_TIME.
			if(heroctl.IsReady() && advProc == 0) {
				config.waves++;
				rivalctl.Advance(heroctl.heroZ() + RIVAL_ATTACK_DIST);
				advProc++;
			}
			if(heroctl.IsReady() && advProc == 1 && rivalctl.IsReady()) {
				advProc = advProc + 1;
				switchGameMode = GameMode.JEWEL_TIME;
				switchDelay = 0.1f;
			}

			//camera
			if(advProc == 0 && !UserDataCtrl.isBossStage) {
				// While advProc is still 0 the heroes are walking, so each frame removes leftover
				// objects and keeps the camera, and any weather, at a fixed offset from heroZ().
				heroctl.DestroyTrash();
				rivalctl.DestroyTrash();
				Camera.main.transform.position = new Vector3(Camera.main.transform.position.x,
																Camera.main.transform.position.y,
															 heroctl.heroZ() + zcamdiff);
				if(weather != null) {
					weather.transform.position = new Vector3(0, 0, heroctl.heroZ() + 10);
				}
			}
			break;
		case GameMode.JEWEL_TIME:
			JewelProc();
			break;
		case GameMode.ATTACK:
			// attack delay
			if(attackDelay > 0f) {
				// Counts down the delay set by SwitchMode before any attack starts.
				attackDelay -= Time.deltaTime;
				break;
			}
			
			// Attacks begin only once the camera has stopped moving.
			if(attackPtr == 0) {
				if(camctrl.IsMoving()) break;
				
				beffect.TurnOn();
				AttackProc();
			} else if(attackPtr == 1 ) {
				// A rival-side round ends only when both sides are idle. If every close rival is
				// dead the game advances, otherwise it returns to the puzzle, 0.1 s later.
				if(attackSide == 1) {
					if(rivalctl.IsReady() && heroctl.IsReady()) {
						// Big-mouse turns are counted down once per cat attack round, when both
						// sides are ready.
						if(bigMouseTurns > 0) {
							--bigMouseTurns;
							if(bigMouseTurns <= 0)	// remove big Mouse
								heroctl.StartEndBigMouse();
						}

						// advProc is reset so the next ADVANCE starts from step 0.
						if(rivalctl.CloseRivalDead(heroctl.heroZ(), RIVAL_ATTACK_DIST)) {
							switchGameMode = GameMode.ADVANCE;
							advProc = 0;
						} else {
							switchGameMode = GameMode.JEWEL_TIME;
						}
						rivalctl.OnPuzzleTurn();
						heroctl.OnAttackTurn();
						switchDelay = 0.1f;
					}
					
				} else {
					// A hero-side round goes straight back to the puzzle and fades the jewels in,
					// without calling SwitchMode.
					gameMode = GameMode.JEWEL_TIME;
					jewelctl.FadeJewels(false);
				}
				break;
			}
			
			break;
		}
		
	}
	
	#region board
	//board drag
	
	public int board_state = BOARD_STATE_WAIT;

	/// <summary>
	/// Straight-line distance from the touch start, updated during a drag; a short tap needs it
	/// below 2*throw_thresh/sdp.
	/// </summary>
	private float distDragged = 0;
	/// <summary>
	/// Level time when the current touch began; used for the 0.1 s and 0.3 s hold thresholds.
	/// </summary>
	private float timeDragged = 0f;
	private float distMoved = 0;
	/// <summary>
	/// Divided by board.sdp when used: with sdp 1, a release must be more than 8 units from the
	/// start cell to count as a move.
	/// </summary>
	private float throw_thresh = 8f;
	/// <summary>
	/// Top-left position of the jewel at the previous move event, used to add up distMoved.
	/// </summary>
	private Vector2 prevDrag = new Vector2(0, 0);
	/// <summary>
	/// Top-left of the dragged jewel's home cell; it is also the pointer reference while rotating.
	/// </summary>
	private Vector2 initDrag = new Vector2(0, 0);
	/// <summary>
	/// Upper-left corner of the selected rotation square.
	/// </summary>
	private Vector2 rot_ulc = new Vector2(0, 0);
	private Vector2 startDrag = new Vector2(0, 0);
	/// <summary>
	/// Jewel being dragged, or null when no drag is active.
	/// </summary>
	private JewelPiece dragJP = null;
	/// <summary>
	/// Last jewel under the dragged piece's centre; on release it becomes the swap target.
	/// </summary>
	private JewelPiece lastDragJp = null;
	private int dragMS = -1;
	private int dragMSSwitch = -1;
	private Vector2 dragMSTouch = new Vector2(0, 0);
	
	private float dragSymbolDist = 0;
	/// <summary>
	/// -1 while unlocked, 0 when locked to horizontal, 1 when locked to vertical.
	/// </summary>
	private int dragAxis = -1;
		
	private float buttonHoldTime = 0;
	private float dragSymThresh = 0;
	public bool attackStartFlag = false;
	private float chargeDelay = 0;
	
	// touch handling for UI, characters and board
	private void doTouchSelect(Vector2 touch, TouchPhase phase)
	{
		// Touch positions are scaled by board.sdp into board units, and all later comparisons use
		// these scaled values.
		Vector2 tp = touch * board.sdp;
		if(PauseMenu.IsGamePause)
			return;
		
		// pause button on the upper left corner
		if(tp.x < 40f && tp.y > Screen.height * board.sdp - 40f && TutorialCtrl.inst == null) {
			csound.SeReq(32);
			PauseMenu.OpenPause();
		}
		
		// During the puzzle, the battle and status UI take the touch first; if either handles it,
		// the board ignores it.
		if(gameMode == GameMode.JEWEL_TIME) {
			if(battleUI.handleTouch(tp, phase))
				return;
			if(statusUI.handleTouch(tp, phase))
				return;
		}
		if(phase == TouchPhase.Ended && gameMode == GameMode.JEWEL_TIME)
			TutorialCtrl.OnScreenTouch();
		
		switch(board_state) {
		case BOARD_STATE_WAIT:
			// Each new touch resets the drag trackers and fever state; the fever threshold is
			// cleared only when release-hell is off.
			if(phase == TouchPhase.Began) {
				distDragged = 0f;
				timeDragged = Time.timeSinceLevelLoad;
				dragAxis = -1;
				distMoved = 0f;
				feverModeMatch = 0;
				if(jewelctl.releaseHellOff)
					feverModeMatchMin = 0;
				feverModeOn = false;
				// An armed rotation square takes the new touch, so rotation wins over starting a
				// new drag.
				if(isRotSet) {
					rotDegree = 0f;
					initDrag = tp;
					board_state = BOARD_STATE_ROTATE;
					jewelctl.ClearRewind();
				} else if(battleUI.drag_state != DRAG_STATE.DRAGGING && jewelctl.checkMatchFinished &&
							rivalctl.IsReady() && heroctl.IsReady() &&
							jewelctl.jewelFadeA == 1f && puzzle.isPuzzleOpen) {
					// A drag starts only when match resolution has finished, both sides are idle,
					// the jewels are fully shown and the puzzle is open.
					dragJP = jewelctl.GetJewel(tp);
					if(dragJP != null) {
						// Colours below 5 are normal jewels that can be dragged; the rest are
						// special jewels that act on touch.
						if((int)dragJP.color < 5) {
							// normal jewel
							if(COMBO_HOLD_TYPE == 0 && dragJP.matched > 0) {
								// Under hold type 0, touching an already matched jewel triggers
								// the release instead of starting a drag.
								jewelctl.ReleaseHell();
							} else {
								dragJP.state = JEWEL_STATE.JEWEL_STATE_MOVING;
								board_state = BOARD_STATE_DRAGGING;
								prevDrag = dragJP.pos;
								initDrag = dragJP.pos;
								prevReplaceJewel = null;
								jewelctl.InitHoldSprite(ref dragJP);
								startDrag = tp;
								// prevDrag is moved from the cell position to the touch minus half
								// a cell, so it uses the same top-left frame as jewel positions.
								prevDrag.x = tp.x - board.board_cell_w/2f;
								prevDrag.y = tp.y - board.board_cell_w/2f;
							}
						} else {
							// special jewel
							switch(dragJP.color) {
							// Morphing costs a puzzle turn; ADD5 gives one turn, or 5 seconds in
							// timed games.
							case JEWEL_COLOR.JEWEL_SPECIAL_MORPH:
								jewelctl.MorphJewel(ref dragJP);
								csound.SeReq(13);
								OnPuzzleTurn();
								break;
							case JEWEL_COLOR.JEWEL_SPECIAL_ADD5:
								jewelctl.ExplodeJewel(ref dragJP);
								csound.SeReq(14);
								if(gameType == GAME_TYPE.TURNS)
									puzzle.AddTurns(1);
								else
									puzzle.AddTime(5f);
								break;
							// Under hold type 1, the fever threshold is cleared and the freeze
							// counter grows by 3. Two turns are added if it was at 0, and three
							// otherwise. For example, a counter of 0 gives +2 turns and a counter
							// of 3.
							case JEWEL_COLOR.JEWEL_SPECIAL_ADD10:
								jewelctl.ExplodeJewel(ref dragJP);
								csound.SeReq(14);
								if(gameType == GAME_TYPE.TURNS) {
									if(COMBO_HOLD_TYPE == 1) {
										feverModeMatchMin = 0;
										jewelctl.DisableReleaseHell(false);
										if(jewelctl.releaseHellTurns == 0)
											puzzle.AddTurns(2);
										else
											puzzle.AddTurns(3);
										jewelctl.releaseHellTurns += 3;
									} else {
										puzzle.AddTurns(3);
									}
								} else {
									puzzle.AddTime(10f);
								}
								TutorialCtrl.OnWorkDone(0);
								break;
							// Same rule as ADD10, with +4 or +5 turns and the counter raised by 5.
							case JEWEL_COLOR.JEWEL_SPECIAL_ADD15:
								jewelctl.ExplodeJewel(ref dragJP);
								csound.SeReq(14);
								if(gameType == GAME_TYPE.TURNS) {
									if(COMBO_HOLD_TYPE == 1) {
										feverModeMatchMin = 0;
										jewelctl.DisableReleaseHell(false);
										if(jewelctl.releaseHellTurns == 0)
											puzzle.AddTurns(4);
										else
											puzzle.AddTurns(5);
										jewelctl.releaseHellTurns += 5;
									} else {
										puzzle.AddTurns(5);
									}
								} else {
									puzzle.AddTime(15f);
								}
								break;
							// Rocks only play a sound when touched.
							case JEWEL_COLOR.JEWEL_SPECIAL_MOVEROCK:
							case JEWEL_COLOR.JEWEL_SPECIAL_STILLROCK:
								csound.SeReq(10);
								break;
							// The big mouse lasts 3 rival rounds when it can be summoned; the
							// jewel is used up either way.
							case JEWEL_COLOR.JEWEL_SPECIAL_BIGMOUSE:
								if(heroctl.CanDoBigMouse()) {
									bigMouseTurns = 3;
									heroctl.StartBigMouse();
									gameWait = true;
								}
								jewelctl.ExplodeJewel(ref dragJP);
								csound.SeReq(15);
								break;
							}
						}
					}
				}
			} else if(phase == TouchPhase.Ended && battleUI.drag_state != DRAG_STATE.DRAGGING &&
						!UserDataCtrl.isBossStage && jewelctl.checkMatchFinished &&
						rivalctl.IsReady() && heroctl.IsReady()) {
				// A release without a drag on a normal stage first checks the heroes (special
				// attack), then the close cats. Tapping the current target again clears it.
				RivalCat cat;
				dragMS = TouchMouseChar(tp, false);
				if(dragMS != -1) {
					// mouse special attack
					if(UserDataCtrl.tutorialPhase == 5)
						TutorialCtrl.OnWorkDone(1);
					heroctl.DoSpecialAttack(dragMS);
				} else if((cat = TouchCatChar(tp, false)) != null) {
					// select attack target
					if(attackCatTarget == cat) {
						ClearAttackTarget();
					} else {
						attackCatTarget = cat;
						if(UserDataCtrl.tutorialPhase == 5)
							TutorialCtrl.OnWorkDone(0);
						if(attackCatObject != null)
							Destroy(attackCatObject);
						attackCatObject = Instantiate(GamePrefabController.Load("Prefabs/special/item/targetenemy")) as GameObject;
						// The target marker sits 1.4 units above the cat and 1.3 units toward -Z.
						attackCatObject.transform.position = attackCatTarget.gobj.transform.position + Vector3.up * 1.4f - Vector3.forward * 1.3f;
					}
					csound.SeReq(63);
				}
			}
			break;
		// Adds up horizontal travel; once it passes dragSymThresh, the hero under the touch's X
		// becomes the switch choice, and releasing locks it in.
		case BOARD_STATE_MOVEMOUSE:
			if(dragMS == -1) {
				board_state = BOARD_STATE_WAIT;
			} else if(phase == TouchPhase.Moved) {
				dragSymbolDist += Mathf.Abs(tp.x - dragMSTouch.x);
				dragMSTouch.x = tp.x;
				if(dragSymbolDist >= dragSymThresh) {
					dragMSSwitch = TouchMouseChar(tp, true);
					beffect.ShowSwitchIcon(dragMS == dragMSSwitch ? -1 : dragMSSwitch, tp);
				}
			} else if(phase == TouchPhase.Ended) {
				beffect.LockSymbol(dragMS, dragMSSwitch);
				beffect.ShowSwitchIcon(-2, Vector2.zero);
				dragMS = -1;
				dragMSSwitch = -1;
				dragSymbolDist = 0f;
				board_state = BOARD_STATE_WAIT;
			}
			break;
		// Rotates the armed 2x2 square with the pointer; positions are recomputed from rotDegree
		// on each move event.
		case BOARD_STATE_ROTATE:
			if(phase == TouchPhase.Moved) {
				bool hasEmpty = false;
				for(int i=0; i<4; i++) {
					if(rotJP[i] == null)
						hasEmpty = true;
				}
				// Vertical movement rotates one way on the left of the centre and the other way on
				// the right; horizontal movement depends on whether the touch is above or below
				// the centre. At 0.012 rad per unit, a 50-unit move adds 0.6 rad.
				float dy = tp.y - initDrag.y;
				float dx = tp.x - initDrag.x;
				Vector2 center = new Vector2(rot_ulc.x+board.board_cell_tw/2f, rot_ulc.y+board.board_cell_tw/2f);
				float rotRate = 0.012f;
				if(Mathf.Abs(dy) > Mathf.Abs(dx)) {
					if(tp.x < center.x)
						rotDegree += dy*rotRate;
					else
						rotDegree -= dy*rotRate;
				} else if(tp.y > center.y) {
					rotDegree += dx*rotRate;
				} else {
					rotDegree -= dx*rotRate;
				}
				// blocked square only jiggles
				if(hasEmpty) {
					// With a missing corner the square can only wobble within ±0.3 rad.
					if(rotDegree > 0.3f)
						rotDegree = 0.3f;
					else if(rotDegree < -0.3f)
						rotDegree = -0.3f;
				}
				// Corners sit on a circle of radius 0.7*board_cell_tw, at 315°, 45°, 135° and 225°
				// for slots 0 to 3, all shifted by rotDegree.
				float dist = board.board_cell_tw*0.7f;
				float pa = 45f*Mathf.Deg2Rad;
				if(rotJP[0] != null) {
					rotJP[0].pos = new Vector2(center.x + Mathf.Sin(rotDegree + pa*7)*dist, center.y + Mathf.Cos(rotDegree + pa*7)*dist);
					jewelctl.MoveSprite(ref rotJP[0]);
				}
				if(rotJP[1] != null) {
					rotJP[1].pos = new Vector2(center.x + Mathf.Sin(rotDegree + pa*1)*dist, center.y + Mathf.Cos(rotDegree + pa*1)*dist);
					jewelctl.MoveSprite(ref rotJP[1]);
				}
				if(rotJP[2] != null) {
					rotJP[2].pos = new Vector2(center.x + Mathf.Sin(rotDegree + pa*3)*dist, center.y + Mathf.Cos(rotDegree + pa*3)*dist);
					jewelctl.MoveSprite(ref rotJP[2]);
				}
				if(rotJP[3] != null) {
					rotJP[3].pos = new Vector2(center.x + Mathf.Sin(rotDegree + pa*5)*dist, center.y + Mathf.Cos(rotDegree + pa*5)*dist);
					jewelctl.MoveSprite(ref rotJP[3]);
				}
				// The reference point moves with each event, so each move adds only its own
				// change.
				initDrag.x = tp.x;
				initDrag.y = tp.y;
			}
			// On release, a square with a missing corner is put back; otherwise it snaps to the
			// slot nearest corner 0, and every corner shifts by the same offset.
			if(phase == TouchPhase.Ended) {
				bool hasEmpty = false;
				for(int i=0; i<4; i++) {
					if(rotJP[i] == null) {
						hasEmpty = true;
						break;
					}
				}
				if(hasEmpty) {
					// put jewels back
					for(int i=0; i<4; i++) {
						if(rotJP[i] != null) {
							rotJP[i].pos = rotPos[i];
							jewelctl.MoveSprite(ref rotJP[i]);
						}
					}
				} else {
					// snap to nearest slot
					int shift = 0;
					// For example, if corner 0 ends nearest slot 1, corner 1 goes to slot 2,
					// corner 2 to slot 3 and corner 3 to slot 0.
					float minDist = float.MaxValue;
					for(int i=0; i<4; i++) {
						float d = Vector2.Distance(rotJP[0].pos, rotPos[i]);
						if(d < minDist) {
							minDist = d;
							shift = i;
						}
					}
					for(int i=0; i<4; i++) {
						rotJP[i].pos = rotPos[(shift + i) % 4];
						jewelctl.MoveSprite(ref rotJP[i]);
					}
					// Only a real turn (offset not 0) fires the change event and counts as a
					// puzzle turn.
					if(shift != 0) {
						csound.SeReq(4);
						jewelctl.JewelChangeEvent();
						OnPuzzleTurn();
					}
				}
				// Any release uses up the selected square; a new tap is needed to rotate again.
				isRotSet = false;
				beffect.ClearAll();
				effbelow.ClearAll();
				board_state = BOARD_STATE_WAIT;
			}
			break;
		case BOARD_STATE_DRAGGING:
			if(dragJP == null) {
				board_state = BOARD_STATE_WAIT;
			} else if(phase == TouchPhase.Moved && TutorialCtrl.CanMoveJewel()) {
				Vector2 rawTouch = tp;
				float adx, ady;
				dragJP.state = JEWEL_STATE.JEWEL_STATE_MOVING;
				// The touch is clamped to the limits that jewelctl reports for the home cell.
				float maxX = jewelctl.GetBoardMaxX(initDrag);
				float minX = jewelctl.GetBoardMinX(initDrag);
				float maxY = jewelctl.GetBoardMaxY(initDrag);
				float minY = jewelctl.GetBoardMinY(initDrag);
				if(tp.x < minX) tp.x = minX;
				if(tp.x > maxX) tp.x = maxX;
				if(tp.y < minY) tp.y = minY;
				if(tp.y > maxY) tp.y = maxY;
				
				// lock drag axis
				if(dragAxis == -1) {
					// The axis locks once the offset passes a third of a cell, with horizontal
					// winning ties. For a 60-unit cell, 25 across and 10 down locks horizontal.
					adx = Mathf.Abs(tp.x - board.board_cell_w/2f - initDrag.x);
					ady = Mathf.Abs(tp.y - board.board_cell_w/2f - initDrag.y);
					if(adx >= ady && adx > board.board_cell_w/3f)
						dragAxis = 0;
					else if(ady > board.board_cell_w/3f)
						dragAxis = 1;
				}
				// The jewel follows the touch only along the locked axis, or along both while
				// unlocked.
				dragJP.pos = initDrag;
				if(dragAxis == 0 || dragAxis == -1)
					dragJP.pos.x = tp.x - board.board_cell_w/2f;
				if(dragAxis == 1 || dragAxis == -1)
					dragJP.pos.y = tp.y - board.board_cell_w/2f;
				distDragged = Vector2.Distance(startDrag, tp);
				distMoved += Vector2.Distance(prevDrag, dragJP.pos);
				
				// fever mode allows changing direction
				if(feverModeOn) {
					// In fever mode, limits are recomputed from the nearest cell. Moving more than
					// cell/1.5 across the locked axis (40 units for a 60-unit cell) switches the
					// axis. The half move is committed, fever ends, the threshold rises to the
					// current match count and the drag restarts from the open cell.
					Vector2 clamped = GetClampedPos(dragJP.pos);
					float fMaxX = jewelctl.GetBoardMaxX(clamped);
					float fMinX = jewelctl.GetBoardMinX(clamped);
					float fMaxY = jewelctl.GetBoardMaxY(clamped);
					float fMinY = jewelctl.GetBoardMinY(clamped);
					if(rawTouch.x < fMinX) rawTouch.x = fMinX;
					if(rawTouch.x > fMaxX) rawTouch.x = fMaxX;
					if(rawTouch.y < fMinY) rawTouch.y = fMinY;
					if(rawTouch.y > fMaxY) rawTouch.y = fMaxY;
					bool axisChanged = false;
					ady = Mathf.Abs(rawTouch.y - board.board_cell_w/2f - initDrag.y);
					adx = Mathf.Abs(rawTouch.x - board.board_cell_w/2f - initDrag.x);
					if(dragAxis == 0) {
						if(ady > board.board_cell_w/1.5f) {
							dragAxis = 1;
							axisChanged = true;
						}
					} else if(dragAxis == 1 && adx > board.board_cell_w/1.5f) {
						dragAxis = 0;
						axisChanged = true;
					}
					if(axisChanged) {
						jewelctl.CommitHalfMove();
						feverModeOn = false;
						feverModeMatchMin = feverModeMatch;
						initDrag = jewelctl.GetOpenPosition(GetClampedPos(dragJP.pos));
						return;
					}
				}
				
				// The held-jewel effect starts 0.1 s into the drag.
				float heldTime = Time.timeSinceLevelLoad - timeDragged;
				if(heldTime > 0.1f)
					jewelctl.HoldSprite(ref dragJP);
				// Within half a cell of the start, every preview is cleared.
				if(distDragged <= board.board_cell_w/2f) {
					jewelctl.ClearJiggle();
					lastDragJp = null;
					beffect.ClearAll();
					effbelow.ClearAll();
				} else {
					Vector2 center = new Vector2();
					center.x = dragJP.pos.x + board.board_cell_w/2f;
					center.y = dragJP.pos.y + board.board_cell_w/2f;
					// The jewel under the dragged piece's centre becomes the preview target; the
					// swap sound plays only when that target changes.
					JewelPiece target = jewelctl.GetJewel(center);
					if(target != null && target != dragJP) {
						beffect.ShowSquare(target.pos);
						jewelctl.HalfMoveJewels(initDrag, target.pos);
						lastDragJp = target;
						if(prevReplaceJewel != target) {
							prevReplaceJewel = target;
							csound.SeReq(5);
						}
					} else if(Vector2.Distance(initDrag, center) < board.board_cell_w) {
						jewelctl.ClearJiggle();
					} else {
						beffect.ClearAll();
						effbelow.ClearAll();
					}
				}
				prevDrag = dragJP.pos;
			} else if(phase == TouchPhase.Ended) {
				// Direction from the home cell: 0 is +Y, 1 is +X, 2 is -Y and 3 is -X; ties
				// between the axes go to X.
				int dir = 0;
				Vector2 moved = dragJP.pos - initDrag;
				if(Mathf.Abs(moved.y) > Mathf.Abs(moved.x)) {
					if(moved.y > 0f)
						dir = 0;
					else
						dir = 2;
				} else if(moved.x > 0f) {
					dir = 1;
				} else {
					dir = 3;
				}
				float heldTime = Time.timeSinceLevelLoad - timeDragged;
				// A tap is shorter than 0.3 s, travels less than 2*throw_thresh/sdp, and is
				// allowed by the tutorial.
				if(heldTime < 0.3f && distDragged < throw_thresh*2f/board.sdp && TutorialCtrl.CanRotateJewel()) {
					// short tap: select rotation square
					bool down = tp.y >= initDrag.y + board.board_cell_w/2f;
					// The touched quarter of the jewel decides which 2x2 square is chosen around
					// it.
					bool right = tp.x >= initDrag.x + board.board_cell_w/2f;
					dragJP.pos = initDrag;
					jewelctl.MoveSprite(ref dragJP);
					jewelctl.ClearJiggle();
					// For a tap in the upper-left quarter, the square's corner moves up and left
					// by one cell. It is then clamped so the 2x2 square stays inside the board
					// margins.
					if(!isRotSet && dragJP.state == JEWEL_STATE.JEWEL_STATE_MOVING) {
						isRotSet = true;
						rot_ulc = dragJP.pos;
						if(!down)
							rot_ulc.y -= board.board_cell_w;
						if(!right)
							rot_ulc.x -= board.board_cell_w;
						if(rot_ulc.x < board.margin)
							rot_ulc.x = board.margin;
						if(rot_ulc.y < board.margin)
							rot_ulc.y = board.margin;
						if(rot_ulc.x + board.board_cell_w*2f > board.board_wt)
							rot_ulc.x = board.board_wt - board.board_cell_w*2f + board.margin;
						if(rot_ulc.y + board.board_cell_w*2f > board.board_ht)
							rot_ulc.y = board.board_ht - board.board_cell_w*2f + board.margin;
						beffect.ClearAll();
						beffect.SetEffect(1, rot_ulc, new Vector2(board.board_cell_w*2f, board.board_cell_w*2f), 0);
						effbelow.SetEffect(1, rot_ulc, new Vector2(board.board_cell_w*2f, board.board_cell_w*2f), 0);
						dragJP.state = JEWEL_STATE.JEWEL_STATE_STILL;
						rotJP[0] = jewelctl.GetULJewel(rot_ulc);
						rotJP[1] = jewelctl.GetURJewel(rot_ulc);
						rotJP[2] = jewelctl.GetLRJewel(rot_ulc);
						rotJP[3] = jewelctl.GetLLJewel(rot_ulc);
						// Moving-rock corners are left out, so hasEmpty becomes true and the
						// square can only wobble.
						for(int i=0; i<4; i++) {
							if(rotJP[i] != null) {
								if(rotJP[i].color == JEWEL_COLOR.JEWEL_SPECIAL_MOVEROCK) {
									rotJP[i] = null;
									rotPos[i] = Vector2.zero;
								} else {
									rotPos[i] = new Vector2(rotJP[i].pos.x, rotJP[i].pos.y);
								}
							} else {
								rotPos[i] = Vector2.zero;
							}
						}
					}
					csound.SeReq(2);
					jewelctl.HoldSpriteEnd(ref dragJP);
					TutorialCtrl.OnPuzzleTurn();
				} else if(Vector2.Distance(dragJP.pos, initDrag) > throw_thresh/board.sdp || feverModeMatchMin > 0) {
					csound.SeReq(1);
					bool swapped = false;
					if(lastDragJp != null && lastDragJp != dragJP && lastDragJp.pos != dragJP.pos) {
						dragJP.pos = lastDragJp.pos;
						jewelctl.MoveSprite(ref dragJP);
						dragJP.state = JEWEL_STATE.JEWEL_STATE_STILL;
						// The cells are shifted toward the home cell, opposite to the drag
						// direction, to fill the gap.
						switch(dir) {
						case 0:
							jewelctl.StuffJewelsOneUntil(initDrag, ref dragJP, 0, -1);
							break;
						case 1:
							jewelctl.StuffJewelsOneUntil(initDrag, ref dragJP, -1, 0);
							break;
						case 2:
							jewelctl.StuffJewelsOneUntil(initDrag, ref dragJP, 0, 1);
							break;
						case 3:
							jewelctl.StuffJewelsOneUntil(initDrag, ref dragJP, 1, 0);
							break;
						}
						swapped = true;
					} else {
						dragJP.pos = initDrag;
						jewelctl.MoveSprite(ref dragJP);
						dragJP.state = JEWEL_STATE.JEWEL_STATE_STILL;
						jewelctl.ClearJiggle();
					}
					beffect.ClearAll();
					effbelow.ClearAll();
					if(swapped)
						OnPuzzleTurn();
				} else {
					dragJP.pos = initDrag;
					jewelctl.MoveSprite(ref dragJP);
					dragJP.state = JEWEL_STATE.JEWEL_STATE_STILL;
					jewelctl.ClearJiggle();
				}
				// Every release ends the hold effect and the arrows and returns the board to WAIT.
				jewelctl.HoldSpriteEnd(ref dragJP);
				dragJP = null;
				effbelow.HideArrows();
				board_state = BOARD_STATE_WAIT;
			}
			break;
		}
	}
	
	/// <summary>
	/// Cancels any gesture in progress. On boss stages an armed square is put back at its unrotated
	/// positions (rotDegree 0). A dragged jewel goes back to its home cell.
	/// </summary>
	public void StopPuzzle() {
		if(UserDataCtrl.isBossStage && isRotSet) {
			Vector2 center = new Vector2(rot_ulc.x+board.board_cell_tw/2f, rot_ulc.y+board.board_cell_tw/2f);
			float dist = board.board_cell_tw*0.7f;
			float pa = 45f*Mathf.Deg2Rad;
			if(rotJP[0] != null) {
				rotJP[0].pos = new Vector2(center.x + Mathf.Sin(0f + pa*7)*dist, center.y + Mathf.Cos(0f + pa*7)*dist);
				jewelctl.MoveSprite(ref rotJP[0]);
			}
			if(rotJP[1] != null) {
				rotJP[1].pos = new Vector2(center.x + Mathf.Sin(0f + pa*1)*dist, center.y + Mathf.Cos(0f + pa*1)*dist);
				jewelctl.MoveSprite(ref rotJP[1]);
			}
			if(rotJP[2] != null) {
				rotJP[2].pos = new Vector2(center.x + Mathf.Sin(0f + pa*3)*dist, center.y + Mathf.Cos(0f + pa*3)*dist);
				jewelctl.MoveSprite(ref rotJP[2]);
			}
			if(rotJP[3] != null) {
				rotJP[3].pos = new Vector2(center.x + Mathf.Sin(0f + pa*5)*dist, center.y + Mathf.Cos(0f + pa*5)*dist);
				jewelctl.MoveSprite(ref rotJP[3]);
			}
			isRotSet = false;
		}

		
		board_state = BOARD_STATE_WAIT;
		if(dragJP != null) {
			jewelctl.HoldSpriteEnd(ref dragJP);
			dragJP.pos = initDrag;
			jewelctl.MoveSprite(ref dragJP);
			dragJP.state = JEWEL_STATE.JEWEL_STATE_STILL;
			dragJP = null;
		} else {
			jewelctl.HoldSpriteEnd();
		}
		effbelow.HideArrows();
		jewelctl.ClearJiggle();
	}
	
	/// <summary>
	/// Snaps a position to the nearest cell. With margin 10 and cell 60, (95,130) gives x 70 (85/60
	/// rounds to 1) and y 130 (120/60 is 2).
	/// </summary>
	public Vector2 GetClampedPos(Vector2 p) {
		int ywh = Mathf.RoundToInt((p.y - board.margin) / board.board_cell_w);
		float y = (float)ywh*board.board_cell_w + inst.board.margin;
		int xwh = Mathf.RoundToInt((p.x - board.margin) / board.board_cell_w);
		float x = (float)xwh*board.board_cell_w + board.margin;
		return new Vector2(x, y);
	}
	
	// remove battle UI
	public void ClearAttackTarget() {
		// Destroys the marker object and clears the target.
		attackCatTarget = null;
		Destroy(attackCatObject);
		attackCatObject = null;
	}
	
	// check if touch is on cat
	public RivalCat TouchCatChar(Vector2 touch, bool xonly)
	{
		// The hit box is 50 units wide, centred on the cat's screen X, and spans from 10 to 60
		// units above its screen Y. With xonly set, only X is checked. The first close rival that
		// matches wins.
		float size = 50;
		foreach(RivalCat cat in rivalctl.GetCloseRivals(heroctl.heroZ(), RIVAL_ATTACK_DIST)) {
			Vector3 pos = Camera.main.WorldToScreenPoint(cat.gobj.transform.position);
			float x = (pos.x * board.sdp) - size / 2f;
			float y = (pos.y * board.sdp) + 10f;
			if(touch.x > x && touch.x < x + size) {
				if(touch.y > y && touch.y < y + size || xonly)
					return cat;
			}
		}
		return null;
	}
	
	// check if touch is on mouse
	public int TouchMouseChar(Vector2 touch, bool xonly)
	{
		// Same hit box, starting at the hero's screen Y; it returns hero.index, not the loop
		// position.
		float size = 50;
		for(int i=0; i<heroctl.getCount(); i++) {
			HeroMouse hero = heroctl.GetHeroByIndex(i);
			Vector3 pos = Camera.main.WorldToScreenPoint(hero.gobj.transform.position);
			float x = (pos.x * board.sdp) - size / 2f;
			float y = (pos.y * board.sdp) + 0;
			if(touch.x > x && touch.x < x + size) {
				if(touch.y > y && touch.y < y + size || xonly)
					return hero.index;
			}
		}
		return -1;
	}
	#endregion
	
	#region FX
	void ChargeFX(int color, GameObject pupo) {
	}
	#endregion
	
	#region Events
	//make play mode
	public void onPushJewelStart(string arg) {
		// Timed games start a countdown of config.bosstime; turn games start a turn count and
		// reset and show the jewels. Either way, the puzzle calls EndMode by name when it runs
		// out.
		if(arg == "battle") {
			beffect.TurnOff();
			effbelow.ClearAll();
			if(gameType == GAME_TYPE.TIME) {
				puzzle.StartCounter(config.bosstime, this.gameObject, "EndMode");
			} else {
				puzzle.StartTurns(heroctl.getTurnCount(), this.gameObject, "EndMode");
				jewelctl.StartInit(false);
				jewelctl.FadeJewels(false);
				puzzle.isPuzzleOpen = true;
				// On the first tutorial stage, phase 1 gives 4 extra turns.
				if(UserDataCtrl.current_stage == 0 && UserDataCtrl.tutorialPhase == 1)
					puzzle.AddTurns(4);
			}
			puzzle.EndPuzzleMenu();
			// Moving to PUZZLE stops JewelProc from restarting the puzzle on later frames.
			jewelMode = JEWEL_MODE.PUZZLE;
		}
	}
	
	public void onPushBattleMenu(string arg) {}
	#endregion
	
	/// <summary>
	/// The first JEWEL_TIME frame starts the puzzle.
	/// </summary>
	private void JewelProc() {
		switch(jewelMode) {
		case JEWEL_MODE.MENU:
			onPushJewelStart("battle");
			break;
		case JEWEL_MODE.PUZZLE:
			break;
		}
		if(UserDataCtrl.isBossStage) 
			return;
		
		// On normal stages, once no live rival is within range and the UI and heroes are idle, the
		// puzzle ends early: turns drop to 0 and the heroes advance.
		if(rivalctl.HasLiveRival(heroctl.heroZ(), RIVAL_ATTACK_DIST) == false &&
			battleUI.IsReady() && heroctl.IsReady()) {
			gameMode = GameMode.ADVANCE;
			advProc = 0;
			battleUI.ToggleItemMenu (true);
			SwitchMode();
			puzzle.SetTurns(0);
		}
	}
	
	/// <summary>
	/// Fades the jewels once per round; AttackProc clears the flag at the start of each round.
	/// </summary>
	public void AttackFade()
	{
		if(!attackStartFlag) {
			jewelctl.FadeJewels (true);//fade ----
			attackStartFlag = true;
		}
	}
	
	/// <summary>
	/// Gives one attack per call, and only while both sides are idle, so attacks play out one after
	/// another until no one is left to act, which sets attackPtr to 1.
	/// </summary>
	private void AttackProc() {
		switch(attackMode) {
		case ATTACK_MODE.HERO_MENU:
			// Both sides' StartAttack is called when release-hell is off or on a rival-side round.
			if(jewelctl.releaseHellOff || attackSide == 1) {
				heroctl.StartAttack();
				rivalctl.StartAttack();
			}
			attackStartFlag = false;
			attackMode = ATTACK_MODE.HERO_ATTACK;
			break;
		case ATTACK_MODE.HERO_ATTACK:
			// While release-hell is on, only the round's side acts, in agility order.
			if (!jewelctl.releaseHellOff) {
				// When either side is empty, the round stops here, because isGameEnd decides the
				// result.
				if(rivalctl.isEmpty() || heroctl.isEmpty())
					break;
				if(heroctl.IsReady() && rivalctl.IsReady()) {
					if(attackSide == 0) {
						HeroMouse hero = null;
						if(attackHero < HeroCtl.inst.getCount())
							hero = heroctl.GetMouseByAgility(attackHero);
						if(hero == null) {
							attackHero = attackRival = 0;
							attackPtr++;
						} else {
							hero.Attack();	// single attack
							attackHero++;
						}
					} else {
						RivalCat cat = rivalctl.GetCloseRivalSkipByAgil(attackRival, heroctl.heroZ(), RIVAL_ATTACK_DIST);
						if(cat == null) {
							attackHero = attackRival = 0;
							attackPtr++;
						} else {
							cat.DoAttack();
							attackRival++;
						}
					}
				}
			} else {
				if(rivalctl.isEmpty() || heroctl.isEmpty())
					break;
				if(heroctl.IsReady() && rivalctl.IsReady()) {
					HeroMouse hero = null;
					RivalCat cat = null;
					if(attackHero < HeroCtl.inst.getCount())
						hero = heroctl.GetMouseByAgility(attackHero);
					cat = rivalctl.GetCloseRivalSkipByAgil(attackRival, heroctl.heroZ(), RIVAL_ATTACK_DIST);
					if(hero == null && cat == null) {
						attackHero = attackRival = 0;
						attackPtr++;
					} else if(hero == null) {
						cat.DoAttack();
						attackRival++;
					} else if(cat == null) {
						hero.Attack();	// single attack
						attackHero++;
					} else {
						// When release-hell is off, both sides take turns: the faster attacker
						// goes first. For example, a hero with agility 7 goes before a cat with
						// agility 5.
						if(cat.getAgility() > hero.getAgility ()) {
							cat.DoAttack();
							attackRival++;
						} else if (cat.getAgility () < hero.getAgility ()) {
							hero.Attack ();	// single attack
							attackHero++;
						} else {
							// Equal agility is settled by a 50/50 roll.
							if(Random.Range(0, 100) < 50) {
								hero.Attack ();	// single attack
								attackHero++;
							} else {
								cat.DoAttack();
								attackRival++;
							}
						}
					}
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Checks for a win and a loss every frame. On a win, the Clear screen, star count and save
	/// happen once. On a loss, the board explodes first, then the GameOver screen is shown.
	/// </summary>
	private bool isGameEnd()
	{
		bool ret = false;
		if(rivalctl.isEmpty() && heroctl.IsReady()) {
			if(endprefab == false) {
				endprefab = true;
				Instantiate(Resources.Load("GUIs/Clear") as GameObject);
				// Stars come from deaths: 0 gives 3, 1 gives 2, and 2 or more give 1. The count is
				// cast directly to STAGE_STAT for saving.
				if(config.deaths == 0)
					config.stars = 3;
				else if(config.deaths < 2)
					config.stars = 2;
				else
					config.stars = 1;
				saveDataEndStage((STAGE_STAT)config.stars);
			}
			// Runs on every frame after the win, not only the first.
			foreach(CAT_DATA c in rivalctl.cidx_list)
				UserDataCtrl.enableCatMemo(c);
			ret = true;
		}
		// After a loss, JewelExplode is called each frame until it reports done; after that,
		// heroes and jewels keep updating behind the GameOver screen.
		if(heroctl.isEmpty() && rivalctl.IsReady()) {
			if(BoardExplode) {
				if(endprefab == false) {
					endprefab = true;
					Instantiate(Resources.Load("GUIs/GameOver") as GameObject);
				}
				heroctl.Proc();
				jewelctl.Proc();
			} else {
				BoardExplode = jewelctl.JewelExplode();
			}
			ret = true;
		}
		return ret;
	}
	
	/// <summary>
	/// Revives every hero, stands the close rivals back up, restarts the jewels and returns to the
	/// puzzle. The end flags are cleared so isGameEnd can trigger again.
	/// </summary>
	public void StartContinue()
	{
		UserDataCtrl.LogContinue();
		
		// revive hero
		for(int i=0; i<inst.heroctl.heros.Count; i++) {
			inst.heroctl.Revive(i);
		}
		
		rivalctl.DoStandAll(heroctl.heroZ(), RIVAL_ATTACK_DIST);
		rivalctl.ResetPuzzleTurn();
		jewelctl.StartInit(true);
		advProc = 0;
		
		gameMode = GameMode.JEWEL_TIME;
		SwitchMode();
		gameEndProc = false;
		endprefab = false;
		BoardExplode = false;
	}
	
	/// <summary>
	/// The same slide with the opposite sign brings the board back.
	/// </summary>
	public void hideBoard() {
		board.SlideDownUp(0.3f);
	}
	public void showBoard() {
		board.SlideDownUp(-0.3f);
	}

	/// <summary>
	/// The shake runs as a coroutine on this object.
	/// </summary>
	public void BoardShake(float shakeTime) {
		StartCoroutine(board.DoShake(shakeTime));
	}

	/// <summary>
	/// Coins and exp are added once per clear. Only normal stages store the stage result and reduce
	/// exp on a replay.
	/// </summary>
	private void saveDataEndStage(STAGE_STAT stat) {
		if(stat == STAGE_STAT.NOT_CLEAR) return;
		UserDataCtrl.addCoins(config.coins);
		if(UserDataCtrl.game_event == null) {
			STAGE_STAT prevstat = UserDataCtrl.getStageStat(UserDataCtrl.current_subarea, UserDataCtrl.current_stage);
			// A replay keeps 10%, 20% or 30% of exp for one, two or three stars. For example, 200
			// exp with two stars gives (int)40.0 = 40.
			if(prevstat > STAGE_STAT.NOT_CLEAR) {
				// reduce exp if already win
				switch (stat) {
					case STAGE_STAT.ONE_STAR:
						config.exp = (int)(config.exp*0.1f);
						break;
					case STAGE_STAT.TWO_STAR:
						config.exp = (int)(config.exp*0.2f);
						break;
					case STAGE_STAT.THREE_STAR:
						config.exp = (int)(config.exp*0.3f);
						break;
					default:
						config.exp = 0;
						break;
				}
			}
			UserDataCtrl.saveCurrentStageStat(stat);
		}
		// Event stages add their full exp.
		UserDataCtrl.addExp(config.exp);
	}

	/// <summary>
	/// Lifts the board freeze and sets release-hell off with no turns left.
	/// </summary>
	private void startUnfreeze() {
		inst.StartCoroutine(inst.board.SetFreeze(false));
		jewelctl.releaseHellOff = true;
		jewelctl.releaseHellTurns = 0;
		if(UserDataCtrl.tutorialPhase == 4)
			TutorialCtrl.OnWorkDone(1);
	}
	
	/// <summary>
	/// Only turn-based games count turns here; the jewel controller's turn callback runs in every
	/// game type.
	/// </summary>
	private void OnPuzzleTurn() {
		if(gameType == GAME_TYPE.TURNS) {
			config.turns++;
			puzzle.DoTurn();
			heroctl.OnPuzzleTurn();
			TutorialCtrl.OnPuzzleTurn();
			// Under hold type 1, each turn lowers the freeze counter. From 3 it reaches 0 on the
			// third turn, which unfreezes the board. Until then, matches are rechecked and the
			// fever threshold is set to MatchDefN.
			if(COMBO_HOLD_TYPE == 1) {
				if(jewelctl.releaseHellOff == false) {
					jewelctl.releaseHellTurns--;
					if(jewelctl.releaseHellTurns <= 0) {
						csound.SeReq(74);
						startUnfreeze();
					} else {
						// 해동 add turn sound
						csound.SeReq(17);
						jewelctl.CheckMathces(false);
						feverModeMatchMin = jewelctl.MatchDefN;
					}
				}
			} else {
				if(UserDataCtrl.tutorialPhase == 4)
					TutorialCtrl.OnWorkDone(1);//if Phase =4, board unfreeze
			}
		}
		jewelctl.OnPuzzleTurn();
	}
}
