/*
 * Holds one item's target type, rect, two sprites, stock, name (UNKNOWN until set) and uvll.
 */
using UnityEngine;

public class ItemControl 
{
		public TARGET_TYPE target_type;
		public Rect       rect;
		public Sprite      sprite;
		public Sprite	  circle;	
		public int        stock;
		public ITEM_NAME  name = ITEM_NAME.UNKNOWN;				
		public Vector2 uvll = Vector2.zero;
}
