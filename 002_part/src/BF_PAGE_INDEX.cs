/*
 * Page indices, with NONE at -1 and TOTAL counting the seven pages.
 */
using UnityEngine;

public enum BF_PAGE_INDEX
{
    NONE = -1,
    START = 0,
    ITEM_CODE = 1,
    SNS = 2,
    MY_CODE = 3,
    INPUT_CODE = 4,
    PRESENT = 5,
    INPUT_RESULT = 6,
    TOTAL = 7,
}
