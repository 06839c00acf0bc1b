/*
 * Mutable data record for one jewel: its position, colours, a five-slot moveto queue with its
 * index, motion values, animation timers, jig and rewind fields, match state, and its sprite and
 * optional matchball object.
 */
using UnityEngine;

public class JewelPiece {
	public Vector2 pos = new Vector2(0,0);
	public Vector2 boundpos = new Vector2(0,0);
	public JEWEL_COLOR color;
	public JEWEL_COLOR disp_color;
	public JEWEL_COLOR change_color;
	/// <summary>
	/// Holds at most five targets, and movetoi indexes into them.
	/// </summary>
	public Vector2[] moveto = new Vector2[5];
	public int movetoi;
	public float speed;
	public float vel;
	public float accel;
	public float animT;
	public float animTN; 
	public int	rewindx;
	public int	rewindy;
	public int	posix;
	public int  jigneg = 1;
	public Vector2 jigpos = new Vector2(0,0);
	public JEWEL_STATE	state;
	public JEWEL_DISPLAY  	display;
	public Sprite sprite;

	public int  	jigdirx=0;
	public int  	jigdiry=0;
	public bool 	jigFlag = false;
	public bool 	jigsetdone = false;
	public int		matched = 0;
	public bool		matchFullRow = false;
	public GameObject matchball = null;
}
