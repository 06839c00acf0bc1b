/*
 * Shows how many presents the player has against a fixed maximum, with either a button to collect
 * them or a notice that there are none. Start loads the textures and the header layout. If a code
 * is stored under SNSMYCODE it asks the server for the count; otherwise it passes "0" straight to
 * getInviteNum. getInviteNum parses the count, lays out the remaining rectangles (whose gaps
 * depend on whether the count is positive), builds the digit list pcount and clears isLoading.
 * draw renders the count in red and shows either the collect button or the no-present text.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// Present Page
public class PresentPage : BodyPage2 {
	/// <summary>
	/// Maximum shown beside the count; its digits lead pcount.
	/// </summary>
	private const int MAX_PRESENT = 10;
	
	private Texture2D black_bg;
	private Texture2D scene_bg;
	private Texture2D header;
	private Texture2D back_btn;
	private Texture2D present_tab;
	private Texture2D present_count_txt;
	private Texture2D no_present_txt;
	private Texture2D home_btn;
	private Texture2D get_present_btn;
	
	private Rect scene_rect;
	private Rect header_rect;						
	private Rect back_btn_rect;
	private Rect present_tab_rect;
	private Rect present_count_txt_rect;
	private Rect no_present_txt_rect;
	private Rect home_btn_rect;
	private Rect get_present_btn_rect;

	/// <summary>
	/// Top-left point where drawNumber starts the digits; set in getInviteNum.
	/// </summary>
	private float itm_num_x,itm_num_y;

	/// <summary>
	/// Entries passed to drawNumber: the digits of MAX_PRESENT, then MAX_PRESENT itself, then the
	/// count's digits.
	/// </summary>
	List<int> pcount = new List<int>();
	int present_count;

	void Start(){
		init();

		black_bg = Resources.Load("GUIs/Black") as Texture2D;
		scene_bg = Resources.Load("GUIs/title/backgrounds/b0") as Texture2D;
		header = Resources.Load("GUIs/before_title/header/item_code") as Texture2D;
		back_btn = Resources.Load("GUIs/title/buttons/back_btn") as Texture2D;
		present_tab = Resources.Load("GUIs/before_title/img/present_tab") as Texture2D;
		present_count_txt = Resources.Load("GUIs/before_title/txt/present_count_txt") as Texture2D;
		no_present_txt = Resources.Load("GUIs/before_title/txt/no_present_txt") as Texture2D;
		home_btn = Resources.Load("GUIs/before_title/buttons/home_btn") as Texture2D;
		get_present_btn = Resources.Load("GUIs/before_title/buttons/get_present_btn") as Texture2D;

		scene_rect = fixSize(0f,0f,wt,ht);
		header_rect = fixSize(0f,0f,wt,header.height);
		back_btn_rect = fixSize(20,20,back_btn.width,back_btn.height);
		// Without a stored code the server is not asked, and the page lays out as having no
		// presents.
		string userid = PlayerPrefs.GetString("SNSMYCODE",string.Empty);
		if(userid.Length > 0) {
			StartCoroutine(ServerControl.NumberInviteCode(userid,gameObject,"getInviteNum"));
		}
		else {
			getInviteNum("0");
		}
	}

	public void getInviteNum(string num) {
		// Free height depends on the bottom element: the no-present text by default, or the
		// collect button when the count is positive.
		float yp_sum = ht - header.height - present_count_txt.height - no_present_txt.height;
		present_count = 0;
		// Null or empty input leaves the count at 0; any other string goes through int.Parse,
		// which throws on text that is not an integer.
		if(num != null && num.Length > 0) {
			present_count = int.Parse(num);
		}
		if(present_count > 0) {
			yp_sum = ht - header.height - present_count_txt.height - get_present_btn.height;
		}
		float xp = (wt - present_tab.width) * 0.5f;
		float yp = header.height + yp_sum * 0.04f;
		present_tab_rect = fixSize(xp,yp,present_tab.width,present_tab.height);

		// x_sum is the spare width after the label and room for five glyphs as wide as
		// number_tex[0]; the label starts at 40% of it.
		float x_sum = wt - present_count_txt.width - BeforeTitleCtrl.inst.number_tex[0].width * 5;
		xp = x_sum * 0.4f;
		yp = yp + present_tab.height + yp_sum * 0.04f;
		present_count_txt_rect = fixSize(xp,yp,present_count_txt.width,present_count_txt.height);
		// Digits start past the label and the five-glyph space plus 1% of x_sum, and 2 pixels
		// below the label's top.
		itm_num_x = xp + present_count_txt.width + BeforeTitleCtrl.inst.number_tex[0].width * 5 + x_sum * 0.01f;
		itm_num_y = yp + 2;

		float height = 0f;
		xp = (wt - home_btn.width) * 0.5f;
		// height is still 0 here, so the home button sits 8% of yp_sum below the count label's
		// top.
		yp = yp + height + yp_sum * 0.08f;
		home_btn_rect = fixSize(xp,yp,home_btn.width,home_btn.height);

		if(present_count > 0) {
			xp = (wt - get_present_btn.width) * 0.5f;
			// Either bottom element is placed one label height plus 4% of yp_sum below the home
			// button's top.
			yp = yp + present_count_txt.height + yp_sum * 0.04f;
			get_present_btn_rect = fixSize(xp,yp,get_present_btn.width,get_present_btn.height);
			height = get_present_btn.height;
		}
		else {
			xp = (wt - no_present_txt.width) * 0.5f;
			yp = yp + present_count_txt.height + yp_sum * 0.04f;
			no_present_txt_rect = fixSize(xp,yp,no_present_txt.width,no_present_txt.height);
			height = no_present_txt.height;
		}
		
		// calDigit(MAX_PRESENT) must return at least two entries, since indices 0 and 1 are read.
		// Insertions at index 0 land in reverse order: if calDigit gives [1,0] for 10 and [3] for
		// 3, pcount becomes [1,0,10,3].
		pcount = calDigit(present_count);
		List<int> mcount = new List<int>();
		mcount = calDigit(MAX_PRESENT);
		pcount.Insert(0,MAX_PRESENT);
		pcount.Insert(0,mcount[1]);
		pcount.Insert(0,mcount[0]);

		// Set last, after every rectangle and pcount are ready.
		isLoading = false;
	}

	void Update() {
	}

	// ページ内の描画
	public override void draw(float alpha) {
		GUI.DrawTexture(scene_rect,scene_bg);
		GUI.color = new Color(1f,1f,1f,alpha);
		GUI.DrawTexture(header_rect,header);
		if(doPicButton(back_btn_rect,back_btn,true)){
			BeforeTitleCtrl.inst.backPage();
		}
		GUI.BeginGroup(grp_rect[0]);
			GUI.DrawTexture(present_tab_rect,present_tab);
		GUI.EndGroup();
		GUI.BeginGroup(grp_rect[1]);
			GUI.DrawTexture(present_count_txt_rect,present_count_txt);
			// The count is drawn in red, then the colour is reset to white with the same alpha for
			// the elements that follow.
			GUI.color = new Color(1f,0f,0f,alpha);
			drawNumber(itm_num_x,itm_num_y,1f,pcount,0);
			GUI.color = new Color(1f,1f,1f,alpha);
		GUI.EndGroup();
		GUI.BeginGroup(grp_rect[2]);
			// A count of zero or below shows the notice; get_present_btn_rect is set only when the
			// count is positive, which matches this test.
			if(present_count <= 0) {
				GUI.DrawTexture(no_present_txt_rect,no_present_txt);
			}
			else {
				if(doPicButton(get_present_btn_rect,get_present_btn,true)){

				}
			}
		GUI.EndGroup();
		GUI.BeginGroup(grp_rect[3]);
			if(doPicButton(home_btn_rect,home_btn,true)){
				// The home button switches to the ITEM_CODE page instead of stepping back like the
				// back button.
				BeforeTitleCtrl.inst.changePage(BF_PAGE_INDEX.ITEM_CODE);
			}
		GUI.EndGroup();
	}
}
