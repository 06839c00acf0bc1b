/*
 * Shows the inherited cheese shop as a single overlay object made on demand, drawn over a
 * half-dimmed screen with a close button at the bottom. Create builds it only while no instance
 * exists, and OnDestroy clears inst, so Close followed by Create yields a new one. Start sets the
 * group count before gameInit, since gameInit allocates one rect per group.
 */
using UnityEngine;

public class GameCheeseShop : CheeseShopPage
{

    CheeseShopPage cheeseShop;
    Texture2D black;
    Texture2D cancel;
    Rect all_screen;
    Rect cancelR;
    public GameObject parent;
	/// <summary>
	/// Name of the message sent to parent when the close button is pressed; it is sent with an
	/// empty string.
	/// </summary>
	public string cancel_f;

    public static GameCheeseShop inst = null;

	public static void Create(GameObject _parent, string _cancel_f)
	{
		if (inst == null)
		{
			GameObject go = new GameObject ("game_cheese");
			inst = go.AddComponent<GameCheeseShop> ();
			inst.parent = _parent;
			inst.cancel_f = _cancel_f;
		}
	}

	public static void Close()
	{
		if (inst != null)
		{
			Destroy (inst.gameObject);
		}
	}

    void OnDestroy()
    {
        inst = null;
    }

	float _targetWidth;
	float _targetHt;
	float _sdp;
	float _wt;
	float _ht;

	/// <summary>
	/// Maps the screen to a 640-wide design space: on a 1080x1920 screen sdp is 640/1080 ≈ 0.593,
	/// wt becomes 640 and ht about 1138, and fixSize divides by sdp to get back to pixels.
	/// </summary>
	private void gameInit()
	{
		_targetWidth = 640f;
		_targetHt = 960f;
		_wt = Screen.width;
		_ht = Screen.height;
		
		_sdp = _targetWidth/_wt;
		_ht *= _sdp;
		_wt *= _sdp;
		
		out_x_ = _wt;
		
		isLoading = true;
		
		sdp = _sdp;
		wt = _wt;
		ht = _ht;
		SPEED = out_x_/sdp/FADE_IN_TIME;
		grp_rect = new Rect[MAX_GROUP];
		for(int i = 0; i < MAX_GROUP;i++)
		{
			grp_rect[i] = fixSize(0, 0, wt, ht);
		}
		current_grp = 0;
	}

    void Start()
    {
		int itemCount = ItemDataCtrl.inst.cheeseItemCount();
		itm_data = new ShopPageItemData[itemCount];
        // One group per cheese item plus one more; it must be set before gameInit, which sizes
        // grp_rect from it.
        MAX_GROUP = itemCount + 1;

		gameInit ();

        cancel = Resources.Load("GUIs/ainfo/close") as Texture2D;
        // Centres the close button horizontally and places it 20 design units above the bottom
        // edge.
        cancelR = fixSize(wt / 2 - cancel.width / 2, ht - cancel.height - 20, cancel.width, cancel.height);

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

        black = Resources.Load("GUIs/black") as Texture2D;
        all_screen = new Rect(0, 0, Screen.width, Screen.height);

        if (Application.platform == RuntimePlatform.IPhonePlayer)
            open_cheese_buy_dlg_btn = Resources.Load("GUIs/title/buttons/purchase_app_store_btn") as Texture2D;
        else
            open_cheese_buy_dlg_btn = Resources.Load("GUIs/title/buttons/purchase_google_play_btn") as Texture2D;

        cheese = calDigit(UserDataCtrl.getCheese());
        initShop();
    }

    void OnGUI()
    {
        GUI.color = new Color(1, 1, 1, 0.5f);
        GUI.DrawTexture(all_screen, black);
        GUI.color = Color.white;

        draw(1.0f);


		// GUIStyle.none draws only the texture with no button frame; the press does nothing if
		// parent is unset.
		if (GUI.Button (cancelR, cancel, GUIStyle.none))
		{
			if (parent)
				parent.SendMessage (cancel_f, string.Empty);
		}

    }

    void Update()
    {
        base.Update();
    }
	
	public override Rect fixSize(float x, float y, float w, float h)
	{
		return new Rect(x / sdp, y / sdp, w / sdp, h / sdp);
	}
}
