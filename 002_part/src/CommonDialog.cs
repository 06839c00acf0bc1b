/*
 * Shows a modal dialog drawn with immediate-mode GUI: a dimmed full-screen backdrop, a background
 * image, a message image, up to three picture buttons and an optional row of digits. CreateDialog
 * builds a GameObject and Init loads textures and records the instance in inst; the caller then
 * places content with SetMessage and one of the Set button methods. Update slides the group in
 * from above, and after a click slides it out, destroys it unless that button is NoDestroyButton,
 * and sends the button's callback name to deleg.
 */
using System;
using UnityEngine;

public class CommonDialog : SpriteManagerBehaviour
{
	public const int DIALOGBUTTON_LEFT = 1;
	public const int DIALOGBUTTON_MID = 2;
	public const int DIALOGBUTTON_RIGHT = 3;

	/// <summary>
	/// Holds the most recently initialised dialog; OnDestroy clears it only if it still points at
	/// the dying one, so an older dialog's destruction leaves a newer entry intact.
	/// </summary>
	public static CommonDialog inst = null;

	/// <summary>
	/// Static and overwritten by every Init, so all live dialogs share the last sizes; the Set
	/// methods read MESSAGE_DLG_HEIGHT to find the dialog's top edge.
	/// </summary>
	public static float MESSAGE_DLG_WIDTH = 547;
	public static float MESSAGE_DLG_HEIGHT = 518;
	public static CommonDialog CreateDialog(float dw = 547, float dh = 518)
	{
		GameObject go = new GameObject("common_dialog");
		CommonDialog comd = go.AddComponent<CommonDialog>();
		comd.Init(dw, dh);
		return comd;
	}

	Texture2D message, message_dlg_bg, black_bg, btn_mid, btn_left, btn_right;

	string mid_cb = String.Empty;
	string left_cb = String.Empty;
	string right_cb = String.Empty;

	/// <summary>
	/// Holds a DIALOGBUTTON id whose click fires its callback but leaves the dialog open. Init
	/// resets it to -1, matching no button, so set it after CreateDialog.
	/// </summary>
	public int NoDestroyButton = -1;

	Texture2D[] numbers = null;
	Rect[] numbersR = null;
	int numDisp = 0;
	Vector2 numPos;
	bool dispNum = false;

	Rect message_dlg_bg_rect, btn_mid_rect, btn_left_rect, btn_right_rect, message_rect, allscreen;

	Rect scene_rect;

	public GameObject deleg = null;

	float ANIMATE_TIME = 0.45f;
	float animateDown, animateUp;

	string closeCB = String.Empty;

	bool noDestroy = false;

	void OnDestroy()
	{
		if (inst == this)
		{
			inst = null;
		}
	}

	/// <summary>
	/// Destroys the current dialog at once, with no slide-out and no callback.
	/// </summary>
	public static void CloseDialog()
	{
		if (inst != null)
		{
			Destroy(inst.gameObject);
		}
	}

	void Init(float dw = 547, float dh = 518)
	{
		this.targetWidth = 640;
		this.targetHt = 960;
		MESSAGE_DLG_WIDTH = dw;
		MESSAGE_DLG_HEIGHT = dh;

		base.Init();
		inst = this;
		black_bg = Resources.Load("GUIs/Black") as Texture2D;
		message_dlg_bg = Resources.Load("GUIs/title/backgrounds/buy_item_dialog_bg") as Texture2D;

		scene_rect = new Rect(0, 0, Screen.width, Screen.height);
		message_dlg_bg_rect = fixSize((wt-MESSAGE_DLG_WIDTH) * 0.5f, (ht-MESSAGE_DLG_HEIGHT) * 0.5f, MESSAGE_DLG_WIDTH, MESSAGE_DLG_HEIGHT);

		closeCB = String.Empty;

		allscreen = new Rect(0, 1500, Screen.width, Screen.height);
		animateDown = this.ANIMATE_TIME;

		noDestroy = false;
		NoDestroyButton = -1;
	}

	void Update()
	{
		float dt = Time.deltaTime;
		// Time.deltaTime is 0 while Time.timeScale is 0, so a fixed step keeps the slides moving
		// when the game is paused.
		if (dt <= 0) {
			dt = 0.016f;
		}
		if (animateDown > 0)
		{
			// Maps remaining time to y between -1500 and 0: with 0.225 of 0.45 seconds left, y is
			// -750.
			allscreen.y = -(animateDown / ANIMATE_TIME) * 1500;
			animateDown -= dt;
			if (animateDown <= 0)
			{
				allscreen.y = 0;
				animateDown = 0;
			}
		}
		if (animateUp > 0)
		{
			// A kept-open dialog skips the slide-out; animateUp drops to 0 so the block below
			// fires the callback this same frame.
			if (noDestroy)
			{
				animateUp = 0;
			}
			else
			{
				allscreen.y = ((ANIMATE_TIME - animateUp) / ANIMATE_TIME) * -1500;
				animateUp -= dt;
			}
			if (animateUp <= 0)
			{
				animateUp = 0;
				if (!noDestroy)
				{
					Destroy(gameObject);
				}
				// The callback fires after Destroy, while this component still runs for the
				// rest of the frame, so it can open a new dialog in the same frame.
				if (deleg != null && closeCB.Length > 0)
				{
					deleg.SendMessage(closeCB);
				}
				noDestroy = false;
			}
		}
	}

	void OnGUI()
	{

		GUI.depth = 10;
		GUI.color = new Color(1, 1, 1, 0.55f);
		// Drawn outside the group, so the backdrop stays still while the dialog slides.
		GUI.DrawTexture(scene_rect, black_bg);
		GUI.color = Color.white;
		GUI.BeginGroup(allscreen);
		GUI.DrawTexture(message_dlg_bg_rect, message_dlg_bg);

		GUI.DrawTexture(message_rect, message);

		// A click, even during a slide-out, restarts the slide-out and records which callback to
		// send when it ends.
		if (btn_mid != null && doPicButton(btn_mid_rect, btn_mid))
		{
			animateUp = this.ANIMATE_TIME;
			closeCB = this.mid_cb;
			if (this.NoDestroyButton == CommonDialog.DIALOGBUTTON_MID)
			{
				this.noDestroy = true;
			}
		}
		if (btn_left != null && doPicButton(btn_left_rect, btn_left))
		{
			animateUp = this.ANIMATE_TIME;
			closeCB = this.left_cb;
			if (this.NoDestroyButton == CommonDialog.DIALOGBUTTON_LEFT)
			{
				this.noDestroy = true;
			}
		}
		if (btn_right != null && doPicButton(btn_right_rect, btn_right))
		{
			animateUp = this.ANIMATE_TIME;
			closeCB = this.right_cb;
			if (this.NoDestroyButton == CommonDialog.DIALOGBUTTON_RIGHT)
			{
				this.noDestroy = true;
			}
		}

		if (dispNum) {
			GUI.color = Color.yellow;
			int n = numDisp;
			// numbersR[0] is the rightmost rect, so digits are drawn from the units digit
			// leftwards.
			for(int i=0; i<numbersR.Length; i++)
			{
				GUI.DrawTexture(numbersR[i], numbers[n%10]);
				n /= 10;
			}
			GUI.color = Color.white;
		}

		GUI.EndGroup();

		GUI.depth = 0;
	}

	public void SetMessage( Texture2D img, bool alignTop = false )
	{
		message = img;
		if(alignTop)
		{
			// message must be set first, since its size sets the rect.
			message_rect = fixSize((wt-message.width)*0.5f, message_dlg_bg_rect.y * sdp + 25, message.width, message.height);
		}
		else
		{
			message_rect = fixSize((wt-message.width)*0.5f, (ht-MESSAGE_DLG_HEIGHT)*0.5f+100, message.width, message.height);
		}
	}

	/// <summary>
	/// Each Set method fills only the slots it names; slots from an earlier call stay drawn and
	/// clickable.
	/// </summary>
	public void Set1Button( Texture2D img, string cb )
	{
		btn_mid = img;
		mid_cb = cb;
		btn_mid_rect = fixSize((wt-btn_mid.width)*0.5f, (ht-MESSAGE_DLG_HEIGHT)*0.5f+360, btn_mid.width, btn_mid.height);
	}

	/// <summary>
	/// Stacks two centred buttons: img1 in the left slot at addht below the top, img2 in the right
	/// slot below it after img1's height plus seperateWidth.
	/// </summary>
	public void Set2Buttons2(Texture2D img1, Texture2D img2, float seperateWidth, string cb1, string cb2, float addht=300)
	{

		btn_left = img1;
		btn_right = img2;
		left_cb = cb1;
		right_cb = cb2;

		btn_left_rect = fixSize((wt * 0.5f - (float)btn_left.width * 0.5f), (ht-MESSAGE_DLG_HEIGHT)*0.5f+addht, btn_left.width, btn_left.height);
		btn_right_rect = fixSize((wt * 0.5f - (float)btn_right.width * 0.5f), (ht-MESSAGE_DLG_HEIGHT)*0.5f+addht+(float)btn_left.height+seperateWidth, btn_right.width, btn_right.height);
	}

	/// <summary>
	/// With widths 200 and seperateWidth 10, the left spans wt*0.5-210 to wt*0.5-10 and the right
	/// starts at wt*0.5+10, leaving a gap of 20.
	/// </summary>
	public void Set2Buttons(Texture2D img1, Texture2D img2, float seperateWidth, string cb1, string cb2)
	{

		btn_left = img1;
		btn_right = img2;
		left_cb = cb1;
		right_cb = cb2;

		btn_left_rect = fixSize((wt * 0.5f - (float)btn_left.width - seperateWidth), (ht-MESSAGE_DLG_HEIGHT)*0.5f+360, btn_left.width, btn_left.height);
		btn_right_rect = fixSize((wt * 0.5f + seperateWidth), (ht-MESSAGE_DLG_HEIGHT)*0.5f+360, btn_right.width, btn_right.height);
	}

	/// <summary>
	/// img1 goes in the left slot, img2 in the right and img3 in the mid, which decides the id to
	/// use for NoDestroyButton.
	/// </summary>
	public void Set3ButtonsStack(Texture2D img1, Texture2D img2, Texture2D img3, float seperateHt, string cb1, string cb2, string cb3 )
	{
		btn_left = img1;
		btn_right = img2;
		btn_mid = img3;
		left_cb = cb1;
		right_cb = cb2;
		mid_cb = cb3;

		btn_left_rect = fixSize((wt * 0.5f - (float)btn_left.width * 0.5f), (ht-MESSAGE_DLG_HEIGHT)*0.5f+230, btn_left.width, btn_left.height);
		btn_right_rect = fixSize((wt * 0.5f - (float)btn_right.width * 0.5f), (ht-MESSAGE_DLG_HEIGHT)*0.5f+230+(float)btn_left.height+seperateHt, btn_right.width, btn_right.height);
		btn_mid_rect = fixSize((wt * 0.5f - (float)btn_mid.width * 0.5f), (ht-MESSAGE_DLG_HEIGHT)*0.5f+230+(float)btn_left.height+(float)btn_right.height+seperateHt*2, btn_mid.width, btn_mid.height);
	}

	public void Set3Buttons2( Texture2D img1, Texture2D img2, Texture2D img3, float seperateWidth,string cb1, string cb2, string cb3 )
	{
		btn_mid = img1;
		mid_cb = cb1;
		btn_mid_rect = fixSize((wt-btn_mid.width)*0.5f, (ht-MESSAGE_DLG_HEIGHT)*0.5f+370, btn_mid.width, btn_mid.height);

		btn_left = img2;
		btn_right = img3;
		left_cb = cb2;
		right_cb = cb3;

		float midWidth = (float)btn_mid.width/2;

		// midWidth is half the mid button's width, so each side button sits seperateWidth clear of
		// the mid button's edge.
		btn_left_rect = fixSize((wt * 0.5f - (float)btn_left.width - seperateWidth - midWidth), (ht-MESSAGE_DLG_HEIGHT)*0.5f+370, btn_left.width, btn_left.height);
		btn_right_rect = fixSize((wt * 0.5f + seperateWidth + midWidth), (ht-MESSAGE_DLG_HEIGHT)*0.5f+370, btn_right.width, btn_right.height);
	}

	/// <summary>
	/// The mid button sits alone at 265, and the side pair at 370 flank the centre line, not the
	/// mid button.
	/// </summary>
	public void Set3Buttons( Texture2D img1, Texture2D img2, Texture2D img3, float seperateWidth,string cb1, string cb2, string cb3 )
	{
		btn_mid = img1;
		mid_cb = cb1;
		btn_mid_rect = fixSize((wt-btn_mid.width)*0.5f, (ht-MESSAGE_DLG_HEIGHT)*0.5f+265, btn_mid.width, btn_mid.height);

		btn_left = img2;
		btn_right = img3;
		left_cb = cb2;
		right_cb = cb3;

		btn_left_rect = fixSize((wt * 0.5f - (float)btn_left.width - seperateWidth), (ht-MESSAGE_DLG_HEIGHT)*0.5f+370, btn_left.width, btn_left.height);
		btn_right_rect = fixSize((wt * 0.5f + seperateWidth), (ht-MESSAGE_DLG_HEIGHT)*0.5f+370, btn_right.width, btn_right.height);
	}

	/// <summary>
	/// An invisible button over the drawn image makes the image's rect the click area.
	/// </summary>
	bool doPicButton( Rect rec, Texture2D tex )
	{
		GUI.DrawTexture(rec, tex);
		return GUI.Button(rec, GUIContent.none, GUIStyle.none);
	}

	/// <summary>
	/// A number of 0 counts as one digit; 305 gives three rects at p.x, p.x-size.x and
	/// p.x-2*size.x, drawn as 5, 0 and 3. The rects sit inside the sliding group, so the number
	/// moves with the dialog.
	/// </summary>
	public void DisplayNumber(int number, Vector2 p, Vector2 size)
	{
		dispNum = true;
		numbers = new Texture2D[10];
		for (int i=0; i<10; i++)
		{
			numbers[i] = Resources.Load(("GUIs/title/numbers/"+i).ToString()) as Texture2D;
		}

		int numDigit = 0;
		numDisp = number;
		while (number > 0)
		{
			number /= 10;
			numDigit++;
		}

		if (numDigit == 0)
			numDigit = 1;

		numbersR = new Rect[numDigit];

		for (int i=0; i<numDigit; i++)
		{
			numbersR[i] = new Rect(message_dlg_bg_rect.x, message_dlg_bg_rect.y, size.x/sdp, size.y/sdp);
			numbersR[i].x += p.x/sdp;
			numbersR[i].y += p.y/sdp;
			p.x -= size.x;
		}
	}
}
