using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The settings tab and its pages (T22-T28), and the support code test of issue 7, behind the
// binary check: the title is built the start's way and stepped on after the quit request.
public class SettingsTests
{
	// A player past the tutorial, named and greeted today, on a device the server has not seen.
	static Play Title(Action setup = null)
	{
		Play play = new Play();
		PlayerPrefs.SetInt("TUTORIAL_PHASE", 99);
		PlayerPrefs.SetString("NICKNAME", "tester");
		PlayerPrefs.SetString("LOGIN_DATE", DateTime.Now.ToString("yyyyMMdd"));
		PlayerPrefs.SetString("SNSUUID", Guid.NewGuid().ToString());
		UserDataCtrl.canDoLoginBonus = false;
		UserDataCtrl.game_event = null;
		if (setup != null) setup();
		Runtime.LoadScene("Title");
		play.Until(() => Runtime.quitRequested);
		Idle(play);
		return play;
	}

	static void Idle(Play play)
	{
		play.Frames(5);
		play.Until(() => TitleSceneCtrl.inst.state == PAGE_STATE.IDLE);
		play.Frames(2);
	}

	static void Open(Play play, float x, float y) { play.Tap(x, y); Idle(play); }

	// The settings tab, then a page of its hub.
	static Play Page(float x, float y, Action setup = null)
	{
		Play play = Title(setup);
		Open(play, 576, 900);
		Assert.Equal(PAGE_INDEX.SETTING, TitleSceneCtrl.currentPage);
		if (x > 0) Open(play, x, y);
		return play;
	}

	static int Presents(PRESENT_XTRA type) { return UserDataCtrl.xtraPresents.Count(p => p.type == type); }

	[Fact]
	public void SettingsTogglesAreSavedAndLinksOpen()
	{
		using (Play play = Page(0, 0))
		{
			play.Tap(332, 731);
			play.Tap(420, 731);
			play.Tap(538, 731);
			Assert.Equal(0, PlayerPrefs.GetInt("BGM_ON", 1));
			Assert.Equal(0, PlayerPrefs.GetInt("SOUND_ON", 1));
			Assert.Equal(0, PlayerPrefs.GetInt("NOTICE_ON", 1));
			Assert.True(play.Drawn("etc_top_music_no"));
			play.Tap(332, 731);
			Assert.Equal(1, PlayerPrefs.GetInt("BGM_ON", 0));
			play.Tap(487, 497);
			play.Tap(245, 731);
			Assert.Equal(new[] { "http://moregames.example/btc/", "line://" }, Application.openedURLs);
		}
	}

	[Fact]
	public void TwitterBonusIsGivenOnce()
	{
		using (Play play = Page(0, 0))
		{
			int before = Presents(PRESENT_XTRA.WEAPON);
			play.Tap(70, 731);
			play.Tap(70, 731);
			Assert.Equal(2, Application.openedURLs.Count(u => u.Contains("twitter.com")));
			Assert.Equal(before + 1, Presents(PRESENT_XTRA.WEAPON));
			Assert.Equal(1, UserDataCtrl.GetXtraFlagValue("TwitterFollow"));
		}
	}

	[Fact]
	public void HelpListsTheTopicsOfItsDataAndOpensOne()
	{
		List<string> shown = new List<string>();
		using (Play play = Page(152, 291))
		{
			Runtime.Log = s => shown.Add(s);
			string[] topics = File.ReadAllLines(Path.Combine(Resources.root, "data/help"));
			Assert.Equal(PAGE_INDEX.HELP, TitleSceneCtrl.currentPage);
			Assert.Equal(topics.TakeWhile(l => l.Length > 0).Count(), GUI.lastFrame.Count(d => d.what == "GUIs/HelpData/help_btn"));
			play.Tap(320, 180);
			Assert.True(play.Drawn("GUIs/HelpData/help_bg"));
			Assert.Contains(shown, s => s.StartsWith("[log] displayTextWithView " + topics[0].Replace("\\n", "\n")));
			play.Key(KeyCode.Escape);
			play.Frames(2);
			Assert.Equal(PAGE_INDEX.HELP, TitleSceneCtrl.currentPage);
			Assert.False(play.Drawn("GUIs/HelpData/help_bg"));
		}
	}

	[Fact]
	public void CatMemoShowsMetCatsAndOpensOnlyThose()
	{
		using (Play play = Page(320, 291, () => PlayerPrefs.SetInt("CAT_MEMO_1", 1)))
		{
			Assert.Equal(PAGE_INDEX.CAT_MEMO, TitleSceneCtrl.currentPage);
			string cat = CharDataCtrl.inst.getCatData(1).cname;
			Assert.True(play.Drawn("GUIs/CatData/icons/" + cat));
			play.Tap(90, 160);
			Assert.False(play.Drawn("buttons/ok_btn"));
			play.Tap(206, 160);
			Assert.True(play.Drawn("buttons/ok_btn"));
			Assert.NotNull(GameObject.Find("cats/" + cat + "(Clone)"));
		}
	}

	[Fact]
	public void GalleryReplaysOnlyStoriesSeen()
	{
		using (Play play = Page(152, 497, () => PlayerPrefs.SetInt("STORY_Prefabs/Stories/Story_0_1_0", 1)))
		{
			Assert.Equal(PAGE_INDEX.GALLERY, TitleSceneCtrl.currentPage);
			Assert.Equal(new[] { "GUIs/GalleryData/title/h1" }, GUI.lastFrame.Where(d => d.what.Contains("GalleryData")).Select(d => d.what));
			play.Tap(320, 240);
			play.Frames(20);
			Assert.True(play.Drawn("Prefabs/Stories/Story_0_1_0"));
			Assert.False(play.Drawn("GalleryData"));
		}
	}
}
