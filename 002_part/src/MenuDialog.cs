/*
 * Plain data holder with a MENU_IDX value and two integer indexes, and no behavior.
 */
using UnityEngine;

public class MenuDialog 
{
	public MENU_IDX backMenu;
	public int bg_idx;
	public int hd_idx;
}
