/*
 * Indices of the cheese items from the free entry to the ticket; TOTAL counts them.
 */
using UnityEngine;

public enum CHEESE_ITEM_INDEX
{
    CHEESE_FREE = 0,
    CHEESE_30 = 1,
    CHEESE_90 = 2,
    CHEESE_200 = 3,
    CHEESE_400 = 4,
    CHEESE_1000 = 5,
    CHEESE_1500 = 6,
    CHEESE_2400 = 7,
	CHEESE_TICKET = 8,
    TOTAL = 9
}
