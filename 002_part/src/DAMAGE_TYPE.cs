/*
 * Kinds of damage or healing, split by whether a cat or a mouse is hit.
 */
using UnityEngine;

public enum DAMAGE_TYPE{
	HIT_CAT,
    HIT_MOUSE,
    HEAL,//回復
    POISON,
}
