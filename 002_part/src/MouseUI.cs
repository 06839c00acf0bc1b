/*
 * Groups four sprites and one float, with no behaviour of its own.
 */
using UnityEngine;

public class MouseUI {
	public Sprite mgauge;
	public Sprite mhp;
	public Sprite msymbol; 
	public Sprite msymbolpow;
	public float msympowf;
}
