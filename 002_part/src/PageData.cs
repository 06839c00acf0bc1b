/*
 * Plain data holders: a page's return and display settings, and a mouse's textures and text.
 */
using UnityEngine;
 

public class PageData {
	public PAGE_INDEX backPage;
	public int bg_idx;
	public int hd_idx;
	public float alpha;
	public bool isShowEnergy;
}

public class SelectMouseT{
	public Texture2D mIco;
	public Texture2D mElement;
	public string name;
	public string level;
}
