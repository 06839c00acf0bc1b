using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BattleTests
{
	ITestOutputHelper o;
	public BattleTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Probe()
	{
		using (Play p = new Play())
		{
			Runtime.Log = s => o.WriteLine(s);
			PlayerPrefs.SetInt("TUTORIAL_PHASE", 99);
			UnityEngine.Random.Seed(1);
			Runtime.LoadScene("game");
			p.Until(() => GameCtrl.inst != null && GameCtrl.inst.gameStarted, 900);
			GameCtrl g = GameCtrl.inst;
			for (int k = 0; k < 200 && g.gameMode != GameMode.JEWEL_TIME; k++) p.Frames(1);
			p.Frames(30);
			o.WriteLine("frame " + Runtime.frame + " mode " + g.gameMode + " turns " + g.puzzle.turnsLeft + " open " + g.puzzle.isPuzzleOpen + " sdp " + g.board.sdp + " cell " + g.board.board_cell_w + " margin " + g.board.margin + " ht " + g.board.board_ht);
			Dump(g);
			JewelPiece a = At(g, 2, 0), b = At(g, 5, 0);
			Input.Drag(Runtime.frame, Scr(g, a), Scr(g, b), 12);
			for (int k = 0; k < 40; k++) { p.Frames(1); o.WriteLine(Runtime.frame + " " + g.board_state + " turns " + g.puzzle.turnsLeft + " " + g.gameMode + " " + string.Join(",", g.heroctl.heros.Where(h => h != null).Select(h => h.getElement() + ":" + h.attackMult))); }
			Dump(g);
		}
	}
	void Dump(GameCtrl g)
	{
		for (int r = 0; r < 8; r++) { string l = ""; for (int c = 0; c < 6; c++) { JewelPiece j = At(g, c, r); l += j == null ? "." : ((int)j.color).ToString("00") + " "; } o.WriteLine(l); }
	}
	// column c from the left, row r from the top
	static JewelPiece At(GameCtrl g, int c, int r)
	{
		BoardControl b = g.board;
		return g.jewelctl.GetJewel(new Vector2(b.margin + (c + 0.5f) * b.board_cell_w, b.margin + (7 - r + 0.5f) * b.board_cell_w));
	}
	static Vector2 Scr(GameCtrl g, JewelPiece j) { return (j.pos + Vector2.one * g.board.board_cell_w / 2f) / g.board.sdp; }
}
