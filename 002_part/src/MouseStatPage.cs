/*
 * Shows a read-only stat sheet for the unit picked in TitleSceneCtrl, with its 3D model beside the
 * numbers. Start saves the camera pose, points the camera at the origin from (0, 0, -6), and turns
 * the unit's stats into digit lists. It then calls disableMap, which hides the map and, through
 * loadBackground, loads the stat UI prefab and the model. loadMouseModel clears isLoading, which
 * gates Update. As the title slide offset changes, Update moves the model and the UI together, and
 * OnDestroy restores the camera and the hidden map renderers.
 */
using UnityEngine;
using System.Collections.Generic;

public class MouseStatPage : BodyPage {
	/// <summary>
	/// Animation clip names in the order the model's Animation component lists them; ANIMATE_IDLE
	/// and ANIMATE_VICTORY index this list.
	/// </summary>
	List<string> anim_name = new List<string>();
	List<Renderer> rdr = new List<Renderer>();
	GameObject mouse_obj;
	GameObject stat_bg_obj;
	MouseStatUI msu;

	MouseUnit mu;
	MouseData mdata;

	List<int> lv;
	List<int> max_lv;
	List<int> en;
	List<int> hp;
	List<int> atk;
	List<int> atk_time;
	List<int> def;
	List<int> turns;
	List<int> agi;
	List<int> cri;
	List<int> sp_pow;
	List<int> sp_turn;
	List<int> sp_time;
	List<int> next_exp;
	List<int> class_num;
	List<int> max_class_num;

	Texture2D mname_tex;
	Texture2D tname_tex;
	Texture2D skill_name_tex;
	Texture2D skill_des_tex;
	Texture2D max_tex;

	float anim_timer;
	float anim_time;
	bool isAnimate;
	/// <summary>
	/// Cached from mu.isLevelMax in Start; draw uses it to show the max texture in place of the
	/// level digits.
	/// </summary>
	bool isLevelMax;
	Shader shader;
	Vector3 default_pos = new Vector3();
	Vector3 start_cam_pos = new Vector3();
	Quaternion start_cam_rot = new Quaternion();
	float old_x;

	const int ANIMATE_IDLE = 0;
	const int ANIMATE_VICTORY = 6;
	
	void Start () {
		start_cam_pos = Camera.main.transform.position;
		start_cam_rot = Camera.main.transform.rotation;
		Camera.main.transform.position = new Vector3(0, 0, -6);
		Camera.main.transform.LookAt(Vector3.zero);
		init();
		max_tex = Resources.Load("GUIs/title/txt/max_txt") as Texture2D;

		mu = MouseInventory.inst.getMouseUnit(TitleSceneCtrl.inst.selected_unit);
		mdata = MouseInventory.inst.getMouseData(TitleSceneCtrl.inst.selected_unit);
		mname_tex = MouseResCtrl.inst.getMouseName(mu.data_idx);
		tname_tex = MouseResCtrl.inst.getMouseTypeName(mu.data_idx);
		skill_name_tex = MouseResCtrl.inst.getSkillName(mdata.skill_idx);
		skill_des_tex = MouseResCtrl.inst.getSkillDescription(mu.data_idx);

		lv = calDigit(mu.level + 1);
		max_lv = calDigit(mu.getMaxLevel());
		en = calDigit(mu.getEnergy());
		hp = calDigit((int)(mdata.getMaxHP(mu.level) * 10.0f));
		atk = calDigit((int)(mdata.getAttackPower(mu.level) * 10.0f));
		atk_time = calDigit(mdata.getAttackTime(mu.level));
		def = calDigit((int)(mdata.getDef(mu.level)));
		turns = calDigit(mdata.getTurns(mu.level));
		agi = calDigit(mdata.getAgility(mu.level));
		cri = calDigit(mdata.getCriticalRate(mu.level));
		sp_pow = calDigit((int)(mdata.getSpecialPower(mu.level) * 10.0f));
		sp_turn = calDigit(mu.getSpecialTurn());
		sp_time = calDigit(mdata.getSpecialTime(mu.level));
		next_exp = calDigit(mdata.getReqExp(mu.level));
		class_num = calDigit(mu.getClassNumber());
		max_class_num = calDigit(2);
		// Glyphs go with the digits: 14 after turns and 13 in front of the
		// critical rate.
		turns.Add(14);
		// The critical-rate glyph is inserted at index 0, so it is drawn in front of the digits.
		cri.Insert(0, 13);

		isLevelMax = mu.isLevelMax();

		// The model and stat UI are loaded through this call, because disableMap ends by calling
		// loadBackground.
		disableMap();
	}

	void Update () {
		if(isLoading) return;
		
		if(old_x != TitleSceneCtrl.inst.slide_x) {
			old_x = TitleSceneCtrl.inst.slide_x;
			// The model moves along the camera's right axis by one unit per 60 of slide offset, so
			// a slide of 120 shifts it 2 units.
			mouse_obj.transform.position = default_pos + Camera.main.transform.right * (old_x / 60);
			msu.setSlide(old_x);
		}
	}

	void OnDestroy() {
		// The camera is restored first, before the model and UI are destroyed.
		Camera.main.transform.position = start_cam_pos;
		Camera.main.transform.rotation = start_cam_rot;
		Destroy(mouse_obj);
		unloadBackground();
		Destroy(stat_bg_obj);
		msu = null;
		foreach(Renderer r in rdr) {
			if(r != null) {
				r.enabled = true;
			}
		}
	}

	public override void draw(float alpha) {
		#region All
		// The whole group is offset by slide_x, so every element slides with the page.
		GUI.BeginGroup(fixSize(TitleSceneCtrl.inst.slide_x, 0, wt, ht));
		GUI.color = new Color(1,1,1,alpha);
		
		GUI.DrawTexture(fixSize(140, 150, mname_tex.width, mname_tex.height), mname_tex);
		if(tname_tex != null) GUI.DrawTexture(fixSize(210, 276, tname_tex.width, tname_tex.height), tname_tex);
		GUI.DrawTexture(fixSize(40, 120, 96, 96), MouseResCtrl.inst.getElementIcon(mdata.element));
		if(skill_name_tex != null) GUI.DrawTexture(fixSize(200, 562, skill_name_tex.width, skill_name_tex.height), skill_name_tex);
		if(skill_des_tex != null) GUI.DrawTexture(fixSize(90, 318, skill_des_tex.width, skill_des_tex.height), skill_des_tex);
		drawNumber(448, 186, 0.6f, class_num, 0);
		GUI.DrawTexture(fixSize(466, 186, 16.2f, 23.4f), TitleResCtrl.inst.number_tex[10]);
		drawNumber(494, 186, 0.6f, max_class_num, 0);
		
		if(isLevelMax) {
			GUI.DrawTexture(fixSize(194, 240, 43.8f, 17.4f), max_tex);
		} else {
			drawNumber(220, 238, 0.5f, lv, 0);
		}
		// Required experience is drawn even at max level, unlike the level digits.
		drawNumber(456, 238, 0.5f, next_exp, 0);	//Needed Exp.
		drawNumber(240, 400, 0.5f, en, 0);
		drawNumber(240, 438, 0.5f, atk, 0);
		drawNumber(240, 474, 0.5f, agi, 0);
		drawNumber(452, 400, 0.5f, atk_time, 0);
		drawNumber(452, 438, 0.5f, hp, 0);
		drawNumber(452, 474, 0.5f, cri, 0);
		drawNumber(234, 608, 0.5f, sp_pow, 0);
		drawNumber(444, 608, 0.5f, sp_turn, 0);
		
		GUI.EndGroup();
		#endregion
	}
	
	#region animation processing
	public void initAnim() {
		// The first listed clip is the idle loop. anim_time gets a random 5 to 15 second value,
		// and isAnimate is cleared.
		mouse_obj.animation.Play(anim_name[ANIMATE_IDLE]);
		anim_time = Random.Range(5.0f, 15.0f);
		isAnimate = false;
		print("play idle");
	}
	#endregion

	/// <summary>
	/// Background loader
	/// </summary>
	protected override void loadBackground() {
		#region Default background
		base.loadBackground();
		#endregion

		#region stat background
		// msu must exist before Update runs, because Update calls setSlide on it.
		stat_bg_obj = Instantiate(Resources.Load("Prefabs/UI/mouse_stat")) as GameObject;
		msu = stat_bg_obj.GetComponent<MouseStatUI>();
		#endregion

		loadMouseModel();
	}

	//--- mouse loader ---
	private void loadMouseModel() {
		#region (function call) mouse loader
		{
			mouse_obj = Instantiate(Resources.Load("mouse/" + mdata.cname)) as GameObject;
			mouse_obj.transform.position = new Vector3(0.97f, -2.37f, -0.11f);
			mouse_obj.transform.Rotate(0, 184, 0);
			default_pos = mouse_obj.transform.position;
			// Seeding old_x with the current slide places the model correctly at once, and Update
			// skips it until the slide moves.
			old_x = TitleSceneCtrl.inst.slide_x;
			mouse_obj.transform.position = default_pos + Camera.main.transform.right * (old_x / 60);

			shader = Resources.Load("shaders/UnlitAlphaCulloffOv") as Shader;
			Renderer[] rends = mouse_obj.GetComponentsInChildren<Renderer>();
			foreach(Renderer r in rends) {
				// The object named char_shadow01 keeps its own shader, and every other renderer
				// gets the loaded unlit shader.
				if(r.name != "char_shadow01") {
					for(int i = 0; i < r.materials.Length; ++i) {
						r.materials[i].shader = shader;
					}
					r.material.shader = shader;
				}
			}
		}
		#endregion

		// Clip names follow the component's enumeration order, so the model needs at least seven
		// states for index 6 to exist.
		foreach(AnimationState state in mouse_obj.animation) {
			anim_name.Add(state.name);
		}
		// Idle repeats indefinitely, while the victory clip plays once and stops.
		mouse_obj.animation[anim_name[ANIMATE_IDLE]].wrapMode = WrapMode.Loop;
		mouse_obj.animation[anim_name[ANIMATE_VICTORY]].wrapMode = WrapMode.Once;

		initAnim();
		isLoading = false;
	}

	void disableMap() {
		GameObject map_obj = GameObject.Find("map");
		if(map_obj != null) {
			Renderer[] rs = map_obj.GetComponentsInChildren<Renderer>();
			rdr.Clear();
			foreach(Renderer r in rs) {
				if(r.enabled) {
					r.enabled = false;
					rdr.Add(r);
				}
			}
		}
		// The background and model load even when no map object is found.
		loadBackground();
	}
}

class HeroTemp {
	public float timer;
	public float y;
	public float angle;
	public bool isShow;
}
