/*
 * Named modes of a game session, including intro, clear, game over and boss.
 */
using UnityEngine;

public enum GameMode
{
    INTRO,
    JEWEL_TIME,
    ATTACK,
    ADVANCE,
    CLEAR,
    GAMEOVER,
    BOSS,
}
