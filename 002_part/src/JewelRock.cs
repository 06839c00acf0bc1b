/*
 * Holds a rock's sprite, position and colour, defaulting to JEWEL_SPECIAL_STILLROCK.
 */
using UnityEngine;

public class JewelRock {
	public Sprite sprite = null;
	public JEWEL_COLOR color = JEWEL_COLOR.JEWEL_SPECIAL_STILLROCK;
	public Vector2 pos = new Vector2(0,0);
}
