using System.Linq;
using UnityEngine;
using Xunit;

// Pause, game over, clear, tutorial and story, through the scenes the start builds.
public class StageFlowTests
{
	// A fresh engine and, as in a new process, the save's data read anew.
	static Play Fresh(string scene = null)
	{
		Play play = new Play(scene);
		ServerControl.inst = null;
		ServerControl.curScene = default(SCENE_TYPE);
		MouseInventory.inst = null;
		HeroInventory.inst = null;
		TitleResCtrl.inst = null;
		return play;
	}

	// Japan/Kyoto stage n as the title's setup starts it, played up to the puzzle.
	static Play Stage(int n, int tutorialPhase = 99, int cheese = 0, STAGE_STAT before = STAGE_STAT.NOT_CLEAR)
	{
		Play play = Fresh();
		PlayerPrefs.SetInt("TUTORIAL_PHASE", tutorialPhase);
		PlayerPrefs.SetInt("CHEESE", cheese);
		PlayerPrefs.SetInt("STAGE_Kyoto" + n, (int)before);
		UserDataCtrl.current_area = "Japan";
		UserDataCtrl.current_subarea = "Kyoto";
		UserDataCtrl.current_area_no = UserDataCtrl.current_subarea_no = 0;
		UserDataCtrl.current_stage = n;
		UserDataCtrl.isBossStage = false;
		Runtime.LoadScene("game");
		play.Until(() => GameCtrl.inst != null && GameCtrl.inst.gameStarted && BoardReady(), 900);
		return play;
	}

	// The board takes input: the puzzle's turn, jewels settled and shown, nobody moving.
	static bool BoardReady()
	{
		GameCtrl g = GameCtrl.inst;
		return g.gameMode == GameMode.JEWEL_TIME && g.jewelctl.checkMatchFinished && g.jewelctl.jewelFadeA == 1f && g.rivalctl.IsReady() && g.heroctl.IsReady();
	}

	// A tap on the middle of what was drawn last frame, then the given frames.
	static void TapOn(Play play, string what, int frames = 3)
	{
		GUIDraw d = GUI.lastFrame.Last(g => g.what.Contains(what));
		Input.Tap(Runtime.frame, new Vector2(d.screen.center.x, Screen.height - d.screen.center.y));
		play.Frames(frames);
	}

	// A drag in screen pixels from the top left, then the board settles.
	static void Drag(Play play, float x1, float y1, float x2, float y2)
	{
		Input.Drag(Runtime.frame, new Vector2(x1, Screen.height - y1), new Vector2(x2, Screen.height - y2), 12);
		play.Frames(14);
		play.Until(BoardReady);
	}

	// Every hero takes a blow it cannot stand, through the game's own damage call.
	static void HeroesFall(Play play)
	{
		foreach (HeroMouse h in GameCtrl.inst.heroctl.heros) h.AddDamage(99999f);
		play.Until(() => GameOverDialog.inst != null, 900);
		play.Frames(60);
	}

	[Fact]
	public void NewSaveSeesTheStoryThenTheTutorialOfStage0()
	{
		using (Play play = Fresh("before_title"))
		{
			play.Frames(150);
			play.Tap(320, 600);
			play.Until(() => Runtime.loadedScene == "Story", 300);
			play.Frames(2);
			Assert.True(play.Drawn("Prefabs/Stories/Story_0_0_0/0"));
			Assert.Equal("0_0_0", PlayerPrefs.GetString("STORY_VIEWED", ""));
			Assert.True(UserDataCtrl.getStory("Prefabs/Stories/Story_0_0_0"));
			// The first tap ends the panel's half-second fade at once, the second (on a finished
			// page) slides it away to the next page; the skip button at the bottom right ends the story.
			StoryCtrl story = Object.FindObjectOfType<StoryCtrl>();
			Assert.False(story.showTap);
			play.Tap(320, 400);
			Assert.True(story.showTap);
			play.Tap(320, 400);
			play.Until(() => play.Drawn("Prefabs/Stories/Story_0_0_0/1"), 60);
			Assert.Equal("Story", Runtime.loadedScene);
			play.Tap(590, 915);
			play.Until(() => Runtime.loadedScene == "game", 10);
			play.Until(() => GameCtrl.inst != null && GameCtrl.inst.gameStarted && TutorialCtrl.inst != null && BoardReady(), 900);
			play.Frames(2);
			Assert.True(play.Drawn("GUIs/tutorial/game1_0"));
			// The tutorial's first phase: a jewel moved up, then one moved right.
			Drag(play, 390, 450, 390, 250);
			Assert.Equal(1, GameCtrl.inst.config.turns);
			Assert.True(play.Drawn("GUIs/tutorial/game1_0_1"));
			Drag(play, 200, 320, 450, 320);
			Assert.Equal(2, UserDataCtrl.tutorialPhase);
			// No pause while the tutorial runs.
			play.Key(KeyCode.Escape);
			Assert.False(PauseMenu.IsGamePause);
		}
	}

	[Fact]
	public void StorySkipGoesToTheSceneInSvarGotopage()
	{
		using (Play play = Fresh())
		{
			PlayerPrefs.SetString("SVAR_gotopage", "Title");
			UserDataCtrl.current_area_no = 0; UserDataCtrl.current_subarea_no = 1; UserDataCtrl.current_stage = 0;
			Runtime.LoadScene("Story");
			play.Frames(5);
			TapOn(play, "GUIs/tutorial/skip");
			Assert.Equal("Title", Runtime.loadedScene);
			Assert.Equal("0_1_0", PlayerPrefs.GetString("STORY_VIEWED", ""));
		}
	}

	[Fact]
	public void PauseTogglesMusicResumesAndQuitsToTheTitleAfterAsking()
	{
		using (Play play = Stage(0))
		{
			play.Key(KeyCode.Escape);
			play.Frames(30);
			Assert.True(PauseMenu.IsGamePause);
			Assert.Equal(0f, Time.timeScale);
			TapOn(play, "GUIs/Pause/MusOn");
			Assert.Equal(0, PlayerPrefs.GetInt("BGM_ON", 1));
			Assert.True(play.Drawn("GUIs/Pause/MusOff"));
			TapOn(play, "GUIs/Pause/Resume");
			play.Frames(30);
			Assert.False(PauseMenu.IsGamePause);
			Assert.Null(PauseMenu.inst);
			Assert.Equal(1f, Time.timeScale);
			// The top-left corner opens it too; leaving needs the confirmation.
			play.Tap(15, 15);
			play.Frames(30);
			TapOn(play, "GUIs/Pause/BToTitle");
			Assert.True(play.Drawn("GUIs/Pause/PopUp"));
			TapOn(play, "GUIs/Pause/No");
			Assert.False(play.Drawn("GUIs/Pause/PopUp"));
			Assert.Equal("game", Runtime.loadedScene);
			TapOn(play, "GUIs/Pause/BToTitle");
			// The title's set-up reads MAP_EVENT on its first frame: read it before.
			TapOn(play, "GUIs/Pause/Yes", 2);
			Assert.Equal("Title", Runtime.loadedScene);
			Assert.Equal(2, PlayerPrefs.GetInt("MAP_EVENT", 0));
			Assert.False(PauseMenu.IsGamePause);
		}
	}

	// A new player's first battle, come from the story: its tutorial lessons are done, the title never came.
	[Fact]
	public void PauseWeaponShopSellsAnOnionAndOffersTheCheeseShop()
	{
		using (Play play = Stage(0, 7, 1))
		{
			int onions = PlayerPrefs.GetInt("WEAPON_0", 0);
			play.Key(KeyCode.Escape);
			play.Frames(30);
			TapOn(play, "GUIs/title/buttons/item_btn", 30);
			Assert.NotNull(GameWeaponShop.inst);
			Assert.False(play.Drawn("GUIs/Pause/Resume"));
			// The onion's buy button, then the dialog's OK and its closing OK.
			play.Tap(542, 271);
			play.Tap(442, 676);
			play.Tap(320, 676);
			Assert.Equal(0, UserDataCtrl.getCheese());
			Assert.Equal(onions + 1, PlayerPrefs.GetInt("WEAPON_0"));
			// A potion costs more than is left: the cheese shop is offered, opens and closes.
			play.Tap(542, 423);
			play.Until(() => play.Drawn("GUIs/title/txt/go_to_cheese_shop"), 90);
			play.Frames(30);
			TapOn(play, "GUIs/title/buttons/ok_btn", 40);
			Assert.NotNull(GameCheeseShop.inst);
			TapOn(play, "GUIs/ainfo/close", 30);
			Assert.Null(GameCheeseShop.inst);
			// Back to the battle closes the shop and the pause.
			TapOn(play, "GUIs/title/buttons/backtobattle_btn", 30);
			Assert.Null(GameWeaponShop.inst);
			Assert.False(PauseMenu.IsGamePause);
			Assert.Equal(0, PlayerPrefs.GetInt("WEAPON_1", 0));
		}
	}

	[Fact]
	public void GameOverContinuesFor30Cheese()
	{
		using (Play play = Stage(0, 99, 35))
		{
			HeroesFall(play);
			play.Tap(435, 560);
			Assert.Equal(5, UserDataCtrl.getCheese());
			Assert.False(GameCtrl.inst.heroctl.isEmpty());
			play.Until(BoardReady);
			Assert.False(GameCtrl.inst.gameEndProc);
			play.Until(() => GameOverDialog.inst == null, 120);
		}
	}

	[Fact]
	public void GameOverWithTooLittleCheeseOffersTheShop()
	{
		using (Play play = Stage(0, 99, 29))
		{
			HeroesFall(play);
			play.Tap(435, 560);
			play.Frames(30);
			Assert.True(play.Drawn("GUIs/title/txt/go_to_cheese_gameover"));
			TapOn(play, "GUIs/title/buttons/ok_btn", 20);
			Assert.NotNull(GameCheeseShop.inst);
			Assert.True(GameCtrl.inst.heroctl.isEmpty());
			// A pack of 30 bought in the battle's shop (paid by this test's own call) pays the
			// continue at once: the shop closes and the heroes are back.
			play.stage.phone.payNext = true;
			play.Tap(533, 429);
			play.Frames(30);
			Assert.Null(GameCheeseShop.inst);
			Assert.Equal(29, UserDataCtrl.getCheese());
			Assert.False(GameCtrl.inst.heroctl.isEmpty());
		}
	}

	[Fact]
	public void GameOverQuitGoesToTheTitleAfterAsking()
	{
		using (Play play = Stage(0))
		{
			HeroesFall(play);
			play.Tap(230, 560);
			play.Frames(30);
			Assert.True(play.Drawn("GUIs/title/txt/really_quit"));
			TapOn(play, "GUIs/title/buttons/lose_btn", 0);
			play.Until(() => Runtime.loadedScene != "game", 30);
			// Scene names match whatever their case, in Unity as in the start.
			Assert.Equal("Title", Runtime.loadedScene, true);
			Assert.Equal(2, PlayerPrefs.GetInt("MAP_EVENT", 0));
		}
	}

	// Every wave falls as the game's editor key (End) fells it, until the clear screen shows.
	internal static void CatsFall(Play play)
	{
		GameCtrl g = GameCtrl.inst;
		for (int w = 0; w < 20 && Object.FindObjectOfType<ConGrat>() == null; w++)
		{
			play.Until(() => BoardReady() || g.rivalctl.isEmpty(), 900);
			for (int i = 0; !g.rivalctl.isEmpty() && i < g.rivalctl.getCount(); i++) g.rivalctl.getCat(i).AddDamage(999.9f, DAMAGE_TYPE.HIT_CAT);
			if (!g.rivalctl.isEmpty()) { g.gameMode = GameMode.ATTACK; g.SwitchMode(); }
			play.Frames(30);
		}
		play.Until(() => Object.FindObjectOfType<ConGrat>() != null, 900);
	}

	static void CloseRankUp(Play play)
	{
		play.Until(() => Object.FindObjectOfType<RankUpDialog>() != null && play.Drawn("GUIs/title/buttons/ok_btn"), 300);
		play.Frames(30);
		TapOn(play, "GUIs/title/buttons/ok_btn", 20);
	}

	[Fact]
	public void ClearingAStageSavesStarsCoinsExpAndCatMemo()
	{
		using (Play play = Stage(0))
		{
			CatsFall(play);
			Assert.Equal(STAGE_STAT.THREE_STAR, UserDataCtrl.getStageStat("Kyoto", 0));
			Assert.Equal(GameCtrl.inst.config.coins, UserDataCtrl.getCoins());
			Assert.True(UserDataCtrl.getCoins() > 0);
			Assert.Equal(100, UserDataCtrl.getExp());
			Assert.Equal(0, UserDataCtrl.getLastClearedStageIndex());
			Assert.All(GameCtrl.inst.rivalctl.cidx_list, c => Assert.True(UserDataCtrl.getCatMemo(c)));
			// Three stars reach rank 2: its dialog holds the buttons back until closed.
			CloseRankUp(play);
			Assert.True(UserDataCtrl.RefreshRank);
			Input.Tap(Runtime.frame, new Vector2(210, Screen.height - 890));
			play.Until(() => Runtime.loadedScene != "game", 10);
			Assert.Equal("Title", Runtime.loadedScene);
			Assert.Equal(2, PlayerPrefs.GetInt("MAP_EVENT", 0));
			play.Until(() => UserDataCtrl.player_rank == 2, 300);
		}
	}

	[Fact]
	public void AReplayWithADeathGivesTwoStarsAndAFifthOfTheExp()
	{
		using (Play play = Stage(0, 99, 0, STAGE_STAT.THREE_STAR))
		{
			GameCtrl.inst.heroctl.GetHeroByIndex(0).AddDamage(99999f);
			CatsFall(play);
			Assert.Equal(1, GameCtrl.inst.config.deaths);
			Assert.Equal(2, GameCtrl.inst.config.stars);
			Assert.Equal(20, UserDataCtrl.getExp());
			Assert.Equal(STAGE_STAT.THREE_STAR, UserDataCtrl.getStageStat("Kyoto", 0));
		}
	}

	[Fact]
	public void ClearingTheLastSubAreasBossGoesOnToTheStory()
	{
		using (Play play = Fresh())
		{
			PlayerPrefs.SetInt("TUTORIAL_PHASE", 99);
			UserDataCtrl.current_area = "Japan";
			UserDataCtrl.current_subarea = "Tokyo";
			UserDataCtrl.current_area_no = 0;
			UserDataCtrl.current_subarea_no = 2;
			UserDataCtrl.current_stage = 3;
			UserDataCtrl.isTitleOpen = true;
			Runtime.LoadScene("boss");
			play.Until(() => GameCtrl.inst != null && GameCtrl.inst.gameStarted && BoardReady(), 1500);
			CatsFall(play);
			Assert.Equal(STAGE_STAT.THREE_STAR, UserDataCtrl.getSubAreaStat("Tokyo"));
			Assert.Equal(STAGE_STAT.THREE_STAR, UserDataCtrl.getAreaStat(0));
			CloseRankUp(play);
			Input.Tap(Runtime.frame, new Vector2(210, Screen.height - 890));
			// The day's boss win asks for a review; "later" goes on.
			play.Frames(30);
			TapOn(play, "GUIs/title/buttons/later", 0);
			play.Until(() => Runtime.loadedScene != "boss", 30);
			Assert.Equal("Title", PlayerPrefs.GetString("SVAR_gotopage", ""));
			Assert.Equal("Story", Runtime.loadedScene);
			play.Frames(5);
			Assert.True(play.Drawn("Prefabs/Stories/Story_0_2_3/0"));
			TapOn(play, "GUIs/tutorial/skip");
			Assert.Equal("Title", Runtime.loadedScene);
		}
	}

	// Where the player sees a character: its screen point, raised by the given pixels.
	static void TapOnCharacter(Play play, GameObject who, float up)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(who.transform.position);
		Input.Tap(Runtime.frame, new Vector2(p.x, p.y + up));
		play.Frames(5);
	}

	// A tap where the tutorial points: its highlight, else just under its arrow; with neither shown,
	// the OK button of what the player is reading.
	static void Pointed(Play play)
	{
		GUIDraw d = null;
		for (int i = 0; i < 120 && d == null; i++, play.Frames(1))
		{
			d = GUI.lastFrame.LastOrDefault(g => g.owner == "TutorialCtrl" && g.what.StartsWith("GUIs/tutorial/jewelhl"));
			if (d != null) break;
			d = GUI.lastFrame.LastOrDefault(g => g.owner == "TutorialCtrl" && g.what == "GUIs/tutorial/downorange");
			if (d != null) { d = new GUIDraw { screen = new Rect(d.screen.x, d.screen.yMax, d.screen.width, 40) }; break; }
			d = GUI.lastFrame.LastOrDefault(g => g.what.EndsWith("ok_btn"));
		}
		if (d == null) d = new GUIDraw { screen = new Rect(300, 460, 40, 40) };
		play.Tap(d.screen.center.x, d.screen.center.y);
	}

	// The stage page of a sub-area of Japan, from the map where the game left it.
	static void StagesOf(Play play, string subarea)
	{
		if (TitleSceneCtrl.currentPage != PAGE_INDEX.SELECT_STAGE)
		{
			if (GameObject.Find("sub_Kyoto") == null) play.TapWorld("map/Japan/obj/mark/cont/label_Japan");
			play.Until(() => GameObject.Find("sub_" + subarea) != null);
			play.TapWorld(subarea);
			// The first visit of some sub-areas shows their story first; skipped, the title shows the stages.
			if (Runtime.loadedScene == "Story") SkipStory(play);
			play.Until(() => Runtime.loadedScene == "Title" && TitleSceneCtrl.currentPage == PAGE_INDEX.SELECT_STAGE);
		}
		play.Idle();
		play.Frames(120);
	}

	// A story skipped by its button at the bottom right: the title comes back.
	static void SkipStory(Play play)
	{
		play.Frames(5);
		TapOn(play, "GUIs/tutorial/skip");
		play.Until(() => Runtime.loadedScene == "Title", 10);
	}

	// A stage tapped on its stage page (at x when its icon is partly covered), no helper hero, the battle started.
	static void Battle(Play play, string icon, string scene, float x = 0)
	{
		GUIDraw d = GUI.lastFrame.Last(g => g.what == "GUIs/title/stage/" + icon);
		play.Tap(x > 0 ? x : d.screen.center.x, d.screen.center.y);
		play.Idle();
		TapOn(play, "skip_hero_btn");
		play.Idle();
		play.Tap(320, 780);
		play.Until(() => Runtime.loadedScene == scene);
	}

	// The battle's cats fall; from the clear screen on to the next scene (a rank-up and the review question answered).
	static void Won(Play play)
	{
		string scene = Runtime.loadedScene;
		CatsFall(play);
		play.Frames(300);
		if (Object.FindObjectOfType<RankUpDialog>() != null) CloseRankUp(play);
		Input.Tap(Runtime.frame, new Vector2(210, Screen.height - 890));
		play.Frames(40);
		if (play.Drawn("GUIs/title/buttons/later")) TapOn(play, "GUIs/title/buttons/later", 0);
		play.Until(() => Runtime.loadedScene != scene, 60);
		if (Runtime.loadedScene == "Title") play.Idle();
	}

	// The middle of a drawn rect in the input's screen point, origin bottom-left.
	static Vector2 ScreenPoint(GUIDraw d) { return new Vector2(d.screen.center.x, Screen.height - d.screen.center.y); }

	// Three hours away from the game: back on the title, the energy has come back as the game counts it.
	static void HoursAway(Play play)
	{
		Runtime.Pause(true);
		play.Frames(2);
		PlayerPrefs.SetString("LAST_ONLINE", System.DateTime.Now.AddHours(-3).Ticks.ToString());
		Runtime.Pause(false);
		play.Until(() => ServerControl.isDataLoaded);
		play.Idle();
	}

	[Fact]
	public void ANewPlayerPlaysTheTutorialToItsLastPhase()
	{
		using (Play play = Fresh("before_title"))
		{
			play.Frames(150);
			play.Tap(320, 600);
			play.Until(() => Runtime.loadedScene == "Story", 300);
			play.Frames(2);
			play.Tap(590, 915);
			play.Until(() => GameCtrl.inst != null && GameCtrl.inst.gameStarted && TutorialCtrl.inst != null && BoardReady(), 900);
			play.Frames(2);
			// Stage 0: a jewel moved up, then right; a square turned; the lesson on turns read.
			Drag(play, 390, 450, 390, 250);
			Drag(play, 200, 320, 450, 320);
			Assert.Equal(2, UserDataCtrl.tutorialPhase);
			play.Tap(300, 500);
			Drag(play, 250, 450, 250, 150);
			Assert.Equal(3, UserDataCtrl.tutorialPhase);
			play.Tap(320, 500);
			play.Until(BoardReady);
			// The +10 jewel unfreezes the board after its turns.
			play.Tap(470, 590);
			Assert.Equal(1, TutorialCtrl.worki);
			for (int i = 0; i < 4 && UserDataCtrl.tutorialPhase == 4; i++)
				if (i % 2 == 0) Drag(play, 200, 320, 450, 320); else Drag(play, 450, 320, 200, 320);
			Assert.Equal(5, UserDataCtrl.tutorialPhase);
			Assert.True(GameCtrl.inst.jewelctl.releaseHellOff);
			// A cat targeted, the first mouse's special, then the battle lesson read.
			GameCtrl g = GameCtrl.inst;
			RivalCat cat = g.rivalctl.GetCloseRivals(g.heroctl.heroZ(), GameCtrl.RIVAL_ATTACK_DIST)[0];
			TapOnCharacter(play, cat.gobj, 56);
			Assert.Same(cat, g.attackCatTarget);
			TapOnCharacter(play, g.heroctl.GetHeroByIndex(0).gobj, 20);
			play.Until(() => UserDataCtrl.tutorialPhase == 6, 300);
			play.Until(BoardReady);
			play.Tap(320, 500);
			Assert.Equal(7, UserDataCtrl.tutorialPhase);
			Won(play);
			// The title ends in the binary check; its jobs go on behind it.
			play.Until(() => Runtime.quitRequested);
			play.Idle();
			// The first title asks for a nickname, then gives the day's login bonus.
			play.Until(() => play.Drawn("nickname/nickname_reg_text01"));
			play.Frames(30);
			Input.Type(Runtime.frame, "newbie");
			play.Frames(2);
			play.Tap(320, 698);
			play.Until(() => play.Drawn("nickname_reg_done"));
			play.Frames(30);
			play.Tap(320, 698);
			play.TakeLoginBonus();
			play.Frames(60);
			// The lab and store lessons, each step where the tutorial points.
			for (int k = 0; k < 40 && UserDataCtrl.tutorialPhase < 9; k++)
			{
				Pointed(play);
				play.Idle();
			}
			Assert.Equal(0, UserDataCtrl.getCheese());
			Assert.Equal(1, PlayerPrefs.GetInt("WEAPON_0"));
			// Stage 1 from the map: the rock and soft rock lessons are read.
			StagesOf(play, "Kyoto");
			Battle(play, "stg_02", "game");
			play.Until(() => GameCtrl.inst != null && GameCtrl.inst.gameStarted && TutorialCtrl.inst != null && BoardReady(), 900);
			play.Frames(2);
			play.Tap(320, 500);
			play.Until(BoardReady);
			play.Tap(320, 500);
			Assert.Equal(11, UserDataCtrl.tutorialPhase);
			Assert.Equal(1, GameCtrl.inst.battleUI.getItemStock(ITEM_NAME.ONION));
			// The onion lesson: the item bar, the onion, then a soft rock, where the board shows it.
			play.Frames(30);
			Pointed(play);
			play.Frames(30);
			Pointed(play);
			play.Frames(30);
			Assert.Equal(2, TutorialCtrl.worki);
			JewelPiece rock = GameCtrl.inst.jewelctl.GetSoftRocks()[0];
			Input.Tap(Runtime.frame, Camera.main.WorldToScreenPoint(GameCtrl.inst.jewelctl.get3DPos(rock.sprite)));
			play.Frames(60);
			Assert.Equal(13, UserDataCtrl.tutorialPhase);
			// A few turns bring new jewels in past the fixed rock.
			play.Until(BoardReady);
			for (int i = 0; i < 6; i++)
				if (i % 2 == 0) Drag(play, 200, 320, 450, 320); else Drag(play, 450, 620, 200, 620);
			Won(play);
			// The power-up lesson, then the boss from the stage page and its lesson.
			for (int k = 0; k < 20 && UserDataCtrl.tutorialPhase == 13; k++)
			{
				Pointed(play);
				play.Idle();
			}
			Assert.Equal(14, UserDataCtrl.tutorialPhase);
			play.Tap(64, 900);
			play.Idle();
			StagesOf(play, "Kyoto");
			// The boss's icon where the two stages beside it leave it uncovered.
			Battle(play, "stg_10", "boss", 310);
			play.Until(() => TutorialCtrl.inst != null && GUI.lastFrame.Any(d => d.owner == "TutorialCtrl"), 1500);
			for (int k = 0; k < 4 && UserDataCtrl.tutorialPhase == 14; k++)
			{
				play.Frames(30);
				Pointed(play);
			}
			play.Until(() => GameCtrl.inst.gameStarted && BoardReady(), 1500);
			Won(play);
			Assert.Equal(15, UserDataCtrl.tutorialPhase);
			// Osaka's one stage, its boss, then Tokyo's four, each after hours away that bring the energy back.
			foreach (string stage in new[] { "Osaka/stg_10", "Tokyo/stg_01", "Tokyo/stg_02", "Tokyo/stg_09", "Tokyo/stg_10" })
			{
				HoursAway(play);
				StagesOf(play, stage.Split('/')[0]);
				Battle(play, stage.Split('/')[1], stage.EndsWith("stg_10") ? "boss" : "game");
				play.Until(() => GameCtrl.inst != null && GameCtrl.inst.gameStarted && BoardReady(), 1500);
				Won(play);
			}
			// Japan's last boss brings the cook mouse and its story, then the deck lesson: the mouse
			// tab and the deck page where the tutorial points, the new mouse dragged into the deck,
			// then the deck's first two swapped, as its arrows show.
			Assert.Equal(20, UserDataCtrl.tutorialPhase);
			SkipStory(play);
			play.Idle();
			for (int k = 0; k < 4 && TutorialCtrl.worki < 2; k++)
			{
				Pointed(play);
				play.Idle();
			}
			Assert.Equal(PAGE_INDEX.SELECT_MOUSE, TitleSceneCtrl.currentPage);
			Rect lesson = GUI.lastFrame.Last(d => d.what.EndsWith("tutorial/title2_2")).screen;
			Assert.True(lesson.y >= 0 && lesson.yMax <= Screen.height, lesson.ToString());
			// The deck's four mice come first, then the ones kept aside.
			GUIDraw[] mice = GUI.lastFrame.Where(d => d.what.StartsWith("GUIs/MouseData/MouseIcons/")).ToArray();
			GUIDraw cook = mice.Single(d => d.what.EndsWith("Cook"));
			Input.Drag(Runtime.frame, ScreenPoint(cook), ScreenPoint(mice[0]), 12);
			play.Frames(30);
			Input.Drag(Runtime.frame, ScreenPoint(mice[0]), ScreenPoint(mice[1]), 12);
			play.Frames(30);
			Assert.Null(TutorialCtrl.inst);
			Assert.Equal(21, PlayerPrefs.GetInt("TUTORIAL_PHASE"));
			Assert.All(new[] { 0, 1, 2 }, n => Assert.NotEqual(STAGE_STAT.NOT_CLEAR, UserDataCtrl.getStageStat("Kyoto", n)));
			Assert.NotEqual(STAGE_STAT.NOT_CLEAR, UserDataCtrl.getSubAreaStat("Kyoto"));
			// The onion bought with the tutorial's one cheese went on the soft rock of its lesson.
			Assert.Equal(0, PlayerPrefs.GetInt("CHEESE", -1));
			Assert.Equal(0, PlayerPrefs.GetInt("WEAPON_0", -1));
		}
	}
}
