using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MouseTests
{
	static void Log(string s) { System.IO.File.AppendAllText("/tmp/mice-probe.txt", s + "\n"); }
	static void Dump(string t) { Log("== " + t + " page " + TitleSceneCtrl.currentPage); foreach (var d in GUI.lastFrame) Log(d.kind + " " + d.what + " " + d.screen); }

	// A title behind the binary check for a player past the tutorial, named, with today's bonus taken.
	static Play Title(Action save = null)
	{
		Play play = new Play();
		PlayerPrefs.SetInt("TUTORIAL_PHASE", 99);
		PlayerPrefs.SetString("NICKNAME", "mice");
		PlayerPrefs.SetString("LOGIN_DATE", DateTime.Now.ToString("yyyyMMdd"));
		if (save != null) save();
		MouseInventory.inst = null;
		Runtime.LoadScene("Title");
		play.Until(() => Runtime.quitRequested);
		play.Frames(60);
		return play;
	}

	static void Go(Play play, string name, float x, float y) { play.Tap(x, y); play.Until(() => TitleSceneCtrl.inst.state == PAGE_STATE.IDLE, 400); play.Frames(2); Dump(name); }
	[Fact]
	public void Probe()
	{
		using (Play play = Title())
		{
			Runtime.Log = Log;
			Go(play, "mouse", 190, 900);
			Go(play, "stat", 98, 219);
			play.Key(KeyCode.Escape); play.Until(() => TitleSceneCtrl.inst.state == PAGE_STATE.IDLE, 400); play.Frames(2); Dump("back");
			Go(play, "select", 525, 563);
			play.Key(KeyCode.Escape); play.Until(() => TitleSceneCtrl.inst.state == PAGE_STATE.IDLE, 400); play.Frames(2);
			Go(play, "powerup", 114, 563);
			play.Key(KeyCode.Escape); play.Until(() => TitleSceneCtrl.inst.state == PAGE_STATE.IDLE, 400); play.Frames(2);
			Go(play, "evo", 319, 563);
			play.Key(KeyCode.Escape); play.Until(() => TitleSceneCtrl.inst.state == PAGE_STATE.IDLE, 400); play.Frames(2);
			Go(play, "hero", 182, 743);
			play.Key(KeyCode.Escape); play.Until(() => TitleSceneCtrl.inst.state == PAGE_STATE.IDLE, 400); play.Frames(2);
			Go(play, "sell", 457, 743);
		}
	}
}
