using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's save. Counters and flags read and write PlayerPrefs directly; the inventories, the
/// lists and the energy are loaded by initAllData and written by the save calls.
/// Stages have a global number: country*36 + sub-area*12 + stage.
/// </summary>
public static class UserDataCtrl
{
	// ---- where the player is (this run only) ----
	public static string current_area = "Japan";
	public static string current_subarea = "Kyoto";
	public static int current_area_no;
	public static int current_subarea_no;
	public static int current_stage;
	public static int current_stage_max;
	public static bool isBossStage;
	public static bool isExtraStage;
	public static bool isTitleOpen;
	public static bool isLatestStage;
	public static int stageAddedStars;
	public static int total_stars;
	public static bool RefreshRank;
	public static GameEvent game_event;
	public static bool hasInviteCode;
	public static bool canDoLoginBonus;
	public static bool dayHasChanged;
	public static string runDate; // the date this run last saw in SetDayChange
	public static bool fb_did_connect;
	public static bool fbWritePm;
	public const int stageClearCheese = 10;

	public static int MAX_ENERGY;
	public static int energy_timer_second;
	private static int energy;

	public static List<FBMessageDef> fbMessages = new List<FBMessageDef>();
	public static List<XtraPresentDef> xtraPresents = new List<XtraPresentDef>();
	public static List<PurchaseRecord> PurchaseHistory = new List<PurchaseRecord>();

	// ---- saved settings and flags ----
	public static int tutorialPhase { get { return PlayerPrefs.GetInt("TUTORIAL_PHASE", 0); } set { PlayerPrefs.SetInt("TUTORIAL_PHASE", value); } }
	public static int player_rank { get { return PlayerPrefs.GetInt("PLAYER_RANK", 1); } set { PlayerPrefs.SetInt("PLAYER_RANK", value); } }
	public static int login_bonus_days { get { return PlayerPrefs.GetInt("LOGIN_BONUS_DAYS", 0); } set { PlayerPrefs.SetInt("LOGIN_BONUS_DAYS", value); } }
	public static int review_send { get { return PlayerPrefs.GetInt("REVIEW_SEND", 0); } set { PlayerPrefs.SetInt("REVIEW_SEND", value); } }
	public static int invite_code_entered { get { return PlayerPrefs.GetInt("INVITE_CODE_ENTERED", 0); } set { PlayerPrefs.SetInt("INVITE_CODE_ENTERED", value); } }
	public static int free_10lab { get { return PlayerPrefs.GetInt("FREE_10LAB", 0); } set { PlayerPrefs.SetInt("FREE_10LAB", value); } }
	public static string nickname { get { return PlayerPrefs.GetString("NICKNAME", string.Empty); } set { PlayerPrefs.SetString("NICKNAME", value); } }
	public static string fb_login_id { get { return PlayerPrefs.GetString("FB_LOGIN_ID", string.Empty); } set { PlayerPrefs.SetString("FB_LOGIN_ID", value); } }
	public static string fbReqeusted { get { return PlayerPrefs.GetString("FB_REQUESTED", string.Empty); } set { PlayerPrefs.SetString("FB_REQUESTED", value); } }
	public static bool fb_connected { get { return PlayerPrefs.GetInt("FB_CONNECTED", 0) == 1; } set { PlayerPrefs.SetInt("FB_CONNECTED", value ? 1 : 0); } }
	public static bool notice_on { get { return PlayerPrefs.GetInt("NOTICE_ON", 1) == 1; } set { PlayerPrefs.SetInt("NOTICE_ON", value ? 1 : 0); } }
	public static long messagesLastRead { get { return long.Parse(PlayerPrefs.GetString("MESSAGES_LAST_READ", "0")); } set { PlayerPrefs.SetString("MESSAGES_LAST_READ", value.ToString()); } }

	/// <summary>
	/// Switching music or sound also starts or stops it at once.
	/// </summary>
	public static bool bgm_on
	{
		get { return PlayerPrefs.GetInt("BGM_ON", 1) == 1; }
		set { PlayerPrefs.SetInt("BGM_ON", value ? 1 : 0); soundbgm.SetEnabled(value); }
	}
	public static bool sound_on
	{
		get { return PlayerPrefs.GetInt("SOUND_ON", 1) == 1; }
		set { PlayerPrefs.SetInt("SOUND_ON", value ? 1 : 0); csound.SetEnabled(value); }
	}

	/// <summary>
	/// Creates the game's data singletons the first time, with the save's inventories and lists,
	/// then brings the energy up to date for the time spent away.
	/// </summary>
	public static void initAllData()
	{
		if(MouseInventory.inst == null)
		{
			CharDataCtrl.inst = new CharDataCtrl();
			CharDataCtrl.inst.init();
			ItemDataCtrl.inst = new ItemDataCtrl();
			ItemDataCtrl.inst.init();
			SkillManager.inst = new SkillManager();
			SkillManager.inst.init();
			GachaTableCtrl.inst = new GachaTableCtrl();
			ItemResCtrl.inst = new ItemResCtrl();
			ItemResCtrl.inst.init();
			MouseResCtrl.inst = new MouseResCtrl();
			MouseResCtrl.inst.init();
			ItemInventory.inst = new ItemInventory();
			ItemInventory.inst.init();
			for(int i=0; i<ItemInventory.inst.totalItem(); i++)
			{
				ItemInventory.inst.getItemProp((WEAPON_INDEX)i).count = PlayerPrefs.GetInt("WEAPON_" + i, 0);
			}
			MouseInventory.inst = new MouseInventory();
			MouseInventory.inst.init();

			foreach(string s in split(PlayerPrefs.GetString("FB_MESSAGES", string.Empty), ','))
			{
				string[] f = s.Split('*');
				fbMessages.Add(new FBMessageDef(){reqid=f[0], btcnickname=f[1], userid=f[2], msg_type=int.Parse(f[3])});
			}
			foreach(string s in split(PlayerPrefs.GetString("XTRA_PRESENTS", string.Empty), ','))
			{
				string[] f = s.Split(':');
				xtraPresents.Add(new XtraPresentDef(){type=(PRESENT_XTRA)int.Parse(f[0]), id=int.Parse(f[1]), count=int.Parse(f[2]), datestr=f[3], reason=int.Parse(f[4])});
			}
			foreach(string s in split(PlayerPrefs.GetString("PURCHASE_HISTORY", string.Empty), ','))
			{
				PurchaseHistory.Add(PurchaseRecord.FromString(s));
			}
		}

		// One energy comes back every 480 seconds, also while the game is away.
		MAX_ENERGY = GetTotalEnergyAmount();
		energy = PlayerPrefs.GetInt("ENERGY", MAX_ENERGY);
		long last = long.Parse(PlayerPrefs.GetString("LAST_ONLINE", DateTime.Now.Ticks.ToString()));
		energy_timer_second = PlayerPrefs.GetInt("ENERGY_TIMER", 0) + (int)((DateTime.Now.Ticks - last) / TimeSpan.TicksPerSecond);
		addEnergy(energy_timer_second / 480);
		energy_timer_second %= 480;
		saveLastOnline();
	}

	public static void initTitle()
	{
		isTitleOpen = true;
	}

	public static void updateTutorialPhase(int phase)
	{
		tutorialPhase = phase;
	}

	// ---- day change and daily things ----

	/// <summary>
	/// The day counts as changed on the first call of a run (the once-a-day server data fill this
	/// run's statics) and when the date moves on while it runs. On the first start of a new day the
	/// login bonus opens; the bonus day counts up while the player comes back every day (day 20 is
	/// followed by day 1) and starts again at 1 after a gap.
	/// </summary>
	public static void SetDayChange()
	{
		dayHasChanged |= runDate != today();
		runDate = today();
		string last = PlayerPrefs.GetString("LOGIN_DATE", string.Empty);
		if(last != today())
		{
			login_bonus_days = (last == DateTime.Now.AddDays(-1).ToString("yyyyMMdd")) ? login_bonus_days % 20 + 1 : 1;
			PlayerPrefs.SetString("LOGIN_DATE", today());
			dayHasChanged = true;
			canDoLoginBonus = true;
		}
	}

	private static string today()
	{
		return DateTime.Now.ToString("yyyyMMdd");
	}

	private static string[] split(string s, char c)
	{
		return s.Split(new char[]{c}, StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>
	/// 1 while today's free single draw is unused.
	/// </summary>
	public static int GetFreeLab()
	{
		return PlayerPrefs.GetString("FREE_LAB_DATE", string.Empty) != today() ? 1 : 0;
	}

	public static void UpdateFreeLab()
	{
		PlayerPrefs.SetString("FREE_LAB_DATE", today());
	}

	/// <summary>
	/// A sub-area's boss gives its cheese once a day; get = true takes today's cheese.
	/// </summary>
	public static bool FreeCheeseCanGet(string subarea, bool get)
	{
		bool can = PlayerPrefs.GetString("FREE_CHEESE_" + subarea, string.Empty) != today();
		if(can && get)
		{
			PlayerPrefs.SetString("FREE_CHEESE_" + subarea, today());
		}
		return can;
	}

	public static void refreshHeroMotivation()
	{
		for(int i=0; i<HeroInventory.inst.totalUnit(); i++)
		{
			HeroInventory.inst.maxHeroMotivation(i);
		}
	}

	// ---- money and items ----
	public static int getCoins() { return PlayerPrefs.GetInt("COINS", 0); }
	public static void addCoins(int n) { PlayerPrefs.SetInt("COINS", getCoins() + n); }
	public static int getCheese() { return PlayerPrefs.GetInt("CHEESE", 0); }
	public static void addCheese(int n) { PlayerPrefs.SetInt("CHEESE", getCheese() + n); }
	public static int getExp() { return PlayerPrefs.GetInt("EXP", 0); }
	public static void addExp(int n) { PlayerPrefs.SetInt("EXP", getExp() + n); }
	public static int getSeedCount() { return PlayerPrefs.GetInt("SEED", 0); }
	public static void addSeed(int n) { PlayerPrefs.SetInt("SEED", getSeedCount() + n); }
	public static int getRareTicketCount() { return PlayerPrefs.GetInt("RARE_TICKET", 0); }
	public static void addRareTicket(int n) { PlayerPrefs.SetInt("RARE_TICKET", getRareTicketCount() + n); }
	public static int getHeroBoxMax() { return PlayerPrefs.GetInt("HERO_BOX_MAX", 8); }
	public static void upgradeHeroBox() { PlayerPrefs.SetInt("HERO_BOX_MAX", getHeroBoxMax() + 8); }

	public static void saveWeaponCount(WEAPON_INDEX widx)
	{
		PlayerPrefs.SetInt("WEAPON_" + (int)widx, ItemInventory.inst.getItemCount(widx));
	}

	// ---- energy and rank ----
	public static int getEnergy()
	{
		return energy;
	}

	/// <summary>
	/// Energy never goes above MAX_ENERGY, so adding MAX_ENERGY fills it.
	/// </summary>
	public static void addEnergy(int n)
	{
		energy = Mathf.Min(energy + n, MAX_ENERGY);
		PlayerPrefs.SetInt("ENERGY", energy);
	}

	/// <summary>
	/// Called once a second.
	/// </summary>
	public static void energyTick()
	{
		if(energy >= MAX_ENERGY)
		{
			energy_timer_second = 0;
			return;
		}
		energy_timer_second++;
		if(energy_timer_second >= 480)
		{
			energy_timer_second = 0;
			addEnergy(1);
		}
	}

	/// <summary>
	/// Minutes until the energy is full.
	/// </summary>
	public static int getEnergeyFillMinutes()
	{
		return ((MAX_ENERGY - energy) * 480 - energy_timer_second) / 60;
	}

	public static void saveLastOnline()
	{
		PlayerPrefs.SetString("LAST_ONLINE", DateTime.Now.Ticks.ToString());
		PlayerPrefs.SetInt("ENERGY_TIMER", energy_timer_second);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Rank r needs 3*(r-1)*r/2 stars: rank 2 at 3, rank 3 at 9, rank 4 at 18.
	/// </summary>
	public static int CalculateRankStars(int rank)
	{
		return 3 * (rank - 1) * rank / 2;
	}

	public static int CalculateRank(int stars)
	{
		int rank = 1;
		while(CalculateRankStars(rank + 1) <= stars)
		{
			rank++;
		}
		return rank;
	}

	/// <summary>
	/// Stars still missing for the next rank.
	/// </summary>
	public static int CalculateNextRankStars()
	{
		return CalculateRankStars(player_rank + 1) - total_stars;
	}

	public static int GetTotalEnergyAmountByRank(int rank)
	{
		return 19 + rank;
	}

	public static int GetTotalEnergyAmount()
	{
		return GetTotalEnergyAmountByRank(player_rank);
	}

	// ---- stages ----
	public static string getCurrentStagePath()
	{
		return current_area + "/" + current_subarea + "/" + current_stage;
	}

	public static string getCurrentStageScenePath()
	{
		return getCurrentStagePath() + "/Scene";
	}

	/// <summary>
	/// A stage's stars are saved under its sub-area's name followed by its number.
	/// </summary>
	public static void saveStageStat(string key, STAGE_STAT stat)
	{
		PlayerPrefs.SetInt("STAGE_" + key, (int)stat);
	}

	public static STAGE_STAT getStageStat(string subarea, int stage)
	{
		return (STAGE_STAT)PlayerPrefs.GetInt("STAGE_" + subarea + stage, 0);
	}

	/// <summary>
	/// 12 slots, one per stage number of the global numbering.
	/// </summary>
	public static STAGE_STAT[] getStageStat(AreaData adata)
	{
		STAGE_STAT[] stat = new STAGE_STAT[12];
		for(int i=0; i<adata.stageCount; i++)
		{
			stat[i] = getStageStat(adata.name, i);
		}
		return stat;
	}

	public static void saveSubAreaStat(string subarea, STAGE_STAT stat)
	{
		PlayerPrefs.SetInt("SUBAREA_" + subarea, (int)stat);
	}

	public static STAGE_STAT getSubAreaStat(string subarea)
	{
		return (STAGE_STAT)PlayerPrefs.GetInt("SUBAREA_" + subarea, 0);
	}

	public static void saveAreaStat(int country, STAGE_STAT stat)
	{
		PlayerPrefs.SetInt("AREA_" + country, (int)stat);
	}

	public static STAGE_STAT getAreaStat(int country)
	{
		return (STAGE_STAT)PlayerPrefs.GetInt("AREA_" + country, 0);
	}

	/// <summary>
	/// Keeps the better result of the stage just won. A sub-area is cleared with its boss, a
	/// country with the boss of its third sub-area.
	/// </summary>
	public static void saveCurrentStageStat(STAGE_STAT stat)
	{
		STAGE_STAT prev = getStageStat(current_subarea, current_stage);
		isLatestStage = (prev == STAGE_STAT.NOT_CLEAR);
		stageAddedStars = Mathf.Max(0, stat - prev);
		if(stat > prev)
		{
			saveStageStat(current_subarea + current_stage, stat);
			if(isBossStage)
			{
				saveSubAreaStat(current_subarea, stat);
				if(current_subarea_no == 2) saveAreaStat(current_area_no, stat);
			}
		}
		int idx = current_area_no * 36 + current_subarea_no * 12 + current_stage;
		if(idx > getLastClearedStageIndex())
		{
			PlayerPrefs.SetInt("LastClearedStage", idx);
		}
	}

	/// <summary>
	/// Global number of the furthest stage cleared (0 also while none is).
	/// </summary>
	public static int getLastClearedStageIndex()
	{
		return PlayerPrefs.GetInt("LastClearedStage", 0);
	}

	public static int getLastClearedStageNo() { return getLastClearedStageIndex() % 12; }
	public static int getLastClearedSubAreaIndex() { return getLastClearedStageIndex() / 12; }
	public static int getLastClearedSubAreaNo() { return getLastClearedStageIndex() / 12 % 3; }
	public static int getLastClearedArea() { return getLastClearedStageIndex() / 36; }

	/// <summary>
	/// 1 for a sub-area's last (boss) stage, else 0.
	/// </summary>
	public static int getStageType(int idx)
	{
		AreaData adata = MapCtrl.inst.getCountryData(idx / 36).area_data[idx / 12 % 3];
		return (idx % 12 == adata.stageCount - 1) ? 1 : 0;
	}

	/// <summary>
	/// The global stage number the player's marker stands on.
	/// </summary>
	public static int loadUserStage()
	{
		return PlayerPrefs.GetInt("USER_STAGE", 0);
	}

	public static void SaveUserStage(int idx)
	{
		PlayerPrefs.SetInt("USER_STAGE", idx);
	}

	public static int ReadSubAreaEvent(int n) { return PlayerPrefs.GetInt("SUBAREA_EVENT_" + n, 0); }
	public static void WriteSubAreaEvent(int n, int v) { PlayerPrefs.SetInt("SUBAREA_EVENT_" + n, v); }
	public static int getHeroWarn(int area) { return PlayerPrefs.GetInt("HERO_WARN_" + area, 0); }
	public static void setHeroWarn(int area, int v) { PlayerPrefs.SetInt("HERO_WARN_" + area, v); }

	/// <summary>
	/// Countries 5 and 6 fight with a fixed team of five and no hero, unless an event is on.
	/// </summary>
	public static bool AreaHasHero()
	{
		return game_event != null || (current_area_no != 5 && current_area_no != 6);
	}

	// ---- cat memo, stories, flags ----
	public static bool getCatMemo(CAT_DATA c) { return PlayerPrefs.GetInt("CAT_MEMO_" + (int)c, 0) == 1; }
	public static void enableCatMemo(CAT_DATA c) { PlayerPrefs.SetInt("CAT_MEMO_" + (int)c, 1); }
	public static bool getStory(string story) { return PlayerPrefs.GetInt("STORY_" + story, 0) == 1; }
	public static void enableStory(string story) { PlayerPrefs.SetInt("STORY_" + story, 1); }
	public static int GetXtraFlagValue(string name) { return PlayerPrefs.GetInt("XTRA_FLAG_" + name, 0); }
	public static void SetXtraFlagValue(string name, int v) { PlayerPrefs.SetInt("XTRA_FLAG_" + name, v); }

	/// <summary>
	/// The last story seen, "area_subarea_stage"; it goes to the server with the user data.
	/// </summary>
	public static void SetStoryViewed(string story)
	{
		PlayerPrefs.SetString("STORY_VIEWED", story);
	}

	// ---- events ----
	/// <summary>
	/// Makes the event chosen on the map, at difficulty type 0 easy, 1 normal, 2 hard.
	/// </summary>
	public static void CreateEvent(int eventid, Dictionary<string, object> evtdic, int type)
	{
		string lv = (new string[]{"easy", "normal", "hard"})[type] + "_";
		game_event = new GameEvent();
		game_event.id = eventid;
		game_event.level = type;
		game_event.item_type = int.Parse(evtdic["item_id"].ToString());
		game_event.expwin0 = int.Parse(evtdic[lv + "expwin0"].ToString());
		game_event.expwin1 = int.Parse(evtdic[lv + "expwin1"].ToString());
		game_event.explose = int.Parse(evtdic[lv + "explose"].ToString());
		game_event.fruit = int.Parse(evtdic[lv + "getfruitn"].ToString());
		game_event.energy = int.Parse(evtdic[lv + "try_energy"].ToString());
		game_event.remains = int.Parse(evtdic["remains"].ToString());
		game_event.hero = evtdic[lv + "getchar"].ToString();
		game_event.url = evtdic[lv + "file_url"].ToString();
		game_event.filesize = int.Parse(evtdic[lv + "file_size"].ToString());
		game_event.jewelcut = evtdic["delete_jewels"].ToString();
		game_event.save();
	}

	/// <summary>
	/// How many times the event was cleared at that difficulty.
	/// </summary>
	public static int GetEventCleared(int id, int level)
	{
		return PlayerPrefs.GetInt("EVENT_CLEAR_" + id + "_" + level, 0);
	}

	public static void AddEventCleared(int id, int level)
	{
		PlayerPrefs.SetInt("EVENT_CLEAR_" + id + "_" + level, GetEventCleared(id, level) + 1);
	}

	// ---- presents ----
	/// <summary>
	/// reason is the index of the text that says where the present came from.
	/// </summary>
	public static void AddExtraPresent(PRESENT_XTRA type, int id, int count, int reason)
	{
		DateTime d = DateTime.Now;
		xtraPresents.Add(new XtraPresentDef(){type=type, id=id, count=count, datestr=d.Year + "/" + d.Month + "/" + d.Day, reason=reason});
		PlayerPrefs.SetString("XTRA_PRESENTS", string.Join(",", xtraPresents.ConvertAll(p => p.MakeString()).ToArray()));
	}

	public static void ClearXtraPresents()
	{
		xtraPresents.Clear();
		PlayerPrefs.DeleteKey("XTRA_PRESENTS");
	}

	/// <summary>
	/// Server gifts already taken on this device, by info id.
	/// </summary>
	public static bool PresentGotten(int info_id)
	{
		return Array.IndexOf(split(PlayerPrefs.GetString("PRESENT_GET", string.Empty), ','), info_id.ToString()) >= 0;
	}

	public static void savePresntGet(int info_id)
	{
		PlayerPrefs.SetString("PRESENT_GET", PlayerPrefs.GetString("PRESENT_GET", string.Empty) + info_id + ",");
	}

	public static void SavePurchase(string code, int item_id)
	{
		PurchaseHistory.Add(new PurchaseRecord(){code=code, server_item_id=item_id});
		PlayerPrefs.SetString("PURCHASE_HISTORY", string.Join(",", PurchaseHistory.ConvertAll(p => p.makeString()).ToArray()));
	}

	// ---- friend messages ----
	public static void AddFBMessage(FBMessageDef msg)
	{
		fbMessages.Add(msg);
		PlayerPrefs.SetString("FB_MESSAGES", string.Join(",", fbMessages.ConvertAll(m => m.MakeString()).ToArray()));
	}

	public static void RemFBMessage(string reqid)
	{
		fbMessages.RemoveAll(m => m.reqid == reqid);
		PlayerPrefs.SetString("FB_MESSAGES", string.Join(",", fbMessages.ConvertAll(m => m.MakeString()).ToArray()));
	}

	/// <summary>
	/// Fetches the senders' profile pictures for the friend messages dialog.
	/// </summary>
	public static IEnumerator loadMsgResources(MonoBehaviour mb)
	{
		for(int i=0; i<fbMessages.Count; i++)
		{
			FBMessageDef m = fbMessages[i];
			WWW www = new WWW("http://graph.facebook.com/" + m.userid + "/picture");
			yield return www;
			if(www.error == null)
			{
				m.pic = www.texture;
				m.pic_loaded = true;
			}
		}
	}

	/// <summary>
	/// Fetches the friends' profile pictures for their markers on the map.
	/// </summary>
	public static IEnumerator loadFBPictures(FacebookManager fm)
	{
		for(int i=0; i<fm.map_icons.Count; i++)
		{
			WWW www = new WWW("http://graph.facebook.com/" + fm.map_icons[i].fb_user_id + "/picture");
			yield return www;
			if(www.error == null)
			{
				fm.map_icons[i].UpdateTexture(www.texture);
				fm.stage_icons[i].UpdateTexture(www.texture);
			}
		}
	}

	// ---- inventories ----
	/// <summary>
	/// A mouse is saved as "data*level", the lanes as the unit index each holds.
	/// </summary>
	public static void saveMouseInventory()
	{
		PlayerPrefs.SetInt("MOUSE_COUNT", MouseInventory.inst.totalUnit());
		for(int i=0; i<MouseInventory.inst.totalUnit(); i++)
		{
			saveMouseUnit(i);
		}
	}

	public static void saveMouseUnit(int uidx)
	{
		MouseUnit mu = MouseInventory.inst.getMouseUnit(uidx);
		PlayerPrefs.SetString("MOUSE_" + uidx, mu.data_idx + "*" + mu.level);
	}

	public static void saveSelectedMouse(int lane)
	{
		PlayerPrefs.SetInt("MOUSE_SELECT_" + lane, MouseInventory.inst.getSelectedMouseIndex(lane));
	}

	public static void loadMouseInventory()
	{
		int n = PlayerPrefs.GetInt("MOUSE_COUNT", 0);
		for(int i=0; i<n; i++)
		{
			string[] f = PlayerPrefs.GetString("MOUSE_" + i).Split('*');
			MouseUnit mu = new MouseUnit();
			mu.data_idx = int.Parse(f[0]);
			mu.level = int.Parse(f[1]);
			MouseInventory.inst.addMouseToList(mu);
		}
		for(int i=0; PlayerPrefs.HasKey("MOUSE_SELECT_" + i); i++)
		{
			MouseInventory.inst.selectMouse(PlayerPrefs.GetInt("MOUSE_SELECT_" + i));
		}
	}

	/// <summary>
	/// A hero is saved as "data*level*amount*motivation".
	/// </summary>
	public static void saveHeroInventory()
	{
		PlayerPrefs.SetInt("HERO_COUNT", HeroInventory.inst.totalUnit());
		for(int i=0; i<HeroInventory.inst.totalUnit(); i++)
		{
			saveHeroUnit(i);
		}
	}

	public static void saveHeroUnit(int uidx)
	{
		HeroUnit hu = HeroInventory.inst.getHeroUnit(uidx);
		PlayerPrefs.SetString("HERO_" + uidx, hu.data_idx + "*" + hu.level + "*" + hu.amount + "*" + (int)hu.cMotivation);
	}

	/// <summary>
	/// All heroes are read before any is inserted, and saved again at the end, because inserting a
	/// stack saves the inventory while it is still part loaded.
	/// </summary>
	public static void loadHeroInventory()
	{
		List<HeroUnit> list = new List<HeroUnit>();
		int n = PlayerPrefs.GetInt("HERO_COUNT", 0);
		for(int i=0; i<n; i++)
		{
			string[] f = PlayerPrefs.GetString("HERO_" + i).Split('*');
			HeroUnit hu = new HeroUnit();
			hu.data_idx = int.Parse(f[0]);
			hu.level = int.Parse(f[1]);
			hu.amount = int.Parse(f[2]);
			hu.cMotivation = (MOTIVATION)int.Parse(f[3]);
			list.Add(hu);
		}
		foreach(HeroUnit hu in list)
		{
			HeroInventory.inst.insertLoadedHero(hu);
		}
		saveHeroInventory();
	}

	// ---- play log, sent with the user data ----
	public static void LogContinue() { PlayerPrefs.SetInt("LOG_CONTINUE", PlayerPrefs.GetInt("LOG_CONTINUE", 0) + 1); }
	public static void LogRefill() { PlayerPrefs.SetInt("LOG_REFILL", PlayerPrefs.GetInt("LOG_REFILL", 0) + 1); }
	public static void LogHeroUsed() { PlayerPrefs.SetInt("LOG_HERO_USED", PlayerPrefs.GetInt("LOG_HERO_USED", 0) + 1); }

	/// <summary>
	/// rank*stars*last cleared stage*coins*cheese*exp*continues*refills*heroes used*last story.
	/// </summary>
	public static string GetUserDataString()
	{
		return player_rank + "*" + total_stars + "*" + getLastClearedStageIndex() + "*" + getCoins() + "*" + getCheese() + "*" + getExp()
			+ "*" + PlayerPrefs.GetInt("LOG_CONTINUE", 0) + "*" + PlayerPrefs.GetInt("LOG_REFILL", 0) + "*" + PlayerPrefs.GetInt("LOG_HERO_USED", 0)
			+ "*" + PlayerPrefs.GetString("STORY_VIEWED", string.Empty);
	}

	public static int GetUserDataVersion()
	{
		return 1;
	}
}
