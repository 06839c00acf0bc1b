/*
 * Runs the gacha page: it shows coin and cheese totals and three draw buttons (single and multi
 * paid in coins, premium paid by a rare ticket or cheese) inside a vertically scrollable region.
 * Start loads textures, caches the counts as digit lists, places the buttons and sizes the scroll
 * viewport. Update advances the buttons, runs the red cost flash, and on a click either spends the
 * cost and switches page or plays a sound and opens a CommonDialog. The dialog calls back into
 * GoItemShop, GoSellHero, GoShopNo or GoShopYes, each of which clears isDialog. Input goes through
 * doTouchSelect, which moves dialog_y; draw uses that same offset to place the content and
 * scrollbar thumb.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGachaPage : BodyPage {

    /// <summary>
    /// Single and multi draws are paid in coins; the premium draw is paid in cheese when no rare
    /// ticket is left.
    /// </summary>
    public const int SINGLE_GACHA_COST = 350;
    public const int MULTI_GACHA_COST  = 1000;
    public const int PREM_GACHA_COST   = 100;

    /// <summary>
    /// The red flash lasts ANI_NUM_TIME and toggles every SWAP_COLOR_TIME, so 0.5 / 0.08 gives
    /// about six colour swaps before it resets.
    /// </summary>
    const float ANI_NUM_TIME    = 0.5f;
    const float SWAP_COLOR_TIME = 0.08f;
 
    /// <summary>
    /// Digit lists for drawNumber are built once in Start, so coins and cheese show the values from
    /// when the page opened.
    /// </summary>
    List<int> coins;
    List<int> single_gacha_cost;
    List<int> multi_gacha_cost;
    List<int> prem_gacha_cost;
    List<int> rare_ticket_n;
    List<int> cheese;
    List<int> hero_count;
    List<int> hero_box_max;

    AniButton sg_btn;
    AniButton mg_btn;
    AniButton pm_btn;

    Texture2D  total_coin_bg;
    Texture2D  single_gacha_btn;
    Texture2D  multi_gacha_btn;
    Texture2D  prem_gacha_btn;
    Texture2D  single_gacha_bg;
    Texture2D  multi_gacha_bg;
    Texture2D  prem_gacha_bg;
    Texture2D  cheese_balloon;
    Texture2D  free_10_lab;
    Texture2D  total_cheese_bg;
    Texture2D  free_lab_label;

    /// <summary>
    /// total_hero and max_hero set the capacity check: a single or premium draw needs one free
    /// slot, a multi draw needs three.
    /// </summary>
    int    total_hero;
    int    rare_ticket_count;
    /// <summary>
    /// Which flash is active: 0 none, 1 single cost, 2 multi cost, 3 premium cost, 4 hero box full;
    /// draw only reddens for 1 to 3.
    /// </summary>
    int    animateNumber;
    int    max_hero = 15;

    float  ani_num_timer;
    float  swap_color_timer;
    bool   animateRed = true;
    /// <summary>
    /// True when a free single draw may be used instead of spending coins.
    /// </summary>
    bool   canDoFree;
    /// <summary>
    /// Chooses the no-cheese or no-coin message and whether GoShopYes opens the cheese shop or the
    /// item shop.
    /// </summary>
    bool   needCheese;
    /// <summary>
    /// Selects the three-button box-full dialog instead of the two-button shop dialog.
    /// </summary>
    bool   heroBoxFull;

    //ダイアログ
    Texture2D scrollview_bg;
    Texture2D scrollview_btn;
    Rect dialog_rect;
    Rect itm_dialog_rect;
    Rect scrollview_bg_rect;
    Rect scrollview_btn_rect;
	/// <summary>
	/// Drag multiplier: 1 when dragging the content, -1/scrollview_btn_scale when dragging the
	/// scrollbar thumb.
	/// </summary>
	float scroll = 1;
	float scrollview_btn_scale;
	float max_y   = 1200;
    /// <summary>
    /// dialog_y is the content's vertical offset: 0 at the top, down to max_dialog_y when scrolled
    /// to the bottom.
    /// </summary>
    float dialog_y;
    float max_dialog_y;

    /// <summary>
    /// isHold and last_y track a drag from Began through Moved until Ended.
    /// </summary>
    bool isHold;
    float last_y;
    /// <summary>
    /// Set while a shop dialog is open; Update then stops flashing, click handling and touch input.
    /// </summary>
    bool isDialog;

    /// <summary>
    /// Subtracted from every content y, so the first section authored at y 200 lands at 0 in the
    /// scrolled content.
    /// </summary>
    int ystart = 200;

    //------------------------------------------------------------------
	void Start () {

        MAX_GROUP = 7;
        init();
        rare_ticket_count = UserDataCtrl.getRareTicketCount();
        // Cached copy that Update decrements on use, so the ticket display stays correct without
        // reloading.
        rare_ticket_n = calDigit(rare_ticket_count);

		total_coin_bg    = Resources.Load("GUIs/title/backgrounds/total_coin_bg")       as Texture2D;
        single_gacha_btn = Resources.Load("GUIs/title/buttons/single_gacha_btn")        as Texture2D;
        multi_gacha_btn  = Resources.Load("GUIs/title/buttons/multi_gacha_btn")         as Texture2D;
        multi_gacha_bg   = Resources.Load("GUIs/title/backgrounds/multi_gacha_bg")      as Texture2D;
        single_gacha_bg  = Resources.Load("GUIs/title/backgrounds/single_gacha_bg")     as Texture2D;
        free_lab_label   = Resources.Load("GUIs/title/txt/free_lab_label")              as Texture2D;
        prem_gacha_btn   = Resources.Load("GUIs/title/buttons/premium_gacha_btn")       as Texture2D;
        prem_gacha_bg    = Resources.Load("GUIs/title/backgrounds/premium_gacha_bg")     as Texture2D;
        // The ticket balloon is only needed while tickets remain; draw uses it only under the same
        // condition, and the count only goes down.
        if(rare_ticket_count > 0){
            cheese_balloon   = Resources.Load("GUIs/title/txt/super_ticket")           as Texture2D;
        }

        total_cheese_bg  = Resources.Load("GUIs/title/backgrounds/total_cheese_bg")     as Texture2D;

        // The free-multi icon is loaded only while the free multi draw is unused, and draw only
        // uses it in that state.
        if(UserDataCtrl.free_10lab == 0){
            free_10_lab      = Resources.Load("GUIs/tutorial/tutorial_Freelab_icon")    as Texture2D;
        }

		coins = calDigit(UserDataCtrl.getCoins());

		single_gacha_cost = calDigit(SINGLE_GACHA_COST);
		multi_gacha_cost  = calDigit(MULTI_GACHA_COST);
		prem_gacha_cost   = calDigit(PREM_GACHA_COST);

		sg_btn = new AniButton();
		mg_btn = new AniButton();
		pm_btn = new AniButton();

		// Buttons sit 200 units apart (y 55, 255, 455 after ystart), matching their backgrounds at
		// 0, 200 and 400.
		sg_btn.init(single_gacha_btn, new Rect(365, 255-ystart, 219, 100), sdp);
		mg_btn.init(multi_gacha_btn,  new Rect(365, 455-ystart, 219, 100), sdp);
		pm_btn.init(prem_gacha_btn,   new Rect(365, 655-ystart, 219, 100), sdp);

        isLoading = false;

        //フリー10連処理
        int free = UserDataCtrl.GetFreeLab();
        // A free single draw needs GetFreeLab to return 1 and the tutorial to be past phase 7.
        canDoFree = (free == 1 && UserDataCtrl.tutorialPhase > 7);

      //ダイアログ
        max_y = (580);
        // Viewport for the scrolling content, 240 from the top and ht-360 tall; itm_dialog_rect is
        // the full content, max_y high.
        dialog_rect         = fixSize(5, 240, 610, ht-230-130);
        itm_dialog_rect     = fixSize(0, 0, 620, max_y);
        scrollview_bg_rect  = fixSize(620, 240, 20, ht-230-130);
        // Ratio of viewport height to content height, e.g. 400/580 ≈ 0.69, so moving the thumb 10
        // px scrolls the content about 14.5 px.
        scrollview_btn_scale = dialog_rect.height/itm_dialog_rect.height;
        scrollview_btn_rect = fixSize(620, 240, 20, 89);

        scrollview_bg       = Resources.Load("GUIs/title/backgrounds/scrollview_bg")    as Texture2D;
        scrollview_btn      = Resources.Load("GUIs/title/buttons/scrollview_btn")       as Texture2D;
         
        // Negative when the content is taller than the viewport, and every division by it is
        // guarded by that condition.
        max_dialog_y    = (dialog_rect.height - itm_dialog_rect.height);
        cheese = calDigit(UserDataCtrl.getCheese());

        total_hero = HeroInventory.inst.getTotalHeroPerUnit();
        max_hero = UserDataCtrl.getHeroBoxMax();
        hero_count = calDigit(total_hero);
        hero_box_max = calDigit(max_hero);
        hero_count.Insert(0, 10);
    }
    //------------------------------------------------------------------
    void Update(){
         
        // Buttons keep processing even while a dialog is open, so their animation continues.
        sg_btn.process(0f);
        mg_btn.process(0f);
        pm_btn.process(0f);
 
        if(isDialog) return;

        // Example: after a failed click, animateRed toggles each 0.08 s, and at 0.5 s everything
        // resets with the colour left normal.
        if(animateNumber > 0){
            ani_num_timer += Time.deltaTime;
            swap_color_timer += Time.deltaTime;
            if(swap_color_timer >= SWAP_COLOR_TIME){
                animateRed = !animateRed;
                swap_color_timer = 0f;
            }
            if(ani_num_timer >= ANI_NUM_TIME){
                animateRed = true;
                swap_color_timer = 0f;
                animateNumber = 0;
                ani_num_timer = 0f;
            }
        }

        // During tutorial phase 7 only the multi button responds; single and premium clicks are
        // ignored then.
        if(sg_btn.isClick && UserDataCtrl.tutorialPhase != 7) {

                // A free draw passes the coin check, but the hero box must still have room; the
                // free use is consumed through UpdateFreeLab instead of spending coins.
                if(UserDataCtrl.getCoins() >= SINGLE_GACHA_COST || canDoFree){
                    if(total_hero + 1 <= max_hero){
                        if(!canDoFree){
                            UserDataCtrl.addCoins(-SINGLE_GACHA_COST);
                        } else {
                            UserDataCtrl.UpdateFreeLab();
                        }
                        SingleGachaPage.gachaType = 0;
                        TitleSceneCtrl.inst.changePage(PAGE_INDEX.SINGLE_GACHA);
                    }else{
                        // The animateNumber check keeps repeat clicks during the same flash from
                        // playing the sound and opening another dialog.
                        if(animateNumber != 1){
                            csound.SeReq(csound.SE_COINS_NOT_ENOUGH);
                            needCheese = false;

                            if(total_hero + 1 > max_hero){
                                heroBoxFull = true;
                                animateNumber = 4;
                            } else {
                                heroBoxFull = false;
                                animateNumber = 1;
                            }
                            ShowShopDialog();
                        }
                    }
                }else{
                    // Coins are short here, but a full box still takes priority: with total_hero
                    // 15 and max_hero 15, the box-full dialog opens instead of the shop one.
                    if(animateNumber != 1){
                        csound.SeReq(csound.SE_COINS_NOT_ENOUGH);
                        needCheese = false;
                        if(total_hero + 1 > max_hero){
                            heroBoxFull = true;
                            animateNumber = 4;
                        } else {
                            heroBoxFull = false;
                            animateNumber = 1;
                        }
                        ShowShopDialog();
                    }
                }
                sg_btn.isClick = false;

		}else if(mg_btn.isClick){
			    // free_10lab == 0 means the free multi draw is still available; using it sets the
			    // flag to 1 instead of spending coins.
			    if(UserDataCtrl.getCoins() >= MULTI_GACHA_COST || UserDataCtrl.free_10lab == 0){
				    if(total_hero + 3 <= max_hero){
                        if(UserDataCtrl.free_10lab != 0){
						    UserDataCtrl.addCoins(-MULTI_GACHA_COST);
                        } else {
                            UserDataCtrl.free_10lab = 1;
                        }
				        TitleSceneCtrl.inst.changePage(PAGE_INDEX.MULTI_GACHA);
                        // In tutorial phase 7 the tutorial is told a successful multi draw (1) or
                        // a failed one (7).
                        if(UserDataCtrl.tutorialPhase == 7){
                            TutorialCtrl.OnWorkDone(1);
                        }
                    }else{
                        if(animateNumber != 2){
                            csound.SeReq(csound.SE_COINS_NOT_ENOUGH);
                            if(total_hero + 3 > max_hero){
                                heroBoxFull = true;
                                animateNumber = 4;
                            } else {
                                heroBoxFull = false;
                                animateNumber = 2;
                            }
                            needCheese = false;
                            ShowShopDialog();
                        }
                        if(UserDataCtrl.tutorialPhase == 7){
                            TutorialCtrl.OnWorkDone(7);
                        }
                    }
			    }else{
                    if(animateNumber != 2){
                        csound.SeReq(csound.SE_COINS_NOT_ENOUGH);
                        if(total_hero + 3 > max_hero){
                            heroBoxFull = true;
                            animateNumber = 4;
                        } else {
                            heroBoxFull = false;
                            animateNumber = 2;
                        }
                        needCheese = false;
                        ShowShopDialog();
                    }
                    if(UserDataCtrl.tutorialPhase == 7){
                        TutorialCtrl.OnWorkDone(7);
                    }
			    }
                mg_btn.isClick = false;

		}else if(pm_btn.isClick && UserDataCtrl.tutorialPhase != 7){
			    // A rare ticket is spent before cheese, and the local count drops with it so the
			    // balloon and count update.
			    if(rare_ticket_count > 0 || UserDataCtrl.getCheese() >= PREM_GACHA_COST){
				    if(total_hero + 1 <= max_hero){
                        if(rare_ticket_count > 0){
                            UserDataCtrl.addRareTicket(-1);
                            rare_ticket_count--;
                        }else{
						    UserDataCtrl.addCheese(-PREM_GACHA_COST);
                        }
                        SingleGachaPage.gachaType = 1;
				        TitleSceneCtrl.inst.changePage(PAGE_INDEX.SINGLE_GACHA);
                    }else{
                        if(animateNumber != 3){
                            csound.SeReq(csound.SE_COINS_NOT_ENOUGH);
    
                            if(total_hero + 1 > max_hero){
                                heroBoxFull = true;
                                animateNumber = 4;
                            } else {
                                heroBoxFull = false;
                                animateNumber = 3;
                            }
                            // Premium draws cost cheese, so the dialog shows the no-cheese text
                            // and Yes leads to the cheese shop.
                            needCheese = true;
                            ShowShopDialog();
                        }
                    }
			    }else{
                    if(animateNumber != 3){
                        csound.SeReq(csound.SE_COINS_NOT_ENOUGH);

                        if(total_hero + 1 > max_hero){
                            heroBoxFull = true;
                            animateNumber = 4;
                        } else {
                            heroBoxFull = false;
                            animateNumber = 3;
                        }
                        needCheese = true;
                        ShowShopDialog();
                    }
			    }
                pm_btn.isClick = false;
		}
        //------------------------------------------------------------------------------
        // Touch Ctrl
        //-------------------------------------------------------------------------------

        if(Application.platform == RuntimePlatform.IPhonePlayer ||
	       Application.platform == RuntimePlatform.Android){

		    int fingerCount = Input.touchCount;

		    if(fingerCount > 0){
			    for (int i = 0; i < fingerCount; i++){
				    Touch touch = Input.GetTouch(i);
				    Vector2 pos = touch.position;
				    doTouchSelect(pos, touch.phase);
			    }
		    }
	    }else {

		    bool isDw = Input.GetMouseButtonDown(0);
		    if(Input.GetMouseButtonUp(0)){
			    Vector2 pos = Input.mousePosition;
			    doTouchSelect(pos, TouchPhase.Ended);

		    }else if(Input.GetMouseButton(0)){
			    Vector2 pos = Input.mousePosition;
			    doTouchSelect(pos, isDw?TouchPhase.Began:TouchPhase.Moved);
		    }
        }
    
    }
    //------------------------------------------------------------------
    void ShowShopDialog(){
        isDialog = true;
        // Button callbacks are given as method names, and deleg points at this page's gameObject,
        // so the names must match the public methods below.
        CommonDialog dialog = CommonDialog.CreateDialog(547f, 518f);
        Texture2D text2D = null;
        if(heroBoxFull){
            // Box-full dialog: extend leads to the item shop, sell to the hero sale page, and the
            // third button only closes.
            dialog.Set3Buttons2(Resources.Load("GUIs/title/buttons/extend_btn") as Texture2D,
                                Resources.Load("GUIs/title/buttons/sell_btn") as Texture2D,
                                Resources.Load("GUIs/title/buttons/yameru_btn") as Texture2D,
                                3, 
                                "GoItemShop", "GoSellHero", "GoShopNo");
            text2D = Resources.Load("GUIs/title/txt/box_full_text") as Texture2D;
        }else{
            dialog.Set2Buttons(Resources.Load("GUIs/title/buttons/cancel_btn") as Texture2D,
                               Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D,
                               30, "GoShopNo", "GoShopYes");
            text2D = Resources.Load(needCheese?"GUIs/title/txt/lab_no_cheese":"GUIs/title/txt/lab_no_coin") as Texture2D;
        }
        dialog.SetMessage(text2D, false);
        dialog.deleg = this.gameObject;
    }
    //------------------------------------------------------------------
    public void GoItemShop(){
        isDialog = false;
        PAGE_INDEX pi = PAGE_INDEX.ITEM_SHOP;
        TitleSceneCtrl.inst.setBackPage(pi, PAGE_INDEX.GACHA);
        TitleSceneCtrl.inst.changePage(pi);
    }
    //------------------------------------------------------------------
    public void GoSellHero(){
        // Same as GoItemShop but opens the hero sale page so slots can be freed.
        isDialog = false;
        PAGE_INDEX pi = PAGE_INDEX.SELL_HERO;
        TitleSceneCtrl.inst.setBackPage(pi, PAGE_INDEX.GACHA);
        TitleSceneCtrl.inst.changePage(pi);
    }
    //------------------------------------------------------------------
    public void GoShopNo(){
        // Only clears isDialog, which resumes flashing, clicks and touch handling in Update.
        isDialog = false;
    }
    //------------------------------------------------------------------
    public void GoShopYes(){
        isDialog = false;
        PAGE_INDEX pi = PAGE_INDEX.CHEESE_SHOP;
        // needCheese, set by the failing button, decides between the cheese shop and the item
        // shop.
        pi = (needCheese ?PAGE_INDEX.CHEESE_SHOP:PAGE_INDEX.ITEM_SHOP);
        TitleSceneCtrl.inst.setBackPage(pi, PAGE_INDEX.GACHA);
        TitleSceneCtrl.inst.changePage(pi);
    }
    //------------------------------------------------------------------
    bool hitTest(Rect rec, Vector2 pos){
		bool res = false;
		if(pos.x >= rec.x && pos.x <= rec.x + rec.width
		   && pos.y >= Screen.height - (rec.y + rec.height)
		   && pos.y <= Screen.height - rec.y){
		   res = true;
		}
		return res;
	}
    //---------------------------------------------------------------------
    void doTouchSelect(Vector2 touch, TouchPhase phase){
		// Touches near the bottom edge, below 122/sdp in screen y, are ignored entirely and reach
		// neither the scrolling nor the buttons.
		if(touch.y < 0 + 122f/sdp){
			return;
		}

        // Scrolling only applies when the content is taller than the viewport.
        if(itm_dialog_rect.height > dialog_rect.height){
            switch(phase){
		    case TouchPhase.Began:
                Rect scb = scrollview_btn_rect;
                // The thumb position follows dialog_y/max_dialog_y from 0 to 1, e.g. halfway when
                // dialog_y is max_dialog_y/2, the same formula draw uses.
                scb.y = scrollview_bg_rect.y + (scrollview_bg_rect.height-scrollview_btn_rect.height) * (dialog_y/max_dialog_y) ;
                if(hitTest(scb, touch)){
                    last_y = touch.y;
                    isHold = true;
                    scroll = -1/scrollview_btn_scale;
                }else if(hitTest(dialog_rect, touch)){
                    last_y = touch.y;
                    isHold = true;
                    scroll = 1;
                }
                break;

		    case TouchPhase.Moved:
                if(isHold && UserDataCtrl.tutorialPhase != 7){
                    // Screen y grows upward, so dragging the content up makes dialog_y more
                    // negative, and dragging the thumb down does too because of the negative
                    // multiplier.
                    dialog_y += (last_y - touch.y) * scroll;

                    last_y = touch.y;
                    // Clamp to the top, or to -(content - viewport); with content 580 and viewport
                    // 400 the range is -180..0.
                    if(dialog_y > 0){
                        dialog_y = 0;
                    }else if( (dialog_y)- dialog_rect.height < -itm_dialog_rect.height ){
                        dialog_y = -(itm_dialog_rect.height - dialog_rect.height + 0);
                    }
                }
                break;

            case TouchPhase.Ended:
                  isHold = false;
                break;
            }
        }

        // Buttons live inside the scrolled groups, so the position is shifted by the viewport top
        // and current offset before it reaches all three buttons.
        Vector2 touchpos = touch;
        touchpos.y = touch.y + dialog_rect.y + dialog_y;
        sg_btn.doTouchSelect(touchpos, phase);
        mg_btn.doTouchSelect(touchpos, phase);
        pm_btn.doTouchSelect(touchpos, phase);
	}
    //------------------------------------------------------------------
    void OnDestroy(){
    }
    //------------------------------------------------------------------
    public override void draw(float alpha) {

		// Every colour reset below reuses alpha so the page fade applies throughout.
		GUI.color = new Color(1f, 1f, 1f, alpha);

		GUI.BeginGroup(grp_rect[0]);

        //total_coin
		GUI.DrawTexture(fixSize(142, 95, 478, 62), total_coin_bg);

		drawNumber(550, 109, 0.78f, coins, 0);
        
        //total_cheese
		GUI.DrawTexture(fixSize(142, 160, 477, 61), total_cheese_bg);
		drawNumber(550, 174, 0.8f, cheese, 0);

		GUI.EndGroup();

        //ダイアログ
        GUI.BeginGroup(dialog_rect);
        // The content rect moves by dialog_y inside the viewport group, which clips whatever
        // scrolls outside it.
        Rect dlg_r = new Rect(itm_dialog_rect.x, itm_dialog_rect.y+dialog_y, itm_dialog_rect.width, itm_dialog_rect.height);

        GUI.BeginGroup(dlg_r);

        GUI.BeginGroup(grp_rect[1]);
		GUI.DrawTexture(fixSize(0, 200-ystart, 609, 170), single_gacha_bg);
        // The button is greyed when it cannot be paid for and no free draw is available; the
        // colour is restored before the cost is drawn.
        if(UserDataCtrl.getCoins() < SINGLE_GACHA_COST && !canDoFree){
            GUI.color = new Color(0.5f, 0.5f, 0.5f, alpha);
        }
        sg_btn.draw();

        if(UserDataCtrl.getCoins() < SINGLE_GACHA_COST && !canDoFree){
            GUI.color = new Color(1f, 1f, 1f, alpha);
        }
        // Red on alternate swaps while the single flash runs; the colour is put back afterward so
        // later drawing is unaffected.
        if(animateNumber == 1 && animateRed){
            GUI.color = Color.red;
        }
        // A free draw shows the free label in place of the coin cost.
        if(canDoFree){
            GUI.DrawTexture(fixSize(355, 210-ystart, free_lab_label.width, free_lab_label.height), free_lab_label);
        } else {
            drawNumber(545, 222-ystart, 0.6f, single_gacha_cost, 0);
        }
        if(animateNumber == 1 && animateRed){
            GUI.color = new Color(1f, 1f, 1f, alpha);
        }

        GUI.EndGroup();

        
        GUI.BeginGroup(grp_rect[3]);
		GUI.DrawTexture(fixSize(0, 400-ystart, 609, 170), multi_gacha_bg);
        // Greyed only when coins are short and the free multi draw is already used.
        if(UserDataCtrl.getCoins() < MULTI_GACHA_COST && UserDataCtrl.free_10lab != 0){
            GUI.color = new Color(0.5f, 0.5f, 0.5f, alpha);
        }
        mg_btn.draw();
        if(UserDataCtrl.getCoins() < MULTI_GACHA_COST){
            GUI.color = new Color(1f, 1f, 1f, alpha);
        }
        if(animateNumber == 2 && animateRed){
            GUI.color = Color.red;
        }
        // The free-multi icon replaces the cost until free_10lab is set.
        if(UserDataCtrl.free_10lab == 0){
            GUI.DrawTexture(fixSize(355, 412-ystart, free_10_lab.width, free_10_lab.height), free_10_lab);
        }else{
            drawNumber(545, 424-ystart, 0.6f, multi_gacha_cost, 0);
        }
        if(animateNumber == 2 && animateRed){
            GUI.color = new Color(1f, 1f, 1f, alpha);
        }
        GUI.EndGroup();

        GUI.BeginGroup(grp_rect[4]);
		GUI.DrawTexture(fixSize(0, 600-ystart, 609, 170), prem_gacha_bg);
        // Greyed only when cheese is short and no ticket remains.
        if(UserDataCtrl.getCheese() < PREM_GACHA_COST && rare_ticket_count <= 0){
            GUI.color = new Color(0.5f, 0.5f, 0.5f, alpha);
        }
        pm_btn.draw();
        if(UserDataCtrl.getCheese() < PREM_GACHA_COST){
            GUI.color = new Color(1f, 1f, 1f, alpha);
        }
        if(animateNumber == 3 && animateRed){
            GUI.color = Color.red;
        }
        // With tickets, the balloon and ticket count replace the cheese cost.
        if(rare_ticket_count > 0){
            GUI.DrawTexture(fixSize(388, 586-ystart, 195, 82), cheese_balloon);
            drawNumber(415, 621-ystart, 0.6f, rare_ticket_n, 0);
        }else{
            drawNumber(545, 622-ystart, 0.6f, prem_gacha_cost, 0);
        }
        if(animateNumber == 3 && animateRed){
            GUI.color = new Color(1f, 1f, 1f, alpha);
        }
        GUI.EndGroup();
        
        GUI.EndGroup();

        GUI.EndGroup();

        // The scrollbar is drawn only when content overflows, with the thumb placed by the same
        // ratio used for hit testing.
        if(itm_dialog_rect.height > dialog_rect.height){
            GUI.BeginGroup(grp_rect[5]);
            GUI.DrawTexture(scrollview_bg_rect, scrollview_bg);
 
            Rect scb = scrollview_btn_rect;
            scb.y = scrollview_bg_rect.y + (scrollview_bg_rect.height-scrollview_btn_rect.height) * (dialog_y/max_dialog_y) ;
            GUI.DrawTexture(scb, scrollview_btn);
            GUI.EndGroup();
        }
        //ダイアログ
    }
    //------------------------------------------------------------------
}
