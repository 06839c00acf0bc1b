/*
 * Runs the jewel grid of a match puzzle on top of a sprite-batching base class. Initialize builds
 * a fixed pool of pieces, the fixed rock tiles parsed from Rocks, and the match_def group table.
 * Proc, driven by Time.deltaTime, advances each piece's state machine (slide with bounce, color
 * morph, explode, blow up, drag jiggle). When nothing moves and the board state is 0, Proc plays
 * the matched groups one at a time, sends each group's power to the hero controller, then refills
 * emptied columns and rescans with CheckMathces. Pieces are recycled: ThrowAwayJewel parks a piece
 * in the ERASE state, and StuffInJewel reuses the first ERASE slot. Cells are found by pixel
 * distance over the whole pool, not by index, so Initialize must run before any other call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JewelControl : SpriteManagerBehaviour {

	/// <summary>
	/// Parsed from SoftRocks in Initialize. When greater than 1, GetJewelColor turns a new piece
	/// into a moving rock when Random.Range(0, softrockrat) returns 1, so a value of 10 gives about
	/// a 1 in 10 chance; 0 or 1 never does.
	/// </summary>
	int softrockrat;
	/// <summary>
	/// Bit mask over the five ordinary colors: a set bit (1&lt;&lt;c) keeps color c out of the
	/// random picks in GetJewelColor and MorphJewel, e.g. 5 (binary 101) excludes colors 0 and 2.
	/// </summary>
	public int disableJewel = 0;

	public Shader shader;

	public Texture2D JewelTex;

	/// <summary>
	/// Piece pool of MAX_SPRITES entries; a piece in the ERASE state is a free slot parked at
	/// -100,-100.
	/// </summary>
	public JewelPiece[] jewels;
	/// <summary>
	/// Fixed rock tiles with pixel positions of their cell corners; stays null when Rocks is empty,
	/// which GetJewelRock checks.
	/// </summary>
	public JewelRock[] jrocks;
	/// <summary>
	/// Extra piece drawn enlarged over the board while a jewel is held; it takes the held piece's
	/// colors in InitHoldSprite.
	/// </summary>
	public JewelPiece topJewel = null;
	/// <summary>
	/// Shortest row or column run that CheckMathces records as a match.
	/// </summary>
	const int	MATCH_LINE = 3;
	/// <summary>
	/// Sentinel written into matched for members of a 2x2 box, so boxes are told apart from run
	/// lengths and skipped by the line passes.
	/// </summary>
	const int	DEF_BOX_MATCH = 1000;

	BoardControl board;
	HeroCtl heroctl;
	
	/// <summary>
	/// Set when a turn starts or any piece starts a slide, cleared by Proc once matching has
	/// settled; while it is true, board state 1 does not rescan.
	/// </summary>
	public bool motionLock;
	
	/// <summary>
	/// Colon-separated list of 1-based "x,y" cells, e.g. "2,3:5,1" places two rocks.
	/// </summary>
	public string Rocks = "";
	public string SoftRocks = "";
	
	/// <summary>
	/// Proc plays matched groups only while this or releaseHellOff is true; ReleaseHell sets it and
	/// the end of a turn clears it.
	/// </summary>
	bool releaseHell = false;
	/// <summary>
	/// Also passed to CheckMathces as noEffects during playback rescans, and when true the end of a
	/// turn skips GameCtrl.inst.GameReleaseHell.
	/// </summary>
	public bool releaseHellOff = false;
	public int releaseHellTurns = 0;

	/// <summary>
	/// Five hit-effect prefabs, picked by a piece's color modulo 5 when it flares.
	/// </summary>
	GameObject[] jewelexpl;

	GameObject jewelshine;
	GameObject matchball;

	/// <summary>
	/// Countdown until still moving-rock pieces randomly switch between their two atlas frames.
	/// </summary>
	float animateRockTime;
	const float MATCH_WAIT = 1.0f;


	/// <summary>
	/// Atlas cells are JTEXW-pixel squares; color index and row select the square in SetSprite and
	/// ChangeJewelColor.
	/// </summary>
	int	JTEXW= 80; //jewel size
	/// <summary>
	/// Both sizes are replaced by the board's ysize and xsize in Initialize.
	/// </summary>
	int numRows = 5;
	int numCols = 6;
	/// <summary>
	/// Recomputed in Initialize as cells plus 10, e.g. a 6x5 board gives 40, leaving spare pieces
	/// for those sliding in from outside the board.
	/// </summary>
	int MAX_SPRITES = 100;
	float scaleRes = 1.2f;
	string stage = "00";

	/// <summary>
	/// Resets the fade, fill and release flags, then builds everything Proc depends on: the shared
	/// material, the piece pool, match_def, the effect prefabs and the rock tiles.
	/// </summary>
	public void Initialize (string _stage){
		
		releaseHellOff = true;
		releaseHellTurns = 0;

		doFadeJewel = false;
		jewelFadeA = 1f;
		jewelFadeState = 0;
		didFillOver = false;
		requestStuffUpJewels = false;

		// 9999 marks a board that has not been started, so StartInit(false) can arm the first fill
		// by setting it to 0; until then Proc's fill step, which runs while stuffInit <
		// board.xsize, does not fire.
		stuffInit = 9999;

		motionLock = false;
		board = GameCtrl.inst.board;
		heroctl = GameCtrl.inst.heroctl;

		numRows = board.ysize;
		numCols = board.xsize;
		
		targetWidth = 400;
		base.Init();


		// One piece per cell plus 10 spares.
		MAX_SPRITES = numCols*numRows+10;

		gameMain= GameObject.Find("control");
		
		// One material with JewelTex is set on the shared spriteManager, so every piece and rock
		// draws from the same atlas.
		shader = Resources.Load("shaders/SpriteOv2")  as Shader;
		Material material = new Material(shader); //Create a new material
		material.SetTexture("_MainTex",JewelTex);
		spriteManager.setMaterial(material);

		jewels = new JewelPiece[MAX_SPRITES];
		System.Collections.ArrayList indexes = new System.Collections.ArrayList (MAX_SPRITES);
		// Draws indices without replacement so arr ends up as a random ordering of
		// 0..MAX_SPRITES-1; e.g. with three slots, drawing 1 and then 0 leaves 2 last.
		for (int i = 0; i < MAX_SPRITES; i++) {
			indexes.Add(i);
		}
		int[] arr = new int[MAX_SPRITES];
		int tempb = MAX_SPRITES;
		for (int i = 0 ; i < MAX_SPRITES ; i++)
		{
			int tempa = Random.Range(0,tempb);
			int tempLast = (int) indexes[tempa];
			indexes.RemoveAt (tempa);
			tempb--;
			arr[i] = tempLast;
		}
		// Each piece starts at 999999 so the HideSpritesOffBoard call right after hides all of
		// them and sets them to ERASE, leaving the whole pool free.
		for (int i = 0; i < MAX_SPRITES; i++) {
			jewels[i] = new JewelPiece();
			jewels[i].pos.y=999999;
			jewels[i].pos.x=999999;
			SetSprite (ref jewels[i]);
		}
		HideSpritesOffBoard ();
		topJewel = new JewelPiece ();
		topJewel.pos.y = 999999;
		topJewel.pos.x = 999999;
		// topJewel gets its sprite now and is hidden until HoldSprite shows it.
		SetSprite (ref topJewel);

		base.HideSprite (topJewel.sprite);
		
		// MAX_COMBO groups of up to MAX_MATCH pieces each; a group's entries end at the first
		// null.
		match_def=new JewelPiece[MAX_COMBO][];
		
		for (int i = 0; i < MAX_COMBO; i++) {
			match_def[i]=new JewelPiece[MAX_MATCH];
			for (int j = 0; j < MAX_MATCH; j++) {
				match_def[i][j]=null;
			}
		}
		
		jewelexpl = new GameObject[5];
		for (int i = 0; i < jewelexpl.Length; i++) {
			jewelexpl[i] = Resources.Load("Prefabs/special/puzzle/jewelhit"+i)  as GameObject;
		}
		jewelshine = Resources.Load("Prefabs/special/puzzle/jewelshine")  as GameObject;
		matchball = Resources.Load("Prefabs/special/puzzle/matchball")  as GameObject;

		float w=Screen.width*0.5f;
		float h=Screen.width*0.3f;

		// Rectangle centred on screen, half the screen width wide and 0.3 of it high.
		DebugRect= new Rect(Screen.width/2-w/2,Screen.height/2-h/2,w,h);
		
		if(SoftRocks.Length>0){
			// int.Parse throws FormatException when SoftRocks is not a plain integer.
			softrockrat = int.Parse(SoftRocks);
		}
		
		if (Rocks.Length > 0) {
			string[] rocks = Rocks.Split(":".ToCharArray());
			int l = rocks.Length;
			
			jrocks = new JewelRock[l];
			for (int i = 0 ; i < l; i++) {
				jrocks[i]= new JewelRock();
				
				string[] j = rocks[i].Split(",".ToCharArray());
				
				// Converts the 1-based cell to a pixel corner: (x-1)*cell + margin, so "2,3" with
				// 80-pixel cells and a 10-pixel margin lands at (90,170).
				jrocks[i].pos.x = int.Parse (j[0]) - 1;
				jrocks[i].pos.y = int.Parse (j[1]) - 1;
				
				jrocks[i].pos.x *= board.board_cell_w;
				jrocks[i].pos.y *= board.board_cell_w;

				jrocks[i].pos.x += board.margin;
				jrocks[i].pos.y += board.margin;
				
				
				jrocks[i].sprite = this.makeSprite (0, 0
				                                    , 1, 1
				                                    , 0
				                                    , 0);	
				this.ReDrawSprite (jrocks[i].sprite,
				                   jrocks[i].pos.x, jrocks[i].pos.y
				                   , board.board_cell_w, board.board_cell_w
				                   , JTEXW*5, JTEXW*5
				                   , JTEXW, JTEXW);
				               
			} 
			
		}
		
		int bigmouseDefCh = UserDataCtrl.current_area_no;if(bigmouseDefCh>3){bigmouseDefCh=3;}
		// Base of 100..249 plus the area number, capped at 3, times MAX_COMBO (50); e.g. area 2
		// with a roll of 180 gives 280. A larger value makes GetFreezeJewelChance hit less often.
		fromchance = Random.Range(100, 250)+bigmouseDefCh*MAX_COMBO;
	}
	
	/// <summary>
	/// Sends every pooled piece to ERASE, off the board and hidden.
	/// </summary>
	public void DisableJewels (){
		for (int i = 0 ; i < MAX_SPRITES;i++){
			ThrowAwayJewel (ref jewels[i]);
		}
	}
	public void DisableReleaseHell(bool v)
	{
		releaseHellOff = v;
		// Starts the board's freeze coroutine on the GameCtrl instance, with the inverse of the
		// new flag.
		GameCtrl.inst.StartCoroutine(board.SetFreeze(!releaseHellOff));
	}
	
	//make exploding effect to hide
	public bool JewelExplode (){
		

		IsExplodeAll = true;
		//explosion!
		for (int i = 0 ; i < MAX_SPRITES;i++){
			
			if (jewels [i].state == JEWEL_STATE.JEWEL_STATE_ERASE)
				continue;
			
			ExplodeJewel (ref jewels[i]);
			// animTN keeps the start value, so Proc's scale 1 + (animTN - animT) starts at 1 and
			// grows as the timer runs down.
			jewels[i].animTN = jewels[i].animT= Random.Range (0.1f,0.4f);
		}
		
		
		return true;
	}
	//hide sprites offboard
	void HideSpritesOffBoard (){
		for (int i = 0 ; i < MAX_SPRITES; i++) {
			if (jewels[i].pos.x < board.margin || jewels[i].pos.x >= board.board_wt+board.margin
			    ||
			    jewels[i].pos.y < board.margin || jewels[i].pos.y >= board.board_ht+board.margin) {
				jewels[i].pos.x = -100;
				jewels[i].pos.y = -100;
				MoveSprite (ref jewels[i]);
				
				HideJewelSprite (jewels[i].sprite);
				jewels[i].state = JEWEL_STATE.JEWEL_STATE_ERASE;
			}
		}
	}
	
	/// <summary>
	/// Points the sprite at the atlas square for disp_color. Colors up to 5 sit on the first row at
	/// x = cl*JTEXW, e.g. color 3 with JTEXW 80 gives x = 240. Higher values use row 5 at x =
	/// (cl-14)*JTEXW. The UV origin is taken at y + JTEXW.
	/// </summary>
	void ChangeJewelColor (ref JewelPiece jp){
		int cl = (int)jp.disp_color;
		
		
		float x = (cl*JTEXW) % 512;
		float y = 0;
		if (cl > 5) {
			x = (cl-14) * JTEXW;
			y = JTEXW*5;
		}
	  jp.sprite.RePositionUVs (
			spriteManager.PixelCoordToUVCoord((int)x, (int)(y+JTEXW))
			, spriteManager.PixelSpaceToUVSpace(JTEXW, JTEXW)
			);
		
		spriteManager.UpdateUV (jp.sprite);
	}
	
	/// <summary>
	/// Same mapping with an explicit frame index; values above 5 use row 5 at x = (col-19)*JTEXW,
	/// so 19, 20 and 21 (the values this class passes) pick x = 0, 80 and 160 when JTEXW is 80.
	/// </summary>
	void ChangeJewelColor (ref JewelPiece jp, int col){

		int cl = (int)col;
		
		float x = (cl*JTEXW) % 512;
		float y = 0;
		if (cl > 5) {
			x = (cl-19) * JTEXW;
			y = JTEXW*5;
		}
		
	  jp.sprite.RePositionUVs (
			spriteManager.PixelCoordToUVCoord((int)x, (int)(y+JTEXW))
			, spriteManager.PixelSpaceToUVSpace(JTEXW, JTEXW)
			);
		
		spriteManager.UpdateUV (jp.sprite);
	}
	
	//hide sprite
	void HideJewelSprite (Sprite sp){
	sp.RePositionUVs (
			spriteManager.PixelCoordToUVCoord(500, 125)
			, spriteManager.PixelSpaceToUVSpace(1, 1)
			);
		spriteManager.UpdateUV (sp);
	}
	
	//set sprite
	public void SetSprite (ref JewelPiece jp){
		
		// for jewel rocks tex height doubled
		int cl = (int)jp.disp_color;

		float x = (cl*JTEXW) % 512;
		float y = 0;
		if (cl >=19) {
			x = (cl-19) * JTEXW;
			y = JTEXW*5;
		} else if (cl > 5) {
			x = (cl-14) * JTEXW;
			y = JTEXW*4;
		} else {
			y = JTEXW*Random.Range(0, 4);
		}
		
		if(jp.sprite==null){
			jp.sprite = this.makeSprite (0, 0
				, JTEXW, JTEXW
				, x,y);
		}else{
			this.ReDrawSprite (jp.sprite,
			                                    0, 0
			                                    , 1, 1
			                                    , x,y	
				, JTEXW, JTEXW);
		}
	
		MoveSprite (ref jp);
	}

	/// <summary>
	/// Draws the piece fac times the cell size while keeping it centred on its cell; e.g. 80-pixel
	/// cells and fac 1.5 give 120 pixels, drawn 20 pixels up and left of pos. xoff shifts it
	/// sideways for the blow-up shake.
	/// </summary>
	public void ScaleJewel (ref JewelPiece jp, float fac, float xoff = 0) {

		float scal = board.board_cell_w * fac;
		float add = scal/2 - board.board_cell_w/2;
		SetSpriteOffset(jp.sprite, jp.pos.x - add + xoff, jp.pos.y - add, scal/sdp, scal/sdp);
	}

	/// <summary>
	/// Copies the held piece's colors into topJewel and parks its sprite at 9999 until HoldSprite
	/// places it.
	/// </summary>
	public void InitHoldSprite (ref JewelPiece jp)
	{
		topJewel.disp_color=jp.disp_color;
		topJewel.color=jp.color;
		
		SetSprite (ref topJewel);
		
		topJewel.pos = jp.pos;
		SetSpriteOffset (topJewel.sprite, 9999, 9999
		                 , board.board_cell_w/sdp,board.board_cell_w/sdp);
		
	}
	
	/// <summary>
	/// Shows topJewel at 1.5 times size over the held piece and moves the real sprite to 9999. The
	/// held piece's pos is left as it is, so cell lookups still find it.
	/// </summary>
	public void HoldSprite (ref JewelPiece jp)
	{
		topJewel.pos = jp.pos;
		ScaleJewel(ref topJewel, 1.5f);

		SetSpriteOffset (jp.sprite, 9999, 9999
			                 ,board.board_cell_w/sdp,board.board_cell_w/sdp);
	}
	
	/// <summary>
	/// Parks and hides the enlarged copy; the overload below also redraws the held piece at its own
	/// pos.
	/// </summary>
	public void HoldSpriteEnd (){
		SetSpriteOffset (topJewel.sprite, 9999,9999
		                 ,board.board_cell_w/sdp,board.board_cell_w/sdp);
		base.HideSprite(topJewel.sprite);
	}
	public void HoldSpriteEnd (ref JewelPiece jp){
		HoldSpriteEnd();
		if (jp != null)
			MoveSprite (ref jp);
	}
	
	/// <summary>
	/// Draws the sprite at the logical pos and cell size. During a bounce or jiggle Proc draws at
	/// boundpos or jigpos instead, so the drawn position and pos can differ.
	/// </summary>
	public void MoveSprite (ref JewelPiece jp){
		SetSpriteOffset (jp.sprite, jp.pos.x, jp.pos.y, board.board_cell_w/sdp,board.board_cell_w/sdp);
	}
	
	
	/// <summary>
	/// Set only by JewelExplode; while true, every finished EXPLODE spawns a shine effect.
	/// </summary>
	bool IsExplodeAll = false;
	
	Rect DebugRect;
	
	/// <summary>
	/// Arms the one-time fill that Proc runs once nothing is moving. force re-arms it even after a
	/// fill has set stuffInit to board.xsize.
	/// </summary>
	public void StartInit (bool force)
	{
		if(stuffInit == 9999 || force){
			stuffInit = 0;
		}
	}
	
	public void ClearRewind()
	{
		for (int i = 0 ; i < MAX_SPRITES; i++) {
			jewels[i].rewindx = 0;
			jewels[i].rewindy = 0;
		}
	}
	
	/// <summary>
	/// Moves each piece back by the reverse of its last MoveToSprite offset; e.g. a piece moved 2
	/// cells right holds rewindx -2 and goes 2 cells left. The zeroing after the call is needed
	/// because MoveToSprite records the reverse offset again.
	/// </summary>
	public void RewindJewels()
	{
		bool shake = false;
		for (int i = 0 ; i < MAX_SPRITES; i++) {
			if(jewels[i].rewindx!=0 || jewels[i].rewindy!=0){
				MoveToSprite(ref jewels[i], jewels[i].rewindx ,jewels[i].rewindy, 0.2f, 5.0f);
				jewels[i].rewindx = 0;
				jewels[i].rewindy = 0;
				shake = true;
			}
		}
		if(shake)csound.SeReq(10);
	}
	
	/// <summary>
	/// Locks motion, flags a change so Proc rescans once motion stops, and restarts the group list.
	/// </summary>
	public void OnPuzzleTurn ()
	{
		motionLock = true;
		JewelChangeEvent();
		MatchDefN = 0;
		MatchCursor = 0;
	}
	
	/// <summary>
	/// Starts a slide of _right and _up cells from pos and returns false only when an upward move
	/// is fully blocked by a fixed rock. StuffUpRow uses that result to count real moves. A
	/// jiggling piece first adopts its one-cell drag offset into pos. The move speed is set from
	/// spd, and a bounce path is built after the destination.
	/// </summary>
	public bool MoveToSprite (ref JewelPiece jp, int _right, int _up, float acc, float spd){
		
		motionLock = true;
		
		jp.movetoi = 0;

		Vector2 dest = jp.pos +
						Vector2.right*board.board_cell_w*_right +
						Vector2.up*board.board_cell_w*_up;

		// Moves toward larger y stop one cell short of the first fixed rock, e.g. a target at 250
		// with the limit at 170 becomes 170, and a piece already at 170 does not move.
		if (_up > 0) {
			float m = GetRockMaxY(jp.pos);
			if (dest.y > m) dest.y = m;
			if (dest.y == jp.pos.y) return false;
		}

		// Bounce size: spd 10 gives spe 1 and an offset of one cell; spd 50 gives 5, halved to 2.5
		// cells.
		float spe = spd / 10.0f;
		if (spe > 2.0f) spe /= 2.0f;
		float off = board.board_cell_w * spe;
		if(jp.state==JEWEL_STATE.JEWEL_STATE_JIGGLE){
			off/=2.0f;
			if(jp.jigdirx!=0){
				jp.pos += Vector2.right * jp.jigdirx * board.board_cell_w;
			}else{
				jp.pos += Vector2.up * jp.jigdiry * board.board_cell_w;
			}
			jp.jigdirx=0;
			jp.jigdiry=0;
			jp.jigsetdone=false;
		}

		Vector2 her;

		// A diagonal move gets no overshoot, so all five waypoints equal dest.
		if (_right != 0 && _up != 0) her = Vector2.zero;
		else if (_right != 0) her = Vector2.right * off * (_right>0?1:-1);
		else her = Vector2.up * off * (_up>0?1:-1);

		// Waypoint 0 is the target; 1 to 3 overshoot by +12%, -8% and +4% of the offset, and 4
		// settles back on dest. Proc walks 1 to 4 after arriving.
		jp.moveto[0] = dest;
		jp.moveto[1] = dest + her * 0.12f;
		jp.moveto[2] = dest - her * 0.08f;
		jp.moveto[3] = dest + her * 0.04f;
		jp.moveto[4] = dest;

		// e.g. spd 10 starts at 10 px/s, gains 50 per Proc call and is capped at 2000.
		jp.accel = spd * 5.0f;
		jp.speed = spd * 200.0f;
		jp.vel = spd;

		jp.state=JEWEL_STATE.JEWEL_STATE_ANIMATE;
		
		// Records the reverse offset for RewindJewels.
		jp.rewindx = -_right;
		jp.rewindy = -_up;
		
		return true;
	}


	/// <summary>
	/// Countdown set to 0.1 s when a turn settles; when it runs out, checkMatchFinished becomes
	/// true, which lets the moving-rock frame animation run.
	/// </summary>
	float setCheckMathcFinished;
	
	public bool checkMatchFinished;
	
	public int ComboCount = 0;

	bool doSetEventFade;
	bool doSetEventStuff;
	
	/// <summary>
	/// Groups found by CheckMathces; MatchDefN counts them and MatchCursor is the group Proc is
	/// playing.
	/// </summary>
	JewelPiece[][] match_def;
	
	public int MatchDefN;
	
	const int	MAX_MATCH = 40;
	const int MAX_COMBO = 50;
	
	int MatchCursor;
	/// <summary>
	/// Set to 1 after a group is played and to 0.25 after a scan with no matches; the turn ends
	/// only once Proc has decayed it to 0 or below.
	/// </summary>
	float MatchAlpha;

	public bool doFadeJewel = false;
	public float jewelFadeA = 1f;
	public int jewelFadeState = 0;
	bool didFillOver = false;

	/// <summary>
	/// Becomes false while any member of the current group is still animating or flaring; true
	/// means the whole group can be scored and removed.
	/// </summary>
	bool isFinishedJewelFade = true;

	int globalixctr = 0;

	/// <summary>
	/// trytimes counts misses in GetFreezeJewelChance; stuffInit is the fill trigger described in
	/// Initialize and StartInit.
	/// </summary>
	int trytimes = 0, stuffInit = 0;
	/// <summary>
	/// Reset each Proc call so StuffUpJewels does its work at most once per call and answers true
	/// on repeats.
	/// </summary>
	bool requestStuffUpJewels = false;
	bool filledOver = false;

	/// <summary>
	/// Per-call update. It ticks timers and per-piece states, and runs the one-time fill. When the
	/// board is idle it either plays the found groups or rescans and ends the turn. It also
	/// animates moving rocks and applies the board fade.
	/// </summary>
	public void Proc () {

		if(setCheckMathcFinished>0){ setCheckMathcFinished-=Time.deltaTime;
			if(setCheckMathcFinished<=0){
				checkMatchFinished=true;}
		}
		
		requestStuffUpJewels = false;
		bool haveMotion = false;
		bool haveAnimate = false;
		
		// One random color per call, shared by every morphing piece so they flicker together.
		int overBallCause = -1;


		for (int i = 0 ; i < MAX_SPRITES; i++) {
			
			JewelPiece jp = jewels[i];
			
			switch (jp.state) {
				case JEWEL_STATE.JEWEL_STATE_STILL:

					// Bounce tail: after an ANIMATE slide, pos is already at the target, so
					// lookups see the final cell while boundpos walks waypoints 1 to 4. The speed
					// drops by 3*accel per call down to a floor of 2*accel, e.g. 100 px/s for spd
					// 10. After waypoint 4 the sprite snaps back to pos.
					if(jp.movetoi>0){ Vector2 her = jp.moveto[jp.movetoi]-jp.boundpos;
						float hem = her.magnitude;
						if(jp.vel > jp.accel*2f)
							jp.vel -= jp.accel*3f;
						else 
							jp.vel = jp.accel*2f;
						float def = jp.vel * Time.deltaTime;
						if (hem <= def) {
							jp.movetoi++;
							if (jp.movetoi >= jp.moveto.Length) {
								jp.movetoi = 0;
								MoveSprite (ref jp);
					} } else {
							jp.boundpos += her.normalized * def;
							SetSpriteOffset (jp.sprite, jp.boundpos.x,jp.boundpos.y
					                 , board.board_cell_w/sdp
					                 				,board.board_cell_w/sdp);
					}}
					   
					break;
					
				case JEWEL_STATE.JEWEL_STATE_MOVING:
					break;
					
					
				case JEWEL_STATE.JEWEL_STATE_ANIMATE:

					// Heads for waypoint 0, speeding up by accel per call until reaching speed; on
					// arrival pos and boundpos snap to the target, and movetoi 1 hands off to the
					// bounce tail in STILL.
					Vector2 moveaway = jp.moveto[jp.movetoi] - jp.pos;
					float magaway = moveaway.magnitude;
					
					if (jp.movetoi == 0)
					{
						if (jp.vel < jp.speed)
							jp.vel += jp.accel;
					}
					else
					{
						if (jp.vel > jp.accel*2f)
							jp.vel -= jp.accel*3f;
						else
							jp.vel = jp.accel*2f;
					}

					
					float delta =  jp.vel * Time.deltaTime;
					if (magaway <= delta)
					{
						jp.pos = jp.moveto[jp.movetoi];
						jp.boundpos = jp.moveto[jp.movetoi];
						jp.movetoi++;
						jp.state = JEWEL_STATE.JEWEL_STATE_STILL;
					}else{
						jp.pos += moveaway.normalized * delta;
					}
					
					MoveSprite (ref jp);
	
					haveMotion = true;
					// Flagging a change on every moving call ensures Proc rescans after the board
					// settles.
					JewelChangeEvent();
					haveAnimate = true;


					break;
					
				case JEWEL_STATE.JEWEL_STATE_COLORCHANGE:
					
					
					// Until the timer ends the piece shows the shared random color; after it, the
					// piece takes change_color for good.
					jp.animT -= Time.deltaTime;
					if (jp.animT <= 0) {
						jp.state = JEWEL_STATE.JEWEL_STATE_STILL;
						jp.color = jp.change_color;
					}else {
						if (overBallCause == -1)
							overBallCause = Random.Range(0, 5);
						
						jp.color = (JEWEL_COLOR)overBallCause;
					}
					
					jp.disp_color = jp.color;
					
					ChangeJewelColor (ref jp);
					haveAnimate = true;
					haveMotion = true;
					JewelChangeEvent ();
					
					break;
					
				// Grows by the elapsed time, e.g. a 0.3 s timer ends at 1.3 times size, then the
				// piece is erased.
				case JEWEL_STATE.JEWEL_STATE_EXPLODE:
					
					jp.animT -= Time.deltaTime;
					if (jp.animT <= 0) {
						if(IsExplodeAll){
							UnityEngine.Object.Instantiate(Resources.Load("Prefabs/special/puzzle/jewelshine"),
							                               get3DPos(jp.sprite), Quaternion.identity	);}
						ThrowAwayJewel (ref jp);
					} else {
						ScaleJewel (ref jp, 1 + (jp.animTN - jp.animT), 0);
						
						haveAnimate = true;
						haveMotion = true;
						JewelChangeEvent();
					}
					break;
					
				case JEWEL_STATE.JEWEL_STATE_BLOWUP:
					jp.animT -= Time.deltaTime;
					if (jp.animT <= 0) {

						UnityEngine.Object.Instantiate(GamePrefabController.Load("Prefabs/special/puzzle/rockhit0"), get3DPos(jp.sprite), Quaternion.identity	);

						ThrowAwayJewel (ref jp);
						csound.SeReq(28);
					} else {
						int tmpps;
						// The shake direction flips every 1/50 s of level time; its size is
						// 4*animT/animTN pixels, so it shrinks from ±4 to 0, e.g. ±2 halfway.
						if(((int)((Time.timeSinceLevelLoad-(int)Time.timeSinceLevelLoad)*50.0f))%2==0){tmpps=1;}else{tmpps=-1;}
						float ft = (float)tmpps;
						
						ft = ft * (jp.animT/jp.animTN*4);
						
						ScaleJewel (ref jp, 1 + (jp.animTN - jp.animT), ft);
						
						haveAnimate = true;
						haveMotion = true;
						
						JewelChangeEvent();
					}
					break;
				// Slides jigpos toward one cell away in the drag direction at 500 px/s and clamps
				// it there, setting jigsetdone; vertical moves clamp only after passing the target
				// by 2 pixels. Once jigpos sits on the target, the sprite is just held there.
				case JEWEL_STATE.JEWEL_STATE_JIGGLE:
					if(!jp.jigsetdone){
						
						
						float spdJig = 500;
						
						
						Vector2 MOVEFOR ;
						
						if(jp.jigdirx!=0){
							MOVEFOR = Vector2.right*(float)jp.jigdirx;
						}else{
							MOVEFOR=Vector2.up*(float)jp.jigdiry;
						}
						
						Vector2 ADV = MOVEFOR;
						
						float targetx = jp.pos.x + jp.jigdirx*board.board_cell_w;
						float targety= jp.pos.y + jp.jigdiry*board.board_cell_w;
						
						
						//detect set position case
						if((jp.jigdirx!=0 && jp.jigpos.x==targetx)
						   ||(jp.jigdiry!=0 && jp.jigpos.y==targety)){
							SetSpriteOffset (jp.sprite, jp.jigpos.x,jp.jigpos.y
							                 ,board.board_cell_w/sdp,board.board_cell_w/sdp);
						}else{
							
						jp.jigpos += ADV*jp.jigneg*Time.deltaTime*spdJig;
						if(jp.jigneg==1){
							if(jp.jigdirx!=0){
								if(jp.jigdirx>0){
									if(jp.jigpos.x>targetx){
										jp.jigpos.x=targetx;
										jp.jigsetdone=true;
									}
								}else{
									if(jp.jigpos.x<targetx){
										jp.jigpos.x=targetx;
										jp.jigsetdone=true;
									}
								}
							}else{
								if(jp.jigdiry>0){
									if(jp.jigpos.y>targety+2){
										jp.jigpos.y=targety;
										jp.jigsetdone=true;
									}
								}else{
									if(jp.jigpos.y<targety-2){
										jp.jigpos.y=targety;
										jp.jigsetdone=true;
									}
								}
							}
						}
						SetSpriteOffset (jp.sprite, jp.jigpos.x,jp.jigpos.y
						                 ,board.board_cell_w/sdp,board.board_cell_w/sdp);
					}}
					break;
			}
		}
		
		// One-time fill when armed and nothing moves. After it, stuffInit equals board.xsize so it
		// does not repeat. The fade-in state with alpha 0 makes the fade branch bring the board
		// from 0 to 1 over 0.5 s.
		if(!haveMotion && stuffInit < board.xsize)
		{
			FillAllNow();
			stuffInit = board.xsize;

			ClearRewind();
			haveMotion = false;
			haveAnimate = true;
			JewelChangeEvent();

			FadeJewels(false);
			jewelFadeA = 0f;

		}
		
		if(!haveMotion
		   && GameCtrl.inst.board_state==0){
			
			// Plays groups one per Proc call sequence. Each member starts with a timer of 0.1 +
			// k*0.07 s, e.g. 0.10, 0.17 and 0.24 for a run of 3. A member whose timer equals its
			// start value only ticks on the first call. It then grows to up to 1.5 extra times its
			// size. Next it is marked -1 to flare: power-up, hit effect, sound, hidden sprite,
			// timer 0. A member at 0 no longer holds the group.
			if(MatchDefN>0 && MatchCursor < MatchDefN && (releaseHell || releaseHellOff)){
				isFinishedJewelFade = true;
				int matchColor = (int)match_def[MatchCursor][0].disp_color;
				for(int cur = 0 ; cur < MAX_MATCH && match_def[MatchCursor][cur] != null ; cur++){
					
					if(match_def[MatchCursor][cur].animT==match_def[MatchCursor][cur].animTN){
						isFinishedJewelFade = false;
						match_def[MatchCursor][cur].animT-=Time.deltaTime;
					}else if(match_def[MatchCursor][cur].animT>0){	
						ScaleJewel (ref match_def[MatchCursor][cur], 1f + (match_def[MatchCursor][cur].animTN - match_def[MatchCursor][cur].animT)*1.5f, 0);
					
						match_def[MatchCursor][cur].animT-=Time.deltaTime;
						isFinishedJewelFade = false;
						if(match_def[MatchCursor][cur].animT<=0){
							match_def[MatchCursor][cur].animT=-1;
						}
					}else if(match_def[MatchCursor][cur].animT==-1)// flare!
					{	isFinishedJewelFade = false;

						GameCtrl.inst.MakePowerUp(match_def[MatchCursor][cur],matchColor);
						match_def[MatchCursor][cur].sprite.SetColor(Color.white);
						GameObject go = (UnityEngine.Object.Instantiate(jewelexpl[((int)match_def[MatchCursor][cur].color%5)], get3DPos(match_def[MatchCursor][cur].sprite), Quaternion.identity	) as GameObject);
						
						csound.SeReq(66+(int)match_def[MatchCursor][cur].color);
						match_def[MatchCursor][cur].animT=0;
						
						
						HideJewelSprite(match_def[MatchCursor][cur].sprite);
					}
				}
				
				if(isFinishedJewelFade){
					
					// matched holds the group's run length, DEF_BOX_MATCH for a box, or the summed
					// lengths after a merge.
					float mcp = getMatchPower( match_def[MatchCursor][0].matched);
					
					heroctl.AddAttack(matchColor, mcp, match_def[MatchCursor][0].matchFullRow);
					
					if(ComboCount > 0) {
						int mc;
						// The combo label goes above a middle member: member matched/2, e.g. 2 for
						// a run of 5, and member 2 for a box. It falls back to member 0 when that
						// index is out of range or empty, and x is kept within 50 pixels of the
						// board edges.
						if (match_def[MatchCursor][0].matched == DEF_BOX_MATCH) mc = 2;
						else mc = match_def[MatchCursor][0].matched / 2;
						
						int iii = mc;
						
						Vector2 where = Vector2.zero;
						
						if(iii < 0 || iii >= MAX_MATCH || match_def[MatchCursor][iii] == null) {
							where = match_def[MatchCursor][0].pos;
						}else{
							where = match_def[MatchCursor][iii].pos;
							
							where.y+=board.board_cell_w/2;
							
							where.x+=37;
							if(where.x< 50)
								where.x=50;
							if(where.x>board.board_wt-50)
								where.x=board.board_wt-50;
							
						}
						GameCtrl.inst.beffect.SetEffect(2, where, new Vector2(74, 16), ComboCount);
					}

					for(int cur = 0 ; cur < MAX_MATCH && match_def[MatchCursor][cur] != null ; cur++){
						ThrowAwayJewel(ref match_def[MatchCursor][cur]);
					}
					
					// Advances to the next group, resets the pop-in alpha, and counts one more
					// combo for getMatchPower.
					MatchCursor++;
					
					MatchAlpha = 1f;
					
					ComboCount++;
				}
			}else {
				
				// All groups are played, or there were none. A rescan runs when a change was
				// flagged and the fade is fully opaque, or when groups remain. StuffUpJewels
				// answers false only when the board is already full and still, so the scan waits
				// until then.
				MatchCursor = 0;
				
				if(doSetEventFade && jewelFadeA == 1.0f || MatchDefN > 0 && (releaseHell||releaseHellOff)){

					if(!GameCtrl.inst.gameEndProc && !GameCtrl.inst.gameWait && !StuffUpJewels()){
					doSetEventFade=false;
					doSetEventStuff=true;
					checkMatchFinished=false;
					CheckMathces(releaseHellOff);
					if(MatchDefN <= 0)
					{
						MatchAlpha = 0.25f;
					}
					
					// With neither release flag set, the found groups are not played, so the turn
					// unlocks right away.
					if(!releaseHell && ! releaseHellOff){
						
						setCheckMathcFinished=0.1f;
						motionLock = false;
						doSetEventStuff=false;
					}}else{
						MatchDefN = 0;
						MatchAlpha = 0.25f;
					}
				}
			}
			
			// With no groups left, MatchAlpha decays at 4 per second, e.g. 0.25 lasts about 0.06
			// s. After that, a full still board ends the turn: the combo is reset, motion is
			// unlocked, stacked pieces are removed, and the hell release is triggered unless it is
			// turned off.
			if(MatchDefN == 0){
				
				if(MatchAlpha <= 0){
					
					if(!haveAnimate && doSetEventStuff && !GameCtrl.inst.gameEndProc && !GameCtrl.inst.gameWait && !StuffUpJewels()){
						doSetEventStuff=false;
						
						ComboCount = 0;
						
						setCheckMathcFinished=0.1f;
						motionLock = false;
						releaseHell = false;
						VerifyFixBoardState ();
						if(!releaseHellOff) GameCtrl.inst.GameReleaseHell();
					}
				}else{
					MatchAlpha-=Time.deltaTime*4f;
				}
			}
		}else if(GameCtrl.inst.board_state==1 && !motionLock){
			 
			// Live scan outside playback; CheckMathces(false) updates the match balls, and the
			// group count goes to SetFeverMode.
			CheckMathces(false);
			GameCtrl.inst.SetFeverMode(MatchDefN);
		}
		// Every 0.7 to 1.5 s, each still moving rock shows frame 19 or 20 with even odds.
		if(!haveAnimate && MatchDefN == 0 && checkMatchFinished) {
			animateRockTime-=Time.deltaTime;
			if(animateRockTime<=0){
				for (int i = 0 ; i < MAX_SPRITES; i++) {
					
					if(jewels[i].state==JEWEL_STATE.JEWEL_STATE_STILL)
					{if(jewels[i].color==JEWEL_COLOR.JEWEL_SPECIAL_MOVEROCK){
							ChangeJewelColor (ref jewels[i], 19+(Random.Range(0,100)<MAX_COMBO?0:1));
					}}
				}
				animateRockTime = Random.Range(0.7f,1.5f);
			}
			
		}
		// Fades the board out to alpha 0.3 or back in to 1 at 2 per second; erased pieces keep
		// their color.
		if (doFadeJewel && jewelFadeState == 0) {
			jewelFadeA -= Time.deltaTime*2f;
			if(jewelFadeA<=0.3f){
				jewelFadeA=0.3f;
				jewelFadeState=1;
			}
			Color fcol = new Color(1f,1f,1f,jewelFadeA);
			for (int i = 0 ; i < MAX_SPRITES; i++) {
				if(jewels[i].state != JEWEL_STATE.JEWEL_STATE_ERASE)
					jewels[i].sprite.SetColor(fcol);
			}
		}else if (!doFadeJewel && jewelFadeState == 1) {
			jewelFadeA += Time.deltaTime*2f;
			if(jewelFadeA >= 1.0f){
				jewelFadeA=1.0f;
				jewelFadeState=0;
			}
			Color fcol = new Color(1f,1f,1f,jewelFadeA);
			for (int i = 0 ; i < MAX_SPRITES; i++) {
				if(jewels[i].state != JEWEL_STATE.JEWEL_STATE_ERASE)
					jewels[i].sprite.SetColor(fcol);
			}
		}
	}
	
	public void ReleaseHell(){
		releaseHell=true;
	}
	
	public void JewelChangeEvent(){
		doSetEventFade=true;
	}
	
	/// <summary>
	/// Picks two different colors that are not disabled. Every still or sliding board piece of the
	/// first color, and jp itself, then morph to the second color over 0.3 s.
	/// </summary>
	public void MorphJewel (ref JewelPiece jp){
		

		int whatColor = 5;
		int ch = Random.Range(0, whatColor);
		while(((1<<ch)&disableJewel) != 0) ch = Random.Range(0, whatColor);
		int ch2 = ch;
		while(ch2 == ch || ((1<<ch2)&disableJewel) != 0) ch2 = Random.Range(0, whatColor);

		Vector2 boundpos = Vector2.zero;
		for (int j = 0 ; j < board.ysize; j++){
			for (int i = 0 ; i < board.xsize; i++){
				
				boundpos.y = j * board.board_cell_w;
				boundpos.x = i * board.board_cell_w;
				
				boundpos.x += board.margin;
				boundpos.y += board.margin;
				
				JewelPiece llj = GetLLJewel (boundpos);
				
				if (llj != null && (int)llj.color == ch) {
					llj.change_color = (JEWEL_COLOR)ch2;
					llj.state = JEWEL_STATE.JEWEL_STATE_COLORCHANGE;
					llj.animT = 0.3f;
				}
			}
		}
		jp.change_color = (JEWEL_COLOR)ch2;
		jp.state = JEWEL_STATE.JEWEL_STATE_COLORCHANGE;
		jp.animT = 0.3f;
	}


	public void FadeJewels(bool f){
		doFadeJewel = f;
		// Fade out starts from state 0, fade in from state 1, matching the two branches at the end
		// of Proc.
		jewelFadeState = doFadeJewel ? 0 : 1;
	}

	//get jewel under touch
	public JewelPiece GetJewel (Vector2 touch){
		for (int i = 0 ; i < MAX_SPRITES;i++) {
			if ((jewels [i].state == JEWEL_STATE.JEWEL_STATE_STILL || jewels [i].state == JEWEL_STATE.JEWEL_STATE_JIGGLE)
			    && jewels[i].pos.x <= touch.x && jewels[i].pos.x + board.board_cell_w >= touch.x
			    && jewels[i].pos.y <= touch.y && jewels[i].pos.y + board.board_cell_w >= touch.y ){
				
				return jewels[i];
				
			}
		}
		return null;
	}
	//get upleft jewel
	public JewelPiece GetULJewel (Vector2 p){
		for (int i = 0 ; i < MAX_SPRITES;i++) {
			
			float dist = MathDist (jewels[i].pos.x, jewels[i].pos.y - board.board_cell_w, p.x, p.y);
			
			
			
			if(dist < findTrhesh){
				if (jewels [i].state == JEWEL_STATE.JEWEL_STATE_STILL || jewels [i].state == JEWEL_STATE.JEWEL_STATE_ANIMATE )
				{
					return jewels[i];
				}
			}
			
		}
		return null;
	}
	
	//get upright jewel
	public JewelPiece GetURJewel (Vector2 p){
		
		for (int i = 0 ; i < MAX_SPRITES;i++) {
			
			float dist = MathDist (jewels[i].pos.x - board.board_cell_w, jewels[i].pos.y - board.board_cell_w, p.x, p.y);
			
			
			
			if(dist < findTrhesh){
				if (jewels [i].state == JEWEL_STATE.JEWEL_STATE_STILL || jewels [i].state == JEWEL_STATE.JEWEL_STATE_ANIMATE )
				{
					return jewels[i];
				}
			}
			
		}
		return null;
	}
	
	/// <summary>
	/// Pixel tolerance for matching a piece's pos to a cell corner; the wider bounce tolerance,
	/// used by GetLLJewel3, also catches pieces up to 25 pixels off a corner.
	/// </summary>
	float findTrhesh =10.0f;
	float findTrheshBounce =25.0f;
	
	/// <summary>
	/// Match lookup: a still or sliding piece counts at its pos, while a jiggling piece counts only
	/// at its jigpos, so a drag preview is matched at its shifted cell.
	/// </summary>
	JewelPiece GetMatchJewel(Vector2 p){
		
		for (int i = 0 ; i < MAX_SPRITES;i++) {
			
			float dist = MathDist (jewels[i].pos.x, jewels[i].pos.y, p.x, p.y);
			
			if(dist < findTrhesh){
				
				if (jewels [i].state == JEWEL_STATE.JEWEL_STATE_STILL 
				    || jewels [i].state == JEWEL_STATE.JEWEL_STATE_ANIMATE
				    
				    )
				{
					return jewels[i];
				}
			}
			if(jewels [i].state == JEWEL_STATE.JEWEL_STATE_JIGGLE)
			{
				dist = MathDist (jewels[i].jigpos.x, jewels[i].jigpos.y, p.x, p.y);
				
				if(dist < findTrhesh){
					return jewels[i];
				}
			}
		}
		return null;
	}
	
	//get lower left jewel
	public JewelPiece GetLLJewel (Vector2 p){
		
		for (int i = 0 ; i < MAX_SPRITES;i++) {
			
			float dist = MathDist (jewels[i].pos.x, jewels[i].pos.y, p.x, p.y);
			
			
			
			if(dist < findTrhesh){
				
				if (jewels [i].state == JEWEL_STATE.JEWEL_STATE_STILL || jewels [i].state == JEWEL_STATE.JEWEL_STATE_ANIMATE )
				{
					return jewels[i];
				}
			}
			
		}
		return null;
	}
	
	
	public float MathDist (float x1, float y1, float x2, float y2){
		float dx = x2 - x1;
		float dy = y2 - y1;

		return Mathf.Sqrt (dx * dx + dy * dy);
	}

	/// <summary>
	/// Returns only rocks whose color is JEWEL_SPECIAL_STILLROCK within findTrhesh of p.
	/// </summary>
	public JewelRock GetJewelRock(Vector2 p){
	    if(jrocks == null)return null;
		
		for (int i = 0 ; i < jrocks.Length;i++) {
			
			float dist = MathDist (jrocks[i].pos.x, jrocks[i].pos.y, p.x, p.y);
			
			
			
			if(dist < findTrhesh){
				
				if (jrocks[i].color == JEWEL_COLOR.JEWEL_SPECIAL_STILLROCK)
				{
					return jrocks[i];
				}
			}
			
		}
		return null;
	}
	

	/// <summary>
	/// Returns pool indexes, not pieces, so VerifyFixBoardState can find and erase stacked
	/// duplicates.
	/// </summary>
	public int[] GetLLJewelAll (Vector2 p){
		
		List<int> res = new List<int> ();
		
		for (int i = 0 ; i < MAX_SPRITES;i++) {
			
			float dist = MathDist (jewels[i].pos.x, jewels[i].pos.y, p.x, p.y);
			
			
			
			if(dist < findTrhesh){
				if (jewels [i].state == JEWEL_STATE.JEWEL_STATE_STILL || jewels [i].state == JEWEL_STATE.JEWEL_STATE_ANIMATE
				    || jewels [i].state == JEWEL_STATE.JEWEL_STATE_JIGGLE)
				{
					res.Add(i);
				}
			}
			
		}
		return res.ToArray();
	}
	
	/// <summary>
	/// Like GetLLJewel but also accepts jiggling pieces.
	/// </summary>
	public JewelPiece GetLLJewel2 (Vector2 p){
		
		for (int i = 0 ; i < MAX_SPRITES;i++) {
			
			float dist = MathDist (jewels[i].pos.x, jewels[i].pos.y, p.x, p.y);
			
			
			
			if(dist < findTrhesh){
				if (jewels [i].state == JEWEL_STATE.JEWEL_STATE_STILL || jewels [i].state == JEWEL_STATE.JEWEL_STATE_ANIMATE
				    || jewels [i].state == JEWEL_STATE.JEWEL_STATE_JIGGLE)
				{
					return jewels[i];
				}
			}
			
		}
		return null;
	}
	
	public JewelPiece GetLLJewel3 (Vector2 p){
		for (int i = 0 ; i < MAX_SPRITES;i++) {
			float dist = MathDist (jewels[i].pos.x, jewels[i].pos.y, p.x, p.y);
			if(dist < findTrheshBounce){
				if (jewels [i].state == JEWEL_STATE.JEWEL_STATE_STILL || jewels [i].state == JEWEL_STATE.JEWEL_STATE_ANIMATE
				    || jewels [i].state == JEWEL_STATE.JEWEL_STATE_JIGGLE)
				{
					return jewels[i];
				}
			}
		}
		return null;
	}
	
	//get lower right jewel
	public JewelPiece GetLRJewel (Vector2 p){
		for (int i = 0 ; i < MAX_SPRITES;i++) {
			float dist = MathDist (jewels[i].pos.x - board.board_cell_w, jewels[i].pos.y, p.x, p.y);
			if(dist < findTrhesh){
				if (jewels [i].state == JEWEL_STATE.JEWEL_STATE_STILL || jewels [i].state == JEWEL_STATE.JEWEL_STATE_ANIMATE )
				{
					return jewels[i];
				}
			}
			
		}
		return null;
	}
	
	//throw away
	public void ThrowAwayJewel (ref JewelPiece jp){
		
		jp.state = JEWEL_STATE.JEWEL_STATE_ERASE;
		if(jp.matchball != null) {
			UnityEngine.Object.Destroy(jp.matchball);
			jp.matchball = null;
		}
		jp.pos.x = -100;
		jp.pos.y = -100;
		MoveSprite (ref jp);
		base.HideSprite (jp.sprite);
	}
	
	
	//inject jewel
	public void StuffJewelsOneUntil (Vector2 until, ref JewelPiece jp, int _right, int _up){
		for (int i = 0 ; i < MAX_SPRITES; i++) {
			if (jp == jewels [i])
				continue;
			if (jewels [i].state == JEWEL_STATE.JEWEL_STATE_STILL || jewels [i].state == JEWEL_STATE.JEWEL_STATE_ANIMATE || jewels [i].state == JEWEL_STATE.JEWEL_STATE_JIGGLE) {
				
				float g = Mathf.Abs (jewels [i].pos.y - until.y);
				float f = Mathf.Abs (jewels [i].pos.x - until.x);
				
				if (_right > 0) {
					if (g < findTrhesh && jewels [i].pos.x < until.x && jewels[i].pos.x > (jp.pos.x - findTrhesh) ) {
						{MoveToSprite (ref jewels [i], _right, _up, 1.0f, 10.0f);}
					}
				} else if (_right < 0) {
					if (g < findTrhesh && jewels [i].pos.x > until.x && jewels[i].pos.x < (jp.pos.x + findTrhesh) ) {
						{MoveToSprite (ref jewels [i], _right, _up, 1.0f, 10.0f);}
					}
				} else if (_up > 0) {
					if (f < findTrhesh && jewels [i].pos.y < until.y && jewels[i].pos.y > (jp.pos.y - findTrhesh)) {
						{MoveToSprite (ref jewels [i], _right, _up, 1.0f, 10.0f);}
					}
				} else if (_up < 0) {
					if (f < findTrhesh && jewels [i].pos.y > until.y && jewels[i].pos.y < (jp.pos.y + findTrhesh)) {
						{MoveToSprite (ref jewels [i], _right, _up, 1.0f, 10.0f);}
					}
				}
			}
		}
		csound.SeReq(12);
	}
	//inject jewel
	public void StuffJewelsOne (ref JewelPiece jp, int _right, int _up){
		for (int i = 0 ; i < MAX_SPRITES; i++) {
			if (jp == jewels [i])
				continue;
			if (jewels [i].state == JEWEL_STATE.JEWEL_STATE_STILL || jewels [i].state == JEWEL_STATE.JEWEL_STATE_ANIMATE) {
				
				float g = Mathf.Abs (jewels [i].pos.y - jp.pos.y);
				float f = Mathf.Abs (jewels [i].pos.x - jp.pos.x);
				
				if (_right > 0) {
					if (g < findTrhesh && jewels [i].pos.x < jp.pos.x ) {
						{MoveToSprite (ref jewels [i], _right, _up, 1.0f, 10.0f);}
					}
				} else if (_right < 0) {
					if (g < findTrhesh && jewels [i].pos.x > jp.pos.x ) {
						{MoveToSprite (ref jewels [i], _right, _up, 1.0f, 10.0f);}
					}
				} else if (_up > 0) {
					if (f < findTrhesh && jewels [i].pos.y < jp.pos.y) {
						{MoveToSprite (ref jewels [i], _right, _up, 1.0f, 10.0f);}
					}
				} else if (_up < 0) {
					if (f < findTrhesh && jewels [i].pos.y > jp.pos.y) {
						{MoveToSprite (ref jewels [i], _right, _up, 1.0f, 10.0f);}
					}
				}
			}
		}
		
		Vector2 stuffpos = Vector2.zero;
		if (_right > 0) {
			stuffpos.x = -board.board_cell_w + board.margin;
			stuffpos.y = jp.pos.y;
		} else if (_right < 0) {
			stuffpos.x = board.board_wt + board.margin;
			stuffpos.y = jp.pos.y;
		} else if (_up > 0) {
			stuffpos.x = jp.pos.x;
			stuffpos.y = -board.board_cell_w + board.margin;
		} else if (_up < 0) {
			stuffpos.x = jp.pos.x;
			stuffpos.y = board.board_ht + board.margin;
		}
		this.StuffInJewel (stuffpos, _right, _up, 10f);
		csound.SeReq(12);
	}

	/// <summary>
	/// Sets every still moving rock to blow up with a random 0.2 to 0.4 s timer and shows frame 21;
	/// GetSoftRocks returns null when there are none.
	/// </summary>
	public void ExplodeRockAll () {
		JewelPiece[] ba = GetSoftRocks();
		if(ba != null) {
			for(int i = 0; i < ba.Length; i++) {
				JewelPiece jp = ba[i];
				jp.state = JEWEL_STATE.JEWEL_STATE_BLOWUP;
				jp.animT = Random.Range(0.2f, 0.4f);
				jp.animTN = jp.animT;
				ChangeJewelColor(ref jp, 21);
			}
		}
	}

	/// <summary>
	/// Blows up jp and every moving rock joined to it through side neighbours, each on a 0.3 s
	/// timer.
	/// </summary>
	public void ExplodeRock (ref JewelPiece jp){
		List<JewelPiece> softrocks = new List<JewelPiece> ();
		
		softrocks.Add (jp);
		FindSoftRocks (ref jp, ref softrocks, 0);
		
		for (int i = 0; i < softrocks.Count; i++) {
			JewelPiece jp2 = softrocks[i];
			jp2.state = JEWEL_STATE.JEWEL_STATE_BLOWUP;
			jp2.animT = 0.3f;
			jp2.animTN = jp2.animT;
			ChangeJewelColor(ref jp2, 21);
		}
	}
	
	/// <summary>
	/// Depth-first search over the four side neighbours. Contains stops revisits, so a connected
	/// blob ends up in the list exactly once per piece.
	/// </summary>
	void FindSoftRocks (ref JewelPiece jp,ref List<JewelPiece> softrocks , int lvl){
		JewelPiece t1 = GetLLJewel2 (jp.pos - Vector2.right * board.board_cell_w);
		JewelPiece t2 = GetLLJewel2 (jp.pos + Vector2.right * board.board_cell_w);
		JewelPiece t3 = GetLLJewel2 (jp.pos + Vector2.up * board.board_cell_w);
		JewelPiece t4 = GetLLJewel2 (jp.pos - Vector2.up * board.board_cell_w);
		if (t1 != null && t1.color == JEWEL_COLOR.JEWEL_SPECIAL_MOVEROCK && !softrocks.Contains(t1)) {
			softrocks.Add (t1);
			FindSoftRocks (ref t1, ref softrocks, lvl+1);
		}
		if (t2 != null && t2.color == JEWEL_COLOR.JEWEL_SPECIAL_MOVEROCK && !softrocks.Contains(t2)) {
			softrocks.Add (t2);
			FindSoftRocks (ref t2, ref softrocks, lvl+1);
		}
		if (t3 != null && t3.color == JEWEL_COLOR.JEWEL_SPECIAL_MOVEROCK && !softrocks.Contains(t3)) {
			softrocks.Add (t3);
			FindSoftRocks (ref t3, ref softrocks, lvl+1);
		}
		if (t4 != null && t4.color == JEWEL_COLOR.JEWEL_SPECIAL_MOVEROCK && !softrocks.Contains(t4)) {
			softrocks.Add (t4);
			FindSoftRocks (ref t4, ref softrocks, lvl+1);
		}
	}

	public void ExplodeJewel (ref JewelPiece jp){
		jp.state = JEWEL_STATE.JEWEL_STATE_EXPLODE;
		jp.animT = 0.3f;
		jp.animTN = jp.animT;
	}
	
	/// <summary>
	/// Hits when Random.Range(0, fromchance - trytimes/3) returns 20. Each miss raises trytimes up
	/// to 300, which narrows the range by up to 100: fromchance 200 starts at 1 in 200 and reaches
	/// 1 in 100. A hit resets trytimes and raises fromchance by 25 while it is below 250.
	/// </summary>
	bool GetFreezeJewelChance (){
		int chance = Random.Range(0, fromchance - trytimes / 3);
		if (chance == 20) { 
			trytimes = 0;
			if(fromchance < 250){fromchance+=25;}
			
			return true;
		
		}else {
			if(trytimes < 300) {
				trytimes++;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Chooses a new piece's color in priority order: moving rock, then morph, then the add-5
	/// special, the freeze roll, add-15, bigmouse, and finally an ordinary enabled color. The
	/// single tryotherjewel draw (0 to 299) is shared by these checks, so at most one of its values
	/// fires. The freeze roll is consumed every time that branch is reached.
	/// </summary>
	JEWEL_COLOR GetJewelColor (){
		
		int ch = Random.Range (0, 5);
		JEWEL_COLOR clr;

		int tryotherjewel = Random.Range(0, 300);
		if ( softrockrat > 1 &&  Random.Range(0,softrockrat) == 1) {
			clr = JEWEL_COLOR.JEWEL_SPECIAL_MOVEROCK;
		}
		else if ( tryotherjewel == MAX_COMBO ) {
			clr = JEWEL_COLOR.JEWEL_SPECIAL_MORPH;
		}
		else if ( UserDataCtrl.current_area_no > 1 && tryotherjewel == 10 && ch <= 1 ) { 
			clr = JEWEL_COLOR.JEWEL_SPECIAL_ADD5;
		}
		else {
			if ( GetFreezeJewelChance()) {
				clr = JEWEL_COLOR.JEWEL_SPECIAL_ADD10;
			}else {
				if ( !UserDataCtrl.isBossStage && tryotherjewel == 70 && ch <= 0)
					clr = JEWEL_COLOR.JEWEL_SPECIAL_ADD15;
				else {
					// Setting shownBigmouse blocks this branch until that flag is cleared.
					if(tryotherjewel == 30 && ch <= 3 && !GameCtrl.inst.shownBigmouse && GameCtrl.inst.heroctl.CanDoBigMouse ()){
						GameCtrl.inst.shownBigmouse = true;
						clr = JEWEL_COLOR.JEWEL_SPECIAL_BIGMOUSE;
					}else{
						clr = (JEWEL_COLOR)Random.Range (0, 5);
						for(;((1<<(int)clr)&disableJewel) != 0;) clr = (JEWEL_COLOR)Random.Range (0, 5);
					}
				}
			}
		}
		
	  	return clr;
	}
	
	/// <summary>
	/// Increasing counter stamped into posix, so pieces can be ordered by creation.
	/// </summary>
	int getGlobalIndex (){
		
		globalixctr ++;
		return globalixctr;
	}
	
	/// <summary>
	/// Takes the first ERASE slot, gives it a new color, starts it at spos and slides it _right and
	/// _up cells at speed _spd.
	/// </summary>
	void StuffInJewel (Vector2 spos, int _right, int _up, float _spd = 10){
		
		JewelPiece jp = null;
		//get jewel
		for (int i = 0 ; i < MAX_SPRITES;i ++) {
			if (jewels [i].state == JEWEL_STATE.JEWEL_STATE_ERASE) {
				jp = jewels[i];
				jp.color = GetJewelColor();
				jp.change_color = jp.disp_color = jp.color;
				jp.pos= spos;
				
				jp.posix = getGlobalIndex();

				break;
			}
		}
		SetSprite (ref jp);
		
		MoveToSprite(ref jp, _right, _up, 1.0f, _spd);
	}
	
	/// <summary>
	/// Fills the first xsize*ysize pool slots cell by cell, skipping fixed rock cells. It repeats
	/// until CheckMathces finds no match, so the starting board has none, and the noEffects flag
	/// keeps match balls from appearing.
	/// </summary>
	void FillAllNow (){
		
		do {
			int n = board.xsize*board.ysize;
			for (int i = 0 ; i < n ; i ++){
				
				Vector2 p = new Vector2(i%board.xsize, i/board.xsize);
				
				
				
				p.x *= board.board_cell_w;
				p.y *= board.board_cell_w;
				
				p.x += board.margin;
				p.y += board.margin;
				
				if(GetJewelRock(p)==null){
					jewels[i].color = GetJewelColor();
					jewels[i].change_color = jewels[i].disp_color = jewels [i].color;
					jewels[i].posix = getGlobalIndex();
					
					jewels[i].pos = p;
					jewels[i].state = JEWEL_STATE.JEWEL_STATE_STILL;
					SetSprite (ref jewels [i]);
					MoveSprite (ref jewels [i]);
				}
			}
			CheckMathces(true);
		} while(MatchDefN > 0);
		trytimes = 0;
	}
	
	/// <summary>
	/// Compacts and refills one column at speed 50.
	/// </summary>
	public void StuffUpJewelRow (int g)
	{
		StuffUpRow (g, 50);
		FillUpRow (g, 50);
		csound.SeReq(11);
	}
	
	/// <summary>
	/// True only when every piece is either still or erased.
	/// </summary>
	private bool CheckCanFill ()
	{
		bool res = true;
		
		for (int i = 0 ; i < MAX_SPRITES;i ++) {
			if ((jewels [i].state != JEWEL_STATE.JEWEL_STATE_ERASE && jewels [i].state != JEWEL_STATE.JEWEL_STATE_STILL)) {
				res = false;
				break;
			}
		}
		return res;
	}
	
	/// <summary>
	/// Returns true when asked twice in one Proc call, when pieces are still moving, or when any
	/// piece was moved to close a gap. Proc treats false as "board full and still".
	/// </summary>
	public bool StuffUpJewels(){
		
		if(requestStuffUpJewels) return true;
		requestStuffUpJewels = true;
		
		if(!CheckCanFill()){
			Debug.Log("can't fill now");
			return true;}
		
		bool res = false;
		
		for (int i = 0 ; i < board.xsize;i ++) {
			res |= StuffUpRow (i, 10);
			FillUpRow (i, 10);
		}
		if (res)	csound.SeReq(11);
		
		ClearRewind ();
		return res;
	}
	
	
	/// <summary>
	/// Walks the column from its highest index down, counting empty cells. Each piece found moves
	/// toward larger y by the count so far, and a fixed rock resets the count because pieces cannot
	/// pass it. For example, with 5 cells and index 3 empty, pieces 2, 1 and 0 each move up one,
	/// leaving 0 for FillUpRow.
	/// </summary>
	bool StuffUpRow (int rown, float _speed){
		
		Vector2 search = Vector2.zero;
		search.x = board.board_cell_w * rown + board.margin;
		int zero = 0;
		
		bool res = false;
		
		for (int cur = board.ysize -1 ; cur >= 0 ; cur --) {
			
			search.y = board.board_cell_w * cur + board.margin;
			if(GetJewelRock(search)!=null){
				zero=0;
				
			}else{
			
			JewelPiece opp = GetLLJewel (search);
			
			if (opp == null) {
				zero ++;
			}else{
			if (zero > 0 && MoveToSprite (ref opp, 0, zero, 1.0f, _speed)){
					res = true;
					filledOver = false;
					
			}}}
		}
		return res;
	}
	
	/// <summary>
	/// Runs one sideways slide per column to fill holes beside fixed rocks and returns whether any
	/// slide started.
	/// </summary>
	bool FillOverAll (){
		
		bool res = false;
		
		for (int i = 0 ; i < board.xsize;i ++) {
			res |= FillOverRowJewel (i, 50);
		}
		
		if (res) {didFillOver = true;}
		
		ClearRewind ();
		
		filledOver = true;
		return res;
	}
	
	
	/// <summary>
	/// From index 1 upward, finds the first empty non-rock cell. It checks the side neighbours on
	/// the same row, then one row toward smaller y. If both exist, one is chosen at random. That
	/// piece slides into the hole, and the column stops after one move.
	/// </summary>
	bool FillOverRowJewel (int rown, float _spd){
		//down to up
		
		
		bool fillOverJewel = false;
		
		Vector2 search = Vector2.zero;
		search.x = board.board_cell_w * rown + board.margin;
		
		int zero = 0;
		
		search.y = board.margin ;
		
		//fall down
		for (int cur = 1 ; cur < board.ysize ; cur ++) {
			search.y = board.board_cell_w * cur + board.margin;
			if(GetJewelRock(search)!=null){
				continue;
				
			}
			JewelPiece jp = GetLLJewel3 (search);
			
			
			if (jp == null) { //empty
				
				for(int j = 0 ; j < 2 ; j++){
					Vector2 supl = new Vector2(search.x - board.board_cell_w, search.y - (j==1?board.board_cell_w:0));
					Vector2 supr = new Vector2(search.x + board.board_cell_w, search.y - (j==1?board.board_cell_w:0));
					
					
					JewelPiece jpl = GetLLJewel3 (supl);
					JewelPiece jpr = GetLLJewel3 (supr);
					
					if(jpl!=null && jpr!=null){
						if(UnityEngine.Random.Range(0,100)<MAX_COMBO){
							jpl=null;
						}else{
							jpr=null;	
					}}
					if (jpl != null) {
						MoveToSprite(ref jpl, 1, j==1?1:0, 1.0f, _spd);
						// Copies the destination over the overshoot waypoints, so this slide ends
						// without a bounce.
						for(int jj = 0 ; jj < jpl.moveto.Length-1 ;jj++){
							jpl.moveto[jj] = jpl.moveto[jpl.moveto.Length-1];
						}
						fillOverJewel = true;
						break;
					}
					if (jpr != null) {
						MoveToSprite(ref jpr, -1, j==1?1:0, 1.0f, _spd);
						for(int jj = 0 ; jj < jpr.moveto.Length-1 ;jj++){
							jpr.moveto[jj] = jpr.moveto[jpr.moveto.Length-1];
						}
						fillOverJewel = true;
						break;
					}
				}
				if(fillOverJewel)break;
			}
		}
		return fillOverJewel;
	}
	
	/// <summary>
	/// Counts empty cells up to the fixed-rock limit and spawns that many pieces stacked below the
	/// board edge, each moving up by the count. For example, with 2 empty cells, pieces start at
	/// margin - cell and margin - 2*cell and land at margin + cell and margin. The count uses
	/// pre-move positions, which still gives the right number because compaction only moves the
	/// gaps.
	/// </summary>
	private void FillUpRow (int rown, float _spd)
	{
		Vector2 search = Vector2.zero;
		search.x = board.board_cell_w * rown + board.margin;
		
		int zero = 0;
		search.y = board.margin;
		
		float rmy = GetRockMaxY (search);
		
		for (int cur = board.ysize -1 ; cur >= 0 ; cur --) {
			
			search.y = board.board_cell_w * cur + board.margin;
			if(search.y>rmy)continue;
			
			JewelPiece opp = GetLLJewel3 (search);
			
			if (opp == null) {
				zero ++;
			}
		}
		
		Vector2 stuffpos = Vector2.zero;
		
		
		for (int cur = 0 ; cur < zero ; cur ++) {
			stuffpos.x = search.x;
			stuffpos.y = -board.board_cell_w - cur*board.board_cell_w + board.margin;

			StuffInJewel(stuffpos, 0, zero, _spd);
		}
	}
	
	public Vector3 get3DPos(Sprite sp)
	{
		return (spriteManager.get3DPos(sp));
	}
	
	
	/// <summary>
	/// Scans cells with i &lt; xsize-1 and j &lt; ysize-1; where several pieces share a cell, the
	/// first in pool order is kept and the others are erased.
	/// </summary>
	void VerifyFixBoardState (){
		Vector2 boundpos = Vector2.zero;
		
		for (int j = 0 ; j < board.ysize-1; j++) {
			for (int i = 0 ; i < board.xsize-1;i++) {
				
				boundpos.y = j * board.board_cell_w;
				boundpos.x = i * board.board_cell_w;
				
				boundpos.x += board.margin;
				boundpos.y += board.margin;
				
				int[] lljs = GetLLJewelAll(boundpos);
				
				if (lljs.Length > 1) {
					for(int k = 1 ; k < lljs.Length ; k++){
						ThrowAwayJewel (ref jewels[lljs[k]]);
				}}
				
				
			}
		}
	}

	/// <summary>
	/// Rebuilds match_def from scratch in several passes. First it marks 2x2 same-color boxes of
	/// ordinary colors. Then it records row runs and column runs of at least MATCH_LINE that skip
	/// box members. It then sets staggered pop timers, updates match balls, and merges neighbouring
	/// groups of one color that share a cell.
	/// </summary>
	public void CheckMathces (bool noEffects)
	{

		
		for (int i = 0 ; i < MAX_SPRITES;i ++) {
			jewels[i].matched=0;
			jewels[i].matchFullRow = false;

		}
		
		MatchDefN = 0;
		MatchCursor = 0;
		
		for (int i = 0 ; i < MAX_COMBO ; i ++){
			for(int j = 0 ; j < MAX_MATCH; j ++) {
				match_def[i][j] = null;
			}
		}
		
		JewelPiece[] matchDef = new JewelPiece[20];
		int matchDefN;
		
		Vector2 boundpos = Vector2.zero;
		const int DEF_MAX_MATCH = MATCH_LINE;
		
		JEWEL_COLOR lastColor = JEWEL_COLOR.JEWEL_COLOR_MAX;
		
		int loset;
		bool getOne = false;
		for (int j = 0 ; j < board.ysize-1; j++) {
			for (int i = 0 ; i < board.xsize-1;i++) {
				
				
				boundpos.y = j * board.board_cell_w;
				boundpos.x = i * board.board_cell_w;
				
				boundpos.x += board.margin;
				boundpos.y += board.margin;
				
				
				JewelPiece a1 = GetMatchJewel (boundpos);
				
				JewelPiece a2 = GetMatchJewel (boundpos + Vector2.right * board.board_cell_w);
				
				JewelPiece a3 = GetMatchJewel (boundpos + Vector2.up * board.board_cell_w);
				
				JewelPiece a4 = GetMatchJewel (boundpos + Vector2.one * board.board_cell_w);
				
				
				
				
				if (a1 != null 
				    && a2 != null 
				    && a3 != null 
				    && a4 != null
				    && a1.disp_color == a2.disp_color
				    && a1.disp_color == a3.disp_color
				    && a1.disp_color == a4.disp_color
				    && a1.matched==0
				    && a2.matched==0
				    && a3.matched==0
				    && a4.matched==0
				    && (int)a1.color < 5
				    && a1.state != JEWEL_STATE.JEWEL_STATE_ERASE
				    )
				{
					match_def[MatchDefN][0] = a1;
					match_def[MatchDefN][1] = a2;
					match_def[MatchDefN][2] = a3;
					match_def[MatchDefN][3] = a4;
					
					a1.matched = DEF_BOX_MATCH;
					a2.matched = DEF_BOX_MATCH;
					a3.matched = DEF_BOX_MATCH;
					a4.matched = DEF_BOX_MATCH;
					
					
					MatchDefN ++ ;
					// Skipping a column keeps two boxes on the same row from overlapping.
					i++;
				}
			}		
		}
		
		int max_match=DEF_MAX_MATCH;
		
		// loset is the current run length and matchDef holds its pieces. From the third piece on,
		// the whole run is rewritten into match_def[MatchDefN]. The group is closed (MatchDefN++)
		// at the next valid piece that does not extend the run, or at the row's end. For example,
		// R R R R G is written at 3, rewritten at 4, and closed at G.
		for (int j = 0; j < board.ysize; j++) {
			boundpos.y = j * board.board_cell_w ;
			boundpos.y += board.margin;
			
			lastColor = JEWEL_COLOR.JEWEL_COLOR_MAX;
			loset = 1 ;
			matchDefN = 0;
			for (int i = 0; i < board.xsize; i++) {
				
				
				boundpos.x = i * board.board_cell_w;
				boundpos.x += board.margin;
				
				JewelPiece jp =  GetMatchJewel (boundpos);
				if (jp != null && jp.matched != DEF_BOX_MATCH && jp.state != JEWEL_STATE.JEWEL_STATE_ERASE
				    && (int)jp.color < 5 ) {
					if (lastColor == jp.color) {
						loset ++;
					}else {
						loset = 1;
						matchDefN = 0;
						lastColor = jp.color;
					}
					
					
					matchDef [matchDefN ++] = jp;
					if (loset >= max_match) {
						
						
						for (int k = 0 ; k < loset ; k ++) {
							// Each piece keeps the longest run it belongs to; a run as long as the
							// whole row marks matchFullRow.
							if(matchDef[k].matched<loset){
								matchDef[k].matched = loset;
								if(loset==board.xsize){
									matchDef[k].matchFullRow = true;}
							}
							match_def [MatchDefN][k] = matchDef [k];
						}
					
						getOne = true;
						
					}else if(getOne){
						getOne = false;
						MatchDefN ++;
					}
				}else{ lastColor = JEWEL_COLOR.JEWEL_COLOR_MAX;
					loset = 1 ;
					matchDefN = 0;
				
				}
			}
			if(getOne){
				getOne = false;
				MatchDefN ++;
			}
		}
		
		for (int i = 0; i < board.xsize; i++) {
			
			boundpos.x = i * board.board_cell_w;
			boundpos.x += board.margin;
			
			lastColor = JEWEL_COLOR.JEWEL_COLOR_MAX;
			loset = 1;
			
			matchDefN = 0 ;
			
			JewelPiece jp;
			
			for (int j = 0; j < board.ysize; j++) {
				
				boundpos.y = j * board.board_cell_w ;
				boundpos.y += board.margin;
				
				jp = GetMatchJewel (boundpos);
				if (jp != null 
				    && jp.matched != DEF_BOX_MATCH 
				    && jp.state != JEWEL_STATE.JEWEL_STATE_ERASE
				    && (int)jp.color < 5 ) { 
					
					if (lastColor == jp.color) {
						loset ++;
					}else {
						loset = 1;
						matchDefN = 0;
						lastColor = jp.color;
					}
					
					matchDef [matchDefN ++] = jp;
					if (loset >= max_match) {
						for (int k = 0 ; k < loset ; k ++) {
							if(matchDef[k].matched<loset){
								matchDef[k].matched = loset;
								if(loset==board.ysize){
									matchDef[k].matchFullRow = true;}
							}
							match_def [MatchDefN][k]= matchDef [k];
						}
						
						
						getOne = true;
					}else if(getOne){
						getOne = false;
						MatchDefN ++;
					}
				}else {
					lastColor = JEWEL_COLOR.JEWEL_COLOR_MAX;
					loset = 1;
					matchDefN = 0 ;
				
				}
			}
			
			if(getOne){
				getOne = false;
				MatchDefN ++;
			}
		}
		int eek;
		
		eek = 0;
		// Members pop in turn: the timer is 0.1 s plus 0.07 s per position.
		for(int q = 0 ; q < MatchDefN ; q++){
			eek =0;
			for(;eek < MAX_MATCH && match_def[q][eek] != null ;eek++){
				match_def[q][eek].animT =  0.1f + eek*0.07f;
				match_def[q][eek].animTN = match_def[q][eek].animT;
			}
		}
		
		
		SetMatchballs(noEffects);

		int moqCursor = 0;
		bool scrapeUp = false;

		// Only neighbouring entries in the list are compared. When two of one color share a cell,
		// both get matched set to the sum of their lengths, e.g. 3 + 3 = 6. The second group's
		// pieces are appended to the first, and later groups shift down one slot.
		while(moqCursor < MatchDefN-1) {
			scrapeUp=false;
			int qr = moqCursor + 1;
			if(match_def[moqCursor][0].disp_color == match_def[qr][0].disp_color) {
				for(int q = 0 ; q < MAX_MATCH && match_def[moqCursor][q] != null ; q++ ){
					for(int mq = 0 ; mq < MAX_MATCH && match_def[qr][mq] != null ; mq++ ){
						if(match_def[moqCursor][q].pos == match_def[qr][mq].pos)
						{
							scrapeUp = true;
							int matchDist = match_def[moqCursor][0].matched + match_def[qr][0].matched;
							for(q=0;q<MAX_MATCH && match_def[moqCursor][q] != null;q++) {match_def[moqCursor][q].matched = matchDist;}
							mq=0;
							for(;mq<MAX_MATCH && match_def[qr][mq] != null;mq++) {
								match_def[moqCursor][q] = match_def[qr][mq];
								match_def[moqCursor][q].matched = matchDist;
								q++;
							}
							for(int p = qr ; p < MatchDefN ; p++) {
								for(int pp = 0 ; pp < MAX_MATCH ; pp++) {
									match_def[p][pp] = match_def[p+1][pp];
								}
							}
							MatchDefN--;
							for(int pp = 0 ; pp < MAX_MATCH ; pp++) { match_def[MatchDefN][pp]=null;}
							break;
					}
				}}
			}
			if(!scrapeUp) {moqCursor++;}
		}
	}
	
	/// <summary>
	/// With noEffects every ball is removed. Otherwise a matched piece that is still, or has
	/// settled its jiggle, gets a ball once, and unmatched pieces lose theirs.
	/// </summary>
	public void SetMatchballs(bool noEffects)
	{
		for (int i = 0 ; i < MAX_SPRITES; i++) {
			
			if(noEffects){
				if (jewels[i].matchball != null) {
					Destroy (jewels[i].matchball);
					jewels[i].matchball = null;
				}
			}
			else if (jewels[i].matched > 0) { if (jewels[i].matchball == null) {
					if(jewels[i].state == JEWEL_STATE.JEWEL_STATE_STILL || jewels[i].jigsetdone){
					jewels[i].matchball = (GameObject)UnityEngine.Object.Instantiate (matchball,
					                                                                   get3DPos (jewels [i].sprite), Quaternion.identity);
				}}
				
			}
			else if (jewels [i].matchball != null) {
				Destroy (jewels[i].matchball);
				jewels[i].matchball = null;
			}
		}
	}
	
	
	
	public void ClearJiggle(){
		for (int i = 0 ; i < MAX_SPRITES; i++) {
			
			if (jewels[i].state == JEWEL_STATE.JEWEL_STATE_JIGGLE) {
				jewels[i].state = JEWEL_STATE.JEWEL_STATE_STILL;
				jewels[i].jigdirx = 0;
				jewels[i].jigdiry = 0;
				jewels[i].jigsetdone = false;
				MoveSprite (ref jewels[i]);
				
			}
		}
	}
	
	
	
	/// <summary>
	/// Returns the corner of the one cell whose piece is missing or not still, skipping rocks and
	/// the last row and column. If no such cell or more than one is found, it returns cur.
	/// </summary>
	public Vector2 GetOpenPosition (Vector2 cur)
	{
		
		Vector2 search = Vector2.zero;
		
		Vector2 res = Vector2.zero;
		
		for (int j = 0 ; j < board.ysize-1; j++) {
			for (int i = 0 ; i < board.xsize-1;i++) {

				search.y = j*board.board_cell_w;
				search.x = i*board.board_cell_w;

				search.x += board.margin;
				search.y += board.margin;

				if(GetJewelRock (search)!=null){
					continue;
				}

				
				JewelPiece jp = GetLLJewel2 (search);
				if (jp == null || jp.state != JEWEL_STATE.JEWEL_STATE_STILL ) {
					if (res.x == 0) {
						res.x = search.x;
						res.y = search.y;
					} else {
						return cur;
					}
				}
			}
		}
		if(res.x == 0) {
			return cur;
		}
		return res;
	}
	
	/// <summary>
	/// Makes each drag offset permanent: pos moves one cell in the jiggle direction and the piece
	/// goes back to still.
	/// </summary>
	public void CommitHalfMove ()
	{
		for (int i = 0 ; i < MAX_SPRITES; i++) {
			
			if (jewels[i].state == JEWEL_STATE.JEWEL_STATE_JIGGLE) {
				
				float keqx = jewels[i].pos.x + jewels[i].jigdirx * board.board_cell_w;
				float keqy= jewels[i].pos.y + jewels[i].jigdiry * board.board_cell_w;
				
				jewels[i].pos = new Vector2(keqx,keqy);
				jewels[i].jigFlag = false;
				jewels[i].state = JEWEL_STATE.JEWEL_STATE_STILL;
				jewels[i].jigdirx = 0;
				jewels[i].jigsetdone=false;
				
				jewels[i].jigdiry = 0;
				MoveSprite (ref jewels[i]);
			}
		}
	}
			
			/// <summary>
			/// Drag preview. Pieces between startSquare (exclusive) and endSquare (inclusive) on
			/// the same row, or else column, are marked to jiggle one cell toward the start. A row
			/// drag is used when x differs by more than 1 pixel. Pieces no longer in the drag range
			/// are then released.
			/// </summary>
			public void HalfMoveJewels(Vector2 startSquare, Vector2 endSquare){
		
		for (int i = 0 ; i < MAX_SPRITES; i++) {
			
			jewels[i].jigFlag = false;
			
		}
		
		
		
		float dist = startSquare.x - endSquare.x ;
		
		if(Mathf.Abs(dist) > 1){
			int high = 0;
			//horizontal
			if (dist > 0) {
				float cursor = startSquare.x - GameCtrl.inst.board.board_cell_w;
			// Example with 80-pixel cells, start at 250 and end at 90: pieces at 170 and 90 are
			// marked, because dist is measured before the cursor moves and reaches 0 at the end
			// cell.
			while(dist > 3) {


				JewelPiece jp = GetLLJewel2(new Vector2(cursor, startSquare.y));

				if(jp!=null){
					// Only a piece that is not already jiggling gets jigpos reset, so a longer
					// drag keeps earlier pieces' progress.
					if(jp.jigdirx==0){
						jp.jigdirx=1;
						jp.jigpos = jp.pos;
						jp.jigneg=1;
						jp.jigsetdone=false;
					}
					jp.jigFlag = true;
					jp.state = JEWEL_STATE.JEWEL_STATE_JIGGLE;
				}
				
				dist = Mathf.Abs(cursor-endSquare.x);
				cursor -= GameCtrl.inst.board.board_cell_w;
				high++;

				}
				
			} else {
				float cursor = startSquare.x + GameCtrl.inst.board.board_cell_w;
				// Mirror case, e.g. start at 90 and end at 250 marks 170 and 250 to shift left.
				dist = Mathf.Abs(cursor-(endSquare.x+GameCtrl.inst.board.board_cell_w));
				while(dist > 3) {



				JewelPiece jp = GetLLJewel2(new Vector2(cursor, startSquare.y));
				if(jp!=null){
					if(jp.jigdirx==0){
						jp.jigdirx=-1;
						jp.jigpos = jp.pos;
						jp.jigneg=1;
						jp.jigsetdone=false;
					}
					jp.jigFlag = true;
					jp.state = JEWEL_STATE.JEWEL_STATE_JIGGLE;
				}
				
				
				dist = Mathf.Abs(cursor-endSquare.x);
				cursor += GameCtrl.inst.board.board_cell_w;

				high++;}
			}
			
		}else{
			
			//vertical
			float dist2 = startSquare.y - endSquare.y ;
			if(Mathf.Abs(dist2) > 1){
				int high = 0;
				
				if (dist2 > 0) {
					float cursor = startSquare.y- GameCtrl.inst.board.board_cell_w;
					while(dist2 > 3) {

						
						
						JewelPiece jp = GetLLJewel2(new Vector2(startSquare.x, cursor));
						if(jp!=null){
							if(jp.jigdiry==0){
								jp.jigdiry=1;
								jp.jigpos = jp.pos;
								jp.jigneg=1;
							}
							jp.jigFlag=true;
							jp.state = JEWEL_STATE.JEWEL_STATE_JIGGLE;
						}
						dist2 = Mathf.Abs(cursor-endSquare.y);
						cursor -= GameCtrl.inst.board.board_cell_w;
						high++;

						}
				
				
				} else {
					float cursor = startSquare.y + GameCtrl.inst.board.board_cell_w;
					
					dist2 = Mathf.Abs(cursor-(endSquare.y+GameCtrl.inst.board.board_cell_w));
					while(dist2 > 3) {


						JewelPiece jp = GetLLJewel2(new Vector2(startSquare.x, cursor));
						if(jp!=null){
							if(jp.jigdiry==0){
								jp.jigdiry=-1;
								jp.jigpos = jp.pos;
								jp.jigneg=1;
							}	
							jp.jigFlag=true;
							jp.state = JEWEL_STATE.JEWEL_STATE_JIGGLE;
						}
						
						
						dist2 = Mathf.Abs(cursor-endSquare.y);
						cursor += GameCtrl.inst.board.board_cell_w;
						high++;
					}
				}
			
			}
			
		}
		// Any jiggling piece not marked by this call returns to its own cell, so shortening the
		// drag releases pieces.
		for (int i = 0 ; i < MAX_SPRITES; i++) {
			
			if (jewels[i].state == JEWEL_STATE.JEWEL_STATE_JIGGLE && !jewels[i].jigFlag)
			{
				
				jewels[i].state = JEWEL_STATE.JEWEL_STATE_STILL;
				jewels[i].jigdirx = 0;
				jewels[i].jigdiry = 0;
				jewels[i].jigsetdone = false;
				
				MoveSprite (ref jewels[i]);
				
			}
		}
	}
	
	/// <summary>
	/// Still moving rocks on the board; returns null, not an empty array, when there are none.
	/// </summary>
	public JewelPiece[] GetSoftRocks () {
		List<JewelPiece> ret = new List<JewelPiece>();

		for (int i = 0 ; i < MAX_SPRITES; i++) {
			if (jewels[i].state == JEWEL_STATE.JEWEL_STATE_STILL){
				if(jewels[i].color == JEWEL_COLOR.JEWEL_SPECIAL_MOVEROCK)
				{
					ret.Add(jewels[i]);
				}}
		}
		if(ret.Count>0){
			return ret.ToArray();
		}
		return null;
	}

	/// <summary>
	/// Farthest x a piece on pos's row can be dragged toward larger x: board_t_wt minus half a
	/// cell, lowered to 0.35 cell before the nearest moving or fixed rock. For example, a rock at x
	/// 330 with 80-pixel cells gives 302.
	/// </summary>
	public float GetBoardMaxX(Vector2 pos)
	{
		float mx = board.board_t_wt - board.board_cell_w / 2f;
		Vector2 p = new Vector2(0, pos.y);
		float px = pos.x + board.board_cell_w;
		while(px < board.board_t_wt) {
			p.x = px;
			JewelPiece jp = GetLLJewel2 (p);
			if (jp != null) {
				if(jp.color == JEWEL_COLOR.JEWEL_SPECIAL_MOVEROCK) {
					float cx = jp.pos.x - board.board_cell_w * 0.35f;
					if(cx < mx) { mx = cx; }
				}
			}
			px += board.board_cell_w;
		}
		px = pos.x + board.board_cell_w;
		while(px < board.board_t_wt) {
			p.x = px;
			JewelRock jr = GetJewelRock (p);
			if (jr != null) {
					float cx = jr.pos.x - board.board_cell_w * 0.35f;
					if(cx < mx) { mx = cx; }
			}
			px += board.board_cell_w;
		}
		return mx;
	}
	
	/// <summary>
	/// Mirror limit toward smaller x: half a cell, raised to a rock's x plus 1.35 cells, e.g. a
	/// rock at 10 gives 118.
	/// </summary>
	public float GetBoardMinX(Vector2 pos)
	{
		float mx = board.board_cell_w / 2f;
		Vector2 p = new Vector2(0, pos.y);
		float px = pos.x - board.board_cell_w;
		while (px > 0) {
			p.x = px;
			JewelPiece jp = GetLLJewel2 (p);
			if (jp != null) {
				if(jp.color == JEWEL_COLOR.JEWEL_SPECIAL_MOVEROCK) {
					float cx = jp.pos.x + board.board_cell_w * 1.35f;
					if(cx > mx) { mx = cx; }
				}
			}
			px -= board.board_cell_w;
		}
		px = pos.x - board.board_cell_w;
		while (px > 0) {
			p.x = px;
			JewelRock jr = GetJewelRock (p);
			if (jr != null) {

					float cx = jr.pos.x + board.board_cell_w * 1.35f;
					if(cx > mx) { mx = cx; }
			}
			px -= board.board_cell_w;
		}
		return mx;
	}

	/// <summary>
	/// Highest y a piece can reach moving toward larger y in pos's column: the top line, or one
	/// cell before the nearest fixed rock, e.g. 170 for a rock at 250 with 80-pixel cells. Moving
	/// rocks are not considered.
	/// </summary>
	public float GetRockMaxY (Vector2 pos)
	{
		float my = board.board_t_ht + board.margin; // The line at the top
		
		Vector2 p = new Vector2 (pos.x, 0);
		
		
		
		float py = pos.y + board.board_cell_w;
		
		while (py < board.board_t_ht) {
			p.y = py;
			
			JewelRock jr = GetJewelRock (p);
			if (jr != null) {

					float sy = jr.pos.y - board.board_cell_w;
					if (sy < my) {
						my = sy;
					}
			}
			
			py += board.board_cell_w;
		}
		
		
		return my;
	}

	/// <summary>
	/// Column version of GetBoardMaxX, using 0.35 cell before the nearest rock toward larger y.
	/// </summary>
	public float GetBoardMaxY(Vector2 pos)
	{
		float mx = board.board_t_ht - board.board_cell_w / 2f;
		Vector2 p = new Vector2(pos.x, 0);
		float px = pos.y + board.board_cell_w;
		while(px < board.board_t_ht) {
			p.y = px;

			JewelPiece jp = GetLLJewel2 (p);
			if (jp != null) {
				if(jp.color == JEWEL_COLOR.JEWEL_SPECIAL_MOVEROCK) {
					float cx = jp.pos.y - board.board_cell_w * 0.35f;
					if(cx < mx) { mx = cx; }
				}
			}

			px += board.board_cell_w;
		}
		
		px = pos.y + board.board_cell_w;
		while(px < board.board_t_ht) {
			p.y = px;
			JewelRock jr = GetJewelRock (p);
			if (jr != null) {
				
				float cx = jr.pos.y - board.board_cell_w * 0.35f;
				if(cx < mx) { mx = cx; }
			}
			px += board.board_cell_w;
		}
		
		return mx;
	}
	
	/// <summary>
	/// Column version of GetBoardMinX.
	/// </summary>
	public float GetBoardMinY(Vector2 pos)
	{
		float mx = board.board_cell_w / 2f;
		Vector2 p = new Vector2(pos.x, 0);
		float px = pos.y - board.board_cell_w;
		while (px > 0) {
			p.y = px;
			JewelPiece jp = GetLLJewel2 (p);
			if (jp != null) {
				if(jp.color == JEWEL_COLOR.JEWEL_SPECIAL_MOVEROCK) {
					float cx = jp.pos.y + board.board_cell_w * 1.35f;
					if(cx > mx) { mx = cx; }
					
				}
			}
			px -= board.board_cell_w;
		}
		px = pos.y - board.board_cell_w;
		while (px > 0) {
			p.y = px;
			
			
			JewelRock jr = GetJewelRock (p);
			if (jr != null) {
					float cx = jr.pos.y + board.board_cell_w * 1.35f;
					if(cx > mx) { mx = cx; }
			}
			
			
			px -= board.board_cell_w;
		}
		
		return mx;
	}

	/// <summary>
	/// Replaced in Initialize; GetFreezeJewelChance raises it by 25 per hit while it is below 250.
	/// </summary>
	int fromchance = 200;
	
	/// <summary>
	/// Per-piece share of a group's power: 0.45 for a box, and (n-2)*1.2/n for a run of n, e.g. 0.4
	/// for 3 and 0.72 for 5; 0 below MATCH_LINE.
	/// </summary>
	public static float getMatchPowerPart(int mcount) {
		if(mcount == DEF_BOX_MATCH) return 0.45f;
		if(mcount >= MATCH_LINE) {
			int pp = mcount - (MATCH_LINE-1);
			return (float)(pp + pp * 0.2f) / (float)mcount;
		}
		return 0;
	}
	
	/// <summary>
	/// Group power times the combo multiplier 1 + 0.25*ComboCount. A box gives 1.2; a run of n
	/// gives 1 + 0.25*(n-3), e.g. a run of 5 at combo 2 is 1.5*1.5 = 2.25. Anything else returns a
	/// flat 1.
	/// </summary>
	float getMatchPower(int mcount)
	{
		float cm = 1.0f + ComboCount * 0.25f;
		
		if (mcount == DEF_BOX_MATCH) return 1.2f*cm;
		if (mcount >= MATCH_LINE) {
			float rm;
			rm = (mcount - MATCH_LINE) * 0.25f;
			rm = (1.0f + rm) * cm;
			return rm;
		}
		return 1;
	}

}
