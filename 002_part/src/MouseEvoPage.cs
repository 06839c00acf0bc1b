/*
 * Runs the mouse evolution screen on top of the flick page base. Start saves the camera, loads
 * textures, hides the map, loads the models and builds the evolve button. Update then either plays
 * the evolution animation one EVO_STATE step at a time or, when idle, handles the button, flick
 * and touch or mouse input. Partway through the animation, seeds are spent, the unit is evolved
 * and its model is rebuilt, and updateData refreshes the digit lists that draw renders. OnDestroy
 * removes the models, turns the hidden map parts back on and restores the camera saved in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class MouseEvoPage : MouseFlickPage
{
    /// <summary>
    /// Stages of the evolution animation, advanced in declaration order by Update. draw compares
    /// states with &lt;=, so NONE through FADEIN must stay first: START up to FADEIN hide the
    /// panels.
    /// </summary>
    private enum EVO_STATE
    {
        NONE = 0,
        START,
        MOVE_MOUSE_TO_CENTER,
        TADAR,
        FADEOUT,
        FADEIN,
        SHOW_EVO_TEXT,
        END,
    }

    /// <summary>
    /// Lists of digits from calDigit, passed to drawNumber; the next_ lists and req_seed are only
    /// refilled when canEvo is true.
    /// </summary>
    private List<int> seed;						// 所持のタネ
    private List<int> req_seed;					// 必要のタネ
    private List<int> lv;						// 進化前レベル
    private List<int> max_lv;					// 進化前最大レベル
    private List<int> hp;						// 進化前HP
    private List<int> next_hp;					// 進化後HP
    private List<int> atk;						// 進化前ATK
    private List<int> next_atk;					// 進化後ATK
    private List<int> en;						// 進化前E
    private List<int> next_en;					// 進化後E
    private List<int> sp_pow;					// 進化前ツク
    private List<int> next_sp_pow;				// 進化後ツク
    private List<int> def;						// 進化前防御
    private List<int> next_def;					// 進化後防御
    private List<int> turns;					// 進化前
    private List<int> next_turns;				// 進化後
    private List<int> agi;						// 進化前すばやさ
    private List<int> cri;						// 進化前クリ
    private List<int> class_num;				// 何段進化したか
    private List<int> next_class_num;			// 何段進化するか
    private List<int> atkn;						// 進化前攻撃回数
    private List<int> next_atkn;				// 進化後攻撃回数

    //---------------------------------------
    private Collider map_col;
    /// <summary>
    /// Set by updateData: true when the current data has a nextLevelMouseIdx of 0 or more.
    /// </summary>
    private bool canEvo;						// 進化可能
    private bool isEnoughSeed;					// タネが必要数超えてるか
    private bool isLevelMax;					// レベル最大？
    /// <summary>
    /// Class number from getClassNumber; the button accepts input when isLevelMax is true or
    /// classNo is above 0.
    /// </summary>
    private int classNo;						// 進化情報、軸に依存

    /// <summary>
    /// Last seen slide_x, so MouseScaleLook runs only on frames where the slide position changed.
    /// </summary>
    private float old_x;						// star_txtで使用

    /// <summary>
    /// Map renderers that disableMap switched off, kept so OnDestroy re-enables exactly those.
    /// </summary>
    private List<Renderer> rdr = new List<Renderer>();

    private Rect evolution_txt_rect;

    //---------------------------------------
    private EVO_STATE evo_state;
    private GameObject shining_bg;				// 進化の演出背景
    private Vector3 start_cam_pos = new Vector3();		// 戻るときに使うカメラ位置
    private Quaternion start_cam_rot = new Quaternion();
    /// <summary>
    /// Seconds spent in the END state; after 1 second the page returns to NONE.
    /// </summary>
    float ani_timer;
    private Vector3 start_unit_pos = new Vector3();
    /// <summary>
    /// Reused by several states: grey level of the model in TADAR, alpha of the white overlay in
    /// FADEOUT and FADEIN, and a countdown toward -270 in SHOW_EVO_TEXT.
    /// </summary>
    private float unit_color = 1.0f;					// ねずみのαカラー

    //---------------------------------------
    private AniButton evo_btn;

    // texture
    private Texture2D mname_tex;
    private Texture2D evo_mname_tex;
    private Texture2D tname_tex;
    private Texture2D evo_tname_tex;
    private Texture2D element_tex;			// 属性アイコン
    private Texture2D next_btn;
    private Texture2D prev_btn;
    private Texture2D mousepowerup_lv_bg;
    private Texture2D max_txt;
    private Texture2D mousepowerup_stat_bg;
    private Texture2D next_img;
    private Texture2D evo_btn_tex;
    private Texture2D total_seed_bg;
    private Texture2D seed_req_bg;
    private Texture2D evolution_txt;
    private Texture2D evo_ok;
    private Texture2D evo_non;

    private Texture2D balloon;

    // Use this for initialization
    void Start()
    {
        // カメラの位置情報取得
        start_cam_pos = Camera.main.transform.position;
        // Saved before the camera is moved below, so OnDestroy can put it back.
        start_cam_rot = Camera.main.transform.rotation;

        init();     // マスタ

        // texture
        prev_btn = Resources.Load("GUIs/title/buttons/prev_btn") as Texture2D;
        next_btn = Resources.Load("GUIs/title/buttons/next_btn") as Texture2D;
        mousepowerup_lv_bg = Resources.Load("GUIs/title/backgrounds/mousepowerup_lv_bg") as Texture2D;
        max_txt = Resources.Load("GUIs/title/txt/max_txt") as Texture2D;
        mousepowerup_stat_bg = Resources.Load("GUIs/title/backgrounds/mousepowerup_stat_bg") as Texture2D;
        next_img = Resources.Load("GUIs/title/img/next_img") as Texture2D;
        evo_btn_tex = Resources.Load("GUIs/title/buttons/evo_btn") as Texture2D;
        total_seed_bg = Resources.Load("GUIs/title/backgrounds/total_seed_bg") as Texture2D;
        seed_req_bg = Resources.Load("GUIs/title/backgrounds/seed_req_bg") as Texture2D;
        evolution_txt = Resources.Load("GUIs/title/txt/evolution_txt") as Texture2D;
        evo_ok = Resources.Load("GUIs/title/img/evolution_ok") as Texture2D;
        evo_non = Resources.Load("GUIs/title/img/evolution_non") as Texture2D;
        // Centres the text image in a wt by ht area before fixSize converts it.
        evolution_txt_rect = fixSize((wt - evolution_txt.width) * 0.5f, (ht - evolution_txt.height) * 0.5f
            , evolution_txt.width, evolution_txt.height);

        initBase();
        seed = calDigit(UserDataCtrl.getSeedCount());       // 所持タネ

        // Turns off the map collider and renderers, recording them for OnDestroy.
        disableMap();       // マップを消す
        loadBackground();
        loadMouseModel();
        // Subtracting (0, -CAMERA_HEIGHT, CAMERA_RANGE) from zero gives (0, CAMERA_HEIGHT,
        // -CAMERA_RANGE): above the origin and behind it.
        Camera.main.transform.position = Vector3.zero - new Vector3(0.0f, -CAMERA_HEIGHT, CAMERA_RANGE);

        evo_btn = new AniButton();
        evo_btn.init(evo_btn_tex, new Rect(390.0f, 760.0f, 238.0f, 84.0f), sdp);

        // Cleared last, so Update and draw only run once every texture and model above is loaded.
        isLoading = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(isLoading)
            return;

        // While an animation stage is active, input is skipped and the method returns right after
        // the switch.
        if(evo_state != EVO_STATE.NONE){
            switch (evo_state)
            {
                // 開始
                case EVO_STATE.START:
                    // START lasts one frame: it hides the other units and records where the
                    // current one stands, so SHOW_EVO_TEXT can move it back there.
                    hideAllExceptCurrentUnit();
                    evo_state = EVO_STATE.MOVE_MOUSE_TO_CENTER;
                    start_unit_pos = mouse_list[current_unit].gobj.transform.position;
                    break;

                // ねずみを真ん中へ
                case EVO_STATE.MOVE_MOUSE_TO_CENTER:
                    // Moves the model down at 5.34 units per second until y reaches -2.67;
                    // starting from y 0, that takes about half a second.
                    mouse_list[current_unit].gobj.transform.Translate(0.0f, -5.34f * Time.deltaTime, 0.0f);
                    if (mouse_list[current_unit].gobj.transform.position.y <= -2.67f)
                    {
                        // 進化演出
                        evo_state = EVO_STATE.TADAR;
                        // The glow background is placed 3 units in front of the camera, turned to
                        // face it, then tipped -90 degrees about X.
                        shining_bg = Instantiate(Resources.Load("Prefabs/obj/ShiningBG/shining_bg_pr")) as GameObject;
                        shining_bg.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 3.0f;
                        shining_bg.transform.LookAt(Camera.main.transform.position);
                        shining_bg.transform.Rotate(-90.0f, 0.0f, 0.0f);
                    }
                    break;

                // ずき~ん
                case EVO_STATE.TADAR:
                    // Darkens the model from colour 1 to 0 over about one second, clamping at 0
                    // before moving to FADEOUT.
                    unit_color -= Time.deltaTime;
                    if (unit_color <= 0.0f)
                    {
                        unit_color = 0.0f;
                        evo_state = EVO_STATE.FADEOUT;
                    }

                    foreach (Renderer rdr in mouse_list[current_unit].rdr)
                    {
                        rdr.material.color = new Color(unit_color, unit_color, unit_color, 1.0f);
                    }
                    break;

                // 暗転
                case EVO_STATE.FADEOUT:
                    // unit_color now climbs from 0 to 1 over about one second and serves as the
                    // white overlay's alpha in draw, so the model swap below happens behind a
                    // fully white screen.
                    unit_color += Time.deltaTime;
                    if (unit_color >= 1.0f)
                    {
                        Destroy(shining_bg);

                        // 進化（タネを使って進化）
                        int seed_cnt = -mouse_list[current_unit].mdata.getSeedRequire();
                        UserDataCtrl.addSeed(seed_cnt);
                        seed = calDigit(UserDataCtrl.getSeedCount());
                        // The inventory is evolved before the old object is destroyed and
                        // makeMouse rebuilds this slot; the saved local position, rotation and
                        // scale are copied onto the new object so it appears in the same place.
                        MouseInventory.inst.evolution(current_unit);

                        Vector3 pos = new Vector3();
                        Quaternion rot = new Quaternion();
                        Vector3 scale = new Vector3();
                        pos = mouse_list[current_unit].gobj.transform.localPosition;
                        rot = mouse_list[current_unit].gobj.transform.localRotation;
                        scale = mouse_list[current_unit].gobj.transform.localScale;

                        Destroy(mouse_list[current_unit].gobj);
                        mouse_list[current_unit] = makeMouse(current_unit);
                        mouse_list[current_unit].gobj.transform.localPosition = pos;
                        mouse_list[current_unit].gobj.transform.localRotation = rot;
                        mouse_list[current_unit].gobj.transform.localScale = scale;

                        // Refreshes names and stats for the evolved unit; unit_color goes back to
                        // 1 so FADEIN starts from a fully white overlay.
                        updateData();
                        unit_color = 1.0f;
                        evo_state = EVO_STATE.FADEIN;
                    }
                    break;

                // 明転
                case EVO_STATE.FADEIN:
                    // The overlay alpha falls from 1 to 0 in about one second; at 0 the firework
                    // prefab is spawned 20 units ahead of the camera and 2.5 up, and sound 4 is
                    // requested.
                    unit_color -= Time.deltaTime;
                    if (unit_color <= 0.0f)
                    {
                        unit_color = 0.0f;
                        Instantiate(Resources.Load("Prefabs/special/title/Evolution"),
                            Camera.main.transform.position + Camera.main.transform.forward * 20.0f
                            + Camera.main.transform.up * 2.5f, Camera.main.transform.rotation);
                        // 花火の特殊演出
                        csound.SeReq(4);
                        evo_state = EVO_STATE.SHOW_EVO_TEXT;
                    }
                    break;

                // 花火エフェクトと進化文字
                case EVO_STATE.SHOW_EVO_TEXT:
                    // unit_color becomes a plain counter here, dropping 360 per second, so
                    // reaching -270 takes 0.75 seconds. Meanwhile the model rises at 5.34 per
                    // second and is snapped to start_unit_pos once it passes it.
                    unit_color -= Time.deltaTime * 360.0f;
                    mouse_list[current_unit].gobj.transform.Translate(0.0f, 5.34f * Time.deltaTime, 0.0f);
                    if (mouse_list[current_unit].gobj.transform.position.y >= start_unit_pos.y)
                    {
                        mouse_list[current_unit].gobj.transform.position = start_unit_pos;
                    }
                    if (unit_color <= -270.0f)
                    {
                        unit_color = -270.0f;
                        evo_state = EVO_STATE.END;
                    }
                    break;

                // 終了
                case EVO_STATE.END:
                    // Waits one second, then shows every unit again, resets the counters and
                    // returns to NONE so input resumes.
                    ani_timer += Time.deltaTime;
                    if (ani_timer >= 1.0f)
                    {
                        showAllUnit();
                        unit_color = 0.0f;
                        ani_timer = 0.0f;
                        evo_state = EVO_STATE.NONE;
                    }
                    break;
            }

            return;
        }

        // 遊び
        evo_btn.process(0.0f);
        // A click starts the animation at START; isClick is cleared so one click starts only one
        // run.
        if(evo_btn.isClick == true){
            csound.SeReq(7);
            evo_state = EVO_STATE.START;
            csound.SeReq(7);

            evo_btn.isClick = false;
        }

        // Rescales the models only when the title scene's slide position has changed since the
        // last frame.
        if (old_x != TitleSceneCtrl.inst.slide_x)
        {
            old_x = TitleSceneCtrl.inst.slide_x;
            MouseScaleLook();
        }

        processFlick();     // フリック

        //---------------------------------------
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            int touch_num = Input.touchCount;
            if (touch_num > 0)
            {
                for (int i = 0; i < touch_num; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    Vector2 pos = touch.position;
                    doTouchSelect(pos, touch.phase);
                }
            }
        }
        else
        {
            // Read before the other checks, so the frame the button goes down is reported as Began
            // and later held frames as Moved; a release reports Ended and returns.
            bool isDown = Input.GetMouseButtonDown(0);
            if (Input.GetMouseButtonUp(0))
            {
                Vector2 pos = Input.mousePosition;
                doTouchSelect(pos, TouchPhase.Ended);
                return;
            }
            else if (Input.GetMouseButton(0))
            {
                Vector2 pos = Input.mousePosition;
                doTouchSelect(pos, isDown ? TouchPhase.Began : TouchPhase.Moved);
            }
        }
    }

    private void doTouchSelect(Vector2 touch, TouchPhase phase)
    {
        // The button only gets input under the same conditions that draw uses to show it undimmed;
        // touchBase always gets the input.
        if (isEnoughSeed && canEvo)
        {
            if (isLevelMax || classNo > 0)
            {
                evo_btn.doTouchSelect(touch, phase);
            }
        }
        touchBase(touch, phase);
    }


    void OnDestroy(){

        // Each model is destroyed and its references cleared before the list is emptied.
        foreach (MousePowerUpData mpud in mouse_list)
        {
            Destroy(mpud.gobj);
            mpud.gobj = null;
            mpud.mu = null;
            mpud.mdata = null;
        }

        mouse_list.Clear();
        unloadBackground();
        Destroy(circle);
        Destroy(parent_gobj);
        //---------------------------------------
        // 終了時にマップを復活させる
        if (map_col != null)
        {
            map_col.enabled = true;
        }

        foreach (Renderer rd in rdr)
        {
            if (rd != null)
            {
                rd.enabled = true;
            }
        }

        // 終了時にカメラの位置情報を戻す
        if (Camera.main != null)
        {
            Camera.main.transform.position = start_cam_pos;
            Camera.main.transform.rotation = start_cam_rot;
        }
    }

    public override void draw(float alpha)
    {

        if (isLoading)
            return;

        // 演出
        if (evo_state != EVO_STATE.NONE && evo_state <= EVO_STATE.FADEIN)
        {
            if (evo_state == EVO_STATE.FADEOUT || evo_state == EVO_STATE.FADEIN)
            {
                // unit_color is the overlay alpha, rising in FADEOUT and falling in FADEIN.
                GUI.color = new Color(1.0f, 1.0f, 1.0f, unit_color);
                GUI.DrawTexture(fixSize(0.0f, 0.0f, wt, ht), TitleResCtrl.inst.white_bg);
            }
            return;
        }

        GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);

        //ここからグループ1
        GUI.BeginGroup(grp_rect[0]);
        //所持タネのテクスチャ表示
        GUI.DrawTexture(fixSize(142.0f, 100.0f, 478.0f, 63.0f), total_seed_bg);
        drawNumber(512.0f, 115.0f, 0.8f, seed, 0);
        GUI.EndGroup();

        //---------------------------------------
        // ここからグループ2
        GUI.BeginGroup(grp_rect[1]);
        // Previous targets one tick back and wraps below zero by adding 360; for example, unit 0
        // with a tick of 30 gives -30, then 330. Next adds one tick without wrapping here.
        if (doPicButton(fixSize(20.0f, 320.0f, 59.0f, 115.0f), prev_btn, true))
        {
            drag_x = -4.0f;
            drag_correct = forceNextDrag = true;
            force_goto = (current_unit * drag_tick_deg) - drag_tick_deg;
            if (force_goto < 0.0f) force_goto += 360.0f;
            csound.SeReq(6);
        }
        if (doPicButton(fixSize(539.0f, 320.0f, 59.0f, 115.0f), next_btn, true))
        {
            drag_x = 4.0f;
            drag_correct = forceNextDrag = true;
            force_goto = (current_unit * drag_tick_deg) + drag_tick_deg;
            csound.SeReq(6);
        }
        GUI.EndGroup();

        //---------------------------------------
        // ここからグループ3
        GUI.BeginGroup(grp_rect[2]);

        //進化前のレベルを表示
        GUI.DrawTexture(fixSize(20.0f, 460.0f, 271.0f, 56.0f), mousepowerup_lv_bg);
        // At max level the max text replaces the "level / max" digits; number_tex[10] is drawn
        // between the two numbers as the separator.
        if (isLevelMax)
        {
            GUI.DrawTexture(fixSize(140.0f, 474.0f, 73.0f, 29.0f), max_txt);
        }
        else
        {
            drawNumber(140.0f, 472.0f, 0.8f, lv, 0);
            GUI.DrawTexture(fixSize(180.0f, 472.0f, 24.0f, 31.2f), TitleResCtrl.inst.number_tex[10]);
            drawNumber(240.0f, 472.0f, 0.8f, max_lv, 0);
        }

        if (balloon != null)
        {
            GUI.DrawTexture(fixSize(300.0f, 460.0f, 241.0f, 56.0f), balloon);
        }

        GUI.EndGroup();

        //---------------------------------------
        // ここからグループ4
        GUI.BeginGroup(grp_rect[3]);

        GUI.DrawTexture(fixSize(20.0f, 540.0f, 603.0f, 224.0f), mousepowerup_stat_bg);
        GUI.DrawTexture(fixSize(140.0f, 532.0f, mname_tex.width, mname_tex.height), mname_tex);
        GUI.DrawTexture(fixSize(70.0f, 520.0f, 72.0f, 72.0f), element_tex);

        GUI.DrawTexture(fixSize(150.0f, 606.0f, tname_tex.width, tname_tex.height), tname_tex);

        // With no evolution, the current stats shift 60 right, and the class digit 24 right, to
        // fill the space the after-values would use.
        float x = canEvo ? 0 : 60;

        drawNumber(190.0f + x, 658.0f, 0.5f, hp, 0);
        drawNumber(190.0f + x, 710.0f, 0.5f, atk, 0);
        drawNumber(466.0f + x, 658.0f, 0.5f, en, 0);
        drawNumber(466.0f + x, 710.0f, 0.5f, atkn, 0);
        drawNumber(480.0f + x * 0.4f, 550.0f, 0.6f, class_num, 0);

        // The arrows and after-evolution values are only drawn when there is a next mouse; the
        // values are tinted red, and the colour is reset to white afterwards.
        if (canEvo)
        {
            // 進化後の表示
            GUI.DrawTexture(fixSize(510.0f, 550.0f, 17.0f, 22.0f), next_img);

            GUI.DrawTexture(fixSize(160 + tname_tex.width, 610.0f, 17.0f, 22.0f), next_img);

            GUI.DrawTexture(fixSize(212.0f, 658.0f, 17.0f, 22.0f), next_img);
            GUI.DrawTexture(fixSize(212.0f, 710.0f, 17.0f, 22.0f), next_img);
            GUI.DrawTexture(fixSize(488.0f, 658.0f, 17.0f, 22.0f), next_img);
            GUI.DrawTexture(fixSize(488.0f, 710.0f, 17.0f, 22.0f), next_img);

            GUI.color = Color.red;

            GUI.DrawTexture(fixSize(190 + tname_tex.width, 606.0f, evo_tname_tex.width, evo_tname_tex.height), evo_tname_tex);

            drawNumber(274.0f, 658.0f, 0.5f, next_hp, 0);
            drawNumber(274.0f, 710.0f, 0.5f, next_atk, 0);
            drawNumber(550.0f, 658.0f, 0.5f, next_en, 0);
            drawNumber(550.0f, 710.0f, 0.5f, next_atkn, 0);
            drawNumber(536.0f, 552.0f, 0.6f, next_class_num, 0);

            GUI.color = Color.white;
        }

        GUI.EndGroup();

        //---------------------------------------
        // ここからグループ5
        GUI.BeginGroup(grp_rect[4]);

        GUI.DrawTexture(fixSize(30.0f, 770.0f, 352.0f, 54.0f), seed_req_bg);
        if (canEvo)
        {
            drawNumber(316.0f, 790.0f, 0.8f, req_seed, 0);
        }

        // 進化OKのテクスチャ
        if (isEnoughSeed == false || canEvo == false || (isLevelMax == false && classNo == 0))
        {
            //NGなら暗くする
            GUI.color = new Color(0.5f, 0.5f, 0.5f, alpha);
            evo_btn.draw();
            GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);

        }else{
            // OK
            evo_btn.draw();
        }

        GUI.EndGroup();
    }

    public override void updateData()
    {
        // Reads the unit at current_unit, so it must be called after current_unit changes and
        // after its model is rebuilt.
        MousePowerUpData mpud = mouse_list[current_unit];

        enableNewUnit();

        mname_tex = MouseResCtrl.inst.getMouseName(mpud.mu.data_idx);
        tname_tex = MouseResCtrl.inst.getMouseTypeName(mpud.mu.data_idx);
        element_tex = MouseResCtrl.inst.getElementIcon(mpud.mdata.element);

        // Level is stored from zero and shown plus one. HP, attack and special power are
        // multiplied by 10 and truncated, so 12.34 becomes 123.
        lv = calDigit(mpud.mu.level + 1);
        hp = calDigit((int)(mpud.mdata.getMaxHP(mpud.mu.level) * 10.0f));
        en = calDigit(mpud.mu.getEnergy());
        atk = calDigit((int)(mpud.mdata.getAttackPower(mpud.mu.level) * 10.0f));
        atkn = calDigit(mpud.mdata.getAttackTime(mpud.mu.level));
        sp_pow = calDigit((int)(mpud.mu.getSpecialPower() * 10.0f));
        def = calDigit((int)mpud.mdata.getDef(mpud.mu.level));
        turns = calDigit(mpud.mdata.getTurns(mpud.mu.level));
        agi = calDigit(mpud.mdata.getAgility(mpud.mu.level));
        cri = calDigit(mpud.mdata.getCriticalRate(mpud.mu.level));
        classNo = mpud.mu.getClassNumber();
        class_num = calDigit(classNo);
        max_lv = calDigit(mpud.mu.getMaxLevel());

        turns.Add(14);     // hack
        // Flags and balloon are reset on every call, so a unit with no evolution shows no balloon
        // and a disabled button.
        canEvo = mpud.mdata.nextLevelMouseIdx >= 0;
        isEnoughSeed = false;
        isLevelMax = mpud.mu.isLevelMax();
        balloon = null;

        if (canEvo == true)
        {
            // After-evolution stats use level 0 unless classNo is above 0, in which case the
            // current level is carried over.
            int next_ch = 0;
            if (classNo > 0)
            {
                // シナリオ等進化シフト
                // 現在のレベルを引き継ぐ
                next_ch = mpud.mu.level;
            }

            MouseData next_md = CharDataCtrl.inst.getMouseData(mpud.mdata.nextLevelMouseIdx);

            int require_seed = mpud.mdata.getSeedRequire();

            evo_mname_tex = MouseResCtrl.inst.getMouseName(mpud.mdata.nextLevelMouseIdx);
            evo_tname_tex = MouseResCtrl.inst.getMouseTypeName(mpud.mdata.nextLevelMouseIdx);

            next_hp = calDigit((int)(next_md.getMaxHP(next_ch) * 10.0f));
            next_atk = calDigit((int)(next_md.getAttackPower(next_ch) * 10.0f));
            next_atkn = calDigit(next_md.getAttackTime(next_ch));
            next_en = calDigit(next_md.getEnergy(next_ch));
            next_sp_pow = calDigit((int)(next_md.getSpecialPower(next_ch) * 10.0f));
            next_def = calDigit((int)next_md.getDef(next_ch));
            next_class_num = calDigit(mpud.mu.getClassNumber() + 1);
            next_turns = calDigit(next_md.getTurns(next_ch));

            next_turns.Add(14);     // hack
            req_seed = calDigit(require_seed);
            // Compares the current seed total with this unit's requirement; the balloon is evo_ok
            // when the level is maxed or classNo is above 0, and evo_non otherwise.
            isEnoughSeed = UserDataCtrl.getSeedCount() >= require_seed;
            balloon = ((isLevelMax == true || classNo > 0) ? evo_ok : evo_non);
        }
    }

    /// <summary>
    /// Finds the object named "map", disables its collider if it was enabled, and disables each
    /// enabled renderer under it. Renderers that were already off are not recorded, so OnDestroy
    /// leaves them off.
    /// </summary>
    private void disableMap(){

        GameObject map_gobj = GameObject.Find("map");
        if (map_gobj != null)
        {
            if (map_gobj.collider.enabled == true)
            {
                map_col = map_gobj.collider;
                map_col.enabled = false;
            }

            Renderer[] rdr_list = map_gobj.GetComponentsInChildren<Renderer>();
            rdr.Clear();
            foreach (Renderer rd in rdr_list)
            {
                if (rd.enabled)
                {
                    rd.enabled = false;
                    rdr.Add(rd);
                }
            }
        }
    }
}
