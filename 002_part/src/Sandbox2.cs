/*
 * Shared enums for elements, flares, bosses, cats, icons, character types and game types;
 * ELEMENT.TOTAL counts the elements.
 */
using UnityEngine;

public enum ELEMENT {
	FIRE,
	EARTH,
	WIND,
	WATER,
	PURPLE,
	TOTAL,
}
public enum FLARE
{
    LESSER = 0,

}

public enum BOSS_DATA{
	YOKODUNA,
}

public enum CAT_DATA{
	YOKAI,
	YOPPARAI,
	LEEMAN,
	JANGGUM,
	CHOGO,
}

public enum CAT_ICON{
	BATTLE,
}

public enum CHAR_TYPE{
    MOUSE,
    CAT
}

public enum GAME_TYPE{
    TIME,
	TURNS
}
