/*
 * Shows the unit-upgrade screen, where the player spends accumulated experience to raise the level
 * of the unit currently picked on the flick carousel. Start hides the map under the page, loads
 * textures and the unit models, and clears isLoading only at its end, so Update and draw do
 * nothing until then. Each frame, Update applies a pending power-up, feeds touch or mouse input
 * through doTouchSelect, and lets processFlick move the carousel. updateData rebuilds every
 * displayed value for current_unit, and draw renders those values. OnDestroy puts back the map
 * colliders, renderers and camera pose that Start changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MousePowerUpPage : MouseFlickPage {

	/// <summary>
	/// Each List&lt;int&gt; field holds a value already passed through calDigit, ready for
	/// drawNumber; the next_ lists are set only when the unit can still level up.
	/// </summary>
	List<int> exp;
	List<int> req_exp;
	List<int> lv;
	List<int> next_lv;
	List<int> hp;
	List<int> next_hp;
	List<int> atk;
	List<int> next_atk;
	List<int> en;
	List<int> next_en;
	List<int> sp_pow;
	List<int> next_sp_pow;
	List<int> def;
	List<int> next_def;
	List<int> turns;
	List<int> next_turns;
	List<int> agi;
	List<int> cri;
	List<int> class_num;
	List<int> max_class_num;
	List<int> atkn;
	List<int> next_atkn;

	/// <summary>
	/// Set only if the map collider was enabled when this page disabled it, so OnDestroy re-enables
	/// just that one.
	/// </summary>
	Collider map_col = null;
	int classNo;
	bool isLevelNotMax;
	bool isEnoughExp;
	float old_x;

	AniButton powerup_btn;
	Texture2D mname_tex;
	Texture2D tname_tex;
	Texture2D element_tex;

	Texture2D powerup_btn_tex;
	Texture2D total_exp_bg;
	Texture2D next_btn;
	Texture2D prev_btn;
	Texture2D mousepowerup_lv_bg;
	Texture2D next_img;
	Texture2D max_txt;
	Texture2D mousepowerup_stat_bg;
	Texture2D exp_req_bg;
	Texture2D evo_ok;
	bool canEvo;

	/// <summary>
	/// Map renderers this page switched off; OnDestroy turns them back on.
	/// </summary>
	List<Renderer> rdr = new List<Renderer>();
	Vector3 start_cam_pos = new Vector3();
	Quaternion start_cam_rot = new Quaternion();
	
	void Start () {
		// The camera pose is saved before anything moves it, so OnDestroy can restore it exactly.
		start_cam_pos = Camera.main.transform.position;
		start_cam_rot = Camera.main.transform.rotation;
		init();
		
		powerup_btn_tex = Resources.Load("GUIs/title/buttons/powerup_btn") as Texture2D;
		total_exp_bg = Resources.Load("GUIs/title/backgrounds/total_exp_bg") as Texture2D;
		prev_btn = Resources.Load("GUIs/title/buttons/prev_btn") as Texture2D;
		next_btn = Resources.Load("GUIs/title/buttons/next_btn") as Texture2D;
		mousepowerup_lv_bg = Resources.Load("GUIs/title/backgrounds/mousepowerup_lv_bg") as Texture2D;
		next_img = Resources.Load("GUIs/title/img/next_img") as Texture2D;
		max_txt = Resources.Load("GUIs/title/txt/max_txt") as Texture2D;
		exp_req_bg = Resources.Load("GUIs/title/backgrounds/exp_req_bg") as Texture2D;
		mousepowerup_stat_bg = Resources.Load("GUIs/title/backgrounds/mousepowerup_stat_bg") as Texture2D;
		
		initBase();
		
		exp = calDigit(UserDataCtrl.getExp());

		disableMap();
		loadBackground();
		loadMouseModel();
		powerup_btn = new AniButton();
		powerup_btn.init(powerup_btn_tex, new Rect(370, 760, 236, 82), sdp);

		// The page camera sits CAMERA_HEIGHT above and CAMERA_RANGE behind the origin.
		Camera.main.transform.position = (Vector3.zero - new Vector3(0, -CAMERA_HEIGHT, CAMERA_RANGE));

		evo_ok = Resources.Load("GUIs/title/img/evolution_ok") as Texture2D;
		isLoading = false;
	}

	void Update () {
		if(isLoading) return;
		powerup_btn.process(0);
		if(powerup_btn.isClick) {
			csound.SeReq(7);
			// The required experience for the current level is negated, so addExp subtracts it
			// from the player's total. For example, a cost of 300 with 1000 owned leaves 700.
			int cost = -mouse_list[current_unit].mdata.getReqExp(mouse_list[current_unit].mu.level);
			UserDataCtrl.addExp(cost);
			exp = calDigit(UserDataCtrl.getExp());
			MouseInventory.inst.levelUp(current_unit);
			// This refreshes the level, stats and isEnoughExp for the upgraded unit, so the button
			// greys out once experience runs short.
			updateData();
			// The level-up effect spawns 20 units in front of the camera and 2 units above it,
			// facing the same way.
			Instantiate(Resources.Load("Prefabs/special/title/levelUp"), Camera.main.transform.position + Camera.main.transform.forward * 20 + Camera.main.transform.up * 2, Camera.main.transform.rotation);
			csound.SeReq(16);

			// Clearing the flag stops the same click from upgrading again on the next frame.
			powerup_btn.isClick = false;
			if(UserDataCtrl.tutorialPhase == TutorialCtrl.TUTORIAL_TITLE2_START) {
				TutorialCtrl.OnWorkDone(2);
			}
		}
		
		// The model scale and look are recalculated only when the page slide offset actually
		// changes.
		if(old_x != TitleSceneCtrl.inst.slide_x) {
			old_x = TitleSceneCtrl.inst.slide_x;
			MouseScaleLook();
		}
		
		processFlick();
		
		
		//--- touch processing ---
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			int cnt = Input.touchCount;
			if(cnt > 0) {
				for(int i = 0; i < cnt; ++i) {
					Touch p = Input.GetTouch(i);
					Vector2 touch = p.position;
					doTouchSelect(touch, p.phase);
				}
			}
		} else {
			// This must be read before the held check, so the first pressed frame is reported as
			// Began and later frames as Moved.
			bool mdown = Input.GetMouseButtonDown(0);
			// On the release frame GetMouseButton is already false, so this branch alone reports
			// Ended.
			if(Input.GetMouseButtonUp(0)) {
				Vector2 touch = Input.mousePosition;
				doTouchSelect(touch, TouchPhase.Ended);
			} else if(Input.GetMouseButton(0)) {	//押したまま
				Vector2 touch = Input.mousePosition;
				doTouchSelect(touch, mdown ? TouchPhase.Began : TouchPhase.Moved );
			}
		}
		
	}

	void doTouchSelect(Vector2 touch, TouchPhase phase) {
		// The power-up button gets input only while it can act, so the greyed-out button drawn in
		// draw cannot be clicked.
		if(isEnoughExp && isLevelNotMax) {
			powerup_btn.doTouchSelect(touch, phase);
		}
		
		// Any finished touch completes tutorial step 3 while that step is active.
		if(phase == TouchPhase.Ended && UserDataCtrl.tutorialPhase == TutorialCtrl.TUTORIAL_TITLE2_START &&
			TutorialCtrl.worki == 3) {
				TutorialCtrl.OnWorkDone(3);
		}
		
		touchBase(touch, phase);
	}

	void OnDestroy() {
		// Each entry's model is destroyed and its references are dropped before the list is
		// cleared.
		foreach(MousePowerUpData data in mouse_list) {
			Destroy(data.gobj);
			data.gobj = null;
			data.mu = null;
			data.mdata = null;
		}
		mouse_list.Clear();
		unloadBackground();
		Destroy(circle);
		Destroy(parent_gobj);
		if(map_col != null) {
			map_col.enabled = true;
		}
		foreach(Renderer r in rdr) {
			if(r != null) {
				r.enabled = true;
			}
		}
		if(Camera.main != null) {
			Camera.main.transform.position = start_cam_pos;
			Camera.main.transform.rotation = start_cam_rot;
		}
	}

	public override void draw(float alpha) {
		if(isLoading) return;
		GUI.color = new Color(1, 1, 1, alpha);
		
		#region total group
		GUI.BeginGroup(grp_rect[0]);	//--- total exp group
		GUI.DrawTexture(fixSize(144, 100, 476, 61), total_exp_bg);
		drawNumber(560, 115, 0.8f, exp, 0);
		GUI.EndGroup();

		GUI.BeginGroup(grp_rect[1]);	//--- flick button group
		// Prev aims the carousel one step back and wraps negatives into 0 to 360. For example,
		// unit 0 with a 60-degree tick gives -60, which becomes 300.
		if(doPicButton(fixSize(20, 320, 59, 115), prev_btn, true)) {
			drag_x = -4;
			drag_correct = forceNextDrag = true;
			force_goto = current_unit * drag_tick_deg - drag_tick_deg;
			if(force_goto < 0) force_goto += 360;
			csound.SeReq(6);
		}
		if(doPicButton(fixSize(539, 320, 59, 115), next_btn, true)) {
			drag_x = 4;
			drag_correct = forceNextDrag = true;
			force_goto = current_unit * drag_tick_deg + drag_tick_deg; 
			csound.SeReq(6);
		}
		GUI.EndGroup();

		GUI.BeginGroup(grp_rect[2]);	//--- level group
		GUI.DrawTexture(fixSize(20, 460, 271, 56), mousepowerup_lv_bg);
		if(isLevelNotMax) {
			drawNumber(140, 472, 0.8f, lv, 0);
			GUI.DrawTexture(fixSize(180, 478, 17, 22), next_img);
			GUI.color = Color.red;
			drawNumber(235, 472, 0.8f, next_lv, 0);
			GUI.color = Color.white;
		} else {
			GUI.DrawTexture(fixSize(140, 474, 73, 29), max_txt);
		}
		// The evolution badge shows only when the unit can evolve and is either at max level or
		// has a class number above zero.
		if(isLevelNotMax == false || classNo > 0) {
			if(canEvo) {
				GUI.DrawTexture(fixSize(300, 460, 241, 56), evo_ok);
			}
		}
		GUI.EndGroup();

		GUI.BeginGroup(grp_rect[3]);	//--- status group
		GUI.DrawTexture(fixSize(20, 540, 603, 224), mousepowerup_stat_bg);
		GUI.DrawTexture(fixSize(140, 532, mname_tex.width, mname_tex.height), mname_tex);
		GUI.DrawTexture(fixSize(70, 520, 72, 72), element_tex);
		GUI.DrawTexture(fixSize(180, 606, tname_tex.width, tname_tex.height), tname_tex);
		// At max level the next-value columns are hidden, so the current values move 60 right.
		float diff = isLevelNotMax ? 0 : 60;
		drawNumber(190 + diff, 658, 0.5f, hp, 0);
		drawNumber(190 + diff, 710, 0.5f, atk, 0);
		drawNumber(466 + diff, 658, 0.5f, en, 0);
		drawNumber(466 + diff, 710, 0.5f, atkn, 0);
		drawNumber(480, 550, 0.6f, class_num, 0);
		drawNumber(536, 550, 0.6f, max_class_num, 0);
		// Glyph 10 of the shared number sheet sits between the class number and the max class
		// number.
		GUI.DrawTexture(fixSize(506, 550, TitleResCtrl.inst.number_tex[10].width * 0.6f, TitleResCtrl.inst.number_tex[10].height * 0.6f), TitleResCtrl.inst.number_tex[10]);
		if(isLevelNotMax) {
			GUI.DrawTexture(fixSize(212, 658, 17, 22), next_img);
			GUI.DrawTexture(fixSize(212, 710, 17, 22), next_img);
			GUI.DrawTexture(fixSize(488, 658, 17, 22), next_img);
			GUI.DrawTexture(fixSize(488, 710, 17, 22), next_img);
			GUI.color = Color.red;
			drawNumber(274, 658, 0.5f, next_hp, 0);
			drawNumber(274, 710, 0.5f, next_atk, 0);
			drawNumber(550, 658, 0.5f, next_en, 0);
			drawNumber(550, 710, 0.5f, next_atkn, 0);
			GUI.color = Color.white;
		}
		GUI.EndGroup();

		GUI.BeginGroup(grp_rect[4]);	//--- power up group
		GUI.DrawTexture(fixSize(30, 770, 318, 54), exp_req_bg);
		if(isLevelNotMax) {
			drawNumber(316, 790, 0.8f, req_exp, 0);
		}
		// The button is always drawn, but it is drawn at half brightness when it cannot be used.
		if(isEnoughExp == false || isLevelNotMax == false) {
			GUI.color = new Color(0.5f, 0.5f, 0.5f, alpha);
			powerup_btn.draw();
			GUI.color = new Color(1, 1, 1, alpha);
		} else {
			powerup_btn.draw();
		}
		GUI.EndGroup();
		#endregion
	}

	public override void updateData() {
		// current_unit must index a loaded entry of mouse_list.
		MousePowerUpData data = mouse_list[current_unit];
		enableNewUnit();
		mname_tex = MouseResCtrl.inst.getMouseName(data.mu.data_idx);
		tname_tex = MouseResCtrl.inst.getMouseTypeName(data.mu.data_idx);
		element_tex = MouseResCtrl.inst.getElementIcon(data.mdata.element);
		// The stored level starts at zero, so the shown level is one higher.
		lv = calDigit(data.mu.level + 1);
		// HP and attack are multiplied by 10 and truncated before drawing, so 12.34 shows as the
		// digits of 123.
		hp = calDigit((int)(data.mdata.getMaxHP(data.mu.level) * 10.0f));
		// The current energy comes from the unit, while the next-level energy below comes from the
		// data table.
		en = calDigit(data.mu.getEnergy());
		atk = calDigit((int)(data.mdata.getAttackPower(data.mu.level) * 10.0f));
		atkn = calDigit(data.mdata.getAttackTime(data.mu.level));
		sp_pow = calDigit((int)(data.mu.getSpecialPower() * 10.0f));
		def = calDigit((int)(data.mdata.getDef(data.mu.level)));
		turns = calDigit(data.mdata.getTurns(data.mu.level));
		agi = calDigit(data.mdata.getAgility(data.mu.level));
		cri = calDigit(data.mdata.getCriticalRate(data.mu.level));
		class_num = calDigit(data.mu.getClassNumber());
		max_class_num = calDigit(2);
		// Glyph 14 is added after the turn digits, so the list holds more than digits.
		turns.Add(14);
		// This compares the shown level with maxLevel. For example, with maxLevel 10, stored level
		// 8 shows 9 and can still rise, while stored level 9 shows 10 and is capped.
		isLevelNotMax = data.mu.level + 1 < data.mdata.maxLevel;
		classNo = data.mu.getClassNumber();
		canEvo = data.mdata.nextLevelMouseIdx >= 0;
		
		// The flag is reset first, so a capped unit never counts as affordable.
		isEnoughExp = false;
		if(isLevelNotMax) {
			int lv1exp = data.mdata.getReqExp(data.mu.level);
			next_lv = calDigit(data.mu.level + 2);
			next_hp = calDigit((int)(data.mdata.getMaxHP(data.mu.level + 1) * 10.0f));
			next_en = calDigit(data.mdata.getEnergy(data.mu.level + 1));
			next_atk = calDigit((int)(data.mdata.getAttackPower(data.mu.level + 1) * 10.0f));
			next_atkn = calDigit(data.mdata.getAttackTime(data.mu.level + 1));
			next_sp_pow = calDigit((int)(data.mdata.getSpecialPower(data.mu.level + 1) * 10.0f));
			next_def = calDigit((int)(data.mdata.getDef(data.mu.level + 1)));
			next_turns = calDigit(data.mdata.getTurns(data.mu.level + 1));
			next_turns.Add(14);
			req_exp = calDigit(lv1exp);
			// Enough experience means the total is at least the cost, so equal amounts qualify.
			isEnoughExp = UserDataCtrl.getExp() >= lv1exp;
		}
	}

	void disableMap() {
		GameObject map_obj = GameObject.Find("map");
		if(map_obj != null) {
			// The collider is recorded only if this page is the one that disables it.
			if(map_obj.collider.enabled) {
				map_col = map_obj.collider;
				map_col.enabled = false;
			}
			Renderer[] rs = map_obj.GetComponentsInChildren<Renderer>();
			rdr.Clear();
			foreach(Renderer r in rs) {
				// Only renderers that were visible are hidden and recorded, so renderers that were
				// already off stay off after OnDestroy.
				if(r.enabled) {
					r.enabled = false;
					rdr.Add(r);
				}
			}
		}
	}
}
