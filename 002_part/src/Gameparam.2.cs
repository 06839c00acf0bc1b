/// <summary>
/// Enumerations of state values; GameCtrl holds and switches JEWEL_MODE, ATTACK_MODE, GameMode and
/// GAME_TYPE values.
/// </summary>
enum JEWEL_MODE
{
	MENU = 0,
	PUZZLE
}

enum ITEM_MODE
{
	LOCKED = 0,
	AVAIL,
	OPEN,
	CLOSING,
	
	REST,
	OPENING
}

enum __TUTO340__STATE
{
	WAIT, 
	READY, 
	STEP1, 
	STEP3, 
	STEP5, 
	STEP7, 
	STEP9, 
	FINISH
};

enum ATTACK_MODE
{
	HERO_MENU =0,
	HERO_ATTACK,
	GAME_OVER
}

public enum GameMode
{
	ADVANCE = 0,
	JEWEL_TIME = 1,
	ATTACK
}

public enum GAME_TYPE {
	TIME, 
	TURNS
};
