/*
 * Shows a paged grid of cat icons, twenty per page, and opens a dialog with the chosen cat's 3D
 * model when an icon is pressed. Start saves and moves the main camera, hides the map's renderers,
 * loads textures and lays out twenty reusable CatMemoData slots, then calls updatePage to fill
 * them for the current page. draw renders either the grid with page buttons or the dialog,
 * switched by isCatDialogOpen. Pressing an icon calls loadCatModel, and Update then cycles that
 * model between a looping idle clip and a one-shot attack clip. OnDestroy restores the camera and
 * re-enables the renderers that were hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatMemoPage : BodyPage 
{
	#region Const Variables

	/// <summary>
	/// Indices into anim_name, which follows the order of the model's animation states, so a model
	/// needs at least three clips.
	/// </summary>
	private const int ANIMATE_IDLE		= 0;
	private const int ANIMATE_ATTACK 	= 2;
	
	private const int CAT_PER_PAGE	= 20;
	private const int CAT_PER_ROW 	= 5;
	private const int CAT_PER_COLUME 	= 4;
	
	private const int CAT_MEMO_BG_WIDTH 	= 676;
	private const int CAT_MEMO_BG_HEIGHT 	= 690;
	
	private const int CAT_NAME_BAR_WIDTH	= 480;
	private const int CAT_NAME_BAR_HEIGHT	= 47;
	
	private const int CAT_NAME_WIDTH	= 481;
	private const int CAT_NAME_HIGH		= 79;
	
	private const float ico_size 	= 102f;
	
	#endregion
	#region Variables

	private GameObject cat_obj;
	
	private GameObject stat_bg_obj;
	
	private GameObject cat_list;

	private GameObject parent;

	/// <summary>
	/// Twenty slots that are laid out once in Start and refilled by updatePage on every page
	/// change.
	/// </summary>
	private CatMemoData[] cmdata;
	
	private List<int> page_num;
	private List<int> max_page_num;

	private List<string> anim_name = new List<string>();
	/// <summary>
	/// Only the map renderers that disableMap switched off, so OnDestroy turns back on exactly
	/// those.
	/// </summary>
	private List<Renderer> rdr = new List<Renderer>();

	private Vector3 default_pos = new Vector3();
	
	private Vector3		start_cam_pos = new Vector3();
	private Quaternion	start_cam_rot = new Quaternion();
	
	/// <summary>
	/// Seconds spent idle so far, compared against the random anim_time chosen by initAnim.
	/// </summary>
	private float anim_timer;
	private float anim_time;
	
	private int total_cat;
	private int selected_idx;
	/// <summary>
	/// Slot index on the current page (0 to 19), while selected_idx is the global cat index.
	/// </summary>
	private int selected_sidx;
	private int max_page;
	private int current_page;
	
	private bool isAnimate;
	private bool isCatDialogOpen;
	
	private Shader shader;

	private float	old_x;
	
	private Texture2D cat_memo_bg;
	private Texture2D unknown_cat;

	private Texture2D num_bg;
	
	private Texture2D memo_page_num_bg;
	private Texture2D prev_memo_page_btn;
	private Texture2D next_memo_page_btn;
	
	private Texture2D cat_name_bar;
	private Texture2D cat_name;
	
	private Rect cat_memo_bg_rect;
	private Rect memo_page_num_bg_rect;
	private Rect prev_memo_page_btn_rect;
	private Rect next_memo_page_btn_rect;
	private Rect cat_name_bar_rect;
	private Rect cat_name_rect = new Rect();
	
	private Rect close_dialog_btn_rect;
	#endregion

	#region MonoBehaviour Functions

	void Start() 
	{
		start_cam_pos = Camera.main.transform.position;
		start_cam_rot = Camera.main.transform.rotation;
		
		Camera.main.transform.position	= new Vector3(0f,0f,-6f);
		Camera.main.transform.LookAt(Vector3.zero);

		init();

		if(CatResCtrl.inst == null) {
			CatResCtrl.inst = new CatResCtrl();
			CatResCtrl.inst.init();
		}

		disableMap();
		loadBackground();

		cat_memo_bg		= Resources.Load("GUIs/title/backgrounds/cat_memo_bg") as Texture2D;
		unknown_cat		= Resources.Load("GUIs/CatData/icons/unknown_cat") as Texture2D;

		num_bg			= Resources.Load("GUIs/title/backgrounds/cat_num_bg") as Texture2D;

		memo_page_num_bg	= Resources.Load("GUIs/title/backgrounds/memo_page_num_bg") as Texture2D;
		prev_memo_page_btn	= Resources.Load("GUIs/title/buttons/prev_memo_page_btn") as Texture2D;
		next_memo_page_btn	= Resources.Load("GUIs/title/buttons/next_memo_page_btn") as Texture2D;

		cat_name_bar = Resources.Load("GUIs/title/backgrounds/cat_name_bar") as Texture2D;
		
		cat_memo_bg_rect		= fixSize(0, 100, CAT_MEMO_BG_WIDTH, CAT_MEMO_BG_HEIGHT);
		
		total_cat	= CharDataCtrl.inst.totalCat();
		// Zero-based last page. For example, 45 cats give 44 / 20 = 2, so pages 0 to 2; with 0
		// cats integer division gives 0, so there is still one page.
		max_page	= (total_cat-1) / CAT_PER_PAGE;
		
		current_page	= 0;
		
		max_page_num	= calDigit(max_page + 1);
		
		cmdata		= new CatMemoData[CAT_PER_PAGE];
		
		float space_h		= wt - 510f;
		float space_v		= 282f - 4 * num_bg.height;
		
		float start_x		= space_h * FADE_IN_TIME;
		float start_y		= 100f + space_v * 0.335f;
		
		for(int i=0; i<CAT_PER_PAGE; ++i) {
			cmdata[i]		= new CatMemoData();
			
			// Row-major placement: slot 7 lands in column 7 % 5 = 2 and row 7 / 5 = 1.
			float n_col		= i % CAT_PER_ROW;
			float n_row		= i / CAT_PER_ROW;
			
			float ico_x		= start_x + n_col * (space_h * 0.11f + ico_size);
			float ico_y		= start_y + n_row * (space_v * 0.11f + ico_size + num_bg.height);
			cmdata[i].ico_rect	= fixSize(ico_x, ico_y, ico_size, ico_size);
			
			ico_x = ico_x + (ico_size - num_bg.width) * 0.5f;
			// The number plate sits under the icon, centred horizontally by the half-difference of
			// widths.
			ico_y = ico_y + ico_size + space_h * 0.01f;
			cmdata[i].num_rect	= fixSize(ico_x, ico_y, num_bg.width, num_bg.height);
		}

		// Fills the slots and page_num, which draw needs on its first call.
		updatePage();

		start_y		= 792f;
		
		space_h		= wt - memo_page_num_bg.width - prev_memo_page_btn.width - next_memo_page_btn.width;
		start_x		= space_h * 0.45f;
		float btn_y	= start_y + (memo_page_num_bg.height - prev_memo_page_btn.height) * 0.5f;
		
		prev_memo_page_btn_rect = fixSize(start_x, btn_y, prev_memo_page_btn.width, prev_memo_page_btn.height);
		
		start_x	= start_x + prev_memo_page_btn.width + space_h * 0.05f;
		
		memo_page_num_bg_rect = fixSize(start_x, start_y, memo_page_num_bg.width, memo_page_num_bg.height);
		
		start_x	= start_x + memo_page_num_bg.width + space_h * 0.05f;
		
		next_memo_page_btn_rect = fixSize(start_x, btn_y, next_memo_page_btn.width, next_memo_page_btn.height);
		
		start_x	= (wt - CAT_NAME_BAR_WIDTH) * 0.5f;
		start_y	= (ht - 578f) * 0.5f + 578f - CAT_NAME_BAR_HEIGHT - 80f;
		
		cat_name_bar_rect = fixSize(start_x, start_y, CAT_NAME_BAR_WIDTH, CAT_NAME_BAR_HEIGHT);

		start_x 	= (wt - 181) * 0.5f;
		start_y		= (ht - 578f) * 0.5f + 578f - 20f;

		close_dialog_btn_rect = fixSize(start_x, start_y, 181, 73);

		isLoading = false;
	}

	void Update() 
	{
		// Start clears isLoading only at its end, so nothing runs on a half-built page.
		if(isLoading) return;

		if(old_x != TitleSceneCtrl.inst.slide_x) {
			old_x	= TitleSceneCtrl.inst.slide_x;
		}
		
		if(cat_obj != null) {
			// While the attack is playing, waits for it to stop; because it is set to play once,
			// it ends and initAnim returns the model to idle.
			if(isAnimate) {
				if(!cat_obj.animation.isPlaying) {
					initAnim();
				}
			}
			else {
				anim_timer += Time.deltaTime;
				// After the random idle span, plays the attack once and resets the timer.
				if(anim_timer >= anim_time) {
					cat_obj.animation.Play(anim_name[ANIMATE_ATTACK]);
					isAnimate = true;
					anim_timer = 0f;
				}
			}
		}
	}

	void OnDestroy()
	{
		Camera.main.transform.position	= start_cam_pos;
		Camera.main.transform.rotation	= start_cam_rot;
		
		Destroy(cat_obj);
		unloadBackground();
		
		Destroy(cat_list);
		Destroy(parent);

		// Entries may have been destroyed along with the map, hence the null check.
		foreach(Renderer r in rdr) {
			if(r != null)
				r.enabled = true;
		}
	}

	#endregion

	#region Main functions

	public override void draw(float alpha) 
	{
		GUI.color = new Color(1f, 1f, 1f, alpha);
		
		if(isCatDialogOpen) {
			float cat_name_x	= (wt - 546f) * 0.5f + 170f;
			float cat_name_y	= (ht - 578f) * 0.5f - 4f;
			
			drawNumber(cat_name_x, cat_name_y, 1, cmdata[selected_sidx].no);
			
			GUI.DrawTexture(cat_name_rect, cat_name);

			// Closing hides the list, destroys the model and clears anim_name; loadCatModel
			// appends names, so without the clear, indices 0 and 2 would still point at the
			// previous model's clips.
			if(doPicButton(close_dialog_btn_rect, TitleResCtrl.inst.ok_btn, true)) {
				cat_list.SetActiveRecursively(false);
				Destroy(cat_obj);
				anim_name.Clear();
				isCatDialogOpen		= false;
			}
		}
		else {
		
			GUI.BeginGroup(grp_rect[0]);
			GUI.DrawTexture(cat_memo_bg_rect, cat_memo_bg);
			GUI.EndGroup();
			
			int gr = 0;
			int gc = 0;
			// Groups advance every five icons, so slots 0 to 4 use grp_rect[0] and slots 15 to 19
			// use grp_rect[3]; the page controls use grp_rect[4].
			for(int i=0; i<CAT_PER_PAGE; ++i) {
				GUI.BeginGroup(grp_rect[gr]);
				drawCat(i);
				GUI.EndGroup();
				
				gc++;
				
				if(gc >= CAT_PER_ROW) {
					gr++;
					gc = 0;
				}
			}
			
			GUI.BeginGroup(grp_rect[4]);
			
			// Buttons are drawn only when a neighbouring page exists, keeping current_page within
			// 0 to max_page.
			if(current_page > 0) {
				if(doPicButton(prev_memo_page_btn_rect, prev_memo_page_btn, true)) {
					current_page--;
					updatePage();
				}
			}
			
			if(current_page < max_page) {
				if(doPicButton(next_memo_page_btn_rect, next_memo_page_btn, true)) {
					current_page++;
					updatePage();
				}
			}
			
			GUI.DrawTexture(memo_page_num_bg_rect, memo_page_num_bg);
			
			float nx = memo_page_num_bg_rect.x*sdp + 146f;
			float ny = memo_page_num_bg_rect.y*sdp + 16f;
			drawNumber(nx, ny, 0.6f, page_num);
			
			nx += 54f;
			drawNumber(nx, ny, 0.6f, max_page_num);
			
			GUI.EndGroup();
		}
	}

	private void drawCat(int sidx)
	{
		// Slots past the last cat hold -1 and draw nothing.
		if(cmdata[sidx].cat_idx != -1) {
			if(doPicButton(cmdata[sidx].ico_rect, cmdata[sidx].ico, !cmdata[sidx].isLock)) {
				selected_sidx		= sidx;
				selected_idx		= cmdata[sidx].cat_idx;
				
				cat_name			= CatResCtrl.inst.getCatName(selected_idx);

				// The constant name size is divided by sdp, the same factor that number positions
				// are multiplied by, and the name is centred over the bar.
				cat_name_rect.x		= cat_name_bar_rect.x + (cat_name_bar_rect.width - CAT_NAME_WIDTH/sdp)*0.5f;
				cat_name_rect.y		= 10f + cat_name_bar_rect.y + cat_name_bar_rect.height*0.75f - CAT_NAME_HIGH/sdp;
				cat_name_rect.width	= CAT_NAME_WIDTH/sdp;
				cat_name_rect.height= CAT_NAME_HIGH/sdp;

				cat_list.SetActiveRecursively(true);
				loadCatModel(CharDataCtrl.inst.getCatData(selected_idx).cname);
				
				isCatDialogOpen		= true;
			}
			
			GUI.DrawTexture(cmdata[sidx].num_rect, num_bg);
			
			float n_x	= cmdata[sidx].num_rect.x * sdp + 72f;
			float n_y	= cmdata[sidx].num_rect.y * sdp + (num_bg.height - 40) * 0.5f;
			
			drawNumber(n_x, n_y + 8f, 0.6f, cmdata[sidx].no);
		}
	}
	
	private void updatePage() 
	{
		page_num		= calDigit(current_page + 1);
		
		int cat_idx	= 0;
		
		for(int i=0; i<CAT_PER_PAGE; ++i) {
			// Global index of this slot: page 2, slot 4 gives 44; with 45 cats, slot 5 gives 45,
			// which is out of range and marked -1.
			cat_idx		= current_page * CAT_PER_PAGE + i;
			
			if(cat_idx < total_cat) {
				cmdata[i].cat_idx	= cat_idx;
				
				// Cats without a memo show the unknown icon and are flagged as locked.
				if(UserDataCtrl.getCatMemo((CAT_DATA)cat_idx)) {
					cmdata[i].ico		= CatResCtrl.inst.getCatIcon(cat_idx);
					cmdata[i].isLock	= false;
				}
				else {
					cmdata[i].ico		= unknown_cat;
					cmdata[i].isLock	= true;
				}
				
				cmdata[i].no		= calDigit(cat_idx+1);
				
				// Appends zeros until the list has at least three entries.
				while(cmdata[i].no.Count < 3) {
					cmdata[i].no.Add(0);
				}
			}
			else {
				cmdata[i].cat_idx = -1;
			}
		}
	}

	public void initAnim()
	{
		cat_obj.animation.Play(anim_name[ANIMATE_IDLE]);
		// Idle lasts a random 5 to 15 seconds before Update triggers the attack.
		anim_time	= Random.Range(5f, 15f);
		isAnimate	= false;
	}

	protected override void loadBackground() 
	{
		// Created before base.loadBackground, and cat_list is parented to it, so destroying parent
		// in OnDestroy also removes the list.
		parent = new GameObject();

		parent.name = "sprite_obj";
		parent.transform.position = Vector3.zero;
		parent.transform.rotation = Quaternion.identity;

		base.loadBackground();

		cat_list = Instantiate(Resources.Load("Prefabs/UI/cat_memo_list")) as GameObject;
		cat_list.transform.parent	= parent.transform;
		// Kept hidden until an icon is pressed.
		cat_list.SetActiveRecursively(false);
	}

	private void loadCatModel(string cname)
	{
		cat_obj		= Instantiate(Resources.Load("cats/" + cname)) as GameObject;
		
		cat_obj.transform.position	= new Vector3(0f, -0.87f, 1.54f);
		
		default_pos		= cat_obj.transform.position;
		
		// This one model name gets a 0.75 scale.
		if(cname == "Duna") {
			cat_obj.transform.localScale	*= 0.75f;
		}
		
		shader			= Resources.Load("shaders/UnlitAlphaCulloffOv") as Shader;
		
		// This local array is separate from the rdr field that disableMap fills.
		Renderer[] rdr = cat_obj.GetComponentsInChildren<Renderer>();
		
		foreach(Renderer r in rdr) {
			// Every renderer except the one with this name gets the loaded shader.
			if(r.name != "char_shadow01") {
				r.material.shader = shader;
			}
		}
		
		foreach(AnimationState st in cat_obj.animation) {
			anim_name.Add(st.name);
		}
		
		// Looping idle and one-shot attack are what the isPlaying check in Update relies on.
		cat_obj.animation[anim_name[ANIMATE_IDLE]].wrapMode	= WrapMode.Loop;
		cat_obj.animation[anim_name[ANIMATE_ATTACK]].wrapMode = WrapMode.Once;
		
		initAnim();	
	}

	private void disableMap()
	{
		GameObject map	= GameObject.Find("map");
		if(map != null) {
			Renderer[] rdr = map.GetComponentsInChildren<Renderer>();
			this.rdr.Clear();
			foreach(Renderer r in rdr) {
				// Only renderers that were on are switched off and recorded, so the restore does
				// not turn on renderers that were already off.
				if(r.enabled) {
					r.enabled = false;
					this.rdr.Add(r);
				}
			}
		}
	}

	#endregion
}
