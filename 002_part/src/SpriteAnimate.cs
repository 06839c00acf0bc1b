/*
 * Keeps a fixed array of sprite slots drawn from one texture sheet, and on each Step advances
 * their frame animation and moves them toward a target position. Init must run first to set up the
 * material, the slot array and the sheet grid. InitSprite then fills a slot; MoveSprite, SetState,
 * Hide, Show and Delete change it; and Step reads those settings each frame.
 */
using UnityEngine;

/// <summary>
/// Per-slot state: frame timing and count, screen position, target position and move speed, where a
/// speed of 0 means the sprite is at rest.
/// </summary>
public class SpriteDesciptor {
    public int index;
    public SPRITE_ANIM_STATE STATE;
	public bool visible;
	public Sprite sprite;
	public float stepTime;
	public int step;
	public Vector2 position = Vector2.zero;
	public float speed;
	public Vector2 moveTo = Vector2.zero;
	public float animStepTime = 1.0f;
	public int stepMax = 1;
    public float wt = 32, ht = 32;
    public SpriteDesciptor()
    {
    }
}

public class SpriteAnimate : SpriteManagerBehaviour{

	public Shader shader;
	public Texture2D AnimTex;
	public int[] objIX;
    SpriteDesciptor[] sprites;
	private int useMax;
	public int MAX_SPRITES = 100;
	public int objN = 1;
	public int animBlockSize = 64;
    int texW = 512, texH = 512;
	int numRows = 1;
	int numCols = 1;

	private float defaultAnimStepTime = 1.0f;
	
	public void Init () {
		base.Init();
        gameMain = GameObject.Find("enemy");
        if (shader == null) {
            shader = Resources.Load("shaders/Sprite") as Shader;
        }
		Material mat = new Material(shader);
		mat.SetTexture("_MainTex", AnimTex);
		spriteManager.setMaterial(mat);

        texW = AnimTex.width;
        texH = AnimTex.height;

		// Prepare a list of available Sprites:
		sprites = new SpriteDesciptor[MAX_SPRITES];

		// The sheet is cut into animBlockSize squares: a 512×512 texture with blocks of 64 gives 8
		// rows and 8 columns.
		numRows = texH / animBlockSize;
		numCols = texW / animBlockSize;

	}

    public void InitSprite(int ix,Vector2 p,int obj, float ast , float w, float h)
    {
		// An existing descriptor is reused, so calling again on a slot overwrites its settings.
		if(sprites[ix] == null) {
			sprites[ix] = new SpriteDesciptor();
		}
		sprites[ix].position = p;
		sprites[ix].sprite = makeSprite (p.x, p.y, (float)animBlockSize, (float)animBlockSize);
		sprites[ix].index = obj;

        // A step time of 0 or less falls back to defaultAnimStepTime, which is 1 s.
        if (ast>0) {
				sprites [ix].animStepTime = ast;
		} else {
				sprites [ix].animStepTime = defaultAnimStepTime;
		}

		sprites [ix].wt = w;
		sprites [ix].ht = h;
		sprites[ix].visible = true;
		// The frame count is read from objIX at the slot index, so objIX needs an entry for every
		// slot used.
		sprites[ix].stepMax = objIX[ix];
		SetSpriteOffset(sprites[ix].sprite, sprites[ix].position.x, sprites[ix].position.y, sprites[ix].wt / sdp, sprites[ix].ht / sdp);
		// useMax is one past the highest slot ever filled, so Step loops only that far; Delete
		// does not lower it.
		if(useMax < ix + 1) useMax = ix + 1;

	}

	public SpriteDesciptor GetSprite(int ix){
		// Indices outside 0 to MAX_SPRITES-1 return null, and so does an unfilled slot.
		if(ix >= 0 && ix < MAX_SPRITES)
			return sprites[ix];
		else return null;
	}

    public void MoveSprite(int ix,Vector2 goPos,float spd){
        if (sprites[ix] != null) {
            sprites[ix].moveTo = goPos;
            sprites[ix].speed = spd;
        }
    }


    public void SetState(int ix, SPRITE_ANIM_STATE s)
    {
        if (sprites[ix] != null)
        {
            sprites[ix].STATE = s;
        }
    }

	public void Delete(int ix){
		if (sprites [ix] != null) {
			if (sprites [ix].sprite != null) HideSprite(sprites [ix].sprite);
			sprites [ix].sprite = null;
			// Clearing the slot makes Step skip it.
			sprites [ix] = null;
		}
    }

	public void Hide(int ix){
		if (sprites [ix] != null) {
			sprites [ix].visible = false;
		}
	}

	public void Show(int ix){
		if (sprites [ix] != null) {
			sprites [ix].visible = true;
		}
	}
	
	public void Step () {
        // Hidden sprites are passed to HideSprite on every frame; visible ones animate only in the
        // PLAYING state.
        for (int i = 0; i < useMax; i++) {
            if (sprites[i]!=null && sprites[i].sprite!=null) {
                if (sprites[i].visible)
                {
                    bool change_idle = false;
                    if (sprites[i].STATE == SPRITE_ANIM_STATE.SPRITE_ANIM_STATE_PLAYING) {
                        sprites[i].stepTime += Time.deltaTime;
                        // A new frame starts once more than animStepTime has built up, and any
                        // leftover time is dropped; frames wrap back to 0 at stepMax.
                        if (sprites[i].stepTime > sprites[i].animStepTime) {
                            sprites[i].step++;
							if (sprites[i].step >= sprites[i].stepMax) {
								sprites[i].step = 0;
							}
							sprites[i].stepTime = 0;
							change_idle = true;
                        }
                    }
                    if (change_idle){
						// Frame to sheet cell: with 8 columns and blocks of 64, step 10 gives x
						// 128 and y 64, and 128 is added to y before the conversion to UV.
						float cix = (float)((sprites[i].step % numCols) * animBlockSize);
						float cy = (float)((sprites[i].step / numCols) * animBlockSize);
						sprites [i].sprite.RePositionUVs (spriteManager.PixelCoordToUVCoord ((int)cix, (int)cy + 128), spriteManager.PixelSpaceToUVSpace (animBlockSize, animBlockSize));
						spriteManager.UpdateUV (sprites [i].sprite);
					}

                    if (sprites[i].speed > 0)
                    {
                        Vector2 diff = sprites[i].moveTo - sprites[i].position;
                        float len = diff.magnitude;
                        float spd = sprites[i].speed * Time.deltaTime;
                        // If this frame's travel (speed×deltaTime) would reach the target, the
                        // sprite snaps there and speed goes to 0, which ends the move; otherwise
                        // it moves that far toward the target.
                        if (len < spd)
                        {
                            sprites[i].position = sprites[i].moveTo;
                            sprites[i].speed = 0;
                        }
                        else
                        {
                            diff.Normalize();
                            sprites[i].position += diff * spd;
                        }
                        SetSpriteOffset(sprites[i].sprite, sprites[i].position.x, sprites[i].position.y, sprites[i].wt / sdp, sprites[i].ht / sdp);
                    }
                }
                else
                    HideSprite(sprites[i].sprite);
            }
        }
	} 
}
