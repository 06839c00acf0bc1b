/*
 * Plays the end-of-battle sequence. On a clear it animates six letter sprites popping in one after
 * another and starts the hero's victory; otherwise it starts the rival's victory. After about 2.5
 * seconds it spawns either the results screen or the spirit circle and destroys itself. Timer runs
 * at twice real time and is parked at 10001 so that this hand-off happens only once.
 */
using UnityEngine;

public class EndGame : SpriteManagerBehaviour
{
	public bool IsClear;
	
	Sprite[] clear;
	
	/// <summary>
	/// Each letter is an 85-pixel atlas cell at x 85*i, drawn 65 units apart and 85 units tall.
	/// </summary>
	int clear_tw = 85;
	float clear_dw = 65.0f;
	float clear_dh = 85.0f;
	GameObject Congrat;

    bool isAnimStart;

    float Timer;

    void Start()
    {
        targetWidth = 640.0f;
        targetHt = 960.0f;

        base.Init();

        gameMain = GameObject.Find("control");
        isAnimStart = false;
        Timer = 0.0f;

        Shader shader = Resources.Load("shaders/SpriteOv2") as Shader;
        Texture2D tex = Resources.Load("GUIs/EndGame/clear") as Texture2D;
        Material mat = new Material(shader);
        mat.SetTexture("_MainTex", tex);
        spriteManager.setMaterial(mat);

        clear = new Sprite[6];
        for (int i = 0; i < 6; i++)
        {
            clear[i] = makeSprite(0, 0, 1, 1, 0, 0);
            HideSprite(clear[i]);
        }
        if (IsClear)
        {
            csound.SeReq(8);
        }
    }

    void Update()
    {
        // Timer counts at double speed, so the 5.0 threshold is 2.5 seconds.
        Timer += (Time.deltaTime * 2.0f);
        if (Timer > 5.0f && Timer < 10000.0f)
        {
            // Parking the timer above 10000 keeps this branch from running again before
            // destruction.
            Timer = 10001.0f;
            if (IsClear)
            {
                if (Congrat == null)
                {
                    Instantiate(Resources.Load("Prefabs/CongratScreen") as GameObject);
                }
                Destroy(gameObject);
            }
            else
            {
                Instantiate(Resources.Load("Prefabs/SpiritCircle") as GameObject, Camera.main.transform.position, Quaternion.Euler(90, 0, 0));
                Destroy(gameObject);
            }
        }
        else if (IsClear)
        {
            for (int i = 0; i < 6; i++)
            {
                // Centres the six letters: the row starts 3*65 = 195 units left of the middle.
                float tx = wt / 2 - clear_dw * 3;
                tx += i * clear_dw;
                float ty = ht / 2 + ht / 4;
                float dw = clear_dh;
                float dh = dw;

                // Letters start 0.2 timer units, or 0.1 seconds, apart.
                float st = i * 0.2f;

                if (Timer > st)
                {
                    float scale = 1.0f;
                    float t = Timer - st;

                    if (t > 1.25f)
                    {
                        t = 1.25f;
                    }

                    // Scale grows from 0 to 1 over the first 0.25. After that, 1 +
                    // 1.5*sin((t-0.25)π) peaks at 2.5 when t is 0.75 and returns to 1 at 1.25,
                    // where t is clamped.
                    if (t < 0.25f)
                    {
                        scale = (float)(t) / 0.25f;
                    }
                    else
                    {
                        scale = 1.0f + (1.5f) * Mathf.Sin(((t - 0.25f)) * Mathf.PI);
                    }
                    dw *= scale;
                    // Shifts by half the growth so the letter scales about its centre.
                    tx -= (dw - clear_dh) / 2;
                    ty -= (dw - clear_dh) / 2;
                    ty += Mathf.Sin(((t - 0.25f)) * Mathf.PI) * 100f;
                    float t2 = Timer - st;
                    if (t2 > 2.0f)
                    {
                        t2 = 2.0f;
                    }
                    dh = dw;
                    if (t2 > 1.25f)
                    {
                        // From 1.25 to 2.0 the height dips by up to 55, deepest at 1.625, then
                        // recovers.
                        t2 = (t2 - 1.25f);
                        dh -= Mathf.Sin((t2 / 0.75f) * Mathf.PI) * 55;
                    }

                    ReDrawSprite(clear[i], tx, ty, dw, dh, (float)(clear_tw * i), 0, (float)clear_tw, (float)clear_tw);
                }

            }
            if (!isAnimStart)
            {
                // The victory animation is started once, on the first update.
                GameCtrl.inst.heroctl.SetVictory();
                isAnimStart = true;
            }
        }
        else if (!isAnimStart)
        {
            GameCtrl.inst.rivalctl.SetVictory();
            isAnimStart = true;
        }
    }

	/// <summary>
	/// Hides all six letter sprites.
	/// </summary>
	void HideAll(){
		for( int i = 0; i < 6; i++ ){
			HideSprite(clear[i]);
		}
	}
}
