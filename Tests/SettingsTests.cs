/*
 * Each test builds the title with Play.Title, opens the settings tab through Page, and optionally
 * one of its hub pages. It then taps at screen pixels and checks PlayerPrefs, the UserDataCtrl
 * statics and the names drawn in GUI.lastFrame. Setup actions write PlayerPrefs before the Title
 * scene loads; this is how seen stories, met cats, event clears and boss clears are put in place.
 * TapOn finds buttons by their drawn names, while the other taps use fixed coordinates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The settings tab and its pages, and the support codes of the server stand-in, behind the
// binary check: the title is built the start's way and stepped on after the quit request.
public class SettingsTests
{
	/// <summary>
	/// After the tap, Idle waits until the title page takes input again.
	/// </summary>
	static void Open(Play play, float x, float y) { play.Tap(x, y); play.Idle(); }

	// The settings tab, then a page of its hub.
	static Play Page(float x, float y, Action setup = null)
	{
		// The setup is passed into Title's save hook, so it runs before the Title scene loads.
		Play play = Play.Title(setup);
		Open(play, 576, 900);
		Assert.Equal(PAGE_INDEX.SETTING, TitleSceneCtrl.currentPage);
		// An x of 0 leaves the test on the settings hub itself.
		if (x > 0) Open(play, x, y);
		return play;
	}

	// Taps the middle of the last thing drawn under that name.
	static void TapOn(Play play, string what)
	{
		// An exact name match; Last picks the latest draw, which is the one on top when a dialog
		// covers an earlier button with the same name.
		Rect r = GUI.lastFrame.Last(d => d.what == what).screen;
		play.Tap(r.x + r.width / 2, r.y + r.height / 2);
	}

	// The support page's serial code panel, with the code typed and sent.
	static void EnterCode(Play play, string code)
	{
		play.Tap(320, 470);
		// Twenty frames for the panel to open before the code is typed.
		play.Frames(20);
		Input.Type(Runtime.frame, code);
		play.Frames(1);
		TapOn(play, "GUIs/title/buttons/ok_btn");
		play.Frames(5);
	}

	[Fact]
	public void SettingsTogglesAreSavedAndLinksOpen()
	{
		using (Play play = Page(0, 0))
		{
			play.Tap(332, 731);
			play.Tap(420, 731);
			play.Tap(538, 731);
			// Each value is read with a default of 1, so the check fails if the key was never
			// written.
			Assert.Equal(0, PlayerPrefs.GetInt("BGM_ON", 1));
			Assert.Equal(0, PlayerPrefs.GetInt("SOUND_ON", 1));
			Assert.Equal(0, PlayerPrefs.GetInt("NOTICE_ON", 1));
			Assert.True(play.Drawn("etc_top_music_no"));
			// Notices off: going to the background schedules none (the quit at the start did).
			play.stage.phone.notifications.Clear();
			// The app goes to the background for two frames while notices are off.
			Runtime.Pause(true);
			play.Frames(2);
			Assert.Empty(play.stage.phone.notifications);
			play.Tap(332, 731);
			// Read with a default of 0, so the second tap must have written the value 1.
			Assert.Equal(1, PlayerPrefs.GetInt("BGM_ON", 0));
			play.Tap(487, 497);
			play.Tap(245, 731);
			// The two taps open exactly these two URLs, in this order.
			Assert.Equal(new[] { "http://moregames.example/btc/", "line://" }, Application.openedURLs);
		}
	}

	[Fact]
	public void TwitterBonusIsGivenOnce()
	{
		using (Play play = Page(0, 0))
		{
			play.Tap(70, 731);
			// Both taps open the page, but the weapon present and the TwitterFollow flag are given
			// only on the first.
			play.Tap(70, 731);
			Assert.Equal(2, Application.openedURLs.Count(u => u.Contains("twitter.com")));
			Assert.Single(UserDataCtrl.xtraPresents, p => p.type == PRESENT_XTRA.WEAPON);
			Assert.Equal(1, UserDataCtrl.GetXtraFlagValue("TwitterFollow"));
		}
	}

	[Fact]
	public void HelpListsTheTopicsOfItsDataAndOpensOne()
	{
		using (Play play = Page(152, 291))
		{
			// The topics are the lines of the help data up to the first empty line, and each one
			// is drawn as one help button.
			string[] topics = File.ReadAllLines(Path.Combine(Resources.root, "data/help"));
			Assert.Equal(PAGE_INDEX.HELP, TitleSceneCtrl.currentPage);
			Assert.Equal(topics.TakeWhile(l => l.Length > 0).Count(), GUI.lastFrame.Count(d => d.what == "GUIs/HelpData/help_btn"));
			play.Tap(320, 180);
			Assert.True(play.Drawn("GUIs/HelpData/help_bg"));
			// The first topic is shown with its escaped \n sequences turned into real line breaks.
			Assert.Contains(play.log, s => s.StartsWith("[log] displayTextWithView " + topics[0].Replace("\\n", "\n")));
			// Escape closes the open topic but stays on the HELP page.
			play.Key(KeyCode.Escape);
			play.Frames(2);
			Assert.Equal(PAGE_INDEX.HELP, TitleSceneCtrl.currentPage);
			Assert.False(play.Drawn("GUIs/HelpData/help_bg"));
		}
	}

	[Fact]
	public void CatMemoShowsMetCatsAndOpensOnlyThose()
	{
		// CAT_MEMO_1 marks cat 1 as met, and its icon is drawn under the cat's name.
		using (Play play = Page(320, 291, () => PlayerPrefs.SetInt("CAT_MEMO_1", 1)))
		{
			Assert.Equal(PAGE_INDEX.CAT_MEMO, TitleSceneCtrl.currentPage);
			string cat = CharDataCtrl.inst.getCatData(1).cname;
			Assert.True(play.Drawn("GUIs/CatData/icons/" + cat));
			// The first tap lands on a cat that has not been met, so nothing opens; the second tap
			// opens cat 1's card.
			play.Tap(90, 160);
			Assert.False(play.Drawn("buttons/ok_btn"));
			play.Tap(206, 160);
			Assert.True(play.Drawn("buttons/ok_btn"));
			Assert.True(play.Drawn("GUIs/CatData/name/" + cat));
		}
	}

	[Fact]
	public void GalleryReplaysOnlyStoriesSeen()
	{
		// The story's key marks it as seen; the gallery draws no other GalleryData entry besides
		// its heading.
		using (Play play = Page(152, 497, () => PlayerPrefs.SetInt("STORY_Prefabs/Stories/Story_0_1_0", 1)))
		{
			Assert.Equal(PAGE_INDEX.GALLERY, TitleSceneCtrl.currentPage);
			Assert.Equal(new[] { "GUIs/GalleryData/title/h1" }, GUI.lastFrame.Where(d => d.what.Contains("GalleryData")).Select(d => d.what));
			// The tap replays the seen story, which hides the gallery while it plays.
			play.Tap(320, 240);
			play.Frames(20);
			Assert.True(play.Drawn("Prefabs/Stories/Story_0_1_0"));
			Assert.False(play.Drawn("GalleryData"));
			TapOn(play, "GUIs/tutorial/skip");
			play.Frames(2);
			Assert.False(play.Drawn("Prefabs/Stories/Story_0_1_0"));
			Assert.True(play.Drawn("GalleryData"));
			// The skip lies over the settings tab, drawn again once the story ends: the tab stays shut.
			play.Idle();
			Assert.Equal(PAGE_INDEX.GALLERY, TitleSceneCtrl.currentPage);
		}
	}

	[Fact]
	public void SupportMailAndSiteLinksOpen()
	{
		using (Play play = Page(487, 291))
		{
			play.Tap(320, 180);
			play.Tap(320, 325);
			Assert.Equal(2, Application.openedURLs.Count);
			Assert.StartsWith("mailto:", Application.openedURLs[0]);
			Assert.Equal("http://support-site.example/app_support/", Application.openedURLs[1]);
		}
	}

	[Fact]
	public void SupportCodeGivesItsPresent()
	{
		using (Play play = Page(487, 291))
		{
			Assert.Equal(PAGE_INDEX.SUPPORT, TitleSceneCtrl.currentPage);
			// A code the server knows: exactly one present is added, of type SERVER, with id 13
			// and a count of 1.
			EnterCode(play, "CHEESE30");
			XtraPresentDef got = UserDataCtrl.xtraPresents.Single();
			Assert.Equal((PRESENT_XTRA.SERVER, 13, 1), (got.type, got.id, got.count));
			Assert.True(play.Drawn("GUIs/title/txt/cscode_fin"));
			Assert.False(play.Drawn("GUIs/title/txt/cscode_error"));
			// The dialog's OK closes it and the code panel.
			play.Frames(30);
			TapOn(play, "GUIs/title/buttons/ok_btn");
			play.Frames(30);
			Assert.False(play.Drawn("GUIs/title/txt/cscode_fin"));
			Assert.True(play.Drawn("GUIs/title/buttons/cscode_input_btn"));
		}
	}

	[Fact]
	public void UnknownSupportCodeShowsTheError()
	{
		using (Play play = Page(487, 291))
		{
			// An unknown code shows the error and adds no present.
			EnterCode(play, "NOSUCH");
			Assert.True(play.Drawn("GUIs/title/txt/cscode_error"));
			Assert.Empty(UserDataCtrl.xtraPresents);
		}
	}

	[Fact]
	public void PurchaseHistoryListsWhatTheServerRecordedAndCopiesItsCode()
	{
		using (Play play = Page(0, 0))
		{
			// A paid store purchase of the catalogue's first pack; log/credit answers its code.
			string sku = File.ReadLines(play.stage.phone.catalogue).Where(l => !l.StartsWith("#")).Skip(1).First().Split('*')[0];
			// payNext makes the phone approve the next purchase, which is this one.
			play.stage.phone.payNext = true;
			NativeAPI.PurchaseCheese(sku);
			// The purchase record arrives some frames later, so the test waits up to 30 frames for
			// it.
			play.Until(() => UserDataCtrl.PurchaseHistory.Count > 0, 30);
			PurchaseRecord rec = UserDataCtrl.PurchaseHistory[0];
			Assert.Equal(13, rec.server_item_id);
			Open(play, 320, 497);
			Assert.Equal(PAGE_INDEX.PURCHASE, TitleSceneCtrl.currentPage);
			Assert.True(play.Drawn(rec.code));
			// The code's label begins on its frame.
			Rect frame = GUI.lastFrame.Single(d => d.what.EndsWith("etc_buy_history_waku")).screen;
			Assert.True(frame.Contains(GUI.lastFrame.Single(d => d.kind == "label" && d.what.Contains(rec.code)).screen.position));
			Assert.True(play.Drawn(LangSupport.lang_strings[26]));
			// The tap copies the record's code to the clipboard.
			play.Tap(320, 395);
			Assert.Equal(rec.code, play.stage.phone.clipboard);
		}
	}

	// Back from a cleared event (MAP_EVENT EVENT_CLEAR) whose reward is 3 cheese.
	static Play EventCleared(string uuid)
	{
		// The caller's uuid is kept for both runs, so the second claim comes from the same device
		// as the first.
		return Play.Title(() =>
		{
			PlayerPrefs.SetInt("MAP_EVENT", (int)MAP_EVENT.EVENT_CLEAR);
			PlayerPrefs.SetString("EVENT_DATA_SAVE", "1*3*0*" + (int)SERVER_ITEM.CHEESE_1);
			PlayerPrefs.SetInt("EVENT_CLEAR_1_0", 1);
			PlayerPrefs.SetString("SNSUUID", uuid);
		});
	}

	[Fact]
	public void EventRewardIsGivenTheFirstTimeOnly()
	{
		string uuid = Guid.NewGuid().ToString();
		using (Play play = EventCleared(uuid))
		{
			Assert.Equal(PAGE_INDEX.EVENT_FINISHED, TitleSceneCtrl.currentPage);
			play.Frames(10);
			Assert.Equal(3, UserDataCtrl.getCheese());
			Assert.True(play.Drawn("GUIs/clear/text_cheese"));
			play.Frames(150);
			// The 150 frames before this tap let the reward screen settle.
			TapOn(play, "GUIs/title/buttons/ok_btn");
			play.Idle();
			Assert.Equal(PAGE_INDEX.SELECT_AREA, TitleSceneCtrl.currentPage);
			// Leaving the finished event clears game_event, and the map's area page follows.
			Assert.Null(UserDataCtrl.game_event);
		}
		using (Play play = EventCleared(uuid))
		{
			play.Frames(10);
			// The same device clearing the same event again is given nothing, and the no-item text
			// is drawn.
			Assert.Equal(0, UserDataCtrl.getCheese());
			Assert.True(play.Drawn("GUIs/event/event_noitem_text02"));
		}
	}

	[Fact]
	public void AreaClearGivesItsCheeseOnceADay()
	{
		using (Play play = Play.Title(() => PlayerPrefs.SetInt("MAP_EVENT", (int)MAP_EVENT.BOSS_CLEAR)))
		{
			Assert.Equal(PAGE_INDEX.AREA_CLEAR, TitleSceneCtrl.currentPage);
			// The boss clear adds exactly stageClearCheese to a new save.
			Assert.Equal(UserDataCtrl.stageClearCheese, UserDataCtrl.getCheese());
			Assert.True(play.Drawn("GUIs/clear/text_cheese"));
			// Back from the same area's boss again today: no page, no cheese.
			PlayerPrefs.SetInt("MAP_EVENT", (int)MAP_EVENT.BOSS_CLEAR);
			// The Title scene is reloaded in the same run, without resetting the statics, with the
			// same boss clear set.
			Runtime.LoadScene("Title");
			play.Idle();
			Assert.NotEqual(PAGE_INDEX.AREA_CLEAR, TitleSceneCtrl.currentPage);
			Assert.Equal(UserDataCtrl.stageClearCheese, UserDataCtrl.getCheese());
		}
	}
}
