/*
 * Groups fixed game tuning values as compile-time constants for other classes.
 */
using UnityEngine;


public class GameParam {
    public const int RATIO_PCT_CAT_DO_SPECIAL = 70;
    public const int FB_GET_CHEESE = 10;

    public const int EXP_PACK_AMT = 30000;
    public const int EXP_MISC_PACK_AMT = 10000;
}
