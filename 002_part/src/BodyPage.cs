/*
 * Base for title-scene pages. init copies the screen size and sdp from TitleSceneCtrl and must run
 * before the fades, which use grp_rect and SPEED; fadeIn and fadeOut slide MAX_GROUP rect groups
 * horizontally one after another, and fadeDone records which way the last fade ended. Helpers
 * cover picture buttons that click only while the scene is idle, splitting a number into digits
 * and drawing them right to left, labels scaled to screen height, and lowering or restoring the
 * shared map transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BodyPage : MonoBehaviour {
	protected const float FADE_IN_TIME = 0.3f;

	public const float BUTTON_DISABLED = 0.5f;

	public bool isBusy;
	public bool fadeDone;
	public bool hideEntirePage;
	
	protected int MAX_GROUP = 5;
	protected float SPEED = 2133.3333f;
	protected float sdp;
	protected float wt;
	protected float ht;
	protected float slide_x;
	protected float slide_x_scale;

	protected int current_grp;
	protected Rect[] grp_rect;
	
	protected Vector2 scaled_lbl_c;
	protected Vector2 scaled_lbl_s;

	public bool isLoading = true;
	protected float out_x_ = 640;
	
	private static Vector3 move_map_down = new Vector3( 0f, -500f, 0f );
	protected Vector3 orig_map_pos = Vector3.zero;
	
	protected virtual void hideMap() {
		// Saves the position only when the map is not already lowered, so a second call keeps the
		// first saved position.
		if ( move_map_down != MapCtrl.inst.tf_map.position ) {
			orig_map_pos = MapCtrl.inst.tf_map.position;
			MapCtrl.inst.tf_map.position = move_map_down;
		}
	}
	
	protected virtual void restoreMap() {
		// A saved position of exactly zero counts as nothing saved.
		if ( orig_map_pos != Vector3.zero ){
			MapCtrl.inst.tf_map.position = orig_map_pos;
		}
	}
	
	protected virtual void unloadBackground() {
		MapCtrl.inst.mouse_bg.SetActiveRecursively(false);
	}
	
	protected virtual void loadBackground(){
		MapCtrl.inst.mouse_bg.SetActiveRecursively(true);
	}
	
	protected void init() {
		out_x_ = TitleSceneCtrl.inst.getWT();
		isLoading = true;
		sdp = TitleSceneCtrl.inst.sdp;
		wt = TitleSceneCtrl.inst.getWT();
		ht = TitleSceneCtrl.inst.getHT();
		
		// Units per second that cross out_x_/sdp in FADE_IN_TIME; the fades move at 1.5 times
		// this.
		SPEED = out_x_ / sdp / FADE_IN_TIME;
		
		grp_rect = new Rect[MAX_GROUP];
		for ( int i =0; i < MAX_GROUP; ++i )
			grp_rect[i] = fixSize(out_x_, 0, wt, ht*10);
		current_grp = 0;

	}
	protected virtual bool doPicButton( Rect rec, Texture tex, bool enableClick = true ) {
		if ( tex != null )
			GUI.DrawTexture( rec, tex );
		return enableClick && TitleSceneCtrl.inst.state == PAGE_STATE.IDLE && GUI.Button(rec, GUIContent.none, GUIStyle.none);
	}
	
	/// <summary>
	/// Digits come out least significant first: 305 gives 5, 0, 3, and 0 gives a single 0.
	/// </summary>
	protected List<int> calDigit( int n ) {
		List<int> ret = new List<int>();
		int bak = n;
		do {
			ret.Add( bak%10 );
			bak = bak/10;
		} while ( bak != 0 );
		return ret;
	}
	
	protected void drawNumber( float x, float y, float scale, 
	                          List<int> digit, int tex_type = 0 ){
		
		Texture2D tex;
		Texture2D[] tex_array = tex_type == 0 ? 
								TitleResCtrl.inst.number_tex : 
								TitleResCtrl.inst.number_tex1;
		float w, h;
		float orgy = y;
		// x is the left edge of the first entry, the lowest digit; each next entry goes left of it
		// by its own width, so the number reads correctly.
		for ( int i = 0; i < digit.Count; ++i ) {
			tex = tex_array[digit[i]];
			w = tex.width * scale;
			h = tex.height * scale;
			
			// Entries 27 and 28 are raised by 1.5 times their height minus 39 instead of sitting
			// on the base line.
			if ( digit[i] == 27 || digit[i] == 28 ) {
				y = y + 39f - (h + h/2f);
			} else {
				y = orgy;
			}

			GUI.DrawTexture( fixSize ( x, y, w, h ), tex );
			if ( i + 1 < digit.Count )
				x -= tex_array[digit[i+1]].width * scale;
		}
	}
	public virtual Rect fixSize(float x, float y, float w, float h){
		return TitleSceneCtrl.inst.fixSize( x, y, w, h );
	}
	
	protected void ResetFadeIn() {
		for ( int i =0; i < MAX_GROUP; ++i ) grp_rect[i].x = out_x_;
		fadeDone = false;
	}
	
	protected void ResetFadeOut() {
		for ( int i=0; i < MAX_GROUP; ++i ) grp_rect[i].x = 0;
		fadeDone = true;
	}
		
	public void fadeIn() {
		if ( !fadeDone ) {
			float mv = SPEED * Time.deltaTime * 1.5f;
			grp_rect[current_grp].x -= mv;
			if ( grp_rect[current_grp].x <= 0 ) {
				grp_rect[current_grp].x = 0;
				current_grp++;
				if ( current_grp >= MAX_GROUP ) {
					current_grp = 0;
					fadeDone = true;
				}
			} else {
				int nxt = current_grp + 1;
				// The next group starts once the current one passes halfway: with out_x_/sdp of
				// 640, when its x drops under 320.
				if( nxt < MAX_GROUP && grp_rect[current_grp].x < out_x_/sdp/2f )
					grp_rect[nxt].x -= mv;
			}
		}
	}
	
	public void fadeOut() {
		if ( fadeDone ) {
			float mv = SPEED * Time.deltaTime * 1.5f;
			grp_rect[current_grp].x += mv;
			if ( grp_rect[current_grp].x >= out_x_/sdp ) {
				grp_rect[current_grp].x = out_x_/sdp;
				current_grp++;
				if ( current_grp >= MAX_GROUP ) {
					current_grp = 0;
					fadeDone = false;
				}
			} else {
				int nxt = current_grp + 1;
				if( nxt < MAX_GROUP && grp_rect[current_grp].x > out_x_/sdp/2f )
					grp_rect[nxt].x += mv;
			}
		}
	}

	public abstract void draw(float alpha);
	
	protected void ScaledLabel( ref Rect r, string txt, float basew, GUIStyle style ) {
		scaled_lbl_c.x = r.x;
		scaled_lbl_c.y = r.y;
		
		// Scales uniformly by Screen.height/basew around the rect's corner, so 960/640 gives 1.5;
		// this local ht hides the field.
		float ht = Screen.height;
		scaled_lbl_s.x = 
		scaled_lbl_s.y = ht/basew;
		
		GUIUtility.ScaleAroundPivot(scaled_lbl_s, scaled_lbl_c);
		GUI.Label(r, txt, style );
		GUI.matrix = Matrix4x4.identity;
	}
	
	public virtual void drawDialog( float alpha ) {}
	public virtual void UpdatePage( string s ) {}
	public virtual bool cantBack() { return false; }
}
