/// <summary>
/// Lists help topics read from the data/help text resource as a scrolling column of buttons, each
/// with its own title image, and shows a topic's text when it is tapped. Start loads the texts,
/// builds a button per line and derives the same scroll geometry as the story gallery. Update polls
/// the buttons and routes touch or mouse input to doTouchSelect for dragging. Once a topic is open,
/// Update stops handling input, draw passes its text to NativeAPI.DisplayText once, and cantBack
/// closes it. Closing the topic or destroying the page sends null text to the same call.
/// HelpItemData keeps each topic's button, title texture and rectangles.
/// </summary>
public class HelpItemData
{
	public AniButton open_btn;
	
	public UnityEngine.Texture2D title;
	
	public UnityEngine.Rect open_btn_rect;
	
	public UnityEngine.Rect title_on_btn_rect;
	
	public UnityEngine.Rect title_on_dialog_rect;

	public HelpItemData()
	{
	}
}
public class HelpPage : BodyPage
{
	private HelpItemData[] help_list;
	
	private System.Collections.Generic.List<string> help_txt;
	
	private UnityEngine.Texture2D help_btn_tex;
	
	private UnityEngine.Texture2D help_bg;
	
	private UnityEngine.Texture2D help_bar;
	
	private UnityEngine.Texture2D scrollview_bg;
	
	private UnityEngine.Texture2D scrollview_btn;
	
	private UnityEngine.Rect dialog_rect;
	
	private UnityEngine.Rect itm_dialog_rect;
	
	private UnityEngine.Rect help_bg_rect;
	
	private UnityEngine.Rect help_bar_rect;
	
	private UnityEngine.Rect detail_rect;
	
	private UnityEngine.Rect scrollview_bg_rect;
	
	private UnityEngine.Rect scrollview_btn_rect;
	
	private UnityEngine.GUIStyle Gs1 = new UnityEngine.GUIStyle();
	
	private float dialog_y;
	
	private float max_y = 1000f;
	
	private float max_dialog_y;
	
	private float last_y;
	
	private float scroll = 1f;
	
	private float label_size = 640f;
	
	private float scrollview_btn_scale;
	
	private float delta_y;
	
	private int current_help_idx;
	
	private bool isHold;
	
	private bool isHelpOpen;
	
	private bool textdrawn;
	
	private void Start()
	{
		this.init();
		this.help_btn_tex = (UnityEngine.Resources.Load("GUIs/HelpData/help_btn") as UnityEngine.Texture2D);
		this.help_bg = (UnityEngine.Resources.Load("GUIs/HelpData/help_bg") as UnityEngine.Texture2D);
		this.help_bar = (UnityEngine.Resources.Load("GUIs/title/backgrounds/cat_name_bar") as UnityEngine.Texture2D);
		this.scrollview_bg = (UnityEngine.Resources.Load("GUIs/title/backgrounds/scrollview_bg") as UnityEngine.Texture2D);
		this.scrollview_btn = (UnityEngine.Resources.Load("GUIs/title/buttons/scrollview_btn") as UnityEngine.Texture2D);
		this.loadHelpText();
		// There is one entry per help line; help_list and help_txt stay the same length, and the
		// loops below index both with the same i.
		this.help_list = new HelpItemData[this.help_txt.Count];
		this.max_y = this.ht - 200f - (float)(this.help_txt.Count * 84);
		UnityEngine.Rect pos_rect = new UnityEngine.Rect((this.wt - 478f) * 0.5f, 20f, 478f, 84f);
		UnityEngine.Rect title_rect = new UnityEngine.Rect();
		for (int i = 0; i < this.help_txt.Count; i++) {
			this.help_list[i] = new HelpItemData();
			this.help_list[i].open_btn = new AniButton();
			// Rows are 124 apart and 84 tall, so four topics start at 20, 144, 268 and 392, and
			// max_y becomes 392 + 104 = 496.
			pos_rect.y = 20f + (40f + 84f) * (float)i;
			this.help_list[i].open_btn.init(this.help_btn_tex, pos_rect, this.sdp);
			// Title images are looked up by topic index, with h0 as the fallback when one is
			// missing.
			this.help_list[i].title = (UnityEngine.Resources.Load("GUIs/HelpData/title/h" + i) as UnityEngine.Texture2D);
			if (this.help_list[i].title == null) {
				this.help_list[i].title = (UnityEngine.Resources.Load("GUIs/HelpData/title/h0") as UnityEngine.Texture2D);
			}
			// The title is centred on the 478 x 84 button, so a 200 x 40 title sits 139 px in and
			// 22 px down.
			title_rect.x = pos_rect.x + (478 - this.help_list[i].title.width) * 0.5f;
			title_rect.y = pos_rect.y + (84 - this.help_list[i].title.height) * 0.5f;
			title_rect.width = (float)this.help_list[i].title.width;
			title_rect.height = (float)this.help_list[i].title.height;
			this.help_list[i].open_btn.inputPic(this.help_list[i].title, title_rect);
			// In the open topic the same title is centred across the page, with its bottom edge at
			// y 190.
			this.help_list[i].title_on_dialog_rect = this.fixSize((this.wt - (float)this.help_list[i].title.width) * 0.5f, (float)(190 - this.help_list[i].title.height), (float)this.help_list[i].title.width, (float)this.help_list[i].title.height);
		}
		this.max_y = pos_rect.y + 104f;
		this.dialog_rect = this.fixSize(10f, 120f, 610f, this.ht - 260f);
		this.itm_dialog_rect = this.fixSize(0f, 0f, 620f, this.max_y);
		this.scrollview_bg_rect = this.fixSize(620f, 120f, 20f, this.ht - 260f);
		this.scrollview_btn_scale = this.dialog_rect.height / this.itm_dialog_rect.height;
		this.scrollview_btn_rect = this.fixSize(620f, 200f, 20f, 89f);
		this.max_dialog_y = this.dialog_rect.height - this.itm_dialog_rect.height;
		float label_scale = this.label_size / (float)UnityEngine.Screen.height;
		this.detail_rect = this.fixSize((this.wt - 500f) * 0.5f, 210f, 500f * label_scale, 650f * label_scale);
		this.help_bg_rect = this.fixSize((this.wt - 621f) * 0.5f, 100f, 621f, 738f);
		this.help_bar_rect = this.fixSize((this.wt - 610f) * 0.5f, 150f, 610f, 47f);
		this.isLoading = false;
		this.Gs1.font = (UnityEngine.Resources.Load("Font/font") as UnityEngine.Font);
		this.Gs1.wordWrap = true;
	}
	
	private void Update()
	{
		// While a topic is open, no button is polled and no input reaches doTouchSelect.
		if (this.isHelpOpen) {
			return;
		}
		for (int i = 0; i < this.help_txt.Count; i++) {
			this.help_list[i].open_btn.process(0f);
			if (this.help_list[i].open_btn.isClick) {
				// More than 20 px of drag since the press turns the click into a scroll; isClick
				// is cleared either way.
				if (UnityEngine.Mathf.Abs(this.delta_y) <= 20f) {
					this.current_help_idx = i;
					this.isHelpOpen = true;
				}
				this.help_list[i].open_btn.isClick = false;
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
		// Input y is measured from the bottom of the screen, so a strip along the bottom edge is
		// ignored.
		if (touch.y < 122f / this.sdp) {
			return;
		}
		for (int i = 0; i < this.help_txt.Count; i++) {
			this.help_list[i].open_btn.doTouchSelect(touch + new UnityEngine.Vector2(0f, this.dialog_rect.y + this.dialog_y), phase);
		}
		// Buttons have already received the touch above, but scrolling is skipped when all rows
		// fit.
		if (this.itm_dialog_rect.height <= this.dialog_rect.height) {
			return;
		}
		switch (phase) {
		case UnityEngine.TouchPhase.Began:
			this.delta_y = 0f;
			UnityEngine.Rect r = this.scrollview_btn_rect;
			r.y = this.scrollview_bg_rect.y + (this.scrollview_bg_rect.height - this.scrollview_btn_rect.height) * (this.dialog_y / this.max_dialog_y);
			if (this.hitTest(r, touch)) {
				this.last_y = touch.y;
				this.isHold = true;
				// Thumb drags move the content in the opposite direction and scaled: a scale of
				// 0.25 gives a factor of -4, so 5 px of thumb movement scrolls the content 20 px.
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
				// Upward drags lower dialog_y and raise the content, and the clamp keeps dialog_y
				// between max_dialog_y and 0.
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
		// Flips the GUI rect, whose y runs down from the top, into upward screen y before
		// comparing.
		return pos.x >= rec.x && pos.x <= rec.x + rec.width && pos.y >= (float)UnityEngine.Screen.height - (rec.y + rec.height) && pos.y <= (float)UnityEngine.Screen.height - rec.y;
	}
	
	private void OnDestroy()
	{
		// Sends null text with id 6, the same call draw makes to clear an open topic's text.
		NativeAPI.DisplayText(null, null, null, 6);
	}
	
	public override void draw(float alpha)
	{
		UnityEngine.GUI.color = new UnityEngine.Color(1f, 1f, 1f, alpha);
		if (this.isHelpOpen) {
			UnityEngine.GUI.DrawTexture(this.help_bg_rect, this.help_bg);
			UnityEngine.GUI.DrawTexture(this.help_bar_rect, this.help_bar);
			UnityEngine.GUI.DrawTexture(this.help_list[this.current_help_idx].title_on_dialog_rect, this.help_list[this.current_help_idx].title);
			this.Gs1.normal.textColor = UnityEngine.Color.grey;
			this.Gs1.normal.textColor = UnityEngine.Color.black;
			// textdrawn limits the native call to once per opened topic instead of once per GUI
			// pass.
			if (!textdrawn) {
				int posy = 14;
				textdrawn = true;
				string disptext = null;
				string posx = null;
				string fontSize = null;
				// Segments split on '#' become comma-joined lists of text, positions and font
				// sizes. The position advances 14 for every segment, blank ones included, so
				// "Intro#Step# #End" gives the text "Intro,Step,End" and the positions
				// "110,124,152".
				string[] words = help_txt[current_help_idx].Split("#".ToCharArray());
				int pos = 110;
				for (int i = 0; i < words.Length; i++) {
					if (i == 0) {
						disptext = words[i];
						posx = "" + pos;
						fontSize = "30";
					} else {
						if (words[i].ToString().Trim().Length > 0) {
							disptext = disptext + "," + words[i];
							posx = posx + "," + pos;
							fontSize += ",30";
						}
					}
					pos += posy;
				}
				NativeAPI.DisplayText(disptext, fontSize, posx, 6);
            }
			return;
		}
		// The first draw after the topic closes clears the native text and resets textdrawn so the
		// next topic is sent again.
		if (textdrawn) {
			NativeAPI.DisplayText(null, null, null, 6);
			textdrawn = false;
		}
		UnityEngine.GUI.BeginGroup(this.dialog_rect);
		UnityEngine.Rect itm_rect = new UnityEngine.Rect(this.itm_dialog_rect.x, this.itm_dialog_rect.y + this.dialog_y, this.itm_dialog_rect.width, this.itm_dialog_rect.height);
		UnityEngine.GUI.BeginGroup(itm_rect);
		UnityEngine.Rect row_rect;
		for (int i = 0; i < this.help_txt.Count; i++) {
			int grp_idx = (i + 1 < MAX_GROUP) ? (i + 1) : (MAX_GROUP - 1);
			row_rect = this.grp_rect[grp_idx];
			row_rect.height -= this.dialog_y;
			UnityEngine.GUI.BeginGroup(row_rect);
			this.help_list[i].open_btn.draw();
			UnityEngine.GUI.EndGroup();
		}
		UnityEngine.GUI.EndGroup();
		UnityEngine.GUI.EndGroup();
		if (this.itm_dialog_rect.height > this.dialog_rect.height) {
			UnityEngine.GUI.BeginGroup(this.grp_rect[4]);
			UnityEngine.GUI.DrawTexture(this.scrollview_bg_rect, this.scrollview_bg);
			UnityEngine.Rect thumb_rect = this.scrollview_btn_rect;
			thumb_rect.y = this.scrollview_bg_rect.y + (this.scrollview_bg_rect.height - this.scrollview_btn_rect.height) * (this.dialog_y / this.max_dialog_y);
			UnityEngine.GUI.DrawTexture(thumb_rect, this.scrollview_btn);
			UnityEngine.GUI.EndGroup();
		}
	}
	
	private void loadHelpText()
	{
		this.help_txt = new System.Collections.Generic.List<string>();
		UnityEngine.TextAsset textAsset = UnityEngine.Resources.Load("data/help") as UnityEngine.TextAsset;
		System.IO.StringReader stringReader = new System.IO.StringReader(textAsset.text);
		string item;
		// Reading stops at the end of the text or at the first empty line.
		while ((item = stringReader.ReadLine()) != null) {
			if (item.Length <= 0) {
				break;
			}
			// Each two-character sequence of a backslash followed by n becomes a real line break.
			item = item.Replace("\\n", "\n");
			this.help_txt.Add(item);
		}
	}
	
	/// <summary>
	/// Returns true only when it has just closed an open topic, and false while the list is
	/// showing.
	/// </summary>
	public override bool cantBack()
	{
		bool result = false;
		if (this.isHelpOpen) {
			this.isHelpOpen = false;
			result = true;
		}
		return result;
	}
}
