/*
 * Runs one story scene. Start builds a prefab path from the current area, subarea and stage, marks
 * that story viewed, instantiates the prefab and keeps its StoryCtrl. OnGUI then draws a skip
 * button and, while StoryCtrl.showTap is set, a blinking prompt. Skipping, or any call to
 * OnFinished, loads the scene named by the SVAR_gotopage preference, or game if none is stored.
 */
using UnityEngine;

public class StoryManager : SpriteManagerBehaviour
{
	Texture2D		skip;
	Texture2D		tapcont;
	Rect			skipR;
	Rect			tapcontR;
	GameObject		storyobj;
	StoryCtrl		scontrol;
	GUIStyle		guisty;
	
	public static	StoryManager	inst;
	public soundbank sbank;
	public soundbgm sbgm;
	float blink = 0;
	void	Start() {
		ServerControl.curScene = SCENE_TYPE.STORY;
		
		Init ();
		
		// Example: area 1, subarea 2, stage 3 gives Prefabs/Stories/Story_1_2_3, while the viewed
		// key on the next line is just 1_2_3.
		string story = string.Concat ( "Prefabs/Stories/Story_", UserDataCtrl.current_area_no, "_", UserDataCtrl.current_subarea_no, "_", UserDataCtrl.current_stage );
		UserDataCtrl.SetStoryViewed( string.Concat ( UserDataCtrl.current_area_no, "_", UserDataCtrl.current_subarea_no, "_", UserDataCtrl.current_stage ) );
		storyobj = GameObject.Instantiate ( Resources.Load ( story ) ) as GameObject;
		inst = this;
		scontrol	= storyobj.GetComponent<StoryCtrl> ();
		
		skip	= Resources.Load ( "GUIs/tutorial/skip" ) as Texture2D;
		// Anchors the skip button to the bottom-right corner with a 5 by 2 margin, using wt and ht
		// from the base class.
		skipR	= fixSize ( wt-skip.width-5f, ht-skip.height-2f, skip.width, skip.height );
		
		tapcont	= Resources.Load ( "GUIs/tutorial/taptocont" ) as Texture2D;
		tapcontR= fixSize ( 20f, ht-tapcont.height-2f, tapcont.width, tapcont.height );
		
		Debug.Log(string.Concat("enableStory ", story));
		UserDataCtrl.enableStory ( story );
		
		sbgm.Init("bgm05",null);
				
		ServerControl.DisplayLoading ( false );
	}
	
	void	OnGUI () {
		if ( GUI.Button ( skipR, skip, GUIStyle.none ) ) {
			OnFinished ();
		}
		
		if ( scontrol.showTap ) {
			blink += Time.deltaTime;
			
			// Draws the prompt only in the second half of each second of tap time: at 1.7s the
			// fractional part 0.7 shows it, at 1.3s it stays hidden.
			if ( blink - (int)blink > 0.5f ) {
				GUI.DrawTexture ( tapcontR, tapcont );
			}
		} else {
			blink = 0;
		}
	}
	
	public	void	OnFinished () {
		ServerControl.DisplayLoading ( true );
		
		string pfs = PlayerPrefs.GetString ( "SVAR_gotopage", "game" );
		Application.LoadLevel ( pfs );
	}
}
