/*
 * Base for modal dialogs that slide vertically over the title scene. Update plays a slide-in from
 * animateDown and a slide-out from animateUp by moving the allscreen group up to 1500 units above
 * the screen, calls the onDialogDisplayFinished, process and CloseDialog hooks, and turns touch or
 * mouse input into doTouchSelect calls. OnGUI dims the scene, then draws the subclass content and
 * an optional OK button inside allscreen; pressing it, when canClickButton allows, starts the
 * slide-out.
 */
using UnityEngine;


public class BaseDialog : SpriteManagerBehaviour {
	protected Texture2D black_bg;
	
	protected float ANIMATE_TIME = 0.45f;

	protected Texture2D bonus_bg;
	protected Rect bonus_bg_rect;
	
	protected Texture2D ok_btn;
	protected Rect ok_btn_rect;

	protected float animateDown;
	protected float animateUp;
	
	protected Rect allscreen;
	protected Rect scene_rect;

	private void Update(){
		// Set every frame while the dialog exists.
		if ( TitleSceneCtrl.inst!= null ) 
			TitleSceneCtrl.inst.isDialog = true;

		if ( animateDown > 0f ) {
			// With ANIMATE_TIME 0.45, animateDown 0.45 puts the group at -1500 and 0.225 at -750;
			// it snaps to 0 when the timer runs out.
			allscreen.y = -(animateDown/ANIMATE_TIME) * 1500;
			animateDown -= Time.deltaTime;
			if ( animateDown <= 0f ) {
				allscreen.y = 0f;
				animateDown = 0f;
				onDialogDisplayFinished();
			}
		}

		if ( animateUp > 0f ) {
			// Mirror of the slide-in: the offset grows from 0 to -1500, and CloseDialog runs only
			// after it ends.
			allscreen.y = ((ANIMATE_TIME-animateUp)/ANIMATE_TIME) * -1500;
			animateUp -= Time.deltaTime;
			
			if ( animateUp <= 0f ) {
				animateUp = 0f;
				CloseDialog();
			}
		}
		
		process();
		
		// tap event
		if ( Application.platform == RuntimePlatform.IPhonePlayer ||
		    Application.platform == RuntimePlatform.Android ) {
			int tcnt = Input.touchCount;
			if ( tcnt > 0 ) {
				foreach (Touch tch in Input.touches) {
					Vector2 pos = tch.position;
					doTouchSelect(pos, tch.phase);
				}
			}
		} else {
			bool is_down = Input.GetMouseButtonDown(0);
			if ( Input.GetMouseButtonUp(0) ){
				Vector2 pos = Input.mousePosition;
				doTouchSelect(pos, TouchPhase.Ended);
			} else if ( Input.GetMouseButton(0) ){
				Vector2 pos = Input.mousePosition;
				doTouchSelect(pos, is_down ? TouchPhase.Began : TouchPhase.Moved );
			}
		}
		
	}
	
	protected bool doPicButton( Rect rec, Texture2D tex ) {
		GUI.DrawTexture( rec, tex );
		return GUI.Button( rec, GUIContent.none, GUIStyle.none );
	}
	
	protected virtual void doTouchSelect( Vector2 touch, TouchPhase phase ) {
	}

	public virtual void onDialogDisplayFinished() {

	}

	public virtual void process() {
		
	}
	
	public virtual void predraw() {
		
	}
	
	public virtual void draw() {
		
	}
	
	public virtual void CloseDialog() {
		
	}
	
	public virtual bool canClickButton() {
		return true;
	}
	
	public virtual void onButtonPressed() {
		
	}

	private void OnGUI() {
		GUI.depth = 10;
		// Dims the whole scene to 55 percent black behind the dialog.
		GUI.color = new Color(1, 1, 1, 0.55f);
		GUI.DrawTexture( scene_rect, black_bg );
		GUI.color = Color.white;
		
		predraw();
		GUI.BeginGroup( allscreen );
		GUI.DrawTexture( bonus_bg_rect, bonus_bg );
		
		draw();

		if ( ok_btn != null )
			if (doPicButton(ok_btn_rect, ok_btn) && canClickButton()){ 
				animateUp = ANIMATE_TIME;
				onButtonPressed();
			}
		
		GUI.EndGroup();
		GUI.depth = 0;
	}
}
