using System;
using System.Linq;
using UnityEngine;
using Xunit;

// G4-G6, G8 and S1: pause, game over, clear, tutorial and story, through the scenes the start builds.
public class StageFlowTests
{
	// Japan/Kyoto stage n from the title's setup, played up to the puzzle.
	static Play Stage(int n, int tutorialPhase = 99)
	{
		Play play = new Play();
		PlayerPrefs.SetInt("TUTORIAL_PHASE", tutorialPhase);
		UserDataCtrl.current_area = "Japan";
		UserDataCtrl.current_subarea = "Kyoto";
		UserDataCtrl.current_area_no = UserDataCtrl.current_subarea_no = 0;
		UserDataCtrl.current_stage = n;
		UserDataCtrl.isBossStage = false;
		Runtime.LoadScene("game");
		play.Until(() => GameCtrl.inst != null && GameCtrl.inst.gameStarted && GameCtrl.inst.gameMode == GameMode.JEWEL_TIME, 900);
		return play;
	}

	static void TapOn(Play play, string what)
	{
		GUIDraw d = GUI.lastFrame.Last(g => g.what.Contains(what));
		play.Tap(d.screen.center.x, d.screen.center.y);
	}

	static void Drag(Play play, float x1, float y1, float x2, float y2)
	{
		Input.Drag(Runtime.frame, new Vector2(x1, Screen.height - y1), new Vector2(x2, Screen.height - y2), 6);
		play.Frames(10);
	}

	[Fact]
	public void Explore()
	{
		using (Play play = Stage(0, 1))
		{
			Runtime.Log = s => Console.WriteLine(s);
			play.Frames(5);
			Console.WriteLine("tut " + (TutorialCtrl.inst != null) + " phase " + UserDataCtrl.tutorialPhase + " turns " + GameCtrl.inst.config.turns + " bt " + GameCtrl.inst.board.board_t_ht);
			foreach (GUIDraw d in GUI.lastFrame) Console.WriteLine("  " + d);
			Drag(play, 390, 450, 390, 250);
			play.Frames(60);
			Console.WriteLine("tut " + (TutorialCtrl.inst != null) + " phase " + UserDataCtrl.tutorialPhase + " worki " + TutorialCtrl.worki + " turns " + GameCtrl.inst.config.turns);
			foreach (GUIDraw d in GUI.lastFrame) Console.WriteLine("  " + d);
		}
	}
}
