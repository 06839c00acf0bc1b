/*
 * Builds the in-game HUD sprites from one texture atlas and animates the item menu opening and
 * closing. Initialize must run first, because it creates every sprite that Proc, GetUIButton and
 * the menu methods touch. itemMenuTime drives the animation: GetUIButton, openItemMenu or
 * closeItemMenu set it to 1 or -1, and each Proc call steps it back toward 0 while resizing the
 * item bar. The static itemMenuOpen becomes true only when the opening animation ends, and other
 * classes read it to decide whether item icons are shown.
 */
using UnityEngine;

public class GameUICtl : SpriteManagerBehaviour {
	public const int UI_BUTTON_FIRE = 0;
	public const int UI_BUTTON_AUTO = 1;
	public const int UI_BUTTON_MENU = 2;
	public const int UI_BUTTON_ITEM = 100;

	public Shader	shader;							// some shader
	public Texture2D	GUITex;					//image file for numbers and other sprites

	private Sprite	MenuButton;
	private Sprite	ItemButton;
	private Sprite	ItemTextIcon;
	private Sprite	ItemLong;
	private Sprite	ItemClose;
	private Sprite	ItemBody;

	private Sprite	ExpIcon;
	private Sprite	BoxIcon;

	public Vector2 expposn;
	public Vector2 boxposn;

	private Sprite	FireButton;

	/// <summary>
	/// Zero means idle, a positive value counts down from 1 while opening, and a negative value
	/// counts up from -1 while closing.
	/// </summary>
	private float	itemMenuTime;

	/// <summary>
	/// Static, so every instance and other classes such as ItemIconCtrl share one value, which is
	/// set false again on each Initialize.
	/// </summary>
	public static bool itemMenuOpen = false;
	
	// Use this for initialization
	public void Initialize(string _stage)
	{
		targetWidth = 400;
		base.Init();// initialize sprite sizes

		gameMain = GameObject.Find("control");
		if (this.shader == null)
			this.shader = Resources.Load("shaders/Sprite") as Shader;
		Material m = new Material(this.shader);
		m.SetTexture("_MainTex", this.GUITex);
		this.spriteManager.setMaterial(m);
		Color col = new Color(1,1,1,0.8f);

		MenuButton = makeSprite(5,5,90,90,0,0);
		SetSpriteOffset(MenuButton, 2, ht-34, 30/sdp, 30/sdp); //left

		ItemButton = makeSprite(5,5, 256,105, 260,0);
		SetSpriteOffset(ItemButton, wt-102, ht-43, 100/sdp, 41/sdp); //right

		ItemClose = makeSprite(0,0, 90,90, 248,231);
		// The close sprite stays hidden until Proc finishes the opening animation and gives it UVs
		// and a position.
		HideSprite(ItemClose);

		ItemLong = makeSprite(0,0, 134,58, 354,242);
		HideSprite(ItemLong);

		itemMenuOpen = false;
		itemMenuTime = 0;

		ExpIcon = makeSprite(5,5,110,110,123,220);
		SetSpriteOffset(ExpIcon, 50, ht-34, 30/sdp, 30/sdp); //left
		BoxIcon = makeSprite(5,5,110,110,12,220);
		SetSpriteOffset(BoxIcon, 120, ht-34, 30/sdp, 30/sdp); //left

		ItemTextIcon = makeSprite(0,0, 134,58, 354,242);
		SetSpriteOffset(ItemTextIcon, wt-77, ht-35, 55.238f/sdp, 23.91f/sdp); //right

		float right = wt*0.98f;
		float left = wt*0.01f;

		expposn = new Vector2(60, ht-32);
		boxposn = new Vector2(130, ht-32);
	}

	public void Proc() {
		if(itemMenuTime > 0) {
			ItemButton.RePositionUVs(spriteManager.PixelCoordToUVCoord(326,105), spriteManager.PixelSpaceToUVSpace(190,105));
			spriteManager.UpdateUV(ItemButton);
			SetSpriteOffset(ItemButton, wt-82, ht-43, 80/sdp, 41/sdp);
			// The bar grows with progress (1 - itemMenuTime): at itemMenuTime 0.5, opwidth is
			// about 0.5 * 163.996 = 82, and the UV width below is 45 + 420 * 0.5 = 255 pixels.
			float opwidth = (1-itemMenuTime)*(17.571f+146.425f);
			ItemLong.RePositionUVs(spriteManager.PixelCoordToUVCoord(10,215), spriteManager.PixelSpaceToUVSpace((int)(45 + (420*(1 - itemMenuTime))), 105));
			spriteManager.UpdateUV(ItemLong);
			SetSpriteOffset(ItemLong, wt-95 - opwidth + 20, ht-43, (17.571f+opwidth)/sdp, 41/sdp
			);
		
			ItemTextIcon.SetColor(new Color(1,1,1,itemMenuTime));
			// Subtracting twice the frame time makes the opening animation last about half a
			// second.
			itemMenuTime -= Time.deltaTime*2;
			if(itemMenuTime <= 0) {
				itemMenuTime = 0;
				itemMenuOpen = true;
				ItemClose.RePositionUVs(spriteManager.PixelCoordToUVCoord(248,321), spriteManager.PixelSpaceToUVSpace(90,90));
				spriteManager.UpdateUV(ItemClose);
				SetSpriteOffset(ItemClose, wt-48, ht-39, 30/sdp, 30/sdp);
			}
		} else if(itemMenuTime < 0) {
			// itemmenuact runs from 1 down to 0, so the bar shrinks back along the same widths the
			// opening path used.
			float itemmenuact = -itemMenuTime;
			ItemButton.RePositionUVs(spriteManager.PixelCoordToUVCoord(326,105), spriteManager.PixelSpaceToUVSpace(190,105));
			spriteManager.UpdateUV(ItemButton);
			SetSpriteOffset(ItemButton, wt-82, ht-43, 80/sdp, 41/sdp);
			float opwidth = (itemmenuact)*(17.571f+146.425f);
			ItemLong.RePositionUVs(spriteManager.PixelCoordToUVCoord(10,215), spriteManager.PixelSpaceToUVSpace((int)(45 + (420*(itemmenuact))), 105));
			spriteManager.UpdateUV(ItemLong);
			SetSpriteOffset(ItemLong, wt-95 - opwidth, ht-43, (17.571f+opwidth)/sdp, 41/sdp
			);
			// The exact value -1 is only seen on the first closing frame, before any time is
			// added, so the close sprite is hidden once.
			if(itemMenuTime == -1) {
				HideSprite(ItemClose);
			}
			itemMenuTime += Time.deltaTime*2;
			if(itemMenuTime >= 0) {
				itemMenuTime = 0;
				ItemTextIcon.SetColor(new Color(1,1,1,1));
			}
		}
	}


	public int GetUIButton(Vector2 touch) {
		float boardheight = GameCtrl.inst.board.board_t_ht;

		// Touches in the bottom-left corner pause the game, but only on mouse-button release and
		// only while time is not already stopped.
		if(touch.x <= 35/sdp && touch.y > GameCtrl.inst.board.game_ht - 40) {
			if(Input.GetMouseButtonUp(0)) {
				print("pause");
				if(Time.timeScale != 0)
					PauseMenu.IsGamePause = true;
			}
		}

		// The menu toggles only while no animation is running; when open, only the rightmost 30
		// units close it, and when closed, the rightmost 70 units open it.
		if(itemMenuTime == 0) {
			if(itemMenuOpen) {
				if(touch.x >= GameCtrl.inst.board.board_wt - 30 && touch.y > GameCtrl.inst.board.game_ht - 40) {
					itemMenuTime = -1;
					itemMenuOpen = false;
				}
			} else {
				if(touch.x >= GameCtrl.inst.board.board_wt - 70 && touch.y > GameCtrl.inst.board.game_ht - 40) {
					itemMenuTime = 1;
				}
			}
		}
		// Every path returns -1; the touch is handled through side effects only.
		return -1;
	}
	
	public void openItemMenu() {
		if(!itemMenuOpen) {
			itemMenuTime = 1;
		}
	}
	
	public void closeItemMenu() {
		if(itemMenuOpen) {
			itemMenuTime = -1;
			itemMenuOpen = false;
		}
	}
	
	public void SetFireButton(bool pushed, bool isAuto) {
	}
}
