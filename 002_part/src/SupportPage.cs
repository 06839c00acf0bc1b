/*
 * Runs a support page with two modes: a scrollable list of three animated buttons, and a
 * serial-code entry form. Start loads textures and lays out every rect. Update flips modes when a
 * countdown ends, passes touch or mouse input to the buttons and to scrolling, and sends a clicked
 * button's method_name as a message. Submitting a code starts a server coroutine that replies to
 * SerialCodeCallback. AniButton handles one button's press animation, its hit test and a click
 * flag that expires.
 */
using System;
using UnityEngine;

public class SupportPage : BodyPage
{
	const int TOTAL_BUTTON = 3;
	
	const float BUTTON_WIDTH = 478;
	const float BUTTON_HEIGHT = 85;
	const float SUPPORT_TIME_TEX_WIDTH = 478f;
	const float SUPPORT_TIME_TEX_HEIGHT = 29f;
	const float INQUIRY_TEXT_TEX_WIDTH = 621f;
	const float INQUIRY_TEXT_TEX_HEIGHT = 302f;
	
	const float AREA_TEXT_WIDTH = 430f;
	const float AREA_TEXT_HEIGHT = 79f;
	const int CODE_LENGTH = 10;
	
	AniButton[] page_btn;

	Texture2D scrollview_bg;
	Texture2D scrollview_btn;
	Texture2D support_time_tex;
	Texture2D inquiry_text_tex;
	
	Texture2D serial_code_label;
	Texture2D serial_code_txtbox;
	Texture2D submit_btn;
	Texture2D cancel_btn;
	Texture2D serial_code_error;
	
	Rect serial_code_label_rect;
	Rect serial_code_txtbox_rect;
	GUIStyle area_text_st;
	Rect submit_btn_rect;
	Rect cancel_btn_rect;
	
	Rect support_time_rect;
	
	Rect inquiry_text_rect;
	
	Rect serial_code_error_rect;
	bool isCodeError = false;

	Rect dialog_rect;
	Rect itm_dialog_rect;
	Rect scrollview_bg_rect;
	Rect scrollview_btn_rect;
	float dialog_y;
	float max_y = 1000;
	float max_dialog_y;
	float last_y;
	float scrollview_btn_scale;
	/// <summary>
	/// Drag multiplier: 1 when dragging the content, and minus the inverse of scrollview_btn_scale
	/// when dragging the scroll thumb.
	/// </summary>
	float scroll = 1;
	float delta_y;
	bool isHold;
	bool isEnterCode = false;
	string input_code = "";
	/// <summary>
	/// Countdown to a mode switch; Update subtracts 0.03 per frame and flips isEnterCode once the
	/// value drops below zero.
	/// </summary>
	float isEnterCodeToggle;
	
	
	void Start ()
	{
		init();

		scrollview_bg = Resources.Load( "GUIs/title/backgrounds/scrollview_bg" ) as Texture2D;
		scrollview_btn = Resources.Load( "GUIs/title/buttons/scrollview_btn" ) as Texture2D;
        support_time_tex = Resources.Load("GUIs/title/txt/support_time") as Texture2D;
        inquiry_text_tex = Resources.Load("GUIs/title/txt/inquiry_text") as Texture2D;
		
		serial_code_label = Resources.Load("GUIs/title/txt/cscode_input") as Texture2D; 
		serial_code_txtbox = Resources.Load("GUIs/before_title/backgrounds/area_text_bg") as Texture2D;
		submit_btn = Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D;
		cancel_btn = Resources.Load("GUIs/title/buttons/cancel_btn") as Texture2D;
		serial_code_error = Resources.Load("GUIs/title/txt/cscode_error") as Texture2D;

		page_btn = new AniButton[ 3 ];
		float INTERVAL = 60;
		float start_y = 20;
		Rect rec = new Rect( ( wt - BUTTON_WIDTH ) * 0.5f, start_y, BUTTON_WIDTH, BUTTON_HEIGHT );
		Texture2D[] tex = new Texture2D[ 3 ];
		tex[ 0 ] = Resources.Load( "GUIs/title/buttons/inquiry_btn" ) as Texture2D;
		tex[ 1 ] = Resources.Load( "GUIs/title/buttons/tosite_btn" ) as Texture2D;
		tex[2] = Resources.Load( "GUIs/title/buttons/cscode_input_btn" ) as Texture2D;
		
		for ( int i = 0; i < 3; i++ )
		{
			page_btn[ i ] = new AniButton();
			// Rows step by 60 + 85 = 145, so the buttons sit at y 20, 165 and 310.
			rec.y = start_y + ( INTERVAL + BUTTON_HEIGHT ) * ( i );
			page_btn[ i ].init( tex[ i ], rec, sdp );
		}
		// These names must match public methods on this component, because Update passes them to
		// SendMessage.
		page_btn[ 0 ].method_name = "mailTo";
		page_btn[ 1 ].method_name = "toSite";
		page_btn[2].method_name = "serialCode";

        float x = (wt - SUPPORT_TIME_TEX_WIDTH) * 0.5f;
        // Puts the support-time text 4 below the first button (y 20 + 85 + 4 = 109); draw paints
        // it inside that button's group.
        float y = start_y + BUTTON_HEIGHT + 4f;
        support_time_rect = fixSize(x, y, SUPPORT_TIME_TEX_WIDTH, SUPPORT_TIME_TEX_HEIGHT);

        // rec.y still holds the last row, so max_y is 310 + 85 + 5 = 400.
        max_y = rec.y + BUTTON_HEIGHT + 5;
		dialog_rect = fixSize( 10, 120, 620, ht - 120 - 140 );
		itm_dialog_rect = fixSize(0, 0, 620, max_y);
		scrollview_bg_rect = fixSize(620, 120, 20, ht - 120 - 140 );
		// Viewport height over content height; it is below 1 exactly when the content is taller
		// and scrolling is enabled.
		scrollview_btn_scale = dialog_rect.height / itm_dialog_rect.height;
		scrollview_btn_rect = fixSize(620, 200, 20, 89);
		// Negative when the content is taller: dialog_y then ranges from max_dialog_y to 0, and
		// dialog_y / max_dialog_y gives the thumb's position from 0 to 1.
		max_dialog_y = dialog_rect.height - itm_dialog_rect.height;
		
		
        x = (wt - INQUIRY_TEXT_TEX_WIDTH) * 0.5f;
        y = ht - INQUIRY_TEXT_TEX_HEIGHT - 140f;
		inquiry_text_rect = fixSize(x, y, INQUIRY_TEXT_TEX_WIDTH, INQUIRY_TEXT_TEX_HEIGHT);
		
		y = 150;
		// Reads the texture's width directly, so Start throws if this texture failed to load.
		x = (wt - serial_code_error.width) * 0.5f;
		serial_code_error_rect = fixSize(x, y, serial_code_error.width, serial_code_error.height);
		
		
		x = ( wt - serial_code_label.width) * 0.5f;
		y += serial_code_error.height + 20;
		serial_code_label_rect = fixSize(x, y, serial_code_label.width, serial_code_label.height);
		
		x = ( wt - AREA_TEXT_WIDTH) * 0.5f;
		y = y + 30 + (serial_code_label.height * 0.04f); 
		    
		serial_code_txtbox_rect = fixSize(x,y,AREA_TEXT_WIDTH,AREA_TEXT_HEIGHT);
		
		x = (wt * 0.5f) + 30;
		y = y + AREA_TEXT_HEIGHT + 30;
		
		submit_btn_rect = fixSize ( x,y, submit_btn.width, submit_btn.height);
		
		
		x = (wt * 0.5f) - (cancel_btn.width) - 30;
		cancel_btn_rect = fixSize(x, y, cancel_btn.width, cancel_btn.height);

		area_text_st = new GUIStyle();
		area_text_st.alignment = TextAnchor.MiddleCenter;
		area_text_st.wordWrap = false;
		area_text_st.normal.textColor = Color.white;
		area_text_st.font = Resources.Load( "Font/arialbd" ) as Font;

		isLoading = false;

	}

	void Update () {
		if (isEnterCodeToggle > 0)
		{
			// Counts frames, not seconds: starting from 0.5 it drops below zero on the 17th
			// Update.
			isEnterCodeToggle -= 0.03f;
			if (isEnterCodeToggle < 0)
			{
				isEnterCodeToggle = 0;
				isEnterCode = !isEnterCode;
			}
		} 
		
		if (!isEnterCode) 
		{
		    for ( int i = 0; i < 3; i++ )
			{
				page_btn[ i ].process();
				// A click is acted on only while TitleSceneCtrl's state is IDLE, and clearing
				// isClick after SendMessage makes it fire once; an unused click expires after 0.5
				// seconds through the isClick getter.
				if ( ( TitleSceneCtrl.inst.state == PAGE_STATE.IDLE ) && ( page_btn[ i ].isClick ) )
				{
					SendMessage( page_btn[ i ].method_name );
					page_btn[ i ].isClick = false;
				}
			}
			
	
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				int fingerCount = Input.touchCount;
				if (fingerCount > 0)
				{
					for (int i = 0; i < fingerCount; i++)
					{
						Touch touch = Input.GetTouch(i);
						Vector2 pos = touch.position;
		
						doTouchSelect(pos, touch.phase);
					}
				}
			}
			else 
			{
				// GetMouseButton is also true on the press frame, so isDown turns that first frame
				// into Began and later held frames into Moved.
				bool isDown = Input.GetMouseButtonDown(0);
				if (Input.GetMouseButtonUp(0))
				{
					Vector2 pos = Input.mousePosition;
					doTouchSelect(pos, TouchPhase.Ended);
				}
				else if (Input.GetMouseButton(0))
				{
					Vector2 pos = Input.mousePosition;
					doTouchSelect(pos, isDown?TouchPhase.Began:TouchPhase.Moved);
				}
			}
		}
		
		
	}

	
	void doTouchSelect( Vector2 touch, TouchPhase phase )
	{
		// Touch y counts from the screen bottom, so this ignores presses in the bottom strip below
		// 122/sdp.
		if (touch.y < 122/sdp) return;
		for ( int i = 0; i < 3; i++ )
			page_btn[ i ].doTouchSelect( touch + new Vector2(0,dialog_rect.y + dialog_y), phase );
		if (itm_dialog_rect.height <= dialog_rect.height) return;
		switch (phase)
		{
		case TouchPhase.Began :
			delta_y = 0;
			Rect srec = scrollview_btn_rect;
			srec.y = scrollview_bg_rect.y + (scrollview_bg_rect.height - scrollview_btn_rect.height)  * (dialog_y / max_dialog_y);
			if (hitTest(srec, touch))
			{
				last_y = touch.y;
				isHold = true;
				// Thumb drags move the content the opposite way, scaled by content over viewport:
				// with a viewport of 300 and content of 400, dragging the thumb down 30 changes
				// dialog_y by -40.
				scroll = -1/scrollview_btn_scale;
			}
			else if (hitTest(dialog_rect, touch)) 
			{
				last_y = touch.y;
				isHold = true;
				scroll = 1;
				
			}
			break;
		case TouchPhase.Moved :
			if (isHold)
			{
				delta_y += (last_y - touch.y);
				// Dragging the content up raises touch.y and makes the change negative, so
				// dialog_y falls and the content follows the finger.
				dialog_y += ( last_y - touch.y) * scroll;
				last_y = touch.y;
				if (dialog_y > 0) {
					dialog_y = 0;
				}
				else if (dialog_y - dialog_rect.height < -itm_dialog_rect.height)
				{
					dialog_y = -(itm_dialog_rect.height - dialog_rect.height);
				}
			}
			break;
		case TouchPhase.Ended :
			isHold = false;
			break;
		}				
	}
	

	bool hitTest( Rect rec, Vector2 pos )
	{
		// Rects are top-origin GUI coordinates while pos is bottom-origin screen input, so the y
		// range is flipped against Screen.height; points on the edges count as hits.
		return ( pos.x >= rec.x && pos.x <= rec.x + rec.width &&
				 pos.y >= Screen.height - (rec.y + rec.height) && pos.y <= Screen.height - rec.y );
	}

	void OnDestroy()
	{
	}

	public override void draw( float alpha )
	{
		if (hideEntirePage) return;
		
		GUI.color = new Color(1, 1, 1, alpha);
		if (isEnterCode)
		{
			
			if (isCodeError) GUI.DrawTexture(serial_code_error_rect, serial_code_error);
			GUI.DrawTexture(serial_code_label_rect, serial_code_label);
			
			GUI.DrawTexture(serial_code_txtbox_rect, serial_code_txtbox);
			// TextArea returns the edited text on each GUI pass, capped at CODE_LENGTH characters,
			// and is drawn over the textbox texture.
			input_code = GUI.TextArea(serial_code_txtbox_rect, input_code, CODE_LENGTH,area_text_st);
			
			
			GUI.DrawTexture(submit_btn_rect, submit_btn);
			GUI.DrawTexture(cancel_btn_rect, cancel_btn);
			// An invisible button over the drawn texture; each click starts a new request, and the
			// reply is delivered by name to SerialCodeCallback on this object.
			if (GUI.Button(submit_btn_rect,GUIContent.none,GUIStyle.none))
			{ 
            	StartCoroutine(ServerControl.EnterSupportCode(input_code, gameObject, "SerialCodeCallback"));
			}
			
			if (GUI.Button(cancel_btn_rect,GUIContent.none,GUIStyle.none))
			{ 
				// Leaves entry mode once the countdown from FADE_IN_TIME runs out in Update.
				isEnterCodeToggle = FADE_IN_TIME;
			}

		}
		else 
		{
			GUI.BeginGroup(dialog_rect);
				// The outer group clips to the viewport, and shifting the inner group by dialog_y,
				// which is 0 or less, scrolls the list up.
				Rect frect = new Rect( itm_dialog_rect.x, itm_dialog_rect.y + dialog_y, itm_dialog_rect.width, itm_dialog_rect.height);
				GUI.BeginGroup(frect);
					
				Rect rec = new Rect();
				for ( int i = 0; i < 3; i++ )
				{
					int j = i + 1 >= MAX_GROUP ? MAX_GROUP - 1 : i + 1;
					rec = grp_rect[ j ];
					// Because dialog_y is 0 or less, this grows the group by the scroll distance;
					// at dialog_y -50 the group is 50 taller.
					rec.height -= dialog_y;
					GUI.BeginGroup( rec );
						page_btn[ i ].draw();
						if ( i == 0)
						{
							GUI.DrawTexture(support_time_rect, support_time_tex);
						}
					GUI.EndGroup();
				}
				GUI.EndGroup();
			GUI.EndGroup();
		
			GUI.BeginGroup( grp_rect[ 4 ] );
				GUI.DrawTexture(inquiry_text_rect, inquiry_text_tex);
				
			GUI.EndGroup();
		
			if (itm_dialog_rect.height > dialog_rect.height)
			{
				GUI.BeginGroup( grp_rect[ 4 ] );
				GUI.DrawTexture(scrollview_bg_rect , scrollview_bg );
				Rect tmpr = scrollview_btn_rect;
				// The thumb moves from the top of the track at dialog_y 0 down to the track bottom
				// minus its own height at max_dialog_y.
				tmpr.y = scrollview_bg_rect.y + (scrollview_bg_rect.height - scrollview_btn_rect.height)  * (dialog_y / max_dialog_y);
				GUI.DrawTexture(tmpr, scrollview_btn);
				GUI.EndGroup();
				
			}
		}
	}

	public void mailTo()
	{
		Application.OpenURL("mailto:support@app-support.example?subject=" + NativeAPI.UrlEncode(LangSupport.lang_strings[19]) + "&body=" + NativeAPI.UrlEncode(LangSupport.lang_strings[20]));
	}

	public void toSite()
	{
		Application.OpenURL("http://support-site.example/app_support/");
	}

	public void serialCode()
	{
		isEnterCodeToggle = 0.5f;

	}
	
	/// <summary>
	/// Expects "code:count". A missing count throws on parts[1], and a code below zero counts as
	/// rejected.
	/// </summary>
	public void SerialCodeCallback(string itemdesc)
	{
	
		string[] parts = itemdesc.Split(":"[0]);
		int code = -1;
		int num = 1;
		// If parsing fails, TryParse sets the value to 0, so a non-numeric code is set back to
		// -1.
		if (!int.TryParse(parts[0], out code)) code = -1;
		// TryParse always assigns num, so a non-numeric count leaves 0 rather than the default 1.
		int.TryParse(parts[1], out num);
		
		if (code < 0)
		{
			isCodeError = true;
		}
		else 
		{
			UserDataCtrl.AddExtraPresent ( PRESENT_XTRA.SERVER, code, num, 39 );
			// Set1Button names GotPresent as the message and deleg is this object; GotPresent then
			// starts the countdown back out of code entry.
			CommonDialog d = CommonDialog.CreateDialog(547, 518 );
	        d.Set1Button(Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D, "GotPresent" );
	        d.deleg = gameObject;
			d.SetMessage(Resources.Load("GUIs/title/txt/cscode_fin") as Texture2D, false);
		
		}
			
	          
	}
	 
	 
	 public void GotPresent()
	 {
	 	isEnterCodeToggle = 0.5f;
	 }
	
}



public class AniButton
{
	enum BUTTON_STATE
	{
		DOWN,
		UP
	}
	
	const float ANIMATE_TIME = 0.05f;
	
	/// <summary>
	/// Scale changes by 4 per second, but each phase snaps to its end value once timer reaches
	/// ANIMATE_TIME.
	/// </summary>
	const float SPEED = 4;

	Texture2D tex;
	Texture2D ptex;

	/// <summary>
	/// o_rec is in layout units; t_rec and n_rec are divided by sdp, with t_rec fixed for hit tests
	/// and n_rec resized by the animation.
	/// </summary>
	Rect o_rec;
	Rect t_rec;
	Rect n_rec;

	Rect ptex_o_rec;
	Rect ptex_n_rec;
	
	float sdp = 1;
	float scale = 1;

	BUTTON_STATE state = BUTTON_STATE.UP;
	float timer = 0;

	bool animateDown;
	bool animateUp;

	public string method_name;

	public bool isEnable = true;
	/// <summary>
	/// Reading returns false once more than 0.5 seconds have passed since a true value was set, and
	/// it clears the flag.
	/// </summary>
	public bool isClick
	{
		get { if(Time.time - clickSet > 0.5f) _isClick = false;
				return _isClick; }
		set { _isClick = value;
				if (value) clickSet = Time.time; }
	}
	public bool _isClick;

	float clickSet;
	
	public void init( Texture2D _tex, Rect _rec, float _sdp )
	{
		tex = _tex;
		o_rec = _rec;
		sdp = _sdp;
		// t_rec never changes after init, so the hit area does not shrink with the press
		// animation.
		t_rec = fixSize(o_rec.x, o_rec.y, o_rec.width, o_rec.height);
		n_rec = fixSize(o_rec.x, o_rec.y, o_rec.width, o_rec.height);

	}

	public void inputPic( Texture2D _tex, Rect _rec )
	{
		ptex = _tex;
		ptex_o_rec = _rec;
		ptex_n_rec = fixSize(ptex_o_rec.x, ptex_o_rec.y, ptex_o_rec.width, ptex_o_rec.height);

		
	}

	public bool doTouchSelect( Vector2 touch, TouchPhase phase )
	{
		if (!isEnable) return false;
		switch (phase)
		{
			case TouchPhase.Began :
				if ( hitTest( t_rec, touch ) )
				{
					state = BUTTON_STATE.DOWN;
					animateDown = true;
					_isClick = false;
				}
				break;
			case TouchPhase.Moved :
				break;
			case TouchPhase.Ended :
				// A click needs the press to start and end inside t_rec; any release after a press
				// starts the grow-back animation.
				if ( state == BUTTON_STATE.DOWN )
				{
					if ( hitTest( t_rec, touch ) )
					{
						_isClick = true;
						clickSet = Time.time;
					}
					animateUp = true;
				}
				state = BUTTON_STATE.UP;
				break;
		}
		return (animateDown || animateUp || _isClick);
	}
	
	public void process( float dtime = 0 )
	{
		if (!isEnable) return;
		if (dtime == 0) dtime = Time.deltaTime;
		if ( animateDown )
		{
			timer += dtime;
			scale -= dtime * SPEED;
			if ( timer >= ANIMATE_TIME )
			{
				scale = 0.8f;
				timer = 0;
				animateDown = false;
			}
			animate();
		
		}
		else if ( animateUp )
		{
			timer += dtime;
			scale += dtime * SPEED;
			if ( timer >= ANIMATE_TIME )
			{
				scale = 1;
				timer = 0;
				animateUp = false;
			}
			animate();
		}
	}

	bool hitTest( Rect rec, Vector2 pos )
	{
		return ( pos.x >= rec.x && pos.x <= rec.x + rec.width &&
				 pos.y >= Screen.height - (rec.y + rec.height) && pos.y <= Screen.height - rec.y );
	}
	
	public void draw()
	{
		GUI.DrawTexture( n_rec, tex );
		if ( ptex != null ) GUI.DrawTexture( ptex_n_rec, ptex );
	}

	void animate()
	{

		float sw = o_rec.width * scale;
		float sh = o_rec.height * scale;
		// Keeps the scaled rect centred: at scale 0.8 a 478-wide button becomes 382.4 wide and x
		// moves right by 47.8.
		float sx = o_rec.x + ( o_rec.width - sw ) * 0.5f;
		float sy = o_rec.y + ( o_rec.height - sh ) * 0.5f;
		n_rec = fixSize(sx, sy, sw, sh);

		if ( ptex != null )
		{

			sw = ptex_o_rec.width * scale;
			sh = ptex_o_rec.height * scale;
			sx = ptex_o_rec.x + ( ptex_o_rec.width - sw ) * 0.5f;
			sy = ptex_o_rec.y + ( ptex_o_rec.height - sh ) * 0.5f;
			ptex_n_rec = fixSize(sx, sy, sw, sh);
		}
	}
	
	Rect fixSize(float x, float y, float w, float h) { return new Rect(x/sdp, y/sdp, w/sdp, h/sdp); }
}
