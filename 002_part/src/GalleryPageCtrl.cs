/// <summary>
/// Shows the unlocked story scenes as a vertically scrolling list of image buttons and plays one
/// when it is tapped. Start keeps only the stories UserDataCtrl reports as unlocked, lays out a
/// button for each and derives the scroll geometry. Update polls the buttons and feeds touch or
/// mouse input to doTouchSelect, which drags the list or its scrollbar thumb. A tap loads the story
/// prefab and sets hideEntirePage, which hides the list and sends input to the story's skip button.
/// The list returns once the StoryCtrl reports callFinish and the object is destroyed.
/// GalleryItemData pairs each button with its prefab path.
/// </summary>
public class GalleryItemData
{
	public AniButton open_btn;
	
	public string story_name;

	public GalleryItemData()
	{
	}
}
public class GalleryPage : BodyPage
{
	private const int TOTAL_STORY = 10;
	
	private System.Collections.Generic.List<GalleryItemData> story_list;
	
	private UnityEngine.Texture2D scrollview_bg;
	
	private UnityEngine.Texture2D scrollview_btn;
	
	private UnityEngine.Rect dialog_rect;
	
	private UnityEngine.Rect itm_dialog_rect;
	
	private UnityEngine.Rect detail_rect;
	
	private UnityEngine.Rect scrollview_bg_rect;
	
	private UnityEngine.Rect scrollview_btn_rect;
	
	private float dialog_y;
	
	private float max_y = 1000f;
	
	private float max_dialog_y;
	
	private float last_y;
	
	private float scroll = 1f;
	
	private float label_size = 640f;
	
	private float scrollview_btn_scale;
	
	private float delta_y;
	
	private int current_story_idx;
	
	private bool isHold;
	
	private UnityEngine.GameObject storyobj;
	
	private StoryCtrl storyctrl;
	
	/// <summary>
	/// Prefab paths, one per story slot; both the unlock check and the button image index use the
	/// position in this array.
	/// </summary>
	private string[] story_name = new string[]{ "Prefabs/Stories/Story_0_0_0", "Prefabs/Stories/Story_0_1_0", "Prefabs/Stories/Story_0_2_3", "Prefabs/Stories/Story_1_2_6", "Prefabs/Stories/Story_2_2_9", "Prefabs/Stories/Story_3_2_9", "Prefabs/Stories/Story_4_2_9", "Prefabs/Stories/Story_5_0_0", "Prefabs/Stories/Story_5_2_9", "Prefabs/Stories/Story_6_2_9" };
	
	private void Start()
	{
		this.init();
		this.scrollview_bg = (UnityEngine.Resources.Load("GUIs/title/backgrounds/scrollview_bg") as UnityEngine.Texture2D);
		this.scrollview_btn = (UnityEngine.Resources.Load("GUIs/title/buttons/scrollview_btn") as UnityEngine.Texture2D);
		this.story_list = new System.Collections.Generic.List<GalleryItemData>();
		System.Collections.Generic.List<int> story_slots = new System.Collections.Generic.List<int>();
		// The button image index story_slots[j] keeps the story's original slot, so the images stay
		// matched when some stories are locked.
		for (int i = 0; i < 10; i++) {
			if (UserDataCtrl.getStory(this.story_name[i])) {
				GalleryItemData item = new GalleryItemData();
				item.story_name = this.story_name[i];
				this.story_list.Add(item);
				story_slots.Add(i);
			}
		}
		this.max_y = this.ht - 200f - (float)(this.story_list.Count * 85);
		UnityEngine.Rect pos_rect = new UnityEngine.Rect((this.wt - 565f) * 0.5f, 20f, 565f, 170f);
		for (int j = 0; j < this.story_list.Count; j++) {
			GalleryItemData item = this.story_list[j];
			item.open_btn = new AniButton();
			// Rows are 165 apart and 170 tall, so three unlocked stories start at 20, 185 and 350,
			// and max_y below becomes 350 + 172 = 522.
			pos_rect.y = 20f + (80f + 85f) * (float)j;
			UnityEngine.Texture2D tex;
			tex = (UnityEngine.Resources.Load("GUIs/GalleryData/title/h" + story_slots[j]) as UnityEngine.Texture2D);
			if (tex == null) {
				tex = (UnityEngine.Resources.Load("GUIs/GalleryData/title/h0") as UnityEngine.Texture2D);
			}
			item.open_btn.init(tex, pos_rect, this.sdp);
			this.story_list[j] = item;
		}
		this.max_y = pos_rect.y + 172f;
		this.dialog_rect = this.fixSize(10f, 120f, 610f, this.ht - 260f);
		this.itm_dialog_rect = this.fixSize(0f, 0f, 620f, this.max_y);
		this.scrollview_bg_rect = this.fixSize(620f, 120f, 20f, this.ht - 260f);
		// Ratio of visible height to content height; the speed of a thumb drag is its inverse.
		this.scrollview_btn_scale = this.dialog_rect.height / this.itm_dialog_rect.height;
		this.scrollview_btn_rect = this.fixSize(620f, 200f, 20f, 89f);
		// Negative when the content is taller than the view. dialog_y runs from 0 down to this
		// value, so dialog_y / max_dialog_y goes from 0 to 1 and places the thumb along the bar.
		this.max_dialog_y = this.dialog_rect.height - this.itm_dialog_rect.height;
		float label_scale = this.label_size / (float)UnityEngine.Screen.height;
		this.detail_rect = this.fixSize((this.wt - 500f) * 0.5f, 210f, 500f * label_scale, 650f * label_scale);
		this.isLoading = false;
	}
	
	private void Update()
	{
		// A finished story is torn down before the buttons are polled, and clearing hideEntirePage
		// lets draw show the list again.
		if (this.hideEntirePage && this.storyctrl.callFinish) {
			UnityEngine.Object.Destroy(this.storyobj);
			this.storyobj = null;
			this.storyctrl = null;
			this.hideEntirePage = false;
		}
		for (int i = 0; i < this.story_list.Count; i++) {
			this.story_list[i].open_btn.process(0f);
			if (this.story_list[i].open_btn.isClick) {
				// A press that moved more than 20 px is treated as a scroll rather than a tap;
				// isClick is cleared either way, so each click is handled once.
				if (UnityEngine.Mathf.Abs(this.delta_y) <= 20f) {
					this.current_story_idx = i;
					this.storyobj = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(this.story_list[i].story_name)) as UnityEngine.GameObject);
					this.storyctrl = this.storyobj.GetComponent<StoryCtrl>();
					this.storyctrl.initFromGallery(this.wt, this.ht, this.sdp);
					this.hideEntirePage = true;
				}
				this.story_list[i].open_btn.isClick = false;
			}
		}
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
			int touchCount = UnityEngine.Input.touchCount;
			if (touchCount > 0) {
				for (int j = 0; j < touchCount; j++) {
					UnityEngine.Touch touch = UnityEngine.Input.GetTouch(j);
					this.doTouchSelect(touch.position, touch.phase);
				}
			}
		} else {
			// The mouse is mapped onto touch phases: the press frame is Began, held frames are
			// Moved and the release frame is Ended.
			bool mouseButtonDown = UnityEngine.Input.GetMouseButtonDown(0);
			if (UnityEngine.Input.GetMouseButtonUp(0)) {
				this.doTouchSelect(UnityEngine.Input.mousePosition, UnityEngine.TouchPhase.Ended);
			} else if (UnityEngine.Input.GetMouseButton(0)) {
				this.doTouchSelect(UnityEngine.Input.mousePosition, (!mouseButtonDown) ? UnityEngine.TouchPhase.Moved : UnityEngine.TouchPhase.Began);
			}
		}
	}
	
	private void doTouchSelect(UnityEngine.Vector2 touch, UnityEngine.TouchPhase phase)
	{
		if (this.hideEntirePage) {
			// While a story is open, all input goes to its skip button and the list does not
			// scroll.
			this.storyctrl.skip_btn.doTouchSelect(touch, phase);
			return;
		}
		// Input positions are measured from the bottom of the screen, so this ignores a strip
		// along the bottom edge.
		if (touch.y < 122f / this.sdp) {
			return;
		}
		for (int i = 0; i < this.story_list.Count; i++) {
			// Buttons receive every phase even when the list cannot scroll, so taps still work on
			// a short list.
			this.story_list[i].open_btn.doTouchSelect(touch + new UnityEngine.Vector2(0f, this.dialog_rect.y + this.dialog_y), phase);
		}
		if (this.itm_dialog_rect.height <= this.dialog_rect.height) {
			return;
		}
		switch (phase) {
		case UnityEngine.TouchPhase.Began:
			this.delta_y = 0f;
			UnityEngine.Rect r = this.scrollview_btn_rect;
			// The thumb is hit-tested at the same place draw currently shows it.
			r.y = this.scrollview_bg_rect.y + (this.scrollview_bg_rect.height - this.scrollview_btn_rect.height) * (this.dialog_y / this.max_dialog_y);
			if (this.hitTest(r, touch)) {
				this.last_y = touch.y;
				this.isHold = true;
				// Dragging the thumb moves the content in the opposite direction and faster: a
				// scale of 0.5 gives a factor of -2, so a 10 px thumb drag scrolls the content 20
				// px.
				this.scroll = -1f / this.scrollview_btn_scale;
			} else if (this.hitTest(this.dialog_rect, touch)) {
				this.last_y = touch.y;
				this.isHold = true;
				this.scroll = 1f;
			}
			break;
		case UnityEngine.TouchPhase.Moved:
			if (this.isHold) {
				this.delta_y += this.last_y - touch.y;
				// Screen y grows upward, so dragging up makes last_y - touch.y negative and lowers
				// dialog_y, which moves the content up; the clamp below keeps dialog_y between
				// max_dialog_y and 0.
				this.dialog_y += (this.last_y - touch.y) * this.scroll;
				this.last_y = touch.y;
				if (this.dialog_y > 0f) {
					this.dialog_y = 0f;
				} else if (this.dialog_y - this.dialog_rect.height < -this.itm_dialog_rect.height) {
					this.dialog_y = -(this.itm_dialog_rect.height - this.dialog_rect.height);
				}
			}
			break;
		case UnityEngine.TouchPhase.Ended:
			this.isHold = false;
			break;
		}
	}
	
	private bool hitTest(UnityEngine.Rect rec, UnityEngine.Vector2 pos)
	{
		// Rects are in GUI space, with y measured down from the top, so their top and bottom are
		// flipped against Screen.height before comparing with the upward screen position.
		return pos.x >= rec.x && pos.x <= rec.x + rec.width && pos.y >= (float)UnityEngine.Screen.height - (rec.y + rec.height) && pos.y <= (float)UnityEngine.Screen.height - rec.y;
	}
	
	private void OnDestroy()
	{
	}
	
	public override void draw(float alpha)
	{
		if (this.hideEntirePage) {
			return;
		}
		UnityEngine.GUI.color = new UnityEngine.Color(1f, 1f, 1f, alpha);
		UnityEngine.GUI.BeginGroup(this.dialog_rect);
		UnityEngine.Rect itm_rect = new UnityEngine.Rect(this.itm_dialog_rect.x, this.itm_dialog_rect.y + this.dialog_y, this.itm_dialog_rect.width, this.itm_dialog_rect.height);
		UnityEngine.GUI.BeginGroup(itm_rect);
		UnityEngine.Rect row_rect;
		for (int i = 0; i < this.story_list.Count; i++) {
			// Row i uses group i+1, capped at the last group index. Because dialog_y is at most 0,
			// subtracting it enlarges each group by the scrolled distance.
			int grp_idx = (i + 1 < MAX_GROUP) ? (i + 1) : (MAX_GROUP - 1);
			row_rect = this.grp_rect[grp_idx];
			row_rect.height -= this.dialog_y;
			UnityEngine.GUI.BeginGroup(row_rect);
			this.story_list[i].open_btn.draw();
			UnityEngine.GUI.EndGroup();
		}
		UnityEngine.GUI.EndGroup();
		UnityEngine.GUI.EndGroup();
		if (this.itm_dialog_rect.height > this.dialog_rect.height) {
			// The scrollbar is drawn only when the content overflows, the same rule doTouchSelect
			// uses for scrolling.
			UnityEngine.GUI.BeginGroup(this.grp_rect[4]);
			UnityEngine.GUI.DrawTexture(this.scrollview_bg_rect, this.scrollview_bg);
			UnityEngine.Rect thumb_rect = this.scrollview_btn_rect;
			thumb_rect.y = this.scrollview_bg_rect.y + (this.scrollview_bg_rect.height - this.scrollview_btn_rect.height) * (this.dialog_y / this.max_dialog_y);
			UnityEngine.GUI.DrawTexture(thumb_rect, this.scrollview_btn);
			UnityEngine.GUI.EndGroup();
		}
	}
}
