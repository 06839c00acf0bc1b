/*
 * Draws the in-game overlay sprites from one atlas texture: combo pop-ups, per-hero HP gauges and
 * element power symbols, enemy HP gauges with attack-turn counters, a switch icon, and boss HP and
 * timer read-outs. Initialize must run first: it creates the material, the per-slot MouseUI
 * records, a five-slot combo ring and a twenty-slot enemy gauge pool, then publishes the instance
 * through the static inst. After that, Proc is called each frame to animate combos, while the
 * other public methods reposition or hide sprites in response to game events. Numbers are
 * delegated to GameCtrl.inst.number by slot id: 2–6 for combos, 23 plus lane for enemy turns, and
 * 31–32 for the timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EffectControl : SpriteManagerBehaviour {
	public const int EFF_ICON_ROTATE = 1;
	public const int EFF_COMBO = 2;
	const float COMBO_TIME = 1f;
	const int jpowSize = 41;
	public Shader shader;
	public Texture2D BoardTex;
	string stage = "00";

	Sprite rotright;
	Sprite symMO, symSquare;

	/// <summary>
	/// One MouseUI per hero slot, indexed by hero index; its gauge sprites are created by
	/// AddMouseGauge and its symbol sprites lazily by JewelPowerDisplay.
	/// </summary>
	List<MouseUI> mui;

	Sprite[] mgaugepow;
	Sprite[] mpower;
	float[] hpval;

	//array of gauges
	const int MAX_GAUGE_CAT = 20;
	Sprite[] cgauge, cgaugeF;
	/// <summary>
	/// Marks which entries of the enemy gauge pool are currently lent to a RivalCat; sprites in a
	/// freed entry are kept and reused.
	/// </summary>
	bool[] cgaugeU;

	Sprite BossTag, BossGauge, BossHP;
	Sprite TimeTag, TimeGauge, TimeHP;

	Sprite mswitch, mswitchok;

	//combo count array
	int	comboi, MAX_VIS_COMBO = 5, move_symid = -1, max_slot = 1;
	int[] combon;
	float[] combot;
	Sprite[] combo;
	Vector2[] combop, combosz;
	bool[] combosnd;
	float move_symtx, move_symcx, move_symdist;
	public static EffectControl inst;

	float gaugetop = 2;
	/// <summary>
	/// Countdown shared by all combo slots; when it reaches zero, one random tint is picked and
	/// held for 0.1 s.
	/// </summary>
	float colchct;
	Color cmbcol;
	float ymtop;
	float jeweltop = -50f;
	float hpleft = 24f;
	float jewelSize = 25f;

	public void Initialize(string _stage){
		stage = _stage;
		targetWidth = 400;
		max_slot = 6;
		// Init runs before any sprite is made or the material is set on spriteManager.
		Init ();
	
		gameMain = GameObject.Find ("control");
		shader = Resources.Load ("shaders/SpriteOv2") as Shader;
		Material m = new Material (shader);
		m.SetTexture ("_MainTex", BoardTex);
		spriteManager.setMaterial (m);

		mui = new List<MouseUI> ();
		for ( int i=0;i<max_slot;i++ ){
			MouseUI ii = new MouseUI ();
			mui.Add (ii);
		}
		mgaugepow = new Sprite[max_slot];
		mpower = new Sprite[max_slot];
		mswitch = makeSprite (0, 0, 90, 36, 165, 46);
		HideSprite (mswitch); 
		mswitchok = makeSprite (0, 0, 90, 36, 165, 66);
		HideSprite (mswitchok);

		//gauge
		hpval = new float[MAX_GAUGE_CAT];
		cgauge = new Sprite[MAX_GAUGE_CAT];
		cgaugeF = new Sprite[MAX_GAUGE_CAT];
		cgaugeU = new bool[MAX_GAUGE_CAT];
		for(int i=0;i<MAX_GAUGE_CAT;i++){
			cgaugeU[i] = false;
			cgauge[i] = null;
			cgaugeF[i] = null;
		}

		rotright = makeSprite (0, 0, 48, 48, 118, 47);
		symSquare = makeSprite (0, 0, 40, 40, 187, 85);

		Color c = new Color (1, 1, 1, 0.8f);
		symMO = makeSprite (0, 0, 64, 64, 112, 0);
		symMO.SetColor (c);
		HideSprite (symMO);

		//dicide number of combo sprites and initialize

		combo = new Sprite[MAX_VIS_COMBO];
		combot = new float[MAX_VIS_COMBO];
		combop = new Vector2[MAX_VIS_COMBO];
		combosnd = new bool[MAX_VIS_COMBO];
		combosz = new Vector2[MAX_VIS_COMBO];
		combon = new int[MAX_VIS_COMBO];
		for(int i=0; i<MAX_VIS_COMBO; i++)
		{
			combo[i] = makeSprite(0, 0, 148, 32, 108, 0);
			combop[i] = Vector2.zero;
			combosz[i] = Vector2.zero;
			HideSprite(combo[i]);
			combon[i] = 0;
			combosnd[i] = false;
		}
		comboi = 0;

		// Boss stages get a fixed boss HP bar and timer; updateBossHp(1) draws the bar full and
		// updateTime(0) shows zero.
		if (UserDataCtrl.isBossStage){
			BossTag = makeSprite	(0, 0, 118, 52, 0, 110);
			SetSpriteOffset	(BossTag, 50, ht - 45, 90 / sdp, 40 / sdp);
			BossGauge = makeSprite	(0, 0, 207, 24, 4, 168);
			BossHP = makeSprite	(0, 0, 2, 14, 6, 238);
			updateBossHp (1);
			TimeTag = makeSprite	(0, 0, 80, 80, 0, 0);
			SetSpriteOffset	(TimeTag, wt - 90, ht - 85, 80 / sdp, 80 / sdp);
			updateTime(0);
		}

		// Hides the rotate icon and highlight square that were just created visible.
		ClearAll ();
		// Set last, so other code reaching EffectControl.inst only sees a fully built instance.
		inst = this;
	}

	/// <summary>
	/// Advances every live combo slot by Time.deltaTime; combot runs from 1 down to 0 seconds, and
	/// the slot and its number are hidden when it crosses zero.
	/// </summary>
	public void Proc(){
		//Combo animation and sound effects
		for (int i = 0; i < MAX_VIS_COMBO; i++) {
			if (combot[i] > 0) {
				combot[i] -= Time.deltaTime;
				if (combot[i] <= 0) {
					HideSprite (combo[i]);
					GameCtrl.inst.number.Hide (2+i);
				} else {
					// Alpha fades linearly from 1.0 at spawn to 0.8 at the end.
					float transAlpha = 0.8f + combot[i] / 1 * 0.2f;
					float size = 1;
					// The sound plays once, in the first 0.1 s; the index cycles through ten
					// clips, e.g. combo 12 gives 78 + 11 % 10 = 79.
					if (combot [i] > 0.9f && !combosnd[i]) {
						combosnd[i] = true;
						int comboSoundIdx = 78 + (combon [i] - 1) % 10;
						csound.SeReq (comboSoundIdx);
					}
					// Scale shrinks from 4× at t=1 to 1× at t=0.7; then it grows as 1 + 2·sin(0.7
					// − t), reaching about 1.96 at t=0.2, and stays frozen there (rate 0.5) until
					// the slot ends.
					if (combot[i] > 0.7f) {
						size = 4 - (1 - combot [i]) / 0.3f * 3;
					} else if (combot[i] > 0.2f)
					{
						float rate = 0.7f - combot [i];
						size = 1 + Mathf.Sin(rate) * 2.0f;
					} else {
						float rate = 0.5f;
						size = 1 + Mathf.Sin(rate) * 2.0f;
					}
					Vector2 coSize = new Vector2 (combosz[i].x * size, combosz[i].y * size);
					Vector2 coPos = combop [i];
					// In the last 0.6 s the pop-up drifts upward, but it is never placed above the
					// board top edge board_t_ht.
					if (combot[i] < 0.6f) {
						coPos.y += (0.6f - combot[i]) * ((0.6f - combot[i] / 0.6f) * 200);
						if (coPos.y > GameCtrl.inst.board.board_t_ht) {
							coPos.y = GameCtrl.inst.board.board_t_ht;
						}
					}
					// combop holds the centre, so half the scaled size is subtracted to get the
					// corner.
					coPos.x -= coSize.x / 2;
					coPos.y -= coSize.y / 2;

					colchct -= Time.deltaTime;
					if(colchct <= 0)
					{
						cmbcol = new Color(UnityEngine.Random.Range(0.5f, 1f), UnityEngine.Random.Range(0.5f, 1f), UnityEngine.Random.Range(0.7f, 1f), transAlpha);
						combo[i].SetColor(cmbcol);
						colchct = 0.1f;
					}
					SetSpriteOffset (combo [i], coPos.x, coPos.y, coSize.x / sdp, coSize.y / sdp);

					// The combo count is drawn near the right end of the label, at the label's
					// current height and tint.
					Vector2 pos = coPos + Vector2.right * (coSize.x - 30);
					GameCtrl.inst.number.ScalePositionNumber (2 + (i % 5), combon [i], pos, coSize.y, cmbcol);
				}
			}
		}
	}

	/// <summary>
	/// EFF_ICON_ROTATE shrinks and shifts the rotate icon; EFF_COMBO starts a new combo pop-up of
	/// count param1 in the next ring slot, with pos as its centre.
	/// </summary>
	public void SetEffect(int effn, Vector2 pos, Vector2 size, int param1)
	{
		switch(effn)
		{
	
		case EFF_ICON_ROTATE:
			size /= 2.5f;
			pos.x += 34f;
			pos.y += 30f;
			rotright.RePositionUVs(spriteManager.PixelCoordToUVCoord(118, 95), spriteManager.PixelSpaceToUVSpace(48, 48));
			spriteManager.UpdateUV(rotright);
			SetSpriteOffset(rotright, pos.x, pos.y, size.x / sdp, size.y / sdp);
			break;
		case EFF_COMBO:
			combon[comboi] = param1;
			combo[comboi].RePositionUVs(spriteManager.PixelCoordToUVCoord(108, 32), spriteManager.PixelSpaceToUVSpace(148, 32));
			spriteManager.UpdateUV(combo[comboi]);
			combop [comboi] = pos;
			pos.x -= size.x / 2;
			pos.y -= size.y / 2;
			SetSpriteOffset(combo[comboi], pos.x, pos.y, size.x / sdp, size.y / sdp);
			combo[comboi].SetColor (new Color (1, 1, 1, 1));
			GameCtrl.inst.number.RenderNumber0 (2 + comboi, combon[comboi], 2, size.y, size.y * 1.5f, pos, 0);
			combosz [comboi] = size;
			// Arms the slot for Proc: one second of life, sound not yet played.
			combot [comboi] = 1.0f;
			combosnd [comboi] = false;
			
			comboi++;
			comboi %= MAX_VIS_COMBO;
			break;
		}
	}

	/// <summary>
	/// Creates the HP frame and fill sprites for hero _index just below its screen position and
	/// sets its stored HP ratio to full; UpdateHp assumes this has run for the index.
	/// </summary>
	public void AddMouseGauge(int _index, int zokusei, Vector3 pos) {
		float x = GetLaneX (_index);
		float y = GetLaneY();
		HeroMouse hm = GameCtrl.inst.heroctl.GetHeroByIndex (_index);
		Vector3 scrPos = Camera.main.WorldToScreenPoint (hm.gobj.transform.position);
		scrPos *= sdp;
		float gx = scrPos.x - 0.5f * 41;
		float gy = scrPos.y - 10f;
		mui [_index].mgauge = makeSprite (0, 0, (240 + 2), 30, 2, 168);
		SetSpriteOffset(mui[_index].mgauge, gx, gy, 41 / sdp, 10 / sdp);
		mui [_index].mhp = makeSprite (0, 0, 2, 14, 6, 200);
		SetSpriteOffset (mui [_index].mhp, gx + 2, gy + 2, 36 / sdp, 5 / sdp);
		hpval [_index] = 1;
	

		//power ball
		x = scrPos.x - jewelSize / 2;
		int zoku = zokusei;
	}

	float GetLaneX(int lane){
		return 2 + lane * GameCtrl.inst.board.board_cell_w;
	}
	float GetLaneY(){
		return GameCtrl.inst.board.board_t_ht + ymtop; 
	}

	public void UpdateMouse(HeroMouse mouse) {
		UpdateHp (mouse);
		UpdatePower (mouse);
	}
	/// <summary>
	/// Passes hp divided by max HP, e.g. 30/60 gives 0.5.
	/// </summary>
	public void UpdateHp(HeroMouse mouse) {
		UpdateHp (mouse.index, mouse.hp / mouse.getMaxHP() );
	}
	/// <summary>
	/// Skips heroes that are missing, merged (isJoinBig) or attacking, so their gauge keeps its
	/// last placement.
	/// </summary>
	public void UpdateHp(int index, float hppct) {
		HeroMouse hm = GameCtrl.inst.heroctl.GetHeroByIndex (index);
		if (hm == null || hm.isJoinBig) {
			return;
		}
		if(hm.state == MOUSE_STATE.ATTACK){
			return;
		}
		Vector3 scrPos = Camera.main.WorldToScreenPoint (hm.gobj.transform.position);
		scrPos *= sdp;
		float x = scrPos.x - 0.5f * 41;
		float y = scrPos.y - 15;
		hpval [index] = hppct;
		mui [index].mgauge.RePositionUVs	( spriteManager.PixelCoordToUVCoord(2, 196), spriteManager.PixelSpaceToUVSpace(41 * 6 +4, 32));
		spriteManager.UpdateUV		( mui[index].mgauge);
		mui [index].mhp.RePositionUVs	( spriteManager.PixelCoordToUVCoord(6, 214), spriteManager.PixelSpaceToUVSpace(2, 14));
		spriteManager.UpdateUV		( mui[index].mhp);
		SetSpriteOffset (mui [index].mgauge, x, y, 41 / sdp, 10 / sdp);
		// The fill width is 31 px scaled by the ratio, e.g. 0.5 gives 15.5 px before the sdp
		// division.
		SetSpriteOffset (mui [index].mhp, x+2, y+2, (0 + 31 * hppct) / sdp, 4 / sdp);
	}
	public void UpdatePower(HeroMouse mouse) {
		UpdatePower (mouse.index, mouse.getElement(), mouse.attackMult / mouse.MAX_POWR);
	}
	public void UpdatePower(int lane, int col, float powpct) {
	}
	
	public void JewelPowerFlash(int lane, int cyc){
	}
	/// <summary>
	/// Shows the hero's element symbol twice: a faint 0.35-alpha backdrop and, over it, a copy
	/// cropped to the power fraction.
	/// </summary>
	public void JewelPowerDisplay(int index, float dy, float powpct){

		HeroMouse hm = GameCtrl.inst.heroctl.GetHeroByIndex (index);
		if(hm == null || hm.state == MOUSE_STATE.ATTACK || hm.isJoinBig){
			return;
		}
		// Both symbol sprites are created on the first call for a slot; the atlas column 32 +
		// 45·element picks the element's icon.
		if (mui [index].msymbol == null) {
			mui [index].msymbol = makeSprite(0, 0, 41, 41, 32 + 45 * hm.getElement(), 208);
			mui[index].msymbol.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.35f));
			mui [index].msympowf = 0.0f;
			mui[index].msymbolpow = makeSprite(0, 0, 41, 41, 32 + 45 * hm.getElement(), 208);
		}
			
		float size = dy;
		Vector3 heroPos = Camera.main.WorldToScreenPoint(hm.gobj.transform.position);
		float jsize = targetWidth / 6;
		float lft = heroPos.x * sdp - 0.5f * 41 + 30f;
		float legTop = heroPos.y * sdp - 9;
		mui[index].msymbol.RePositionUVs(spriteManager.PixelCoordToUVCoord(32 + 45 * hm.getElement(), 249), spriteManager.PixelSpaceToUVSpace(jpowSize, jpowSize));
		spriteManager.UpdateUV(mui[index].msymbol);
		SetSpriteOffset(mui[index].msymbol, lft, legTop, jewelSize / sdp, jewelSize / sdp);

		// The fill keeps only the top powpct of the 41 texel rows, e.g. 0.5 gives 20 rows, drawn
		// at half of jewelSize in height.
		int yc = (int)((float)jpowSize * powpct);
		mui [index].msympowf = powpct;

		mui[index].msymbolpow.RePositionUVs(spriteManager.PixelCoordToUVCoord(32 + 45 * hm.getElement(), 249), spriteManager.PixelSpaceToUVSpace(jpowSize, yc));
		spriteManager.UpdateUV(mui[index].msymbolpow);
		SetSpriteOffset(mui[index].msymbolpow, lft, legTop, jewelSize / sdp, jewelSize * powpct / sdp);
		mui [index].msymbolpow.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.9f));
	}
	/// <summary>
	/// Hides both symbol sprites, so JewelPowerDisplay must have created them for this lane.
	/// </summary>
	public void JewelPowerHide(int lane) {
		int id = lane;
		HideSprite (mui [id].msymbol);
		HideSprite (mui [id].msymbolpow);
	}
	//-1 : ないとき
	public int GetMouseSymbolLane(Vector2 touch, bool xonly) {
		for (int i = 0; i < HeroCtl.inst.getCount (); i++)
		{
			float sizeC = GetLaneY ();
			HeroMouse hm = GameCtrl.inst.heroctl.GetHeroByIndex(i);
			Vector3 scrPos = Camera.main.WorldToScreenPoint(hm.gobj.transform.position);
			float lft = scrPos.x - jewelSize / 2;
			float top = scrPos.y - 15;
			if (touch.x > lft * sdp && touch.x < (lft + jewelSize) * sdp) {
				if (touch.y > sizeC && touch.y < sizeC + jewelSize || xonly) {
					return hm.index;
				}
			}
		}
		return -1;
	}
	public void ShowSquare(Vector3 jwpos) {
		ReDrawSprite(symSquare, jwpos.x, jwpos.y, GameCtrl.inst.board.board_cell_w, GameCtrl.inst.board.board_cell_w, 187, 85, 40, 40);
	}
	
	public void SlideSymbol(Vector2 touch, int id) {
	}
	/// <summary>
	/// lane −2 hides the icon; −1 draws it white, and any other lane draws it red, 80 px above the
	/// lane row.
	/// </summary>
	public void ShowSwitchIcon(int lane, Vector2 pos) {
		float cntcny = GetLaneY ();
		float cntcnx = GetLaneX (lane);
		if (lane == -2) {
			HideSprite (mswitch);
			return;
		}
		if (lane == -1) {
			mswitch.SetColor( Color.white);
		}
		else {
			mswitch.SetColor( Color.red);
		}
		mswitch.RePositionUVs(spriteManager.PixelCoordToUVCoord(165, 82), spriteManager.PixelSpaceToUVSpace(90, 46));
		spriteManager.UpdateUV(mswitch);
		SetSpriteOffset(mswitch, pos.x - 25, cntcny + 80, 50 / sdp, 25 / sdp);
	}
	/// <summary>
	/// Returns true when newid names a different hero; otherwise it turns off the power display of
	/// the hero at lane oldid and returns false.
	/// </summary>
	public bool LockSymbol(int oldid, int newid) {
		float cntcnx = GetLaneX (oldid);
		float cntcny = GetLaneY ();
		if (newid != -1 && oldid != newid) {
			HeroMouse hmn = GameCtrl.inst.heroctl.GetHeroByIndex(newid);
			HeroMouse hmo = GameCtrl.inst.heroctl.GetHeroByIndex(oldid);
			int oidx = hmo.index;
			int nidx = hmn.index;
			return true;
		}
		HeroMouse hm = GameCtrl.inst.heroctl.GetHeroByLane(oldid);
		hm.SetPowerDisp (false);
		return false;
	}

	//---  Rival Status描画  ---//
	//cat : HP描画対象の敵
	public void UpdateCatGauge(RivalCat cat)
	{
		if (UserDataCtrl.isBossStage) {
			return;
		}
		if(cat.gauge == null)
		{
			int inest = -1;
			for(int j=0;j<MAX_GAUGE_CAT;j++){
				if(!cgaugeU[j]){
					cgaugeU[j] = true;
					inest = j;
					break;
				}
			}
			if(inest >= 0){
				if(cgauge[inest] == null){
					cgauge [inest] = makeSprite (0, 0, 250, 32, 4, 164);
					cgaugeF [inest] = makeSprite (0, 0, 2, 14, 6, 239);
				}
				cat.gauge = cgauge[inest];
				cat.gaugeF = cgaugeF[inest];
				cgaugeU[inest] = true;
			}
		}
		if(cat.gauge != null)
		{
			cat.gauge.RePositionUVs	( spriteManager.PixelCoordToUVCoord(0, 196), spriteManager.PixelSpaceToUVSpace(250, 32));
			spriteManager.UpdateUV		( cat.gauge);
			cat.gaugeF.RePositionUVs	( spriteManager.PixelCoordToUVCoord(6, 253), spriteManager.PixelSpaceToUVSpace(2, 14));
			spriteManager.UpdateUV		( cat.gaugeF);
			float lf = 30;
			float lz = 22;
			Vector3 spos = Camera.main.WorldToScreenPoint( cat.gobj.transform.position + Vector3.up * 0.5f);

			spos *= sdp;

			SetSpriteOffset (cat.gauge, spos.x - lf/2, spos.y + 69, lf / sdp, 6 / sdp);
			float pcth = cat.hp / cat.getMaxHP ();
			// Fill width is 22 px times the HP ratio, e.g. half HP gives 11 px.
			SetSpriteOffset (cat.gaugeF, spos.x - lf/2 + 2, spos.y + 70, lz * pcth/ sdp, 2.5f / sdp);

			//hp turn
			if (cat.attackWaitTurn > 1) {
				GameCtrl.inst.statusUI.HideCatIcon (cat.GetLane (), 0);
				GameCtrl.inst.number.RenderNumber0(23 + cat.GetLane(), cat.attackWaitTurn - 1, 2, 14, 12, new Vector2(spos.x - 10, spos.y + 75), 1, true);
			}
			else {
				GameCtrl.inst.number.Hide(23 + cat.GetLane());
				GameCtrl.inst.statusUI.ShowCatIcon(cat.GetLane(), 0, CAT_ICON.BATTLE, new Vector2(spos.x - 10, spos.y + 75), new Vector2(20, 20));
			}
		}
	}

	/// <summary>
	/// Hides the gauge and turn display but keeps the pool entry lent to the cat.
	/// </summary>
	public void HideCatGauge(RivalCat cat)
	{
		if(cat.gauge != null)
		{
			HideSprite (cat.gauge);
			HideSprite (cat.gaugeF);
			GameCtrl.inst.number.Hide(23 + cat.GetLane());
			GameCtrl.inst.statusUI.HideCatIcon(cat.GetLane(), 0);
		}
	}

	/// <summary>
	/// Returns the cat's entry to the pool by matching the sprite reference, then clears cat.gauge
	/// so the next UpdateCatGauge borrows again.
	/// </summary>
	public void FreeCatGauge(RivalCat cat)
	{
		if (UserDataCtrl.isBossStage) {
			return;
		}
		if(cat.gauge != null)
		{
			for(int i = 0; i < MAX_GAUGE_CAT; i++)
			{
				if(cat.gauge == cgauge[i])
				{
					HideSprite (cgauge [i]);
					HideSprite (cgaugeF [i]);
					cgaugeU[i] = false;
					GameCtrl.inst.number.Hide(23 + cat.GetLane());
					GameCtrl.inst.statusUI.HideCatIcon(cat.GetLane(), 0);
					break;
				}
			}
			cat.gauge = null;
		}
	}

	public void TurnOff() {
		ClearAll ();
	}
	/// <summary>
	/// Asks the hero and rival controllers to push their current HP back through this class.
	/// </summary>
	public void TurnOn() {
		GameCtrl.inst.heroctl.updateHP ();
		GameCtrl.inst.rivalctl.updateHp ();
	}

	public void ClearAll() {
		HideSprite (rotright);
		HideSprite (symSquare);
	}
	public void HideMouseUI(int idx) {
		HideSprite (mui [idx].mgauge);
		HideSprite (mui [idx].mhp);
		GameCtrl.inst.statusUI.ClearMouseUI(idx);
	}

	public void removeMouseUI(int idx) {
		HideMouseUI(idx);
	}

	//ボス専用
	public void updateBossHp(float hppct)
	{
		// The fill is 150 px times the ratio, anchored 38 px below the top of the screen.
		SetSpriteOffset (BossGauge, 140, ht - 38, 160 / sdp, 25 / sdp);
		SetSpriteOffset (BossHP, 145, ht - 32, (150 * hppct) / sdp, 12 / sdp);
	}

	public void EndUI() {
		if (UserDataCtrl.isBossStage) {
			GameCtrl.inst.number.Hide (31);
			GameCtrl.inst.number.Hide (32);
		}
	}

	/// <summary>
	/// Splits seconds into whole seconds and hundredths, e.g. 12.345 gives 12 in slot 31 and 34 in
	/// slot 32.
	/// </summary>
	public void updateTime(float timesec)
	{
		int timeint = (int)timesec;
		int timeflot = (int)((timesec - timeint) * 100) % 100;
		Vector2 pos = new Vector2 (wt - 120, ht - 62);
		GameCtrl.inst.number.RenderNumber0 (31, timeint, 2, 24, 20, pos, 3, true, true);
		pos.x = wt - 67;
		GameCtrl.inst.number.RenderNumber0 (32, timeflot, 2, 24, 20, pos, 3, true, true);
	}
}
