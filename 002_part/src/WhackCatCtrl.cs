/*
 * Runs a whack-a-mole round on 12 holes in four rows of three, then hands play to automatic hero
 * and rival turns. Update does nothing until GameCtrl reports the game started. During the
 * 60-second whack phase, whack_process spawns and animates cats, and checkUIButton, called from
 * outside with touch points, scores hits. When time runs out, the board is hidden and
 * player_process then enemy_process walk their lists one fighter at a time through SkillManager,
 * sharing current_hero and battle_state. After both turns the board is shown again and a new whack
 * phase begins.
 */
using UnityEngine;

public class WhackCatCtrl : SpriteManagerBehaviour {
    const int MAX_HOLE      =  12;
    const float COLUMN_RANGE = 101.0f;
    const float ROLL_RANGE  = 66.0f;

    const float IMG_WIDTH   = 107.0f;
    const float IMG_HIEGHT  = 80.0f;

    const float SHOW_AC     = 5.0f;
    const float WHACK_TIME  = 60.0f;

    public Shader shader;
    public Texture2D NTex;

    private const float NORMAL_SPAWN_TIME = 0.5f;
    private const float BONUS_SPAWN_TIME  = 0.05f;

    float spawn_time = NORMAL_SPAWN_TIME;

    BATTLE_STATE battle_state = BATTLE_STATE.INIT_SKILL;

    float state_timer;
    float bonus_timer;
    float bonus_time;
    float spawn_timer;
    int current_hero;

    int combo_count;
    int point_count;

    public static WhackCatCtrl inst = null;

    WHACKCAT_STATE state;
    WhackCatData[] wcats;


    void Start() {
        targetWidth = 400.0f;
        base.Init();
        gameMain = GameObject.Find("control");

       if(shader == null) {
            shader = Resources.Load("shaders/Sprite") as Shader;
        }

        Material objectMaterial = new Material(shader);
        objectMaterial.SetTexture("_MainTex", NTex);
        spriteManager.setMaterial(objectMaterial);

        wcats = new WhackCatData[MAX_HOLE];

        // Hole i sits in column i % 3 and row i / 3. Hole 7 is column 1, row 2, at x = 67 + 101 =
        // 168 and y = 249 - 132 = 117.
        int c = 0;
        int r = 0;
        for (int i = 0; i < MAX_HOLE; i++) {
            c = i % 3;
            r = i / 3;
            wcats[i].sp = base.makeSprite(0, 0, 214, 240, 0, 0);
            wcats[i].pos = new Vector2();
            wcats[i].size = new Vector2();
            wcats[i].isReady = true;
            wcats[i].spwn_timer = 0.0f;
            wcats[i].pct = 0.0f;
            wcats[i].pos.x = 67.0f + COLUMN_RANGE * c;
            wcats[i].pos.y = 249.0f - (ROLL_RANGE * r);
            wcats[i].size.x = IMG_WIDTH / sdp * 0.6f;
            // pct starts at 0, so every hole begins with zero height and stays invisible until it
            // pops up.
            wcats[i].size.y = IMG_HIEGHT / sdp * wcats[i].pct * 0.6f;
            wcats[i].frame = 0;
            setFrame(wcats[i]);
            updateSprite(wcats[i]);
            wcats[i].rect = new Rect();
            wcats[i].rect.x = wcats[i].pos.x;//터치 영역 사이즈 = 구멍사이즈..
            wcats[i].rect.y = wcats[i].pos.y;
            // rect.width and rect.height store the right and bottom edges, not sizes, because
            // hitTest compares against them directly; hole 7 accepts x from 168 to 232.2 and y
            // from 117 to 165.
            wcats[i].rect.width = wcats[i].pos.x + 64.2f;
            wcats[i].rect.height = wcats[i].pos.y + 48.0f;
        }

        inst = this;

    }

    void Update() {

        if(!GameCtrl.inst.gameStarted) return;

        switch(state) {
            case WHACKCAT_STATE.WHACK_TIME:
                state_timer += Time.deltaTime;
                float delay = (WHACK_TIME - state_timer) / WHACK_TIME;

                // When time is up, every active hole is reset to its hidden state before the turns
                // start.
                if(state_timer >= WHACK_TIME) {

                    for (int i = 0; i < MAX_HOLE; i++) {
                        if (!wcats[i].isReady) {
                            wcats[i].isReady = true;
                            wcats[i].spwn_timer = 0.0f;
                            wcats[i].pct = 0.0f;
                            wcats[i].state = 0;
                            wcats[i].size.y = IMG_HIEGHT / sdp * wcats[i].pct * 0.6f;
                            updateFrame(wcats[i]);
                            updateSprite(wcats[i]);
                        }
                    }

                    GameCtrl.inst.hideBoard();
                    state = WHACKCAT_STATE.PLAYER_TURN;

                    state_timer = 0;


                }
                else {
                    whack_process();
                }
            break;

            case WHACKCAT_STATE.PLAYER_TURN:

                player_process();
                break;

            case WHACKCAT_STATE.ENEMY_TURN:
                enemy_process();
                break;
        }
    }

    void enemy_process() {
        switch(battle_state) {
            case BATTLE_STATE.INIT_SKILL:

                // Once every rival has been visited, the board comes back and a new whack phase
                // begins with combo_count reset, while point_count is kept.
                if(current_hero >= RivalCtl.inst.getCount()) {
                    GameCtrl.inst.showBoard();

                    current_hero = 0;
                    state = WHACKCAT_STATE.WHACK_TIME;
                    combo_count = 0;
                }
                else {
                    RivalCat rc = RivalCtl.inst.getCat(current_hero);

                    // A rival with no hp is skipped without an animation, so the next index is
                    // tried on the following frame.
                    if(rc.hp > 0.0f) {
                        SkillManager.inst.setSkillAuto(SKILL.NORMAL_ATTACK, rc);
                        battle_state = BATTLE_STATE.SKILL_ANIMATION;
                    }
                    current_hero++;
                }

            break;

            case BATTLE_STATE.SKILL_ANIMATION:

                // Waits frame by frame until SkillManager reports the skill finished.
                if(SkillManager.inst.process()) {
                    battle_state = BATTLE_STATE.INIT_SKILL;
                }


            break;





        }
    }

    void player_process() {
        switch (battle_state) {
            case BATTLE_STATE.INIT_SKILL:

                if (current_hero >= HeroCtl.inst.getCount()) {
                    current_hero = 0;
                    state = WHACKCAT_STATE.ENEMY_TURN;
                }
                else {
                    HeroMouse hm = HeroCtl.inst.GetHeroByIndex(current_hero);

                    if (hm.hp > 0.0f) {
                        // Random.Range(0, 4) yields 0 to 3, so a living hero uses its special
                        // skill one time in four and a normal attack otherwise.
                        int c = Random.Range(0, 4);

                        if (c == 0) {
                            int skillIdx = hm.getSpecialSkillIndex();
                            SkillManager.inst.setSkillAuto((SKILL)skillIdx, hm);
                        }
                        else {
                            SkillManager.inst.setSkillAuto(SKILL.NORMAL_ATTACK, hm);
                        }

                        battle_state = BATTLE_STATE.SKILL_ANIMATION;
                    }

                    current_hero++;
                }

                break;

            case BATTLE_STATE.SKILL_ANIMATION:

                if (SkillManager.inst.process()) {
                    battle_state = BATTLE_STATE.INIT_SKILL;
                }


                break;





        }


    }

    void whack_process() {

        // A lucky hit sets bonus_time, and when bonus_timer reaches it the spawn interval drops
        // back to 0.5 s.
        if(bonus_time > 0) {
            bonus_timer += Time.deltaTime;
            if(bonus_timer >= bonus_time) {
                spawn_time = NORMAL_SPAWN_TIME;
                bonus_timer = 0;
                bonus_time = 0;
            }

        }

        spawn_timer += Time.deltaTime;
        if(spawn_timer >= spawn_time)
        {
            catPopup();
            // The timer resets to zero instead of subtracting, so at most one cat spawns per
            // frame, even at the 0.05 s bonus interval.
            spawn_timer = 0;

        }

        for (int i = 0; i < MAX_HOLE; i++) {
            if (!wcats[i].isReady) {

                // Per-hole states are 0 rising, 1 holding, 2 sinking and 3 just hit.
                switch (wcats[i].state) {
                    case 0:
                        // Speed grows by 5 per second, so pct follows 2.5 t² and reaches full
                        // height after about 0.63 s.
                        wcats[i].speed += Time.deltaTime * SHOW_AC;
                        wcats[i].pct += Time.deltaTime * wcats[i].speed;
                        if (wcats[i].pct >= 1.0f) {
                            wcats[i].pct = 1.0f;
                            wcats[i].state = 1;
                            wcats[i].speed = 0.0f;
                        }
                        wcats[i].size.y = IMG_HIEGHT / sdp * wcats[i].pct * 0.6f;
                        updateFrame(wcats[i]);
                        updateSprite(wcats[i]);

                        break;
                    case 1:

                        wcats[i].spwn_timer += Time.deltaTime;
                        // Holds for 0.5 s with pct jittering between 0.99 and 1.02, so the height
                        // wobbles.
                        wcats[i].pct = Random.Range(0.99f, 1.02f);
                        if (wcats[i].spwn_timer >= 0.5f) {
                            wcats[i].spwn_timer = 0.0f;
                            wcats[i].state = 2;
                            wcats[i].pct = 1.0f;

                        }
                        wcats[i].size.y = IMG_HIEGHT / sdp * wcats[i].pct * 0.6f;
                        updateFrame(wcats[i]);
                        updateSprite(wcats[i]);
                        break;
                    case 2:
                        // Sinking accelerates the same way, and after a hit any speed left from
                        // rising carries over. At pct 0 the hole is free again.
                        wcats[i].speed += Time.deltaTime * SHOW_AC;
                        wcats[i].pct -= Time.deltaTime * wcats[i].speed;
                        if (wcats[i].pct <= 0.0f) {
                            wcats[i].spwn_timer = 0.0f;
                            wcats[i].pct = 0.0f;
                            wcats[i].isReady = true;
                            wcats[i].state = 0;

                        }
                        wcats[i].size.y = IMG_HIEGHT / sdp * wcats[i].pct * 0.6f;
                        updateFrame(wcats[i]);
                        updateSprite(wcats[i]);
                        break;
                    case 3:
                        // A hit shows frame 1 and sends the cat straight to sinking from full
                        // height.
                        wcats[i].frame = 1;
                        setFrame(wcats[i]);
                        wcats[i].spwn_timer = 0;
                        wcats[i].state = 2;
                        wcats[i].pct = 1;
                        break;
                }
            }
        }
    }

    bool hitTest(Rect r, Vector2 touch) {
        return (touch.x >= r.x) && (touch.x <= r.width) && (touch.y >= r.y) && (touch.y <= r.height);
    }

    public void checkUIButton(Vector2 touch) {

        for (int i = 0; i < MAX_HOLE; i++) {
            // Only an active cat that still shows frame 0 and is not yet hit counts, so each cat
            // scores once.
            if (!wcats[i].isReady && wcats[i].state < 3 && wcats[i].frame == 0 && hitTest(wcats[i].rect, touch)) {
                MOLE mtype = (MOLE)wcats[i].type;
                switch (mtype) {
                    case MOLE.PLUS:
                        // Awards 1 to 5 points and extends the combo.
                        int point = UnityEngine.Random.Range(0, 5) + 1;
                        point_count += point;
                        combo_count++;
                        // The number appears offset from the hole position by 30% of the cat image
                        // size, (32.1, 24).
                        DamageNOCtrl.inst.setDamage(wcats[i].pos + new Vector2(107.0f * 0.3f, 80.0f * 0.3f), point, DAMAGE_TYPE.HIT_CAT);
                        break;

                    case MOLE.LUCKY:
                        // Random.Range(2, 6) + 1 gives 3 to 6 seconds of spawns every 0.05 s, all
                        // of type 0, and adds 2 to the combo.
                        int bonus = UnityEngine.Random.Range(2, 6) + 1;
                        combo_count += 2;

                        spawn_time = BONUS_SPAWN_TIME;
                        bonus_time = bonus;

                        DamageNOCtrl.inst.setDamage(wcats[i].pos + new Vector2(107.0f * 0.3f, 80.0f * 0.3f), bonus, DAMAGE_TYPE.HEAL);
                        break;

                    case MOLE.MINUS:
                        int dmg = UnityEngine.Random.Range(0, 3) + 1;
                        // Takes 1 to 3 seconds off the whack phase by advancing state_timer, and
                        // lowers the combo without going below 0.
                        state_timer += dmg;
                        if(combo_count > 0) combo_count--;

                        DamageNOCtrl.inst.setDamage(wcats[i].pos + new Vector2(107.0f * 0.3f, 80.0f * 0.3f), dmg, DAMAGE_TYPE.HIT_MOUSE);
                        break;

                }

                wcats[i].state = 3;


            }
        }


    }

    /// <summary>
    /// A 0 to 99 roll below 5 gives type 2 (5%), below 25 gives type 1 (20%) and otherwise type 0,
    /// though during a bonus the type is always 0. The random hole is used if it is free, otherwise
    /// the first free hole; if all 12 are busy, nothing spawns.
    /// </summary>
    void catPopup() {
        int r = Random.Range(0, MAX_HOLE);
        int t = Random.Range(0, 100);

        if (bonus_time > 0.0f) {
            t = 0;
                
        }
        else if (t < 5) {
            t = 2;
        }
        else if (t < 25) {
            t = 1;
        }
        else {
            t = 0;
        }


        if (wcats[r].isReady) {
            wcats[r].isReady = false;
            wcats[r].speed = 0;
            wcats[r].frame = 0;
            wcats[r].type = t;
                          
        }
        else {
            for (int i = 0; i < MAX_HOLE; i++) {
                if (wcats[i].isReady) {
                    wcats[i].isReady = false;
                    wcats[i].speed = 0;
                    wcats[i].frame = 0;
                    wcats[i].type = t;
                    break;
                }
            }

        }
    }

    void updateSprite(WhackCatData wc) {
        base.SetSpriteOffset(wc.sp, wc.pos.x, wc.pos.y, wc.size.x, wc.size.y);
    }

    /// <summary>
    /// Selects the full 107 by 80 cell, with the column set by frame and the row by type, starting
    /// one row height (80) in.
    /// </summary>
    void setFrame(WhackCatData wc) {
        wc.sp.RePositionUVs(spriteManager.PixelCoordToUVCoord(wc.frame * (int)IMG_WIDTH,
          (int)(IMG_HIEGHT + (IMG_HIEGHT * wc.type))), spriteManager.PixelSpaceToUVSpace((int)IMG_WIDTH, (int)IMG_HIEGHT));
        spriteManager.UpdateUV(wc.sp);
    }

    /// <summary>
    /// Crops the source rectangle to pct of the 80-pixel height, matching the on-screen height set
    /// from the same pct, so the image is cut off rather than squashed; at pct 0.5 only 40 pixels
    /// are used.
    /// </summary>
    void updateFrame(WhackCatData wc) {

        wc.sp.RePositionUVs(
            spriteManager.PixelCoordToUVCoord(
                wc.frame * (int)IMG_WIDTH,
                (int)(wc.pct * IMG_HIEGHT + (IMG_HIEGHT * wc.type))
            ),spriteManager.PixelSpaceToUVSpace((int)IMG_WIDTH, (int)(wc.pct * IMG_HIEGHT))
        );
        spriteManager.UpdateUV(wc.sp);
    }

}
