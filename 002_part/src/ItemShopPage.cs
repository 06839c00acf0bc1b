/*
 * Runs a shop page that lists one scrollable row per item from ItemDataCtrl, asks the player to
 * confirm a purchase, and opens a prompt pointing to the cheese shop when the balance is too low.
 * Start loads textures and dialog buttons, then initShop lays out every row, computes the scroll
 * limits and clears isLoading; Update and draw return early until that happens. Each frame Update
 * advances timers, handles either the dialog buttons or the row buy buttons, then passes touch or
 * mouse input to doTouchSelect, which presses buttons or drags the list. draw renders the balance
 * header, the rows shifted by dialog_y, the scrollbar and the dialog on top. openBuyDialog and
 * isBuy decide which buttons receive input and what is drawn, and dialog_y is shared by input and
 * drawing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemShopPage : BodyPage
{
    public ItemShopPage()
    {

    }

    /// <summary>
    /// Size of the buy dialog background; Update also uses it for the CommonDialog that points to
    /// the cheese shop.
    /// </summary>
    private const float BUY_DLG_WIDTH = 547f;
    private const float BUY_DLG_HEIGHT = 518f;

    /// <summary>
    /// ANI_NUM_TIME is both how long a price flashes and the delay before the cheese-shop prompt
    /// opens; at 0.08 s per swap the colour toggles about six times within it.
    /// </summary>
    private const float ANI_NUM_TIME = 0.5f;
    private const float SWAP_COLOR_TIME = 0.08f;

    Rect dialog_rect;
    Rect itm_dialog_rect;
    Rect buy_dialog_bg_rect;
    Rect buy_txt_rect;
    Rect selected_itm_rect;
    Rect scrollview_bg_rect;
    Rect scrollview_btn_rect;
    /// <summary>
    /// Current cheese balance as returned by calDigit, rebuilt after each purchase so drawNumber
    /// shows the new value.
    /// </summary>
    List<int> cheese;
    ShopPageItemData[] itm_data;
    int selected_itm_idx;
    /// <summary>
    /// Scroll offset of the item list: 0 at the top, negative as the list moves up, kept between
    /// max_dialog_y and 0.
    /// </summary>
    float dialog_y;
    float max_y = 1000;
    float max_dialog_y;
    /// <summary>
    /// Drag state: isHold marks an active drag, last_y is the previous pointer y and scroll
    /// converts pointer movement into dialog_y change.
    /// </summary>
    bool isHold;
    /// <summary>
    /// Dialog state: closed when openBuyDialog is false, confirm view (cancel and ok_btn1) while
    /// isBuy is false, done view (ok_btn2) once isBuy is true.
    /// </summary>
    bool openBuyDialog = false;
    bool isBuy = false;
    float last_y;
    float scroll = 1;
    float scrollview_btn_scale;
    AniButton cancel_btn;
    AniButton ok_btn1;
    AniButton ok_btn2;
    Texture2D selected_itm_tex;
    Texture2D scrollview_bg, scrollview_btn;
    Texture2D buy_item_dialog_bg;
    Texture2D total_cheese_bg;
    Texture2D buy_weapon_done_txt;
    Texture2D buy_item_cheese_txt, req_cheese_txt, total_cheese_txt, buy_number_txt;
    Texture2D shop_item_dlg_bg;
    Texture2D item_off_ico;
    Texture2D open_item_btn_tex;

    protected bool pageClose;
    /// <summary>
    /// Seconds left before the cheese-shop prompt opens; 0 means none is pending.
    /// </summary>
    float openCheeseDialog;

    /// <summary>
    /// Index of the row whose price is flashing, or -1 for none.
    /// </summary>
    int animateNumber = -1;
    float ani_num_timer = 0f;
    float swap_color_timer = 0f;
    bool animateRed = true;
    /// <summary>
    /// itm_data and MAX_GROUP are set before init() runs, and the textures are loaded before
    /// initShop, which builds every buy button from open_item_btn_tex.
    /// </summary>
    void Start()
    {
        int n = ItemDataCtrl.inst.totalCount();
        itm_data = new ShopPageItemData[n];
        // One group rect per row plus one: draw uses grp_rect[0] for the balance header and
        // grp_rect[i + 1] for row i.
        MAX_GROUP = n + 1;
        init();

        scrollview_bg = Resources.Load("GUIs/title/backgrounds/scrollview_bg") as Texture2D;
        scrollview_btn = Resources.Load("GUIs/title/buttons/scrollview_btn") as Texture2D;
        total_cheese_bg = Resources.Load("GUIs/title/backgrounds/total_cheese_bg") as Texture2D;
        buy_weapon_done_txt = Resources.Load("GUIs/title/txt/buy_weapon_done_txt") as Texture2D;
        buy_item_cheese_txt = Resources.Load("GUIs/title/txt/buy_item_cheese_txt") as Texture2D;
        req_cheese_txt = Resources.Load("GUIs/title/txt/req_cheese_txt") as Texture2D;
        total_cheese_txt = Resources.Load("GUIs/title/txt/total_cheese_txt") as Texture2D;
        buy_number_txt = Resources.Load("GUIs/title/txt/buy_number_txt") as Texture2D;
        shop_item_dlg_bg = Resources.Load("GUIs/title/backgrounds/shop_item_dlg_bg") as Texture2D;
        item_off_ico = Resources.Load("GUIs/title/icons/item_off_ico") as Texture2D;
        open_item_btn_tex = Resources.Load("GUIs/title/buttons/open_item_btn") as Texture2D;

        buy_item_dialog_bg = Resources.Load("GUIs/title/backgrounds/buy_item_dialog_bg") as Texture2D;

        cheese = calDigit(UserDataCtrl.getCheese());

        cancel_btn = new AniButton();
        ok_btn1 = new AniButton();
        ok_btn2 = new AniButton();

        cancel_btn.init(TitleResCtrl.inst.cancel_btn, new Rect(117.66f, 639, 182, 75), sdp);
        ok_btn1.init(TitleResCtrl.inst.ok_btn, new Rect(351.33f, 640, 181, 73), sdp);
        ok_btn2.init(TitleResCtrl.inst.ok_btn, new Rect(230, 640, 181, 73), sdp);

        openCheeseDialog = 0;
        initShop();
    }

    /// <summary>
    /// Update passes this name to the dialog as a string with deleg set to this gameObject, so a
    /// rename must be made in both places.
    /// </summary>
    public virtual void GoToCheeseShop()
    {
        if (TitleSceneCtrl.inst != null)
        {
            TitleSceneCtrl.inst.changePage(PAGE_INDEX.CHEESE_SHOP);
        }
    }

    void Update()
    {
        if (isLoading)
        {
            return;
        }

        float dt = Time.deltaTime;
        // A zero deltaTime (for example with Time.timeScale at 0) would stall every countdown
        // below, so a fixed step keeps them running.
        if (dt <= 0f)
        {
            dt = 0.016f;  // assume 60fps
        }

        // After a failed buy, the prompt waits until the price flash has finished.
        if (openCheeseDialog > 0)
        {
            openCheeseDialog -= dt;
            if (openCheeseDialog <= 0)
            {
                openCheeseDialog = 0;
                var dlg = CommonDialog.CreateDialog(BUY_DLG_WIDTH, BUY_DLG_HEIGHT);
                dlg.Set1Button((Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D), "GoToCheeseShop");
                dlg.deleg = gameObject;
                dlg.SetMessage(Resources.Load("GUIs/title/txt/go_to_cheese_shop") as Texture2D, false);
            }
        }

        if (animateNumber != -1)
        {
            ani_num_timer += dt;
            swap_color_timer += dt;
            if (swap_color_timer >= SWAP_COLOR_TIME)
            {
                animateRed = !animateRed;
                swap_color_timer = 0f;
            }

            // Ends on red so the next flash starts red.
            if (ani_num_timer >= ANI_NUM_TIME)
            {
                animateRed = true;
                swap_color_timer = 0;
                animateNumber = -1;
                ani_num_timer = 0f;
            }
        }

        if (openBuyDialog)
        {
            if (isBuy)
            {
                ok_btn2.process();
                if (ok_btn2.isClick)
                {
                    isBuy = false;
                    openBuyDialog = false;
                    ok_btn2.isClick = false;
                }
            }
            else
            {
                cancel_btn.process();
                ok_btn1.process();

                if (cancel_btn.isClick)
                {
                    csound.SeReq(14);
                    openBuyDialog = false;
                    cancel_btn.isClick = false;
                }
                else if (ok_btn1.isClick)
                {
                    // Only the unit cost is checked here; buyItem then checks the full buy_num *
                    // dcost before deducting anything. If either check fails, the dialog stays
                    // open.
                    if (UserDataCtrl.getCheese() >= itm_data[selected_itm_idx].dcost)
                    {
                        csound.SeReq(9);
                        buyItem(selected_itm_idx);
                        isBuy = true;
                    }
                    ok_btn1.isClick = false;
                }
            }
        }

        // Row buttons are processed even while the dialog is open, but their clicks are then only
        // cleared. Returning after a click skips pointer handling for this frame.
        for (int i = 0; i < itm_data.Length; i++)
        {
            itm_data[i].buy_btn.process();
            if (itm_data[i].buy_btn.isClick)
            {
                if (!openBuyDialog)
                {
                    if (canBuy(i))
                    {
                        csound.SeReq(14);
                        openBuyDialog = true;
                        selected_itm_idx = i;
                        selected_itm_tex = itm_data[i].ico_tex;
                    }
                    else
                    {
                        csound.SeReq(17);
                        animateNumber = i;
                        openCheeseDialog = ANI_NUM_TIME;
                    }
                }
                itm_data[i].buy_btn.isClick = false;
                return;
            }
        }

        // Mouse input is turned into touch phases: button down gives Began, held gives Moved,
        // released gives Ended.
        if ((Application.platform == RuntimePlatform.Android) ||
       (Application.platform == RuntimePlatform.IPhonePlayer))
        {
            int nTouch = Input.touchCount;
            if (nTouch > 0)
            {
                for (int n = 0; n < nTouch; n++)
                {
                    Touch t = Input.GetTouch(n);
                    Vector2 touch = t.position;
                    doTouchSelect(touch, t.phase);
                }
            }
        }
        else
        {
            bool d = Input.GetMouseButtonDown(0);
            if (Input.GetMouseButtonUp(0))
            {
                Vector2 touch = Input.mousePosition;
                doTouchSelect(touch, TouchPhase.Ended);
            }
            else if (Input.GetMouseButton(0))
            {
                Vector2 touch = Input.mousePosition;
                doTouchSelect(touch, d ? TouchPhase.Began : TouchPhase.Moved);
            }
        }
    }

    void doTouchSelect(Vector2 touch, TouchPhase phase)
    {
        // Input positions count y from the bottom of the screen, so presses in the bottom 122 /
        // sdp units are ignored.
        if (touch.y < 122f / sdp)
        {
            return;
        }
        if (!openBuyDialog)
        {
            for (int i = 0; i < itm_data.Length; i++)
            {
                // The pointer is shifted by the list group's origin and the scroll offset so it
                // can be tested against buttons laid out in list coordinates.
                if (itm_data[i].buy_btn.doTouchSelect(touch + new Vector2(0, dialog_rect.y + dialog_y), phase))
                {
                    return;
                }
            }
        }
        else
        {
            if (isBuy)
            {
                ok_btn2.doTouchSelect(touch, phase);
            }
            else
            {
                cancel_btn.doTouchSelect(touch, phase);
                ok_btn1.doTouchSelect(touch, phase);
            }
            // While the dialog is open the list cannot be dragged.
            return;
        }

        // No scrolling when all rows fit in the visible area.
        if (itm_dialog_rect.height <= dialog_rect.height)
        {
            return;
        }

        switch (phase)
        {
            case TouchPhase.Began:
                Rect r = scrollview_btn_rect;
                // Thumb position follows dialog_y / max_dialog_y, going from 0 at the top to 1 at
                // the bottom. For example, with a 500-unit track and an 89-unit thumb, half
                // scrolled puts the thumb 205.5 below the track top.
                r.y = scrollview_bg_rect.y + (scrollview_bg_rect.height - scrollview_btn_rect.height) * (dialog_y / max_dialog_y);
                if (hitTest(r, touch))
                {
                    last_y = touch.y;
                    isHold = true;
                    // Dragging the thumb moves content the opposite way and further. With 500
                    // visible and 1000 content the scale is 0.5, so 10 units of thumb travel give
                    // 20 units of dialog_y.
                    scroll = -1f / scrollview_btn_scale;
                }
                else if (hitTest(dialog_rect, touch))
                {
                    last_y = touch.y;
                    isHold = true;
                    scroll = 1f;
                }
                break;

            case TouchPhase.Moved:
                if (isHold)
                {
                    // A pointer moving down makes last_y - touch.y positive, so with scroll at 1
                    // the content follows the finger toward the top of the list.
                    dialog_y += (last_y - touch.y) * scroll;
                    last_y = touch.y;

                    // Clamp between 0 (top) and -(content height - visible height) (bottom).
                    if (dialog_y > 0)
                    {
                        dialog_y = 0;
                    }
                    else if (dialog_y - dialog_rect.height < -itm_dialog_rect.height)
                    {
                        dialog_y = -(itm_dialog_rect.height - dialog_rect.height);
                    }
                }
                break;

            case TouchPhase.Ended:
                isHold = false;
                break;
        }
    }

    bool hitTest(Rect rec, Vector2 pos)
    {
        // GUI rects count y from the top, so the rect is flipped with Screen.height before
        // comparing; all edges count as hits.
        return pos.x >= rec.x && pos.x <= rec.x + rec.width && pos.y >= Screen.height - (rec.y + rec.height) && pos.y <= Screen.height - rec.y;
    }

    void OnDestroy()
    {

    }

    public override void draw(float alpha)
    {
        if (isLoading)
        {
            return;
        }
        GUI.color = new Color(1f, 1f, 1f, alpha);
        GUI.BeginGroup(grp_rect[0]);
        GUI.DrawTexture(fixSize(142f, 120f, 477f, 61f), total_cheese_bg);
        drawNumber(550f, 136f, 0.8f, cheese);
        GUI.EndGroup();

        GUI.BeginGroup(dialog_rect);
        // The inner group is offset by dialog_y and clipped by the outer dialog_rect group, which
        // produces the scrolling.
        Rect rec = new Rect(itm_dialog_rect.x, itm_dialog_rect.y + dialog_y, itm_dialog_rect.width, itm_dialog_rect.height);
        GUI.BeginGroup(rec);

        Rect rec1 = new Rect();
        for (int i = 0; i < itm_data.Length; i++)
        {
            rec1 = grp_rect[i + 1];
            // dialog_y is zero or negative, so this makes each row group taller by the scrolled
            // distance.
            rec1.height -= dialog_y;

            GUI.BeginGroup(rec1);
            drawItem(i);
            GUI.EndGroup();
        }

        GUI.EndGroup();

        GUI.EndGroup();

        // Same thumb formula as in doTouchSelect, so the drawn thumb and its hit area stay
        // aligned.
        if (itm_dialog_rect.height > dialog_rect.height)
        {
            GUI.BeginGroup(grp_rect[MAX_GROUP-1]);
            GUI.DrawTexture(scrollview_bg_rect, scrollview_bg);
            Rect r = scrollview_btn_rect;
            r.y = scrollview_bg_rect.y + (scrollview_bg_rect.height - scrollview_btn_rect.height) * (dialog_y / max_dialog_y);
            GUI.DrawTexture(r, scrollview_btn);
            GUI.EndGroup();
        }

        if (openBuyDialog)
        {
            drawBuyDialog();
        }
    }

    void drawBuyDialog()
    {
        // Dims the page at 75% behind the dialog, then draws the dialog fully opaque whatever
        // alpha was passed to draw.
        GUI.color = new Color(1f, 1f, 1f, 0.75f);
        GUI.DrawTexture(fixSize(0, 90, wt, ht - 90), TitleResCtrl.inst.black_bg);
        GUI.color = new Color(1f, 1f, 1f, 1f);

        GUI.BeginGroup(grp_rect[1]);
        GUI.DrawTexture(buy_dialog_bg_rect, buy_item_dialog_bg);
        if (isBuy)
        {
            GUI.DrawTexture(fixSize(127.5f, 280, 385, 134), buy_weapon_done_txt);
            GUI.DrawTexture(selected_itm_rect, selected_itm_tex);
            ok_btn2.draw();

        }
        else
        {

            GUI.DrawTexture(buy_txt_rect, buy_item_cheese_txt);

            GUI.DrawTexture(fixSize(140f, 440, 154, 35), req_cheese_txt);
            drawNumber(500, 426f, 1.5f, itm_data[selected_itm_idx].cost, 1);

            GUI.DrawTexture(fixSize(140f, 540f, 155, 35), total_cheese_txt);
            drawNumber(500, 526f, 1.5f, cheese, 1);

            cancel_btn.draw();
            ok_btn1.draw();
        }
        GUI.EndGroup();
    }

    void drawItem(int idx)
    {
        GUI.DrawTexture(itm_data[idx].ico_rec, itm_data[idx].ico_tex);

        GUI.DrawTexture(itm_data[idx].dialog_bg_rec, shop_item_dlg_bg);
        GUI.DrawTexture(itm_data[idx].name_rec, itm_data[idx].name_tex);
        GUI.DrawTexture(itm_data[idx].des_rec, itm_data[idx].des_tex);

        // The flashing row's price toggles between red and white every SWAP_COLOR_TIME.
        if (idx == animateNumber && animateRed)
        {
            GUI.color = Color.red;
        }
        drawNumber(360, itm_data[idx].num_y, 0.7f, itm_data[idx].cost, 0);

        if (idx == animateNumber && animateRed)
        {
            GUI.color = Color.white;
        }
        // Rows the player cannot afford get a grey buy button that keeps the current alpha; the
        // colour is restored afterwards.
        Color old_color = GUI.color;
        bool buyable = canBuy(idx);
        if (!buyable)
        {
            GUI.color = new Color(0.5f, 0.5f, 0.5f, old_color.a);
        }
        itm_data[idx].buy_btn.draw();
        if (!buyable)
        {
            GUI.color = old_color;
        }
        if (itm_data[idx].off_tex != null)
        {
            GUI.DrawTexture(itm_data[idx].off_ico_rec, itm_data[idx].off_tex);
        }
    }

    void buyItem(int idx)
    {
        // Deducts buy_num * dcost, rebuilds the balance digits, adds the items, then reports the
        // purchase through a ServerControl coroutine that names "OnPurchaseLog" as its callback.
        int total_cost = itm_data[idx].buy_num * itm_data[idx].dcost;
        if (UserDataCtrl.getCheese() >= total_cost)
        {
            UserDataCtrl.addCheese(-total_cost);
            cheese = calDigit(UserDataCtrl.getCheese());
            addItem(idx, itm_data[idx].buy_num);
            Debug.Log("selected_itm_idx " + selected_itm_idx);

            StartCoroutine(ServerControl.SendBuyStats(GetServerItemId(selected_itm_idx), itm_data[idx].buy_num, itm_data[idx].dcost, 0, 1, ServerControl.inst.gameObject, "OnPurchaseLog"));
        }
    }

    /// <summary>
    /// Maps a row index to the id sent with purchase stats; any index outside 0–5 gives 0.
    /// </summary>
    int GetServerItemId(int selix)
    {
        switch (selix)
        {
            case 0:
                return 11;
            case 1:
                return 20;
            case 2:
                return 12;

            case 3:
                return 21;
            case 4:
                return 9;
            case 5:
                return 10;
            default:
                return 0;
        }

    }
    /// <summary>
    /// Calls useItem on the item's ItemData once per unit bought.
    /// </summary>
    void addItem(int idx, int n)
    {
        ItemData item = ItemDataCtrl.inst.getItemData(idx);
        for (int i = 0; i < n; i++)
        {
            item.useItem();
        }
    }

    /// <summary>
    /// Stores the count and its digits, appending a 0 when n is below 10 (n = 3 gives calDigit(3)
    /// plus 0), then recomputes the displayed cost.
    /// </summary>
    void changeBuyNumber(int idx, int n)
    {
        itm_data[idx].buy_num = n;
        itm_data[idx].buy_no = calDigit(n);
        if (n < 10)
        {
            itm_data[idx].buy_no.Add(0);
        }
        updateCost(idx);
    }

    /// <summary>
    /// Same as setCost, but also sets the off icon that drawItem draws over the row.
    /// </summary>
    void setDiscount(int idx, int cost)
    {
        setCost(idx, cost);
        itm_data[idx].off_tex = item_off_ico;
    }

    void setCost(int idx, int cost)
    {
        itm_data[idx].dcost = cost;
        updateCost(idx);
    }

    /// <summary>
    /// Displayed cost is unit cost times count; dcost 50 with buy_num 2 gives calDigit(100).
    /// </summary>
    void updateCost(int idx)
    {
        itm_data[idx].cost = calDigit(itm_data[idx].dcost * itm_data[idx].buy_num);
    }

    /// <summary>
    /// Used both to grey out buy buttons and to choose between the confirm dialog and the
    /// cheese-shop prompt.
    /// </summary>
    bool canBuy(int item_idx)
    {
        int total_cost = itm_data[item_idx].buy_num * itm_data[item_idx].dcost;
        return UserDataCtrl.getCheese() >= total_cost;
    }

    /// <summary>
    /// Rows start 155 units apart and their backgrounds are 145 tall, which leaves a 10-unit gap;
    /// row 2 starts at 310.
    /// </summary>
    void initShop()
    {
        float start_y = 0;
        for (int i = 0; i < itm_data.Length; i++)
        {
            itm_data[i] = new ShopPageItemData();
            itm_data[i].ico_tex = ItemResCtrl.inst.getIcon(i);
            itm_data[i].name_tex = ItemResCtrl.inst.getName(i);
            itm_data[i].des_tex = ItemResCtrl.inst.getDescription(i);

            start_y = 155 * i;
            itm_data[i].ico_rec = fixSize(5, start_y + 20, itm_data[i].ico_tex.width, itm_data[i].ico_tex.height);
            itm_data[i].off_ico_rec = fixSize(0, start_y - 5, 74, 62);

            itm_data[i].dialog_bg_rec = fixSize(120, start_y, 486, 145);

            itm_data[i].name_rec = fixSize(150, start_y + 10, itm_data[i].name_tex.width, itm_data[i].name_tex.height);
            itm_data[i].des_rec = fixSize(150, start_y + 38, itm_data[i].des_tex.width, itm_data[i].des_tex.height);

            itm_data[i].add_number_btn_rec = fixSize(420, start_y + 26, 44, 66);
            itm_data[i].buy_btn_rec = fixSize(472, start_y + 42, 105, 62);

            itm_data[i].num_y = start_y + 90;
            itm_data[i].buy_no = calDigit(itm_data[i].buy_num);
            itm_data[i].buy_no.Add(0);

            // setCost needs buy_num in place, which is why it runs after the buy_no digits are
            // built.
            setCost(i, ItemDataCtrl.inst.getCost(i));

            itm_data[i].buy_btn = new AniButton();
            // Initialised from raw layout values and sdp, like the dialog buttons in Start, not
            // from the fixSize rect above.
            itm_data[i].buy_btn.init(open_item_btn_tex, new Rect(480, start_y + 42, 105, 62), sdp);
        }

        // Content height is the last row's start plus its height; four rows give 465 + 145 = 610.
        max_y = start_y + 145;

        dialog_rect = fixSize(10, 200, 610, ht - 320);
        itm_dialog_rect = fixSize(0, 0, 620, max_y);
        scrollview_bg_rect = fixSize(620, 200, 20, ht - 320);
        // Ratio of visible to content height; it is below 1 only when the list needs scrolling.
        scrollview_btn_scale = dialog_rect.height / itm_dialog_rect.height;
        scrollview_btn_rect = fixSize(620, 200, 20, 89);

        buy_dialog_bg_rect = fixSize(46, 240, BUY_DLG_WIDTH, BUY_DLG_HEIGHT);
        buy_txt_rect = fixSize(130.5f, 280, 379, 102);
        selected_itm_rect = fixSize(267.5f, 480, 106, 106);

        // Negative when the content is taller than the view. It serves as the lower clamp for
        // dialog_y and as the divisor for the thumb position; the guards on height skip both uses
        // when the list fits.
        max_dialog_y = dialog_rect.height - itm_dialog_rect.height;

        // Only now do Update and draw stop returning early.
        isLoading = false;
    }
}
