/*
 * Shows one randomly chosen tip over a background image. CreateTips stores the vertical offset in
 * the static y_start, then adds this component to a new GameObject. Start loads the background and
 * the tips text asset, picks a tip at random and splits it into lines at '#'. OnGUI then draws the
 * first line in yellow and the rest in white, one row below another. The static inst points at the
 * live instance from Start until OnDestroy clears it.
 */
using UnityEngine;
using System.IO;

public class GameTips : SpriteManagerBehaviour
{
	public static GameTips inst;
	
	Texture2D message;
	Texture2D message_dlg_bg;
	string msg;
	Rect message_dlg_bg_rect;
	
	float sclr = 1.2f;
	float label_size = 700;
	
	/// <summary>
	/// Static, so every instance shares the value set by the last CreateTips call.
	/// </summary>
	static float y_start = 625;
	public static GameTips CreateTips(float yst)
	{
		y_start = yst;
		GameObject tips = new GameObject("game_tips");
		GameTips tipc = tips.AddComponent<GameTips>();
		tipc.Init();
		return tipc;
	}
	
	void OnDestroy()
	{
		inst = null;
	}
	string[] tiparr = null;
	GUIStyle guistyle = null;
	void Start()
	{
		// targetWidth must be set before base.Init, which uses it.
		targetWidth = 640;
		base.Init();
		inst = this;
		
		message_dlg_bg = Resources.Load("GUIs/Tips/tip_bg") as Texture2D;
		message_dlg_bg_rect = fixSize(wt/2 - message_dlg_bg.width*sclr/2, y_start,
			message_dlg_bg.width*sclr, message_dlg_bg.height*sclr );
		
		TextAsset myFile = Resources.Load("data/tips") as TextAsset;
		StringReader tr = new StringReader(myFile.text);
		// The first line holds the tip count N. Random.Range with ints excludes the upper bound,
		// so a tip index from 0 to N-1 is picked among the lines that follow. If the file has
		// fewer tip lines than N, tiparr stays null and only the background is drawn.
		int mxT = int.Parse(tr.ReadLine().Trim());
		int indexT = UnityEngine.Random.Range(0, mxT);
		int idxT = 0; string buddT;
	    while( (buddT = tr.ReadLine() ) != null )                                                                                
	    {                                                                                    
	        if( idxT == indexT )
			{
				tiparr = buddT.Split("#".ToCharArray());
				break;
			}
			idxT++;
	     }
		
		guistyle = new GUIStyle();
		guistyle.font = Resources.Load("Font/font") as Font;
	}
	
	
	void OnGUI()
	{
		GUI.DrawTexture(message_dlg_bg_rect, message_dlg_bg);
		
		if( tiparr != null )
		{
			guistyle.normal.textColor = Color.yellow;
			const float lbl_h = 34;
			// With a 960-pixel-tall screen, sc is 700/960 ≈ 0.729, and ScaledLabel scales by
			// 960/700 ≈ 1.371. The rect therefore ends up at its unscaled size while the text
			// grows with screen height.
			float sc = label_size/Screen.height;
			float basew = 36/sdp;
			Rect lr = fixSize(wt/2 - message_dlg_bg.width*sclr/2+20, y_start+50,
						message_dlg_bg.width*sclr*sc, lbl_h*sc);
			
			for( int i = 0; i < tiparr.Length; i++ )
			{
				if( i == 1 )
				{
					guistyle.normal.textColor = Color.white;
				}
				ScaledLabel(ref lr, tiparr[i], label_size, guistyle);
				lr.y += basew;
			}
		}
	}
	
	void Update()
	{
	}
	
	protected Vector2 scaled_lbl_c;
	protected Vector2 scaled_lbl_s;
	
	/// <summary>
	/// Scales around the rect's own top-left corner, so the label keeps its position and only its
	/// size and text are scaled. Resetting GUI.matrix to identity afterwards leaves later GUI calls
	/// unscaled.
	/// </summary>
	protected void ScaledLabel(ref Rect r, string txt, float basew, GUIStyle style)
	{
		this.scaled_lbl_c.x = r.x;
		this.scaled_lbl_c.y = r.y;
		float more_size = Screen.height;
		this.scaled_lbl_s.y = this.scaled_lbl_s.x = more_size/basew;
		GUIUtility.ScaleAroundPivot(this.scaled_lbl_s, this.scaled_lbl_c);
		
		GUI.Label(r, txt, style);
		
		GUI.matrix = Matrix4x4.identity;
	}	
}
