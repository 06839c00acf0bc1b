/*
 * Draws the sprite layer that uses the SpriteOv shader: a pulsing red screen flash, an enlarged
 * rotate icon with a clickable area, and translucent arrows along a board row and column.
 * Initialize must run first; it sizes the arrow arrays from the board's xsize and ysize and hides
 * the flash. Proc advances the flash each frame, while ShowArrows advances its own alpha pulse
 * each time it is called.
 */
using UnityEngine;

public class EffectControlBelow : SpriteManagerBehaviour {
	public const int EFF_ICON_ROTATE = 1;
	public Shader shader;
	public Texture2D BoardTex;

	Sprite screenFlash;
	int screenFlashDir;
	float screenFlashFloat;
	float screenFlashSpeed = 2;
	/// <summary>
	/// −1 means the flash repeats until EndScreenFlash is called; any other value is the cycle
	/// count Proc stops at.
	/// </summary>
	int screenFlashTimes = -1;
	int screenFlashCount;

	Sprite rotright;
	Vector2 rotrightpos=Vector2.zero, rotrightsize = Vector2.zero;

	Sprite[] arrows_rl, arrows_ud;
	
	float feverA;
	int feverAdir = 1;
	string stage = "00";

	public void Initialize(string _stage){
		stage = _stage;
		targetWidth = 400;
		Init ();
		gameMain = GameObject.Find ("control");
		shader = Resources.Load ("shaders/SpriteOv") as Shader;
		Material m = new Material (shader);
		m.SetTexture ("_MainTex", BoardTex);
		spriteManager.setMaterial (m);
		
		rotright = makeSprite (0, 0, 110, 110, 0, 0);

		Color c = new Color (1, 1, 1, 0.8f);
		rotright.SetColor(c);
		arrows_rl = new Sprite[GameCtrl.inst.board.xsize];
		arrows_ud = new Sprite[GameCtrl.inst.board.ysize];
		Color a = new Color (1, 1, 1, 0.3f);
		for( int i=0; i<GameCtrl.inst.board.xsize; i++) {
			arrows_rl[i] = makeSprite (0, 0, 1, 1, 0, 0);
			arrows_rl[i].SetColor (a);
		}
		for( int i=0; i<GameCtrl.inst.board.ysize; i++) {
			arrows_ud[i] = makeSprite (0, 0, 1, 1, 0, 0);
			arrows_ud[i].SetColor (a);
		}

		screenFlash = makeSprite(0, 0, 1, 1, 0, 0);
		HideSprite (screenFlash);
		ClearAll ();
	}

	/// <summary>
	/// The flash alpha rises at screenFlashSpeed per second to just above 0.5, then falls below 0,
	/// which counts one cycle; at speed 2 a cycle takes about half a second.
	/// </summary>
	public void Proc(){
		if (screenFlashDir != 0) {
			screenFlashFloat += Time.deltaTime * screenFlashSpeed * (float)screenFlashDir;
			if(screenFlashDir == 1){
				if (screenFlashFloat > 0.5f) {
					screenFlashDir = -1;
				}
			} else {
				if (screenFlashFloat < 0) {
					screenFlashDir = 1;
					screenFlashCount ++;
					if(screenFlashCount >= screenFlashTimes && screenFlashTimes != -1){
						EndScreenFlash();
					}
				}
			}
			screenFlash.SetColor(new Color(1.0f, 0.0f, 0.0f, screenFlashFloat));
		}
	}

	public void ScreenFlashWhite(int times){
	}

	public void ScreenFlashRed(bool on) {
		if(on) {
			// Stretches a single atlas texel over an area far wider than the screen, starting 10
			// px below the board top.
			screenFlash.RePositionUVs(spriteManager.PixelCoordToUVCoord(176, 21), spriteManager.PixelSpaceToUVSpace(1, 1));

			spriteManager.UpdateUV (screenFlash);
			screenFlashDir = 1;
			screenFlashFloat = 0f;
			SetSpriteOffset (screenFlash, -targetWidth * 2, GameCtrl.inst.board.board_t_ht - 10 , targetWidth * 10, ht * 2);
		}
		else {
			EndScreenFlash();
		}
	}

	public void EndScreenFlash() {
		HideSprite (screenFlash);
		screenFlashDir = 0;
	}

	/// <summary>
	/// Stores the exact rectangle for CheckClicked before enlarging the drawn icon by 35 px and
	/// shifting it down-left.
	/// </summary>
	public void SetEffect(int effn, Vector2 pos, Vector2 size, int param1)
	{
		switch(effn)
		{
		case EFF_ICON_ROTATE:
			rotrightpos = pos;
			rotrightsize = size;
			pos.x -= 15;
			size.x += 35;
			pos.y -= 20;
			size.y += 35;
			rotright.RePositionUVs(spriteManager.PixelCoordToUVCoord(0, 110), spriteManager.PixelSpaceToUVSpace(110, 110));
			spriteManager.UpdateUV(rotright);
			SetSpriteOffset(rotright, pos.x, pos.y, size.x / sdp, size.y / sdp);
			break;
		}
	}

	/// <summary>
	/// Ignores effn and tests the last rotate rectangle, excluding its lower edges and including
	/// its upper ones; before any SetEffect the rectangle has zero size, so this returns false.
	/// </summary>
	public bool CheckClicked(int effn, Vector2 touch) {
		if (rotrightpos.x < touch.x && rotrightpos.x + rotrightsize.x >= touch.x &&
		    		rotrightpos.y < touch.y && rotrightpos.y + rotrightsize.y >= touch.y) {
			return true;
		}
		return false;
	}

	public void ClearAll() {
		HideSprite (rotright);
	}

	public Sprite makeBelowSprite(float offX, float offY, float sizeW, float sizeH, float uvX, float uvY){
		return makeSprite (offX, offY, sizeW, sizeH, uvX, uvY);
	}

	public void HideBelowSprite(Sprite spr) {
		HideSprite (spr);
	}

	public void HideArrows(){
		for (int i = 0; i < arrows_rl.Length; i++) {
			HideSprite (arrows_rl [i]);
		}
		for (int i = 0; i < arrows_ud.Length; i++) {
			HideSprite (arrows_ud [i]);
		}
	}

	/// <summary>
	/// axis 1 draws only the column arrows, 0 only the row arrows, and any other value both,
	/// skipping the start cell itself. Alpha pulses between 0.3 and 0.5, or between 0.3 and 1 at
	/// four times the speed in fever mode, where a different atlas column is used.
	/// </summary>
	public void ShowArrows(Vector2 startSquare, int axis){
		
		
		float f = GameCtrl.inst.feverModeOn ? 2.0f : 0.5f;
		float m = GameCtrl.inst.feverModeOn ? 1f : 0.5f;

		feverA += Time.deltaTime * f * (float)feverAdir;
		if (feverAdir == 1) {
			if (feverA > m) {
				feverAdir = -1;
			}
		} else {
			if (feverA < 0.3f) {
				feverAdir = 1;
			}
		}

		Color c = new Color (1, 1, 1, feverA);
		float lcs = GameCtrl.inst.board.board_cell_w;
		startSquare = GameCtrl.inst.GetClampedPos (startSquare);
		int i = 0;
		float uvX = GameCtrl.inst.feverModeOn ? (8 * 21) : 140;

		if(axis != 1){
			float ax = GameCtrl.inst.board.margin;
			
			float ix = ax + GameCtrl.inst.board.board_cell_w * GameCtrl.inst.board.xsize;
			while (ax < ix) {
				// A cell within 1 px of the start square counts as the start and gets no arrow.
				if (Mathf.Abs(ax - startSquare.x) > 1f) {
					ReDrawSprite (arrows_rl [i], ax, startSquare.y, lcs, lcs, uvX, (10*1+5), 1*20, 1*16);
					arrows_rl[i].SetColor(c);
					i++;
				}
				ax += GameCtrl.inst.board.board_cell_w;
			}
		}
		else {
			i = 0;
			for (; i < arrows_rl.Length; i++) {
				HideSprite (arrows_rl [i]);
			}
		}
		i = 0;
		if (axis != 0) {
			float ay = GameCtrl.inst.board.margin;
			
			float iy = ay + GameCtrl.inst.board.board_cell_w * GameCtrl.inst.board.ysize;
			while (ay < iy) {
				if (Mathf.Abs(ay - startSquare.y) > 1f) {
					ReDrawSprite (arrows_ud [i], startSquare.x, ay, lcs, lcs, uvX, 15, 1*20, 1*16);
					arrows_ud[i].SetColor(c);
					i++;
				}
				ay += GameCtrl.inst.board.board_cell_w;
			}
		}
		else {
			i = 0;
			for (; i < arrows_ud.Length; i++) {
				HideSprite (arrows_ud [i]);
			}
			
		}
	}
}
