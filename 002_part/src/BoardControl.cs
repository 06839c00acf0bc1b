/*
 * Draws the play board as one semi-transparent sprite sized from a 6-by-8 grid, then animates it.
 * Initialize must run first, because it builds the shared material, loads the red and freeze
 * textures and creates the board sprite that every other method moves. Proc runs a vertical slide
 * each frame. The coroutines swap the material texture and reposition the sprite for a freeze
 * bounce, a red shake and an endless grow-and-flicker fade, with Bouncing and FadeAway both
 * driving the shared bounceScale field.
 */
using UnityEngine;
using System.Collections;

public class BoardControl : SpriteManagerBehaviour {

	public const int OFF_BOARD_X = -100;
	public const int OFF_BOARD_Y = -100;

	public Shader shader;
	public Texture2D BoardTex;
    Texture2D RedBoardTex;
    Texture2D FreezeBoardTex;

    public Sprite board;

	public int xsize = 6;
	public int ysize = 8;
	public int margin = 12;
	
	public float board_cell_w;
	public float board_cell_tw;
	float board_cell_pad = 2.0f;
	float x_ratio = 1.0f;
	float bd_aspect = 1.0f;
	
	public float board_wt = 1.0f;
	public float board_ht = 1.0f;
	public float board_t_wt = 1.0f;
	public float board_t_ht = 1.0f;
    private bool isInit;

    public float game_ht = 1.0f;
	public float game_wt = 1.0f;
	
	string stage = "00";

    Material mat;
    float slideTimeFull;
    float slideTime;

    float bounceScale = 1.0f;
    float bounceDir = 1.0f;
    bool isFreeze;

    // Use this for initialization
    public void Initialize (string _stage) {

        margin = 12;

		stage = _stage;

		targetWidth = 400;

		// With the default 6 by 8 grid, x_ratio is 0.75 and bd_aspect is about 1.333, so a
		// 400-wide board is about 533 high.
		x_ratio = (float)xsize/(float)ysize;
		bd_aspect = (float)ysize/(float)xsize;
		base.Init();
		gameMain = GameObject.Find ("control");
		
		if(shader == null){
			shader = Resources.Load("shaders/Sprite") as Shader;
		}
        RedBoardTex = Resources.Load("tex/boardRed") as Texture2D;
        FreezeBoardTex = Resources.Load("tex/boardfreeze") as Texture2D;
		
		mat = new Material(shader);
		mat.SetTexture("_MainTex", BoardTex);
		spriteManager.setMaterial(mat);
		
		float defwt = 475 * x_ratio;
		float defht = defwt * bd_aspect;
		
		game_ht = Screen.height * sdp;
		game_wt = targetWidth;
		
		board_t_wt = targetWidth;
		board_t_ht = board_t_wt * bd_aspect;
		
		board_wt = board_t_wt - margin*2; // 보드 크기
		board_ht = board_wt*bd_aspect;
		
		// With the defaults, board_wt is 400 - 24 = 376, board_ht is about 501.3 and each of the 6
		// cells is about 62.7 wide.
		board_cell_w = board_wt / xsize;
		board_cell_tw = board_cell_w;
		
		board = base.makeSprite(0, 0, 256, 220, 0, 0);
		// The sprite spans the full target width, not the margin-reduced board_wt, and every later
		// reset reuses this same offset and size.
		base.SetSpriteOffset(board, 0, 0, targetWidth / sdp, targetWidth * bd_aspect / sdp);
		board.SetColor(new Color(1f, 1f, 1f, 0.8f));
        slideTime = 0;
        isInit = true;
        isFreeze = false;
    }

    /// <summary>
    /// A positive v starts a slide that Proc runs away from the rest position, and a negative v
    /// starts one that runs back to it. Zero does nothing, which also keeps Proc from dividing by
    /// zero.
    /// </summary>
    public void SlideDownUp(float v) {
        slideTime = slideTimeFull = v;
    }

    public void Proc() {
        // With positive time, the y offset grows from 0 toward -800 as time runs out; with v = 0.5
        // the offset is -400 after 0.25 s.
        if(slideTime > 0.0f) {
            slideTime -= Time.deltaTime;
            if(slideTime < 0.0f) {
                slideTime = 0.0f;
            }
            base.SetSpriteOffset(board, 0, (slideTimeFull - slideTime) / slideTimeFull * -800, targetWidth / sdp, targetWidth * bd_aspect / sdp);
            
        }
        else if (slideTime < 0.0f) {
            slideTime += Time.deltaTime;
            if (slideTime > 0.0f) {
                slideTime = 0.0f;
            }
            base.SetSpriteOffset(board, 0, slideTime / slideTimeFull * -800, targetWidth / sdp, targetWidth * bd_aspect / sdp);
        }
	}

   /// <summary>
   /// Must be run with StartCoroutine. Enabling swaps in the freeze texture and plays Bouncing for
   /// 0.3 s before restoring the rest offset, and disabling swaps the normal texture back. Repeat
   /// calls with the same value only set the flag.
   /// </summary>
   public IEnumerator SetFreeze(bool enable) {
        if (enable) {
            if(!isFreeze) {
                mat.SetTexture("_MainTex", FreezeBoardTex);
                spriteManager.setMaterial(mat);

                bounceScale = 1.0f;
                bounceDir = -1.0f;
                // Started and stopped by name, because Unity's string form of StopCoroutine only
                // stops coroutines started with that same string.
                StartCoroutine("Bouncing");

                yield return new WaitForSeconds(0.3f);
                StopCoroutine("Bouncing");
                base.SetSpriteOffset(board, 0, 0, targetWidth / sdp, targetWidth * bd_aspect / sdp);


            }
            // isFreeze becomes true only after the 0.3 s wait, so another enable call within that
            // window replays the bounce.
            isFreeze = true;

        }
        else {
            if (isFreeze) {
                mat.SetTexture("_MainTex", BoardTex);
                spriteManager.setMaterial(mat);
                base.SetSpriteOffset(board, 0, 0, targetWidth / sdp, targetWidth * bd_aspect / sdp);
            }
            isFreeze = false;
        }
    }
    
    public IEnumerator DoShake(float shakeTime) {
        mat.SetTexture("_MainTex", RedBoardTex);
        spriteManager.setMaterial(mat);

        StartCoroutine("Shaking");

        yield return new WaitForSeconds(shakeTime);

        StopCoroutine("Shaking");
        base.SetSpriteOffset(board, 0, 0, targetWidth / sdp, targetWidth * bd_aspect / sdp);
        mat.SetTexture("_MainTex", BoardTex);
        spriteManager.setMaterial(mat);


    }

    public IEnumerator Shaking() {
        while (true) {

            base.SetSpriteOffset(board, Random.Range(10, -10), Random.Range(10, -10), targetWidth / sdp, targetWidth * bd_aspect / sdp);

            yield return null;
        }
    }

    /// <summary>
    /// Each 0.016 s tick moves the scale by 0.032. From 1.0 it reaches the 0.8 floor in about seven
    /// ticks, then climbs back to 1.0 and turns again. The offsets are half the size change, so at
    /// 0.8 the sprite shifts by a tenth of its full size and stays centred.
    /// </summary>
    public IEnumerator Bouncing() {
        while(true) {
            bounceScale += 0.016f * bounceDir * 2.0f;
            if (bounceDir == 1.0f) {
                if (bounceScale > 1.0f) {
                    bounceDir = -1.0f;
                    bounceScale = 1.0f;
                }
            }
            else {
                if (bounceScale < 0.8) {
                    bounceScale = 0.8f;
                    bounceDir = 1;
                }
            }

            float leftOff = ((float)targetWidth / sdp * bounceScale - (float)targetWidth / sdp) / 2.0f;
            float upOff = ((float)targetWidth * bd_aspect / sdp * bounceScale - (float)targetWidth * bd_aspect / sdp) / 2.0f;

            base.SetSpriteOffset(board, -leftOff, -upOff, (float)targetWidth / sdp * bounceScale, (float)targetWidth * bd_aspect / sdp * bounceScale);
            yield return new WaitForSeconds(0.016f);
        }
    }

    /// <summary>
    /// Never ends on its own, so the caller must stop it. Each tick grows the sprite by 0.002
    /// around its centre and lowers alpha by 0.015, which reaches zero after about 67 ticks. On
    /// ticks 1, 5, 9 and so on alpha is forced to 0, so the board flickers while it fades.
    /// </summary>
    public IEnumerator FadeAway() {
        bounceScale = 1.0f;
        bounceDir = 1.0f;
        int c = 0;
        float a = 1.0f;
        Color fadecol = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        while (true) {
            bounceScale += 0.002f;

            float leftOff = ((float)targetWidth / sdp * bounceScale - (float)targetWidth / sdp) / 2.0f;
            float upOff = ((float)targetWidth * bd_aspect / sdp * bounceScale - (float)targetWidth * bd_aspect / sdp) / 2.0f;

            a -= 0.015f;
            c++;
            if (c % 4 == 1) {
                fadecol.a = 0;
            }
            else {
                fadecol.a = a;
            }

            board.SetColor(fadecol);
            base.SetSpriteOffset(board, -leftOff, -upOff, (float)targetWidth / sdp * bounceScale, (float)targetWidth * bd_aspect / sdp * bounceScale);

            yield return new WaitForSeconds(0.016f);
        }
    }
}
