/*
 * Draws the current area's stage-selection map and opens the hero page when a playable icon is
 * tapped. The map is a vertically scrolling zigzag of stage icons joined by road segments, and
 * each icon shows its number, earned stars and remaining jewels. setStage must run before the
 * first draw, because drawStage and Drawroad index into the stage_count, stage_stat, lock textures
 * and icon sizes it fills. Update turns touch or mouse input into ScrollPos changes through
 * doTouch. It also drives an advance toward the next uncleared stage through FacebookManager,
 * keyed by nextidx, which drawStage sets while drawing. draw lays out the stages row by row, then
 * the roads, then FacebookManager's own stage drawing on top.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class SelectStagePage : BodyPage {

	/// <summary>
	/// Index of the stage last tapped; static, so it remains readable after the switch to the hero
	/// page.
	/// </summary>
	public static int idxs = 0;
	/// <summary>
	/// Boss overlay threshold compared with current_star; setStage resets it to 0.
	/// </summary>
	private int star_req = 10;
	private int stage_count;
	private STAGE_STAT[] stage_stat;

	private const float SLIDE_TIME = 0.25f;
	private const float SLIDE_SPEED = 2560f;
	/// <summary>
	/// Slots 0–8 hold stg_01–stg_09, and slot 9 holds stg_10, which only the last (boss) stage
	/// uses.
	/// </summary>
	private Texture2D[] select_stage_btn=new Texture2D[10];
	private Texture2D[] stage_lock=new Texture2D[10];
	private Texture2D[] stage_road=new Texture2D[9];
	private Texture2D[] stage_jewel=new Texture2D[5];
	private bool[] stage_jewelFlag=new bool[5];
	private Vector2 ScrollPos =new Vector2(0,50);
	private float start_x;		//start_xの定義
	private const float start_y = 190;	//start_yの定義
	private float stage_icon_w;	//icon_wの定義
	private float stage_icon_h;	//icon_hの定義
	private int current_star;	//選択したステージの星の数
	private List<int> current_star_txt;
	private List<int> star_req_txt;
	private Texture2D header;

	private Texture2D star;
	private int DrawJewel_num = -1;
	private int DrawJewel_num2 = -1;
	private bool StartScroll = true;
	private bool isScrolling = false;
	private bool advanceChecked = false;

	private int pagediv = 3;
	/// <summary>
	/// -1 means not yet decided. drawStage sets the first uncleared stage's index, or -2 when that
	/// is stage 0, and draw turns a leftover -1 into -3. Update drives values &gt;= 0 through
	/// ProcStageSelect and then sets -2.
	/// </summary>
	private int nextidx = -1;
	
	private Vector2 savepos = Vector2.zero;
	private Vector2 TouchStartPos = Vector2.zero;

	/// <summary>
	/// Meta-key lookup shared by all instances, built on first use with only "remjewel" mapped to
	/// 0.
	/// </summary>
	private static Dictionary<string, int> cr;

    private void Start()
    {

        init();
        GameEvent.erase();

        // Runs i = 0..8, loading stg_01–stg_09 and road_01–road_09; the boss texture goes into
        // slot 9 separately below.
        for (int i = 0; i < select_stage_btn.Length - 1 ; i++)
        {
            select_stage_btn[i] = Resources.Load("GUIs/title/stage/stg_0" + (i+1)) as Texture2D;
			stage_road[i] = Resources.Load("GUIs/title/stage/road_0" + (i+1)) as Texture2D;
		}
		for (int j = 0; j < stage_jewel.Length ; j++) {
			stage_jewel[j] = Resources.Load("GUIs/title/stage/jewel_0" + (j+1)) as Texture2D;
			stage_jewelFlag[j] = false;
		}
		select_stage_btn [9] = Resources.Load("GUIs/title/stage/stg_10") as Texture2D;
		star = Resources.Load ("GUIs/title/stage/star") as Texture2D;
        
		header = Resources.Load("GUIs/title/headers/substage/select_"+ UserDataCtrl.current_subarea.ToLower() + "_stage") as Texture2D;
		// Falls back to the Japan header when the subarea has no header texture of its own.
		if (header == null) {
			header = Resources.Load ("GUIs/title/headers/select_japan_stage") as Texture2D;
		}
		
        TitleSceneCtrl.inst.changeHeaderTexture( header );

        isLoading = false;

		StartScroll = true;
		// Columns per row come from the stage count: 9 stages give 9/4 = 2, 7 give 7/3 = 2, 6 give
		// 6/2 = 3, and three or fewer keep the default of 3.
		if (UserDataCtrl.current_stage_max > 8) {
			pagediv = UserDataCtrl.current_stage_max/4;
		} else if (UserDataCtrl.current_stage_max > 6) {
			pagediv = UserDataCtrl.current_stage_max/3;
		} else if (UserDataCtrl.current_stage_max > 3) {
			pagediv = UserDataCtrl.current_stage_max/2;
		}

		TitleSceneCtrl.inst.setBackPage( PAGE_INDEX.SELECT_STAGE, PAGE_INDEX.SELECT_AREA );
    }
	
    private void Update()
    {
        // input
        if (Application.platform == RuntimePlatform.IPhonePlayer
         || Application.platform == RuntimePlatform.Android)
        {
            int cnt = Input.touchCount;
            if (cnt > 0)
            {
                for (int i = 0; i < cnt; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    Vector2 pos = touch.position;
                    doTouch(pos, touch.phase);
                }
            }
        }
        else
        {
            // With the mouse, the press frame also satisfies GetMouseButton, so Began and Moved
            // arrive together; a Moved at the start point changes nothing.
            if (Input.GetMouseButtonDown(0))
            {
                Vector2 pos = Input.mousePosition;
                doTouch(pos, TouchPhase.Began);
            }
            if (Input.GetMouseButtonUp(0))
            {
                Vector2 pos = Input.mousePosition;
                doTouch(pos, TouchPhase.Ended);
            }
            if (Input.GetMouseButton(0))
            {
                Vector2 pos = Input.mousePosition;
                doTouch(pos, TouchPhase.Moved);
            }
        }

		// Checked once after the fade. The advance starts when the stored stage value does not
		// exceed the last cleared index and the last cleared stage number is above 0 or that stage
		// is cleared; it starts FacebookManager's move and the first icon's auto-scroll.
		if (fadeDone && !advanceChecked) {
			if (nextidx != -3) {
				int idx = UserDataCtrl.getLastClearedStageIndex();
				int stage = UserDataCtrl.getLastClearedStageNo();
				bool idx_flag = (stage_stat [stage] != STAGE_STAT.NOT_CLEAR);
				advanceChecked = true;
				if (UserDataCtrl.loadUserStage () <= idx) {
					if (stage > 0 || idx_flag) {
						if (nextidx != -3) {
							FacebookManager.inst.MoveStart ();
							FacebookManager.inst.stage_icons [0].checkAutoScroll = true;
						}
					}
				}
			}
		} else if (UserDataCtrl.loadUserStage () > UserDataCtrl.getLastClearedStageIndex ()) {
			// Reached when the stored stage value passes the last cleared index, so no advance is
			// pending. Auto-scroll starts once, guarded by StartScroll, when the last cleared
			// stage number is above 1 and either the current trip (area × 3 + subarea) is past the
			// last cleared subarea or the last cleared index is below 12.
			nextidx = -2;
			advanceChecked = true;
			int stage = UserDataCtrl.getLastClearedStageNo();
			if (stage > 1 && StartScroll) {
				int NowTrip = UserDataCtrl.current_area_no * 3 + UserDataCtrl.current_subarea_no;
				if(NowTrip > UserDataCtrl.getLastClearedSubAreaIndex() || UserDataCtrl.getLastClearedStageIndex() < 12) {
					FacebookManager.inst.stage_icons[0].checkAutoScroll = true;
				}
				StartScroll = false;
			}
		}

		// ProcStageSelect is repeated every frame until it reports completion, which parks nextidx
		// at -2; -3 keeps the first icon's MoveStart off.
		if (nextidx >= 0) {
			if (FacebookManager.inst.ProcStageSelect(nextidx , stage_count))
				nextidx = -2;
		} else if (nextidx == -3) {
			FacebookManager.inst.stage_icons [0].MoveStart = false;
		}
    }

    public void doTouch(Vector2 pos, TouchPhase touch)
    {
        if (touch == TouchPhase.Began)
        {
            // Began snapshots both the touch point and ScrollPos so Moved can compute an absolute
            // offset, and it cancels any auto-scroll.
            TouchStartPos = pos;
            savepos = ScrollPos;
			FacebookManager.inst.stage_icons [0].checkAutoScroll = false;
        }
        if (touch == TouchPhase.Moved)
        {
			if(TouchStartPos != pos && !FacebookManager.inst.stage_icons[0].checkAutoScroll){
				// Screen y grows upward while GUI y grows downward, so subtracting the current
				// point makes content follow the finger; horizontal movement is dropped.
				ScrollPos = savepos + (TouchStartPos - pos);
				ScrollPos.x = 0;
				// A drag of more than 10 px sets isScrolling, which keeps drawStage from treating
				// the release as a tap.
				if(Mathf.Abs(ScrollPos.y - savepos.y) > 10) {
					isScrolling = true;
				}
			}
        }
        if (touch == TouchPhase.Ended)			
		{
			isScrolling = false;
		}
	}

	public override void draw(
		float alpha
	) {
		GUI.color = new Color(1f, 1f, 1f, alpha);

		//一ページ当たりのステージ数
		int stg_start = 0;
		int stg_end   = stg_start + pagediv;

		//左右にスライドさせる
		GUI.BeginGroup(grp_rect[0]);

		// Six rows of pagediv stages each, so at most 6 × pagediv stages are drawn; pagediv 2
		// shows up to 12.
		for (int i = 0; i < 6; i++) {
			for (int j = stg_start; j < stg_end; j++) {
				if (stage_count <= j) {
					break;
				}
				drawStage(j);
			}
			stg_start = stg_end;
			stg_end   = stg_start + pagediv;
		
		}
		// If no drawn stage was uncleared, nextidx is still -1 here and becomes -3, which Update
		// reads as no advance.
		if (nextidx == -1) {
			nextidx = -3;
		}
		
		//道
		Drawroad ();
		
		// Roads and FacebookManager's drawing come after the icons, so they are drawn over them.
		FacebookManager.inst.StageDraw(ScrollPos);

		GUI.EndGroup();
	}

	private void drawStage(
		int idx
	) {
		//首里対策（ステージ数が多いと番号がダブるだけの対策です）
		int idx_x = idx % pagediv;
		// Row and column: with pagediv 2, idx 5 is row 2, column 1.
		int idx_y = idx / pagediv;
		Texture2D tex    = select_stage_btn[idx];
		Texture2D tex_lk = stage_lock[idx];

		float width  = stage_icon_w;
		float height = stage_icon_h;
		
		//自動スクロールだと、描画の範囲で処理しないと今どこにいるのか分からなくなるから・・・
		if (FacebookManager.inst.stage_icons [0].checkAutoScroll && FacebookManager.inst.stage_icons [0].Start_Pos.y + ScrollPos.y > ht / 2) {
			// Auto-scroll moves up 0.5 px per drawStage call, so once per drawn stage, until the
			// first icon's start position plus ScrollPos.y is no more than half of ht.
			ScrollPos.y -= 0.5f;
		}
		// The top is capped at 50. The checks below then raise ScrollPos.y so the bottom of 7, 8
		// or 10 rows of (height + 20), measured from start_x, stays at or below ht. Because they
		// run second, they win when both apply.
		if (ScrollPos.y > 50)
			ScrollPos.y = 50;

		if (stage_count < 7) {
			if (start_x + ScrollPos.y + (height + 20) * 7 < ht) {
				ScrollPos.y = ht - (height + 20) * 7 - start_x;
			}	
		}else if (stage_count < 10) {
			if (start_x + ScrollPos.y + (height + 20) * 8 < ht) {
				ScrollPos.y = ht - (height + 20) * 8 - start_x;
			}		
		}else if (start_x + ScrollPos.y + (height + 20) * 10 < ht) {
				ScrollPos.y = ht - (height + 20) * 10 - start_x;
		}

		//もしノーマルステージの最終ステージだったら
		if (idx == stage_count - 2 && idx % 2 == 0) {
			// An even second-to-last stage uses the stg_09 artwork and moves to column 1 when its
			// row is even.
			if(idx_y % 2 == 0)
			{
			//奇数行に描写　(行配列から当たるよ)
				idx_x = 1;
			}
			if (idx % 2 != 0) {
				idx_y +=1;
			}
			tex    = select_stage_btn[8];
			tex_lk = stage_lock[8];
		}
		// The boss always takes column 1 and the stg_10 artwork, dropping one row when its index
		// is odd.
		if(idx == (stage_count-1))
		{
				idx_x = 1;
				if (idx % 2 != 0) {
					idx_y +=1;
				}
				tex = select_stage_btn[9];
		}

		// 画像実サイズの倍
		float width2  = tex.width;
		// Buttons are drawn at twice the texture's pixel size.
		float height2 = tex.height;
		width2  *= 2;
		height2 *= 2;

		//横位置調整
		float offx,offy;
		// Odd rows, except the boss, mirror the column as |idx_x − 1| to form a zigzag. With
		// pagediv 2, idx 2 (row 1, column 0) moves to column 1 and 30 px left, and idx 3 moves to
		// column 0.
		if(idx_y%2 != 0 && idx != (stage_count-1))
		{
			float add_X = 0;				//ステージ位置調整
			if(Mathf.Abs(idx_x-1) == 1){
				add_X = -30;				//配列から当たるので
			}
			offx = start_x+(stage_icon_w+10)*(Mathf.Abs(idx_x-1))+ScrollPos.x+add_X;	//位置の調整
			offy = start_y+(stage_icon_h+20)*idx_y+ScrollPos.y;				//縦位置

		}else{
			offx = start_x+(stage_icon_w+10)*idx_x+ScrollPos.x;		//位置の調整
			offy = start_y+(stage_icon_h+20)*idx_y+ScrollPos.y;		//縦位置
		}

		// Non-boss icons shift right by (stage_icon_w + 30)/2; an even second-to-last stage
		// cancels that shift.
		if (idx < stage_count - 1) {
			offx += (stage_icon_w + 30) / 2;
			if (idx == stage_count - 2 && idx % 2 == 0) {
				offx -= (stage_icon_w + 30) / 2;
			}
		}
		// The boss button is wider than an icon, so it moves left by half the difference to stay
		// centered, and it takes lock texture 9.
		if (idx == stage_count - 1) {
			offx -= (width2 - stage_icon_w)/ 2;
			tex_lk = stage_lock [9];
		}

		// Despite its name, locked is true when the stage is playable, meaning it is the first
		// stage or the previous one is cleared. It is passed to doPicButton, and when it is false
		// the lock overlay is drawn at the end.
		bool locked = (idx == 0 || stage_stat[idx-1] != STAGE_STAT.NOT_CLEAR);	
		// The first uncleared stage met while nextidx is -1 becomes the advance target; stage 0
		// gives -2 instead.
		if (stage_stat [idx] == STAGE_STAT.NOT_CLEAR && nextidx == -1) {
				if(idx == 0){
					nextidx = -2;
				}else{
					nextidx = idx;
				}
		}

		// The advance target, and any icon scrolled to within 120 px of the top, show as locked.
		if(nextidx == idx || offy + tex.height < 120)
			locked = false;

		if (TutorialCtrl.inst != null) {
			// During tutorial phases 7, 8, 13 and 20 every stage shows as locked.
			if (UserDataCtrl.tutorialPhase == 7 || UserDataCtrl.tutorialPhase == 8 || UserDataCtrl.tutorialPhase == 13 || UserDataCtrl.tutorialPhase == 20) {
				locked = false;
			}
		}

		// A press counts only while no drag is in progress and the first stage icon is not moving;
		// the boss flag comes from the index.
		if (doPicButton(fixSize(offx, offy, width2, height2), tex, locked)
		 && !isScrolling && !FacebookManager.inst.stage_icons [0].MoveStart ) {

			idxs = idx;
			UserDataCtrl.isBossStage = (idxs == stage_count - 1);
			UserDataCtrl.current_stage = idxs;
			TitleSceneCtrl.inst.changePage( PAGE_INDEX.SELECT_HERO );
			csound.SeReq(12);
		}
		
		// 番号
		if (idx != stage_count - 1) {
			// Each digit has its own texture, indexed by the digit itself. Stage 12 (idx 11) draws
			// number_tex[1] then number_tex[2] at 1.5×, centered on the icon.
			if (idx + 1 > 9) {
				// 二桁
				int t = (idx+1) / 10;
				int s = (idx+1) % 10;
				Texture2D num_tex1 = TitleResCtrl.inst.number_tex[t];
				Texture2D num_tex2 = TitleResCtrl.inst.number_tex[s];
				float w1 = num_tex1.width  * 1.5f;
				float h1 = num_tex1.height * 1.5f;
				float w2 = num_tex2.width  * 1.5f;
				float h2 = num_tex2.height * 1.5f;
				float x = offx+(stage_icon_w - w1 - w2) * 0.5f;
				float y = offy+(stage_icon_h - h1) * 0.5f -20f;
				GUI.DrawTexture(fixSize(x, y, w1, h1), num_tex1);
				GUI.DrawTexture(fixSize(x+w1, y, w2, h2), num_tex2);
			} else {
				Texture2D num_tex = TitleResCtrl.inst.number_tex[idx+1 ]; //数の処理が面倒だったから数は0~で作られています
				float w = num_tex.width  * 1.3f;
				float h = num_tex.height * 1.3f;
				float add_X = 0;
				float add_Y = 0;
				// Per-stage nudges that place single-digit numbers on each icon's artwork.
				if (idx == 1) {
					add_X -= 20;
				}
				if (idx == 2) {
					add_X -= 10;
				}
				if (idx == 3) {
					add_X -= 30;
				}
				if(idx == 5){
					add_X -=30;
				}
				if(idx == 7){
					add_X -= 30;				//数位置調整
					add_Y += 10;
				}
				if (idx ==  8) {
					add_X +=20;
					add_Y +=10;
				}
				if(stage_count <7 && idx == stage_count-2){
					add_X += 20;
					add_Y += 10;
				}
				float x = offx+(stage_icon_w - w) * 0.5f - 40+add_X;
				float y = offy+(stage_icon_h - h) * 0.5f - 40+add_Y;
				GUI.DrawTexture(fixSize(x, y, w, h), num_tex);
			}
		}


		// 星
		float lmgn = (stage_icon_w - star.width*3 - 4)*0.5f;
		// lmgn centers the three stars. Star i is drawn only when the stage's state exceeds i, so
		// a state value of 2 shows two stars.
		for (int i = 0; i < 3; i++) {
			Texture2D st_tex = null;
			
			if (stage_stat [idx] <= (STAGE_STAT)i) {
				continue;
			}
			st_tex = star;

			float offsx = offx + lmgn + (star.width + 10) * i;
			float add_X = 0;
			float add_Y = 0;
			if (idx == 0) {				//星の位置調整
				add_X -= 9;
				add_Y -= 4;
			}
			if (idx == 1) {
				add_X -= 20;
				add_Y -= 4;
			}
			if (idx == 2) {
				add_X -= 8;
				add_Y -= 6;
			}
			if (idx == 3) {
				add_X -= 29;
				add_Y -= 1;
			}
			if(idx == 4){
				add_X += 2;
				add_Y -= 4;
			}
			if(idx == 5){
				add_X -= 27;
				add_Y -= 2;
			}
			if(idx == 6){
				add_X -= 5;
				add_Y -= 2;
			}
			if(idx == 7){
				add_X -=35;
				add_Y +=7;
			}
			if(idx == 8){
				add_X +=12;
				add_Y +=10;
			}
			if(idx == stage_count-2 && stage_count < 7){
				add_X += 21;
				add_Y +=17;
			}
			// The boss discards the per-index nudges and uses its own fixed offset.
			if(idx == stage_count - 1){			//ボスステージの星の位置調整
				add_X = 0;
				add_Y = 0;
				offsx += (width - stage_icon_w) / 4;
				add_X += 92;
				add_Y +=46;
			}


			float offsy2 = offy + (stage_icon_h / 2 - star.height) + 20;
			GUI.DrawTexture(fixSize(offsx + add_X, offsy2 + add_Y, star.width , star.height), st_tex);
		}

		//宝石
		if (idx < stage_count - 1) {
			// Each non-boss stage reads Stage/<country>/<area>/<idx>/meta on every draw. A
			// "remjewel=a" or "remjewel=a,b" line names up to two of the five jewels to hide;
			// remjewel=1,3 leaves jewels 0, 2 and 4.
			object[] data_file_path = new object[7]{"Stage/", 
				MapCtrl.inst.getCountryData().name, 
				"/", 
				MapCtrl.inst.getCurrentAreaData().name,
				"/",
				idx,
				"/meta"
		};
	
			TextAsset lavelAsset = Resources.Load(string.Concat(data_file_path)) as TextAsset;
			StringReader lavelReader = new StringReader(lavelAsset.text);

			string line;
			// Both numbers are reset once for the file, so a meta without a remjewel line shows
			// all five jewels.
			DrawJewel_num2 = -1;
			DrawJewel_num = -1;
			while((line = lavelReader.ReadLine()) != null)
			{
				string[] words = line.Split("=".ToCharArray());
				if (cr == null) {
					cr = new Dictionary<string, int> (1);
					cr.Add ("remjewel", 0);
				}
				int switchVal;
				if (cr.TryGetValue (words [0], out switchVal)) {
					if (switchVal == 0) {
						string[] word_Sp = words [1].ToString ().Split (",".ToCharArray ());
						DrawJewel_num = int.Parse (word_Sp [0]);
						if (word_Sp.Length > 1) {
							DrawJewel_num2 = int.Parse (word_Sp [1]);
						}
						continue;
					}
				}
	
			}
			// Jewels named by remjewel are skipped, and every other one is flagged for drawing.
			for(int i = 0;i<5;i++)
			{
				stage_jewelFlag[i] = false;
				if(DrawJewel_num == i)
					continue;
				
				if(DrawJewel_num2 == i){
					DrawJewel_num2 = -1;
					continue;
				}
					
				stage_jewelFlag[i] = true;
			}
			
			for(int i = 0;i < 5;i++)
			{
				int jewel_X = 0;
				int jewel_Y = 0;
				// The jewels form two staggered rows: 0 and 2 on top, and 3, 1 and 4 below, with
				// the lower row shifted left by half a jewel.
				switch(i)
				{
				case 0:
					jewel_X =0;
					jewel_Y =0;
					break;
				case 1:
					jewel_X =1;
					jewel_Y =1;
					break;
				case 2:
					jewel_X =1;
					jewel_Y =0;
					break;
				case 3:
					jewel_X =0;
					jewel_Y =1;
					break;
				case 4:
					jewel_X =2;
					jewel_Y =1;
					break;
				}		//調整用
				float offsx = (stage_jewel[0].width+4)*jewel_X;
				float offsy = (stage_jewel[0].height-1)*jewel_Y;
				
				if(jewel_Y == 1)
				{
					offsx -= stage_jewel[0].width/2 + 1;
				}

				if(!stage_jewelFlag[i])
					continue;			//もし犠牲になったら番号が変わる
				
				// Per-stage offsets that place the jewel cluster on each icon's artwork.
				if(idx == 0){
					offsx += 118;
					offsy += 30;
				}
				if(idx == 1){
					offsx += 106;
					offsy += 30;
				}
				if(idx == 2 && stage_count > 4){
					offsx += 118;
					offsy += 30;
				}
				if(idx == 3){
					offsx += 98;
					offsy += 34;
				}
				if(idx == 4){
					offsx += 128;
					offsy += 30;
				}
				if(idx == 5){
					offsx += 98;
					offsy += 33;
				}
				if(idx == 6){
					offsx += 122;
					offsy += 32;
				}
				if(idx == 7){
					offsx += 92;
					offsy += 40;
				}
				if(idx == 8){
					offsx += 139;
					offsy += 43;
				}
				if(idx == stage_count-2 && stage_count < 7){
					offsx += 140;
					offsy += 43;
				}
				GUI.DrawTexture(fixSize(offx+offsx, offy+offsy, stage_jewel[0].width, stage_jewel[0].height), stage_jewel[i]);
			}
		}
		// ロック
		if (!locked || idx == stage_count - 1 && current_star < star_req) {
			GUI.DrawTexture(fixSize(offx-2, offy-4, width2, height2), tex_lk);
		}

	}
	
	/// <summary>
	/// Draws one road for each cleared stage except the boss, at hand-placed positions scaled by
	/// tex_size and shifted by ScrollPos; uncleared stages get no road.
	/// </summary>
	public void Drawroad(){
		
		float offsx = 0;
		float offsy = 0;
		
		for (int i = 0; i < stage_count-1; i++) {
				Texture2D roW = stage_road[i];
			if(stage_stat[i] != STAGE_STAT.NOT_CLEAR){
				float add_X = 0;
				float add_Y = 0;
				float tex_size = 1;
				if(i == 0){
					add_X +=265;
					add_Y +=254;
				}
				if(i == 1){
					add_X +=390;
					add_Y +=310;
				}
				if(i == 2){
					add_X += 230;
					add_Y +=430;
				}
				if(i == 3){
					add_X += 75;
					add_Y += 530;
				}
				if(i == 4){
					add_X +=270;
					add_Y +=660;
					tex_size = 1.1f;
				}
				if(i == 5){
					add_X +=490;
					add_Y +=640;
					tex_size = 1.5f;
				}
				if(i == 6){
					add_X +=225;
					add_Y +=860;
					tex_size = 1.1f;
				}
				if(i == 7){
					add_X +=150;
					add_Y +=930;
					tex_size = 1.2f;
				}
				if(i == 8){
					add_X +=340;
					add_Y +=1120;
					tex_size = 0.8f;
				}
				// Areas with fewer than 7 stages nudge the road before last and swap the road
				// leading to the boss to road_09 at its own position; areas with 7–9 stages use
				// road_08 there.
				if(i == stage_count-3 && stage_count < 7){
					add_X -= 40;
					add_Y -= 5;
					tex_size = 1.2f;
				}
				if(i == stage_count - 2 && stage_count < 7){
					roW = stage_road[8];
					add_X = add_Y = 0;
					add_X +=350;
					add_Y += 490;
				}else if(i == stage_count -2 && stage_count < 10){
					add_X = add_Y = 0;
					tex_size = 1;
					roW = stage_road[7];
					add_X += 390;
					add_Y +=715;
				}
				GUI.DrawTexture(fixSize(offsx +add_X+ScrollPos.x, offsy+add_Y+ScrollPos.y, roW.width* tex_size,roW.height*tex_size),roW);

			}
		}
		
	}
	
	/// <summary>
	/// Must run before the first draw, because it fills the stage count, stage states, lock
	/// textures and icon geometry that drawStage and Drawroad depend on.
	/// </summary>
	public void setStage(
		AreaData	adata
	) {
		stage_count = adata.stageCount;
		stage_stat  = UserDataCtrl.getStageStat(adata);
		
		ht   = TitleSceneCtrl.inst.getHT();
		sdp  = TitleSceneCtrl.inst.sdp;
		
		for (int i = 0; i < 9 ; i++) {
			stage_lock[i] = Resources.Load("GUIs/title/stage/stg_0" + (i+1) + "_l") as Texture2D;
		}
		stage_lock [9] = Resources.Load ("GUIs/title/stage/stg_10_l") as Texture2D;

		// 星の必要数を計算
		star_req = 0; //ボスステージは、星の数で解放されるから計算してないよ

		current_star = 0;	//選択ステージの星の数
		// current_star adds up the stage states as star counts.
		for(int i = 0;i < stage_stat.Length;++i){
			current_star += (int)stage_stat[i];
		}

		stage_icon_w = stage_lock[0].width * 2;	//アイコンの横の長さ
		stage_icon_h = stage_lock[0].height * 2;	//アイコンの縦の長さ
		// Centers three icon columns, with 60 px of gaps, in a 640-wide layout. An 80 px lock
		// texture gives 160 px icons and start_x = (640 − 480 − 60)/2 = 50.
		start_x = (640-stage_icon_w*3-60)*0.5f;	//アイコンの横始まり
	}

	
}
