using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the start does: a fresh engine with the start's scenes and stand-ins.
public class Play : IDisposable
{
	public Stage stage;
	public System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();

	public Play(string scene = null)
	{
		stage = Stage.Start(null);
		Runtime.Log = s => log.Add(s);
		if (scene != null) Runtime.LoadScene(scene);
	}

	// The title for a named player past the tutorial who had today's login bonus and, in this run,
	// today's server data, on a device the server has not seen, stepped on past the title's binary
	// check until it takes input; save() adds to the save. The game's statics outlive an engine
	// reset, as in one app process: the ones a save fills are emptied, so that they are read from
	// this save again.
	public static Play Title(Action save = null)
	{
		Play play = new Play();
		PlayerPrefs.SetInt("TUTORIAL_PHASE", 99);
		PlayerPrefs.SetString("NICKNAME", "tester");
		PlayerPrefs.SetString("LOGIN_DATE", DateTime.Now.ToString("yyyyMMdd"));
		PlayerPrefs.SetString("SNSUUID", Guid.NewGuid().ToString());
		ServerControl.inst = null; MouseInventory.inst = null; HeroInventory.inst = null;
		UserDataCtrl.canDoLoginBonus = false; UserDataCtrl.runDate = DateTime.Now.ToString("yyyyMMdd");
		UserDataCtrl.game_event = null;
		UserDataCtrl.PurchaseHistory.Clear();
		UserDataCtrl.xtraPresents.Clear();
		if (save != null) save();
		Runtime.LoadScene("Title");
		play.Until(() => Runtime.quitRequested);
		play.Idle();
		return play;
	}

	// Waits until the title's page takes input again.
	public void Idle() { Frames(2); Until(() => TitleSceneCtrl.inst.state == PAGE_STATE.IDLE, 400); Frames(2); }

	public void Frames(int n) { for (int i = 0; i < n; i++) Runtime.Frame(); }

	// Runs frames until the condition holds; fails after the limit.
	public void Until(Func<bool> done, int limit = 600)
	{
		for (int i = 0; i < limit; i++) { if (done()) return; Runtime.Frame(); }
		Assert.True(done(), "not reached in " + limit + " frames");
	}

	// A tap at screen pixels from the top left, on the next frame.
	public void Tap(float x, float y)
	{
		Input.Tap(Runtime.frame, new Vector2(x, Screen.height - y));
		Frames(3);
	}

	// The day's login bonus dialog, once shown, closed by its two OK buttons.
	public void TakeLoginBonus()
	{
		Until(() => Drawn("title/buttons/ok_btn") && GUI.lastFrame.Any(d => d.owner == "LoginBonus"));
		for (int i = 0; i < 2; i++)
		{
			Frames(60);
			Rect r = GUI.lastFrame.Last(d => d.what.Contains("title/buttons/ok_btn")).screen;
			Tap(r.center.x, r.center.y);
		}
		Until(() => LoginBonus.inst == null);
	}

	// A tap on a world object where the main camera shows it.
	public void TapWorld(string path)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(GameObject.Find(path).transform.position);
		Tap(s.x, Screen.height - s.y);
		Frames(60);
	}

	public void Key(KeyCode key) { Input.Press(Runtime.frame, key); Frames(1); }

	public bool Drawn(string what) { return GUI.lastFrame.Any(d => d.what.Contains(what)); }

	// Fails the test when the game logged an exception.
	public void Dispose()
	{
		Runtime.Log = s => Console.WriteLine(s);
		Assert.DoesNotContain(log, s => s.StartsWith("[exception]"));
	}
}
