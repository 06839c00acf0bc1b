/*
 * Plays a coin-machine animation that reveals a randomly drawn hero, then shows that hero's stats
 * until the player presses the button to leave. Start runs as a coroutine: it waits for unused
 * assets to unload, moves the main camera, loads textures (normal or gold set, by the static
 * gachaType), draws the hero and finally clears isLoading. Until then, Update and draw return
 * early. Update advances pstate and moves the timers, offsets and scales that draw reads to paint
 * either the machine scene or, from SHOW_HERO_ALL_ICON on, the stats dialog. OnDestroy puts the
 * camera and map back and destroys the spawned objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SingleGachaPage : BodyPage {

	/// <summary>
	/// Member order matters because draw compares states by number (&gt;= SHOW_HERO_ALL_ICON, &gt;=
	/// 5, which is OPEN_DOOR, and &lt;= OPEN_DOOR), so reordering members changes what is drawn.
	/// </summary>
	enum PAGE_STATE {
		START,
		ZOOMIN,
		COIN_IN,
		COIN_DROP,
		BUMP,
		OPEN_DOOR,
		SHOW_HERO,
		HERO_JUMP,
		SHOW_HERO_ALL,
		SHOW_HERO_ALL_ICON,
		END,
		GO_BACK_PAGE
	};
	/// <summary>
	/// Layout size of the stats dialog background, also used to centre it horizontally as (wt -
	/// width) * 0.5.
	/// </summary>
	private const int HERO_DIALOG_BG_WIDTH = 628;
	private const int HERO_DIALOG_BG_HEIGHT = 270;
	/// <summary>
	/// Static, so it must be set before the page starts; Start uses it to pick textures and
	/// getGachaHero passes it to randomHero. Any value other than GACHA_TYPE_NORMAL takes the gold
	/// branch in Start.
	/// </summary>
	public static int gachaType = GACHA_TYPE_NORMAL;
	public const int GACHA_TYPE_NORMAL = 0;
	public const int GACHA_TYPE_PREMIUM = 1;

	PAGE_STATE pstate;

	/// <summary>
	/// Saved in Start and written back in OnDestroy.
	/// </summary>
	Vector3 start_cam_pos = new Vector3();
	Quaternion start_cam_rot = new Quaternion ();

	/// <summary>
	/// Duration threshold for START and COIN_IN, and for COIN_DROP, where the timer runs faster by
	/// FADE_IN_TIME.
	/// </summary>
	float ani_time = 0.2f;
	/// <summary>
	/// One timer shared by both smoke puffs in BUMP; the visible puff swaps every 0.5 s.
	/// </summary>
	float right_smoke_timer = 0.5f;

	int hero_idx;
	float ani_timer;
	/// <summary>
	/// page_scale zooms the machine scene from 1.0 to 1.5 during ZOOMIN; obj_y and obj_scale are
	/// the coin's offset and size.
	/// </summary>
	float page_scale = 1.0f, obj_y, obj_scale = 1.0f;
	float machine_sc_x = 1.0f, machine_sc_y = 1.0f;
	/// <summary>
	/// Reused as opacity of the hero_b overlay in OPEN_DOOR and of the white flash in SHOW_HERO and
	/// the dialog.
	/// </summary>
	float hero_alpha = 1.0f;
	/// <summary>
	/// Hose offset bounces between -110 and 60 during BUMP; isHoseUp holds the direction of travel.
	/// </summary>
	float hose_y;
	bool isHoseUp = true;

	float right_smoke_x, right_smoke_y;
	float left_smoke_x, left_smoke_y;
	/// <summary>
	/// Door offset inside the clipped machine group; it decreases by 100 per second in OPEN_DOOR,
	/// sliding the door out of the clip.
	/// </summary>
	float door_x;
	float angle;
	bool isLevelMax;
	bool showRightSmoke;
	bool showLeftSmoke;

	GameObject bg_obj;
	GameObject mouse_obj;
	Shader shader;

	HeroUnit hu;
	/// <summary>
	/// Digit lists made by calDigit and painted by drawNumber.
	/// </summary>
	List<int> lv;
	List<int> en;
	List<int> turns;
	List<int> atk;
	List<int> atkn;
	List<int> def;
	List<int> hp;
	List<int> agi;
	List<int> cri;

	Texture2D select_mouse_dlg_bg;
	Texture2D base_bg,floor_img,machine_img,machine_mask_img,machine_base_img,inside_machine_img,door_img,hose_img;
	Texture2D coin_a_img,coin_b_img,smoke_left_img,smoke_right_img;
	Texture2D hero_a_img,hero_b_img,hero_c_img,hero_all_img,hero_rotation_img;
	Texture2D hero_get_txt,rare_hero_get_txt,gacha_hero_bg;
	Texture2D mname_tex;
	Texture2D element_tex;
	Texture2D max_tex;
	Texture2D skill_des_tex;
	Texture2D hero_get_text_show;
	/// <summary>
	/// Set together with hero_get_text_show in getGachaHero.
	/// </summary>
	Rect hero_get_text_showR;

	AniButton close_page_btn;

	IEnumerator Start() {
		System.GC.Collect ();
		AsyncOperation op = Resources.UnloadUnusedAssets ();

		// Yields each frame until unloading finishes, so the loads below happen afterwards.
		while (!op.isDone) {
			yield return 0;
		}


		start_cam_pos = Camera.main.transform.position;
		start_cam_rot = Camera.main.transform.rotation;
		// Puts the camera 5 units in front of the origin, facing it, which is where getGachaHero
		// spawns the hero model.
		Camera.main.transform.position = new Vector3 (0 , 0, -5.0f);
		Camera.main.transform.LookAt(Vector3.zero);

		init ();

		select_mouse_dlg_bg = Resources.Load("GUIs/title/backgrounds/hero_dlg_bg") as Texture2D;
		base_bg = Resources.Load ("GUIs/title/backgrounds/base") as Texture2D;
		floor_img = Resources.Load ("GUIs/title/img/floor") as Texture2D;
		machine_base_img = Resources.Load ("GUIs/title/img/machine_base") as Texture2D;
		inside_machine_img = Resources.Load ("GUIs/title/img/inside_machine") as Texture2D;
		coin_a_img = Resources.Load ("GUIs/title/img/coin_a") as Texture2D;
		coin_b_img = Resources.Load ("GUIs/title/img/coin_b") as Texture2D;
		smoke_left_img = Resources.Load ("GUIs/title/img/smoke_left") as Texture2D;
		smoke_right_img = Resources.Load ("GUIs/title/img/smoke_right") as Texture2D;
		hero_b_img = Resources.Load ("GUIs/title/img/hero_b") as Texture2D;
		hero_all_img = Resources.Load ("GUIs/title/img/hero_all") as Texture2D;
		hero_get_txt = Resources.Load ("GUIs/title/txt/hero_get_txt") as Texture2D;
		gacha_hero_bg = Resources.Load ("GUIs/title/backgrounds/gacha_hero_bg") as Texture2D;
		rare_hero_get_txt = Resources.Load ("GUIs/title/txt/hero_get_txt_gold") as Texture2D;
		max_tex = Resources.Load ("GUIs/title/txt/max_txt") as Texture2D;

		if ( gachaType == GACHA_TYPE_NORMAL ) {
			hero_rotation_img = Resources.Load ("GUIs/title/img/hero_rotation") as Texture2D;
			hero_a_img = Resources.Load ("GUIs/title/img/hero_a") as Texture2D;
			hero_c_img = Resources.Load ("GUIs/title/img/hero_c") as Texture2D;
			door_img = Resources.Load ("GUIs/title/img/door") as Texture2D;
			machine_img = Resources.Load ("GUIs/title/img/machine") as Texture2D;
			hose_img = Resources.Load ("GUIs/title/img/hose") as Texture2D;
			machine_mask_img = Resources.Load ("GUIs/title/img/machine_mask") as Texture2D;
		}
		else {
			hero_rotation_img = Resources.Load ("GUIs/title/img/hero_rotation_gold") as Texture2D;
			hero_a_img = Resources.Load ("GUIs/title/img/hero_a_gold") as Texture2D;
			hero_c_img = Resources.Load ("GUIs/title/img/hero_c_gold") as Texture2D;
			door_img = Resources.Load ("GUIs/title/img/door_gold") as Texture2D;
			machine_img = Resources.Load ("GUIs/title/img/machine_gold") as Texture2D;
			hose_img = Resources.Load ("GUIs/title/img/hose_gold") as Texture2D;
			machine_mask_img = Resources.Load ("GUIs/title/img/machine_mask_gold") as Texture2D;
		}

		isBusy = true;
		bg_obj = Instantiate (Resources.Load ("Prefabs/UI/sgacha_bg")) as GameObject;
		// Button top. Example with ht 960: 120 + 499.2 + 270 = 889.2; then (960 - 889.2 - 73 -
		// 120) * 0.5 = -61.1 gives 828.1, and the button is placed at 828.1 - 54 = 774.1.
		float start_y = 120+ht*0.52f+270;
		start_y += ((ht - start_y-73)-120)*0.5f;
		close_page_btn = new AniButton ();
		close_page_btn.init (TitleResCtrl.inst.ok_btn, new Rect ((wt - 181) * 0.5f, start_y-54, 181, 73), sdp);

		hideMap ();
		// Runs after the text textures are loaded, because it picks between them. It adds the hero
		// to the inventory once per page.
		getGachaHero ();
		// Cleared last so Update and draw never see half-initialised fields.
		isLoading = false;
	}

	void Update () {
		if (isLoading) {
			return;
		}
		switch (pstate) {
		// Waits ani_time (0.2 s), then plays a sound and starts zooming.
		case PAGE_STATE.START:
			ani_timer += Time.deltaTime;
			if(ani_timer>ani_time) {
				
				csound.SeReq (11);
				pstate = PAGE_STATE.ZOOMIN;
				ani_timer = 0;
			}
			break;
		case PAGE_STATE.ZOOMIN:
			// page_scale grows by 1 per second, so 1.0 to 1.5 takes about 0.5 s; the coin then
			// starts at scale 2.8.
			page_scale += Time.deltaTime;
			if (page_scale >= 1.5f) {
				page_scale = 1.5f;
				obj_scale = 2.8f;
				obj_y = 0;
				pstate = PAGE_STATE.COIN_IN;
			}
			break;
		case PAGE_STATE.COIN_IN:
			ani_timer+=Time.deltaTime;
			// The coin shrinks by 3 per second and moves up 1.2 screen heights per second. After
			// 0.2 s it is snapped to scale 0.7 at y -400.
			obj_scale -= Time.deltaTime*3f;
			obj_y -= Time.deltaTime*(ht*1.2f);
			if (ani_timer >= ani_time) {
				pstate = PAGE_STATE.COIN_DROP;
				ani_timer = 0;
				obj_scale = 1f*0.7f;
				obj_y = -400f;
			}
			break;
		case PAGE_STATE.COIN_DROP:
			// Both the timer and the fall speed are multiplied by FADE_IN_TIME, so a larger value
			// shortens the drop. The coin moves down until it is clipped behind the machine mask.
			ani_timer+=Time.deltaTime*FADE_IN_TIME;
			obj_y += (Time.deltaTime*ht*2)*page_scale*FADE_IN_TIME;
			if(ani_timer>=ani_time) {
				obj_y = 0;
				hose_y = 0;
				pstate = PAGE_STATE.BUMP;
				ani_timer = 0;
			}
			break;
		// Lasts 2.9 s. Rising to -110 squeezes the machine narrower and taller (clamped to
		// 0.92/1.08). Falling past -20 widens it, and reaching 60 plays a sound and reverses the
		// hose.
		case PAGE_STATE.BUMP:
			ani_timer+=Time.deltaTime;
			if(isHoseUp) {
				hose_y-=(Time.deltaTime*400)*2;
				machine_sc_x -= Time.deltaTime*2.0f;
				machine_sc_y += Time.deltaTime*2.0f;
				if(machine_sc_x<=0.92f) {
				   machine_sc_x = 0.92f;
				}
				if(machine_sc_y>=1.08f) {
					machine_sc_y=1.08f;
				}
				if(hose_y<-110) {
					hose_y=-110;
					isHoseUp = false;
				}
			}
			else {
				hose_y+=(Time.deltaTime*400)*2;
				if(hose_y>=-20f) {
					machine_sc_x += Time.deltaTime*2.0f;
					machine_sc_y -= Time.deltaTime*2.0f;
					if(machine_sc_x>=1.08f) {
						machine_sc_x = 1.08f;
					}
					if(machine_sc_y<=0.92f) {
						machine_sc_y=0.92f;
					}
				}
				if(hose_y>60) {
					csound.SeReq (12);
					hose_y=60;
					isHoseUp=true;
				}
			}
			// The right puff drifts up-right and the left puff up-left; each moves 300 units per
			// second for 0.5 s, then resets and hands over to the other.
			if(showRightSmoke) {
				right_smoke_timer+=Time.deltaTime;
				right_smoke_x+=Time.deltaTime*300;
				right_smoke_y-=Time.deltaTime*300;
				if(right_smoke_timer>=0.5f) {
					right_smoke_x=0;
					right_smoke_y=0;
					showRightSmoke = false;
					showLeftSmoke = true;
					right_smoke_timer = 0f;
				}
			}
			else {
				right_smoke_timer+=Time.deltaTime;
				left_smoke_x-=Time.deltaTime*300;
				left_smoke_y-=Time.deltaTime*300;
				if(right_smoke_timer>=0.5f) {
					left_smoke_x=0;
					left_smoke_y=0;
					showRightSmoke=true;
					showLeftSmoke=false;
					right_smoke_timer = 0f;
				}
			}
			// Puts the hose and machine scale back to rest before the door opens.
			if(ani_timer>=2.9f) {
				hose_y = 0;
				machine_sc_x = 1.0f;
				machine_sc_y = 1.0f;
				pstate = PAGE_STATE.OPEN_DOOR;
				ani_timer = 0;
			}
			break;
		case PAGE_STATE.OPEN_DOOR:
			// For 1 s the door slides left while hero_b fades out over hero_a.
			ani_timer+=Time.deltaTime;
			door_x-=Time.deltaTime*100;
			hero_alpha-=Time.deltaTime;
			if(hero_alpha<0) hero_alpha=0;
			if(ani_timer>=1) {
				ani_timer = 0;
				pstate = PAGE_STATE.SHOW_HERO;
			}
			break;
		case PAGE_STATE.SHOW_HERO:
			// Over 2 s the rays turn 90 degrees per second and the white overlay rises at 0.5 per
			// second; alpha is forced to 1 so the next state fades from full white.
			ani_timer+=Time.deltaTime;
			angle+=Time.deltaTime*90;
			hero_alpha+=Time.deltaTime*0.5f;
			if(ani_timer>=2.0f) {
				hero_alpha=1f;
				ani_timer = 0;
				pstate = PAGE_STATE.SHOW_HERO_ALL_ICON;
				csound.SeReq (19);
			}
			break;
		case PAGE_STATE.SHOW_HERO_ALL_ICON:
			// The white overlay fades for about 1 s, revealing the dialog, then the page waits 0.5
			// s before END.
			if(hero_alpha>0) {
				hero_alpha -= Time.deltaTime;
				if(hero_alpha<0) hero_alpha=0;
			}
			else {
				ani_timer+=Time.deltaTime;
				if(ani_timer>0.5f) {
					ani_timer=0;
					pstate = PAGE_STATE.END;
				}
			}
			break;
		case PAGE_STATE.END:
			// isBusy is cleared, and the button processed, only in this state.
			isBusy = false;
			close_page_btn.process (0);
			if (close_page_btn.isClick) {
				// Tutorial phase 7 reports completion. Otherwise a pending forcePage is used once
				// and reset to NONE, or else the previous page is restored.
				if(UserDataCtrl.tutorialPhase==7) {
					TutorialCtrl.OnWorkDone(2);
				}
				else if (TitleSceneCtrl.inst.forcePage != PAGE_INDEX.NONE) {
					// 強制的に戻るページを変更する
					TitleSceneCtrl.inst.changePage (TitleSceneCtrl.inst.forcePage);
					TitleSceneCtrl.inst.forcePage = PAGE_INDEX.NONE;
				} else {
					TitleSceneCtrl.inst.backPage();
				}
				// GO_BACK_PAGE has no case, so the button is no longer processed and cannot fire
				// twice.
				pstate = PAGE_STATE.GO_BACK_PAGE;
				close_page_btn.isClick = false;
			}
			break;
		}

		// Each touch is passed with its own phase. A mouse press maps to Began on its first frame,
		// Moved while held and Ended on release.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
		    Application.platform == RuntimePlatform.Android) {
			int tc = Input.touchCount;
			if (tc > 0) {
				for (int loop1 = 0; loop1 < tc; loop1++) {
					Touch t = Input.GetTouch (loop1);
					Vector2 touch = t.position;
					doTouchSelect (touch, t.phase);
				}
			}
		} else {
			bool frag = Input.GetMouseButtonDown (0);
			if (Input.GetMouseButtonUp (0)) {
				Vector2 touch = Input.mousePosition;
				doTouchSelect (touch, TouchPhase.Ended);
			} else if (Input.GetMouseButton (0)) {
				Vector2 touch = Input.mousePosition;
				doTouchSelect (touch, frag ? TouchPhase.Began : TouchPhase.Moved);
			}
		}
	}
	/// <summary>
	/// Forwards input to the button only in END.
	/// </summary>
	void doTouchSelect(Vector2 touch,TouchPhase phase) {
		if (pstate == PAGE_STATE.END) {
			close_page_btn.doTouchSelect (touch, phase);
		}
	}

	void OnDestroy () {
		Camera.main.transform.position = start_cam_pos;
		Camera.main.transform.rotation = start_cam_rot;
		// Undoes the hideMap call made in Start.
		restoreMap ();

		Destroy (bg_obj);
		Destroy (mouse_obj);

		Resources.UnloadUnusedAssets ();
	}

	public override void draw (float alpha) {
		if (isLoading) {
			return;
		}
		GUI.color = new Color (1, 1, 1, alpha);
		// Vertical anchor that the dialog, level and stat rows are placed from.
		float y_pos = 120+ht*0.52f;
		if ((int)pstate >= (int)PAGE_STATE.SHOW_HERO_ALL_ICON) {
			GUI.DrawTexture (hero_get_text_showR, hero_get_text_show);

			GUI.DrawTexture (fixSize ((wt - HERO_DIALOG_BG_WIDTH) * 0.5f, y_pos-120, HERO_DIALOG_BG_WIDTH, HERO_DIALOG_BG_HEIGHT), select_mouse_dlg_bg);
			float left_pos = (wt - HERO_DIALOG_BG_WIDTH) * 0.5f+100;
			// The element icon's bottom sits 62 above y_pos, with the name 4 units to its right.
			// The skill description is centred 24 below the name.
			float top_pos = y_pos - 62 - element_tex.height;
			float str_width = element_tex.width;
			float str_height = element_tex.height;
			GUI.DrawTexture (fixSize (left_pos, top_pos, str_width, str_height), element_tex);

			left_pos += element_tex.width+4;
			top_pos = y_pos - 72 - mname_tex.height;
			str_width = mname_tex.width;
			str_height = mname_tex.height;
			GUI.DrawTexture (fixSize (left_pos, top_pos, str_width, str_height), mname_tex);

			left_pos = (wt - skill_des_tex.width) * 0.5f;
			top_pos += mname_tex.height+24;
			str_width = skill_des_tex.width;
			str_height = skill_des_tex.height;
			GUI.DrawTexture (fixSize (left_pos, top_pos, str_width, str_height), skill_des_tex);

			// The level is shown as MAX or as digits; with two or more digits it shifts 10 to the
			// right.
			left_pos = 484;
			top_pos = y_pos - 90;

			if(isLevelMax) {
				GUI.DrawTexture(fixSize(left_pos-20, top_pos, 58.4f, 23.2f), max_tex);
			}
			else {
				if(lv.Count>1) left_pos += 10;
				drawNumber (left_pos, top_pos, 0.6f, lv,0);
			}
			// Stats sit in two columns (x 260 and 550) on rows 50 apart.
			drawNumber (260, y_pos-8, 0.8f, en,0);
			drawNumber (550, y_pos-8, 0.8f, atkn,0);
			drawNumber (260, y_pos+42, 0.8f, atk,0);
			drawNumber (550, y_pos+42, 0.8f, hp,0);
			drawNumber (260, y_pos+92, 0.8f, agi,0);
			drawNumber (550, y_pos+92, 0.8f, cri,0);
			if (pstate == PAGE_STATE.END) {
				close_page_btn.draw ();
			}
			if(hero_alpha>0) {
				GUI.color = new Color(1f,1f,1f,hero_alpha);
				GUI.DrawTexture(fixSize(0,0,wt,ht), TitleResCtrl.inst.white_bg);
				GUI.color = Color.white;
			}
		} else {
			// Zooms the scene around a pivot at horizontal centre and ht - 260; the pivot is
			// divided by sdp, the same factor given to the button.
			GUIUtility.ScaleAroundPivot (new Vector2 (page_scale, page_scale), new Vector2 ((wt * 0.5f) / sdp, (ht-260) / sdp));
			
			GUI.color = Color.white;
			GUI.DrawTexture (fixSize (0, 0, wt, ht-100), base_bg);
			GUI.color = new Color (1, 1, 1, alpha);
			GUI.DrawTexture (fixSize (0, ht - 188, 640, 88), floor_img);
			GUI.DrawTexture (fixSize (210, hose_y + ht - 875, 219, 401), hose_img);
			// The machine interior appears from OPEN_DOOR onward.
			if ((int)pstate >= 5) {
				GUI.DrawTexture (fixSize (243, ht - 462, 153, 238), inside_machine_img);
			}
			if ((int)pstate <= (int)PAGE_STATE.OPEN_DOOR) {
				if(pstate==PAGE_STATE.OPEN_DOOR) {
					GUI.DrawTexture (fixSize (255, ht - 428, 130, 200), hero_a_img);
					GUI.color = new Color(1f,1f,1f,hero_alpha);
					GUI.DrawTexture (fixSize (255, ht - 428, 130, 200), hero_b_img);
					GUI.color = Color.white;
				}
				// The group clips to the scaled machine rect, so shifting the door by door_x
				// slides it out of sight.
				Rect machine_rect = fixSize ((640-152.0f*machine_sc_x)*0.5f, ht-218-243.0f*machine_sc_y, 152*machine_sc_x, 243*machine_sc_y);
				GUI.BeginGroup (machine_rect);
				machine_rect.x = door_x;
				machine_rect.y = 0;
				GUI.DrawTexture (machine_rect, door_img);
				GUI.EndGroup ();
			}
			// Drawn after the door so the machine frame covers its edges.
			GUI.DrawTexture (fixSize ((640-354.0f*machine_sc_x)*0.5f, ht - 188 - 352*machine_sc_y, 354*machine_sc_x,352*machine_sc_y), machine_img);
			GUI.DrawTexture (fixSize (159, ht - 228, 323, 40), machine_base_img);
			if (pstate == PAGE_STATE.COIN_IN) {
				GUI.DrawTexture (fixSize ((640 - 131 * obj_scale) * 0.5f, 400 + obj_y, 131 * obj_scale, 75 * obj_scale), coin_a_img);
			} else if (pstate == PAGE_STATE.COIN_DROP) {
				// The group clips everything below ht - 488, so the falling coin vanishes, with
				// the mask drawn over it.
				GUI.BeginGroup (fixSize (0, 0, wt, ht - 188 - 300));
				GUI.DrawTexture (fixSize (277, 450 + obj_y, (130 ) / page_scale, (102 ) / page_scale), coin_a_img);
				GUI.DrawTexture (fixSize ((640-354.0f*machine_sc_x)*0.5f, ht-188-352*machine_sc_y, 354*machine_sc_x, 352*machine_sc_y), machine_mask_img);
				GUI.EndGroup ();
			} else if (pstate == PAGE_STATE.BUMP) {
				if (showRightSmoke) {
					GUI.DrawTexture (fixSize (380 + right_smoke_x, ht - 660 + right_smoke_y, 196, 167), smoke_right_img);
				}
				if (showLeftSmoke) {
					GUI.DrawTexture (fixSize (120 + left_smoke_x, ht - 580 + left_smoke_y, 126, 114), smoke_left_img);
				}
			} else if (pstate == PAGE_STATE.SHOW_HERO) {
				// Rotates, draws, then rotates back so later textures are not rotated.
				GUIUtility.RotateAroundPivot (angle, new Vector2 (wt * 0.5f / sdp, (ht - 300) / sdp));
				GUI.DrawTexture (fixSize (-192, ht - 800, 1024, 1024), hero_rotation_img);
				GUIUtility.RotateAroundPivot (-angle, new Vector2 (wt * 0.5f / sdp, (ht - 300) / sdp));
				GUI.DrawTexture (fixSize (255, ht - 428, 130, 200), hero_a_img);
				if(hero_alpha>0) {
					GUI.color = new Color(1f,1f,1f,hero_alpha);
					GUI.DrawTexture(fixSize(0,0,wt,ht), TitleResCtrl.inst.white_bg);
					GUI.color = Color.white;
				}

			}
			// Resets GUI.matrix to identity, undoing ScaleAroundPivot and any rotation.
			GUI.matrix = Matrix4x4.Scale (Vector3.one);
		}
	}

	void getGachaHero () {
		// Draws a random hero for gachaType, then fills the textures and digit lists used by draw.
		hu = GachaTableCtrl.inst.randomHero (gachaType);
		HeroInventory.inst.addHero (hu, true);
		hero_idx=hu.data_idx;
		isLevelMax = hu.isLevelMax ();
		mname_tex = MouseResCtrl.inst.getHeroName (hero_idx);
		element_tex = MouseResCtrl.inst.getElementIcon (hu.getElement ());
		skill_des_tex = MouseResCtrl.inst.getSkillDescription (hu.getDescription ());
		// The level is shown one higher than hu.level.
		lv=calDigit(hu.level+1);
		en=calDigit (hu.getEnergy ());
		turns=calDigit (hu.getPuzzleTurn ());
		// Attack and HP are multiplied by 10 and truncated before splitting, e.g. 12.34 becomes
		// 123.
		atk=calDigit ((int)(hu.getAttackPower ()*10));
		atkn=calDigit (hu.getAttackTime ());
		def=calDigit (hu.getDefense ());
		hp=calDigit ((int)(hu.getMaxHP ()*10));
		agi=calDigit (hu.getAgility ());
		cri=calDigit (hu.getCriticalRate ());
		// The lists are ordinary List<int>, so extra entries are added: 14 after the turns digits
		// and 13 before the cri digits, which drawNumber paints with the rest.
		turns.Add (14);
		cri.Insert (0, 13);

		// The prefab is found by hero name and spawned at the camera's focus, turned 180 degrees.
		mouse_obj = Instantiate (Resources.Load ("mouse/" + hu.getName ())) as GameObject;
		mouse_obj.transform.position = new Vector3 (0, 0.06f, 0);
		mouse_obj.transform.Rotate (0, 180, 0);
		shader = Resources.Load ("shaders/UnlitAlphaCulloffOv") as Shader;
		Renderer[] childRenderers = mouse_obj.GetComponentsInChildren<Renderer> ();
		// Sets the shader on every material slot of each renderer except char_shadow01.
		foreach (Renderer r in childRenderers) {
			if (r.name != "char_shadow01") {
				for (int loop = 0; loop < r.materials.Length; loop++) {
					r.materials [loop].shader = shader;
				}
				r.material.shader = shader;
			}
		}
		// Uses the gold text when data_idx % 3 is 1 or 2: for example 4 gives 1 (gold) and 6 gives
		// 0 (normal). The rect matches the chosen text.
		hero_get_text_show = hu.data_idx % 3 >= 1 ? rare_hero_get_txt : hero_get_txt;
		hero_get_text_showR = hu.data_idx % 3 >= 1 ? fixSize (44, 110, 552, 85) : fixSize (73, 120, 494, 72);
	}
}
