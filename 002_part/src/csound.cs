/*
 * Plays sound effects through a pool of AudioSources and clips that a soundbank component hands
 * over in _Init, with integer constants naming clip indices for three sound sets. Callers use
 * SeReq to claim the next pool slot in turn, Prepare to rewind the slot counter, SeReqLoop for a
 * looping clip on slot 0, and a throttled SeReq overload for repeated requests. Every play route
 * ends in _PlaySound, which does nothing while sound is disabled. All state is static, so _Init
 * must run before any play or stop call.
 */
using UnityEngine;

public class csound
{
	/// <summary>
	/// Indices into the clip array; several names share a value (SE_BARD_SONG and SE_WHISPER_CHARM
	/// both equal SE_HEAL's 50), so they play the same clip.
	/// </summary>
	public const int SE_JE_DRAG = (0);
	public const int SE_JE_DROP = (1);
	public const int SE_SHOWROT = (2);
	public const int SE_ITEM_SELECT = (3);
	public const int SE_JE_ROTATE_END = (4);
	public const int SE_DRAG_ENTER_BOX = (5);
	public const int SE_GUITAR_RIFF = (6);
	public const int SE_STAR = (7);
	public const int SE_CLEAR = (8);
	public const int SE_JE_BOSSBATTLE = (9);
	public const int SE_CANTMOVE = (10);
	public const int SE_JE_SLIDE = (11);
	public const int SE_JE_MOVE = (12);
	public const int SE_MORPH = (13);
	public const int SE_TIMEADD = (14);
	public const int SE_JE_BIGMOUSE = (15);
	public const int SE_POWER_UP = (16);
	public const int SE_BIGM_JUMP = (17);
	public const int SE_BIGM_DOWN = (18);
	public const int SE_BIGM_TRANS = (19);
	public const int SE_MGUN_ATTACK = (20);
	public const int SE_BIGM_SP_ATTACK = (21);
	public const int SE_ITEM_OPEN = (22);
	public const int SE_ITEM_CLOSE = (23);
	public const int SE_ITEM_TORNADO = (24);
	public const int SE_ITEM_BOMB = (25);
	public const int SE_ITEM_CHARM = (26);
	public const int SE_ITEM_REDCOW = (27);
	public const int SE_ITEM_ONION = (28);
	public const int SE_ITEM_POTION = (29);
	public const int SE_ITEM_CUTTER = (30);
	public const int SE_ITEM_NOITEMS = (31);
	public const int SE_OTHER_PAUSE = (32);
	public const int SE_OTHER_FIGHT = (33);
	public const int SE_OTHER_COUNT = (34);
	public const int SE_OTHER_FIREWORK = (35);
	public const int SE_EXP_UP = (36);
	public const int SE_HIT_LIGHT = (37);
	public const int SE_ARROW_CRITICAL = (38);
	public const int SE_BEE_ATTACK = (39);
	public const int SE_SHOOT_LIGHT = (40);
	public const int SE_MONKEY_ATTACK = (41);
	public const int SE_OTHER_CONTINUEGHOST = (42);
	public const int SE_HIT_PUNCH = (43);
	public const int SE_WALK = (44);
	public const int SE_ATTACK_UP = (45);
	public const int SE_HIT_CATPUNCH = (46);
	public const int SE_SHOOT_FIRE = (47);
	public const int SE_SHOOT_POISON = (48);
	public const int SE_LIGHTNING = (49);
	public const int SE_HEAL = (50);
	public const int SE_HIT_FIRE = (51);
	public const int SE_SHOOT_WHIRLWIND = (52);
	public const int SE_DEAD_MOUSE = (53);
	public const int SE_FRYPAN_CRITICAL = (54);
	public const int SE_DEAD_CAT = (55);
	public const int SE_CRITICAL = (56);
	public const int SE_COOKING = (57);
	public const int SE_FRYPAN = (58);
	public const int SE_AGILITY_UP = (59);
	public const int SE_HAMMER = (60);
	public const int SE_SHOOT_HAMMERWAVE = (61);
	public const int SE_VIOLIN_HIT = (62);
	public const int SE_BARD_SONG = (50);
	public const int SE_LOCK_ON = (63);
	public const int SE_WHISPER_CHARM = (50);
	public const int SE_SHOOT_SONGWAVE = (64);
	public const int SE_WHISPER = (65);
	public const int SE_JE_MATCH_J1 = (66);
	public const int SE_JE_MATCH_J2 = (67);
	public const int SE_JE_MATCH_J3 = (68);
	public const int SE_JE_MATCH_J4 = (69);
	public const int SE_JE_MATCH_J5 = (70);
	public const int SE_HIT_HAMMERWAVE = (71);
	public const int SE_VIOLIN_CRITICAL_HIT = (62);
	public const int SE_STEAL = (72);
	public const int SE_SLASH_HIT = (73);
	public const int SE_SLASH_CRITICAL_HIT = (73);
	public const int SE_IMPACT_HIT = (51);
	public const int SE_IMPACT_CRITICAL_HIT = (51);
	public const int SE_SHOOT_SWORDFIRE = (52);
	public const int SE_SHOOT_LAZER = (74);
	public const int SE_SHOOT_KDANCE = (46);
	public const int SE_SHOOT_SAMBA = (46);
	public const int SE_SHOOT_ARROW = (75);
	public const int SE_SHOOT_FIREARROW = (75);
	public const int SE_SHOOT_LEAF = (75);
	public const int SE_SHOOT_CUMBER = (75);
	public const int SE_SHOOT_POISON_HIT = (76);
	public const int SE_HIT_ARROW = (77);
	public const int SE_HIT_LAZER = (51);
	public const int SE_HIT_SONGWAVE = (51);
	public const int SE_HIT_KDANCE = (51);
	public const int SE_HIT_SAMBA = (51);
	public const int SE_JE_COMBO1 = (78);
	public const int SE_JE_COMBO2 = (79);
	public const int SE_JE_COMBO3 = (80);
	public const int SE_JE_COMBO4 = (81);
	public const int SE_JE_COMBO5 = (82);
	public const int SE_JE_COMBO6 = (83);
	public const int SE_JE_COMBO7 = (84);
	public const int SE_JE_COMBO8 = (85);
	public const int SE_JE_COMBO9 = (86);
	public const int SE_JE_COMBO10 = (87);
	public const int SE_HIT_WHIP = (88);
	public const int SE_HIT_LEAF = (89);
	public const int SE_BIG_THUNDER = (90);
	/// <summary>
	/// Number of distinct game indices, 0 through 90.
	/// </summary>
	public const int GAME_SE_COUNT = (91);

	/// <summary>
	/// A separate small index set whose values overlap the game and title indices, so which clip
	/// plays depends on which set was loaded into aclips.
	/// </summary>
	public const int SE_FADEOUT = (0);
	public const int SE_FADEIN = (13);
	public const int SE_STARTGAME = (4);

	public const int SE_SELECT_AREA = (0);
	public const int SE_TITLE_UNUSED = (1);
	public const int SE_TITLE_UNUSED2 = (2);
	public const int SE_SELECT_STAGE = (12);
	public const int SE_SELECT_HERO = (12);
	public const int SE_SELECT_ICON = (12);
	public const int SE_BATTLE_START = (15);
	public const int SE_GET_PRESEENT = (3);
	public const int SE_CLICK_EVENT_ICON = (4);
	public const int SE_OPEN_EVENT = (12);
	public const int SE_TAP_MICE = (6);
	public const int SE_MOUSE_LEVELUP_BUTTON = (7);
	public const int SE_MOUSE_POWERUP = (16);
	public const int SE_MOUSE_EVOLUTION = (7);
	public const int SE_SELECT_MOUSE = (9);
	public const int SE_SWAP_MOUSE = (17);
	public const int SE_SORT_BTN = (14);
	public const int SE_BUY_ITEM = (9);
	public const int SE_COINS_NOT_ENOUGH = (17);
	public const int SE_START_LAB = (11);
	public const int SE_LAB_ENGINE = (12);
	public const int SE_LAB_RESULT = (19);
	public const int SE_SELECT_CAT = (19);
	public const int SE_LOGIN_BONUS = (19);
	public const int SE_RECHARGE_ENERGY = (16);
	public const int SE_CAT_MEOW = (20);
	public const int SE_CASH_REGISTER = (21);
	public const int SE_STAGE_UNLOCK = (11);
	/// <summary>
	/// Title indices run 0 through 21, and several are reused, e.g. 12 for stage, hero and icon
	/// selection and for opening an event.
	/// </summary>
	public const int TITLE_SE_COUNT = (22);
	
	private static bool m_PlayPaused = false;
	private static bool m_CoverClosed = false;
	
	private static bool audioLoaded = false;
	/// <summary>
	/// Next pool slot for SeReq; it keeps climbing past nSrc until Prepare resets it.
	/// </summary>
	private static int curIx = 0;
	
	private static AudioSource[] audiosrc;
	private static AudioClip[] aclips;

	public static bool fSndPlayed = false;
	private static bool soundEnabled = false;
	private static int nSrc = 0;

	public csound(){
	}

	/// <summary>
	/// Countdown shared by every caller of the throttled SeReq, whatever the effect.
	/// </summary>
	private static float rep_timer = 0;
	
	public static void Init(GameObject sound_bank, int size)
	{
		_Init(sound_bank);
	}
	
	public static bool LoadSe(int seq, int bank)
	{
		return false;
	}

	public static bool LoadMidi(int seq)
	{
		return false;
	}
	
	public static void Prepare()
	{
		curIx = 0;
	}
	
	public static int SeReq(int req, ref Vector3 v)
	{
		return SeReq(req);
	}
	
	/// <summary>
	/// Subtracts the frame delta on each call and plays only when the countdown goes negative, then
	/// restarts it at repinterval. With repinterval 0.2 and one call per 60 fps frame, about one
	/// call in 13 plays; calling twice per frame drains the timer twice as fast.
	/// </summary>
	public static int SeReq(int req, float repinterval)
	{
		rep_timer -= Time.deltaTime;		
		if (rep_timer < 0) {
			rep_timer = repinterval;
			return SeReq(req);
		}
		return 0;
	}

	/// <summary>
	/// Each call takes the next slot. With nSrc 4, the first four calls after Prepare play on slots
	/// 0 to 3 and return 1; later calls return 0 and play nothing.
	/// </summary>
	public static int SeReq(int req)
	{
		if(curIx < nSrc)
		{
			_PlaySound(curIx, req, false, false);
			curIx++;
			return 1;
		}
		curIx++;
		return 0;
	}

	public static int SeReqLoop(int req)
	{
		// Always slot 0 with force set, so the loop starts even if slot 0 is busy; a later SeReq
		// landing on slot 0 turns looping off again.
		_PlaySound(0, req, true, true);
		return 0;
	}
	
	public static void AllStop()
	{
		// Stops only slots 0 and 1.
		for(int i=0;i<2;i++)
		{
			audiosrc[i].Stop();
		}
	}
	
	public static void AllPause(bool pause)
	{
	}
	
	public static void CoverClosed(bool closed)
	{
	}

	//Sound Bank Initialize
	//pass the created sound bank
	public static void _Init(GameObject sound_bank)
	{
		soundEnabled = false;
		fSndPlayed = false;
		// Looks the component up by type name; the arrays below are taken by reference, so the
		// soundbank and this class share the same sources and clips.
		soundbank script = sound_bank.GetComponent("soundbank") as soundbank;
		
		// load sound
		aclips = script.aclips;
		audiosrc = script.audiosrc;
		nSrc = script.nSrc;

		rep_timer = 0;
		
		// The saved user preference decides whether sound starts enabled; SetEnabled can change it
		// later.
		soundEnabled = UserDataCtrl.sound_on;
		
	}

	public static void SetEnabled (bool en)
	{
		soundEnabled = en;
	}

	//Play sound by calling this function
	public static void _PlaySound(int ix, int so_ef, bool _loop, bool _force)
	{
		// do nothing if sound is disabled
		if (!soundEnabled) return;

		// play sound
		if(so_ef >= 0)
		{
			if(_loop)
			{
				// Starts when the source is idle, when forced, or when it already loops, so a
				// running loop is swapped for the new clip but a plain clip in progress is left
				// alone.
				if(!audiosrc[ix].isPlaying || _force || audiosrc[ix].loop)
				{
					audiosrc[ix].loop = true;
					audiosrc[ix].clip = aclips[so_ef];
					audiosrc[ix].Play();
				}
				
			}else{
				// PlayOneShot layers the clip over whatever the source is playing; clearing loop
				// keeps a loop on this slot from repeating after its current pass.
				audiosrc[ix].loop = false;
				audiosrc[ix].PlayOneShot(aclips[so_ef]);
			}
		}
		
		
		return;
	}
}
