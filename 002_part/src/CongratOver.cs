/*
 * Shows a static background panel that slides down into place. FixedUpdate eases movetime toward 1
 * and lerps WinPos from y 960 to 0. Each frame, Update redraws the panel at WinPos, shifted by the
 * same screen-aspect offset the results panel uses.
 */
using UnityEngine;

public class CongratOver : SpriteManagerBehaviour
{
    private Sprite BG;
    private Vector2 WinPos = new Vector2(0, -4800);
    private Material mat;
    private Shader shader;
    private float scaling = 1.4f;

    private float timer;
    private float CountTime = 1.0f;

    private float movetime = 0f;

    void Start()
    {
        targetWidth = 640.0f;
        // InitializeAll is started before the material is set and the sprite is created.
        StartCoroutine(InitializeAll());

        shader = Resources.Load("shaders/SpriteOv4") as Shader;
        mat = new Material(shader);
        mat.SetTexture("_MainTex", Resources.Load("GUIs/Congrat/Congrat512") as Texture2D);
        spriteManager.setMaterial(mat);
        gameMain = transform.parent.gameObject;

        BG = makeSprite(0, -960, 400, 424, 0, 87);
    }

    void Update()
    {
        float ia = Screen.height * sdp;
        float asp = (480 + 250 * ((float)Screen.height / (float)Screen.width / 1.5f));
        float addy = ia - asp;

        SetSpriteOffset(BG, WinPos.x + 30 * scaling, WinPos.y + addy * scaling, 402.0f/sdp * scaling, 424.0f/sdp * scaling);
    }

    void FixedUpdate()
    {
        if (timer < CountTime)
        {
            timer += Time.deltaTime;
        }

        if (movetime <= 1.0f)
        {
            // Uses the same easing as the results panel: 5*dt of the gap to 1.1 each step, clamped
            // at 1.
            movetime += (1.1f - movetime) * 5.0f * Time.deltaTime;
            if (movetime > 1.0f)
            {
                movetime = 1.0f;
            }
        }
        WinPos = Vector2.Lerp(new Vector2(0, 960), new Vector2(0, 0), movetime);
    }
}
