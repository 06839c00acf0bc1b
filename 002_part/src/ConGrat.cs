/*
 * Runs the stage-clear results panel. It slides the panel in, reveals the earned stars one at a
 * time with a shine effect, counts up experience and then coins, and can wait on a rank-up dialog
 * before it offers buttons that leave the scene. congratStep drives the order of phases.
 * FixedUpdate advances the counters and the slide, while Update draws the panel and handles input.
 * UpdateOutPut must run before Update draws, because it builds the digit sprite lists and star
 * sprites that the drawing methods index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class ConGrat : SpriteManagerBehaviour
{
    /// <summary>
    /// Experience to show. Start overwrites it from the game config, and so does UpdateOutPut.
    /// </summary>
    public int EXP;
    /// <summary>
    /// Experience value currently drawn. FixedUpdate steps it toward EXP during phase 1.
    /// </summary>
    public int EXPDraw;
    public int EXPMAX;
    public int Txt2;
    /// <summary>
    /// Coin total. CoinDraw climbs to it by 2 per fixed step during phase 2.
    /// </summary>
    public int CoinGet;
    public int CoinDraw;
    public int[] GetCardIDs;

    /// <summary>
    /// Phase of the results sequence: 0 for stars, 1 for the EXP count, 2 for the coin count and 3
    /// for buttons. Each phase change also resets timer.
    /// </summary>
    private int congratStep;

    /// <summary>
    /// stars holds the three plain star slots. Astars holds the lit overlays, with four entries so
    /// the event-clear layout can use one per slot.
    /// </summary>
    private Sprite[] stars = new Sprite[3];
    private Sprite[] Astars = new Sprite[4];
    private Sprite EXPFil;
    private Sprite coin;
    private Sprite mul;
    private Sprite button1;
    private Sprite button2;
    private Sprite slash;
    /// <summary>
    /// Digit sprites for the EXP value, sized to its digit count by UpdateOutPut.
    /// </summary>
    private List<Sprite> expDraw = new List<Sprite>();
    /// <summary>
    /// Digit sprites for the coin count.
    /// </summary>
    private List<Sprite> LargeNum = new List<Sprite>();
    /// <summary>
    /// Digit sprites for the stars still needed, the current total and the next rank total. The
    /// first two lists are rebuilt when a shining star changes those totals.
    /// </summary>
    private List<Sprite> untilStarsList = new List<Sprite>();
    private List<Sprite> nowStarsList = new List<Sprite>();
    private List<Sprite> nextStarsList = new List<Sprite>();
    /// <summary>
    /// Top-left of the panel. FixedUpdate replaces it with a point eased from (0,960) to (0,0).
    /// </summary>
    private Vector2 WinPos = new Vector2(0, -4800);
    /// <summary>
    /// Set once the main button is pressed. The button reports true on every held frame, so this
    /// flag lets the exit logic run only once.
    /// </summary>
    private bool endProc;
    /// <summary>
    /// Scene loaded on exit. The review callbacks read it, so it has to be chosen before the review
    /// dialog opens.
    /// </summary>
    private string endScene = "Title";
    private int untilStars, nowStars, nextStars;
    /// <summary>
    /// Index of the last revealed star. It starts at -1 so the first half-second tick only brings
    /// it to 0, without a shine.
    /// </summary>
    private int starCount = -1;
    /// <summary>
    /// Layout multiplier applied to most panel coordinates.
    /// </summary>
    private float scaling = 1.4f;
    /// <summary>
    /// Start fills this with 0, -3*targetWidth and -6*targetWidth, which is 0, -1920 and -3840 for
    /// a width of 640.
    /// </summary>
    private float[] slideX;
    private Material mat;
    private Shader shader;
    private GameTips gtips;
    private GameObject jewelshine;
    /// <summary>
    /// Progress within the current star's half-second reveal, running from 0 to 1.
    /// </summary>
    public float sctime;
    public Vector4 adjust;

    /// <summary>
    /// Reset to 0 on each phase change and advanced by FixedUpdate up to CountTime.
    /// </summary>
    private float timer;
    private float CountTime = 1.0f;

    /// <summary>
    /// Slide-in progress from 0 to 1. It is clamped at 1 once the easing step passes 1.
    /// </summary>
    private float movetime = 0f;

    /// <summary>
    /// Sets up the material, fixed sprites and counters once, guarded by the null shader check. It
    /// then loads the totals from the game config and spawns a fireworks effect.
    /// </summary>
    void Start()
    {
        // Layout width; the slideX offsets below are derived from it.
        targetWidth = 640.0f;

        base.Init();

        slideX = new float[3];
        for (int i = 0; i < slideX.Length; i++)
        {
            slideX[i] = -targetWidth * i * 3.0f;
        }

        if (shader == null) {
            shader = Resources.Load("shaders/SpriteOv8") as Shader;
            mat = new Material(shader);
            mat.SetTexture("_MainTex", Resources.Load("GUIs/Congrat/Congrat512") as Texture2D);
            spriteManager.setMaterial(mat);
            gameMain = transform.parent.gameObject;

            jewelshine = Resources.Load("Prefabs/special/puzzle/starshine") as GameObject;

            // The fixed sprites are created off to the side at y -960 and are only placed on
            // screen once their phase draws them.
            coin = makeSprite(0, -960, 56, 66, 380, 0);
            mul = makeSprite(0, -960, 35, 29, 438, 20);
            button1 = makeSprite(0, -960, 186, 70, 0, 5);
            button2 = makeSprite(0, -960, 184, 70, 187, 5);
            slash = makeSprite(0, -960, 30, 40, 430, 75);

            // Prevents a zero maximum.
            if( EXPMAX == 0 ){
                EXPMAX = 1;
            }
            // When a game controller exists, reads the earned coins and experience from its config
            // and closes the battle UI.
            if (GameCtrl.inst != null) {
                CoinGet = GameCtrl.inst.config.coins;
                EXP = GameCtrl.inst.config.exp;
                GameCtrl.inst.statusUI.CloseUI();
                GameCtrl.inst.beffect.EndUI();
            }
            endProc = false;
            // Builds the digit lists and star sprites for these values before the first Update
            // draws them.
            UpdateOutPut(EXP, EXPMAX, CoinGet, GameCtrl.inst.config.stars);
            // The fireworks spawn 25 units in front of the main camera.
            Instantiate(Resources.Load("Prefabs/Fireworks"), Camera.main.transform.position + Camera.main.transform.forward * 25f, Quaternion.identity);
        }
    }

    /// <summary>
    /// Removes each sprite from the manager and empties the list so it can be rebuilt at a new
    /// length.
    /// </summary>
    private void ClearNumbers(List<Sprite> sp)
    {
        foreach (Sprite s in sp) {
            spriteManager.RemoveSprite(s);
        }
        sp.Clear();
    }

    /// <summary>
    /// Creates one placeholder sprite per digit. DrawNumber later sets each sprite's atlas cell and
    /// position.
    /// </summary>
    List<Sprite> MakeNumbers(int numCount){
        List<Sprite> ret = new List<Sprite>();
        for (int i = 0; i < numCount; i++)
        {
            ret.Add(makeSprite(0, -960, 10, 10, 0, 0));
        }
        return ret;
    }

    /// <summary>
    /// Draws a decimal string with one sprite per character, left to right from pos. Each digit
    /// takes a 33x50 cell from the atlas column at x 477.
    /// </summary>
    void DrawNumber(string number, ref List<Sprite> nums, Vector2 pos, float numScale)
    {
        string np = number;
        // A string longer than the prepared list is not drawn at all, so the list must be sized
        // for the widest value shown.
        if (np.Length > nums.Count)
        {
            return;
        }

        float drawx = pos.x;
        for (int i = 0; i < np.Length; i++)
        {
            // Subtracting 47 from the character code puts '0' (48) in row 1 and '9' (57) in row
            // 10. For example, '7' reads the cell at y 400.
            int no = Convert.ToInt32(np[i]) - 47;

            nums[i].RePositionUVs(spriteManager.PixelCoordToUVCoord(477, 50 * (no)),
                               spriteManager.PixelSpaceToUVSpace(33, 50));
            spriteManager.UpdateUV(nums[i]);
            SetSpriteOffset(nums[i], drawx,
                        pos.y,
                        33.0f * numScale / sdp,
                        50.0f * numScale / sdp);
            // Characters advance 28.5 units times the scale, so at scale 1.4 each step is 39.9
            // units.
            drawx += 28.5f * numScale;
        }
    }

    /// <summary>
    /// Creates the plain and lit star sprites from two different rectangles of the same atlas.
    /// </summary>
    void MakeStars()
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = makeSprite(0, -960, 67, 67, 403, 142);
        }
        for (int i = 0; i < Astars.Length; i++)
        {
            Astars[i] = makeSprite(0, -960, 67, 67, 403, 231);
        }
    }

    /// <summary>
    /// Places the three plain stars in a row spaced 70*scaling apart, which is 98 units at the
    /// default 1.4, each sized 98/sdp.
    /// </summary>
    void InitStars(Vector2 pos)
    {
        for (int i = 0; i < 3; i++)
        {
            SetSpriteOffset(stars[i], pos.x + 70.0f * scaling * i, pos.y, 50 * scaling * 1.4f / sdp, 50 * scaling * 1.4f / sdp);
        }
    }

    /// <summary>
    /// Removes the tips object that is created when the slide-in completes.
    /// </summary>
    void OnDestroy()
    {
        if( gtips != null ){
            Destroy(gtips.gameObject);
        }
    }

    /// <summary>
    /// Advances the star reveal every half second and draws the three slots. Each revealed star
    /// gets a lit overlay that shrinks from oversize to normal, then a shine effect and a sound,
    /// and it may count toward the rank totals.
    /// </summary>
    void UpdateStars(Vector2 pos)
    {
         bool doShine = false; //--展示時だけ輝く。
        if (starCount < (3))
        {
            // sctime rises at twice real time, so starCount steps once every 0.5 seconds until it
            // reaches 3.
            sctime += Time.deltaTime * 2.0f;
            if (sctime > 1.0f)
            {
                starCount++;
                // Only steps 1 to config.stars shine; the step to 0 and any step past the earned
                // count stay plain. With 2 stars earned, starCount 1 and 2 shine and 3 does not.
                if (starCount > 0 && starCount <= GameCtrl.inst.config.stars)
                {
                    doShine = true;      //--輝くフラグ
                }
                sctime = 0.0f;
            }
        }
        float scale = 1.5f;
        float basesize = 70;
        float incSize = 100f;
        for (int i = 0; i < 3; i++)
        {
            float ofsY = 100.0f;
            SetSpriteOffset(stars[i],
                        pos.x + incSize * i,
                        pos.y + ofsY,
                        basesize * scale / sdp, basesize * scale / sdp);

            //-----輝いた演出----
            float plusSize = 0; float plusOfs = 0;
            if (starCount == i && starCount < GameCtrl.inst.config.stars)
            {
                if (sctime > 0.5)
                {
                    // The star about to be revealed zooms during the second half of its interval.
                    // plusSize = (1 - sctime)*800, which is 400 extra units at sctime 0.5 and
                    // falls to 0 at 1.0. The overlay is offset by half of that to stay centred.
                    plusSize = (0.5f - (sctime - 0.5f)) * 800;
                    plusOfs = plusSize / 2.0f;
                    SetSpriteOffset(Astars[i],
                                      pos.x + incSize * i - plusOfs,
                                      pos.y + ofsY - plusOfs,
                                      (basesize * scale + plusSize) / sdp,
                                      (basesize * scale + plusSize) / sdp);
                }
            }
            else if (i < starCount && i < GameCtrl.inst.config.stars)
            {
                //-- 座標のみ更新
                SetSpriteOffset(Astars[i],
                    pos.x + incSize * i,
                    pos.y + ofsY,
                    basesize * scale / sdp, basesize * scale / sdp);
            }
        }
        if (doShine) //--輝いた!
        {
            // starCount was just incremented, so starCount - 1 is the star that finished zooming.
            // The effect spawns at that star, pulled 20 units toward the camera.
            Vector3 scaleashtray = spriteManager.get3DPos(stars[starCount - 1]);
            Vector3 forward = scaleashtray - Camera.main.transform.position;
            forward.Normalize();
            scaleashtray = scaleashtray - forward * 20.0f;
            Instantiate(jewelshine, scaleashtray, Quaternion.identity);
            csound.SeReq(7);

            //星による獲得スター増加分加算
            if (GameCtrl.inst.config.stars + 1 - starCount <= UserDataCtrl.stageAddedStars)
            {
                //-- 次ランクまでのスター
                nowStars++;
                // Only the last stageAddedStars shining stars count. With 3 earned and 2 added,
                // config.stars + 1 - starCount <= 2 holds for starCount 2 and 3, and each adds one
                // to nowStars and removes one from untilStars.
                untilStars--;
                // Reaching the next rank clamps the remaining count at 0 and shows the next rank's
                // total as the current total.
                if (untilStars <= 0)
                { //-- ランクアップ
                    untilStars = 0;
                    nowStars = nextStars;
                }
                // --目盛り更新
                ClearNumbers(untilStarsList);
                ClearNumbers(nowStarsList);
                // The digit count can change, for example from 10 to 9, so both lists are rebuilt
                // at their new lengths.
                untilStarsList = MakeNumbers(untilStars.ToString().Length);
                nowStarsList = MakeNumbers(nowStars.ToString().Length);
            }
        }
        //全演出終了
        if (starCount == GameCtrl.inst.config.stars && congratStep == 0)
        {
            // Moves to the EXP count once the reveal reaches the earned star count. With 0 stars
            // earned, this happens as soon as starCount first reaches 0.
            congratStep++;
            timer = 0.0f;
        }
    }

    /// <summary>
    /// Event-clear version of the star reveal. It always uses four stars spaced 90 apart, each
    /// drawn with its own atlas cell, and it has no effect on the rank totals. The sequence moves
    /// to phase 1 once all four are revealed.
    /// </summary>
    void UpdateEventClear(Vector2 pos)
    {
         bool doShine = false; //--展示時だけ輝く。
        if (starCount < (4))
        {
            sctime += Time.deltaTime * 2.0f;
            if (sctime > 1.0f)
            {
                starCount++;
                if (starCount > 0 && starCount <= 4)
                {
                    doShine = true;      //--輝くフラグ
                }
                sctime = 0.0f;
            }
        }
        float scale = 1.5f;
        float basesize = 70;
        float incSize = 90f;
        for (int i = 0; i < 4; i++)
        {
            float ofsY = 100.0f;

            //-----輝いた演出----
            float plusSize = 0; float plusOfs = 0;
            if (starCount == i && starCount < 4)
            {
                if (sctime > 0.5)
                {
                    plusSize = (0.5f - (sctime - 0.5f)) * 800;
                    plusOfs = plusSize / 2.0f;
                    // Uses the same shrink as UpdateStars, but ReDrawSprite takes sizes not
                    // divided by sdp and picks the atlas cell at 293 + 54*i.
                    ReDrawSprite(Astars[i],
                                      pos.x + incSize * i - plusOfs,
                                      pos.y + ofsY - plusOfs,
                                      (basesize * scale + plusSize),
                                      (basesize * scale + plusSize),
                                    415, 293 + 54 * i, 54, 54);
                }
            }
            else if (i < starCount && i < 4)
            {
                ReDrawSprite(Astars[i],
                                  pos.x + incSize * i,
                                  pos.y + ofsY,
                                  (basesize * scale),
                                  (basesize * scale),
                                415, 293 + 54 * i, 54, 54);
            }
        }
        if (doShine) //--輝いた!
        {
            // Unlike UpdateStars, the effect is placed on the lit overlay, because no plain stars
            // are drawn here.
            Vector3 scaleashtray = spriteManager.get3DPos(Astars[starCount - 1]);
            Vector3 forward = scaleashtray - Camera.main.transform.position;
            forward.Normalize();
            scaleashtray = scaleashtray - forward * 20.0f;
            Instantiate(jewelshine, scaleashtray, Quaternion.identity);
            csound.SeReq(7);
        }
        //全演出終了
        if (starCount == 4 && congratStep == 0)
        {
            congratStep++;
            timer = 0.0f;
        }
    }

    /// <summary>
    /// Resets the drawn counters to 0 and rebuilds every digit list for the new values. It then
    /// reads the rank totals and decides whether the rank-up dialog will be shown.
    /// </summary>
    public void UpdateOutPut(int expUpd, int expMaxUpd, int coinUpd, int starUpd)
    {
        EXP = expUpd;
        EXPMAX = expMaxUpd;
        CoinGet = coinUpd;
        CoinDraw = 0;
        EXPDraw = 0;

        // Old digit sprites are hidden, not removed, before the new lists replace them.
        for (int i = 0; i < LargeNum.Count; i++)
        {
            HideSprite(LargeNum[i]);
        }
        LargeNum = MakeNumbers(coinUpd.ToString().Length);

        for (int i = 0; i < expDraw.Count; i++)
        {
            HideSprite(expDraw[i]);
        }
        expDraw = MakeNumbers(expUpd.ToString().Length);

        // untilStars is what remains to the next rank, nowStars is the player's total and
        // nextStars is the total at the next rank.
        untilStars = UserDataCtrl.CalculateNextRankStars();
        untilStarsList = MakeNumbers(untilStars.ToString().Length);

        nowStars = UserDataCtrl.total_stars;
        nextStars = UserDataCtrl.CalculateRankStars(UserDataCtrl.player_rank + 1);
        nowStarsList = MakeNumbers(nowStars.ToString().Length);
        nextStarsList = MakeNumbers(nextStars.ToString().Length);

        MakeStars();

        // show or not rank-up dialog
        doRankUp = (UserDataCtrl.stageAddedStars >= untilStars);
    }

    /// <summary>
    /// doRankUp is set when the stars added this stage cover what remains to the next rank, for
    /// example 2 added against 2 remaining. The dialog opens when the coin count finishes, and
    /// Update waits for CloseRank to set doRankUpDone before it shows the buttons.
    /// </summary>
    bool doRankUp;
    bool doRankUpDone;

    /// <summary>
    /// Draws everything for the current phase and, once buttons are live, handles the exit.
    /// </summary>
    void Update()
    {
        // addy shifts the layout for the screen aspect. asp is 480 plus 250 scaled by height/width
        // over 1.5, so a portrait screen with h/w 1.5 gives asp 730.
        float ia = Screen.height * sdp;
        float asp = (480 + 250 * ((float)Screen.height / (float)Screen.width / 1.5f));
        float addy = ia - asp;

        //突発イベント
        if (UserDataCtrl.game_event == null)
        {
            // Normal stages show the three-star reveal plus the current and next rank totals.
            // Events show four fixed stars instead.
            UpdateStars(WinPos + new Vector2(120, ia - (asp - 210)) * scaling);

            // Shifts the current total 20 units left per extra digit (200, 180, 160, 140) so that
            // it ends near the slash at 220.
            float sub = nowStars > 999 ? 140 : nowStars > 99 ? 160 : nowStars > 9 ? 180 : 200;
            DrawNumber(nowStars.ToString(), ref nowStarsList,
                WinPos + new Vector2(sub, 248 + addy) * scaling, 1.0f);

            ReDrawSprite(slash, WinPos.x + 220*scaling, WinPos.y + (250 + addy)*scaling, 30, 40, 430, 75, 30, 40);

            float sub2 = 240;
            DrawNumber(nextStars.ToString(), ref nextStarsList,
                WinPos + new Vector2(sub2, 248 + addy) * scaling, 1.0f);
        }
        else
        {
            UpdateEventClear(WinPos + new Vector2(100, ia - (asp - 210)) * scaling);
        }


        // Counts of two or more digits start at 254 instead of 280.
        DrawNumber(untilStars.ToString(), ref untilStarsList,
                WinPos + new Vector2((untilStars > 9) ? 254 : 280, 210 + addy) * scaling, 1.1f);

        //EXP
        if (congratStep > 0)
        {
            // EXP digits appear from phase 1 and stay drawn afterwards.
            var str = EXPDraw.ToString();
            float sub = 100f;
            DrawNumber(str, ref expDraw, WinPos + new Vector2(sub, 119 + addy) * scaling, 1.4f);
        }

        if (congratStep > 1)
        {
            // The coin icon, multiplier sign and coin count appear from phase 2.
            SetSpriteOffset(coin, WinPos.x + 100*scaling, WinPos.y + (14 + addy)*scaling, 56.0f/sdp*scaling, 66.0f/sdp*scaling);
            SetSpriteOffset(mul, WinPos.x + 152*scaling, WinPos.y + (14 + addy + 20)*scaling, 35.0f/sdp*scaling, 29.0f/sdp*scaling);
            DrawNumber(CoinDraw.ToString(), ref LargeNum, WinPos + new Vector2(180, 24 + addy) * scaling, 1.4f);
        }

        if (congratStep > 2)
        {
            // Returning here means the buttons are neither drawn nor clickable until CloseRank is
            // called.
            if (doRankUp && !doRankUpDone) // show RankUpDialog
                return;

            // The left button appears only on non-boss, non-event stages, and not in subarea 0 of
            // area 0.
            bool cp = (UserDataCtrl.game_event == null && !UserDataCtrl.isBossStage && 
                (UserDataCtrl.current_area_no > 0 || UserDataCtrl.current_subarea_no > 0)); // Check present
            if (cp && DoSpriteButton(button1, WinPos.x + 320, WinPos.y + addy - 200, 220.0f/sdp, 83.0f/sdp))
            {
                PlayerPrefs.SetInt("MAP_EVENT", 6);
                ServerControl.DisplayLoading(true);
                Application.LoadLevel("Title");
            }

            // DoSpriteButton stays true while the mouse is held, so endProc limits the exit to one
            // pass.
            if (DoSpriteButton(button2, WinPos.x + 100, WinPos.y + addy - 200, 220.0f/sdp, 83.0f/sdp) && !endProc)
            {
                endProc = true;
                // On the latest boss stage of subarea 2, the exit goes to the Story scene, stores
                // the page to return to, and adds a stage item for the area.
                if (UserDataCtrl.isBossStage && UserDataCtrl.isLatestStage && UserDataCtrl.current_subarea_no == 2)
                {
                    // go to gotopage
                    PlayerPrefs.SetString("SVAR_gotopage", "Title");
                    endScene = "Story";
                    MouseInventory.inst.AddStageMouse(UserDataCtrl.current_area_no);
                }
                else
                {
                    endScene = "Title";
                }

                // cp2 marks the clears after which a review prompt may appear: daily boss clears
                // beyond subarea 0, and the latest stage at area 0, subarea 1, stage 0.
                bool cp2 = false;
                // review_send is -1 for never and int.MaxValue for already sent. Any other value
                // is the last cleared stage index stored by SendReviewLater.
                int svRev = UserDataCtrl.review_send;
                if (UserDataCtrl.game_event != null)
                {
                    // 突発のイベントを入手済みにする
                    UserDataCtrl.AddEventCleared(UserDataCtrl.game_event.id, UserDataCtrl.game_event.level);
                    PlayerPrefs.SetInt("MAP_EVENT", 5); // 突発クリア時の演出
                }
                else if (UserDataCtrl.isBossStage && UserDataCtrl.FreeCheeseCanGet(UserDataCtrl.current_subarea, false))
                {
                    // 日替わりボス討伐
                    PlayerPrefs.SetInt("MAP_EVENT", 1);
                    if (UserDataCtrl.current_subarea_no > 0)
                    {
                        cp2 = true;
                    }
                }
                else
                {
                    if (UserDataCtrl.isLatestStage && UserDataCtrl.current_area_no == 0 && UserDataCtrl.current_subarea_no == 1 && UserDataCtrl.current_stage == 0)
                    {
                        cp2 = true; //-- 初ボス撃破!
                    }
                    PlayerPrefs.SetInt("MAP_EVENT", 2); // 通常クリア時の演出
                }
                if (cp2 && svRev != -1 && svRev != int.MaxValue)
                {
                    int last = UserDataCtrl.getLastClearedStageIndex();
                    // The prompt only returns once more stages have been cleared since the player
                    // chose later.
                    if (last > svRev)
                    {
                        CommonDialog cm = CommonDialog.CreateDialog(547f, 518f);
                        cm.Set3Buttons(
                                      Resources.Load("GUIs/title/buttons/send_review") as Texture2D,
                                      Resources.Load("GUIs/title/buttons/later") as Texture2D,
                                      Resources.Load("GUIs/title/buttons/never") as Texture2D,
                                      15,
                                      "SendReview", "SendReviewLater", "SendReviewNever"
                                      );
                        cm.deleg = base.gameObject;
                        cm.SetMessage(Resources.Load("GUIs/title/txt/ask_review") as Texture2D, true);
                        // Returns without loading. The chosen dialog button calls one of the
                        // SendReview methods, which loads endScene.
                        return;
                    }
                }
                ServerControl.DisplayLoading(true);
                Application.LoadLevel( endScene );
            }
        }
    }

    /// <summary>
    /// Advances the timers, eases the panel in, and steps the EXP and coin counters by one
    /// increment per fixed step.
    /// </summary>
    void FixedUpdate()
    {
        if (timer < CountTime)
        {
            timer += Time.deltaTime;
        }

        if (movetime <= 1.0f)
        {
            // Eases toward 1.1 so that movetime passes 1 in finite time. Each step adds 5*dt of
            // the remaining gap, so with dt 0.02 the first step moves from 0 to 0.11.
            movetime += (1.1f - movetime) * 5.0f * Time.deltaTime;
            if (movetime > 1.0f)
            {
                // The tips panel is created once, at the end of the slide-in.
                if( gtips == null ){
                    gtips = GameTips.CreateTips(625.0f);
                }
                movetime = 1.0f;
            }
        }
        // movetime 0 puts the panel at y 960 and movetime 1 puts it at y 0.
        WinPos = Vector2.Lerp(new Vector2(0, 960), new Vector2(0, 0), movetime);

        if (congratStep == 1)
        {
            // Adds 200 per step. The else branch then snaps to the exact EXP and moves on to the
            // coin count.
            if (EXPDraw < EXP)
                EXPDraw += 200;
            else
            {
                EXPDraw = EXP;
                congratStep++;
                timer = 0.0f;
            }
        }

        if (congratStep == 2)
        {
            if (CoinDraw < CoinGet)
            {
                // Coins rise by 2 per step and are clamped, so an odd total such as 7 shows 6 and
                // then 7.
                CoinDraw += 2;
                if (CoinDraw > CoinGet)
                {
                    CoinDraw = CoinGet;
                }
            }
            else
            {
                CoinDraw = CoinGet;
                congratStep++;
                // do RankUp (sequential)
                if (congratStep==3 && doRankUp)
                {
                    // Entering phase 3 opens the rank-up dialog when needed, with CloseRank as its
                    // callback.
                    doRankUpDone = false;
                    RankUpDialog rd = RankUpDialog.CreateDialog();
                    rd.SetDelg(base.gameObject, "CloseRank");
                }
                timer = 0.0f;
            }
        }
    }

    /// <summary>
    /// Places the sprite and reports true on any frame the left button is held inside its
    /// rectangle. Mouse pixels are multiplied by sdp to compare in layout units, and the size is
    /// multiplied back by sdp because it was passed divided by it.
    /// </summary>
    public bool DoSpriteButton(Sprite spi, float offX, float offY, float sizeX, float sizeY)
    {
        bool dostart = false;
        SetSpriteOffset(spi, offX, offY, sizeX, sizeY);
        if (Input.GetMouseButton(0) &&
                    Input.mousePosition.x * sdp >= offX && Input.mousePosition.x * sdp <= offX + sizeX * sdp &&
                    Input.mousePosition.y * sdp >= offY && Input.mousePosition.y * sdp <= offY + sizeY * sdp)
        {
            dostart = true;
        }

        return dostart;
    }

    // call from rank up dialog
    public void CloseRank()
    {
        // Lets Update continue past the rank-up wait to the buttons.
        doRankUpDone = true;
    }

    public void SendReview()
    {
        // Grants an extra present and marks the review as sent so the prompt never returns. It
        // then opens an external page and continues to endScene.
        UserDataCtrl.AddExtraPresent(PRESENT_XTRA.WEAPON, 4, 1, 3);
        UserDataCtrl.review_send = int.MaxValue;
        Application.OpenURL("https://play.google.com/store/apps/details?id=jp.co.mimerio.android.btc.en");
        ServerControl.DisplayLoading(true);
        Application.LoadLevel(endScene);
    }
    // call from review
    public void SendReviewLater()
    {
        // Stores the current last cleared index so the prompt waits for a later clear.
        UserDataCtrl.review_send = UserDataCtrl.getLastClearedStageIndex();
        ServerControl.DisplayLoading(true);
        Application.LoadLevel(endScene);
    }
    public void SendReviewNever()
    {
        // Setting -1 stops the prompt for good.
        UserDataCtrl.review_send = -1;
        ServerControl.DisplayLoading(true);
        Application.LoadLevel(endScene);
    }
}
