/*
 * Runs the puzzle phase's clock and its overlay sprites once per frame from Proc. StartCounter
 * starts a ready countdown, after which the board opens and a timer runs; StartTurns and DoTurn
 * count turns instead. When time or turns run out, Proc waits for the jewel board to settle and
 * then fires the stored callback through SendMessage. SetMod shows an attack or agility banner,
 * and modt drives its slide-in, blink, shrink and later fade. Initialize must run before Proc,
 * because it creates the sprites and sizes CountAtt from HeroCtl.
 */
using UnityEngine;

public class PuzzleGUICtrl : SpriteManagerBehaviour {

	public int turnsLeft;
	
	string delfunc = "undef";
	
	/// <summary>
	/// Upper bound on CountAtt values: a lane counter rises only while it is below this.
	/// </summary>
	const int COUNT_MAX = 250;
	const int MOD_TIME = 2;
	
	float fullTime;
	float timeLeft;
	
	float readyLeft;
	float stopLeft;
	
	GameObject	evtgo;
	string	evtf;
	
	public bool isPuzzleOpen;
	
	GameObject menudel;
	public int menulevel;
	
	Rect itembuttonR;
	Rect startbuttonR;
	
	int[] CountAtt;
	
	bool doneCounting;
	
	public bool displayButtons;
	
	HeroMouse mouseMenu;
	bool closeMouseMenu;
	
	bool firstCountdown = true;
	int countDownStep;
	
	Texture2D GUITex;
	Shader shader;
	
	/// <summary>
	/// Banner clock. A positive value counts down from MOD_TIME while the banner shows; a negative
	/// value, set by ClearMods, counts up to 0 while the icons slide out.
	/// </summary>
	float modt;
	Rect modr;
	float mody;
	float modsw;
	int modidx;
	int modflag;
	
	Sprite modspr;
	Sprite modspri;
	Sprite upattack, upagil;
	Sprite upattacki, upagili;
	
	Rect upattackR;
	Rect upagilR;
	Rect upattackiR;
	Rect upagiliR;
	
	
	Sprite ItemDescription;
	
	// Use this for initialization
	void Start () {
		timeLeft = 0.0f;
		turnsLeft = 0;
		isPuzzleOpen = false;
		closeMouseMenu = false;
		firstCountdown = true;
		countDownStep = 0;
		stopSet = false;
	}
	
	public void Initialize(string _stage){
		targetWidth = 400.0f;
		targetHt = 640.0f;
		
		base.Init();
		
		gameMain = GameObject.Find("control");
		
		if(shader == null)
			shader = Resources.Load("shaders/SpriteOv10") as Shader;
		
		Material mat = new Material(shader);
		
		GUITex = Resources.Load("GUIs/Battle/game_item02") as Texture2D;
		mat.SetTexture("_MainTex", GUITex);
		spriteManager.setMaterial(mat);
		
		timeLeft = 0.0f;
		readyLeft = 0.0f;
		stopLeft = 0.0f;
		
		menulevel = 0;
		
		itembuttonR = fixSize(wt/2 - 75, 100, 150, 50);
		startbuttonR = fixSize(wt/2 - 75, 200, 150, 50);
		
		CountAtt = new int[HeroCtl.inst.getTotalCount()];
		doneCounting = false;
		displayButtons = true;
		
		upattack = makeSprite(0, 0, 1, 1, 0, 0);
		HideSprite(upattack);
		upagil = makeSprite(0, 0, 1, 1, 0, 0);
		HideSprite(upagil);
		upattacki = makeSprite(0, 0, 1, 1, 0, 0);
		HideSprite(upattacki);
		upagili = makeSprite(0, 0, 1, 1, 0, 0);
		HideSprite(upagili);
		
		ItemDescription = makeSprite(0, 0, 1, 1, 0, 0);
		HideSprite(ItemDescription);
	}
	
	public void Proc () {
		#region MODIFIERS
		if (modt < 0) {			// FADEOUT
			modt += Time.deltaTime;
			if (modt > 0) {
				HideSprite(upattack);
				HideSprite(upagil);
				HideSprite(upattacki);
				HideSprite(upagili);
				modt = 0;
				modflag = 0;
				modidx = 0;
			}
			
			// Slide-out distance: (modt + 0.3) × 400. It is 0 at modt −0.3 and 120 at 0, so the
			// icons move 120 units over 0.3 seconds.
			float mag = (-0.3f - modt) * -400;
			// Only icons whose bits SetMod set are moved, using the rects recorded while the
			// banner was shown.
			if ((modflag & 2) != 0) {
				SetSpriteOffset(upagili, upagiliR.x + mag, upagiliR.y, upagiliR.width/sdp, upagiliR.height/sdp);
			}
			if ((modflag & 1) != 0) {
				SetSpriteOffset(upattacki, upattackiR.x + mag, upattackiR.y, upattackiR.width/sdp, upattackiR.height/sdp);
			}
		}
		if (modt > 0) {
			modt -= Time.deltaTime;
			if (modt < 0) {
				modt = 0;
				HideSprite(upattack);
				HideSprite(upagil);
			}
			
			Vector2 p = new Vector2(modr.x, modr.y);
			p *= sdp;
			float scale = 1;
			// Each banner raised since the last clear targets a spot 70 units further along y, so
			// stacked banners don't overlap.
			float yd = ht - 130 - modidx * 70;
			float my = yd;
			float x_range = wt + modsw * 0.55f;
			float xd = x_range - wt/2;
			float ftime = 0.22f;	// EXPAND time
			if(modt > MOD_TIME - ftime){
				// Slide-in over the first 0.22 seconds. For example, modt 1.89 gives f = 0.5, so
				// the banner sits 100 units left of its rest position.
				float f = (modt - (MOD_TIME - ftime)) / ftime;
				p.x -= 200 * f;
			} else if(modt > 1){
				// Between 1.78 and 1 seconds, the colour flips between white and red every tenth
				// of a second, based on the parity of modt × 10.
				if((int)(modt * 10) % 2 == 0){
					modspr.SetColor(Color.white);
					modspri.SetColor(Color.white);
				} else {
					modspr.SetColor(Color.red);
					modspri.SetColor(Color.red);
				}
			} else {
				if (modt > 0.5f*1.5f) {		// 0.75000185
					modspr.SetColor(Color.white);
					modspri.SetColor(Color.white);
					// Between 1 and 0.75 seconds, f runs from 0 to 0.5, scaling the banner down to
					// half size and moving it along a sine and cosine arc toward xd and my.
					float f = (1 - modt)*2;
					scale = 1 - f;
					float r = f*Mathf.PI/2;
					float dx = Mathf.Sin(r) * xd;
					float dy = my - Mathf.Cos(r) * my;
					p.x += dx;
					p.y += dy;
				}
				else {
					{
					// Below 0.75 seconds the banner holds the f = 0.5 pose until modt reaches 0
					// and the banner is hidden.
					float f = 0.5f;
					scale = 1 - f;
					float r = f*Mathf.PI/2;
					float dx = Mathf.Sin(r) * xd;
					float dy = my - Mathf.Cos(r) * my;
					p.x += dx;
					p.y += dy;
					}
				}
			}
			
			Vector2 WS = new Vector2(modr.width*sdp*scale, modr.height*sdp*scale);
			p.x -= WS.x * scale / 2;
			p.y -= WS.y * scale / 2;
			
			// The final rects are stored so the fade-out branch can move the icons later from
			// where they were last drawn.
			switch (curmod) {
			case MOD_NAME.AGILITY:
					upagilR = new Rect(p.x, p.y, WS.x, WS.y);
					upagiliR = new Rect(p.x-WS.y/2, p.y, WS.y, WS.y);
				break;
			case MOD_NAME.ATTACK:
					upattackR = new Rect(p.x, p.y, WS.x, WS.y);
					upattackiR = new Rect(p.x, p.y, WS.y, WS.y);
				break;
			}
			
			SetSpriteOffset(modspr, p.x, p.y, WS.x/sdp, WS.y/sdp);
			SetSpriteOffset(modspri, p.x, p.y, WS.y/sdp, WS.y/sdp);
		}
		#endregion
		
		if(turnsLeft > 0){
			GameCtrl.inst.statusUI.UpdateTurn(turnsLeft);
		}
		else {
			GameCtrl.inst.statusUI.ClearTurn();
		}

		// The three timers are checked in priority order: the ready countdown first, then the stop
		// wait, then the puzzle timer. Only one advances each frame.
		if(readyLeft > 0.0f){
			readyLeft -= Time.deltaTime;
			if(firstCountdown)
			{
				// countDownStep makes each cue fire once. The first countdown runs 6.2 seconds,
				// with numbers at 5, 4 and 3 seconds left and the fight cue at 2.
				if(readyLeft < 5.0f && countDownStep == 0){
					GameCtrl.inst.statusUI.ShowCountDown(0);
					++countDownStep;
				}
				if(readyLeft < 4.0f && countDownStep == 1){
					GameCtrl.inst.statusUI.ShowCountDown(1);
					++countDownStep;
				}
				if(readyLeft < 3.0f && countDownStep == 2){
					GameCtrl.inst.statusUI.ShowCountDown(2);
					++countDownStep;
				}
				if(readyLeft < 2.0f && countDownStep == 3){
					GameCtrl.inst.statusUI.ShowFight();
					++countDownStep;
				}
			}
			else if(readyLeft < 2.2 && countDownStep == 0){
				GameCtrl.inst.statusUI.ShowFight();
				++countDownStep;
			}
			
			
			if(readyLeft <= 0.0f){
				readyLeft = 0.0f;
				
				// When the ready time runs out, the board is started and shown, and input opens.
				GameCtrl.inst.jewelctl.StartInit(false);
				GameCtrl.inst.jewelctl.FadeJewels(false);
				
				isPuzzleOpen = true;
				
				firstCountdown = false;
			}
		}
		else if(stopLeft > 0.0f){
			// The stop wait advances only while the board is idle: matching finished, no motion
			// lock, jewels fully opaque and no combo running.
			if(
				GameCtrl.inst.jewelctl.checkMatchFinished && !GameCtrl.inst.jewelctl.motionLock &&  
				GameCtrl.inst.jewelctl.jewelFadeA == 1.0f &&
				GameCtrl.inst.jewelctl.ComboCount == 0
			){
				stopLeft -= Time.deltaTime;
				if(stopLeft <= 0.0f){
					stopLeft = 0.0f;
					EndMode();
				}
			}
		}
		else if(timeLeft > 0.0f){
			timeLeft -= Time.deltaTime;
			if(timeLeft <= 0.0f && !stopSet){
				stopSet = true;
				// A tiny positive value keeps this branch alive for one more frame. On that frame
				// stopSet hands control to the 0.5 second stop wait.
				timeLeft = 0.0001f;
				isPuzzleOpen = false;
				GameCtrl.inst.StopPuzzle();
			} else if(stopSet){
				stopLeft = 0.5f;
				timeLeft = 0.0f;
				stopSet = false;
			}
			
			GameCtrl.inst.beffect.updateTime(timeLeft);
		}
		
		if(closeMouseMenu){
			// A close requested by ShowMouseMenu takes effect on the next frame.
			mouseMenu = null;
			closeMouseMenu = false;
		}
		
		for(int i = 0; i < HeroCtl.inst.getCount(); i++){
			HeroMouse mou = GameCtrl.inst.heroctl.GetHeroByIndex(i);
			if(mou == null)
				continue;
			
			Vector3 wp = Camera.main.WorldToScreenPoint(mou.gobj.transform.position);
			
				int newcount = (int)(mou.attackMult * 10);
				
				float xspace = targetWidth / 6;
				float x_pos = mou.index * xspace;
		
			Vector2 pos = new Vector2(wp.x*sdp - 25, GameCtrl.inst.board.board_t_ht);
				
				// Lane counters drop at once to a lower target but rise by 3 per frame. For
				// example, attackMult 1.5 gives a target of 15, reached through 3, 6, 9, 12 and
				// 15.
				if(newcount < CountAtt[mou.lane])
					CountAtt[mou.lane] = newcount;
				else {
					if(CountAtt[mou.lane] < newcount){
						if(CountAtt[mou.lane] < COUNT_MAX){
							CountAtt[mou.lane] += 3;
							if(CountAtt[mou.lane] > newcount){
								CountAtt[mou.lane] = newcount;
							}
						}
					}
				}
				
				// Lane UI is drawn only for standing or moving heroes that aren't joined into a
				// big mouse.
				if(mou.state == MOUSE_STATE.STANDING || mou.state == MOUSE_STATE.MOVE) {
					if(!mou.isJoinBig) {
						GameCtrl.inst.statusUI.DrawMouseUI(mou.lane);
					}
				}
		}
	}
	
	public void AddTime(float t){
		// Extra time is added only while the timer is running.
		if(timeLeft > 0.0f){
			timeLeft += t;
		}
	}
	
	public void StartTurns(int turns, GameObject go, string callback) {
		// Sets up a turn-limited phase; unlike StartCounter, it starts no timer or ready
		// countdown.
		turnsLeft = turns;
		
		GameCtrl.inst.statusUI.ShowTurns();
		
		
		evtgo = go;
		evtf = callback;
		
		for(int i = 0; i < HeroCtl.inst.getTotalCount(); i++){
			CountAtt[i] = 0;
		}
	}
	
	bool stopSet;
	public void StartCounter(float timel, GameObject go, string callback){
		timeLeft = timel;
		fullTime = timel;
		
		// The first countdown gets 6.2 seconds, and later restarts get 4.2.
		if(firstCountdown)
			readyLeft = 6.2f;
			else {
				readyLeft = 4.2f;
				GameCtrl.inst.statusUI.ShowReady();	// !!!!! パズル終了後の再始動時、かつ敵が遅れて攻撃順以下の時は combobonus も出て混乱するのでこちらを出す。
			}	
		
		
		countDownStep = 0;
		
		evtgo = go;
		evtf = callback;
		
		stopSet = false;
		
		for(int i = 0; i < HeroCtl.inst.getTotalCount(); i++){
			CountAtt[i] = 0;
		}
		
		GameCtrl.inst.battleUI.ToggleItemMenu(false);
	}
	
	public void AddTurns(int c) {
		turnsLeft += c;
	}
	
	public void ShowMouseMenu(int mid){
		// Asking again for the hero whose menu is open closes it, deferred to the next Proc.
		if(mouseMenu == null || mouseMenu.index != mid)
			mouseMenu = GameCtrl.inst.heroctl.GetHeroByIndex(mid);
		else
			closeMouseMenu = true;
	}
	
	public void SetTurns(int n) {
		turnsLeft = n;
	}
	
	public void DoTurn() {
		turnsLeft--;
		if (turnsLeft <= 0) {
			isPuzzleOpen = false;
			// When turns run out, input closes and Proc waits for the board to settle before
			// EndMode. The wait is longer when releaseHellOff is set.
			stopLeft = GameCtrl.inst.jewelctl.releaseHellOff ? 0.5f : 0.05f;
		}
	}
	
	public void ClearAll(){
		HideSprite(upattack);
		HideSprite(upagil);
		HideSprite(upattacki);
		HideSprite(upagili);
		
		modt = 0;
		modflag = 0;
		modidx = 0;
	}
	
	public void ClearMods(){
		if (modflag != 0) {	// 2015/9/12 リミックス用の調整
			// Starts the slide-out rather than hiding at once as ClearAll does. It does nothing
			// when no banner bit is set.
			modt = -0.3f;
		}
		// 2014/11/18 効果発動が安定し難かったのでここは時間解除に留める。

	}
	
public void EndPuzzleMenu(){
		menulevel = 0;
	}
	
	public void ShowPuzzleMenu(GameObject mdel, string func){
		menulevel = 1;
		menudel = mdel;
		delfunc = func;
		displayButtons = true;
	}
	
	void EndMode(){
		// Fires the callback given to StartCounter or StartTurns. A missing or destroyed object is
		// skipped by Unity's object truth test.
		if(evtgo)
			evtgo.SendMessage(evtf);		
	}
	
	MOD_NAME curmod;
	
	public void SetMod(MOD_NAME mname){
		// A modifier whose bit is already set is ignored until the banner is cleared, so the same
		// banner isn't restarted.
		if ((modflag & (1 << (int)mname)) != 0) return;	// !! mname によって待ち時間を調整して併用を可能にする必要は無い。
		
		curmod = mname;
		switch(mname){
		case MOD_NAME.AGILITY:
			upagil.RePositionUVs(spriteManager.PixelCoordToUVCoord(0, 255), spriteManager.PixelSpaceToUVSpace(512, 85));
			spriteManager.UpdateUV(upagil);
			
			upagili.RePositionUVs(spriteManager.PixelCoordToUVCoord(85, 85), spriteManager.PixelSpaceToUVSpace(85, 85));
			spriteManager.UpdateUV(upagili);
			
			modspr = upagil;
			modspri = upagili;
			
			modsw = 175;
			csound.SeReq(59);
			break;
		case MOD_NAME.ATTACK:
			upattack.RePositionUVs(spriteManager.PixelCoordToUVCoord(0, 170), spriteManager.PixelSpaceToUVSpace(512, 85));
			spriteManager.UpdateUV(upattack);
			
			upattacki.RePositionUVs(spriteManager.PixelCoordToUVCoord(0, 85), spriteManager.PixelSpaceToUVSpace(85, 85));
			spriteManager.UpdateUV(upattacki);
			
			modspr = upattack;
			modspri = upattacki;
			
			modsw = 175;
			csound.SeReq(45);
			break;
		}
		
		// The & 31 keeps the shift inside the 32-bit flag.
		modflag |= (1 << ((int)mname & 31));	// sizeof(modflag) == 32bit.
		modr = fixSize(wt/2, ht/2 + 100, 300, 50);
		// Restarting modt at MOD_TIME replays the full banner sequence in Proc.
		modidx ++;
		modt = MOD_TIME;
	}
	
	#region HERO_UI
	
	public void HideWeaponDesc() {
		HideSprite(ItemDescription);
	}
	
	public void ShowWeaponDesc(ITEM_NAME iname) {
		const float UP_HEIGHT = 48;
		float up = -1;
		float lineY = 276;
		switch (iname) {
		case ITEM_NAME.BOMB:	up = lineY +  2 * UP_HEIGHT; break;
		case ITEM_NAME.CHARM:	up = lineY +  1 * UP_HEIGHT; break;
		case ITEM_NAME.CUTTER:	up = lineY +  4 * UP_HEIGHT; break;
		case ITEM_NAME.HEAL:	up = lineY +  0 * UP_HEIGHT; break;
		case ITEM_NAME.KAMIKAZE:up = lineY +  3 * UP_HEIGHT; break;
		case ITEM_NAME.ONION:	up = lineY +  5 * UP_HEIGHT; break;
		case ITEM_NAME.POTION:	up = lineY +  6 * UP_HEIGHT; break;
		}
		// Each item picks a texture row at 276 + k × 48; for example, BOMB reads row y = 372.
		// Items not listed leave up at −1 and draw nothing.
		if (up > 0)
			ReDrawSprite(ItemDescription, 10, ht-100, 380, 36, 0, up, 512, 48);
	}
	#endregion
}
