/*
 * Drives the title scene through the test harness's Play object: it steps frames, taps screen
 * points, types text and sends keys, then checks saved PlayerPrefs, static state on the scene
 * controllers, and the textures GUI drew in its last frame. Most tests either open a first-run
 * title with new Play("Title") or use Play.Title, optionally with an action that seeds the save.
 * They then reach a page and wait on On, which needs both the page and an IDLE state. StagePage,
 * Hero, NoHeroes, TapOn, OpenEvents and TimeShown are shared by several tests. Statics such as
 * UserDataCtrl's fields and HeroInventory.inst carry over between tests, so tests that add heroes
 * empty the inventory again in a finally block.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The title and its map, stage, helper and set-up pages, behind its binary check (the title asks to quit at the end of its set-up;
// the tests step frames on after that request).
public class TitleTests
{
	[Fact]
	public void TheTitlesBinaryCheckAsksTheEngineToQuit()
	{
		using (Play play = new Play("Title"))
		{
			// The quit request must not be set before any frame runs; Until then steps frames
			// until it is, and the scene must still be Title afterwards.
			Assert.False(Runtime.quitRequested);
			play.Until(() => Runtime.quitRequested);
			Assert.Equal("Title", Runtime.loadedScene);
		}
	}

	[Fact]
	public void NicknameIsStrippedWithAHintThenSavedAndTheLoginBonusGoesToThePresents()
	{
		using (Play play = new Play("Title"))
		{
			play.Until(() => play.Drawn("nickname/nickname_reg_text01"));
			// Thirty frames pass before the tap here, as after most waits in this file, so the
			// page has time before it is touched.
			play.Frames(30);
			play.Tap(320, 698);
			play.Frames(30);
			// A tap before any name is typed must not finish registration.
			Assert.False(play.Drawn("nickname_reg_done"));
			// The '#' is not allowed: the hint must show, and the drawn name keeps the letters and
			// the space, so "ab#c d" becomes "abc d".
			Input.Type(Runtime.frame, "ab#c d");
			play.Frames(2);
			Assert.True(play.Drawn("nickname/error_alphabet"));
			Assert.Contains(GUI.lastFrame, d => d.what == "\"abc d\"");
			play.Tap(320, 698);
			play.Until(() => play.Drawn("nickname_reg_done"));
			play.Frames(30);
			play.Tap(320, 698);
			// The stripped name is what gets saved under NICKNAME.
			play.Until(() => PlayerPrefs.GetString("NICKNAME", "") == "abc d");
			int presents = UserDataCtrl.xtraPresents.Count;
			play.TakeLoginBonus();
			Assert.Equal(presents + 1, UserDataCtrl.xtraPresents.Count);
			// The new present's string form must be inside the XTRA_PRESENTS pref, so the bonus is
			// saved and not only held in memory.
			Assert.Contains(UserDataCtrl.xtraPresents.Last().MakeString(), PlayerPrefs.GetString("XTRA_PRESENTS", ""));
			// A second title load in the same Play must not offer the bonus again: no LoginBonus
			// instance after 150 frames and the same present count.
			Runtime.LoadScene("Title");
			play.Frames(150);
			Assert.Null(LoginBonus.inst);
			Assert.Equal(presents + 1, UserDataCtrl.xtraPresents.Count);
		}
	}

	// A friend's invite code: another device's own code, shown on its before_title code page.
	static string FriendsCode()
	{
		using (Play play = new Play("before_title"))
		{
			// Both singletons are cleared so the before_title scene builds new ones rather than
			// reusing another test's.
			ServerControl.inst = null; BeforeTitleCtrl.inst = null;
			// A new random SNSUUID gives this device an identity of its own, so its code differs
			// from the one the next test uses.
			PlayerPrefs.SetString("SNSUUID", "title-friend-" + System.Guid.NewGuid());
			play.Until(() => BeforeTitleCtrl.inst != null && BeforeTitleCtrl.inst.state == PAGE_STATE.IDLE);
			play.Tap(164, 903);
			play.Until(() => BeforeTitleCtrl.currentPage == BF_PAGE_INDEX.ITEM_CODE && BeforeTitleCtrl.inst.state == PAGE_STATE.IDLE);
			play.Tap(320, 389);
			play.Until(() => play.Drawn("copy_code_btn"));
			return PlayerPrefs.GetString("SNSMYCODE");
		}
	}

	[Fact]
	public void AFriendsInviteCodeWithTheNicknameGivesAHeroPresent()
	{
		// The friend's code comes from its own Play, which is disposed before this title starts.
		string code = FriendsCode();
		using (Play play = new Play())
		{
			ServerControl.inst = null;
			// This device also gets a fresh identity, so it is not entering its own code.
			PlayerPrefs.SetString("SNSUUID", "title-" + System.Guid.NewGuid());
			Runtime.LoadScene("Title");
			play.Until(() => play.Drawn("nickname/invite_ID"));
			play.Frames(30);
			int presents = UserDataCtrl.xtraPresents.Count;
			Input.Type(Runtime.frame, "abc");
			// The code is typed one frame after the nickname.
			Input.Type(Runtime.frame + 1, code, 1);
			play.Frames(2);
			play.Tap(320, 698);
			play.Until(() => play.Drawn("nickname_reg_done"));
			Assert.True(play.Drawn("input_code_success_txt"));
			Assert.Equal(presents + 1, UserDataCtrl.xtraPresents.Count);
			Assert.Equal(PRESENT_XTRA.HERO, UserDataCtrl.xtraPresents.Last().type);
			// Exactly one hero present is added and the entered-code flag is 1.
			Assert.Equal(1, UserDataCtrl.invite_code_entered);
		}
	}

	[Fact]
	public void TabsChangePagesAndBackReturns()
	{
		using (Play play = Play.Title())
		{
			play.Tap(192, 900);
			play.Until(() => On(PAGE_INDEX.MOUSE));
			play.Tap(320, 900);
			play.Until(() => On(PAGE_INDEX.SHOP));
			// Escape goes back to the page before, MOUSE, not to the map.
			play.Key(KeyCode.Escape);
			play.Until(() => On(PAGE_INDEX.MOUSE));
			play.Tap(77, 45);
			play.Until(() => On(PAGE_INDEX.SELECT_AREA));
		}
	}

	[Fact]
	public void TabsAreLockedInTutorialPhasesAndDialogs()
	{
		// With TUTORIAL_PHASE at 20, a tab tap leaves the map page unchanged.
		using (Play play = Play.Title(() => PlayerPrefs.SetInt("TUTORIAL_PHASE", 20)))
		{
			play.Tap(320, 900);
			play.Frames(30);
			Assert.Equal(PAGE_INDEX.SELECT_AREA, TitleSceneCtrl.currentPage);
		}
		using (Play play = new Play("Title"))
		{
			// On a first-run title the nickname dialog is open, and it blocks the tab as well.
			play.Until(() => NicknameDialog.inst != null && On(PAGE_INDEX.SELECT_AREA));
			play.Tap(320, 900);
			play.Frames(30);
			Assert.Equal(PAGE_INDEX.SELECT_AREA, TitleSceneCtrl.currentPage);
		}
	}

	// Taps the middle of the first drawn texture whose name holds the given part.
	static void TapOn(Play play, string what)
	{
		// First throws when no drawn texture matches, so a missing button fails the test here. For
		// example, a rect at x 100 with width 40 is tapped at x 120.
		Rect r = GUI.lastFrame.First(d => d.what.Contains(what)).screen;
		play.Tap(r.x + r.width / 2, r.y + r.height / 2);
	}

	[Fact]
	public void TheMapZoomsIntoJapanAndKyotoOpensItsStages()
	{
		using (Play play = Play.Title())
		{
			// Tapping Japan's label only zooms the map; the page is still SELECT_AREA until a
			// sub-area is tapped.
			play.TapWorld("map/Japan/obj/mark/cont/label_Japan");
			Assert.Equal(PAGE_INDEX.SELECT_AREA, TitleSceneCtrl.currentPage);
			play.TapWorld("Kyoto");
			play.Until(() => On(PAGE_INDEX.SELECT_STAGE));
			Assert.Equal("Kyoto", UserDataCtrl.current_subarea);
			Assert.Equal(0, UserDataCtrl.current_area_no);
		}
	}

	/// <summary>
	/// The IDLE check keeps a wait from ending while the page is still changing, so the next tap
	/// lands on a settled page.
	/// </summary>
	static bool On(PAGE_INDEX page) { return TitleSceneCtrl.currentPage == page && TitleSceneCtrl.inst.state == PAGE_STATE.IDLE; }

	[Fact]
	public void EnergyBarCountsDownAndHoldingTheRankBadgeShowsTheNextRank()
	{
		using (Play play = Play.Title(() => {
			PlayerPrefs.SetInt("ENERGY", 3);
			PlayerPrefs.SetInt("ENERGY_TIMER", 425);
			PlayerPrefs.SetString("LAST_ONLINE", System.DateTime.Now.Ticks.ToString());
		}))
		{
			Assert.True(play.Drawn("title/txt/TimeTxt"));
			Assert.Equal(3, UserDataCtrl.getEnergy());
			// the countdown from the saved timer (55 s left of 480) less the seconds the title ticked
			int shown = TimeShown(), ticked = UserDataCtrl.energy_timer_second - 425;
			// The title may already have ticked a few seconds. With 2 ticked, the saved 425 has
			// become 427 and the bar must show 53.
			Assert.InRange(ticked, 0, 5);
			Assert.Equal(55 - ticked, shown);
			// Sixty frames are expected to take exactly two seconds off the countdown.
			play.Frames(60);
			Assert.Equal(shown - 2, TimeShown());
			Assert.False(play.Drawn("next_rank"));
			// A drag whose start and end points are the same, held over ten frames, acts as a
			// press and hold; the badge shows during the hold and is gone after release.
			Input.Drag(Runtime.frame, new Vector2(60, 810), new Vector2(60, 810), 10);
			play.Frames(5);
			Assert.True(play.Drawn("title/backgrounds/next_rank"));
			play.Frames(10);
			Assert.False(play.Drawn("next_rank"));
		}
	}

	// The countdown's "m:ss" in seconds, read from the number glyphs drawn right of the time text.
	static int TimeShown()
	{
		// Only number glyphs at x 532 or more and above y 130 are read. Glyph 11 becomes the
		// colon, and Substring(19) drops the 19-character "GUIs/title/numbers/" prefix. Glyphs 0,
		// 11, 5, 3 give "0:53", which is 53 seconds.
		string t = string.Concat(GUI.lastFrame.Where(d => d.what.StartsWith("GUIs/title/numbers/") && d.screen.x >= 532 && d.screen.y < 130)
			.Select(d => d.what == "GUIs/title/numbers/11" ? ":" : d.what.Substring(19)));
		string[] p = t.Split(':');
		// With no colon drawn, p[1] does not exist and the test fails here.
		return int.Parse(p[0]) * 60 + int.Parse(p[1]);
	}

	[Fact]
	public void AReturnFromBattleActsOnItsMapEvent()
	{
		// The map event acts on the current area, so Kyoto is set before each title load below.
		UserDataCtrl.current_area_no = 0; UserDataCtrl.current_subarea_no = 0; UserDataCtrl.current_subarea = "Kyoto";
		using (Play play = Play.Title(() => PlayerPrefs.SetInt("MAP_EVENT", (int)MAP_EVENT.STAGE_CLEAR)))
			play.Until(() => On(PAGE_INDEX.SELECT_STAGE));
		using (Play play = Play.Title(() => PlayerPrefs.SetInt("MAP_EVENT", (int)MAP_EVENT.POWERUP)))
			play.Until(() => On(PAGE_INDEX.MOUSE_POWERUP));
		// with the day's cheese taken, a boss clear moves the map on to the next sub-area
		using (Play play = Play.Title(() => { UserDataCtrl.FreeCheeseCanGet("Kyoto", true); MapCtrl.current_area_idx = 0; PlayerPrefs.SetInt("MAP_EVENT", (int)MAP_EVENT.BOSS_CLEAR); }))
			play.Until(() => MapCtrl.current_area_idx == 1);
		// The cheese was taken in the load before, so this boss clear shows the area-clear page. A
		// second BOSS_CLEAR in the same Play then ends on the area map.
		using (Play play = Play.Title(() => PlayerPrefs.SetInt("MAP_EVENT", (int)MAP_EVENT.BOSS_CLEAR)))
		{
			play.Until(() => On(PAGE_INDEX.AREA_CLEAR));
			Assert.False(UserDataCtrl.FreeCheeseCanGet("Kyoto", false));
			PlayerPrefs.SetInt("MAP_EVENT", (int)MAP_EVENT.BOSS_CLEAR);
			Runtime.LoadScene("Title");
			play.Frames(90);
			Assert.Equal(PAGE_INDEX.SELECT_AREA, TitleSceneCtrl.currentPage);
		}
		using (Play play = new Play())
		{
			// With stage 2 cleared and the tutorial phase at 99, the map is expected to settle in
			// country view on the first country.
			PlayerPrefs.SetInt("LastClearedStage", 2);
			PlayerPrefs.SetInt("USER_STAGE", 2);
			PlayerPrefs.SetInt("TUTORIAL_PHASE", 99);
			Runtime.LoadScene("Title");
			play.Until(() => Runtime.quitRequested);
			play.Frames(30);
			Assert.Equal(MAP_STATE.COUNTRY, MapCtrl.inst.current_state);
			Assert.Equal(0, MapCtrl.current_country_idx);
		}
	}

	// The stage page of Kyoto after a return from battle, with its first stages cleared; after the
	// first clear the player's marker walks to the next stage and saves it.
	static Play StagePage(int cleared = 1)
	{
		UserDataCtrl.current_area_no = 0; UserDataCtrl.current_subarea_no = 0;
		Play play = Play.Title(() => {
			// Marks stages 0 to cleared-1 of Kyoto as cleared. With 2, that is STAGE_Kyoto0 and
			// STAGE_Kyoto1.
			for (int i = 0; i < cleared; i++) PlayerPrefs.SetInt("STAGE_Kyoto" + i, 1);
			PlayerPrefs.SetInt("MAP_EVENT", (int)MAP_EVENT.STAGE_CLEAR);
		});
		play.Until(() => On(PAGE_INDEX.SELECT_STAGE));
		// Only when exactly one stage is cleared does it wait for the saved user stage to reach 1,
		// passing 900 as Until's second argument. The caller owns the returned Play and disposes
		// it.
		if (cleared == 1) play.Until(() => UserDataCtrl.loadUserStage() == 1, 900);
		return play;
	}

	// A hero of the save with the given motivation (as a battle leaves it).
	static void Hero(MOTIVATION m, int data = 0, int level = 9)
	{
		HeroUnit h = new HeroUnit();
		// update is called after the fields are set and before the hero is added.
		h.data_idx = data; h.level = level; h.amount = 1; h.cMotivation = m;
		h.update();
		HeroInventory.inst.addHero(h, true);
	}

	/// <summary>
	/// Clears the list and saves it, so the inventory and the save agree.
	/// </summary>
	static void NoHeroes() { HeroInventory.inst.ClearList(); UserDataCtrl.saveHeroInventory(); }

	[Fact]
	public void AStageOpensOnlyAfterTheOneBeforeIsCleared()
	{
		// With nothing cleared, the tapped stage stays shut and the page does not change.
		using (Play play = StagePage(0))
		{
			play.Tap(420, 300);
			play.Frames(30);
			Assert.Equal(PAGE_INDEX.SELECT_STAGE, TitleSceneCtrl.currentPage);
		}
		using (Play play = StagePage())
		{
			play.Tap(420, 300);
			play.Until(() => On(PAGE_INDEX.SELECT_HERO));
			// The same tap after one clear opens stage 1, which is not the boss.
			Assert.Equal(1, UserDataCtrl.current_stage);
			Assert.False(UserDataCtrl.isBossStage);
		}
	}

	[Fact]
	public void ATiredHeroIsFedForTenCheeseOrTheCheeseShopIsOffered()
	{
		try
		{
			using (Play play = StagePage())
			{
				NoHeroes();
				Hero(MOTIVATION.TIRED);
				// Fifteen cheese pays for one feeding of ten and leaves five.
				PlayerPrefs.SetInt("CHEESE", 15);
				play.Tap(420, 300);
				play.Until(() => On(PAGE_INDEX.SELECT_HERO));
				play.Tap(320, 358);
				play.Until(() => play.Drawn("txt/feed_cheese"));
				play.Frames(30);
				play.Tap(372, 613);
				play.Until(() => On(PAGE_INDEX.SETUP));
				Assert.Equal(5, UserDataCtrl.getCheese());
				Assert.Equal(MOTIVATION.GENKI, HeroInventory.inst.getSelectedHero().cMotivation);
				// The hero is made tired again so the second feeding finds only five cheese and
				// offers the shop instead.
				HeroInventory.inst.saveHeroMotivation(0, MOTIVATION.TIRED);
				play.Tap(77, 45);
				play.Until(() => On(PAGE_INDEX.SELECT_HERO));
				play.Tap(320, 358);
				play.Until(() => play.Drawn("txt/feed_cheese"));
				play.Frames(30);
				play.Tap(372, 613);
				play.Until(() => play.Drawn("txt/go_to_cheese_shop"));
				play.Frames(30);
				play.Tap(320, 613);
				play.Until(() => On(PAGE_INDEX.CHEESE_SHOP));
				// Going to the shop must not spend the remaining five cheese.
				Assert.Equal(5, UserDataCtrl.getCheese());
			}
		}
		finally { NoHeroes(); }
	}

	[Fact]
	public void HelpersOpenInMotivationOrderAndTheSortButtonStepsToLevelOrder()
	{
		try
		{
			using (Play play = StagePage())
			{
				NoHeroes();
				Hero(MOTIVATION.TIRED);
				// The second hero is awake, data 3 at level 1, against the tired level 9 hero.
				Hero(MOTIVATION.GENKI, 3, 1);
				play.Tap(420, 300);
				play.Until(() => On(PAGE_INDEX.SELECT_HERO));
				// The list first sorts by motivation; one tap on the sort button moves it to level
				// order, where level 9 comes before level 1.
				Assert.True(play.Drawn("buttons/sort_taichou_btn"));
				TapOn(play, "buttons/sort_btn");
				Assert.True(play.Drawn("buttons/sort_lv_btn"));
				play.Tap(320, 358);
				play.Until(() => play.Drawn("txt/feed_cheese")); // the tired hero now heads the list
			}
		}
		finally { NoHeroes(); }
	}

	[Fact]
	public void WithNoHeroTheHelperIsSkippedOrTheLabOpened()
	{
		using (Play play = StagePage())
		{
			NoHeroes();
			play.Tap(420, 300);
			play.Until(() => On(PAGE_INDEX.SELECT_HERO));
			// With no hero, one button opens the lab (GACHA), and after going back the other skips
			// straight to the setup.
			play.Tap(320, 628);
			play.Until(() => On(PAGE_INDEX.GACHA));
			play.Tap(77, 45);
			play.Until(() => On(PAGE_INDEX.SELECT_HERO));
			play.Tap(320, 748);
			play.Until(() => On(PAGE_INDEX.SETUP));
		}
	}

	[Fact]
	public void SettingOffSpendsTheTeamsEnergyAndLoadsTheBattle()
	{
		using (Play play = StagePage())
		{
			NoHeroes();
			play.Tap(420, 300);
			play.Until(() => On(PAGE_INDEX.SELECT_HERO));
			play.Tap(320, 748);
			play.Until(() => On(PAGE_INDEX.SETUP));
			int energy = UserDataCtrl.getEnergy();
			play.Tap(320, 780);
			play.Until(() => Runtime.loadedScene == "game");
			Assert.True(UserDataCtrl.getEnergy() < energy);
			// The -1 default makes the check fail if ENERGY was never saved, and equality shows
			// that the spent energy was written to the save.
			Assert.Equal(UserDataCtrl.getEnergy(), PlayerPrefs.GetInt("ENERGY", -1));
		}
	}

	[Fact]
	public void TooLittleEnergyOffersARefillForThirtyCheese()
	{
		using (Play play = StagePage())
		{
			NoHeroes();
			// Takes the full maximum off the energy, so setting off asks for a refill.
			UserDataCtrl.addEnergy(-UserDataCtrl.MAX_ENERGY);
			PlayerPrefs.SetInt("CHEESE", 30);
			play.Tap(420, 300);
			play.Until(() => On(PAGE_INDEX.SELECT_HERO));
			play.Tap(320, 748);
			play.Until(() => On(PAGE_INDEX.SETUP));
			play.Tap(320, 780);
			play.Until(() => play.Drawn("txt/ask_recharge_cheese"));
			play.Frames(30);
			TapOn(play, "buttons/use_cheese");
			play.Frames(60);
			Assert.Equal(UserDataCtrl.MAX_ENERGY, UserDataCtrl.getEnergy());
			// The refill fills the bar to MAX_ENERGY and spends all thirty cheese.
			Assert.Equal(0, UserDataCtrl.getCheese());
		}
	}

	[Fact]
	public void AUnitOfAColourTheStageRemovedIsWarnedAbout()
	{
		try
		{
			using (Play play = StagePage(0))
			{
				NoHeroes();
				Hero(MOTIVATION.GENKI);
				// The stage at this point opens even with nothing cleared. Setting off there warns
				// about the unit's colour, and the battle scene does not load.
				play.Tap(200, 300);
				play.Until(() => On(PAGE_INDEX.SELECT_HERO));
				play.Tap(320, 358);
				play.Until(() => On(PAGE_INDEX.SETUP));
				play.Tap(320, 780);
				play.Until(() => play.Drawn("txt/deckselect_popup_text"));
				Assert.Equal("Title", Runtime.loadedScene);
			}
		}
		finally { NoHeroes(); }
	}

	[Fact]
	public void TheDeckIsEditedFromTheSetupAndItsOkReturns()
	{
		try
		{
			using (Play play = StagePage())
			{
				NoHeroes();
				Hero(MOTIVATION.GENKI);
				play.Tap(420, 300);
				play.Until(() => On(PAGE_INDEX.SELECT_HERO));
				play.Tap(320, 358);
				play.Until(() => On(PAGE_INDEX.SETUP));
				TapOn(play, "newbuttons/deckbt");
				play.Until(() => On(PAGE_INDEX.SELECT_MOUSE));
				// OK on the deck page returns to the same setup.
				TapOn(play, "buttons/ok_btn");
				play.Until(() => On(PAGE_INDEX.SETUP));
			}
		}
		finally { NoHeroes(); }
	}

	[Fact]
	public void TheLastStageOfASubAreaLoadsTheBoss()
	{
		using (Play play = StagePage(2))
		{
			NoHeroes();
			// StagePage waits for the walk only when one stage is cleared, so with two cleared
			// this test waits here itself.
			play.Until(() => UserDataCtrl.loadUserStage() == 1, 900);
			play.Frames(30);
			play.Tap(310, 222); // the boss icon, between the two stage icons it overlaps
			play.Until(() => On(PAGE_INDEX.SELECT_HERO));
			Assert.Equal(2, UserDataCtrl.current_stage);
			// Stage 2 is the boss stage, and setting off from it loads the boss scene rather than
			// game.
			Assert.True(UserDataCtrl.isBossStage);
			play.Tap(320, 748);
			play.Until(() => On(PAGE_INDEX.SETUP));
			play.Tap(320, 780);
			play.Until(() => Runtime.loadedScene == "boss");
		}
	}

	[Fact]
	public void ClaimAllTakesEachPresentOnce()
	{
		using (Play play = Play.Title())
		{
			// Starts from an empty present list with one 30-cheese present; the invite answer
			// below adds the friend reward.
			UserDataCtrl.ClearXtraPresents();
			UserDataCtrl.AddExtraPresent(PRESENT_XTRA.CHEESE, (int)MISC_INDEX.CHEESE_30, 1, 37);
			TitleSceneCtrl.inst.getInviteNum("1");	// the server's answer: one friend entered this player's code
			int bombs = ItemInventory.inst.getItemProp(WEAPON_INDEX.MOUSE_BOMB).count, tickets = UserDataCtrl.getRareTicketCount();
			play.Tap(37, 311);
			play.Until(() => play.Drawn("ainfo/allget"));
			play.Frames(30);
			TapOn(play, "ainfo/allget");
			Assert.Equal(30, UserDataCtrl.getCheese());
			Assert.Equal(bombs + 1, ItemInventory.inst.getItemProp(WEAPON_INDEX.MOUSE_BOMB).count);
			// One claim gives the cheese and a bomb, marks present 1 as taken, and leaves the list
			// empty.
			Assert.True(UserDataCtrl.PresentGotten(1));
			Assert.Empty(UserDataCtrl.xtraPresents);
			// A second claim must change nothing: same cheese, same bombs, and only one rare
			// ticket gained across both taps.
			TapOn(play, "ainfo/allget");
			Assert.Equal(30, UserDataCtrl.getCheese());
			Assert.Equal(bombs + 1, ItemInventory.inst.getItemProp(WEAPON_INDEX.MOUSE_BOMB).count);
			Assert.Equal(tickets + 1, UserDataCtrl.getRareTicketCount());
		}
	}

	[Fact]
	public void WithNoEventDataOnTheServerTheTitleReadsItsTablesFromItsOwnResources()
	{
		using (Play play = new Play())
		{
			// The request count is noted so that only this load's requests are checked below.
			int asked = Stage.server.requests.Count;
			// Nulling the three singletons makes the title build them again, and the wait for
			// MouseInventory shows the rebuild has finished.
			ServerControl.inst = null; MouseInventory.inst = null; HeroInventory.inst = null;
			Runtime.LoadScene("Title");
			play.Until(() => Runtime.quitRequested);
			play.Until(() => MouseInventory.inst != null);
			string[] urls = Stage.server.requests.Skip(asked).ToArray();
			Assert.Contains("/event_data/droid/data2_1_0.unity3d", urls);
			Assert.Contains("/event_data/droid/data_none.unity3d", urls);
			// The cat and hero tables come from Resources, as the test's name says.
			Assert.Contains("data/cats/cats", Resources.loaded);
			Assert.Contains("data/mouses/heroes", Resources.loaded);
		}
	}

	[Fact]
	public void TheServersEventIsListedWithItsRankRange()
	{
		using (Play play = Play.Title())
		{
			Assert.True(play.Drawn("ainfo/greencir"));
			TapOn(play, "ainfo/evticon");
			play.Until(() => play.Drawn("ainfo/evt_start_btn"));
			play.Frames(30);
			Assert.Contains(GUI.lastFrame, d => d.what == "\"Cat festival\"");
			// Counts the small "9" glyphs, under 30 pixels high, drawn for the event's rank range.
			Assert.Equal(6, GUI.lastFrame.Count(d => d.what == "GUIs/title/numbers/9" && d.screen.height < 30));
		}
	}

	// The map's event list, opened from its icon and left still.
	static void OpenEvents(Play play)
	{
		// Shared by the event tests that follow.
		TapOn(play, "ainfo/evticon");
		play.Until(() => play.Drawn("ainfo/evt_start_btn"));
		play.Frames(30);
	}

	[Fact]
	public void AnEventStartedFromTheMapIsDownloadedPlayedAndItsRewardGiven()
	{
		using (Play play = Play.Title())
		{
			// The cached event file is deleted so the go button must download it again; the test
			// then checks the request and the new cache file.
			File.Delete(ServerControl.GetCacheFileName(1, 0));
			OpenEvents(play);
			TapOn(play, "ainfo/evt_start_btn");
			play.Until(() => play.Drawn("ainfo/event_btn_go"));
			play.Frames(30);
			TapOn(play, "ainfo/event_btn_go");
			play.Until(() => On(PAGE_INDEX.SELECT_EVENT_HERO));
			Assert.Contains("/event_data/droid/evt_1.unity3d", Stage.server.requests);
			Assert.True(File.Exists(ServerControl.GetCacheFileName(1, 0)));
			play.Tap(320, 748);
			play.Until(() => On(PAGE_INDEX.SETUP));
			play.Tap(320, 780);
			// The battle may take up to 900 frames to start, given as Until's second argument.
			play.Until(() => GameCtrl.inst != null && GameCtrl.inst.gameStarted, 900);
			RivalCtl cats = GameCtrl.inst.rivalctl;
			// The event's own cats, in this order, must be the ones in the battle.
			Assert.Equal(new[] { "Yokai1", "Yopparai3" }, Enumerable.Range(0, cats.getCount()).Select(i => cats.getCat(i).gobj.name));
			StageFlowTests.CatsFall(play);
			play.Frames(300);
			Input.Tap(Runtime.frame, new Vector2(210, Screen.height - 890));
			play.Until(() => On(PAGE_INDEX.EVENT_FINISHED));
			play.Until(() => play.Drawn("GUIs/event/get"));
			Assert.Contains("/api/event/clear", Stage.server.requests);
			Assert.Equal(1, UserDataCtrl.getSeedCount());
			// Clearing the event reports to the server, gives one seed, and records event 1 as
			// cleared.
			Assert.Equal(1, UserDataCtrl.GetEventCleared(1, 0));
		}
	}

	[Fact]
	public void ARankOnePlayerIsRefusedTheEventForHigherRanks()
	{
		using (Play play = Play.Title())
		{
			OpenEvents(play);
			// The second card is below the first: the list is dragged up to it, from inside the list.
			Input.Drag(Runtime.frame, new Vector2(320, Screen.height - 600), new Vector2(320, Screen.height - 150), 10);
			play.Frames(15);
			// After the drag, the last start button drawn is the second card's; the assert makes
			// sure it is on screen before the tap.
			Rect r = GUI.lastFrame.Last(d => d.what.Contains("ainfo/evt_start_btn")).screen;
			Assert.True(r.yMin >= 0 && r.yMax <= Screen.height, r.ToString());
			play.Tap(r.center.x, r.center.y);
			play.Until(() => play.Drawn("ainfo/text_event_norank"));
			// A refused player gets the no-rank text, no game event is set, and no go button is
			// shown.
			Assert.Null(UserDataCtrl.game_event);
			Assert.DoesNotContain(GUI.lastFrame, d => d.what.Contains("event_btn_go"));
		}
	}

	[Fact]
	public void AcceptingAllFriendMessagesRepliesAndTurnsEnergyIntoAPresent()
	{
		using (Play play = Play.Title())
		{
			UserDataCtrl.fbMessages.Clear();
			UserDataCtrl.xtraPresents.Clear();
			UserDataCtrl.AddFBMessage(new FBMessageDef() { reqid = "r1", btcnickname = "amy", userid = "u1", msg_type = 1 });
			// One message of each type is added, and select all then accepts both.
			UserDataCtrl.AddFBMessage(new FBMessageDef() { reqid = "r2", btcnickname = "bob", userid = "u2", msg_type = 0 });
			play.Frames(2);
			TapOn(play, "fb/friendicon");
			play.Until(() => play.Drawn("fb/agree_btn"));
			play.Frames(30);
			TapOn(play, "fb/select_all_btn");
			TapOn(play, "fb/agree_btn");
			play.Until(() => !TitleSceneCtrl.inst.isDialog);
			Assert.Empty(UserDataCtrl.fbMessages);
			// The "x" default makes the check fail if FB_MESSAGES was removed rather than saved as
			// an empty string.
			Assert.Equal("", PlayerPrefs.GetString("FB_MESSAGES", "x"));
			// Exactly one server present, id 24 with count 10, results from accepting the
			// messages.
			Assert.Single(UserDataCtrl.xtraPresents, p => p.type == PRESENT_XTRA.SERVER && p.id == 24 && p.count == 10);
		}
	}

	[Fact]
	public void AnnouncementsAreReadAndEscapeClosesTheDialogThenLeavesTheMap()
	{
		using (Play play = Play.Title())
		{
			Assert.True(play.Drawn("ainfo/bluecir"));
			play.Tap(37, 232);
			play.Until(() => play.Drawn("ainfo/shirase"));
			// Opening the notices changes the last-read mark from its "0" default, and the blue
			// dot is gone once the dialog closes.
			Assert.NotEqual("0", PlayerPrefs.GetString("MESSAGES_LAST_READ", "0"));
			play.Frames(30);
			play.Key(KeyCode.Escape);
			play.Until(() => !TitleSceneCtrl.inst.isDialog);
			Assert.False(play.Drawn("ainfo/bluecir"));
			// With no dialog open, Escape leaves the map for before_title.
			play.Key(KeyCode.Escape);
			play.Until(() => Runtime.loadedScene == "before_title");
		}
	}
}
