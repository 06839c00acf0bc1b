/*
 * Two enums naming the battle modes and the battle states.
 */
using UnityEngine;

public enum BATTLE_MODE
{
    ATTACK,
    DEFEND,
    SPECIAL,
}
public enum BATTLE_STATE
{
    INIT_CHARACTER_QUEUE,
    INIT_SKILL,
    SKILL_ANIMATION
}
