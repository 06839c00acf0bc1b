using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The puzzle, the battle, items in battle and the boss: the game scene the start builds, fed drags and taps.
public class BattleTests
{
	// Japan/Kyoto stage 0 (or stage, or its boss stage 2) with a save past the tutorial, at the first puzzle.
	static GameCtrl Open(Play p, bool boss = false, int seed = 1, int stage = 0)
	{
		UserDataCtrl.current_area = "Japan"; UserDataCtrl.current_subarea = "Kyoto";
		UserDataCtrl.current_area_no = UserDataCtrl.current_subarea_no = 0;
		UserDataCtrl.current_stage = boss ? 2 : stage;
		UserDataCtrl.isBossStage = boss;
		UserDataCtrl.isTitleOpen = true;
		UserDataCtrl.game_event = null;
		PlayerPrefs.SetInt("TUTORIAL_PHASE", 99);
		// The mice and heroes of this save, not those another test left.
		MouseInventory.inst = null; HeroInventory.inst = null;
		UserDataCtrl.initAllData();
		HeroInventory.inst.selectHero(-1);	// no helper hero, as when the player skips it
		Random.Seed(seed);
		Runtime.LoadScene(boss ? "boss" : "game");
		GameCtrl g = GameObject.Find("GameCtrl").GetComponent<GameCtrl>();
		p.Until(() => g.gameStarted && g.gameMode == GameMode.JEWEL_TIME && g.puzzle.isPuzzleOpen && g.jewelctl.checkMatchFinished, 900);
		return g;
	}

	// Colours by row from the top, column from the left.
	static int[,] Board(GameCtrl g)
	{
		int[,] m = new int[8, 6];
		for (int r = 0; r < 8; r++) for (int c = 0; c < 6; c++) m[r, c] = (int)At(g, c, r).color;
		return m;
	}

	static JewelPiece At(GameCtrl g, int c, int r)
	{
		BoardControl b = g.board;
		return g.jewelctl.GetJewel(new Vector2(b.margin + (c + 0.5f) * b.board_cell_w, b.margin + (7 - r + 0.5f) * b.board_cell_w));
	}

	// A cell's centre in Unity screen coordinates (board units are screen * sdp, y up).
	static Vector2 Cell(GameCtrl g, int c, int r)
	{
		BoardControl b = g.board;
		return new Vector2(b.margin + (c + 0.5f) * b.board_cell_w, b.margin + (7 - r + 0.5f) * b.board_cell_w) / b.sdp;
	}

	// Line k (rows 0-7, then columns 8-13) with the jewel at a moved to b.
	static int[,] Insert(int[,] m, int k, int a, int b)
	{
		int[,] t = (int[,])m.Clone();
		List<int> l = Enumerable.Range(0, k < 8 ? 6 : 8).Select(i => k < 8 ? m[k, i] : m[i, k - 8]).ToList();
		int x = l[a]; l.RemoveAt(a); l.Insert(b, x);
		for (int i = 0; i < l.Count; i++) { if (k < 8) t[k, i] = l[i]; else t[i, k - 8] = l[i]; }
		return t;
	}

	// The colour of a 2x2 box (box) or a line of three (!box) on the board, else -1.
	static int Match(int[,] t, bool box)
	{
		for (int r = 0; r < 8; r++) for (int c = 0; c < 6; c++)
		{
			int v = t[r, c];
			if (box && r < 7 && c < 5 && t[r + 1, c] == v && t[r, c + 1] == v && t[r + 1, c + 1] == v) return v;
			if (!box && c < 4 && t[r, c + 1] == v && t[r, c + 2] == v) return v;
			if (!box && r < 6 && t[r + 1, c] == v && t[r + 2, c] == v) return v;
		}
		return -1;
	}

	// A move that makes only a box (or only a line) of a colour one of the heroes has.
	static int[] FindMove(GameCtrl g, bool box)
	{
		int[,] m = Board(g);
		for (int k = 0; k < 14; k++) for (int a = 0; a < (k < 8 ? 6 : 8); a++) for (int b = 0; b < (k < 8 ? 6 : 8); b++)
		{
			if (a == b) continue;
			int[,] t = Insert(m, k, a, b);
			int col = Match(t, box);
			if (col >= 0 && Match(t, !box) < 0 && g.heroctl.heros.Any(h => h != null && h.getElement() == col))
				return new[] { k, a, b, col };
		}
		return null;
	}

	// Drags the jewel of line k from a to b, ending a little past the cell's centre as a finger does.
	static void DragLine(Play p, GameCtrl g, int[] mv)
	{
		int k = mv[0], a = mv[1], b = mv[2];
		Vector2 from = k < 8 ? Cell(g, a, k) : Cell(g, k - 8, a), to = k < 8 ? Cell(g, b, k) : Cell(g, k - 8, b);
		Input.Drag(Runtime.frame, from, to + (to - from).normalized * 10f, 12);
		p.Frames(14);
	}

	static float Power(GameCtrl g, int colour) { return g.heroctl.heros.Where(h => h != null && h.getElement() == colour).Sum(h => h.attackMult); }

	[Fact]
	public void DraggingAJewelAlongALineInsertsItSpendsATurnAndPowersUpItsColour()
	{
		using (Play p = new Play())
		{
			GameCtrl g = Open(p);
			int turns = g.puzzle.turnsLeft;
			int[] mv = FindMove(g, false);
			DragLine(p, g, mv);
			Assert.Equal(turns - 1, g.puzzle.turnsLeft);
			Assert.False(g.jewelctl.checkMatchFinished);
			// input waits while the board moves: this drag is ignored
			DragLine(p, g, new[] { 7, 0, 1 });
			Assert.Equal(turns - 1, g.puzzle.turnsLeft);
			p.Until(() => Power(g, mv[3]) > 0f, 120);
		}
	}

	[Fact]
	public void ABoxOfFourPowersUpItsColour()
	{
		using (Play p = new Play())
		{
			GameCtrl g = Open(p);
			int[] mv = FindMove(g, true);
			DragLine(p, g, mv);
			p.Until(() => Power(g, mv[3]) > 0f, 120);
		}
	}

	[Fact]
	public void AShortDragSnapsBackWithoutATurn()
	{
		using (Play p = new Play())
		{
			GameCtrl g = Open(p);
			int turns = g.puzzle.turnsLeft;
			int[,] before = Board(g);
			Input.Drag(Runtime.frame, Cell(g, 2, 3), Cell(g, 2, 3) + new Vector2(8f, 0f), 12);
			p.Frames(20);
			Assert.Equal(turns, g.puzzle.turnsLeft);
			Assert.Equal(before, Board(g));
			Assert.Equal(GameCtrl.BOARD_STATE_WAIT, g.board_state);
		}
	}

	[Fact]
	public void ATapThenADragRotatesTheSquareAndSpendsATurn()
	{
		using (Play p = new Play())
		{
			GameCtrl g = Open(p);
			int turns = g.puzzle.turnsLeft;
			int[,] m = Board(g), t = null;
			int c = 0, r = 0;
			for (int k = 0; k < 35 && t == null; k++)
			{
				c = k % 5; r = k / 5;
				t = (int[,])m.Clone();
				t[r, c] = m[r + 1, c]; t[r, c + 1] = m[r, c]; t[r + 1, c + 1] = m[r, c + 1]; t[r + 1, c] = m[r + 1, c + 1];
				if (Match(t, true) >= 0 || Match(t, false) >= 0 || m[r, c] == m[r + 1, c]) t = null;
			}
			p.Tap(Cell(g, c, r + 1).x, Screen.height - Cell(g, c, r + 1).y);
			Vector2 from = Cell(g, c, r) + new Vector2(0f, 40f);
			Input.Drag(Runtime.frame, from, from + new Vector2(209f, 0f), 12);
			p.Frames(14);
			Assert.Equal(turns - 1, g.puzzle.turnsLeft);
			Assert.Equal(t, Board(g));
		}
	}

	static Vector3 OnScreen(GameObject go) { return Camera.main.WorldToScreenPoint(go.transform.position); }

	static JewelPiece Special(GameCtrl g, JEWEL_COLOR c) { return g.jewelctl.jewels.FirstOrDefault(j => j.color == c && j.state == JEWEL_STATE.JEWEL_STATE_STILL); }

	static void TapJewel(Play p, GameCtrl g, JewelPiece j)
	{
		Input.Tap(Runtime.frame, (j.pos + Vector2.one * g.board.board_cell_w / 2f) / g.board.sdp);
		p.Frames(3);
	}

	[Fact]
	public void TappingSpecialJewelsFreezesForTurnsAndMorphsAColour()
	{
		using (Play p = new Play())
		{
			GameCtrl g = null;
			JewelPiece freeze = null, morph = null;
			for (int seed = 20; morph == null || freeze == null; seed++)	// the first seed that deals a freeze (+10) and a morph jewel
			{
				g = Open(p, false, seed);
				freeze = Special(g, JEWEL_COLOR.JEWEL_SPECIAL_ADD10);
				morph = Special(g, JEWEL_COLOR.JEWEL_SPECIAL_MORPH);
			}
			int turns = g.puzzle.turnsLeft;
			TapJewel(p, g, freeze);
			Assert.Equal(turns + 2, g.puzzle.turnsLeft);
			Assert.Equal(3, g.jewelctl.releaseHellTurns);
			Assert.False(g.jewelctl.releaseHellOff);
			p.Until(() => g.jewelctl.checkMatchFinished && Special(g, JEWEL_COLOR.JEWEL_SPECIAL_ADD10) == null);
			TapJewel(p, g, morph);
			Assert.Equal(turns + 1, g.puzzle.turnsLeft);
			Assert.Equal(2, g.jewelctl.releaseHellTurns);
			p.Frames(15);
			Assert.True((int)morph.color < 5);
		}
	}

	[Fact]
	public void WhenTheTurnsRunOutHeroesAndCatsFightTheTappedCat()
	{
		using (Play p = new Play())
		{
			GameCtrl g = Open(p);
			RivalCat cat = g.rivalctl.GetCloseRivals(g.heroctl.heroZ(), GameCtrl.RIVAL_ATTACK_DIST).Last();
			Vector3 at = OnScreen(cat.gobj);
			Input.Tap(Runtime.frame, new Vector2(at.x, at.y + 50f));
			p.Frames(3);
			Assert.Same(cat, g.attackCatTarget);
			float hp = cat.hp;
			int waves = g.config.waves;
			DragLine(p, g, FindMove(g, false));
			while (g.puzzle.turnsLeft > 0)
			{
				p.Until(() => g.jewelctl.checkMatchFinished && g.heroctl.IsReady() && g.rivalctl.IsReady() && g.board_state == GameCtrl.BOARD_STATE_WAIT);
				DragLine(p, g, new[] { 7, 0, 1 });
			}
			p.Until(() => g.gameMode == GameMode.ATTACK, 300);
			p.Until(() => g.gameMode != GameMode.ATTACK, 900);
			Assert.True(cat.hp < hp);
			Assert.Equal(GameMode.ADVANCE, g.gameMode);
			p.Until(() => g.gameMode == GameMode.JEWEL_TIME, 900);
			Assert.Equal(waves + 1, g.config.waves);
			// A tapped mouse whose special is ready fires it.
			HeroMouse ready = null;
			p.Until(() => g.puzzle.isPuzzleOpen, 600);
			while (ready == null && g.puzzle.turnsLeft > 0)
			{
				p.Until(() => g.jewelctl.checkMatchFinished && g.heroctl.IsReady() && g.rivalctl.IsReady() && g.board_state == GameCtrl.BOARD_STATE_WAIT);
				DragLine(p, g, new[] { 7, 0, 1 });
				p.Until(() => g.jewelctl.checkMatchFinished && g.heroctl.IsReady());
				ready = g.heroctl.heros.FirstOrDefault(h => h != null && h.spturn <= 0);
			}
			Vector3 mouse = OnScreen(ready.gobj);
			Input.Tap(Runtime.frame, new Vector2(mouse.x, mouse.y + 20f));
			p.Frames(3);
			Assert.Equal(BATTLE_MODE.SPECIAL, ready.battleMode);
			Assert.Equal(ready.spturn_set, ready.spturn);
		}
	}

	[Fact]
	public void TheBossStagePlaysItsIntroThenATimedPuzzle()
	{
		using (Play p = new Play())
		{
			int frame = Runtime.frame;
			GameCtrl g = Open(p, true);
			Assert.True(Runtime.frame - frame > 300, "the intro walks the heroes in and zooms on the boss");
			Assert.Equal(GAME_TYPE.TIME, g.gameType);
			float bossZ = g.rivalctl.getCat(0).gobj.transform.position.z;
			Assert.All(g.heroctl.heros, h => Assert.True(h.gobj.transform.position.z <= bossZ - 0.2f));
			int start = Runtime.frame;
			p.Until(() => g.gameMode == GameMode.ATTACK, 900);
			Assert.InRange(Runtime.frame - start, g.config.bosstime * 30 - 30, g.config.bosstime * 30 + 30);
		}
	}

	static T Get<T>(object o, string n) { return (T)o.GetType().GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o); }

	// Opens the item bar and taps item i in it.
	static void TapItem(Play p, GameCtrl g, int i)
	{
		BattleUI ui = g.battleUI;
		p.Until(() => Get<float>(ui, "ItemAnimT") <= 0f, 30);	// the bar done sliding after a use
		if (!ui.ItemsOpen)
		{
			Input.Tap(Runtime.frame, Get<Rect>(ui, "ItemButtonOpenR").center / g.board.sdp);
			p.Frames(30);
		}
		Rect r = Get<ItemControl[]>(ui, "itemdef")[i].rect;
		float min = Get<float>(ui, "item_min_x");
		if (r.x + Get<float>(ui, "item_scroll_x") < min)	// left of the shown row: scroll the row right first
		{
			Vector2 from = new Vector2(min + 10f, r.center.y);
			Input.Drag(Runtime.frame, from / g.board.sdp, (from + new Vector2(320f, 0f)) / g.board.sdp, 12);
			p.Frames(30);
		}
		Input.Tap(Runtime.frame, (r.center + new Vector2(Get<float>(ui, "item_scroll_x"), 0f)) / g.board.sdp);
		p.Frames(3);
	}

	[Fact]
	public void ItemsSpendStockOnlyWhenTheyApplyAndNoneInStockIsRefused()
	{
		using (Play p = new Play())
		{
			UserDataCtrl.initAllData();
			foreach (WEAPON_INDEX w in new[] { WEAPON_INDEX.RED_COW, WEAPON_INDEX.POTION, WEAPON_INDEX.ROPE_CUTTER })
				ItemInventory.inst.addItem(w, 1 - ItemInventory.inst.getItemCount(w) - (w == WEAPON_INDEX.ROPE_CUTTER ? 1 : 0));
			GameCtrl g = Open(p);
			BattleUI ui = g.battleUI;
			HeroMouse hero = g.heroctl.heros[0];
			// cutter: none in stock, refused
			TapItem(p, g, 4);
			Assert.Equal(DRAG_STATE.NONE, ui.drag_state);
			// heal on a mouse: applies and spends one
			TapItem(p, g, 3);
			Assert.Equal(DRAG_STATE.DRAGGING, ui.drag_state);
			Input.Tap(Runtime.frame, Camera.main.WorldToScreenPoint(hero.gobj.transform.position + Vector3.up));
			p.Frames(3);
			Assert.Equal(MOUSE_STATE.HEAL, hero.state);
			Assert.Equal(0, ItemInventory.inst.getItemCount(WEAPON_INDEX.RED_COW));
			Assert.Equal(0, PlayerPrefs.GetInt("WEAPON_" + (int)WEAPON_INDEX.RED_COW));
			// potion on a mouse that is not poisoned: does not apply, spends nothing
			TapItem(p, g, 5);
			Input.Tap(Runtime.frame, Camera.main.WorldToScreenPoint(g.heroctl.heros[1].gobj.transform.position + Vector3.up));
			p.Frames(10);
			Assert.False(ui.ItemsOpen);	// the tap reached the mouse: a use was tried, which closes the bar
			Assert.Equal(1, ItemInventory.inst.getItemCount(WEAPON_INDEX.POTION));
		}
	}

	static void SetStock(WEAPON_INDEX w, int n) { ItemInventory.inst.addItem(w, n - ItemInventory.inst.getItemCount(w)); }

	static void TapAt(Play p, Vector3 world)
	{
		Input.Tap(Runtime.frame, Camera.main.WorldToScreenPoint(world));
		p.Frames(3);
	}

	[Fact]
	public void CharmAndTornadoOnACatSpendOneEachAndActOnIt()
	{
		using (Play p = new Play())
		{
			UserDataCtrl.initAllData();
			SetStock(WEAPON_INDEX.CONFUSE, 1); SetStock(WEAPON_INDEX.TORNADO, 1);
			GameCtrl g = Open(p);
			RivalCat cat = g.rivalctl.GetCloseRivals(g.heroctl.heroZ(), GameCtrl.RIVAL_ATTACK_DIST).Last();
			TapItem(p, g, 0);
			TapAt(p, cat.gobj.transform.position + Vector3.up * 1.2f);
			Assert.Equal(2, cat.badstatus);	// charmed
			Assert.Equal(0, ItemInventory.inst.getItemCount(WEAPON_INDEX.CONFUSE));
			RivalCat other = g.rivalctl.GetCloseRivals(g.heroctl.heroZ(), GameCtrl.RIVAL_ATTACK_DIST).First();
			Assert.NotSame(cat, other);
			float hp = other.hp;
			TapItem(p, g, 2);
			TapAt(p, other.gobj.transform.position + Vector3.up * 1.2f);
			Assert.Equal(0, ItemInventory.inst.getItemCount(WEAPON_INDEX.TORNADO));
			p.Until(() => other.gobj.transform.position.y > 0.5f, 90);	// lifted
			p.Until(() => g.battleUI.IsReady(), 400);
			Assert.True(other.hp < hp);
		}
	}

	[Fact]
	public void ABombOnTheGroundSpendsOneAndHitsTheCloseCats()
	{
		using (Play p = new Play())
		{
			UserDataCtrl.initAllData();
			SetStock(WEAPON_INDEX.MOUSE_BOMB, 1);
			GameCtrl g = Open(p);
			RivalCat[] cats = g.rivalctl.GetCloseRivals(g.heroctl.heroZ(), GameCtrl.RIVAL_ATTACK_DIST).Take(4).ToArray();
			Assert.NotEmpty(cats);
			float[] hp = cats.Select(c => c.hp).ToArray();
			TapItem(p, g, 1);
			TapAt(p, new Vector3(0, 1f, g.heroctl.heroZ() + 5));
			Assert.Equal(0, ItemInventory.inst.getItemCount(WEAPON_INDEX.MOUSE_BOMB));
			p.Until(() => g.battleUI.IsReady(), 120);
			Assert.All(Enumerable.Range(0, cats.Length), i => Assert.True(cats[i].hp < hp[i]));
		}
	}

	[Fact]
	public void AnOnionOnASoftRockSpendsOneAndBlowsItUp()
	{
		using (Play p = new Play())
		{
			UserDataCtrl.initAllData();
			SetStock(WEAPON_INDEX.ONION, 2);
			GameCtrl g = Open(p, false, 1, 1);	// stage 1 deals soft rocks
			JewelPiece rock = g.jewelctl.GetSoftRocks()[0];
			TapItem(p, g, 6);
			// a tap where the rock is drawn: its cell on the board (board units are screen * sdp, y up)
			Input.Tap(Runtime.frame, (rock.pos + Vector2.one * g.board.board_cell_w / 2f) / g.board.sdp);
			p.Frames(3);
			Assert.Equal(1, ItemInventory.inst.getItemCount(WEAPON_INDEX.ONION));
			Assert.Equal(JEWEL_STATE.JEWEL_STATE_BLOWUP, rock.state);
		}
	}
}
