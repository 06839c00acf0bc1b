/*
 * Shared game-wide enumerations and plain data structs for heroes, mice, jewels, items, skills,
 * map flow and menu pages, with no methods or logic of their own. Most enums take implicit values
 * counting up from zero, so an entry's position is its number. Several of them end with a TOTAL
 * entry whose value equals the count of entries before it. A few enums fix explicit values
 * instead, leaving a -1 sentinel or starting at 1. The structs are value types, so a copy read out
 * of an array or list must be written back for a change to stick.
 */
using UnityEngine;

/// <summary>
/// Its only member, Nothing, is 0, the same as the enum's default value.
/// </summary>
public enum CalendarUnit_X : int {
	Nothing,
}

/// <summary>
/// The first 30 entries come in threes: a base hero, then two variants. For those, index / 3 gives
/// the group and index % 3 the variant; LION_GOLD is 26, which is group 8, variant 2. From
/// FOX_REDTAIL at 30 the entries stand alone, and TOTAL is 37.
/// </summary>
public enum HERO_DATA : int {
	FOX,
	FOX_BLUE,
	FOX_GOLD,
	KAPPA,
	KAPPA_BLUE,
	KAPPA_GOLD,
	TANUKI,
	TANUKI_BLUE,
	TANUKI_GOLD,
	SHIBADOG,
	SHIBADOG_RED,
	SHIBADOG_GOLD,
	POSEIDON,
	POSEIDON_RED,
	POSEIDON_GOLD,
	PIG,
	PIG_RED,
	PIG_GOLD,
	GOKU,
	GOKU_BLUE,
	GOKU_GOLD,
	GANESHA,
	GANESHA_BLUE,
	GANESHA_GOLD,
	LION,
	LION_RED,
	LION_GOLD,
	BEE,
	BEE_RED,
	BEE_GOLD,
	FOX_REDTAIL,
	MINATOUR,
	PHEONIX,
	PANDA,
	TURTLE,
	CROW,
	BEETLE,
	TOTAL,
}

/// <summary>
/// EXP_10K, COIN_5K and COIN_10K also appear in MISC_INDEX but at other positions; EXP_10K is 0
/// here and 1 there, so casting between the two enums by number mixes items up.
/// </summary>
public enum ITEM_INDEX : int {
	EXP_10K,
	COIN_5K,
	COIN_10K,
	HBOX_8,
	EVO_CAPSULE_1,
	EVO_CAPSULE_10,
	TOTAL,
}

public enum ITEM_NAME : int {
	CHARM,
	BOMB,
	KAMIKAZE,
	HEAL,
	CUTTER,
	POTION,
	ONION,
	UNKNOWN,
}

public enum ITEM_TYPE : int {
	POTION,
	KAMIKAZE,
	FLARE,
	DEATH,
	METEOR,
}

public struct ItemIconData {
	public Sprite sp;
	public Rect rect;
}

/// <summary>
/// Each _ON entry is its plain color plus 8, so BLUE is 3 and BLUE_ON is 11, and the plain color is
/// value - 8 for 8 to 13. The specials from 14 to 20 also have the 8 bit set, so testing that bit
/// alone cannot tell a lit color from a special.
/// </summary>
public enum JEWEL_COLOR : int {
	JEWEL_COLOR_RED = 0,
	JEWEL_COLOR_GREEN = 1,
	JEWEL_COLOR_YELLOW = 2,
	JEWEL_COLOR_BLUE = 3,
	JEWEL_COLOR_PURPLE = 4,
	JEWEL_COLOR_MAX = 5,
	JEWEL_COLOR_RED_ON = 8,
	JEWEL_COLOR_GREEN_ON = 9,
	JEWEL_COLOR_YELLOW_ON = 10,
	JEWEL_COLOR_BLUE_ON = 11,
	JEWEL_COLOR_PURPLE_ON = 12,
	JEWEL_COLOR_MAX_ON = 13,
	JEWEL_SPECIAL_MORPH = 14,
	JEWEL_SPECIAL_ADD5 = 15,
	JEWEL_SPECIAL_ADD10 = 16,
	JEWEL_SPECIAL_ADD15 = 17,
	JEWEL_SPECIAL_BIGMOUSE = 18,
	JEWEL_SPECIAL_MOVEROCK = 19,
	JEWEL_SPECIAL_STILLROCK = 20,
}

public enum JEWEL_DISPLAY : int {
	NORMAL,
	MATCH,
}

public enum JEWEL_MODE : int {
	MENU,
	PUZZLE,
}

public enum JEWEL_STATE : int {
	JEWEL_STATE_STILL,
	JEWEL_STATE_MOVING,
	JEWEL_STATE_ANIMATE,
	JEWEL_STATE_COLORCHANGE,
	JEWEL_STATE_EXPLODE,
	JEWEL_STATE_BLOWUP,
	JEWEL_STATE_JIGGLE,
	JEWEL_STATE_ERASE,
}

public struct LaneDesc {
	public int lane;
	public GameObject enemy;
	public float addDist;
}

public enum MAP_EVENT : int {
	NO_EVENT,
	BOSS_CLEAR,
	STAGE_CLEAR,
	GAME_CLEAR,
	QUICK_START,
	EVENT_CLEAR,
	POWERUP,
	NEXT_AREA,
	SUB_AREA,
}

public enum MAP_EVENT_STATE : int {
	INIT,
	ZOOMING,
	ZOOM_DONE,
	IDLE,
	UNLOCKING,
	CHANGE,
}

public enum MAP_STATE : int {
	WORLD,
	COUNTRY,
	AREA,
	NEXT_COUNTRY,
	MOVE_NEXT_COUNTRY,
}

/// <summary>
/// NONE is -1 and so cannot index an array; TOTAL is 7, the count of real entries 0 to 6.
/// </summary>
public enum MENU_IDX : int {
	NONE = -1,
	SELECT_COUNTRY = 0,
	SELECT_STAGE = 1,
	SELECT_HERO = 2,
	SELECT_MOUSE = 3,
	SETUP = 4,
	GACHA_PAGE = 5,
	CARD_PAGE = 6,
	TOTAL = 7,
}

public enum METEOR : int {
	LESSER,
}

/// <summary>
/// Order does not follow amount: CHEESE_30 is 0 while CHEESE_1 is 3, so these values cannot be
/// compared to rank amounts.
/// </summary>
public enum MISC_INDEX : int {
	CHEESE_30,
	EXP_10K,
	RARE_TICKET,
	CHEESE_1,
	CHEESE_90,
	CHEESE_200,
	CHEESE_400,
	CHEESE_1000,
	CHEESE_1500,
	CHEESE_2400,
	FRUIT_1,
	FRUIT_10,
	COIN_10K,
	COIN_5K,
	HEROBOX8,
}

public enum MOD_NAME : int {
	ATTACK,
	AGILITY,
	HP,
}

public enum MOLE : int {
	PLUS,
	MINUS,
	LUCKY,
	TOTAL,
}

public enum MOTIVATION : int {
	SHINDOI,
	TIRED,
	FUTSU,
	GENKI,
}

public enum MOUSE_COND : int {
	OK,
	INJURED,
	POISON,
	STRONG,
	DEAD,
}

/// <summary>
/// Entries count up from 0, so TOTAL is 30, and inserting a mouse before SIREN renumbers every
/// entry after it.
/// </summary>
public enum MOUSE_DATA : int {
	FIGHTER,
	KNIGHT,
	THIEF,
	ARCHER,
	COCK,
	MONK,
	HAKASE,
	BORG,
	BARD,
	MUSICA,
	MACHO,
	SILVERKNIGHT,
	GLAY,
	ELF,
	CHEF,
	TOKII,
	JONES,
	CYBORG,
	BASEMAN,
	DANCER,
	LIAM,
	DRAGONKNIGHT,
	BURGLAR,
	SNIPER,
	PATISSIER,
	BUDDHA,
	LAOPI,
	GUNTANK,
	ELVIS,
	SIREN,
	TOTAL,
}

public enum MOUSE_STATE : int {
	STANDING,
	/// <summary>
	/// WAIT shares the value 0 with STANDING, so the two cannot be told apart at run time, and
	/// POWERUP continues from STANDING as 1.
	/// </summary>
	WAIT = STANDING,
	POWERUP,
	ATTACK,
	DAMAGE,
	JOIN,
	BIGMOUSE,
	DEFEND,
	HEAL,
	ADVANCE,
	MOVE,
	SCALE,
	VICTORY,
	REMOVE,
}

public struct MouseAttribute {
	public int PicID;
	public Texture2D Icon;
	public Texture2D FullPic;
	public Texture2D ATPic;
	public int LV;
	public int HP;
	public int BattlePower;
	public int Cost;
	public int element;
	public bool IsBase;
	public bool Selected;
	public int GetID;
	public int unit_idx;
}

public struct NumDef {
	public int id;
	public int maxdig;
	public Sprite[] sprite;
	public int currentN;
	public int countN;
	public int countNinc;
	public Vector2 pos;
	public Vector2 scale;
	public Color col;
	public int row;
	public float xspacing;
	public float size;
}

/// <summary>
/// NONE is -1 and cannot index an array; TOTAL is 28, the count of pages 0 to 27.
/// </summary>
public enum PAGE_INDEX : int {
	NONE = -1,
	SELECT_AREA = 0,
	SELECT_STAGE = 1,
	SELECT_HERO = 2,
	SELECT_MOUSE = 3,
	SETUP = 4,
	MOUSE = 5,
	MOUSE_STAT = 6,
	MOUSE_POWERUP = 7,
	MOUSE_EVO = 8,
	SHOP = 9,
	CHEESE_SHOP = 10,
	ITEM_SHOP = 11,
	WEAPON_SHOP = 12,
	GACHA = 13,
	SINGLE_GACHA = 14,
	MULTI_GACHA = 15,
	SETTING = 16,
	HELP = 17,
	CAT_MEMO = 18,
	SELECT_EVENT_HERO = 19,
	EVENT_FINISHED = 20,
	GALLERY = 21,
	SUPPORT = 22,
	HERO = 23,
	SELL_HERO = 24,
	HERO_STAT = 25,
	AREA_CLEAR = 26,
	PURCHASE = 27,
	TOTAL = 28,
}

public enum PAGE_STATE : int {
	INIT,
	LOADING,
	FADEIN,
	IDLE,
	FADEOUT,
	CLOSE,
}

public enum POTION : int {
	LESSER,
	MEDIUM,
	LARGE,
}

public enum PRESENT_XTRA : int {
	HERO,
	WEAPON,
	CHEESE,
	GOLD,
	SERVER,
	MISC,
}

public enum PanelAlignment : int {
	Wide,
	Right,
	Left,
}

public enum PanelVertAlignment : int {
	Top,
	Middle,
	Bottom,
}

public enum RIVAL_STATE : int {
	STANDING,
	ADVANCE,
	ATTACK,
	MOVE,
	DAMAGE,
	DYING,
	VICTORY,
	DEAD,
}

public enum SCENE_TYPE : int {
	TOP,
	TITLE,
	GAME,
	STORY,
}

/// <summary>
/// Values are fixed and start at 1, so default(SERVER_ITEM), which is 0, matches no member.
/// Numbering follows listed order, not item kind: CHEESE_2400 is 22 and CHEESE_1 is 24.
/// </summary>
public enum SERVER_ITEM : int {
	WEAPON_CHARM = 1,
	WEAPON_REDCOW = 2,
	WEAPON_BOMB = 3,
	WEAPON_TORNADO = 4,
	WEAPON_POTION = 5,
	WEAPON_BATASCO = 6,
	WEAPON_ONION = 7,
	HERO_GIFT = 8,
	ITEM_FRUIT1 = 9,
	ITEM_FRUIT10 = 10,
	ITEM_EXP = 11,
	ITEM_COIN = 12,
	CHEESE_30 = 13,
	CHEESE_90 = 14,
	CHEESE_200 = 15,
	CHEESE_400 = 16,
	CHEESE_1000 = 17,
	CHEESE_1500 = 18,
	CHEESE_KEN = 19,
	ITEM_COIN5K = 20,
	ITEM_HEROBOX_8 = 21,
	CHEESE_2400 = 22,
	ITEM_SUPERHERO_TICKET = 23,
	CHEESE_1 = 24,
}

/// <summary>
/// Entries count up from 0, giving TOTAL the value 94; inserting a skill anywhere but just before
/// TOTAL renumbers every skill after it.
/// </summary>
public enum SKILL : int {
	NORMAL_ATTACK,
	THUNDER,
	WINDSLASH,
	CURE,
	SHOOT,
	TORNADO,
	ARROW,
	POISON,
	FIREARROW,
	COOKING,
	CHARGE,
	SONGWAVE,
	COMBOPUNCH,
	WHISPER,
	JUMPATTACK,
	HAMMERWAVE,
	STEAL,
	CORKSCREW,
	TRIPLESLASH,
	BOSSPOISON,
	KARADANCE,
	SAMBADANCE,
	HEAVYIMPACT,
	LASER,
	THUNDERSHOOT,
	VIOLINBASH,
	VIOLINPLAY,
	KAPPASKILL,
	LEAFSKILL,
	SEBASTIANFIRE,
	SWORDSLASH,
	FRYPAN,
	GUNSHOT,
	CYBORGPUNCH,
	BINDPUNCH,
	BIGMOUSEBAZOOKA,
	BIGMOUSESLASH,
	DOGSLASH,
	ALIENLASER,
	KNIFESTAB,
	WHIP,
	COMBOPUNCHMACHO,
	FASTARROW,
	FIRELINE,
	LIBERTYLAZER,
	CACTUSSPIKE,
	BEESTING,
	BITE,
	LIGHTBALL,
	PURPLEFLAME,
	FOOD,
	FLAMESWORD,
	BIGFIREBALL,
	DRAGONFLAME,
	PIGCHARGE,
	MONKEYSTICK,
	MONKEYBIND,
	LIONROAR,
	MPGUNSHOT,
	CANNON,
	SUPERSONGWAVE,
	SEBASTION2,
	FIRECROSSBOW,
	CROSSBOW,
	BURGLARSPEAR,
	COMBOPUNCHLIAM,
	MONKHEAL,
	LASERSMALL,
	FIREBREATH,
	PATISSIERNEW,
	FIRESPIRAL,
	WINDMAGIC,
	LIGHTBEAM,
	STEALMULTIPLE,
	FEATHERATTACK,
	WHISPERCHARM,
	FULLCOURSE,
	GUITARPLAY,
	GUITARBASH,
	PANDA,
	HAMMERWAVE2,
	DANCERATTACK,
	DANCERSPECIAL,
	SPIDER,
	LASERBLUE,
	DRAGONFIRE,
	SUNSLASHER,
	AXEATTTACK,
	KAMEEGG,
	MINOTAURTHUNDER,
	REVIVESKILL,
	PHOENIXFLAME,
	DEATHCHARGE,
	BEETLEASTTACK,
	TOTAL,
}

public enum SPRITE_ANIM_STATE : int {
	SPRITE_ANIM_STATE_PLAYING,
	SPRITE_ANIM_STATE_STOPPED,
}

/// <summary>
/// Each value equals the stars earned, from NOT_CLEAR at 0 to THREE_STAR at 3.
/// </summary>
public enum STAGE_STAT : int {
	NOT_CLEAR,
	ONE_STAR,
	TWO_STAR,
	THREE_STAR,
}

public enum TARGET_TYPE : int {
	RIVAL,
	HERO,
	GROUND,
	BOARD,
	ROCK,
	BUY,
}

public enum TransitionType : int {
	Fade,
	SlowFade,
	RightToLeft,
	Bounce,
}

public enum WEAPON_INDEX : int {
	ONION,
	POTION,
	ROPE_CUTTER,
	RED_COW,
	TORNADO,
	MOUSE_BOMB,
	CONFUSE,
	TOTAL,
}

public enum WHACKCAT_STATE : int {
	WHACK_TIME,
	PLAYER_TURN,
	ENEMY_TURN,
}

public struct WhackCatData {
	public Sprite sp;
	public Vector2 pos;
	public Vector2 size;
	public float pct;
	public bool isReady;
	public float spwn_timer;
	public int state;
	public float speed;
	public Rect rect;
	public int frame;
	public int type;
}
