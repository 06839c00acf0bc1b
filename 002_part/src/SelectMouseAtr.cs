/*
 * Plain data holder for two textures and two strings, with no behavior.
 */
using UnityEngine;

public class SelectMouseAtr {
	public Texture2D 	mIco;
	public Texture2D 	mElement;
	public string 		name;
	public string 		level;
}
