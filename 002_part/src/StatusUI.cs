using UnityEngine;

/// <summary>
/// Battle HUD on sprites: the pause icon, the turn counter, the banners (3-2-1, fight, ready, final
/// wave, boss battle) and the icon over a cat about to attack. Numbers go through NumberCtl and the
/// heroes' power jewels through EffectControl. Atlas GUIs/Battle/status: banners are 512x64 rows
/// from y 0 (countdown 3, 2, 1, fight, ready, final wave, boss battle); the row at y 448 holds the
/// pause icon, the turn label and the cat icons by CAT_ICON, 64 px apart.
/// </summary>
public class StatusUI : SpriteManagerBehaviour {
	const float BANNER_TIME = 1f;

	Sprite pause, turnLabel, banner;
	// One icon per cat lane, as many as NumberCtl's NUMBER0_RIVTN slots.
	Sprite[,] caticon = new Sprite[8, 1];
	float bannerTime;
	bool itemMenuOpen;

	public void Initialize() {
		targetWidth = 400;
		base.Init();
		gameMain = GameObject.Find("control");
		Material m = new Material(Resources.Load("shaders/SpriteOv2") as Shader);
		m.SetTexture("_MainTex", Resources.Load("GUIs/Battle/status") as Texture2D);
		spriteManager.setMaterial(m);

		pause = makeSprite(0, 0, 1, 1, 0, 0);
		// Top left, over the 40x40 corner where GameCtrl opens the pause menu.
		ReDrawSprite(pause, 2, ht - 34, 30, 30, 0, 448, 64, 64);
		turnLabel = makeSprite(0, 0, 1, 1, 0, 0);
		banner = makeSprite(0, 0, 1, 1, 0, 0);
		for (int i = 0; i < caticon.GetLength(0); i++)
			caticon[i, 0] = makeSprite(0, 0, 1, 1, 0, 0);
		itemMenuOpen = false;
		ClearAllUI();
	}

	public void Proc() {
		if (bannerTime > 0) {
			bannerTime -= Time.deltaTime;
			if (bannerTime <= 0) HideSprite(banner);
		}
	}

	/// <summary>
	/// The HUD has no button of its own; it takes the pause corner so the board never sees that touch.
	/// </summary>
	public bool handleTouch(Vector2 touch, TouchPhase phase) {
		return touch.x < 40 && touch.y > ht - 40;
	}

	// Right side, under the item bar; the open bar's weapon description takes this row.
	public void ShowTurns() {
		ReDrawSprite(turnLabel, wt - 150, ht - 100, 90, 30, 64, 448, 128, 64);
	}

	public void UpdateTurn(int turns) {
		if (!itemMenuOpen)
			GameCtrl.inst.number.RenderNumber0(NumberCtl.NUMBER0_TURN, turns, 2, 20, 18, new Vector2(wt - 62, ht - 102));
	}

	public void ClearTurn() {
		HideSprite(turnLabel);
		GameCtrl.inst.number.Hide(NumberCtl.NUMBER0_TURN);
	}

	/// <summary>
	/// step 0, 1, 2 shows 3, 2, 1.
	/// </summary>
	public void ShowCountDown(int step) { ShowBanner(step); }
	public void ShowFight() { ShowBanner(3); }
	public void ShowReady() { ShowBanner(4); }
	public void ShowFinalWave() { ShowBanner(5); }
	public void ShowBossBattle() { ShowBanner(6); }

	void ShowBanner(int row) {
		ReDrawSprite(banner, wt / 2 - 160, ht / 2 - 40, 320, 80, 0, row * 64, 512, 64);
		bannerTime = BANNER_TIME;
	}

	/// <summary>
	/// The hero's power jewel, filled as HeroCtl.updateJewelPower fills the big mouse's.
	/// </summary>
	public void DrawMouseUI(int lane) {
		HeroMouse hm = GameCtrl.inst.heroctl.GetHeroByIndex(lane);
		if (hm == null) return;
		GameCtrl.inst.beffect.JewelPowerDisplay(lane, GameCtrl.inst.board.board_t_ht, hm.attackMult * 10 / 250);
	}

	public void ClearMouseUI(int lane) {
		GameCtrl.inst.beffect.JewelPowerHide(lane);
	}

	public void ShowCatIcon(int lane, int n, CAT_ICON icon, Vector2 pos, Vector2 size) {
		ReDrawSprite(caticon[lane, n], pos.x, pos.y, size.x, size.y, 192 + 64 * (int)icon, 448, 64, 64);
	}

	public void HideCatIcon(int lane, int n) {
		HideSprite(caticon[lane, n]);
	}

	/// <summary>
	/// BattleUI passes the state from before the toggle, so true means the bar is closing.
	/// </summary>
	public void togglingItemMenu(bool wasOpen) {
		itemMenuOpen = !wasOpen;
		if (itemMenuOpen) ClearTurn();
		else ShowTurns();
	}

	public void ClearAllUI() {
		ClearTurn();
		HideSprite(banner);
		bannerTime = 0;
		for (int i = 0; i < caticon.GetLength(0); i++)
			HideSprite(caticon[i, 0]);
	}

	/// <summary>
	/// At the clear screen: everything goes, the pause icon too.
	/// </summary>
	public void CloseUI() {
		ClearAllUI();
		HideSprite(pause);
	}
}
