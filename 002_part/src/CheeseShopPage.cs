/*
 * Shows a scrollable list of cheese packs under the player's cheese total, and a tap on a pack's
 * button starts a store purchase, opens the rewards screen or asks to send a Facebook request.
 * Start loads textures. On Android and iPhone it asks native code for store prices, and
 * StoreDataLoaded parses the reply before calling initShop; other platforms call initShop
 * directly. initShop builds each pack's rects, cost digits and button, then clears isLoading, and
 * until then Update and draw return at once. Update polls the buttons, refreshes the total once a
 * second and passes touch or mouse input to doTouchSelect, which drags dialog_y; draw shifts the
 * list by dialog_y. isDialog blocks button actions while a CommonDialog opened here is showing,
 * and that dialog's callbacks clear it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheeseShopPage : BodyPage {		
	
	/// <summary>
	/// Keyed by store product id and filled only by StoreDataLoaded. When it is null, initShop
	/// takes costs from ItemDataCtrl instead.
	/// </summary>
	private Dictionary<string, StoreItemInfo> StoreInfo;
	protected Rect dialog_rect;
	protected Rect itm_dialog_rect;
	
	protected Rect buy_dialog_bg_rect;
	protected Rect buy_txt_rect;
	protected Rect selected_itm_rect;
	
  protected Rect scrollview_bg_rect;
	protected Rect scrollview_btn_rect;
  
  protected List<int> cheese;
  
	protected ShopPageItemData[] itm_data;
	protected int selected_itm_idx;
	
	/// <summary>
	/// Vertical scroll offset of the pack list. doTouchSelect keeps it between max_dialog_y and 0,
	/// and 0 shows the top of the list.
	/// </summary>
	protected float dialog_y;
	protected float max_dialog_y;
	protected float max_y = 1000;
  	
	protected bool isHold;
	protected bool openBuyDialog;
	
	protected bool isBuy;
	protected float last_y;
	/// <summary>
	/// Multiplier applied to drag distance: 1 when the list itself is dragged, and the negative of
	/// 1/scrollview_btn_scale when the scrollbar thumb is dragged.
	/// </summary>
	protected float scroll = 1;
	protected float scrollview_btn_scale;
	
	protected Texture2D selected_itm_tex;
	
	protected Texture2D scrollview_bg;
	protected Texture2D scrollview_btn;	
	
	protected Texture2D cheese_item_dlg_bg;
	protected Texture2D open_cheese_buy_dlg_btn;

	protected Texture2D buy_item_dialog_bg;
	protected Texture2D buy_weapon_done_txt;
	protected Texture2D buy_number_txt; 
	
	protected Texture2D req_cheese_txt;
  protected Texture2D total_cheese_txt;
	protected Texture2D total_cheese_bg;
  protected Texture2D buy_item_cheese_txt;
    
	protected Texture2D item_off_ico;
	protected Texture2D cost_txt;
	
  protected Texture2D tapjoy_btn;
  protected Texture2D facebook_btn;
  
	private bool isDialog;
	/// <summary>
	/// First field of the store reply. updateCost uses it to choose which extra entries go into
	/// each cost list.
	/// </summary>
	private int mark;
	/// <summary>
	/// Seconds left until Update recomputes the cheese total digits.
	/// </summary>
	private float updateCheeseAmount;
  
	// Use this for initialization
	private void Start () {//メモリ確定
		
		int itm_num = ItemDataCtrl.inst.cheeseItemCount();
		
		itm_data = new ShopPageItemData[itm_num];
	  
		// Group 0 holds the cheese total and groups 1..itm_num hold the packs, so draw reads
		// grp_rect from index 0 up to itm_num.
		MAX_GROUP=itm_num+1;
		init();
		
		scrollview_bg = Resources.Load("GUIs/title/backgrounds/scrollview_bg") as Texture2D;
		scrollview_btn = Resources.Load("GUIs/title/buttons/scrollview_btn") as Texture2D;
    
    cheese_item_dlg_bg = Resources.Load("GUIs/title/backgrounds/cheese_item_dlg_bg") as Texture2D;
    
		buy_item_dialog_bg = Resources.Load("GUIs/title/backgrounds/buy_item_dialog_bg") as Texture2D;
		buy_weapon_done_txt = Resources.Load("GUIs/title/txt/buy_weapon_done_txt") as Texture2D;
		buy_number_txt = Resources.Load("GUIs/title/txt/buy_number_txt") as Texture2D;
		
		req_cheese_txt = Resources.Load("GUIs/title/txt/req_cheese_txt") as Texture2D;
    total_cheese_txt = Resources.Load("GUIs/title/txt/total_cheese_txt") as Texture2D;
   
		total_cheese_bg = Resources.Load("GUIs/title/backgrounds/total_cheese_bg") as Texture2D;
    
    buy_item_cheese_txt = Resources.Load("GUIs/title/txt/buy_item_cheese_txt") as Texture2D;
		item_off_ico = Resources.Load("GUIs/title/icons/free_ico") as Texture2D;
		cost_txt = Resources.Load("GUIs/title/txt/cost_txt") as Texture2D;
    
    tapjoy_btn = Resources.Load("GUIs/title/buttons/tapjoy_btn") as Texture2D;
    
    facebook_btn = Resources.Load("GUIs/title/buttons/askfb_btn") as Texture2D;
    
    // iPhone gets the App Store purchase button texture, and every other platform gets the Google
    // Play one.
    if(Application.platform == RuntimePlatform.IPhonePlayer){
      open_cheese_buy_dlg_btn = Resources.Load("GUIs/title/buttons/purchase_app_store_btn") as Texture2D;
    }else{
		open_cheese_buy_dlg_btn = Resources.Load("GUIs/title/buttons/purchase_google_play_btn") as Texture2D;
    }
    
    cheese = calDigit(UserDataCtrl.getCheese());
		
    // On devices prices arrive later through StoreDataLoaded or StoreDataError, which hide the
    // loading indicator. Elsewhere StoreInfo stays null, so costs come from ItemDataCtrl.
    if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
      NativeAPI.DisplayLoading(true);
      NativeAPI.RequestStoreData();
    }else{
      initShop();
    }

    // Registers UpdatePage by name as this object's purchase callback.
    ServerControl.SetPurchaseDelegate(gameObject, "UpdatePage");
  }
	/// <summary>
	/// Expects fields separated by ';'. The first field is an integer for mark, and each later one
	/// is "id*top*under". For example, "3;pack_1*120*0" gives mark 3 and one entry with top 120 and
	/// under 0. Entries without exactly three parts are skipped, non-numeric numbers make int.Parse
	/// throw, and a repeated id makes Dictionary.Add throw.
	/// </summary>
	public virtual void StoreDataLoaded(string pricedata){
    NativeAPI.DisplayLoading(false);
		if(pricedata.Length <= 0){
			StoreDataError();
			return;
		}
		StoreInfo = new Dictionary<string, StoreItemInfo>();
		
		
		string[] line_datas = pricedata.Split(";".ToCharArray());
		for(int i=0;i<line_datas.Length;i++){
			if(i==0){ // line 0 -- this is mark for checker
        mark = int.Parse(line_datas[i]);
				continue;
			}else{
				string[] content = line_datas[i].Split("*".ToCharArray());
				if(content.Length==3){
					StoreItemInfo info = new StoreItemInfo();
					info.id = content[0];
					info.top = int.Parse(content[1]);
					info.under = int.Parse(content[2]);
					StoreInfo.Add(info.id,info);
				}
			}
		}
		
		initShop();
	}
	/// <summary>
	/// Shows a message dialog whose OK button calls ShopLeave by name.
	/// </summary>
	public virtual void StoreDataError(){
    NativeAPI.DisplayLoading(false);
    
    isDialog = true;
    
    CommonDialog dialog = CommonDialog.CreateDialog(547, 518);
    dialog.Set1Button(Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D, "ShopLeave");
		dialog.deleg = this.gameObject;
    dialog.SetMessage(Resources.Load("GUIs/title/txt/no_store_data") as Texture2D, false);
	}
	/// <summary>
	/// Asks TitleSceneCtrl to change to PAGE_INDEX.SHOP, and does nothing when no instance exists.
	/// </summary>
	public void ShopLeave(){
        
    if(TitleSceneCtrl.inst!=null)
      TitleSceneCtrl.inst.changePage(PAGE_INDEX.SHOP);
  }
	
#region UIコントロール
	
	// Update is called once per frame
	protected void Update () {
    
    if(isLoading){
      return;
    }
    
    // A zero or negative frame time is replaced with 0.016 so button animation still advances.
    float dt = Time.deltaTime;
		if(dt<=0)
			dt = 0.016f;
    updateCheeseAmount -= dt;
    if(updateCheeseAmount <= 0){
      cheese = calDigit(UserDataCtrl.getCheese());
      updateCheeseAmount = 1.0f;
    }
    
		// The first clicked button is handled and Update returns, so that frame reads no touch
		// input. isClick is reset even when a dialog blocked the action.
		for(int i=0;i<itm_data.Length;i++){
			itm_data[i].buy_btn.process(dt);
			if(itm_data[i].buy_btn.isClick){
				
        if(!openBuyDialog&&!isDialog){
          selected_itm_idx = i;
          selected_itm_tex = itm_data[i].ico_tex;
          // A zero total cost means a free pack: index 0 opens rewards, and any other index asks
          // through a dialog whose buttons call RechargeRequest or RechargeNo. Paid packs are
          // bought by appstore_id.
          if(itm_data[i].dcost+itm_data[i].ucost==0){
            if(i == 0){
              ServerControl.OpenRewards();
            }else{
              
              isDialog = true;
            
              CommonDialog dialog = CommonDialog.CreateDialog(CommonDialog.MESSAGE_DLG_WIDTH, 560);
              dialog.Set2Buttons2(Resources.Load("GUIs/title/buttons/fri_bt_02") as Texture2D, Resources.Load("GUIs/title/buttons/cancel_btn") as Texture2D, 15, "RechargeRequest", "RechargeNo",300);
              dialog.deleg = this.gameObject;
              dialog.SetMessage(Resources.Load("GUIs/title/txt/ask_fb_txt") as Texture2D, true);
              
            }
          }else{
            ServerControl.PurchaseCheese(itm_data[i].appstore_id);
          }
				}
				itm_data[i].buy_btn.isClick = false;
				return;
			}
		}
    
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
			int touch_num = Input.touchCount;
			if(touch_num > 0){
				
				for(int i=0;i<touch_num;i++){
					Touch touch = Input.GetTouch(i);
					Vector2 cur = touch.position;
					
					doTouchSelect(cur,touch.phase);
				}
			}
		}else{
			// With a mouse, the press frame is sent as Began, later held frames as Moved, and the
			// release as Ended.
			bool pushed = Input.GetMouseButtonDown(0);
			if(Input.GetMouseButtonUp(0)){
				Vector2 cur = Input.mousePosition;
				doTouchSelect(cur,TouchPhase.Ended);
			}else if(Input.GetMouseButton(0)){
				Vector2 cur = Input.mousePosition;
				doTouchSelect(cur,pushed?TouchPhase.Began:TouchPhase.Moved);
			}
		}
	}
	/// <summary>
	/// Takes screen coordinates with y measured from the bottom and ignores anything below 122/sdp.
	/// Buttons get the point shifted by dialog_rect.y+dialog_y, and a button that takes the touch
	/// stops any scrolling.
	/// </summary>
	protected void doTouchSelect(Vector2 touch, TouchPhase phase){
		if(touch.y < 122/sdp)
			return;
		// Nothing is tapped while the buy dialog is open.
		if(openBuyDialog)
			return;
		if(!openBuyDialog){//購入ダイアログ入ってるとき以外
			for(int i=0;i<itm_data.Length;i++){
				if(itm_data[i].buy_btn.doTouchSelect(touch + new Vector2(0,dialog_rect.y+dialog_y),phase))
					return;
			}
		}
		// Nothing scrolls when the content fits the view.
		if(itm_dialog_rect.height <= dialog_rect.height)
			return;
		switch(phase){
			case TouchPhase.Began:
				Rect touch_sx_rect = scrollview_btn_rect;
				// Thumb top = bg.y + (bg.height - btn.height) * (dialog_y/max_dialog_y). For
				// example, with a bg height of 500, a thumb of 89 and the list scrolled halfway,
				// the thumb sits 205.5 below the bg top.
				touch_sx_rect.y = scrollview_bg_rect.y+(scrollview_bg_rect.height-scrollview_btn_rect.height)*(dialog_y/max_dialog_y);
				
				if(hitTest(touch_sx_rect,touch)){
					last_y = touch.y;
					isHold = true;
					// Dragging the thumb down lowers touch.y, and the negative multiplier then
					// lowers dialog_y, moving the list toward its end. With a scale of 0.5, each
					// unit of thumb travel moves the list 2.
					scroll = -1/scrollview_btn_scale;
				}else if(hitTest(dialog_rect,touch)){
					last_y = touch.y;
					isHold = true;
					scroll = 1;
				}
				break;
			case TouchPhase.Moved:
				if(isHold){
					// Clamps dialog_y to the range -(content height - view height) up to 0.
					dialog_y+=(last_y - touch.y) * scroll;
					last_y = touch.y;
					if(dialog_y>0f){//viewの移動制限
						dialog_y=0f;
					}else if((dialog_y-dialog_rect.height)<-itm_dialog_rect.height){
						dialog_y=-(itm_dialog_rect.height-dialog_rect.height);
					}
				}
				break;
			case TouchPhase.Ended:
				isHold = false;
				break;
			
		}
	}
	/// <summary>
	/// Flips the GUI rect, whose y runs down from the top, against Screen.height so it matches
	/// input coordinates, whose y runs up from the bottom. Edges count as hits.
	/// </summary>
	protected bool hitTest(Rect rec,Vector2 pos){//ヒットテストはRectで定義したほうがよさそう
		return pos.x >= rec.x &&
			   pos.x <= rec.x + rec.width &&
			   pos.y >= Screen.height-(rec.y + rec.height) &&
			   pos.y <= Screen.height-rec.y;
	}
	private void OnDestroy () {
	}
#endregion

#region Instance用のdraw
	public override void draw(float alpha){//こっちがoverride用
    
    if(isLoading){
      return;
    }
    
		GUI.color = new Color (1,1,1,alpha);
		GUI.BeginGroup(grp_rect[0]);
		  GUI.DrawTexture(fixSize(142,120,477,61), total_cheese_bg);
      drawNumber(550,136,0.8f,cheese,0);
		GUI.EndGroup();
    
		GUI.BeginGroup(dialog_rect);
			// Shifts the pack content by dialog_y inside the dialog_rect group.
			Rect itm_rect = new Rect(itm_dialog_rect.x,itm_dialog_rect.y+dialog_y,itm_dialog_rect.width,itm_dialog_rect.height);
			GUI.BeginGroup(itm_rect);

				Rect dlg_rec = new Rect();
				for(int i=0;i<itm_data.Length;i++){
          dlg_rec = grp_rect[i+1];
          // dialog_y is zero or negative, so each pack group grows by the scroll amount.
          dlg_rec.height -= dialog_y;
          // A pack is drawn when it costs something, when its index is above 0 and the user has an
          // invite code, or when it is index 0 and ServerControl.hasRewards is set.
          if(itm_data[i].dcost+itm_data[i].ucost>0||(i>0&&UserDataCtrl.hasInviteCode)||(i==0&&ServerControl.hasRewards)){
            GUI.BeginGroup(dlg_rec);
            drawItem(i);
            GUI.EndGroup();
          }
				}

			GUI.EndGroup();
		GUI.EndGroup();
			
			// The scrollbar shows only when the content is taller than the view, the same test
			// doTouchSelect uses before scrolling.
			if(itm_dialog_rect.height > dialog_rect.height){
					GUI.BeginGroup(grp_rect[MAX_GROUP-1]);
				GUI.DrawTexture(scrollview_bg_rect,scrollview_bg);
		    		Rect btn_scroll_rect = scrollview_btn_rect;
				btn_scroll_rect.y = scrollview_bg_rect.y+(scrollview_bg_rect.height-scrollview_btn_rect.height)*(dialog_y/max_dialog_y);
				
				GUI.DrawTexture(btn_scroll_rect,scrollview_btn);
				GUI.EndGroup();
			}
	}
	private void drawItem(int idx){
  
    GUI.DrawTexture(itm_data[idx].ico_rec,itm_data[idx].ico_tex);
    GUI.DrawTexture(itm_data[idx].dialog_bg_rec,cheese_item_dlg_bg);
    
		GUI.DrawTexture(itm_data[idx].name_rec,itm_data[idx].name_tex);
    
		GUI.DrawTexture(itm_data[idx].des_rec,itm_data[idx].des_tex);
    
    GUI.DrawTexture(itm_data[idx].cost_txt_rec,cost_txt);
    drawNumber(360,itm_data[idx].num_y,0.7f,itm_data[idx].cost,0);
    
		itm_data[idx].buy_btn.draw();//金額テキスト
		
		if(itm_data[idx].off_tex!=null)
			GUI.DrawTexture(itm_data[idx].off_ico_rec,itm_data[idx].off_tex);
	}
#endregion
#region データ用シェアドメソッド
	private void addItem(int idx, int n){
	}
	
	/// <summary>
	/// After calDigit(n), numbers below 10 get an extra 0 entry appended. The cost is then rebuilt
	/// from the new buy_num.
	/// </summary>
	private void changeBuyNumber(int idx, int n){
		itm_data[idx].buy_num = n;
		itm_data[idx].buy_no = calDigit(n);
    if(n<10)
      itm_data[idx].buy_no.Add(0);
    updateCost(idx);
	}
	private void setDiscount(int idx, int cost, int ucost){
		setCost(idx,cost,ucost);
    // A non-null off_tex makes drawItem draw item_off_ico over the pack.
    itm_data[idx].off_tex = item_off_ico;
	}
	private void setCost(int idx, int cost, int ucost){
		itm_data[idx].dcost = cost;
		itm_data[idx].ucost = ucost;
		updateCost(idx);
	}
	/// <summary>
	/// When ucost is above 0, the list is calDigit(ucost), then an entry of 27 or 28 for the listed
	/// mark values, then calDigit(dcost*buy_num); otherwise it is only calDigit(dcost*buy_num). The
	/// mark itself is then appended or inserted first for the listed values. For example, with
	/// ucost 0, dcost 120, buy_num 1 and mark 16, the list is 16 followed by calDigit(120).
	/// </summary>
	private void updateCost(int idx){
		
		int next_n = itm_data[idx].ucost;
		if(next_n>0){
			itm_data[idx].cost = calDigit(next_n);
      
      switch(mark){
        case 15:
        case 17:
        case 20:
        case 21:
        case 22:
        case 23:
        case 24:
        case 25:
        case 26:
          itm_data[idx].cost.Add(27);
          break;
        case 12:
        case 16:
        case 18:
        case 19:
          itm_data[idx].cost.Add(28);
          break;
      }
      
			itm_data[idx].cost.AddRange(calDigit(itm_data[idx].dcost*itm_data[idx].buy_num));
		}else{
			itm_data[idx].cost = calDigit(itm_data[idx].dcost*itm_data[idx].buy_num);
		}

    switch(mark){
      case 12:
      case 15:
      case 19:
      case 21:
      case 22:
      case 23:
      case 24:
      case 25:
      case 26:
        itm_data[idx].cost.Add(mark);
        break;
      case 16:
      case 17:
      case 18:
      case 20:
        itm_data[idx].cost.Insert(0,mark);
        break;
    }
	}
#endregion
  
  protected void initShop(){
    float y = 0;
    
		for(int i=0;i<itm_data.Length;i++){
			itm_data[i] = new ShopPageItemData();
			itm_data[i].ico_tex = ItemResCtrl.inst.getCheeseIcon(i);
			
			itm_data[i].name_tex = ItemResCtrl.inst.getCheeseName(i);
			itm_data[i].des_tex = ItemResCtrl.inst.getCheeseDescription(i);
      
      // Rows are placed 156 apart. Without rewards, pack i starts at 156*(i-1), so pack 1 starts
      // at 0 and pack 0 sits one row above it.
      if(ServerControl.hasRewards){
        y = 156*(i);
      }else{
        y = 156*(i-1);
      }
			itm_data[i].ico_rec = fixSize(5,y+20,itm_data[i].ico_tex.width,itm_data[i].ico_tex.height);
			itm_data[i].off_ico_rec = fixSize(-5,y+5,74,62);
			itm_data[i].dialog_bg_rec = fixSize(120,y,480,146);
			itm_data[i].name_rec = fixSize(150,y+10,itm_data[i].name_tex.width,itm_data[i].name_tex.height);
      
			itm_data[i].des_rec = fixSize(150,y+38,itm_data[i].des_tex.width,itm_data[i].des_tex.height);
      
			itm_data[i].add_number_btn_rec = fixSize(420,y+26,44,66);
      
			itm_data[i].buy_btn_rec = fixSize(464,y+41,107,64);
			
			itm_data[i].num_y = y+96;
			
			itm_data[i].cost_txt_rec = fixSize(160,y+96,cost_txt.width,cost_txt.height);
      
      itm_data[i].buy_no = calDigit(itm_data[i].buy_num);
      itm_data[i].buy_no.Add(0);
			
      // The id must match a key from the store reply. If it doesn't, both costs stay 0 and the
      // pack is treated as free.
      itm_data[i].appstore_id = "mimerio.btc.en.cheese_pack_"+i;
			int normal_cost = 0;
			int under_cost = 0;
			
			if(StoreInfo==null){//テストだけ
				normal_cost = ItemDataCtrl.inst.getCheeseCost(i);
			}else{
				if(StoreInfo.ContainsKey(itm_data[i].appstore_id)){
					normal_cost = StoreInfo[itm_data[i].appstore_id].top;
					under_cost = StoreInfo[itm_data[i].appstore_id].under;
				}
			}
			
			setCost(i,normal_cost,under_cost);
			
      
      
			itm_data[i].buy_btn = new AniButton();
      // Free packs use tapjoy_btn at index 0 and facebook_btn at other indexes.
      if(normal_cost+under_cost==0){
        if(i==0)
          itm_data[i].buy_btn.init(tapjoy_btn,new Rect(470,y+36,106,74),sdp);
        else
          itm_data[i].buy_btn.init(facebook_btn,new Rect(470,y+36,106,74),sdp);
      }else{
        itm_data[i].buy_btn.init(open_cheese_buy_dlg_btn,new Rect(470,y+36,106,74),sdp);
      }
			
		}
		// 146 is the height of a row, so max_y is the bottom of the last pack's row. For example,
		// with 4 packs and rewards on, max_y is 468+146 = 614, or 458 when the user has no invite
		// code.
		max_y = y+146;
    if(!UserDataCtrl.hasInviteCode)
      max_y -= 156;

		dialog_rect = fixSize(10,200,600,ht-320);
    itm_dialog_rect = fixSize(0,0,620,max_y);
		
		scrollview_bg_rect = fixSize(620,200,20,ht-320);
		
		// This is the view-to-content height ratio, which doTouchSelect uses to scale thumb drags.
		scrollview_btn_scale = dialog_rect.height/itm_dialog_rect.height;
		scrollview_btn_rect = fixSize(620,200,20,89);
		
		buy_dialog_bg_rect = fixSize(46,240,547,518);
		buy_txt_rect = fixSize(130.5f,280,379,102);
		selected_itm_rect = fixSize(267.5f,440,106,106);
		
		// This is zero or negative when the content overflows. It is the lowest allowed dialog_y
		// and the divisor for the thumb position.
		max_dialog_y = dialog_rect.height - itm_dialog_rect.height;
		
    // Pack 0 always ends with zero cost and the off badge, whatever the store price, so Update
    // treats it as the rewards entry.
    setDiscount(0,0,0);
		
    isLoading = false;
	}
  
  /// <summary>
  /// Refreshes the total and plays sound 21. It opens a thank-you dialog only when none is showing,
  /// and marks TitleSceneCtrl as in a dialog until PurchaseOK clears it.
  /// </summary>
  public override void UpdatePage(string s){
    
    cheese = calDigit(UserDataCtrl.getCheese());
    csound.SeReq(21);
    
    if(!isDialog){
      
      if(TitleSceneCtrl.inst!=null){
        TitleSceneCtrl.inst.isDialog = true;
      }
      
      isDialog = true;
      
      CommonDialog dialog = CommonDialog.CreateDialog(547, 518);
      dialog.Set1Button(Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D, "PurchaseOK");
      dialog.deleg = this.gameObject;
      dialog.SetMessage(Resources.Load("GUIs/title/txt/buy_thank_you") as Texture2D, false);
    }
  }
  
  public void PurchaseOK(){
    if(TitleSceneCtrl.inst!=null){
      TitleSceneCtrl.inst.isDialog = false;
    }
		isDialog = false;
	}
  
	/// <summary>
	/// When Facebook is already connected, this sends the request now; otherwise it registers
	/// FBLoginDone and starts login. Either way the dialog state is cleared at once.
	/// </summary>
	public void RechargeRequest(){
    if(UserDataCtrl.fb_did_connect){
	      NativeAPI.FBSendRequest("request_energy");
      }else{
        ServerControl.inst.setFBDelg(this.gameObject,"FBLoginDone");
        NativeAPI.FBLogin();
      }
    
		isDialog = false;
	}
  /// <summary>
  /// Sends the request only if the login left Facebook connected.
  /// </summary>
  public void FBLoginDone(){
      if(UserDataCtrl.fb_did_connect){
        NativeAPI.FBSendRequest("request_energy");
    }
  }
  public void RechargeNo(){
		isDialog = false;
	}
}
