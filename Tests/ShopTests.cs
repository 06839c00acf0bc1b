using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	// A title past the binary check, on the map and idle; prefs set as a save.
	static Play Title(int cheese = 0, int coins = 0, int phase = 99, Action save = null)
	{
		Play play = new Play();
		Runtime.Log = Console.WriteLine;
		PlayerPrefs.SetInt("TUTORIAL_PHASE", phase);
		PlayerPrefs.SetString("NICKNAME", "Tester");
		PlayerPrefs.SetString("LOGIN_DATE", DateTime.Now.ToString("yyyyMMdd"));
		PlayerPrefs.SetInt("CHEESE", cheese);
		PlayerPrefs.SetInt("COINS", coins);
		if (save != null) save();
		ServerControl.inst = null; MouseInventory.inst = null; HeroInventory.inst = null;
		Runtime.LoadScene("Title");
		play.Until(() => Runtime.quitRequested, 300);
		Idle(play);
		return play;
	}

	static void Idle(Play play)
	{
		play.Frames(2);
		play.Until(() => TitleSceneCtrl.inst.state == PAGE_STATE.IDLE, 300);
		play.Frames(2);
	}

	static void Dump()
	{
		foreach (var d in GUI.lastFrame) if (!d.what.Contains("numbers/")) Console.WriteLine(d.kind + " " + d.what + " " + d.screen + " " + d.owner);
	}

	static void Msg(string tag) { Console.WriteLine(tag + " page " + TitleSceneCtrl.currentPage + " dialog: " + string.Join(" ", GUI.lastFrame.Where(d => d.owner == "CommonDialog").Select(d => d.what + "@" + d.screen))); }

	[Fact]
	public void Explore()
	{
		using (Play play = Title(50, 100, 8))
		{
			Msg("start");
			Dump();
			play.Tap(320, 900);
			Idle(play);
			Msg("tab");
			play.Tap(505, 272);
			play.Frames(30);
			Idle(play);
			Msg("cheese");
			play.Tap(505, 505);
			play.Frames(30);
			Idle(play);
			Msg("item");
			play.Tap(505, 761);
			play.Frames(30);
			Idle(play);
			Msg("weapon");
			Console.WriteLine(UserDataCtrl.tutorialPhase);
			Dump();
		}
	}
}
