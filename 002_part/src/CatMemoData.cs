/*
 * Plain data holder for one icon: texture, rects, digit list, index and lock flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatMemoData {
	public Texture2D ico;
	public Rect ico_rect;
	public Rect num_rect;
	public List<int> no;
	public int cat_idx;
	public bool isLock;
}
