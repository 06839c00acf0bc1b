/*
 * Shows floating numbers from a fixed pool of 12 entries, each owning 4 digit sprites. Start
 * builds the pool and publishes the instance through inst, so setDamage may only be called after
 * Start has run. setDamage claims the first free entry. LateUpdate then handles every busy entry:
 * it lays out the digits, advances the motion and hides the digits once the 0.5 s lifetime ends,
 * which returns the entry to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One pooled number, where isReady true means the entry is free.
/// </summary>
public struct DamageData {
    public Sprite[] sp;
    public Vector3 pos;

    public float speedX;
    public float speedY;

    public float timer;
    public int damage;

    public bool isReady;

    public DAMAGE_TYPE dmg_type;

    /// <summary>
    /// Heals rise straight up at 50 units per second. Every other type drifts sideways while
    /// gravity of 980 units/s² pulls it down, so with speedY starting at 250 it peaks after about
    /// 0.26 s. After 0.5 s the entry marks itself free.
    /// </summary>
    public void process() {
        if(dmg_type == DAMAGE_TYPE.HEAL) {
            pos.y += 50.0f * Time.deltaTime;
        }
        else {
            pos.x += speedX * Time.deltaTime;
            speedY += -9.8f * Time.deltaTime * 100.0f;
            pos.y += speedY * Time.deltaTime;

        }
        timer += Time.deltaTime;

        if (timer >= 0.5f) {
            isReady = true;
        }
    }

}

public class DamageNOCtrl : SpriteManagerBehaviour {
    const int MAX_DMG_NUMBERS = 12;
    const int MAX_NUMBERS = 4;

    public static DamageNOCtrl inst = null;

	public Shader shader;
	public Texture2D NTex;
    /// <summary>
    /// Height-to-width ratio of a 30 by 50 digit cell in the texture (50 / 30).
    /// </summary>
    float YASP = 1.6666667f;
    DamageData[] dmg_data;

    Dictionary<DAMAGE_TYPE, Color> color_list;

    // Use this for initialization
    void Start() {
        targetWidth = 400;

        base.Init();
        gameMain = GameObject.Find("control");

        if (shader == null) {
            shader = Resources.Load("shaders/Sprite") as Shader;
        }

        Material objectMaterial = new Material(shader);

        objectMaterial.SetTexture("_MainTex", NTex);
        spriteManager.setMaterial(objectMaterial);

        dmg_data = new DamageData[MAX_DMG_NUMBERS];

        for (int i = 0; i < MAX_DMG_NUMBERS; i++) {
            dmg_data[i].isReady = true;
            dmg_data[i].sp = new Sprite[MAX_NUMBERS];
            for (int j = 0; j < MAX_NUMBERS; j++) {
                dmg_data[i].sp[j] = base.makeSprite(0, 0, 30, 50, 0, 0);
                base.HideSprite(dmg_data[i].sp[j]);
            }



        }

        inst = this;

        color_list = new Dictionary<DAMAGE_TYPE, Color>();
        color_list.Add(DAMAGE_TYPE.HIT_CAT, Color.white);
        color_list.Add(DAMAGE_TYPE.HIT_MOUSE, Color.red);
        color_list.Add(DAMAGE_TYPE.HEAL, Color.green);
        // Every type passed to setDamage must be one of these four keys, or the dictionary lookup
        // in process throws.
        color_list.Add(DAMAGE_TYPE.POISON, new Color(0.5f, 0.0f, 0.5f, 1.0f));
    }

    void LateUpdate() {
        for (int i = 0; i < MAX_DMG_NUMBERS; i++) {
            if (!dmg_data[i].isReady) {
                // Layout uses the entry as it was before this frame's movement, so the digits are
                // drawn one step behind the updated position.
                process(dmg_data[i]);
                dmg_data[i].process();

                if (dmg_data[i].isReady) {
                    for (int j = 0; j < MAX_NUMBERS; j++) {
                        base.HideSprite(dmg_data[i].sp[j]);
                    }
                }


            }

        }
        
    }

    /// <summary>
    /// Converts the world position to screen coordinates and scales it by sdp. If all 12 entries
    /// are busy, the number is dropped.
    /// </summary>
    public void setDamage(Vector3 target_pos, int dmg, DAMAGE_TYPE d_type) {

        for (int i = 0; i < MAX_DMG_NUMBERS; i++) {
            if (dmg_data[i].isReady) {
                dmg_data[i].damage = dmg;
                dmg_data[i].isReady = false;
                dmg_data[i].pos = Camera.main.WorldToScreenPoint(target_pos) * sdp;

                // Random.Range(0, 2) returns 0 or 1, so the drift goes left or right with equal
                // chance at a speed of 20 to 100.
                int c = Random.Range(0, 2) == 1 ? 1 : -1;
                dmg_data[i].speedX = Random.Range(20.0f, 100.0f) * c;
                dmg_data[i].speedY = 250.0f;

                dmg_data[i].timer = 0;
                dmg_data[i].dmg_type = d_type;

                break;

            }
        }


    }

    /// <summary>
    /// Takes a position already in the sprite layer's coordinates and uses the same pooling and
    /// launch values as the world-position overload.
    /// </summary>
    public void setDamage(Vector2 pos, int dmg, DAMAGE_TYPE d_type) {

        for (int i = 0; i < MAX_DMG_NUMBERS; i++) {
            if (dmg_data[i].isReady) {
                dmg_data[i].damage = dmg;
                dmg_data[i].isReady = false;
                dmg_data[i].pos = new Vector3(pos.x, pos.y, 0);

                int c = Random.Range(0, 2) == 1 ? 1 : -1;
                dmg_data[i].speedX = Random.Range(20.0f, 100.0f) * c;
                dmg_data[i].speedY = 250.0f;

                dmg_data[i].timer = 0;
                dmg_data[i].dmg_type = d_type;

                break;

            }
        }

    }

    /// <summary>
    /// Lays out up to four digits left to right, 15 units apart, skipping leading zeros but keeping
    /// inner ones. For 305, the hundreds step shifts left by half a space, so the digits sit at
    /// pos.x - 22.5, -7.5 and +7.5. A four-digit value starts at pos.x - 30, and a single digit
    /// sits at pos.x - 15.
    /// </summary>
    void process(DamageData dmg_data) {
        int order = 0;
        int i_val = dmg_data.damage / 1000;
        int damage = dmg_data.damage;

        float size = 20.0f / sdp;
        float spc = 15.0f;
        float posx = dmg_data.pos.x - spc;
        float posy = dmg_data.pos.y + 10.0f;

        foreach (Sprite sp in dmg_data.sp) {
            sp.SetColor(color_list[dmg_data.dmg_type]);
        }

        if (i_val > 0) {
            posx -= spc;
            setScoreNumber(dmg_data.sp[order], i_val, 0);
            base.SetSpriteOffset(dmg_data.sp[order], posx, posy, size, size * YASP);
            posx += spc;
            order++;
            damage -= i_val * 1000;
        }

        i_val = damage / 100;
        // order > 0 forces a zero digit here when a thousands digit was already drawn.
        if (i_val > 0 || order > 0) {
            if (order == 0) {
                posx -= spc * 0.5f;
            }
            setScoreNumber(dmg_data.sp[order], i_val, 0);
            base.SetSpriteOffset(dmg_data.sp[order], posx, posy, size, size * YASP);
            posx += spc;
            order++;
            damage -= i_val * 100;

        }

        i_val = damage / 10;

        if (i_val > 0 || order > 0) {
            setScoreNumber(dmg_data.sp[order], i_val, 0);
            base.SetSpriteOffset(dmg_data.sp[order], posx, posy, size, size * YASP);
            posx += spc;
            order++;
            damage -= i_val * 10;
        }

        i_val = damage;
        setScoreNumber(dmg_data.sp[order], i_val, 0);
        base.SetSpriteOffset(dmg_data.sp[order], posx, posy, size, size * YASP);
    }

    /// <summary>
    /// Digits sit side by side in the texture in 30 by 50 pixel cells, so digit i starts at x = i *
    /// 30; nx selects a row, with row 0 at y = 50.
    /// </summary>
    void setScoreNumber(Sprite sprite, int i, int nx) {
        sprite.RePositionUVs(spriteManager.PixelCoordToUVCoord(i * 30,
            nx * 50 + 50), spriteManager.PixelSpaceToUVSpace(30, 50));
        spriteManager.UpdateUV(sprite);
    }
}
