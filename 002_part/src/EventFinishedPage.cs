/*
 * Shows the outcome of claiming an event reward. Start loads textures picked by the event's item
 * type, lays out the dialog, digit and button rects, and asks the server to clear the event. The
 * reply comes back into EventClearResponse, which credits the reward and sets pstate to START, or
 * to NOREMAIN or ERROR. Update then steps pstate through OPEN_DOOR and DROP_FRUIT, where the items
 * fall and bounce while fruitShowIx counts landings, and on to END. In the three final states the
 * OK button either closes the page or, after an error, sends the request again, and input reaches
 * the button only in those states.
 */
using UnityEngine;

public class EventFinishedPage : BodyPage
{
    private const float MESSAGE_DLG_WIDTH = 547.0f;
    private const float MESSAGE_DLG_HEIGHT = 518.0f;
    
    private enum PAGE_STATE
    {
        WAIT_SERVER = 0,
        START,
        OPEN_DOOR,
        DROP_FRUIT,
        END,
        NOREMAIN,
        ERROR,
    }
    /// <summary>
    /// Starts at WAIT_SERVER, the enum's zero value, so nothing but the background and rotating
    /// image is drawn until the server reply arrives.
    /// </summary>
    private PAGE_STATE pstate;
    private int hero_idx = 0; // 유저가 선택한 캐릭터
    /// <summary>
    /// Delay in seconds that START waits before building the items; ani_timer keeps running while
    /// the page waits for the server, so once the reply has taken longer than this, START passes on
    /// its first frame.
    /// </summary>
    private float ani_time = 0.2f;
    private float ani_timer;
    private float right_smoke_timer = 0.5f;
    private float page_scale = 1.0f;
    private float obj_scale = 1.0f;

    private float angle;
    
    // TEXTURES
    private Texture2D base_bg;
    private Texture2D hero_rotation_img;
    private Texture2D miball;
    private Texture2D mishadow;
    private Texture2D miko;
    private Texture2D getlabel;
    private Texture2D shinkalabel;
    private Texture2D message_dlg_bg;
    private Texture2D[] numT;
    private Texture2D toobad;       // 유감이지만,
    private Texture2D noItemTxt;    // 아이템 없습니다.
    private Rect dialogR;
    private Rect shinkaR;
    private Rect getR;
    private Rect noItemTxtR;
    private Rect toobadR;
    private Rect koR;
    private Rect[] numR;
    private Rect[] fruitShad;
    private Rect[] fruitRect;
    private float[] fruitY;
    private float[] fruitRot;
    private float[] fruitSpd;
    private int[] fruitDone;
    private string[] heroinfo;
    
    // 가능한 최대 떨어지는 숫자.  실제 선택된 갯수는 server->UserDataCtrl로 수신됨.
    public int numFruit = 5;
    /// <summary>
    /// F_MAX caps the fall speed and F_ACC is added to the speed once per Update, so both are
    /// per-frame values in the units of fruitY; F_MIN, the floor the items bounce on, is set in
    /// Start to ht - 330.
    /// </summary>
    private float F_MAX = 20;
    private float F_ACC = 0.5f;
    private float F_MIN;
    private float FRUIT_WIDTH = 70;
    
    // 스크린에 한꺼번에 표시되지 않도록 숫자가 많을 경우(6개 이상) 타이밍을 작게 조절함.
    private float dropTime;
    /// <summary>
    /// Item i starts falling once dropTime reaches i * dropIntv, so item 4 starts at 1.2 s; Start
    /// lowers the interval to 0.05 when numFruit is above 5.
    /// </summary>
    private float dropIntv = 0.3f;// drop frutis
    private int fruitIx;
    /// <summary>
    /// fruitDone holds each item's phase: even values fall and odd values rise. An item that lands
    /// while at BOUND_MAX is set to BOUND_MAX + 1 and stops, so with 4 it falls three times and
    /// bounces twice.
    /// </summary>
    private int BOUND_MAX = 4; // 1 drop + 1 up
    /// <summary>
    /// Counts items that have touched the floor at least once; draw shows it as the two-digit
    /// counter.
    /// </summary>
    private int fruitShowIx;
    
    // close button
    private AniButton close_page_btn;
    private AniButton retry_btn; // 이벤트 획드 실패시 재시도 버튼
    
    
    // Use this for initialization
	private void Start ()
    {
        init();
        // heroinfo is filled only when the event carries hero text; the HERO_GIFT branches read
        // its first entry as the hero name and its second as the level.
        if (UserDataCtrl.game_event.hero != null && UserDataCtrl.game_event.hero.Length > 0) {
            heroinfo = UserDataCtrl.game_event.hero.Split(",".ToCharArray());
        }

        //basic bg
        base_bg = Resources.Load("GUIs/event/bg") as Texture2D;
        
        //Animation
        hero_rotation_img = Resources.Load("GUIs/title/img/hero_rotation") as Texture2D;

        // picture of ko
        miko = Resources.Load("GUIs/event/ko") as Texture2D;
        
        // picture of shadow
        mishadow = Resources.Load("GUIs/event/mishadow") as Texture2D;

        // '획득했습니다' shows in the message window
        getlabel = Resources.Load("GUIs/event/get") as Texture2D;

        // image of item
        switch((SERVER_ITEM)UserDataCtrl.game_event.item_type)
        {
        case SERVER_ITEM.CHEESE_1: // 유적의 공물(치이즈)
            miball = Resources.Load("GUIs/clear/cheese") as Texture2D;
            shinkalabel = Resources.Load("GUIs/clear/text_cheese") as Texture2D;
            break;
        case SERVER_ITEM.ITEM_SUPERHERO_TICKET:
            miball = Resources.Load("GUIs/event/ticket") as Texture2D;
            shinkalabel = Resources.Load("GUIs/event/getsphero") as Texture2D;
            FRUIT_WIDTH = 120;
            break;
        case SERVER_ITEM.ITEM_EXP:
            miball = Resources.Load("GUIs/ItemData/ItemIcon/Exp10k") as Texture2D;
            shinkalabel = Resources.Load("GUIs/event/getexp") as Texture2D;
            FRUIT_WIDTH = 120;
            break;
        case SERVER_ITEM.HERO_GIFT:
            miball = Resources.Load("GUIs/MouseData/HeroIcons/" + heroinfo[0]) as Texture2D;
            shinkalabel = Resources.Load("GUIs/event/special") as Texture2D;
            FRUIT_WIDTH = 120;
            break;
        default: // 신카미
            miball = Resources.Load("GUIs/event/miball") as Texture2D;
            shinkalabel = Resources.Load("GUIs/event/shinkami") as Texture2D;
            break;
            
        }
        
        message_dlg_bg = Resources.Load("GUIs/title/backgrounds/buy_item_dialog_bg") as Texture2D;
                                                                
        // fruit count
        numT = new Texture2D[10];
        for (int i = 0; i < 10; ++i)
        {
            numT[i] = Resources.Load("GUIs/title/numbers/" + i) as Texture2D;
        }
        numR = new Rect[2];
                
        isBusy = true;

		float w = 492.3f;
		float h = 310.8f;
        // The dialog is centred horizontally and lifted 100 units above the vertical centre; the
        // label and counter rects below use the same centre with their own offsets.
        dialogR = fixSize((float)wt/2.0f - w / 2.0f, (float)ht/2.0f - h/2.0f - 100.0f, w, h);

		w = shinkalabel.width*1.25f;
		h = shinkalabel.height*1.25f;
		shinkaR = fixSize((float)wt/2.0f - w / 2.0f, (float)ht/2.0f - h/2.0f - 190.0f, w, h);

		w = getlabel.width*1.25f;
		h = getlabel.height*1.25f;		
        getR = fixSize((float)wt/2.0f - w / 2.0f + 100, (float)ht/2.0f - h / 2.0f - 100.0f, w, h);
		w = numT[0].width*1.5f;
		h = numT[0].height*1.5f;
        // w and h now hold the digit size scaled by 1.5: the tens digit sits three digit widths
        // left of centre, the ones digit two, and koR one, so the three form a row ending at the
        // centre.
        numR[0] = fixSize((float)wt/2.0f - w * 3.0f, (float)ht/2.0f - h/2.0f - 100.0f, w, h);
        numR[1] = fixSize((float)wt/2.0f - w * 2.0f, (float)ht/2.0f - h/2.0f - 100.0f, w, h);
        
        // ko 이미지 위치값
        koR = fixSize((float)wt/2.0f - w * 1.0f, (float)ht/2.0f - h/2.0f - 100.0f, w, h);

		close_page_btn = new AniButton();
		// The button's y uses h, which at this point still holds the digit height, not the
		// dialog's.
		close_page_btn.init(TitleResCtrl.inst.ok_btn, new Rect((wt-181.0f)*0.5f, (float)ht/2.0f - h / 2.0f - 20, 181, 73), sdp);
        isLoading = false;
        F_MIN = ht - 330;// maximum height to drop seed
        
        // The reply handler is named by a string, so renaming EventClearResponse means changing
        // this argument too; the loading indicator stays on until that handler runs.
        StartCoroutine(ServerControl.GetEventClear(UserDataCtrl.game_event.id, gameObject, "EventClearResponse"));
        ServerControl.DisplayLoading(true); // native indicator start
        
        // numFruit is read only here, so a value set after Start keeps the 0.3 s spacing.
        if (numFruit > 5) {
            dropIntv = 0.05f;
        }
	}
    
    /// <summary>
    /// "-1" shows an error text and credits nothing, "0" shows the two no-remaining texts, and "1"
    /// credits the reward and starts the animation. Any other string leaves pstate as it was, so
    /// the page stays without dialog or button.
    /// </summary>
    public void EventClearResponse(string resp)
    {
        float dlg_w = 492.3f;
        float dlg_h = 310.8f;
        
        ServerControl.DisplayLoading(false);
        
        if (resp == "-1") {// 데이터베이스 등이 잘못 되었을 경우
            pstate = PAGE_STATE.ERROR;
            noItemTxt = Resources.Load("GUIs/event/text_event_error") as Texture2D;
            noItemTxtR = fixSize((float)wt/2.0f - noItemTxt.width/2,(float)ht/2.0f - dlg_h/2.0f - 70, 
                noItemTxt.width, noItemTxt.height);
        }
        if (resp == "0") {// 더이상 받을 수 없습니다.
            pstate = PAGE_STATE.NOREMAIN;
            noItemTxt = Resources.Load("GUIs/event/event_noitem_text02") as Texture2D;
            noItemTxtR = fixSize((float)wt/2.0f - noItemTxt.width/2,(float)ht/2.0f - dlg_h/2.0f - 20, 
                noItemTxt.width, noItemTxt.height);
            toobad = Resources.Load("GUIs/event/event_noitem_text01") as Texture2D;
            toobadR = fixSize((float)wt/2.0f - toobad.width/2,(float)ht/2.0f - dlg_h/2.0f - 85, 
                toobad.width, toobad.height);
        }
        if (resp == "1") { // 정상적으로 처리됨.
            switch((SERVER_ITEM)UserDataCtrl.game_event.item_type) // 신카미는 DB와 연계됨. 따로 값을 적용하지 않음. ==> 이벤트 진행 후 Story->results->shinkami_indicator : 강제초기화
            {
            case SERVER_ITEM.CHEESE_1:
                UserDataCtrl.addCheese(UserDataCtrl.game_event.fruit);
                break;
            case SERVER_ITEM.ITEM_SUPERHERO_TICKET:
                UserDataCtrl.addRareTicket(UserDataCtrl.game_event.fruit);
                break;
            case SERVER_ITEM.ITEM_EXP:
                // Experience is credited as a fixed 30000, not taken from game_event.fruit.
                UserDataCtrl.addExp(30000);
                break;
            case SERVER_ITEM.HERO_GIFT:
                // When no hero index is found for the name, nothing is added; int.Parse throws if
                // heroinfo[1] is not a number.
                int hero_ix = CharDataCtrl.inst.getHeroIndexByName(heroinfo[0]);
                if (hero_ix >= 0) {
                    HeroUnit hero = new HeroUnit();
                    hero.data_idx = hero_ix;
                    hero.level = int.Parse(heroinfo[1]);
                    hero.amount = 1;
                    hero.update();
                    HeroInventory.inst.addHero(hero, true);
                }
                break;
            default: // 유적의 공물(치이즈) 이외 시드들 처리
                UserDataCtrl.addSeed(UserDataCtrl.game_event.fruit);
                break;
            }
                    
            // START is set for every item type, including a hero gift that found no hero.
            pstate = PAGE_STATE.START;
        }
    }

    private void Update ()
    {
        ani_timer += Time.deltaTime;
        
        // The background image turns at 110 degrees per second in every state.
        angle += Time.deltaTime * 110.0f;
        
        switch (pstate)
        {
        case PAGE_STATE.WAIT_SERVER:
            break;
        case PAGE_STATE.START:
            if (ani_timer > ani_time)
            {
                pstate = PAGE_STATE.OPEN_DOOR;
                ani_timer = 0.0f;
                
                // create fruit
                fruitRect = new Rect[numFruit];
                fruitShad = new Rect[numFruit];
                fruitY = new float[numFruit];
                fruitRot = new float[numFruit];
                fruitSpd = new float[numFruit];
                fruitDone = new int[numFruit];
                float w = FRUIT_WIDTH;
                // Without randomness each item is centred in its own slot of width wt / numFruit.
                // With wt 960, 5 items and width 70: a = 192, b = 122, and x runs 61, 253, 445,
                // 637, 829.
                float a = wt/numFruit;
                float b = a - w;
                float h = b/2.0f; // initial x
                
                // With more than 5 items the x positions are instead random within a 380-wide band
                // around the screen centre, so items can overlap.
                float cw = 380; // maximum center width. calc as range for Random
                float ch = wt/2.0f - cw/2.0f - w/3.0f; // center within center width
                if (numFruit > 5) {
                    h = Random.Range(ch, ch+cw);
                }
                for (int i = 0; i < numFruit; ++i)
                {
                    // Each item starts above the top edge at y = -(w + b), which is -192 in the
                    // example above.
                    fruitY[i] = -(w + b);// initial y point for drop
                    fruitRot[i] = 0.0f;
                    fruitSpd[i] = 0.0f;
                    fruitDone[i] = 0;
                    
                    fruitRect[i] = fixSize(h, fruitY[i], w, w);
                    // Shadows stay fixed on the line at ht - 300 while the items move.
                    fruitShad[i] = fixSize(h, ht-300, w, w);
                    if (numFruit > 5) {
                        h = Random.Range(ch, ch+cw);
                    } else {
                        h += b + w;
                    }
                }
            }
            break;
        case PAGE_STATE.OPEN_DOOR:
            if (ani_timer >= 0.2f)
            {
                ani_timer = 0.0f;
                pstate = PAGE_STATE.DROP_FRUIT;
                dropTime = 0f;
            }
            break;
        case PAGE_STATE.DROP_FRUIT:
            {
                // fruitIx counts items that have made their last landing; once all have, the page
                // goes to END and the button appears.
                if (fruitIx >= numFruit) {
                    pstate = PAGE_STATE.END;
                    break;
                }
                // apply to show every 0.3 seconds each fruits
                dropTime += Time.deltaTime;
                for (int i = 0; i < numFruit; ++i)
                {
                    // Items whose start time has not come yet are skipped and stay above the
                    // screen.
                    if (dropTime < i*dropIntv) {
                        continue;
                    }
                        
                    if (fruitDone[i] > BOUND_MAX)
                    {
                        continue;
                    }
                    if (fruitDone[i] % 2 == 0)
                    {
                        // On reaching F_MIN a falling item is clamped to the floor and its speed
                        // is reversed at 40 %, so hitting at 20 sends it back up at -8; the first
                        // landing also raises the counter.
                        if (fruitY[i] >= F_MIN)
                        {
                            if (fruitDone[i] < BOUND_MAX)
                            {
                                fruitDone[i]++;
                                fruitY[i] = F_MIN;
                                fruitRect[i].y = fruitY[i] / sdp;
                                fruitSpd[i] = -fruitSpd[i]*0.4f;
                                    
                                if (fruitDone[i] == 1) {
                                    fruitShowIx++;
                                }
                            }
                            else
                            {
                                fruitDone[i] = BOUND_MAX + 1;
                                fruitY[i] = F_MIN;
                                fruitRect[i].y = fruitY[i] / sdp;
                                fruitIx++;
                            }
                        }
                        else
                        {
                            // Still falling: the item spins 1 to 3 degrees, since the int
                            // Random.Range excludes its upper bound, and speeds up by F_ACC until
                            // F_MAX.
                            fruitRot[i] += Random.Range(1, 4);
                            if (fruitSpd[i] < F_MAX)
                                fruitSpd[i] += F_ACC;
                            fruitY[i] += fruitSpd[i];
                            fruitRect[i].y = fruitY[i] / sdp;
                        }
                    }
                    else
                    {
                        // Rising: the negative speed grows by F_ACC each frame, and once it
                        // reaches zero the item is at its peak and the phase turns back to
                        // falling.
                        if (fruitSpd[i] >= 0.0f)
                        {
                            ++fruitDone[i];
                        }
                        else
                        {
                            fruitRot[i] += Random.Range(3, 7);
                            fruitSpd[i] += F_ACC;
                            fruitY[i] += fruitSpd[i];
                            fruitRect[i].y = fruitY[i] / sdp;
                        }
                    }
                }
            }
            break;
        case PAGE_STATE.END:
        case PAGE_STATE.NOREMAIN:
        case PAGE_STATE.ERROR:
            close_page_btn.process();
                    
            if (close_page_btn.isClick)
            {
                // After an error the button sends the same request again; going back to
                // WAIT_SERVER hides the button and stops its input until the reply arrives.
                if (pstate == PAGE_STATE.ERROR) {
                    pstate = PAGE_STATE.WAIT_SERVER;
                    StartCoroutine(ServerControl.GetEventClear(
                        UserDataCtrl.game_event.id, gameObject, "EventClearResponse"));
                    ServerControl.DisplayLoading(true); // native indicator start
                } else {
                    TitleSceneCtrl.inst.backPage();
                    close_page_btn.isClick = false;
                }
            }
            break;
        }
        
        // Mobile builds pass each touch to the button; other platforms emulate a single touch with
        // the left mouse button.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.Android)
        {
            // touch input handling
            int touchCount = Input.touchCount;
            if (touchCount > 0)
            {
                for (int i = 0; i < touchCount; ++i)
                {
                    Touch touch = Input.GetTouch(i);
                    Vector2 tp = touch.position;
                    doTouchSelect(tp, touch.phase);
                }
            }
        }
        else
        {
            // FOR DEBUGGIN TOUCH EVENT
            bool touchDown = Input.GetMouseButtonDown(0);
            if (Input.GetMouseButtonUp(0))
            {
                Vector2 tp = Input.mousePosition;
                doTouchSelect(tp, TouchPhase.Ended);
            }
            else if (Input.GetMouseButton(0))
            {
                Vector2 tp = Input.mousePosition;
                doTouchSelect(tp, touchDown ? TouchPhase.Began : TouchPhase.Moved);
            }
         }
	}

    
    /// <summary>
    /// Only the close button takes input, and only in the states where it is drawn.
    /// </summary>
    private void doTouchSelect(Vector2 touch, TouchPhase phase)
    {
        if (pstate == PAGE_STATE.END || pstate == PAGE_STATE.NOREMAIN ||
                pstate == PAGE_STATE.ERROR) {
            close_page_btn.doTouchSelect(touch, phase);
        }
    }
    
    void OnDestroy()
    {
        ServerControl.CloseEvent();
    }
    
    public override void draw(float alpha)
    {
        GUI.color = Color.white;
        // The background is drawn at full opacity; alpha applies only from the rotating image on.
        GUI.DrawTexture(fixSize(0,0,wt,ht-100), base_bg);
                
        GUI.color = new Color(1,1,1, alpha);
        // An image far larger than the screen is rotated by angle about its own centre; resetting
        // GUI.matrix keeps the rotation out of later draws.
        Rect prefab_spirit = fixSize(-380,-420,1400,1800);
        GUIUtility.RotateAroundPivot(angle, prefab_spirit.center);
        GUI.DrawTexture(prefab_spirit, hero_rotation_img);
        GUI.matrix = Matrix4x4.identity;

        switch (pstate)
        {
        case PAGE_STATE.WAIT_SERVER:
            break;
        case PAGE_STATE.ERROR:
            GUI.DrawTexture(dialogR, message_dlg_bg);
            GUI.DrawTexture(noItemTxtR, noItemTxt);
            close_page_btn.draw();
            break;
        case PAGE_STATE.NOREMAIN:
            GUI.DrawTexture(dialogR, message_dlg_bg);
            GUI.DrawTexture(noItemTxtR, noItemTxt);
            GUI.DrawTexture(toobadR, toobad);
            close_page_btn.draw();
            break;
        // START, OPEN_DOOR, DROP_FRUIT and END show the reward dialog with the counter, and only
        // END adds the button.
        default:
            GUI.DrawTexture(dialogR, message_dlg_bg);
			GUI.DrawTexture(shinkaR, shinkalabel);
			GUI.DrawTexture(getR, getlabel);
            GUI.DrawTexture(koR, miko);
            // The counter is drawn as two digits: 7 draws 0 and 7, 12 draws 1 and 2, and values
            // from 100 up show only their last two digits.
            GUI.DrawTexture(numR[0], numT[(fruitShowIx / 10) % 10]);
            GUI.DrawTexture(numR[1], numT[fruitShowIx % 10]);
            
            if (pstate == PAGE_STATE.END) {
                close_page_btn.draw();
            }
            break;
        }
        
        // By enum order this covers OPEN_DOOR, DROP_FRUIT and END, the states in which the item
        // arrays exist, since they are built when START ends.
        if (pstate >= PAGE_STATE.OPEN_DOOR && pstate < PAGE_STATE.NOREMAIN)
        {
            for (int i = 0; i < numFruit; ++i)
            {
                GUI.DrawTexture(fruitShad[i], mishadow);
                // Each item turns about its own centre by its accumulated fruitRot, and the matrix
                // is reset before the next shadow is drawn.
                GUIUtility.RotateAroundPivot(fruitRot[i], fruitRect[i].center);
                GUI.DrawTexture(fruitRect[i], miball);
                GUI.matrix = Matrix4x4.identity;
            }
        }
        
	}
}
