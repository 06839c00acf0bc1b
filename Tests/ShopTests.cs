using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	// A title past the binary check, on the map and idle; prefs set as a save.
	static Play Title(int cheese = 0, int coins = 0, int phase = 99)
	{
		Play play = new Play();
		Runtime.Log = Console.WriteLine;
		PlayerPrefs.SetInt("TUTORIAL_PHASE", phase);
		PlayerPrefs.SetString("NICKNAME", "Tester");
		PlayerPrefs.SetString("LOGIN_DATE", DateTime.Now.ToString("yyyyMMdd"));
		PlayerPrefs.SetInt("CHEESE", cheese);
		PlayerPrefs.SetInt("COINS", coins);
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

	[Fact]
	public void Explore()
	{
		using (Play play = Title(500))
		{
			play.Tap(320, 900);
			Idle(play);
			Console.WriteLine("page " + TitleSceneCtrl.currentPage);
			play.Tap(505, 272);
			Idle(play);
			play.Frames(10);
			Console.WriteLine("page " + TitleSceneCtrl.currentPage);
			Dump();
		}
	}
}
