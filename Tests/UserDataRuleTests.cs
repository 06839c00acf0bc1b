using System;
using System.IO;
using UnityEngine;
using Xunit;

// The save's rules that the jobs rest on (UserDataCtrl), reached through the title that uses them.
public class UserDataRuleTests
{
	static string Ago(double seconds) { return DateTime.Now.AddSeconds(-seconds).Ticks.ToString(); }

	[Fact]
	public void EnergyComesBackEvery480SecondsUpToTheMaximum()
	{
		using (Play play = Play.Title(() => {
			PlayerPrefs.SetInt("ENERGY", 5);
			PlayerPrefs.SetString("LAST_ONLINE", Ago(7 * 480 + 450));
		}))
		{
			// away from the game: 7 energies, the 8th 450 s on its way; the title's ticking brings it
			Assert.Equal(12, UserDataCtrl.getEnergy());
			Assert.Equal(20, UserDataCtrl.MAX_ENERGY);
			int wait = 480 - UserDataCtrl.energy_timer_second;
			Assert.InRange(wait, 1, 30);
			play.Frames(wait * 30 - 30);
			Assert.Equal(12, UserDataCtrl.getEnergy());
			play.Frames(60);
			Assert.Equal(13, UserDataCtrl.getEnergy());
			Assert.Equal(13, PlayerPrefs.GetInt("ENERGY"));

			// going to the background schedules the "energy full" notice for the minutes still missing
			play.stage.phone.notifications.Clear();
			GameObject.Find("server_controller").SendMessage("OnApplicationPause", true);
			play.Frames(2);
			object[] full = play.stage.phone.notifications.Find(n => (int)n[4] == 1);
			Assert.InRange((int)full[3] / 60000, 7 * 480 / 60 - 2, 7 * 480 / 60);

			// three hours asleep: full, not above the maximum; the data singletons are not made again
			MouseInventory mice = MouseInventory.inst;
			PlayerPrefs.SetString("LAST_ONLINE", Ago(3 * 3600));
			GameObject.Find("server_controller").SendMessage("OnApplicationPause", false);
			play.Until(() => ServerControl.isDataLoaded);
			Assert.Equal(20, UserDataCtrl.getEnergy());
			Assert.Same(mice, MouseInventory.inst);
		}
	}

	[Fact]
	public void RankFollowsTheStarsOnlyAfterARankUp()
	{
		Func<bool, Action> save = rankUpShown => () => {
			UserDataCtrl.RefreshRank = rankUpShown;
			for (int i = 0; i < 3; i++) PlayerPrefs.SetInt("STAGE_Kyoto" + i, 3);
			PlayerPrefs.SetInt("STAGE_Osaka0", 2);
			PlayerPrefs.SetInt("PLAYER_RANK", 2);
			PlayerPrefs.SetInt("ENERGY", 4);
		};
		using (Play play = Play.Title(save(false)))
		{
			Assert.Equal(11, UserDataCtrl.total_stars);
			Assert.Equal(2, UserDataCtrl.player_rank);
			Assert.Equal(4, UserDataCtrl.getEnergy());
		}
		// back from a battle whose rank-up dialog was shown: 11 stars are rank 3 (9 to 17 stars),
		// with 22 energy, filled; 7 stars are missing for rank 4
		using (Play play = Play.Title(save(true)))
		{
			Assert.Equal(3, UserDataCtrl.player_rank);
			Assert.Equal(3, PlayerPrefs.GetInt("PLAYER_RANK"));
			Assert.Equal(22, UserDataCtrl.MAX_ENERGY);
			Assert.Equal(22, UserDataCtrl.getEnergy());
			Assert.Equal(7, UserDataCtrl.CalculateNextRankStars());
			Assert.False(UserDataCtrl.RefreshRank);
		}
	}

	[Fact]
	public void LoginBonusOnceADayCountingTheDaysInARow()
	{
		string file = Path.GetTempFileName();
		try
		{
			// [days ago of the last start, bonus day then, bonus day now]
			int[][] cases = { new[] { 1, 4, 5 }, new[] { 1, 20, 1 }, new[] { 3, 7, 1 } };
			foreach (int[] c in cases)
			{
				using (Play play = Play.Title(() => {
					PlayerPrefs.SetString("LOGIN_DATE", DateTime.Now.AddDays(-c[0]).ToString("yyyyMMdd"));
					PlayerPrefs.SetInt("LOGIN_BONUS_DAYS", c[1]);
				}))
				{
					LoginBonus bonus = UnityEngine.Object.FindObjectOfType<LoginBonus>();
					Assert.Equal(c[2], bonus.consecutive_days);
					Assert.Equal(c[2], PlayerPrefs.GetInt("LOGIN_BONUS_DAYS"));
					PlayerPrefs.SaveTo(file);
				}
			}
			// the program started again the same day: no second bonus
			using (Play play = Play.Title(() => PlayerPrefs.LoadFrom(file)))
			{
				Assert.Null(UnityEngine.Object.FindObjectOfType<LoginBonus>());
				Assert.Equal(1, PlayerPrefs.GetInt("LOGIN_BONUS_DAYS"));
			}
		}
		finally { File.Delete(file); }
	}
}
