/*
 * Runs the before_title scene in a fresh Play engine per run, nulling the game's static
 * controllers and writing a device id to PlayerPrefs before stepping frames until the start page
 * is IDLE. Open taps and waits for a page to settle. MyCode and Enter walk the invite menu and
 * return what the game writes back to SNSMYCODE and SNSCODERESULT. Tests that need a second run
 * pass the same device id again, so that run reads what the first one left; the friend-code test
 * adds a Guid to its ids so that each test run starts without invite records from earlier ones.
 */
using System;
using UnityEngine;
using Xunit;

// The first screens (before_title): start, back key, Facebook banner, invite codes; and the
// server and phone calls on start and pause.
public class BeforeTitleTests
{
	// The start page, idle, for a save with this device id (own ids keep the server's invite records apart).
	static Play Start(string uuid, Action save = null)
	{
		Play play = new Play("before_title");
		ServerControl.inst = null; UserDataCtrl.runDate = null; // a new run: the last run's objects went with its engine
		// Cleared so that Idle waits for this scene's controller instead of returning at once on
		// the one left from the last run.
		BeforeTitleCtrl.inst = null;
		// Written, like the save hook below, before Idle steps any frame.
		PlayerPrefs.SetString("SNSUUID", uuid);
		// The hook changes the save or the statics, such as the tutorial phase, the Facebook login
		// or the invite flag, before the page settles.
		if (save != null) save();
		Idle(play);
		return play;
	}

	/// <summary>
	/// Play.Until fails the test if no controller exists and reports IDLE within 300 frames.
	/// </summary>
	static void Idle(Play play) { play.Until(() => BeforeTitleCtrl.inst != null && BeforeTitleCtrl.inst.state == PAGE_STATE.IDLE, 300); }

	static void Open(Play play, float x, float y, BF_PAGE_INDEX page)
	{
		play.Tap(x, y);
		// The next tap must not come before the page has settled, so both the page and IDLE are
		// awaited; a tap that misses its button fails here at the frame limit.
		play.Until(() => BeforeTitleCtrl.currentPage == page && BeforeTitleCtrl.inst.state == PAGE_STATE.IDLE, 300);
	}

	static string MyCode(Play play)
	{
		// The start page to ITEM_CODE, then ITEM_CODE to MY_CODE.
		Open(play, 164, 903, BF_PAGE_INDEX.ITEM_CODE);
		Open(play, 320, 389, BF_PAGE_INDEX.MY_CODE);
		// The copy button is drawn only once the fetched code has arrived, so waiting for it makes
		// SNSMYCODE ready to read.
		play.Until(() => play.Drawn("copy_code_btn"));
		return PlayerPrefs.GetString("SNSMYCODE");
	}

	// From the invite menu, enters the code and waits for the result page; returns SNSCODERESULT.
	static int Enter(Play play, string code)
	{
		Open(play, 320, 559, BF_PAGE_INDEX.INPUT_CODE);
		Input.Type(Runtime.frame, code);
		// One frame for the typed text to reach the field before the send tap.
		play.Frames(1);
		play.Tap(320, 700);
		play.Until(() => BeforeTitleCtrl.currentPage == BF_PAGE_INDEX.INPUT_RESULT && BeforeTitleCtrl.inst.state == PAGE_STATE.IDLE, 300);
		// As the tests below show, 1 means accepted, 2 means the same device entered this code
		// before, and -1 means the code is unknown.
		return PlayerPrefs.GetInt("SNSCODERESULT");
	}

	/// <summary>
	/// Tests compare this count before and after, so hero presents already in the list do not
	/// affect the result.
	/// </summary>
	static int HeroPresents() { return UserDataCtrl.xtraPresents.FindAll(p => p.type == PRESENT_XTRA.HERO && p.id == 30 && p.count == 1).Count; }

	[Fact]
	public void NewPlayerGoesToTheFirstStoryOthersToTheTitle()
	{
		// Built by hand rather than through Start, so no device id and no save hook are applied
		// and the new save's defaults hold.
		using (Play play = new Play("before_title"))
		{
			ServerControl.inst = null;
			BeforeTitleCtrl.inst = null;
			play.Tap(320, 600); // still loading: not counted
			Idle(play);
			// The tap made during loading left the scene where it was.
			Assert.Equal("before_title", Runtime.loadedScene);
			play.Tap(320, 600);
			play.Until(() => Runtime.loadedScene != "before_title", 200);
			Assert.Equal("Story", Runtime.loadedScene);
			Assert.Equal(1, UserDataCtrl.tutorialPhase);
			Assert.Equal("Kyoto", UserDataCtrl.current_subarea);
			Assert.Equal(0, UserDataCtrl.current_stage);
			// SVAR_gotopage names the scene the story goes to when it ends, so the new player goes
			// from the story straight into a battle.
			Assert.Equal("game", PlayerPrefs.GetString("SVAR_gotopage"));
		}
		// A tutorial phase of 99 marks a player past the tutorial, so the same tap leads to Title.
		using (Play play = Start("bt-b1", () => UserDataCtrl.tutorialPhase = 99))
		{
			play.Tap(320, 600);
			play.Until(() => Runtime.loadedScene != "before_title", 200);
			Assert.Equal("Title", Runtime.loadedScene);
		}
	}

	[Fact]
	public void BackKeyAsksToExitOnTheStartPageAndGoesBackElsewhere()
	{
		using (Play play = Start("bt-b2"))
		{
			play.Key(KeyCode.Escape);
			Assert.Equal(1, play.stage.phone.exitAsked);
			Open(play, 164, 903, BF_PAGE_INDEX.ITEM_CODE);
			Open(play, 320, 389, BF_PAGE_INDEX.MY_CODE);
			// On the pages after the start page, Escape goes back one page at a time; exitAsked
			// still reads 1 afterwards, so no exit is asked on those pages.
			play.Key(KeyCode.Escape);
			play.Until(() => BeforeTitleCtrl.currentPage == BF_PAGE_INDEX.ITEM_CODE && BeforeTitleCtrl.inst.state == PAGE_STATE.IDLE);
			play.Key(KeyCode.Escape);
			play.Until(() => BeforeTitleCtrl.currentPage == BF_PAGE_INDEX.START);
			Assert.Equal(1, play.stage.phone.exitAsked);
		}
	}

	[Fact]
	public void FacebookLoginIsAnsweredNotSignedInAndLogoutClearsTheLogin()
	{
		using (Play play = Start("bt-b3"))
		{
			// Without a login, the tap ends with no connection, no server dialog and no loading
			// indicator.
			play.Tap(476, 903);
			play.Frames(3);
			Assert.False(UserDataCtrl.fb_connected);
			Assert.False(ServerControl.isDialog);
			Assert.False(play.stage.phone.loading);
		}
		// The same device, now with a login set in the save: the same button logs out, which
		// clears the id and changes the drawn button.
		using (Play play = Start("bt-b3", () => { UserDataCtrl.fb_connected = true; UserDataCtrl.fb_login_id = "12345"; }))
		{
			Assert.True(play.Drawn("fb_logout_cpn"));
			play.Tap(476, 903);
			Assert.False(UserDataCtrl.fb_connected);
			Assert.Equal("", UserDataCtrl.fb_login_id);
			Assert.True(play.Drawn("fb_login_cpn"));
		}
	}

	[Fact]
	public void InviteMenuOpensBothPagesAndHidesEnterCodeOnceEntered()
	{
		using (Play play = Start("bt-b4"))
		{
			Open(play, 164, 903, BF_PAGE_INDEX.ITEM_CODE);
			Open(play, 320, 389, BF_PAGE_INDEX.MY_CODE);
			// This tap returns from MY_CODE to the invite menu.
			Open(play, 52, 52, BF_PAGE_INDEX.ITEM_CODE);
			Open(play, 320, 559, BF_PAGE_INDEX.INPUT_CODE);
		}
		// With a code already entered, only the "my code" button is drawn.
		using (Play play = Start("bt-b4", () => UserDataCtrl.invite_code_entered = 1))
		{
			Open(play, 164, 903, BF_PAGE_INDEX.ITEM_CODE);
			Assert.True(play.Drawn("open_mycode_btn"));
			Assert.False(play.Drawn("open_inputcode_btn"));
		}
	}

	[Fact]
	public void MyCodeIsFetchedShownCopiedAndShared()
	{
		using (Play play = Start("bt-b5"))
		{
			Open(play, 164, 903, BF_PAGE_INDEX.ITEM_CODE);
			// Tapped without Open, because the page opens before its code arrives and the state in
			// between is checked.
			play.Tap(320, 389);
			play.Until(() => BeforeTitleCtrl.currentPage == BF_PAGE_INDEX.MY_CODE);
			Assert.True(play.Drawn("area_text_bg"));
			Assert.False(play.Drawn("copy_code_btn")); // no code yet
			play.Until(() => BeforeTitleCtrl.inst.state == PAGE_STATE.IDLE && play.Drawn("copy_code_btn"));
			string code = PlayerPrefs.GetString("SNSMYCODE");
			Assert.StartsWith("F", code);
			Assert.True(play.Drawn(code));
			// Copying puts the code on the clipboard and opens a popup that must be closed before
			// the share taps below.
			play.Tap(320, 581);
			Assert.Equal(code, play.stage.phone.clipboard);
			Assert.True(BeforeTitleCtrl.inst.isDialog);
			Assert.True(play.Drawn("code_copy_popup"));
			play.Frames(15); // the dialog slides in
			play.Tap(320, 613);
			play.Until(() => !BeforeTitleCtrl.inst.isDialog, 60);
			play.Tap(262, 658);
			play.Tap(378, 658);
			play.Tap(320, 812);
			play.Tap(320, 883);
			// Each of the four share taps opens one URL, and the first opens a mail link.
			Assert.Equal(4, Application.openedURLs.Count);
			Assert.StartsWith("mailto:", Application.openedURLs[0]);
			Assert.Equal(-1, UserDataCtrl.review_send);
		}
	}

	[Fact]
	public void FriendsCodeGivesTheHeroOnceAndIsRefusedWhenRepeatedOwnOrUnknown()
	{
		// Both ids are new on each run, so neither device has an invite record from an earlier
		// run.
		string me = "bt-b6-" + Guid.NewGuid(), friendCode;
		// The friend's code is fetched in its own run, which is disposed before this device
		// starts.
		using (Play play = Start("bt-b6-friend-" + Guid.NewGuid())) friendCode = MyCode(play);
		using (Play play = Start(me))
		{
			int heroes = HeroPresents();
			Open(play, 164, 903, BF_PAGE_INDEX.ITEM_CODE);
			// An accepted code adds exactly one hero present and marks the code as entered.
			Assert.Equal(1, Enter(play, friendCode));
			Assert.Equal(heroes + 1, HeroPresents());
			Assert.Equal(1, UserDataCtrl.invite_code_entered);
			Assert.True(play.Drawn("input_code_success_txt"));
		}
		using (Play play = Start(me))
		{
			int heroes = HeroPresents();
			Open(play, 164, 903, BF_PAGE_INDEX.ITEM_CODE);
			// In this run invite_code_entered reads 0, so the enter page is offered again, and the
			// repeat is refused with 2.
			Assert.Equal(2, Enter(play, friendCode)); // the same device again
			Assert.True(play.Drawn("input_code_fail_txt"));
			// This tap returns from the result page to the invite menu.
			Open(play, 320, 427, BF_PAGE_INDEX.ITEM_CODE);
			Assert.Equal(-1, Enter(play, "NOSUCHCODE"));
			Assert.True(play.Drawn("input_code_no_exist"));
			// Neither refusal gave a hero.
			Assert.Equal(heroes, HeroPresents());
			Assert.Equal(0, UserDataCtrl.invite_code_entered);
		}
	}

	[Fact]
	public void AnEmptyCodeIsNotSent()
	{
		using (Play play = Start("bt-b6e"))
		{
			Open(play, 164, 903, BF_PAGE_INDEX.ITEM_CODE);
			Open(play, 320, 559, BF_PAGE_INDEX.INPUT_CODE);
			// Sent with nothing typed: the page does not change, and SNSCODERESULT keeps the
			// default it is read with.
			play.Tap(320, 700);
			play.Frames(10);
			Assert.Equal(BF_PAGE_INDEX.INPUT_CODE, BeforeTitleCtrl.currentPage);
			Assert.Equal(0, PlayerPrefs.GetInt("SNSCODERESULT", 0));
		}
	}

	[Fact]
	public void StartChecksTheVersionPauseSchedulesNotificationsAndEnergyTicks()
	{
		// Set to false first, so that the assert below shows the version answer set it.
		UserDataCtrl.hasInviteCode = false;
		// A second start of the day: the day's server calls are made again.
		using (Play play = Start("bt-x1", () => { PlayerPrefs.SetInt("ENERGY", 0); PlayerPrefs.SetString("LOGIN_DATE", DateTime.Now.ToString("yyyyMMdd")); }))
		{
			Assert.True(UserDataCtrl.hasInviteCode); // the version answer's invite_flag
			Assert.True(ServerControl.versionIsLeast && ServerControl.versionIsBest);
			int timer = UserDataCtrl.energy_timer_second;
			play.Frames(90);
			// 90 frames move the energy timer by 2 to 4 seconds; the check uses a range rather
			// than an exact number.
			Assert.InRange(UserDataCtrl.energy_timer_second - timer, 2, 4);
			// The pause message goes directly to the server controller; two frames let it schedule
			// the notifications.
			GameObject.Find("server_controller").SendMessage("OnApplicationPause", true);
			play.Frames(2);
			// Index 4 holds each notification's kind: 1 is the energy notification (cancelled on
			// return below), and 2 is the other one.
			Assert.Equal(new object[] { 1, 2 }, play.stage.phone.notifications.ConvertAll(n => n[4]).ToArray());
			// Going to the background also saves the energy timer.
			Assert.Equal(UserDataCtrl.energy_timer_second, PlayerPrefs.GetInt("ENERGY_TIMER"));
			play.stage.phone.notifications.Clear();
			UserDataCtrl.notice_on = false;
			GameObject.Find("server_controller").SendMessage("OnApplicationPause", true);
			play.Frames(2);
			// With notices off, a pause schedules nothing.
			Assert.Empty(play.stage.phone.notifications);
			UserDataCtrl.notice_on = true;
			GameObject.Find("server_controller").SendMessage("OnApplicationPause", true);
			// Paused and resumed at once; returning cancels only the energy notification.
			GameObject.Find("server_controller").SendMessage("OnApplicationPause", false);
			play.Until(() => play.stage.phone.notifications.Count == 1, 60); // back: the energy one is cancelled
			Assert.Equal(2, play.stage.phone.notifications[0][4]);
		}
	}

	[Fact]
	public void ANewerVersionOnTheServerOffersTheUpdateAndTheAccessIsLogged()
	{
		// Stage.server outlives this test's engine, so the finally block puts the version back for
		// the tests that follow.
		try
		{
			using (Play play = Start("bt-update", () => Stage.server.latest = "2.2.0"))
			{
				Assert.Contains("/api/log/access", Stage.server.requests);
				Assert.True(ServerControl.versionIsLeast);
				// The installed version still meets the minimum but is not the newest, so the
				// update is offered and not forced.
				Assert.False(ServerControl.versionIsBest);
				play.Until(() => play.Drawn("found_new_version_msg") && play.Drawn("title/buttons/ok_btn"));
				play.Frames(60);
				// The OK button is found by its drawn rectangle after 60 frames, once the dialog
				// has stopped moving.
				GUIDraw ok = GUI.lastFrame.Find(d => d.what.EndsWith("title/buttons/ok_btn"));
				play.Tap(ok.screen.center.x, ok.screen.center.y);
				// The OK tap opens exactly one URL.
				Assert.Single(Application.openedURLs);
			}
		}
		finally { Stage.server.latest = "2.1.0"; }
	}
}
