/*
 * Each test seeds the save through a callback to Play.Title, which runs before the Title scene
 * loads. Mice and Heroes write the inventory keys that the game then reads. Go taps at top-left
 * screen pixels and waits until the page takes input again. The checks read
 * TitleSceneCtrl.currentPage, sprite names drawn in GUI.lastFrame, and PlayerPrefs as the game
 * saves them. Saved units are '*'-separated strings: the power-up and evolve tests take a mouse's
 * second field as its level, and the sell tests take a hero's third field as a stack count.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The mouse tab and its pages, behind the binary check of a title built the start's way.
public class MouseTests
{
	/// <summary>
	/// Tap has already run three frames. Idle then waits out any page transition, so the next tap
	/// or assert meets a settled page.
	/// </summary>
	static void Go(Play play, float x, float y) { play.Tap(x, y); play.Idle(); }
	static void Drag(Play play, float x1, float y1, float x2, float y2)
	{
		// Input points have their origin at the bottom left, so each y is flipped from the
		// top-left pixels the tests use.
		Input.Drag(Runtime.frame, new Vector2(x1, Screen.height - y1), new Vector2(x2, Screen.height - y2), 12);
		// Thirty frames let the drag play out and the page react before anything is asserted.
		play.Frames(30);
	}

	// The digits drawn on row y between x0 and x1, left to right.
	static string Number(float y, float x0, float x1)
	{
		// The draw must sit exactly on row y, with x in the half-open range [x0, x1). That lets
		// two numbers on one row be read apart. Substring(19) strips the "GUIs/title/numbers/"
		// prefix, leaving the digit. For example, digits 1, 2 and 0 drawn left to right give
		// "120".
		return string.Concat(GUI.lastFrame.Where(d => d.what.StartsWith("GUIs/title/numbers/") && d.screen.y == y && d.screen.x >= x0 && d.screen.x < x1)
			.OrderBy(d => d.screen.x).Select(d => d.what.Substring(19)));
	}

	/// <summary>
	/// Selection slots point at save indexes 0 to min(4, n) - 1. Three mice fill slots 0 to 2 with
	/// 0, 1, 2, and six mice fill only slots 0 to 3. This runs in Title's save callback, after
	/// MouseInventory.inst is emptied, so the game reads these keys anew.
	/// </summary>
	static void Mice(params string[] mice)
	{
		PlayerPrefs.SetInt("MOUSE_COUNT", mice.Length);
		for (int i = 0; i < mice.Length; i++) PlayerPrefs.SetString("MOUSE_" + i, mice[i]);
		for (int i = 0; i < Math.Min(4, mice.Length); i++) PlayerPrefs.SetInt("MOUSE_SELECT_" + i, i);
	}

	/// <summary>
	/// Heroes get no selection keys; only the count and the entries are written.
	/// </summary>
	static void Heroes(params string[] heroes)
	{
		PlayerPrefs.SetInt("HERO_COUNT", heroes.Length);
		for (int i = 0; i < heroes.Length; i++) PlayerPrefs.SetString("HERO_" + i, heroes[i]);
	}

	/// <summary>
	/// The mouse tab's button on the title's tab bar, opened first by every test here.
	/// </summary>
	const float TAB_X = 190, TAB_Y = 900;

	[Fact]
	public void MouseTabShowsTheTeamAndATappedUnitsStats()
	{
		// With no save callback, the mouse team is the one the game builds for a fresh save.
		using (Play play = Play.Title())
		{
			Go(play, TAB_X, TAB_Y);
			Assert.Equal(PAGE_INDEX.MOUSE, TitleSceneCtrl.currentPage);
			Assert.True(play.Drawn("MouseIcons/Thief"));
			Go(play, 246, 219);
			Assert.Equal(PAGE_INDEX.MOUSE_STAT, TitleSceneCtrl.currentPage);
			Assert.True(play.Drawn("MouseName/Thief"));
		}
	}

	[Fact]
	public void StatPagesShowAMouseAndAHeroByTheirTableAndLevel()
	{
		// One mouse list and one four-field hero entry; the hero page later shows that entry as a
		// Kappa.
		using (Play play = Play.Title(() => { Mice("0*2", "2*0", "3*0"); Heroes("3*2*1*1"); }))
		{
			Go(play, TAB_X, TAB_Y);
			Go(play, 98, 219);
			Assert.True(play.Drawn("MouseName/Fighter"));
			// Row 438 holds two numbers, told apart by the x windows 150–300 and 360–520.
			Assert.Equal("3", Number(238, 150, 300));
			Assert.Equal("120", Number(438, 150, 300));
			Assert.Equal("360", Number(438, 360, 520));
			// Escape leaves the mouse stat page; Idle lets the transition end before the hero
			// button is tapped.
			play.Key(KeyCode.Escape); play.Idle();
			Go(play, 182, 743);
			Assert.Equal(PAGE_INDEX.HERO, TitleSceneCtrl.currentPage);
			Go(play, 110, 226);
			Assert.Equal(PAGE_INDEX.HERO_STAT, TitleSceneCtrl.currentPage);
			Assert.True(play.Drawn("Kappa"));
			Assert.Equal("130", Number(322, 100, 300));
			Assert.Equal("420", Number(322, 400, 600));
		}
	}

	[Fact]
	public void PowerUpSpendsPooledExpAndSavesTheLevel()
	{
		using (Play play = Play.Title(() => PlayerPrefs.SetInt("EXP", 1000)))
		{
			Go(play, TAB_X, TAB_Y);
			Go(play, 114, 563);
			Assert.Equal(PAGE_INDEX.MOUSE_POWERUP, TitleSceneCtrl.currentPage);
			// No Idle here: the save is checked three frames after the tap. One level costs 100
			// pooled EXP (1000 → 900), and MOUSE_0 is rewritten from level 0 to "0*1".
			play.Tap(488, 801);
			Assert.Equal(900, PlayerPrefs.GetInt("EXP"));
			Assert.Equal("0*1", PlayerPrefs.GetString("MOUSE_0"));
		}
	}

	/// <summary>
	/// 99 EXP is one short of the 100 a level costs. With 100000 EXP the only refusal left is level
	/// 9 as the top level. Both cases must leave EXP and MOUSE_0 unchanged.
	/// </summary>
	[Theory]
	[InlineData(99, 0)]
	[InlineData(100000, 9)]
	public void PowerUpIsDeadWithTooLittleExpOrAtMaxLevel(int exp, int level)
	{
		using (Play play = Play.Title(() => { PlayerPrefs.SetInt("EXP", exp); Mice("0*" + level, "2*0", "3*0"); }))
		{
			Go(play, TAB_X, TAB_Y);
			Go(play, 114, 563);
			play.Tap(488, 801);
			Assert.Equal(exp, PlayerPrefs.GetInt("EXP"));
			Assert.Equal("0*" + level, PlayerPrefs.GetString("MOUSE_0"));
		}
	}

	[Fact]
	public void EvolveSpendsSeedsAndTheMouseBecomesItsNextForm()
	{
		// Seven seeds and a class-0 mouse at level 9. Evolving spends 5 (7 → 2), the first field
		// goes 0 → 10, and the level starts again at 0.
		using (Play play = Play.Title(() => { PlayerPrefs.SetInt("SEED", 7); Mice("0*9", "2*0", "3*0"); }))
		{
			Go(play, TAB_X, TAB_Y);
			Go(play, 319, 563);
			Assert.Equal(PAGE_INDEX.MOUSE_EVO, TitleSceneCtrl.currentPage);
			play.Tap(509, 802);
			// Two hundred frames give the evolution time to finish before the save and the drawn
			// type name are checked.
			play.Frames(200);
			Assert.Equal(2, PlayerPrefs.GetInt("SEED"));
			Assert.Equal("10*0", PlayerPrefs.GetString("MOUSE_0"));
			Assert.True(play.Drawn("TypeName/Macho"));
		}
	}

	/// <summary>
	/// Four seeds is one short of the 5 spent, with the level at its top. Level 5 with 100 seeds
	/// shows the level rule refusing on its own.
	/// </summary>
	[Theory]
	[InlineData(4, 9)]
	[InlineData(100, 5)]
	public void EvolveRefusesWithTooFewSeedsOrBelowMaxLevelInClass0(int seeds, int level)
	{
		using (Play play = Play.Title(() => { PlayerPrefs.SetInt("SEED", seeds); Mice("0*" + level, "2*0", "3*0"); }))
		{
			Go(play, TAB_X, TAB_Y);
			Go(play, 319, 563);
			play.Tap(509, 802);
			play.Frames(200);
			Assert.Equal(seeds, PlayerPrefs.GetInt("SEED"));
			Assert.Equal("0*" + level, PlayerPrefs.GetString("MOUSE_0"));
		}
	}

	static string IconAt(float x, float y)
	{
		// LastOrDefault takes the icon drawn last at that exact point, the one on top.
		// Substring(26) strips "GUIs/MouseData/MouseIcons/"; the method returns null when no icon
		// is drawn there.
		GUIDraw d = GUI.lastFrame.LastOrDefault(g => g.what.StartsWith("GUIs/MouseData/MouseIcons/") && g.screen.x == x && g.screen.y == y);
		return d == null ? null : d.what.Substring(26);
	}

	[Fact]
	public void TeamIsArrangedByDraggingAndSortedAndTheSelectionSaved()
	{
		// Six mice, so slots 0–3 hold save indexes 0–3 and two mice lie outside the team.
		using (Play play = Play.Title(() => Mice("0*0", "2*0", "3*0", "1*0", "6*1", "7*0")))
		{
			Go(play, TAB_X, TAB_Y);
			Go(play, 525, 563);
			Assert.Equal(PAGE_INDEX.SELECT_MOUSE, TitleSceneCtrl.currentPage);
			Assert.Equal("Hakase", IconAt(0, 440));
			// The sort button reorders the list: the icon at (0, 440) changes from Hakase to Borg.
			play.Tap(528, 809);
			Assert.Equal("Borg", IconAt(0, 440));
			// A drag from the list into the second team slot stores save index 5, the sixth entry,
			// in MOUSE_SELECT_1.
			Drag(play, 64, 504, 246, 339);
			Assert.Equal(5, PlayerPrefs.GetInt("MOUSE_SELECT_1"));
			Assert.Equal("Thief", IconAt(0, 440));
			// A drag between team slots swaps them: slot 0 was 0 and slot 2 was 2, and afterwards
			// they hold 2 and 0.
			Drag(play, 98, 339, 394, 339);
			Assert.Equal(2, PlayerPrefs.GetInt("MOUSE_SELECT_0"));
			Assert.Equal(0, PlayerPrefs.GetInt("MOUSE_SELECT_2"));
			Assert.Equal("Archer", IconAt(34, 275));
		}
	}

	/// <summary>
	/// Every hero icon in draw order; Substring(25) strips "GUIs/MouseData/HeroIcons/".
	/// </summary>
	static string[] HeroIcons() { return GUI.lastFrame.Where(d => d.what.StartsWith("GUIs/MouseData/HeroIcons/")).Select(d => d.what.Substring(25)).ToArray(); }

	[Fact]
	public void HeroListIsSortedAndPaged()
	{
		// A stack of 17 Kappas plus one Fox_blue makes 18 icons. Pages hold 16, so page one is
		// full and page two shows the last 2.
		using (Play play = Play.Title(() => { PlayerPrefs.SetInt("HERO_BOX_MAX", 24); Heroes("3*2*17*1", "1*0*1*1"); }))
		{
			Go(play, TAB_X, TAB_Y);
			Go(play, 182, 743);
			string[] page = HeroIcons();
			Assert.Equal(16, page.Length);
			Assert.Equal("Fox_blue", page[0]);
			// The next-page button: the two icons left over after the first 16.
			play.Tap(406, 808);
			Assert.Equal(new[] { "Kappa", "Kappa" }, HeroIcons());
			// The sort button reverses the order of this page: Fox_blue is now last.
			play.Tap(542, 129);
			Assert.Equal(new[] { "Kappa", "Fox_blue" }, HeroIcons());
			// Back on the first page every one of the 16 is a Kappa.
			play.Tap(233, 808);
			Assert.Equal(16, HeroIcons().Count(h => h == "Kappa"));
		}
	}

	[Fact]
	public void ChosenHeroesAreSoldForTheirExp()
	{
		using (Play play = Play.Title(() => Heroes("3*2*1*1", "3*2*1*1", "0*0*1*1")))
		{
			Go(play, TAB_X, TAB_Y);
			Go(play, 457, 743);
			Assert.Equal(PAGE_INDEX.SELL_HERO, TitleSceneCtrl.currentPage);
			// Two of the three heroes are chosen. Selling them yields 300 EXP and leaves one
			// "3*2*1*1" entry.
			play.Tap(94, 226);
			play.Tap(395, 226);
			// The sell button opens the confirmation dialog; the next tap confirms it.
			play.Tap(502, 675);
			Assert.True(play.Drawn("buy_item_dialog_bg"));
			play.Tap(442, 676);
			Assert.Equal(300, PlayerPrefs.GetInt("EXP"));
			Assert.Equal(1, PlayerPrefs.GetInt("HERO_COUNT"));
			Assert.Equal("3*2*1*1", PlayerPrefs.GetString("HERO_0"));
			Assert.Equal(new[] { "Kappa" }, HeroIcons());
		}
	}

	[Fact]
	public void SellingOneOfASavedStackKeepsTheOthers()
	{
		// One saved entry with a stack count of 2. Selling one rewrites the same entry with count
		// 1 instead of removing it.
		using (Play play = Play.Title(() => Heroes("3*2*2*1")))
		{
			Go(play, TAB_X, TAB_Y);
			Go(play, 457, 743);
			play.Tap(94, 226);
			play.Tap(502, 675);
			play.Tap(442, 676);
			Assert.Equal(1, PlayerPrefs.GetInt("HERO_COUNT"));
			Assert.Equal("3*2*1*1", PlayerPrefs.GetString("HERO_0"));
		}
	}

	[Fact]
	public void SellingWithNoHeroChosenOpensNothing()
	{
		using (Play play = Play.Title(() => Heroes("3*2*1*1")))
		{
			Go(play, TAB_X, TAB_Y);
			Go(play, 457, 743);
			// With nothing chosen no dialog opens. The following tap at the confirm button's place
			// therefore changes neither EXP nor the hero count.
			play.Tap(502, 675);
			Assert.False(play.Drawn("buy_item_dialog_bg"));
			play.Tap(442, 676);
			Assert.Equal(0, PlayerPrefs.GetInt("EXP"));
			Assert.Equal(1, PlayerPrefs.GetInt("HERO_COUNT"));
		}
	}
}
