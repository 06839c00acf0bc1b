/*
 * Plays a multi-hero gacha animation and then shows the heroes it drew. Start waits for unused
 * assets to unload, loads the textures, sets up five animation slots, draws three heroes through
 * GachaTableCtrl into HeroInventory and creates the close button; nothing runs until it clears
 * isLoading. Update moves a PAGE_STATE machine forward each frame: a zoom, a coin drop, the
 * machine bumping with smoke, the door opening, a rotating burst, the heroes jumping, and white
 * flashes into the result screen. Input reaches the close button in END and in no other state.
 * draw reads the same fields: before SHOW_HERO_ALL_ICON it draws the machine scene scaled by
 * page_scale, and from then on it draws the result screen, where drawHero and updateData keep
 * current_hero and the shown stats in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiGachaPage : BodyPage
{
    /// <summary>
    /// Number of HeroTemp slots animated in HERO_JUMP. Update and draw index hero[0] to hero[4] and
    /// loop to 5 directly, so a change here needs them changed too.
    /// </summary>
    private const int MAX_HERO_TEMP = 5;
    /// <summary>
    /// Number of heroes drawn in getGachaHero and shown as icons. It also sizes hero_idx.
    /// </summary>
    private const int MAX_HERO_GET = 3;
    /// <summary>
    /// Size of select_mouse_dlg_bg. The width centres the dialog horizontally, (wt - 628) * 0.5,
    /// and places the element icon 100 units in from its left edge.
    /// </summary>
    private const int HERO_DIALOG_BG_WIDTH = 628;
    private const int HERO_DIALOG_BG_HEIGHT = 270;

    /// <summary>
    /// draw compares these values with &gt;= and &lt;=, so their order matters. For example,
    /// inside_machine is drawn from OPEN_DOOR on, the door up to OPEN_DOOR, and the result screen
    /// from SHOW_HERO_ALL_ICON on. Update has no case for GO_BACK_PAGE, so after the close click
    /// the page just keeps drawing the result screen.
    /// </summary>
    private enum PAGE_STATE
    {
        START,
        ZOOMIN,
        COIN_IN,
        COIN_DROP,
        BUMP,
        OPEN_DOOR,
        SHOW_HERO,
        HERO_JUMP,
        SHOW_HERO_ALL,
        SHOW_HERO_ALL_ICON,
        END,
        GO_BACK_PAGE
    }
    private PAGE_STATE pstate;
 
    /// <summary>
    /// Seconds spent in START and in COIN_IN. COIN_DROP uses the same target, but its timer is
    /// multiplied by FADE_IN_TIME.
    /// </summary>
    private float ani_time = 0.2f;
    /// <summary>
    /// One timer shared by the states. Each state that reads it sets it back to 0 as it hands over,
    /// so the next state starts counting from zero.
    /// </summary>
    private float ani_timer;
    /// <summary>
    /// Grows from 1 to 1.5 in ZOOMIN, at 1 per second (0.5 s), and shrinks back to 1 in
    /// SHOW_HERO_ALL. draw scales the machine scene by it, and COIN_DROP divides the coin size by
    /// it.
    /// </summary>
    private float page_scale = 1f;
    /// <summary>
    /// Size factor for the coin in COIN_IN and COIN_DROP. obj_y is the coin's vertical offset in
    /// the same states.
    /// </summary>
    private float obj_scale = 1f;
    private float obj_y;
    /// <summary>
    /// Vertical offset of the hose. BUMP moves it between -110 and 60 at 800 units per second.
    /// </summary>
    private float hose_y;
    private float right_smoke_x;
    private float right_smoke_y;
    private float left_smoke_x;
    private float left_smoke_y;
    /// <summary>
    /// One timer drives both smoke puffs; each puff runs 0.5 s before the other takes over.
    /// </summary>
    private float right_smoke_timer = 0.5f;
    /// <summary>
    /// Horizontal offset of the door inside its clipped group. It slides at -100 per second for the
    /// 1 s of OPEN_DOOR.
    /// </summary>
    private float door_x;
    /// <summary>
    /// Rotation in degrees of hero_rotation_img. It grows by 90 per second through SHOW_HERO and
    /// HERO_JUMP.
    /// </summary>
    private float angle;
    /// <summary>
    /// Squash and stretch factors for the machine and door. BUMP clamps them to 0.92..1.08 and
    /// resets them to 1 on leaving.
    /// </summary>
    private float machine_sc_x = 1f;
    private float machine_sc_y = 1f;
    /// <summary>
    /// Serves two purposes. In OPEN_DOOR it fades hero_b_img out; from HERO_JUMP on it is the alpha
    /// of the full-screen white_bg overlay.
    /// </summary>
    private float hero_alpha = 1f;
    /// <summary>
    /// Direction of the hose in BUMP. It flips at -110 going up and at 60 going down.
    /// </summary>
    private bool isHoseUp = true;
    /// <summary>
    /// Set by updateData. When true, draw shows max_tex in place of the lv digits.
    /// </summary>
    private bool isLevelMax;
    /// <summary>
    /// Both flags start false, so for the first 0.5 s of BUMP the else branch moves left_smoke but
    /// neither puff is drawn. After that the two puffs alternate.
    /// </summary>
    private bool showRightSmoke;
    private bool showLeftSmoke;
    /// <summary>
    /// Five jump slots, each with its own angle, timer, y offset and visibility, read by HERO_JUMP
    /// in Update and draw.
    /// </summary>
    private HeroTemp[] hero;
    /// <summary>
    /// data_idx of each drawn hero, in draw order. drawHero uses it for icons and element data.
    /// </summary>
    private int[] hero_idx;
    /// <summary>
    /// Index into both hero_idx and random_hero_list for the hero whose details are shown; the
    /// other icons are drawn dimmed.
    /// </summary>
    private int current_hero;

    /// <summary>
    /// Stat lists rebuilt from calDigit in updateData for current_hero and handed to drawNumber in
    /// the result screen.
    /// </summary>
    List<int> lv;
    List<int> en;
    List<int> turns;
    List<int> atk;
    List<int> atkn;
    List<int> def;
    List<int> hp;
    List<int> agi;
    List<int> cri;

    private Texture2D select_mouse_dlg_bg;
    private Texture2D base_bg;
    private Texture2D floor_img;
    private Texture2D machine_img;
    private Texture2D machine_mask_img;
    private Texture2D machine_base_img;
    private Texture2D inside_machine_img;
    private Texture2D door_img;
    private Texture2D hose_img;
    private Texture2D coin_a_img;
    private Texture2D coin_b_img;
    private Texture2D smoke_left_img;
    private Texture2D smoke_right_img;
    private Texture2D hero_a_img;
    private Texture2D hero_b_img;
    private Texture2D hero_c_img;
    private Texture2D hero_all_img;
    private Texture2D hero_rotation_img;
    private Texture2D hero_get_txt;
    private Texture2D gacha_hero_bg;
    private Texture2D mname_tex;
    private Texture2D element_tex;
    private Texture2D max_tex;
    private Texture2D skill_des_tex;
    /// <summary>
    /// Created at the end of Start. Update processes it and doTouchSelect forwards input to it in
    /// END and no other state.
    /// </summary>
    private AniButton close_page_btn;

    IEnumerator Start()
    {
        // Collects garbage first, so objects no longer held by managed code can count as unused
        // for the unload that follows.
        System.GC.Collect();

        // Waits a frame at a time until the unload finishes. Update and draw both return early
        // while isLoading is true, and it is cleared at the end of Start.
        AsyncOperation op = Resources.UnloadUnusedAssets();
        while (!op.isDone)
        {
            yield return 0;
        }

        init();

        // Each `as Texture2D` gives null if the path is missing or the asset is not a texture.
        select_mouse_dlg_bg = Resources.Load("GUIs/title/backgrounds/hero_dlg_bg") as Texture2D;
        base_bg = Resources.Load("GUIs/title/backgrounds/base") as Texture2D;
        floor_img = Resources.Load("GUIs/title/img/floor") as Texture2D;
        machine_img = Resources.Load("GUIs/title/img/machine") as Texture2D;
        machine_mask_img = Resources.Load("GUIs/title/img/machine_mask") as Texture2D;
        machine_base_img = Resources.Load("GUIs/title/img/machine_base") as Texture2D;
        inside_machine_img = Resources.Load("GUIs/title/img/inside_machine") as Texture2D;
        door_img = Resources.Load("GUIs/title/img/door") as Texture2D;
        hose_img = Resources.Load("GUIs/title/img/hose") as Texture2D;
        coin_a_img = Resources.Load("GUIs/title/img/coin_a") as Texture2D;
        coin_b_img = Resources.Load("GUIs/title/img/coin_b") as Texture2D;
        smoke_left_img = Resources.Load("GUIs/title/img/smoke_left") as Texture2D;
        smoke_right_img = Resources.Load("GUIs/title/img/smoke_right") as Texture2D;
        hero_a_img = Resources.Load("GUIs/title/img/hero_a") as Texture2D;
        hero_b_img = Resources.Load("GUIs/title/img/hero_b") as Texture2D;
        hero_c_img = Resources.Load("GUIs/title/img/hero_c") as Texture2D;
        hero_all_img = Resources.Load("GUIs/title/img/hero_all") as Texture2D;
        hero_rotation_img = Resources.Load("GUIs/title/img/hero_rotation") as Texture2D;
        hero_get_txt = Resources.Load("GUIs/title/txt/hero_get_txt") as Texture2D;
        max_tex = Resources.Load("GUIs/title/txt/max_txt") as Texture2D;

        // isBusy stays true through the whole animation; the END state clears it.
        isBusy = true;
        // Slots get angles 0, 30, -30, 60 and -60, so their rotated copies fan out around one
        // pivot. Only slot 0 starts visible; HERO_JUMP shows the others by timer windows.
        hero = new HeroTemp[MAX_HERO_TEMP];
        for (int i = 0; i < MAX_HERO_TEMP; i++)
        {
            hero[i] = new HeroTemp();
        }
        hero[0].angle = 0f;
        hero[1].angle = 30f;
        hero[2].angle = -30f;
        hero[3].angle = 60f;
        hero[4].angle = -60f;
        hero[0].isShow = true;

        // hero_idx must exist before getGachaHero writes into it.
        hero_idx = new int[MAX_HERO_GET];
        // getGachaHero ends with updateData, so the name, element and skill textures and the stat
        // lists exist before the first result frame.
        getGachaHero();

        // Places the 73-high button halfway between y 770 and ht - 73 - 120. For example, with ht
        // 1136: 770 + (1136 - 770 - 193) * 0.5 = 856.5.
        float start_y = 770f;
        start_y += (ht - start_y - 73 - 120) * 0.5f;

        close_page_btn = new AniButton();
        // The 181-wide button is centred horizontally, x = (wt - 181) * 0.5.
        close_page_btn.init(TitleResCtrl.inst.ok_btn, new Rect((wt - 181f) * 0.5f, start_y, 181, 73), sdp);

        isLoading = false;
    }

    void Update()
    {
        // Nothing animates until Start has loaded the textures and drawn the heroes.
        if (isLoading)
            return;
        switch (pstate)
        {
            // Waits ani_time (0.2 s), then plays the start sound and begins the zoom.
            case PAGE_STATE.START:
                {
                    ani_timer += Time.deltaTime;
                    if (ani_timer > ani_time)
                    {
                        csound.SeReq(csound.SE_START_LAB);
                        pstate = PAGE_STATE.ZOOMIN;
                        ani_timer = 0;
                    }
                }
                break;
            // Reaches 1.5 after 0.5 s, then sets the coin to 2.8 times size at offset 0 for
            // COIN_IN.
            case PAGE_STATE.ZOOMIN:
                {
                    page_scale += Time.deltaTime * 1f;
                    if (page_scale >= 1.5f)
                    {
                        page_scale = 1.5f;
                        obj_scale = 2.8f;
                        obj_y = 0f;
                        pstate = PAGE_STATE.COIN_IN;
                    }
                }
                break;
            // Over 0.2 s the coin shrinks from 2.8 to about 2.2 and rises by about 0.24 * ht. It
            // then jumps to scale 0.7 at y -400, ready to fall.
            case PAGE_STATE.COIN_IN:
                {
                    ani_timer += Time.deltaTime;
                    obj_scale -= Time.deltaTime * 3f;
                    obj_y -= Time.deltaTime * (ht * 1.2f);
                    if (ani_timer >= ani_time)
                    {
                        pstate = PAGE_STATE.COIN_DROP;
                        ani_timer = 0;
                        obj_scale = 0.7f;
                        obj_y = -400f;
                    }
                }
                break;
            case PAGE_STATE.COIN_DROP:
                {
                    // Time and speed are both multiplied by FADE_IN_TIME. The state lasts ani_time
                    // / FADE_IN_TIME, and the fall covers about 2 * ht * 1.5 * 0.2 = 0.6 * ht
                    // whatever that factor is; then the coin snaps to 0.
                    ani_timer += Time.deltaTime * FADE_IN_TIME;
                    obj_y += Time.deltaTime * ht * 2f * page_scale * FADE_IN_TIME;
                    if (ani_timer >= ani_time)
                    {
                        obj_y = 0;
                        hose_y = 0;
                        pstate = PAGE_STATE.BUMP;
                        ani_timer = 0;
                    }
                }
                break;
            // BUMP lasts 2.9 s in total, however far through a hose cycle it is. The hose keeps
            // cycling between -110 and 60 until then.
            case PAGE_STATE.BUMP:
                {
                    ani_timer += Time.deltaTime;
                    // Moving up, the hose covers 0 to -110 in about 0.14 s while the machine
                    // narrows and stretches toward 0.92 by 1.08. Reaching -110 flips the
                    // direction.
                    if (isHoseUp)
                    {
                        hose_y -= Time.deltaTime * 400f *2f;
                        machine_sc_x -= Time.deltaTime * 2f;
                        machine_sc_y += Time.deltaTime * 2f;
                        if (machine_sc_x <= 0.92f)
                        {
                            machine_sc_x = 0.92f;
                        }
                        if (machine_sc_y >= 1.08f)
                        {
                            machine_sc_y = 1.08f;
                        }
                        if (hose_y < -110f)
                        {
                            hose_y = -110f;
                            isHoseUp = false;
                        }
                    }
                    else
                    {
                        // Moving down, the machine only squashes once hose_y is at least -20, near
                        // the bottom of the stroke. The -110 to 60 trip takes about 0.21 s; at 60
                        // the engine sound plays and the hose turns back up.
                        hose_y += Time.deltaTime * 400f * 2f;
                        if (hose_y >= -20f)
                        {
                            machine_sc_x += Time.deltaTime * 2f;
                            machine_sc_y -= Time.deltaTime * 2f;
                            if (machine_sc_x >= 1.08f)
                            {
                                machine_sc_x = 1.08f;
                            }
                            if (machine_sc_y <= 0.92f)
                            {
                                machine_sc_y = 0.92f;
                            }
                        }
                        if (hose_y > 60f)
                        {
                            csound.SeReq(csound.SE_LAB_ENGINE);
                            hose_y = 60f;
                            isHoseUp = true;
                        }
                    }
                    // The right puff drifts up and right at 300 per second for 0.5 s, 150 units
                    // each axis. It then resets and hands over to the left puff, which drifts up
                    // and left the same way.
                    if (showRightSmoke)
                    {
                        right_smoke_timer += Time.deltaTime;
                        right_smoke_x += Time.deltaTime * 300;
                        right_smoke_y -= Time.deltaTime * 300;
                        if (right_smoke_timer >= 0.5f)
                        {
                            right_smoke_x = 0;
                            right_smoke_y = 0;
                            showRightSmoke = false;
                            showLeftSmoke = true;
                            right_smoke_timer = 0;
                        }
                    }
                    else
                    {
                        right_smoke_timer += Time.deltaTime;
                        left_smoke_x -= Time.deltaTime * 300;
                        left_smoke_y -= Time.deltaTime * 300;
                        if (right_smoke_timer >= 0.5f)
                        {
                            left_smoke_x = 0;
                            left_smoke_y = 0;
                            showRightSmoke = true;
                            showLeftSmoke = false;
                            right_smoke_timer = 0;
                        }
                    }
                    // Restores hose and machine scale, so the door and machine draw unscaled from
                    // OPEN_DOOR on.
                    if (ani_timer >= 2.9f)
                    {
                        hose_y = 0;
                        machine_sc_x = 1f;
                        machine_sc_y = 1f;
                        pstate = PAGE_STATE.OPEN_DOOR;
                        ani_timer = 0;
                    }
                }
                break;
            case PAGE_STATE.OPEN_DOOR:
                {
                    // For 1 s the door slides 100 units left and hero_alpha falls from 1 to 0.
                    // That uncovers hero_a_img beneath hero_b_img.
                    ani_timer += Time.deltaTime;
                    door_x -= Time.deltaTime * 100;
                    hero_alpha -= Time.deltaTime;
                    if (hero_alpha < 0f)
                    {
                        hero_alpha = 0f;
                    }
                    if (ani_timer >= 1f)
                    {
                        ani_timer = 0f;
                        pstate = PAGE_STATE.SHOW_HERO;
                    }
                }
                break;
            case PAGE_STATE.SHOW_HERO:
                {
                    // After 2 s of rotation, hero_alpha is forced to 0 so HERO_JUMP starts with no
                    // white overlay.
                    ani_timer += Time.deltaTime;
                    angle += Time.deltaTime * 90;
                    if (ani_timer >= 2f)
                    {
                        hero_alpha = 0f;
                        ani_timer = 0f;
                        pstate = PAGE_STATE.HERO_JUMP;
                    }
                }
                break;
            case PAGE_STATE.HERO_JUMP:
                {
                    angle += Time.deltaTime * 90;
                    // Every slot timer counts from the start of HERO_JUMP.
                    for (int i=0; i<5; i++)
                    {
                        hero[i].timer += Time.deltaTime;
                    }
                    // Slot 0 is visible from the start and moves up at 800 per second until y
                    // passes -500, about 0.63 s. Nothing shows it again after that.
                    if (hero[0].isShow)
                    {
                        hero[0].y -= Time.deltaTime * 800f;
                        if (hero[0].y < -500)
                        {
                            hero[0].isShow = false;
                        }
                    }

                    // Slots 1 to 4 are shown in 1.5 s windows starting 0.5 s apart: 0.5–2, 1–2.5,
                    // 1.5–3 and 2–3.5. Each rises about 1200 units in its window; outside it the
                    // slot is hidden but keeps its y.
                    if (hero[1].timer >= 0.5f && hero[1].timer <= 2f)
                    {
                        hero[1].isShow = true;
                        hero[1].y -= Time.deltaTime * 800f;
                    }
                    else
                    {
                        hero[1].isShow = false;
                    }

                    if (hero[2].timer >= 1f && hero[2].timer <= 2.5f)
                    {
                        hero[2].isShow = true;
                        hero[2].y -= Time.deltaTime * 800f;
                    }
                    else
                    {
                        hero[2].isShow = false;
                    }

                    if (hero[3].timer>=1.5f && hero[3].timer <=3f)
                    {
                        hero[3].isShow = true;
                        hero[3].y -= Time.deltaTime * 800f;
                    }
                    else
                    {
                        hero[3].isShow = false;
                    }

                    if (hero[4].timer >= 2f && hero[4].timer <= 3.5f)
                    {
                        hero[4].isShow = true;
                        hero[4].y -= Time.deltaTime * 800f;
                    }
                    else
                    {
                        hero[4].isShow = false;
                    }

                    // From 3 s the white overlay fades in at 1.8 per second and reaches 1 after
                    // about 0.56 s, so slot 4 is still rising under it. The state then moves to
                    // SHOW_HERO_ALL.
                    if (hero[4].timer >= 3f)
                    {
                        hero_alpha += Time.deltaTime * 1.8f;
                        if (hero_alpha >= 1f)
                        {
                            hero_alpha = 1f;
                            pstate = PAGE_STATE.SHOW_HERO_ALL;
                        }
                    }
                }
                break;
            case PAGE_STATE.SHOW_HERO_ALL:
                {
                    // The overlay first fades out while the page is still zoomed. Once it reaches
                    // 0, or page_scale is already 1, the page shrinks from 1.5 to 1 in about 0.33
                    // s while the overlay fades back in over about 0.56 s; full white moves to the
                    // result screen.
                    if (hero_alpha > 0 && page_scale>1f)
                    {
                        hero_alpha -= Time.deltaTime * 1.8f;
                        if (hero_alpha < 0f)
                        {
                            hero_alpha = 0f;
                        }
                    }
                    else
                    {
                        page_scale -= Time.deltaTime * 1.5f;
                        if (page_scale <= 1f)
                        {
                            page_scale = 1f;
                        }
                        if (hero_alpha < 1f)
                        {
                            hero_alpha += Time.deltaTime * 1.8f;
                            if (hero_alpha > 1f)
                            {
                                hero_alpha = 1f;
                                pstate = PAGE_STATE.SHOW_HERO_ALL_ICON;
                            }
                        }
                    }
                }
                break;
            case PAGE_STATE.SHOW_HERO_ALL_ICON:
                {
                    // The result screen is drawn from this state on. The overlay fades out at 1.8
                    // per second, and the result sound plays on the frame alpha drops below 0,
                    // once, since the branch then switches. A 0.5 s pause follows before END.
                    if (hero_alpha > 0)
                    {
                        hero_alpha -= Time.deltaTime * 1.8f;
                        if (hero_alpha < 0f)
                        {
                            csound.SeReq(csound.SE_LAB_RESULT);
                            hero_alpha = 0f;
                        }
                    }
                    else
                    {
                        ani_timer += Time.deltaTime;
                        if (ani_timer > 0.5f)
                        {
                            ani_timer = 0f;
                            pstate = PAGE_STATE.END;
                        }
                    }
                }
                break;
            case PAGE_STATE.END:
                {
                    // Once the button is clicked, one destination is chosen. Tutorial phase 7 goes
                    // to TutorialCtrl.OnWorkDone(2). Otherwise a pending forcePage is used and set
                    // back to NONE so it applies once, and otherwise backPage is called.
                    isBusy = false;

                    close_page_btn.process(0);
                    if (close_page_btn.isClick)
                    {
                        if(UserDataCtrl.tutorialPhase == 7)
                        {
                            TutorialCtrl.OnWorkDone(2);
                        }
                        else if (TitleSceneCtrl.inst.forcePage != PAGE_INDEX.NONE)
                        {
                            TitleSceneCtrl.inst.changePage(TitleSceneCtrl.inst.forcePage);
                            TitleSceneCtrl.inst.forcePage = PAGE_INDEX.NONE;
                        }
                        else
                            TitleSceneCtrl.inst.backPage();
                        close_page_btn.isClick = false;
                        // GO_BACK_PAGE has no case in Update and doTouchSelect ignores it, so
                        // further clicks are not handled.
                        pstate = PAGE_STATE.GO_BACK_PAGE;
                    }
                }
                break;
        }

        // On Android and iOS each touch is forwarded with its own phase. Elsewhere the left mouse
        // button is mapped onto phases.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            int ncTouches = Input.touchCount;
            if (ncTouches > 0)
            {
                foreach (Touch touch in Input.touches)
                {
                    Vector2 tPos = touch.position;
                    doTouchSelect(tPos, touch.phase);
                }
            }
        }
        else
        {
            bool press1 = Input.GetMouseButtonDown(0);
            // Release is checked first, so a release frame sends only Ended. While the button is
            // held, the press frame sends Began and later frames send Moved.
            if (Input.GetMouseButtonUp(0))
            {
                Vector2 tPos = Input.mousePosition;
                doTouchSelect(tPos, TouchPhase.Ended);
            }
            else if (Input.GetMouseButton(0))
            {
                Vector2 tPos = Input.mousePosition;
                doTouchSelect(tPos, press1 ? TouchPhase.Began : TouchPhase.Moved);
            }
        }
    }

    /// <summary>
    /// Input before END is dropped, so taps cannot skip or shorten the animation.
    /// </summary>
    void doTouchSelect(Vector2 touch, TouchPhase phase)
    {
        if (pstate == PAGE_STATE.END)
        {
            close_page_btn.doTouchSelect(touch, phase);
        }
    }

    /// <summary>
    /// Starts unloading assets no longer referenced once the page is destroyed. The returned
    /// operation is not awaited.
    /// </summary>
    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }

    public override void draw(float alpha)
    {
        if (isLoading)
            return;
        // The caller's alpha fades the whole page. Later tint changes keep this alpha, and the
        // white resets further down drop it.
        GUI.color = new UnityEngine.Color(1f, 1f, 1f, alpha);

        // Result screen, drawn for SHOW_HERO_ALL_ICON, END and GO_BACK_PAGE.
        if (pstate >= PAGE_STATE.SHOW_HERO_ALL_ICON)
        {
            // Loads the result background on the first result frame. hero_rotation_img is dropped
            // then, since no state from here on draws it.
            if (gacha_hero_bg == null)
            {
                hero_rotation_img = null;
                gacha_hero_bg = Resources.Load("GUIs/title/backgrounds/gacha_hero_bg") as Texture2D;
            }

            GUI.DrawTexture(fixSize(73, 110, 494, 72), hero_get_txt);
            GUI.DrawTexture(fixSize(0, 200, wt, 295), gacha_hero_bg);
            // Icons other than current_hero are tinted 0.25 grey, and the tint is restored after
            // each one so later draws keep full brightness.
            for (int i = 0; i < MAX_HERO_GET; i++)
            {
                if (i != current_hero)
                {
                    GUI.color = new UnityEngine.Color(0.25f, 0.25f, 0.25f, alpha);
                }
                drawHero(i);
                if (i != current_hero)
                {
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, alpha);
                }
            }
            GUI.DrawTexture(fixSize((wt - HERO_DIALOG_BG_WIDTH) * 0.5f, 500, HERO_DIALOG_BG_WIDTH, HERO_DIALOG_BG_HEIGHT), select_mouse_dlg_bg);

            // The element icon sits 100 units in from the dialog's left edge with its bottom at
            // 556; an icon 40 high gets y 516. The name follows 4 units to its right with its
            // bottom at 546, and the skill description is centred 24 units below the name.
            float x = (wt - HERO_DIALOG_BG_WIDTH) * 0.5f + 100f;
            float y = 556 - element_tex.height;
            float w = element_tex.width;
            float h = element_tex.height;
            GUI.DrawTexture(fixSize(x, y, w, h), element_tex);
            x += element_tex.width + 4;
            y = 546 - mname_tex.height;
            w = mname_tex.width;
            h = mname_tex.height;
            GUI.DrawTexture(fixSize(x, y, w, h), mname_tex);
            x = (wt - skill_des_tex.width) * 0.5f;
            y += mname_tex.height + 24;
            w = skill_des_tex.width;
            h = skill_des_tex.height;
            GUI.DrawTexture(fixSize(x, y, w, h), skill_des_tex);

            // Level digits go at (484, 530), moved 10 right when lv has more than one entry. At
            // max level max_tex is drawn 20 left of that point instead.
            x = 484;
            y = 530;

            if (isLevelMax)
            {
                GUI.DrawTexture(fixSize(x - 20, y, 58.4f, 23.2f), max_tex);
            }
            else
            {
                if (lv.Count > 1)
                {
                    x += 10;
                }
                drawNumber(x, y, 0.6f, lv, 0);
            }
            // Stats are laid out in two columns at x 260 and 550, on rows 610, 660 and 710.
            drawNumber(260, 610, 0.8f, en, 0);
            drawNumber(550, 610, 0.8f, atkn, 0);
            drawNumber(260, 660, 0.8f, atk, 0);
            drawNumber(550, 660, 0.8f, hp, 0);
            drawNumber(260, 710, 0.8f, agi, 0);
            drawNumber(550, 710, 0.8f, cri, 0);

            // The overlay comes after everything else so it covers the result screen while it
            // fades.
            close_page_btn.draw();
            if (hero_alpha > 0f)
            {
                GUI.color = new UnityEngine.Color(1f, 1f, 1f, hero_alpha);
                GUI.DrawTexture(fixSize(0, 0, wt, ht), TitleResCtrl.inst.white_bg);
                GUI.color = UnityEngine.Color.white;
            }
            // Returns before the matrix reset below; this branch leaves GUI.matrix untouched.
            return;
        }
        else
        {
            // Scales the whole scene by page_scale around a pivot centred horizontally and 260
            // above ht. This changes GUI.matrix, which the last line of draw resets.
            GUIUtility.ScaleAroundPivot(new Vector2(page_scale, page_scale), new Vector2(wt * 0.5f / sdp, (ht - 260f) / sdp));

            GUI.DrawTexture(fixSize(0, 0, wt, ht - 100), base_bg);

            GUI.DrawTexture(fixSize(0, ht - 188, 640f, 88f), floor_img);
            GUI.DrawTexture(fixSize(210, hose_y + ht - 875, 219, 401), hose_img);

            // During OPEN_DOOR the inside, both hero images and then the door are all drawn, so
            // the door slides off over the heroes.
            if (pstate >= PAGE_STATE.OPEN_DOOR)
            {
                GUI.DrawTexture(fixSize(243, ht - 462, 153f, 238f), inside_machine_img);
            }

            if (pstate <= PAGE_STATE.OPEN_DOOR)
            {
                if (pstate == PAGE_STATE.OPEN_DOOR)
                {
                    // hero_b_img is laid over hero_a_img at hero_alpha, so as OPEN_DOOR lowers the
                    // alpha, hero_a_img shows through.
                    GUI.DrawTexture(fixSize(255, ht - 428, 130, 200), hero_a_img);
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, hero_alpha);
                    GUI.DrawTexture(fixSize(255, ht - 428, 130, 200), hero_b_img);
                    GUI.color = UnityEngine.Color.white;
                }
                // The door frame follows the machine squash: width 152 * machine_sc_x centred on
                // 640, bottom at ht - 218. BeginGroup clips to that frame and makes coordinates
                // relative, so pos.x = door_x with pos.y = 0 slides the door out of view.
                Rect pos = fixSize((640 - 152 * machine_sc_x) * 0.5f, ht - 218 - 243 * machine_sc_y, 152 * machine_sc_x, 243 * machine_sc_y);
                GUI.BeginGroup(pos);
                pos.x = door_x;
                pos.y = 0;
                GUI.DrawTexture(pos, door_img);
                GUI.EndGroup();
            }

            // The machine is centred on 640 with its bottom at ht - 188 and scaled by machine_sc.
            // At sc_x 0.92 it is about 325.7 wide at x about 157.2.
            GUI.DrawTexture(fixSize((640 - 354 * machine_sc_x) * 0.5f, ht - 188 - 352 * machine_sc_y, 354 * machine_sc_x, 352 * machine_sc_y), machine_img);
            GUI.DrawTexture(fixSize(159, ht - 228, 323, 40f), machine_base_img);
            if (pstate == PAGE_STATE.COIN_IN)
            {
                // The COIN_IN coin is centred on 640, sized by obj_scale, at y 400 + obj_y.
                GUI.DrawTexture(fixSize((640 - 131 * obj_scale) * 0.5f, 400 + obj_y, 131 * obj_scale, 75 * obj_scale), coin_a_img);
            }
            else if (pstate == PAGE_STATE.COIN_DROP)
            {
                // The group clips at height ht - 488, so the falling coin is cut off there and
                // machine_mask_img is drawn over it inside the same group. Dividing by page_scale
                // offsets the 1.5 zoom: 130 / 1.5 is about 86.7 wide.
                Rect pos = fixSize(0, 0, wt, ht - 188-300);
                GUI.BeginGroup(pos);
                GUI.DrawTexture(fixSize(277, 450 + obj_y, 130f / page_scale, 102 / page_scale), coin_a_img);
                GUI.DrawTexture(fixSize((640 - 354 * machine_sc_x) * 0.5f, ht - 188 - 352 * machine_sc_y, 354 * machine_sc_x, 352 * machine_sc_y), machine_mask_img);
                GUI.EndGroup();
            }
            else if (pstate == PAGE_STATE.BUMP)
            {
                if (showRightSmoke)
                {
                    GUI.DrawTexture(fixSize(380 + right_smoke_x, ht - 660 + right_smoke_y, 196, 167), smoke_right_img);
                }
                if (showLeftSmoke)
                {
                    GUI.DrawTexture(fixSize(120 + left_smoke_x, ht - 580 + left_smoke_y, 126, 114), smoke_left_img);
                }
            }
            else if (pstate == PAGE_STATE.SHOW_HERO)
            {
                // Rotating by -angle afterwards restores the matrix, so hero_a_img is drawn
                // unrotated. The 1024 square at x -192 is centred on x 320.
                GUIUtility.RotateAroundPivot(angle, new Vector2(wt * 0.5f / sdp, (ht - 300) / sdp));
                GUI.DrawTexture(fixSize(-192, ht - 800, 1024, 1024), hero_rotation_img);
                GUIUtility.RotateAroundPivot(-angle, new Vector2(wt * 0.5f / sdp, (ht - 300) / sdp));
                GUI.DrawTexture(fixSize(255, ht - 428, 130, 200), hero_a_img);
            }
            else if (pstate == PAGE_STATE.HERO_JUMP)
            {
                GUIUtility.RotateAroundPivot(angle, new Vector2(wt * 0.5f / sdp, (ht - 300) / sdp));
                GUI.DrawTexture(fixSize(-192, ht - 800, 1024, 1024), hero_rotation_img);
                GUIUtility.RotateAroundPivot(-angle, new Vector2(wt * 0.5f / sdp, (ht - 300) / sdp));

                // Each visible slot is drawn four times, 20 units apart, at alpha 0.25, 0.5, 0.75
                // and 1 with the faint copies lowest. Slots 1 to 4 are first rotated by their own
                // angle about the same pivot, and that rotation is undone after.
                if (hero[0].isShow)
                {
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.25f);
                    GUI.DrawTexture(fixSize(231, ht - 368+hero[0].y, 178, 200), hero_c_img);
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.5f);
                    GUI.DrawTexture(fixSize(231, ht - 388 + hero[0].y, 178, 200), hero_c_img);
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.75f);
                    GUI.DrawTexture(fixSize(231, ht - 408 + hero[0].y, 178, 200), hero_c_img);
                    GUI.color = UnityEngine.Color.white;
                    GUI.DrawTexture(fixSize(231, ht - 428 + hero[0].y, 178, 200), hero_c_img);
                }
                if (hero[1].isShow)
                {
                    GUIUtility.RotateAroundPivot(hero[1].angle, new Vector2(wt * 0.5f / sdp, (ht - 300) / sdp));
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.25f);
                    GUI.DrawTexture(fixSize(231, ht - 368 + hero[1].y, 178, 200), hero_c_img);
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.5f);
                    GUI.DrawTexture(fixSize(231, ht - 388 + hero[1].y, 178, 200), hero_c_img);
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.75f);
                    GUI.DrawTexture(fixSize(231, ht - 408 + hero[1].y, 178, 200), hero_c_img);
                    GUI.color = UnityEngine.Color.white;
                    GUI.DrawTexture(fixSize(231, ht - 428 + hero[1].y, 178, 200), hero_c_img);
                    GUIUtility.RotateAroundPivot(-hero[1].angle, new Vector2(wt * 0.5f / sdp, (ht - 300) / sdp));
                }
                if (hero[2].isShow)
                {
                    GUIUtility.RotateAroundPivot(hero[2].angle, new Vector2(wt * 0.5f / sdp, (ht - 300) / sdp));
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.25f);
                    GUI.DrawTexture(fixSize(231, ht - 368 + hero[2].y, 178, 200), hero_c_img);
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.5f);
                    GUI.DrawTexture(fixSize(231, ht - 388 + hero[2].y, 178, 200), hero_c_img);
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.75f);
                    GUI.DrawTexture(fixSize(231, ht - 408 + hero[2].y, 178, 200), hero_c_img);
                    GUI.color = UnityEngine.Color.white;
                    GUI.DrawTexture(fixSize(231, ht - 428 + hero[2].y, 178, 200), hero_c_img);
                    GUIUtility.RotateAroundPivot(-hero[2].angle, new Vector2(wt * 0.5f / sdp, (ht - 300) / sdp));
                }
                if (hero[3].isShow)
                {
                    GUIUtility.RotateAroundPivot(hero[3].angle, new Vector2(wt * 0.5f / sdp, (ht - 300) / sdp));
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.25f);
                    GUI.DrawTexture(fixSize(231, ht - 368 + hero[3].y, 178, 200), hero_c_img);
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.5f);
                    GUI.DrawTexture(fixSize(231, ht - 388 + hero[3].y, 178, 200), hero_c_img);
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.75f);
                    GUI.DrawTexture(fixSize(231, ht - 408 + hero[3].y, 178, 200), hero_c_img);
                    GUI.color = UnityEngine.Color.white;
                    GUI.DrawTexture(fixSize(231, ht - 428 + hero[3].y, 178, 200), hero_c_img);
                    GUIUtility.RotateAroundPivot(-hero[3].angle, new Vector2(wt * 0.5f / sdp, (ht - 300) / sdp));
                }
                if (hero[4].isShow)
                {
                    GUIUtility.RotateAroundPivot(hero[4].angle, new Vector2(wt * 0.5f / sdp, (ht - 300) / sdp));
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.25f);
                    GUI.DrawTexture(fixSize(231, ht - 368 + hero[4].y, 178, 200), hero_c_img);
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.5f);
                    GUI.DrawTexture(fixSize(231, ht - 388 + hero[4].y, 178, 200), hero_c_img);
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, 0.75f);
                    GUI.DrawTexture(fixSize(231, ht - 408 + hero[4].y, 178, 200), hero_c_img);
                    GUI.color = UnityEngine.Color.white;
                    GUI.DrawTexture(fixSize(231, ht - 428 + hero[4].y, 178, 200), hero_c_img);
                    GUIUtility.RotateAroundPivot(-hero[4].angle, new Vector2(wt * 0.5f / sdp, (ht - 300) / sdp));
                }
                // The overlay that fades in during the last part of HERO_JUMP.
                if (hero_alpha > 0f)
                {
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, hero_alpha);
                    GUI.DrawTexture(fixSize(0, 0, wt, ht), TitleResCtrl.inst.white_bg);
                    GUI.color = UnityEngine.Color.white;
                }
            }
            else if(pstate == PAGE_STATE.SHOW_HERO_ALL)
            {
                // The group image and title sit under the overlay while it fades out and back in.
                GUI.DrawTexture(fixSize(20, ht - 490, 600, 332), hero_all_img);
                GUI.DrawTexture(fixSize(73, 300, 494, 72), hero_get_txt);
                if (hero_alpha > 0f)
                {
                    GUI.color = new UnityEngine.Color(1f, 1f, 1f, hero_alpha);
                    GUI.DrawTexture(fixSize(0, 0, wt, ht), TitleResCtrl.inst.white_bg);
                    GUI.color = UnityEngine.Color.white;
                }
            }
        }
        // Resets the scale that ScaleAroundPivot put on GUI.matrix, so later GUI drawing is
        // unscaled.
        GUI.matrix = Matrix4x4.Scale(new Vector3(1f, 1f, 1f));
    }

    /// <summary>
    /// Lays icons in rows of five: column idx % 5, row idx / 5. The three heroes land in row 0 at x
    /// 80, 256 and 432, each with its element icon at the lower left. Clicking an icon selects that
    /// hero and refreshes its details through updateData.
    /// </summary>
    void drawHero(int idx)
    {
        int x = idx % 5;
        int y = idx / 5;

        int did = hero_idx[idx];
        int element = CharDataCtrl.inst.getHeroData(did).element;

        if (doPicButton(fixSize(80 + 176 * x, 280 + 148 * y, 128, 128f), MouseResCtrl.inst.getHeroIcon(did), true))
        {
            current_hero = idx;
            updateData();
        }
        GUI.DrawTexture(fixSize(80 + 176 * x, 290 + 148 * y + 80, 48, 48), MouseResCtrl.inst.getElementIcon(element));
    }

    /// <summary>
    /// For each of MAX_HERO_GET draws, randomHero(0) supplies a unit, which is added to
    /// HeroInventory. The unit is kept in random_hero_list and its data_idx in hero_idx, so both
    /// hold the same hero at the same index.
    /// </summary>
    void getGachaHero()
    {
        for (int i=0; i<MAX_HERO_GET; i++)
        {
            HeroUnit hero = GachaTableCtrl.inst.randomHero(0);
            HeroInventory.inst.addHero(hero, true);
            random_hero_list.Add(hero);
            hero_idx[i] = hero.data_idx;
        }
        current_hero = 0;
        updateData();
    }

    /// <summary>
    /// Its initializer runs when the page object is created, so the list exists before Start calls
    /// getGachaHero.
    /// </summary>
    List<HeroUnit> random_hero_list = new List<HeroUnit>();

    /// <summary>
    /// Rebuilds the detail textures and stat lists for random_hero_list[current_hero]. The level
    /// shown is hero.level + 1. Attack and max HP are multiplied by 10 and truncated, so 12.34
    /// becomes 123.
    /// </summary>
    void updateData()
    {
        HeroUnit hero = random_hero_list[current_hero];
        mname_tex = MouseResCtrl.inst.getHeroName(hero.data_idx);
        element_tex = MouseResCtrl.inst.getElementIcon(hero.getElement());
        skill_des_tex = MouseResCtrl.inst.getSkillDescription(hero.getDescription());
        lv = calDigit(hero.level + 1);
        en = calDigit(hero.getEnergy());
        turns = calDigit(hero.getPuzzleTurn());
        atk = calDigit((int)(hero.getAttackPower() * 10));
        atkn = calDigit(hero.getAttackTime());
        def = calDigit(hero.getDefense());
        hp = calDigit((int)(hero.getMaxHP() * 10));
        agi = calDigit(hero.getAgility());
        cri = calDigit(hero.getCriticalRate());

        // Adds an entry of 14 to the end of turns and an entry of 13 to the front of cri.
        turns.Add(14);
        cri.Insert(0, 13);

        isLevelMax = hero.isLevelMax();
    }
}
