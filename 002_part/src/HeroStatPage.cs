/*
 * Shows one hero's stats over its 3D model. The hero is the one whose index HeroPage stored in
 * TitleSceneCtrl.inst.selected_unit. Start saves the main camera's pose and points the camera at
 * the origin, reads the hero's unit and data, and turns each stat into a list for drawNumber. It
 * then hides the map's enabled renderers and loads the background and model. Loading the model
 * clears isLoading, after which Update slides the model to follow the page's horizontal slide.
 * OnDestroy restores the camera, destroys the model and background objects, and turns the hidden
 * map renderers back on.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroStatPage : BodyPage
{
	const int ANIMATE_IDLE = 0;
	const int ANIMATE_VICTORY = 6;
	const int HERO_DIALOG_BG_WIDTH = 628;
	const int HERO_DIALOG_BG_HEIGHT = 270;

	GameObject mouse_obj, stat_bg_obj;
	MouseUnit mu;
	MouseData mdata;

	/// <summary>
	/// Lists ready for drawNumber, built once in Start and reused every frame.
	/// </summary>
	List<int> lv, max_lv, en, hp, atk, atk_time, def, turns, agi, cri;
	List<int> sp_pow, sp_turn, sp_time;

	Texture2D mname_tex;
	Texture2D mouse_dlg_bg;
	Texture2D element_tex;
	Texture2D max_tex;
	Texture2D skill_name_tex;

	Rect mouse_dlg_bg_rect;
	Rect element_tex_rect;
	Rect mname_tex_rect;
	Rect skill_rect;

	List<string> anim_name = new List<string>();
	float anim_timer;
	float anim_time;
	bool isAnimate;
	bool isLevelMax;

	/// <summary>
	/// Map renderers that disableMap switched off, kept so OnDestroy can switch exactly those back
	/// on.
	/// </summary>
	List<Renderer> rdr = new List<Renderer>();

	Shader shader;
	/// <summary>
	/// Last slide_x applied to the model, so Update repositions it only when the slide changes.
	/// </summary>
	float old_x;

	Vector3 default_pos = new Vector3();
	Vector3 start_cam_pos = new Vector3();
	Quaternion start_cam_rot = new Quaternion();

	void Start ()
	{
		// 카메라 각도 강제조정, 끝나면 원복할 것
		start_cam_pos = Camera.main.transform.position;
		start_cam_rot = Camera.main.transform.rotation;
		Camera.main.transform.position = new Vector3(0, 0, -6);
		Camera.main.transform.LookAt(Vector3.zero);

		init();
		mu = HeroInventory.inst.getHeroUnit(TitleSceneCtrl.inst.selected_unit);
		mdata = HeroInventory.inst.getHeroData(TitleSceneCtrl.inst.selected_unit);

		mname_tex = MouseResCtrl.inst.getHeroName(mu.data_idx);
		element_tex = MouseResCtrl.inst.getElementIcon(mdata.element);
		skill_name_tex = MouseResCtrl.inst.getSkillDescription(mdata.description);

		lv = calDigit(mu.level + 1);
		max_lv = calDigit(mu.getMaxLevel());
		en = calDigit(mu.getEnergy());
		// Scaling by 10 before truncating keeps one decimal place in the integer; an HP of 12.34
		// becomes 123.
		hp = calDigit((int)(mdata.getMaxHP(mu.level) * 10));
		atk = calDigit((int)(mdata.getAttackPower(mu.level) * 10));
		atk_time = calDigit(mdata.getAttackTime(mu.level));
		def = calDigit((int)(mdata.getDef(mu.level)));
		turns = calDigit(mdata.getTurns(mu.level));
		agi = calDigit(mdata.getAgility(mu.level));
		cri = calDigit(mdata.getCriticalRate(mu.level));

		sp_pow = calDigit((int)(mdata.getSpecialPower(mu.level) * 10));
		sp_turn = calDigit(mu.getSpecialTurn());
		sp_time = calDigit(mdata.getSpecialTime(mu.level));

		// Adds one more entry to the end of the turns list and one to the front of the crit list,
		// so drawNumber renders them beside the digits.
		turns.Add(14);
		cri.Insert(0,13);

		isLevelMax = mu.isLevelMax();

		mouse_dlg_bg = Resources.Load("GUIs/title/backgrounds/hero_dlg_bg") as Texture2D;
		max_tex = Resources.Load("GUIs/title/txt/max_txt") as Texture2D;

		// Centres the 628-wide dialog; with wt = 640 it starts at x = 6. The element icon's bottom
		// sits at y = 180.
		mouse_dlg_bg_rect = fixSize((wt - 628) * 0.5f, 120, 628, 270);
		float x = (wt - 628) * 0.5f + 100;
		float y = 180 - element_tex.height;
		float w = element_tex.width;
		float h = element_tex.height;
		element_tex_rect = fixSize(x, y, w, h);

		x += element_tex.width + 4;
		// The name is drawn at 1.2 times its size with its bottom at y = 170. The skill line then
		// starts 24 units below the name's unscaled height, so a 50-high name gives a name top of
		// 110 and a skill top of 184.
		y = 170 - mname_tex.height * 1.2f;
		w = mname_tex.width * 1.2f;
		h = mname_tex.height * 1.2f;
		mname_tex_rect = fixSize(x, y, w, h);

		x = (wt - skill_name_tex.width) * 0.5f;
		y += mname_tex.height + 24;
		skill_rect = fixSize(x, y, skill_name_tex.width, skill_name_tex.height);
		
		// Must come last, because its loadBackground call creates the model from mdata, which is
		// set above.
		disableMap();
	}

	void Update()
	{
		// mouse_obj does not exist until loadMouseModel clears isLoading.
		if (isLoading)
			return;

		if (old_x != TitleSceneCtrl.inst.slide_x)
		{
			old_x = TitleSceneCtrl.inst.slide_x;
			// Shifts the model along the camera's right axis by one world unit per 60 slide units;
			// a slide_x of 120 moves it 2 units.
			mouse_obj.transform.position = default_pos + Camera.main.transform.right * (old_x / 60);
		}
	}

	void OnDestroy()
	{
		Camera.main.transform.position = start_cam_pos;
		Camera.main.transform.rotation = start_cam_rot;

		Destroy(mouse_obj);
		unloadBackground();
		Destroy(stat_bg_obj);
		
		foreach (Renderer r in rdr)
		{
			// Skips renderers destroyed since they were hidden.
			if (r != null)
				r.enabled = true;
		}
	}

	public override void draw(float alpha)
	{
		GUI.BeginGroup(fixSize(TitleSceneCtrl.inst.slide_x, 0, wt, ht));

		GUI.color = new Color(1, 1, 1, alpha);

		GUI.BeginGroup(fixSize(0, 40, wt, ht));
		GUI.DrawTexture(mouse_dlg_bg_rect, mouse_dlg_bg);

		GUI.DrawTexture(mname_tex_rect, mname_tex);
		GUI.DrawTexture(element_tex_rect, element_tex);
		if (isLevelMax)
		{
			GUI.DrawTexture(fixSize(464, 150, 58.4f, 23.2f), max_tex);
		}
		else
		{
			// Shifts a multi-entry level right by 10 units.
			float x = lv.Count > 1 ? 494 : 484;
			drawNumber(x, 150, 0.6f, lv);
		}

		GUI.DrawTexture(skill_rect, skill_name_tex);

		drawNumber(260, 232, 0.8f, en);
		drawNumber(550, 232, 0.8f, atk_time);
		drawNumber(260, 282, 0.8f, atk);
		drawNumber(550, 282, 0.8f, hp);
		drawNumber(260, 332, 0.8f, agi);
		drawNumber(550, 332, 0.8f, cri);

		GUI.EndGroup();

		GUI.EndGroup();
	}

	// 동작 초기화
	public void initAnim()
	{
		mouse_obj.animation.Play(anim_name[ANIMATE_IDLE]);
		// Picks a random delay from 5 to 15 seconds and clears isAnimate.
		anim_time = Random.Range(5f, 15f);
		isAnimate = false;
	}

	protected override void loadBackground()
	{
		base.loadBackground();
		// 마우스 모델 불러오기
		loadMouseModel();
	}

	void loadMouseModel()
	{
		// Loads the model prefab named by the hero's cname, places it below the origin and turns
		// it 180 degrees about Y. default_pos keeps the unslid position that Update offsets from.
		mouse_obj = Instantiate(Resources.Load("mouse/" + mdata.cname)) as GameObject;
		mouse_obj.transform.position = new Vector3(0, -1.6f, -0.11f);
		mouse_obj.transform.Rotate(0, 180f, 0);
		default_pos = mouse_obj.transform.position;
		old_x = TitleSceneCtrl.inst.slide_x;
		mouse_obj.transform.position = default_pos + Camera.main.transform.right * (old_x / 60);

		shader = Resources.Load("shaders/UnlitAlphaCulloffOv") as Shader;

		Renderer[] temp_rdr = mouse_obj.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in temp_rdr)
		{
			// Every renderer except the one named char_shadow01 gets the loaded shader on all of
			// its materials.
			if (r.name != "char_shadow01")
			{
				for (int i = 0; i < r.materials.Length; i++) r.materials[i].shader = shader;
				r.material.shader = shader;
			}
		}

		// Clip names are stored in the animation component's enumeration order, and ANIMATE_IDLE
		// and ANIMATE_VICTORY index into that list, so the model needs at least seven clips.
		foreach (AnimationState a in mouse_obj.animation)
		{
			anim_name.Add(a.name);
		}
		mouse_obj.animation[anim_name[ANIMATE_IDLE]].wrapMode = WrapMode.Loop;
		mouse_obj.animation[anim_name[ANIMATE_VICTORY]].wrapMode = WrapMode.Once;

		initAnim();
		isLoading = false;
	}

	void disableMap()
	{
		GameObject obj = GameObject.Find("map");

		if (obj != null)
		{
			Renderer[] temp_rdr = obj.GetComponentsInChildren<Renderer>();
			rdr.Clear();
			foreach (Renderer r in temp_rdr)
			{
				// Only renderers that are currently on are switched off and recorded, so any that
				// were already off stay off after OnDestroy. loadBackground runs whether or not a
				// map object exists.
				if (r.enabled)
				{
					r.enabled = false;
					rdr.Add(r);
				}
			}
		}
		loadBackground();
	}
}
