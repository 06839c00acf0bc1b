using UnityEngine;

/// <summary>
/// Indexes into ResTitleCtrl's bg and header lists, and the menu to return to.
/// </summary>
public class MenuDialog 
{
	public MENU_VALNORIX backMenu;
	public int bg_valnorix;
	public int hd_valnorix;
}
