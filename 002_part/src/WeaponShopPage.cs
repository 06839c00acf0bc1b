/*
 * Runs the weapon shop page. It builds one row per weapon, scrolls the list, and sells weapons for
 * cheese through a modal confirm dialog. Start fills itm_data and the layout rects, and clearing
 * isLoading at the end of initShop is what lets Update and draw run. Each frame Update handles the
 * dialog buttons first, then the row buy buttons, then raw touch or mouse input for scrolling.
 * draw renders the cheese total, the list offset by dialog_y, the scrollbar, and the dialog on
 * top. The shared state is openBuyDialog, isBuy, selected_itm_idx and dialog_y, and tutorial phase
 * 8 limits both buying and scrolling.
 */
using System.Collections.Generic;
using UnityEngine;
public class WeaponShopPage : BodyPage
{
    /// <summary>
    /// Together with SWAP_COLOR_TIME this makes a rejected row's cost flash red and white about six
    /// times (0.5 / 0.08) before it resets.
    /// </summary>
    private const float ANI_NUM_TIME = 0.5F;
    private const float SWAP_COLOR_TIME = 0.08F;
    private Rect dialog_rect;
    private Rect itm_dialog_rect;
    private Rect buy_dialog_bg_rect;
    private Rect buy_txt_rect;
    private Rect selected_itm_rect;
    private float max_y = 1000;
    /// <summary>
    /// Multiplier on the vertical drag delta. It is 1 when dragging the list and
    /// -1/scrollview_btn_scale when dragging the scrollbar thumb.
    /// </summary>
    private float scroll = 1;
    private Rect scrollview_bg_rect;
    private Rect scrollview_btn_rect;
    /// <summary>
    /// Index of the row whose cost is flashing, or -1 when no row is animating.
    /// </summary>
    private int animateNumber = (-1);
    private bool animateRed = true;
    protected  List<int> coins;
    protected ShopPageItemData[] itm_data;
    private int selected_itm_idx;
    /// <summary>
    /// Scroll offset of the list. It is kept between max_dialog_y and 0, so it is zero or negative.
    /// </summary>
    private float dialog_y = 0;
    /// <summary>
    /// Equals viewport height minus content height. It is negative when the list overflows and is
    /// the lowest value dialog_y may take.
    /// </summary>
    private float max_dialog_y;
    private bool isHold;
    private bool openBuyDialog;
    /// <summary>
    /// When true, the open dialog shows the purchase-done view with only ok_btn2. When false, it
    /// shows the cancel and OK confirm view.
    /// </summary>
    private bool isBuy;
    private float last_y;
    private float scrollview_btn_scale;
    /// <summary>
    /// Countdown in seconds. A positive value makes Update open the go-to-cheese-shop dialog when
    /// it reaches zero.
    /// </summary>
    private float openCheeseDialog = 0;


    protected AniButton cancel_btn;
    protected AniButton ok_btn1;
    protected AniButton ok_btn2;
    protected Texture2D selected_itm_tex;
    protected Texture2D scrollview_bg;
    protected Texture2D scrollview_btn;
    protected Texture2D buy_item_dialog_bg;
    protected Texture2D buy_weapon_done_txt;
    protected Texture2D buy_number_txt;
    protected Texture2D item_off_ico;
    protected Texture2D open_item_btn_tex;
    protected Texture2D total_coin_bg;
    protected Texture2D buy_item_coin_txt;
    protected Texture2D weapon_dlg_bg;
    protected Texture2D req_coin_txt;
    protected Texture2D total_coin_txt;
    private void Start()
    {
       
        int weapon_count = ItemDataCtrl.inst.weaponCount();
        itm_data = new ShopPageItemData[weapon_count];
        // Group 0 holds the cheese header and groups 1..weapon_count hold the item rows. draw
        // reuses the last group, grp_rect[MAX_GROUP-1], for the scrollbar.
        MAX_GROUP = weapon_count + 1;
        init();

        scrollview_bg = Resources.Load("GUIs/title/backgrounds/scrollview_bg")as Texture2D;
        scrollview_btn = Resources.Load("GUIs/title/buttons/scrollview_btn") as Texture2D;
        buy_item_dialog_bg = Resources.Load("GUIs/title/backgrounds/buy_item_dialog_bg") as Texture2D;
        buy_weapon_done_txt = Resources.Load("GUIs/title/txt/buy_weapon_done_txt") as Texture2D;
        buy_number_txt = Resources.Load("GUIs/title/txt/buy_number_txt") as Texture2D;
        item_off_ico = Resources.Load("GUIs/title/icons/item_off_ico") as Texture2D;
        open_item_btn_tex = Resources.Load("GUIs/title/buttons/open_item_btn")as Texture2D;
        total_coin_bg = Resources.Load("GUIs/title/backgrounds/total_cheese_bg") as Texture2D;
        buy_item_coin_txt = Resources.Load("GUIs/title/txt/buy_item_cheese_txt") as Texture2D;
        weapon_dlg_bg = Resources.Load("GUIs/title/backgrounds/shop_item_dlg_bg") as Texture2D;
        req_coin_txt = Resources.Load("GUIs/title/txt/req_cheese_txt") as Texture2D;
        total_coin_txt = Resources.Load("GUIs/title/txt/total_cheese_txt") as Texture2D;
        // Holds the current cheese balance as digits for drawNumber. buyItem refreshes it after
        // each purchase.
        coins = calDigit(UserDataCtrl.getCheese());
        cancel_btn = new AniButton();
        ok_btn1 = new AniButton();
        ok_btn2 = new AniButton();
        cancel_btn.init(TitleResCtrl.inst.cancel_btn,new Rect(117.66F, 639, 182 , 75), sdp);
        ok_btn1.init(TitleResCtrl.inst.ok_btn,new Rect(351.33F, 640, 181, 73 ), sdp);
        // ok_btn2 sits at x 230, centred between the positions of cancel_btn and ok_btn1, because
        // it appears alone in the done view.
        ok_btn2.init(TitleResCtrl.inst.ok_btn,new Rect(230, 640, 181, 73), sdp);
          
      
        initShop();
        openCheeseDialog = 0;
    }

    /// <summary>
    /// Reached by name through the common dialog: Update registers "GoToCheeseShop" with Set1Button
    /// and sets deleg to this gameObject.
    /// </summary>
    public virtual void GoToCheeseShop()
    {
        if (TitleSceneCtrl.inst != null)
        {
            TitleSceneCtrl.inst.changePage(PAGE_INDEX.CHEESE_SHOP);
        }
    }
  
    private float ani_num_timer;
    private float swap_color_timer;
    protected bool pageClose;
    protected void Update()
    {
        if(isLoading)return;
       
        float dt = Time.deltaTime;
        // A zero or negative frame time is replaced with about one 60 fps frame, so the dialog
        // countdown and flash timers still advance.
        if (dt <= 0)
        {
            dt = 0.016F;
        }
        // Counts down the delay set after a failed purchase, then creates the dialog once.
        // Resetting the value to 0 stops it from firing again.
        if (openCheeseDialog > 0)
        {
            openCheeseDialog -= dt;
            if (openCheeseDialog <= 0)
            {
                openCheeseDialog = 0;
                CommonDialog commonDialog= CommonDialog.CreateDialog(547,518);
                Texture2D ok_tex =  Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D;
                commonDialog.Set1Button(ok_tex, "GoToCheeseShop");
                commonDialog.deleg = gameObject;
                commonDialog.SetMessage(Resources.Load("GUIs/title/txt/go_to_cheese_shop") as Texture2D,false);
            }
         
        }

        if (animateNumber != (-1))
        {
            ani_num_timer += dt;
            swap_color_timer += dt;
            // Toggles the flash colour every 0.08 s. Once 0.5 s has passed, the flash stops with
            // animateRed back to true and animateNumber cleared to -1.
            if (swap_color_timer >= SWAP_COLOR_TIME)
            {
                animateRed = !animateRed;
                swap_color_timer = 0F;
            }
            if (ani_num_timer >= ANI_NUM_TIME)
            {
                animateRed = true;
                swap_color_timer = 0F;
                animateNumber = (-1);
                ani_num_timer = 0F;
            }
        }
        if (openBuyDialog)
        {
            if (isBuy)
            {
                ok_btn2.process(dt);
                if (ok_btn2.isClick)
                {
                    isBuy = false;
                    openBuyDialog = false;
                    ok_btn2.isClick = false;
                    if (UserDataCtrl.tutorialPhase == 8)
                    {
                       TutorialCtrl.OnWorkDone(3);
                    }
                }
            }
            else
            {
                cancel_btn.process(dt);
                ok_btn1.process(dt);
                if (cancel_btn.isClick)
                {
                    // During tutorial phase 8 the cancel button cannot close the dialog, but its
                    // click flag is still cleared so it does not stay latched.
                    if (UserDataCtrl.tutorialPhase != 8)
                    {
                        csound.SeReq(14);
                        openBuyDialog = false;
                    }
                    cancel_btn.isClick = false;
                   
                }
                else if (ok_btn1.isClick)
                {
                  
                    // This checks the unit cost, dcost. buyItem then checks buy_num * dcost again
                    // before spending. OK reports tutorial step 2 whether or not the purchase went
                    // through.
                    if (UserDataCtrl.getCheese() >= itm_data[selected_itm_idx].dcost)
                    {
                        csound.SeReq(9);
                        buyItem(selected_itm_idx);
                        isBuy = true;
                    }
                    ok_btn1.isClick = false;
                    if (UserDataCtrl.tutorialPhase == 8)
                    {
                        TutorialCtrl.OnWorkDone(2);
                    }
                }
            }
        }
        // Only the first clicked row button is handled. The return skips touch and scroll
        // processing for that frame.
        int idx = 0;
        while (idx < itm_data.Length)
        {
            itm_data[idx].buy_btn.process(dt);
            if (itm_data[idx].buy_btn.isClick)
            {
                // Clicks made while the dialog is open or the page is closing are consumed but do
                // nothing.
                if (openBuyDialog == false && !pageClose)
                {
                    if (canBuy(idx))
                    {
                        csound.SeReq(14);
                        openBuyDialog = true;
                        selected_itm_idx = idx;
                        selected_itm_tex = itm_data[idx].ico_tex;
                        if (UserDataCtrl.tutorialPhase == 8)
                        {
                            TutorialCtrl.OnWorkDone(1);
                        }
                    }
                    else
                    {
                        csound.SeReq(17);
                        animateNumber = idx;
                        // A rejected row flashes its cost. Outside the tutorial, and only when the
                        // item is not at its cap, the cheese-shop dialog is scheduled for one
                        // second later and pageClose blocks further row interaction.
                        if (UserDataCtrl.tutorialPhase != 8 &&  !itm_data[idx].isMax)
                        {
                            openCheeseDialog = 1;
                            pageClose = true;
                        }
                    }
                }
                itm_data[idx].buy_btn.isClick = false;
                return;
            }
            idx++;
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            int touchCount = Input.touchCount;
            if (touchCount > 0)
            {
                for (int i = 0; i < touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    doTouchSelect(touch.position, touch.phase);
                }
            }
        }
        else
        {
            // Mouse input is mapped to touch phases: button release gives Ended, the first held
            // frame gives Began, and later held frames give Moved.
            bool mouseButtonDown = Input.GetMouseButtonDown(0);
            if (Input.GetMouseButtonUp(0))
            {
                doTouchSelect(Input.mousePosition, TouchPhase.Ended);
                return;
            }
            if (Input.GetMouseButton(0))
            {
                doTouchSelect(Input.mousePosition, mouseButtonDown ? TouchPhase.Began : TouchPhase.Moved);
                return;
            }
        }
    }

    private void doTouchSelect(Vector2 touch, TouchPhase phase)
    {
        // Touch y is measured from the bottom of the screen in Unity input space, so this ignores
        // touches in a band 122/sdp high along the bottom edge.
        if (touch.y < 122 / sdp)return;
        if (!openBuyDialog && !pageClose)
        {
            int idx = 0;
            while (idx < itm_data.Length)
            {
                // Row buttons are laid out inside the scrolled list group, so the touch is shifted
                // by the viewport top plus the current scroll offset before hit testing.
                if (itm_data[idx].buy_btn.doTouchSelect(touch+ new Vector2(0, dialog_rect.y + dialog_y), phase))
                {
                    return;
                }
                idx++;
            }
        }
        else
        {
            if (isBuy)
            {
                ok_btn2.doTouchSelect(touch, phase);
                return;
            }
            cancel_btn.doTouchSelect(touch, phase);
            ok_btn1.doTouchSelect(touch, phase);
            return;
        }
        // Scrolling is skipped when the list fits inside the viewport, so max_dialog_y is never
        // used as a zero or positive divisor range in that case.
        if (itm_dialog_rect.height <= dialog_rect.height)
        {
            return;
        }
        switch (phase)
        {
            case TouchPhase.Began:
                {
                    Rect scr_rec = this.scrollview_btn_rect;
                    // Thumb position is dialog_y/max_dialog_y of the free track. At dialog_y 0 the
                    // thumb is at the top. At dialog_y equal to max_dialog_y the ratio is 1 and
                    // the thumb is at the bottom.
                    scr_rec.y = this.scrollview_bg_rect.y + (this.scrollview_bg_rect.height - this.scrollview_btn_rect.height) * (this.dialog_y / this.max_dialog_y);
                    if (this.hitTest(scr_rec, touch))
                    {
                        this.last_y = touch.y;
                        this.isHold = true;
                        // Dragging the thumb moves the list the opposite way and scaled up. With a
                        // 600 viewport and 1200 content, scale is 0.5 and scroll is -2, so a 10 px
                        // finger move down changes dialog_y by -20.
                        this.scroll = -1F / scrollview_btn_scale;
                        return;
                    }
                    if (this.hitTest(this.dialog_rect, touch))
                    {
                        this.last_y = touch.y;
                        this.isHold = true;
                        this.scroll = 1;
                        return;
                    }
                    break;
                }
            case TouchPhase.Moved:
                if (this.isHold)
                {
                    // The tutorial locks the list in place while still allowing a press to be
                    // registered.
                    if(UserDataCtrl.tutorialPhase==8)return;
                    this.dialog_y += (this.last_y - touch.y) * this.scroll;
                    this.last_y = touch.y;
                    if (this.dialog_y > 0f)
                    {
                        this.dialog_y = 0f;
                        return;
                    }
                    // Past the end, meaning the viewport bottom is below the content bottom,
                    // dialog_y clamps to -(content - viewport), the same value as max_dialog_y.
                    if (this.dialog_y - this.dialog_rect.height < -this.itm_dialog_rect.height)
                    {
                        this.dialog_y = -(this.itm_dialog_rect.height - this.dialog_rect.height);
                        return;
                    }
                }
                break;
            case TouchPhase.Ended:
                this.isHold = false;
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Compares a GUI rect (origin top-left) with a screen point (origin bottom-left) by flipping
    /// y. With screen height 960 and a rect at y 200 with height 100, pos.y must lie between 660
    /// and 760.
    /// </summary>
    private bool hitTest(Rect rec, Vector2 pos)
    {
        return pos.x >= rec.x && pos.x <= rec.x + rec.width && pos.y >= (float)Screen.height - (rec.y + rec.height) && pos.y <= (float)Screen.height - rec.y;
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Draw order matters: header, clipped list, scrollbar, and then the buy dialog last so it
    /// covers everything else.
    /// </summary>
    public override void draw(float alpha)
    {
        if(isLoading)return;
        GUI.color = new Color(1F, 1F, 1F, alpha);
        GUI.BeginGroup(this.grp_rect[0]);
        GUI.DrawTexture(this.fixSize(142, 120 , 478, 62), this.total_coin_bg);
        this.drawNumber(550 , 136, 0.78f, this.coins, 0);
        GUI.EndGroup();
        GUI.BeginGroup(dialog_rect);
        Rect itm_rec = new Rect(itm_dialog_rect.x, itm_dialog_rect.y + dialog_y, itm_dialog_rect.width, itm_dialog_rect.height);
        GUI.BeginGroup(itm_rec);
        Rect grp_rec = new Rect();
        for (int i = 0; i < itm_data.Length; i++)
        {
            grp_rec = grp_rect[i + 1];
            // dialog_y is zero or negative, so subtracting it makes each row group taller, so rows
            // moved up by scrolling are not clipped by their own group.
            grp_rec.height -= dialog_y;
            GUI.BeginGroup(grp_rec);
            this.drawItem(i);
            GUI.EndGroup();
        }
        GUI.EndGroup();
        GUI.EndGroup();
        if (itm_dialog_rect.height > dialog_rect.height)
        {
            GUI.BeginGroup(grp_rect[MAX_GROUP-1]);
            GUI.DrawTexture(scrollview_bg_rect,this.scrollview_bg);
            Rect scr_rec = this.scrollview_btn_rect;
            scr_rec.y = this.scrollview_bg_rect.y + (this.scrollview_bg_rect.height - this.scrollview_btn_rect.height) * (this.dialog_y / this.max_dialog_y);
            GUI.DrawTexture(scr_rec,this.scrollview_btn);
            GUI.EndGroup();
        }
        if (openBuyDialog)
        {
            drawBuyDialog();
            return;
        }
    }

    private void drawBuyDialog()
    {
        // Dims the page with a 75% black overlay below the header before drawing the opaque
        // dialog.
        GUI.color = new Color(1F, 1F, 1F, 0.75F);
        GUI.DrawTexture(fixSize(0, 90 , wt , ht - 90), TitleResCtrl.inst.black_bg);
        GUI.color = new Color(1F, 1, 1, 1F);
        GUI.BeginGroup(grp_rect[1]);
        GUI.DrawTexture(buy_dialog_bg_rect , buy_item_dialog_bg);
        if (isBuy)
        {
            GUI.DrawTexture(fixSize(127.5F, 280 , 385, 134), buy_weapon_done_txt);
            GUI.DrawTexture(selected_itm_rect, selected_itm_tex);
            this.ok_btn2.draw();
        }
        else
        {
            GUI.DrawTexture(buy_txt_rect, buy_item_coin_txt);
            GUI.DrawTexture(fixSize(140, 440, 155, 35 ), this.req_coin_txt);
            // Shows the total cost digits, which are unit cost times buy_num as prepared by
            // updateCost.
            this.drawNumber(500,  426, 1.5F, this.itm_data[this.selected_itm_idx].cost, 1);
            GUI.DrawTexture(fixSize(140, 540, 153, 36), this.total_coin_txt);
            this.drawNumber(500, 526  , 1.5F, this.coins, 1);
            this.cancel_btn.draw();
            this.ok_btn1.draw();
        }
        GUI.EndGroup();
    }

    private void drawItem(int idx)
    {
        GUI.DrawTexture(this.itm_data[idx].ico_rec, this.itm_data[idx].ico_tex);
        GUI.DrawTexture(this.itm_data[idx].dialog_bg_rec, this.weapon_dlg_bg);
        GUI.DrawTexture(this.itm_data[idx].name_rec, this.itm_data[idx].name_tex);
        GUI.DrawTexture(this.itm_data[idx].des_rec, this.itm_data[idx].des_tex);
        // Only the flashing row's cost is tinted red, and the colour is reset right after
        // drawNumber.
        if (idx == animateNumber && animateRed)
        {
            GUI.color = Color.red;
        }
        drawNumber(360, itm_data[idx].num_y, 0.7F, itm_data[idx].cost, 0);
        if (idx == animateNumber && animateRed)
        {
            GUI.color = Color.white;
        }
        Color col = GUI.color;
        bool can_buy = canBuy(idx);
        // Buy buttons for unaffordable or capped items are drawn at half grey with the current
        // alpha kept, then the previous colour is restored.
        if (!can_buy)
        {
            GUI.color = new Color(0.5F, 0.5F, 0.5F, col.a);
        }
      
        this.itm_data[idx].buy_btn.draw();
        if (!can_buy)
        {
            GUI.color = col;
        }
        // The discount icon appears only for rows given off_tex by setDiscount.
        if (itm_data[idx].off_tex != null)
        {
            GUI.DrawTexture(itm_data[idx].off_ico_rec, itm_data[idx].off_tex);
        }
    }

    private void buyItem(int idx)
    {
        // The charge is buy_num units at dcost each. The balance is checked again here, and coins
        // is refreshed after deducting.
        int cost = itm_data[idx].buy_num * itm_data[idx].dcost;
        if (UserDataCtrl.getCheese() >= cost)
        {
            UserDataCtrl.addCheese(-cost);
            coins = calDigit(UserDataCtrl.getCheese());
            addItem(idx, itm_data[idx].buy_num);
        }
    }

    private void addItem(int idx, int n)
    {
        ItemInventory.inst.addItem((WEAPON_INDEX)idx, n);
        // An item counts as maxed once the inventory holds 99 or more, which disables its buy
        // button through canBuy.
        itm_data[idx].isMax = (ItemInventory.inst.getItemCount((WEAPON_INDEX)idx) >= 99);
    }

    private void changeBuyNumber(int idx, int n)
    {
        itm_data[idx].buy_num = n;
        itm_data[idx].buy_no = calDigit(n);
        // Single-digit counts get an extra 0 appended to buy_no.
        if (n < 10)
        {
            itm_data[idx].buy_no.Add(0);
        }
        updateCost(idx);
    }

    private void setDiscount(int idx, int cost)
    {
        setCost(idx, cost);
        itm_data[idx].off_tex= item_off_ico;
    }

    private void setCost(int idx, int cost)
    {
        itm_data[idx].dcost = cost;
        updateCost(idx);
    }

    private void updateCost(int idx)
    {
        // Stores the row total as digits. For example, dcost 150 with buy_num 2 gives the digits
        // of 300.
        itm_data[idx].cost = calDigit(itm_data[idx].dcost * itm_data[idx].buy_num);
    }

    private bool canBuy(int item_idx)
    {
        // In tutorial phase 8 only the first weapon can be bought.
        if(UserDataCtrl.tutorialPhase==8&&item_idx!=0)
            return false;
        int cost = itm_data[item_idx].buy_num * itm_data[item_idx].dcost;
        return UserDataCtrl.getCheese() >= cost && !itm_data[item_idx].isMax;
    }

    protected void initShop()
    {
        float row_y = 0;
        for (int i = 0; i < itm_data.Length; i++)
        {
            itm_data[i] = new ShopPageItemData();
            this.itm_data[i].ico_tex = ItemResCtrl.inst.getWeaponIcon(i);
            this.itm_data[i].name_tex = ItemResCtrl.inst.getWeaponName(i);
            this.itm_data[i].des_tex = ItemResCtrl.inst.getWeaponDescription(i);
            // Rows are 152 units apart and each background is 141 tall, leaving gaps between them.
            // With 3 weapons the last row_y is 304, so max_y becomes 446.
            row_y = (float)( 152 * i);
            this.itm_data[i].ico_rec = this.fixSize(5F, row_y + 18, this.itm_data[i].ico_tex.width, this.itm_data[i].ico_tex.height);
            this.itm_data[i].off_ico_rec = this.fixSize(0F, row_y - 5, 74, 62);
            this.itm_data[i].dialog_bg_rec = this.fixSize(120F, row_y, 490, 141);
            this.itm_data[i].name_rec = this.fixSize(150F, row_y + 10, this.itm_data[i].name_tex.width, this.itm_data[i].name_tex.height);
            this.itm_data[i].des_rec = this.fixSize(150F, row_y +38 , this.itm_data[i].des_tex.width, this.itm_data[i].des_tex.height);
            this.itm_data[i].add_number_btn_rec = this.fixSize(320F + 100, row_y + 26, 44, 66);
            this.itm_data[i].buy_btn_rec = this.fixSize(465, row_y + 28, 105, 62);
            this.itm_data[i].num_y = row_y + 88;
            this.itm_data[i].buy_no = calDigit(itm_data[i].buy_num);
            this.itm_data[i].buy_no.Add(0);
            setCost(i, ItemDataCtrl.inst.getWeaponCost(i));
            itm_data[i].buy_btn = new AniButton();
            // The buy button rect is passed in raw design units with sdp rather than through
            // fixSize, unlike the other row rects.
            itm_data[i].buy_btn.init(this.open_item_btn_tex,new Rect(480, row_y + 40, 105, 62), sdp);
            itm_data[i].isMax = (ItemInventory.inst.getItemCount((WEAPON_INDEX)i) >= 99);
        }
      
      
        max_y = row_y + 142;
        this.dialog_rect = this.fixSize(10F, 200 , 610, ht - 320);

        this.itm_dialog_rect = this.fixSize(0F, 0, 620, this.max_y);
        scrollview_bg_rect = this.fixSize(620F, 200, 20, ht - 320);
        // Viewport-to-content ratio, below 1 when the list overflows. The thumb drag scroll factor
        // divides by this value.
        scrollview_btn_scale = dialog_rect.height / itm_dialog_rect.height;
        scrollview_btn_rect =fixSize(620F, 200, 20, 89);
        buy_dialog_bg_rect = this.fixSize(46F, 240, 547, 518);
        buy_txt_rect = this.fixSize(132F, 280, 376, 104);
        selected_itm_rect = this.fixSize(267.5F, 480, 105, 104);
        max_dialog_y = this.dialog_rect.height - this.itm_dialog_rect.height;
        isLoading = false;
        // The tutorial always starts with the list at the top.
        if (UserDataCtrl.tutorialPhase == 8)
            dialog_y = 0;
    }
    
}
