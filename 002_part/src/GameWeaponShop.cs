/*
 * Runs an in-battle weapon shop overlay on top of WeaponShopPage. Create builds a single instance,
 * refusing a second while inst is set. Start sizes the item and page data from the weapon count,
 * computes screen scaling in gameInit, loads textures and buttons, then calls initShop. OnGUI dims
 * the screen, draws page group 1 and a back button that sends the message named cancel_f to
 * parent. GoToCheeseShop opens a cheese shop and sets isCheeseShop, which suspends this page's
 * OnGUI and Update until BuyCheeseClose clears it.
 */
using UnityEngine;

public class GameWeaponShop : WeaponShopPage
{
	WeaponShopPage weaponShop;
	
	public static GameWeaponShop inst = null;
	
	Texture2D black;
	Texture2D cancel;
	Rect all_screen;
	Rect cancelR;
	public GameObject parent = null;
	public string cancel_f = null;

	bool isCheeseShop = false;

	float _targetWidth;
	float _targetHt;
	float _sdp;
	float _wt;
	float _ht;
	
	public override void GoToCheeseShop()
	{
		// Purchase completion is routed to BuyCheeseDone on this object. Closing the cheese shop
		// calls BuyCheeseClose.
		ServerControl.SetPurchaseDelegate(gameObject, "BuyCheeseDone");
		GameCheeseShop.Create(this.gameObject, "BuyCheeseClose");
		isCheeseShop = true;
	}
	
	public void BuyCheeseClose()
	{
		isCheeseShop = false;
		GameCheeseShop.Close();
		pageClose = false;
	}

	public void BuyCheeseDone()
	{
		// Shows a thank-you dialog whose OK button calls the empty ThankyouDone here. It refreshes
		// coins from the new cheese total, then closes the cheese shop.
		CommonDialog dlgT = CommonDialog.CreateDialog(547, 518);
		dlgT.Set1Button(Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D,
				"ThankyouDone");
		dlgT.deleg = this.gameObject;
		dlgT.SetMessage(Resources.Load("GUIs/title/txt/buy_thank_you") as Texture2D, false);
		coins = calDigit( UserDataCtrl.getCheese() );
		BuyCheeseClose();
	}

	public void ThankyouDone()
	{
	}
	
	public static void Create(GameObject _parent, string _cancel_f)
	{
		// If an instance already exists, nothing changes, including its parent and cancel_f.
		// OnDestroy clears inst so that a later Create can build again.
		if( inst == null )
		{
			GameObject go = new GameObject("game_weapon");
			inst = go.AddComponent<GameWeaponShop>();
			inst.parent = _parent;
			inst.cancel_f = _cancel_f;
		}
	}
	
	public static void Close()
	{
		if( inst != null )
		{
			GameObject.Destroy(inst.gameObject);
		}
	}

	void OnDestroy()
	{
		inst = null;
	}
	
	void gameInit()
	{
		_targetWidth = 640;
		_targetHt = 960;
		_wt = Screen.width;
		_ht = Screen.height;
		// Converts to a 640-unit-wide design space. For a 1280×1920 screen, _sdp is 0.5, so wt is
		// 640 and ht is 960. fixSize divides by sdp to get back to pixels.
		_sdp = _targetWidth/_wt;
		
		_ht *= _sdp;
		_wt *= _sdp;
		out_x_ = _wt;
		
		isLoading = true;
		
		sdp = _sdp;
		wt = _wt;
		ht = _ht;
		// out_x_/sdp is the screen width in pixels, so SPEED is pixels per second over
		// FADE_IN_TIME.
		SPEED = out_x_/sdp/FADE_IN_TIME;
		
		grp_rect = new Rect[MAX_GROUP];
		for( int i = 0; i < MAX_GROUP; i++ )
		{
			grp_rect[i] = fixSize(0, 0, wt, ht);
		}
		current_grp = 0;
		
		fadeDone = true;
	}
	
	void Start()
	{
		ItemDataCtrl idc = ItemDataCtrl.inst;
		int maxW = idc.weaponCount();
		itm_data = new ShopPageItemData[maxW];
		// One group more than the weapon count. It must be set before gameInit, which allocates
		// grp_rect by MAX_GROUP.
		MAX_GROUP = maxW+1;
			
		gameInit();
		
		cancel = Resources.Load("GUIs/title/buttons/backtobattle_btn") as Texture2D;
		// The back button is scaled by 1.3, centred horizontally and placed 20 design units above
		// the bottom edge.
		cancelR = fixSize( (wt-cancel.width*1.3f)/2, ht-cancel.height*1.3f-20,
				cancel.width*1.3f, cancel.height*1.3f);
		black = Resources.Load("GUIs/black") as Texture2D;
		
		// Kept in raw pixels rather than fixSize, since it always covers the whole screen.
		all_screen = new Rect(0, 0, Screen.width, Screen.height);
		
		scrollview_bg = Resources.Load("GUIs/title/backgrounds/scrollview_bg") as Texture2D;
		scrollview_btn = Resources.Load("GUIs/title/buttons/scrollview_btn") as Texture2D;
		buy_item_dialog_bg = Resources.Load("GUIs/title/backgrounds/buy_item_dialog_bg") as Texture2D;
		buy_weapon_done_txt = Resources.Load("GUIs/title/txt/buy_weapon_done_txt") as Texture2D;
		buy_number_txt = Resources.Load("GUIs/title/txt/buy_number_txt") as Texture2D;
		item_off_ico = Resources.Load("GUIs/title/icons/item_off_ico") as Texture2D;
		open_item_btn_tex = Resources.Load("GUIs/title/buttons/open_item_btn") as Texture2D;
		total_coin_bg = Resources.Load("GUIs/title/backgrounds/total_cheese_bg") as Texture2D;
		buy_item_coin_txt = Resources.Load("GUIs/title/txt/buy_item_cheese_txt") as Texture2D;
		
		weapon_dlg_bg = Resources.Load("GUIs/title/backgrounds/shop_item_dlg_bg") as Texture2D;
		req_coin_txt = Resources.Load("GUIs/title/txt/req_cheese_txt") as Texture2D;
		
		total_coin_txt = Resources.Load("GUIs/title/txt/total_cheese_txt") as Texture2D;

		coins = calDigit( UserDataCtrl.getCheese() );
		
		cancel_btn = new AniButton();
		ok_btn1 = new AniButton();
		ok_btn2 = new AniButton();
		
		cancel_btn.init(TitleResCtrl.inst.cancel_btn, new Rect(117.66f, 639.0f, 182, 75), sdp);
		ok_btn1.init(TitleResCtrl.inst.ok_btn, new Rect(351.33f, 640, 181, 73), sdp);
		ok_btn2.init(TitleResCtrl.inst.ok_btn, new Rect(230.00f, 640.0f, 181, 73), sdp);
		
		initShop();
	}
	
	void OnGUI()
	{
		if( isCheeseShop == true )
			return;
			
		GUI.color = new Color(1, 1, 1, 0.5f);
		GUI.DrawTexture(all_screen, black);
		GUI.color = Color.white;
		
		draw(1);
		
		GUI.DrawTexture(cancelR, cancel);
		// The texture is drawn first, then an invisible button on the same rect catches the click.
		// The message is sent only when a parent is set.
		if( GUI.Button(cancelR, GUIContent.none, GUIStyle.none) &&
			this.parent )
		{
			this.parent.SendMessage(cancel_f, string.Empty);
		}
	}
	
	void Update()
	{
		if( isCheeseShop == true )
			return;
			
		base.Update();
	}

	public override Rect fixSize(float x, float y, float w, float h)
	{
		return new Rect(x/sdp, y/sdp, w/sdp, h/sdp);
	}	
}
