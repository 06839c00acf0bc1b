/*
 * The shops, the lab and the store are driven on top of Play.Title. Title layers cheese, coins and
 * tutorial phase into the save, and Lab also marks both free draws used and opens the lab tab.
 * Store purchases pass through play.stage.phone, whose payNext, catalogue and loading fields each
 * test sets or reads. Dialog and Answer find CommonDialog draws by the suffix of their sprite
 * name. The results are read back through UserDataCtrl getters, HeroInventory and PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The shops and the lab, and the store through the phone stand-in, behind the binary check
// of a title built the start's way.
public class ShopTests
{
	/// <summary>
	/// The title's tab bar: shop and lab buttons on one row.
	/// </summary>
	const float TAB_SHOP = 320, TAB_LAB = 448, TABS_Y = 900;
	/// <summary>
	/// The hub's three shop buttons share one x. HUB_X and HUB_ITEM are both 505, one used as the x
	/// and the other as the y.
	/// </summary>
	const float HUB_X = 505, HUB_CHEESE = 272, HUB_ITEM = 505, HUB_WEAPON = 761;
	/// <summary>
	/// The lab's single, multi and premium draw buttons, all at x 474.
	/// </summary>
	const float LAB_X = 474, LAB_SINGLE = 345, LAB_MULTI = 545, LAB_PREMIUM = 745;

	// A named player past the tutorial (or in the given phase) with today's bonus taken; save() adds to the save.
	static Play Title(int cheese, int coins, int phase = 99, Action save = null)
	{
		return Play.Title(() =>
		{
			// This runs after Play.Title's own defaults, so phase overrides the 99 set there.
			PlayerPrefs.SetInt("TUTORIAL_PHASE", phase);
			PlayerPrefs.SetInt("CHEESE", cheese);
			PlayerPrefs.SetInt("COINS", coins);
			// The caller's additions run last and can override the cheese, coins or phase just
			// written.
			if (save != null) save();
		});
	}

	// The lab with today's free draw and the free multi draw used.
	static Play Lab(int cheese, int coins, Action save = null)
	{
		Play play = Title(cheese, coins, 99, () =>
		{
			// Today's date in FREE_LAB_DATE and FREE_10LAB = 1 mark both free draws used, so every
			// draw in a Lab test costs coins, cheese or a ticket.
			PlayerPrefs.SetString("FREE_LAB_DATE", DateTime.Now.ToString("yyyyMMdd"));
			PlayerPrefs.SetInt("FREE_10LAB", 1);
			if (save != null) save();
		});
		Go(play, TAB_LAB, TABS_Y);
		return play;
	}

	static void Go(Play play, float x, float y) { play.Tap(x, y); play.Idle(); }

	/// <summary>
	/// Matches only CommonDialog draws, by the end of the sprite name.
	/// </summary>
	static bool Dialog(string text) { return GUI.lastFrame.Any(d => d.owner == "CommonDialog" && d.what.EndsWith(text)); }

	// Waits for the open dialog to settle and taps its button.
	static void Answer(Play play, string button)
	{
		float last = -1;
		// The button's y is compared with the previous frame's. The wait ends only when two frames
		// in a row agree, that is, once the dialog has stopped sliding. last starts at -1, so the
		// first frame never counts.
		play.Until(() =>
		{
			GUIDraw b = GUI.lastFrame.FirstOrDefault(d => d.owner == "CommonDialog" && d.what.EndsWith(button));
			bool still = b != null && b.screen.y == last;
			last = b == null ? -1 : b.screen.y;
			return still;
		});
		// Tapped at the centre of its drawn rect. Sixty frames and Idle then let the dialog close
		// and any page change finish.
		Rect r = GUI.lastFrame.First(d => d.owner == "CommonDialog" && d.what.EndsWith(button)).screen;
		play.Tap(r.x + r.width / 2, r.y + r.height / 2);
		play.Frames(60);
		play.Idle();
	}

	// The digits drawn at this height, left to right.
	static string Number(float y)
	{
		// No x window here: every digit on the row forms one number, so each row must hold a
		// single number.
		return string.Concat(GUI.lastFrame.Where(d => d.what.StartsWith("GUIs/title/numbers/") && d.screen.y == y)
			.OrderBy(d => d.screen.x).Select(d => d.what.Substring(19)));
	}

	// Opens the shop hub and one of its shops.
	static void Shop(Play play, float hubY)
	{
		Go(play, TAB_SHOP, TABS_Y);
		Go(play, HUB_X, hubY);
	}

	// Runs a lab draw to its end and closes it with its button.
	static void Draw(Play play, float y, PAGE_INDEX page)
	{
		// Tapping starts the draw. After the draw page shows, the loop taps whichever ok_btn is
		// drawn on each frame until the page is GACHA again. This covers draws that ask for OK
		// more than once.
		play.Tap(LAB_X, y);
		play.Until(() => TitleSceneCtrl.currentPage == page);
		play.Until(() =>
		{
			GUIDraw ok = GUI.lastFrame.FirstOrDefault(d => d.what.EndsWith("ok_btn"));
			if (ok != null) play.Tap(ok.screen.x + ok.screen.width / 2, ok.screen.y + ok.screen.height / 2);
			return TitleSceneCtrl.currentPage == PAGE_INDEX.GACHA;
		}, 900);
		play.Idle();
	}

	static List<HeroUnit> Heroes()
	{
		// Reads every unit from the inventory, indexes 0 to totalUnit() - 1.
		return Enumerable.Range(0, HeroInventory.inst.totalUnit()).Select(i => HeroInventory.inst.getHeroUnit(i)).ToList();
	}

	[Fact]
	public void ShopHubOpensEachShop()
	{
		using (Play play = Title(0, 0))
		{
			Shop(play, HUB_CHEESE);
			Assert.Equal(PAGE_INDEX.CHEESE_SHOP, TitleSceneCtrl.currentPage);
			// Escape steps back from a shop to the hub.
			play.Key(KeyCode.Escape);
			play.Idle();
			Go(play, HUB_X, HUB_ITEM);
			Assert.Equal(PAGE_INDEX.ITEM_SHOP, TitleSceneCtrl.currentPage);
			play.Key(KeyCode.Escape);
			play.Idle();
			Go(play, HUB_X, HUB_WEAPON);
			Assert.Equal(PAGE_INDEX.WEAPON_SHOP, TitleSceneCtrl.currentPage);
			play.Key(KeyCode.Escape);
			play.Idle();
			Assert.Equal(PAGE_INDEX.SHOP, TitleSceneCtrl.currentPage);
		}
	}

	[Fact]
	public void InTutorialPhase8OnlyTheWeaponShopOpens()
	{
		using (Play play = Title(0, 0, 8))
		{
			Go(play, TAB_SHOP, TABS_Y);
			Go(play, HUB_X, HUB_CHEESE);
			Go(play, HUB_X, HUB_ITEM);
			// In phase 8 the cheese and item buttons leave the page on the hub; only the weapon
			// button opens a shop.
			Assert.Equal(PAGE_INDEX.SHOP, TitleSceneCtrl.currentPage);
			Go(play, HUB_X, HUB_WEAPON);
			Assert.Equal(PAGE_INDEX.WEAPON_SHOP, TitleSceneCtrl.currentPage);
		}
	}

	[Fact]
	public void CheeseShopShowsTheStoreCataloguesPacks()
	{
		using (Play play = Title(0, 0))
		{
			Go(play, TAB_SHOP, TABS_Y);
			// Tap instead of Go, because the rows are checked while the page is still sliding in.
			play.Tap(HUB_X, HUB_CHEESE);
			// The scroll bar slides in with the last row, not ahead of it.
			play.Until(() => GUI.lastFrame.Any(d => d.what.EndsWith("scrollview_bg") && d.screen.x == 620));
			// By the frame the scroll bar reaches x 620, every row's background must already be at
			// x 130.
			Assert.All(GUI.lastFrame.Where(d => d.what.EndsWith("cheese_item_dlg_bg")), d => Assert.Equal(130, d.screen.x));
			play.Idle();
			// The catalogue's prices (data/item/cheese_items_android has 100, 300, 600, 1200 ...).
			Assert.Equal("100", Number(452));
			// The rows are 156 pixels apart: 452, 608, 764, 920.
			Assert.Equal("250", Number(608));
			Assert.Equal("500", Number(764));
			Assert.Equal("900", Number(920));
			// After Idle the phone's catalogue request must have finished.
			Assert.False(play.stage.phone.loading);
		}
	}

	[Fact]
	public void ACheesePurchaseAnswersUnpaidAndAddsNothing()
	{
		using (Play play = Title(500, 0))
		{
			Shop(play, HUB_CHEESE);
			// The first pack's buy button. Without payNext the phone answers unpaid: cheese stays
			// 500 and no thanks dialog is shown.
			play.Tap(533, 429);
			play.Frames(30);
			Assert.Equal(500, UserDataCtrl.getCheese());
			Assert.False(Dialog("buy_thank_you"));
		}
	}

	[Fact]
	public void APaidPurchaseAddsThePacksCheese()
	{
		using (Play play = Title(500, 0))
		{
			Shop(play, HUB_CHEESE);
			// Only the next purchase is paid. Cheese goes 500 → 530, so this pack adds 30.
			play.stage.phone.payNext = true;
			play.Tap(533, 429);
			play.Frames(30);
			Assert.Equal(530, UserDataCtrl.getCheese());
			Assert.True(Dialog("buy_thank_you"));
		}
	}

	[Fact]
	public void TheFreeRowOpensTheOfferWall()
	{
		using (Play play = Title(0, 0))
		{
			Shop(play, HUB_CHEESE);
			// The top row, at 273, is the free one.
			play.Tap(533, 273);
			Assert.Contains("[log] HandleViewOpened of view type OFFERWALL", play.log);
		}
	}

	[Fact]
	public void NoStoreDataShowsItsDialogAndGoesBackToTheHub()
	{
		using (Play play = Title(0, 0))
		{
			// Set after the title is up and before the cheese shop asks, so that request finds no
			// store data.
			play.stage.phone.catalogue = "/nonexistent/store_catalogue.txt";
			Go(play, TAB_SHOP, TABS_Y);
			play.Tap(HUB_X, HUB_CHEESE);
			play.Until(() => Dialog("no_store_data"));
			Answer(play, "ok_btn");
			Assert.Equal(PAGE_INDEX.SHOP, TitleSceneCtrl.currentPage);
		}
	}

	[Fact]
	public void ItemShopSpendsCheeseOnEachItemsEffect()
	{
		using (Play play = Title(500, 0))
		{
			Shop(play, HUB_ITEM);
			// Rows 0, 1, 3 and 4 are bought, and row 2 is skipped. Each purchase is the row's buy
			// button, the dialog's OK at (442, 676), then the closing OK at (320, 676).
			foreach (int row in new[] { 0, 1, 3, 4 })
			{
				if (row == 4)
				{
					// Row 4 is below the view: the list is dragged up 300 pixels, from y 700 to
					// 400, and given 20 frames to settle.
					Input.Drag(Runtime.frame, new Vector2(300, 960 - 700), new Vector2(300, 960 - 400), 10);
					play.Frames(20);
				}
				// Rows start at 273 and are 155 apart. Row 3 is at 738, and row 4 lands at 273 +
				// 620 - 300 = 593 after the scroll.
				play.Tap(532, row == 4 ? 273 + 155 * 4 - 300 : 273 + 155 * row);
				play.Tap(442, 676);
				play.Tap(320, 676);
			}
			// The four prices sum to 80, leaving 420.
			Assert.Equal(500 - 30 - 10 - 30 - 10, UserDataCtrl.getCheese());
			Assert.Equal(30000, UserDataCtrl.getExp());
			Assert.Equal(5000, UserDataCtrl.getCoins());
			Assert.Equal(16, UserDataCtrl.getHeroBoxMax());
			Assert.Equal(1, UserDataCtrl.getSeedCount());
		}
	}

	[Fact]
	public void ItemShopRefusesTooLittleCheese()
	{
		// Five cheese is too little for the first row. The refusal dialog spends nothing, and its
		// OK opens the cheese shop.
		using (Play play = Title(5, 0))
		{
			Shop(play, HUB_ITEM);
			play.Tap(532, 273);
			play.Until(() => Dialog("go_to_cheese_shop"));
			Assert.Equal(5, UserDataCtrl.getCheese());
			Assert.Equal(0, UserDataCtrl.getExp());
			Answer(play, "ok_btn");
			Assert.Equal(PAGE_INDEX.CHEESE_SHOP, TitleSceneCtrl.currentPage);
		}
	}

	[Fact]
	public void WeaponShopSpendsCheeseAndSavesTheCount()
	{
		using (Play play = Title(500, 0))
		{
			Shop(play, HUB_WEAPON);
			// Weapon rows are 152 apart from 271. Row 1 costs 5 (500 → 495), and WEAPON_1 counts
			// the purchase.
			play.Tap(532, 271 + 152);
			play.Tap(442, 676);
			Assert.Equal(495, UserDataCtrl.getCheese());
			Assert.Equal(1, PlayerPrefs.GetInt("WEAPON_1"));
		}
	}

	[Fact]
	public void WeaponShopStopsAt99AndRefusesTooLittleCheese()
	{
		// Four cheese, and 98 of weapon 0.
		using (Play play = Title(4, 0, 99, () => PlayerPrefs.SetInt("WEAPON_0", 98)))
		{
			Shop(play, HUB_WEAPON);
			// Row 0 costs 1 (4 → 3) and brings weapon 0 to 99.
			play.Tap(532, 271);
			play.Tap(442, 676);
			play.Tap(320, 676);
			Assert.Equal(99, PlayerPrefs.GetInt("WEAPON_0"));
			Assert.Equal(3, UserDataCtrl.getCheese());
			// At 99, the next tap on row 0 brings no refusal dialog and spends nothing.
			play.Tap(532, 271);
			play.Frames(60);
			Assert.False(Dialog("go_to_cheese_shop"));
			// Row 1 costs 5, more than the 3 left, so the cheese-shop dialog opens.
			play.Tap(532, 271 + 152);
			play.Until(() => Dialog("go_to_cheese_shop"));
			Assert.Equal(3, UserDataCtrl.getCheese());
			Assert.Equal(0, PlayerPrefs.GetInt("WEAPON_1"));
			Answer(play, "ok_btn");
			Assert.Equal(PAGE_INDEX.CHEESE_SHOP, TitleSceneCtrl.currentPage);
		}
	}

	[Fact]
	public void LabDrawsForCoinsAddHeroesFromTheTable()
	{
		// 1350 coins pay for one single draw at 350 (leaving 1000) and one multi draw at 1000
		// (leaving 0). Heroes() then encodes each hero as data_idx * 10 + level, so a Kappa (3) at
		// level 1 is 31.
		using (Play play = Lab(0, 1350))
		{
			Draw(play, LAB_SINGLE, PAGE_INDEX.SINGLE_GACHA);
			Assert.Equal(1000, UserDataCtrl.getCoins());
			Draw(play, LAB_MULTI, PAGE_INDEX.MULTI_GACHA);
			Assert.Equal(0, UserDataCtrl.getCoins());
			// HERO_COUNT counts saved entries, not heroes; same heroes stack into one entry.
			Assert.Equal(4, PlayerPrefs.GetInt("HERO_COUNT"));
			// data/gacha_table row 1 draws Fox (0) lv 0-1, Fox blue (1) lv 0, Kappa (3) or Tanuki (6) lv 0-1.
			Assert.All(Heroes(), h => Assert.Contains(h.data_idx * 10 + h.level, new[] { 0, 1, 10, 30, 31, 60, 61 }));
		}
	}

	[Fact]
	public void LabFreeDrawsSpendNoCoins()
	{
		// Plain Title, not Lab: both free draws are still available, so no coins are needed.
		using (Play play = Title(0, 0))
		{
			Go(play, TAB_LAB, TABS_Y);
			Draw(play, LAB_SINGLE, PAGE_INDEX.SINGLE_GACHA);
			Draw(play, LAB_MULTI, PAGE_INDEX.MULTI_GACHA);
			// After the free draws, the single draw has no free use left (GetFreeLab is 0) and
			// free_10lab is 1. With 0 coins the next single draw is refused.
			Assert.Equal(4, HeroInventory.inst.getTotalHeroPerUnit());
			Assert.Equal(0, UserDataCtrl.GetFreeLab());
			Assert.Equal(1, UserDataCtrl.free_10lab);
			play.Tap(LAB_X, LAB_SINGLE);
			play.Until(() => Dialog("lab_no_coin"));
		}
	}

	[Fact]
	public void LabPremiumDrawSpendsARareTicketElseCheese()
	{
		// One rare ticket and 100 cheese. The first premium draw takes the ticket and leaves the
		// cheese. The second finds no ticket and costs 100 cheese.
		using (Play play = Lab(100, 0, () => PlayerPrefs.SetInt("RARE_TICKET", 1)))
		{
			Draw(play, LAB_PREMIUM, PAGE_INDEX.SINGLE_GACHA);
			Assert.Equal(0, UserDataCtrl.getRareTicketCount());
			Assert.Equal(100, UserDataCtrl.getCheese());
			Draw(play, LAB_PREMIUM, PAGE_INDEX.SINGLE_GACHA);
			Assert.Equal(0, UserDataCtrl.getCheese());
			// data/premium_gacha_table draws Fox blue lv 3, Fox gold lv 0, Kappa blue or Tanuki blue lv 3.
			Assert.All(Heroes(), h => Assert.Contains(h.data_idx * 10 + h.level, new[] { 13, 20, 43, 73 }));
			Assert.Equal(2, PlayerPrefs.GetInt("HERO_COUNT"));
		}
	}

	[Fact]
	public void LabRefusesTooFewCoinsAndAFullHeroBox()
	{
		// 349 coins is one short of the 350 single draw. The refusal keeps the lab page, and its
		// OK goes to the item shop.
		using (Play play = Lab(0, 349))
		{
			play.Tap(LAB_X, LAB_SINGLE);
			play.Until(() => Dialog("lab_no_coin"));
			Assert.Equal(349, UserDataCtrl.getCoins());
			Assert.Equal(PAGE_INDEX.GACHA, TitleSceneCtrl.currentPage);
			Answer(play, "ok_btn");
			Assert.Equal(PAGE_INDEX.ITEM_SHOP, TitleSceneCtrl.currentPage);
		}
		// A fresh engine with one saved entry stacking 8 heroes, which makes the box full. The
		// draw is refused before any coins are spent, and the extend button leads to the item
		// shop.
		using (Play play = Lab(0, 1000, () => { PlayerPrefs.SetInt("HERO_COUNT", 1); PlayerPrefs.SetString("HERO_0", "0*0*8*3"); }))
		{
			play.Tap(LAB_X, LAB_SINGLE);
			play.Until(() => Dialog("box_full_text"));
			Assert.Equal(1000, UserDataCtrl.getCoins());
			Assert.Equal(8, HeroInventory.inst.getTotalHeroPerUnit());
			Answer(play, "extend_btn");
			Assert.Equal(PAGE_INDEX.ITEM_SHOP, TitleSceneCtrl.currentPage);
		}
	}
}
