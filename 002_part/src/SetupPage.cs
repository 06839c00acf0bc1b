/*
 * Runs the pre-battle setup page: Start loads textures once, sums the stats and energy cost of the
 * five selected deck slots, and precomputes every rect and digit list. draw then paints the stage
 * banner, the units, the turn and energy numbers, the items and the two buttons on each GUI pass.
 * Update drives the buttons, touch or mouse input, the timed dialogs and the cheese-paid energy
 * refill. The string names given to CommonDialog buttons match public methods here, and deleg
 * points at this gameObject. isDialog and pageClose gate input so no button acts while a dialog is
 * up or after the page is left.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetupPage : BodyPage {

	/// <summary>
	/// Bounds the stat-totaling loop in Start; draw uses its own literal 5, and hasBadElement its
	/// own literal 4.
	/// </summary>
	const int MAX_SLOT = 5;
	const int MOUSE_ICON = 120;
	
	UnitDialogData[] udata;
	ItemDialogData[] idata;
	Rect group_bg_rect;
	Rect deck_btn_rec;
	/// <summary>
	/// Digit lists built by calDigit and rendered by drawNumber; en holds totalEN, the cost
	/// actually charged.
	/// </summary>
	public List<int> en;
	public List<int> turn;
	public List<int> atk;
	public List<int> def;
	public List<int> hp;
	public List<int> agi;
	/// <summary>
	/// Filled only in event mode, so they stay null otherwise; draw reads them only when game_event
	/// is set.
	/// </summary>
	public List<int> mouse_en;
	public List<int> event_en;
	/// <summary>
	/// Sum of getEnergy over the filled slots; eventEN adds the event's own cost, and totalEN is
	/// what getEnergy must reach and what ChangeToBattlePage deducts.
	/// </summary>
	int mouseEN;
	int eventEN;
	int totalEN;
	AniButton battle_btn;
	AniButton deck_btn;
	/// <summary>
	/// Vertical offset added to most layout rects and drawNumber positions, shifting the lower
	/// panel as a block.
	/// </summary>
	float move_y = 96;
	float battle_scale;
	float battle_width;
	Rect energy_bar_rect;
	Rect leader_txt_rec;
	Texture2D battle_btn_tex;
	Texture2D deck_btn_tex;
	Texture2D blank_hero;
	Texture2D blank_mouse;
	Texture2D lv_turn;
	Texture2D item_count;
	Texture2D energy_bar;
	Texture2D leader_txt;
	Texture2D deckselect_bg_tex;
	Texture2D deckselect_stage_tex;
	Texture2D deckselect_boss_tex;
	Texture2D deckselect_event_tex;
	Texture2D[] Stage_Num;
	Texture2D[] subStagename_tex;
	Texture2D[] star_tex;
	Texture2D[] jewel_tex;
	Texture2D max_tex;

	bool isDialog = false;
	/// <summary>
	/// One flag per jewel index 0-4; false marks a jewel removed from this stage, which
	/// hasBadElement compares against unit elements.
	/// </summary>
	bool[] jeweldisp;
	/// <summary>
	/// -1 means no removed jewel in that position.
	/// </summary>
	int DrawJewel_num = -1, DrawJewel_num2 = -1;
	/// <summary>
	/// Base turn count from the stage meta, seeded into the turn total; it stays 1 in event and
	/// boss modes because only selectJeweldisp sets it.
	/// </summary>
	int puzzle_turns = 1;
	/// <summary>
	/// Countdown timers decremented in Update; each fires its action once it reaches zero.
	/// </summary>
	float dialogOffDelay = 0.0f;
	float fbRequestDelay = 0.0f;
	/// <summary>
	/// While true, Update adds one energy per frame and skips everything else until MAX_ENERGY is
	/// reached.
	/// </summary>
	bool isRefill = false;
	
	float showCheeseDialog = 0.0f;
	
	int num_stars;

	/// <summary>
	/// Set on leaving the page; it blocks both buttons and a second GotoBattle.
	/// </summary>
	bool pageClose = false;
	bool hasHero = true;

	/// <summary>
	/// Order matters: the jewel parsing must run before the slot loop because selectJeweldisp sets
	/// puzzle_turns, which seeds turn_t.
	/// </summary>
	void Start () {
		hasHero = UserDataCtrl.AreaHasHero();
		init();		
		
		leader_txt = Resources.Load("GUIs/title/txt/leader_txt") as Texture2D;
		battle_btn_tex = Resources.Load("GUIs/title/newbuttons/battle") as Texture2D;
		deck_btn_tex = Resources.Load("GUIs/title/newbuttons/deckbt") as Texture2D;
		blank_hero = Resources.Load("GUIs/title/icons/blank_hero") as Texture2D;
		blank_mouse = Resources.Load("GUIs/title/icons/blank_mouse") as Texture2D;
		lv_turn = Resources.Load("GUIs/title/backgrounds/lv_bg") as Texture2D;
		item_count = Resources.Load("GUIs/title/backgrounds/item_count") as Texture2D;
		max_tex = Resources.Load("GUIs/title/txt/max_txt") as Texture2D;
		
		deckselect_bg_tex = Resources.Load("GUIs/title/newbuttons/deckselect_bg") as Texture2D;
		deckselect_stage_tex = Resources.Load("GUIs/title/newbuttons/deckselect_stage") as Texture2D;
		deckselect_boss_tex = Resources.Load("GUIs/title/newbuttons/deckselect_boss") as Texture2D;
		deckselect_event_tex = Resources.Load("GUIs/title/newbuttons/deckselect_event") as Texture2D;
		
		// Eight areas with three subareas each; star indexes this array as area*3+subarea, so area
		// 2, subarea 1 gives 7.
		int num_areas  =3*8;
		subStagename_tex = new Texture2D[num_areas]; 
		for(int i=0;i<num_areas;i++){
			subStagename_tex[ i ] = Resources.Load("GUIs/title/newbuttons/subArea" + i) as Texture2D;
		}
		
		Stage_Num = new Texture2D[10];
		for (int k=0; k<Stage_Num.Length; k++){
			Stage_Num[k] = Resources.Load("GUIs/title/numbers/"+k) as Texture2D;
		}
		
		// All three entries hold the same texture.
		star_tex = new Texture2D[3];
		for (int r=0; r<3; r++){
			star_tex[r] = Resources.Load("GUIs/title/newbuttons/star") as Texture2D;
		}
		
		jewel_tex = new Texture2D[5];
		jeweldisp = new bool[5];
		for (int j=0; j<jewel_tex.Length; j++){
			jewel_tex[j] = Resources.Load("GUIs/title/newbuttons/jewel_0" + (j+1)) as Texture2D;
			jeweldisp[j]=false;
		}
		
		// Event stages take removed jewels from the event; normal stages read the meta file; boss
		// stages leave every jeweldisp false and never draw jewels.
		if(UserDataCtrl.game_event != null){
			selectJeweldisp_event();
		}
		else if(!UserDataCtrl.isBossStage){
			selectJeweldisp();
		}
		
		udata = new UnitDialogData[5];
		pageClose=false;
		float atk_t = 0;
		float def_t = 0;
		float hp_t = 0;
		int turn_t = puzzle_turns;
		int agi_t = 0;
		for ( int i=0; i<MAX_SLOT; i++ ) {
			udata[i] = new UnitDialogData();
			
			// Splits the width left after a 60 margin and five 120-wide icons into six equal gaps;
			// with wt 720 each gap is 10, so icon 0 sits at x 45 and icon 1 at 175.
			float space = ( wt - 60 - 120*5 ) / 6;
			udata[i].ico_rect = fixSize( space + (120+space)*i + 35, 203 + move_y, 112.8f, 112.8f );
			udata[i].element_rect = fixSize( space + (120+space)*i + 25, 275 + move_y, 40, 40 );
			udata[i].lv_turn_rect = fixSize( space + (120+space)*i + 14+27, 319+move_y, 92, 34 );
			udata[i].lv_num_x = space + (120+space)*i + 14+27 + 48;
			
			MouseUnit mu = MouseInventory.getAreaSelectedMouse(i);
			MouseData md = MouseInventory.getAreaMouseData(i);
			// An empty slot adds nothing and leaves lv unset; drawUnit only draws the level when
			// the slot holds a mouse.
			if ( mu!=null && md!=null ) {
				// level is zero-based, so it is shown as level+1.
				udata[i].lv = calDigit(mu.level+1);
				int t= md.getTurns(mu.level);
				atk_t += md.getAttackPower(mu.level);
				def_t += md.getDef(mu.level);
				hp_t += md.getMaxHP(mu.level);
				turn_t += t;
				mouseEN += md.getEnergy(mu.level);
				agi_t += md.getAgility(mu.level);
				
				udata[i].unit_element=md.element;
				udata[i].isLevelMax= mu.isLevelMax();
			}
		}
		
		leader_txt_rec = fixSize( 15, 195 + move_y, 132, 45 );
		
		// Normal stages show only the total; event stages also show the mouse and event energy
		// separately.
		if (UserDataCtrl.game_event == null){
			energy_bar = Resources.Load("GUIs/title/newbuttons/deckselect_life") as Texture2D;
			energy_bar_rect = fixSize( wt*0.5f - energy_bar.width*0.5f, 525, energy_bar.width, energy_bar.height );
		} else {
			energy_bar = Resources.Load("GUIs/title/newbuttons/deckselect_life_event") as Texture2D;
			energy_bar_rect = fixSize( (wt - energy_bar.width)*0.5f, 525, energy_bar.width, energy_bar.height );
			
			eventEN = UserDataCtrl.game_event.energy;
			mouse_en = calDigit(mouseEN);
			event_en = calDigit(eventEN);
		}
		
		totalEN = mouseEN+eventEN;
		
		idata = new ItemDialogData[7];
		float btnSize = 80;
		float btnGap = 8;
		// Centers seven 80-wide buttons with six 8-wide gaps, 608 units in all, so start is
		// (wt-608)/2.
		float start = ( wt - btnSize*7 - btnGap*6 ) * 0.5f;
				
		for ( int i=0; i<7; i++ ) {
			ItemProp item_t = ItemInventory.inst.getItemProp((WEAPON_INDEX)i);
			
			idata[i] = new ItemDialogData();			
			idata[i].ico_tex = ItemResCtrl.inst.getWeaponIcon(i);
			idata[i].itm_rect = fixSize( start + (btnSize + btnGap)*i, 525+move_y, btnSize, btnSize);
			idata[i].itm_count_rect = fixSize( start + (btnSize + btnGap)*i - 22, 565+move_y, 64, 64 );
			idata[i].itm_count = calDigit(item_t.count);
			// One-digit counts are offset 2 right, longer counts 10.
			if (idata[i].itm_count.Count <= 1) idata[i].item_count_x = start + (btnSize + btnGap)*i + 2;
			else idata[i].item_count_x = start + (btnSize + btnGap)*i + 10;
		}
		
		group_bg_rect = fixSize( (wt-614)*0.5f, 312+move_y, 614, 130 );
		
		en = calDigit( totalEN );
		turn = calDigit( turn_t );
		// Attack and HP are scaled by 10 before truncation, so 12.34 becomes 123; defense is
		// truncated directly.
		atk = calDigit( (int)(atk_t*10) );
		def = calDigit( (int)def_t);
		hp = calDigit( (int)(hp_t*10) );
		agi = calDigit( agi_t);
		
		battle_btn = new AniButton();
		// Nine tenths of the page width, with the height following the texture's aspect ratio.
		battle_width = wt*9/10;
		battle_btn.init( battle_btn_tex, new Rect(wt/2-battle_width/2, 710, battle_width, battle_width*battle_btn_tex.height/battle_btn_tex.width ), sdp );
		
		deck_btn = new AniButton();
		deck_btn.init( deck_btn_tex, new Rect(wt/2, 457, deck_btn_tex.width, deck_btn_tex.height), sdp );
		
		isDialog = false;
		isLoading = false;

		// Without a hero, Back leads to stage select, and the warning appears only while this
		// area's hero-warn flag is 0, which is then set to 1.
		if(!hasHero) {
			TitleSceneCtrl.inst.setBackPage(PAGE_INDEX.SETUP, PAGE_INDEX.SELECT_STAGE);
			if (UserDataCtrl.getHeroWarn (UserDataCtrl.current_area_no) == 0) {
					UserDataCtrl.setHeroWarn (UserDataCtrl.current_area_no, 1);
					isDialog = true;
					CommonDialog com = CommonDialog.CreateDialog (547, 518);
					com.Set1Button (Resources.Load ("GUIs/title/buttons/ok_btn") as Texture2D, ("HeroWarnDone"));
					com.deleg = this.gameObject;
					com.SetMessage (Resources.Load ("GUIs/title/txt/char_use_only") as Texture2D, false);
			}
		}
		else {
			TitleSceneCtrl.inst.setBackPage(PAGE_INDEX.SETUP, PAGE_INDEX.SELECT_HERO);
		}
		
		// Star count recorded for the current stage; star draws at most three.
		num_stars = (int)UserDataCtrl.getStageStat(MapCtrl.inst.getCurrentAreaData())[UserDataCtrl.current_stage];
		
		
	}
	
	/// <summary>
	/// OK callback of the hero warning; it re-enables the buttons.
	/// </summary>
	public void HeroWarnDone() {
		isDialog = false;
	}
	
	void Update() {
		// The early return freezes buttons, timers and input for the whole refill.
		if ( isRefill ) {
			UserDataCtrl.addEnergy(1);
			
			if ( UserDataCtrl.getEnergy() >= UserDataCtrl.MAX_ENERGY ) {
				isRefill = false;
				isBusy = false;
			}
			
			return;
		}
		
		// The deck button is processed only when the area has a hero.
		if ( !isDialog && !pageClose) {
			battle_btn.process(0);
			if(hasHero) {
				deck_btn.process(0);
			}
		}
		
		// Set by RechargeFB; after 0.5 s it opens the dialog asking friends for energy.
		if(fbRequestDelay>0.0f){
			fbRequestDelay-=Time.deltaTime;
			
			if(fbRequestDelay<=0.0f){
				fbRequestDelay=0.0f;
				
				CommonDialog cd2 = CommonDialog.CreateDialog(CommonDialog.MESSAGE_DLG_WIDTH,560);
				cd2.Set2Buttons2(Resources.Load("GUIs/title/buttons/fri_bt_02") as Texture2D,Resources.Load("GUIs/title/buttons/cancel_btn") as Texture2D,15,"RechargeRequest","RechargeNo",300);
				cd2.deleg = this.gameObject;
				cd2.SetMessage(Resources.Load("GUIs/title/txt/ask_fb_txt") as Texture2D,true);
			}
		}
		
		// isDialog stays true until this runs out, so the buttons remain blocked for that time
		// after a dialog closes.
		if(dialogOffDelay>0.0f){
			dialogOffDelay-=Time.deltaTime;
			
			if(dialogOffDelay<=0.0f){
				dialogOffDelay=0.0f;
				isDialog = false;
			}
		}
		
		if(showCheeseDialog>0.0f){
			showCheeseDialog-=Time.deltaTime;
			
			// The timer is not zeroed here; it goes negative, and the >0 check stops the dialog
			// from opening again.
			if(showCheeseDialog<=0.0f){
				isDialog = true;
				CommonDialog com2 = CommonDialog.CreateDialog(547, 518);
				com2.Set1Button(Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D,("GoToCheeseShop"));
				com2.deleg = this.gameObject;
				com2.SetMessage(Resources.Load("GUIs/title/txt/go_to_cheese_shop") as Texture2D, false);
			}
		}
		
		if ( battle_btn.isClick && !isDialog && !pageClose) {
			// Enough energy starts the battle; otherwise a recharge dialog opens, with a third
			// Facebook-ask button when hasInviteCode is set.
			if ( UserDataCtrl.getEnergy() >= totalEN ) {
				GotoBattle();
				return;
			}else {
				isDialog = true;
					
					CommonDialog cd = CommonDialog.CreateDialog(CommonDialog.MESSAGE_DLG_WIDTH,600);
					
					if(UserDataCtrl.hasInviteCode){
						cd.Set3ButtonsStack(Resources.Load("GUIs/title/buttons/use_cheese") as Texture2D,
							Resources.Load("GUIs/title/buttons/ask_fb") as Texture2D,
							Resources.Load("GUIs/title/buttons/cancel_btn") as Texture2D,
							10,
							("Recharge"),("RechargeFB"),("RechargeNo"));
				} else {
					cd.Set2Buttons2(Resources.Load("GUIs/title/buttons/use_cheese") as Texture2D,Resources.Load("GUIs/title/buttons/cancel_btn") as Texture2D,10,("Recharge"),("RechargeNo"),300);
				}
					cd.deleg = this.gameObject;
					cd.SetMessage(Resources.Load("GUIs/title/txt/ask_recharge_cheese") as Texture2D, true);
					// Shows the player's current cheese on the dialog.
					cd.DisplayNumber( UserDataCtrl.getCheese(), new Vector2(250,180), new Vector2(25,35) );
					
				// Cleared only on the shortfall path; on success pageClose blocks later clicks.
				battle_btn.isClick = false;
			}
		}
		if(hasHero) {
			// Also checks the scene-wide isDialog, which GotoBattle sets while its element warning
			// is open.
			if ( deck_btn.isClick && !isDialog && !TitleSceneCtrl.inst.isDialog ) {
				ChangeToDeckPage();
			}
		}
		
		// Mobile feeds every touch; desktop treats the left button as one touch: Began on the
		// press frame, Moved while held, Ended on release.
		if ( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ) {
			int count = Input.touchCount; 
			if (count > 0) {
				for ( int i=0; i<count; i++ ) {
					Touch touch = Input.GetTouch(i);
					Vector2 tpos = touch.position;
					doTouchSelect( tpos, touch.phase);
				}
			}
		} else {
			bool down = Input.GetMouseButtonDown(0);
			if ( Input.GetMouseButtonUp(0) ) {
				Vector2 tpos = (Vector2)Input.mousePosition;
				doTouchSelect( tpos, TouchPhase.Ended );
			} else if ( Input.GetMouseButton(0) ) {
				Vector2 tpos = (Vector2)Input.mousePosition;
				doTouchSelect( tpos, down ? TouchPhase.Began : TouchPhase.Moved  );
			}
		}
	}
	
	/// <summary>
	/// Both buttons get input whenever no dialog is up; without a hero, Update still skips the deck
	/// button's process and click.
	/// </summary>
	void doTouchSelect( Vector2 touch, TouchPhase phase ) {
		if ( !isDialog ) { 
			battle_btn.doTouchSelect(touch, phase);
			deck_btn.doTouchSelect(touch, phase);
		}
	}
	
	/// <summary>
	/// Reads key=value lines from the stage meta file; remjewel gives one or two comma-separated
	/// jewel indices to hide, turns sets puzzle_turns, and other keys are ignored. With
	/// "remjewel=2,4", jeweldisp ends as {true,true,false,true,false}.
	/// </summary>
	public void selectJeweldisp(){
	
		TextAsset ta = Resources.Load("Stage/"+ MapCtrl.inst.getCountryData().name + 
			"/" + MapCtrl.inst.getCurrentAreaData().name + "/" +
			SelectStagePage.idxs + "/meta") as TextAsset;
			
			System.IO.StringReader reader = new System.IO.StringReader( ta.text ); 
			string line; 
			DrawJewel_num2=-1;
			DrawJewel_num = -1;
			while( (line = reader.ReadLine()) != null ) {				
				string[] s = line.Split("=".ToCharArray() );
				
				switch(s[0]){
				case "remjewel":
					
					string[] ss = s[1].ToString().Split(",".ToCharArray() );
					DrawJewel_num = int.Parse(ss[0]);
					if(ss.Length>1){
						DrawJewel_num2 = int.Parse(ss[1]);
					}
					break;
				case "turns":
					puzzle_turns = int.Parse (s [1]);
					break;
				}
				
			}
			
			// The first index is skipped, and the second is reset to -1 on its match, so a jewel
			// is hidden at most once per index.
			for(int i=0;i<5;i++){
				jeweldisp[i]=false;
					
				if(DrawJewel_num==i)continue;
				if(DrawJewel_num2==i){
					DrawJewel_num2=-1;
				}else{
					jeweldisp[i]=true;
				}
				
			}
			
			
	}
	
	/// <summary>
	/// Same rule as selectJeweldisp, using the event's jewelcut string; an empty string leaves all
	/// five jewels shown.
	/// </summary>
	public void selectJeweldisp_event(){
	
			string jewelcut = UserDataCtrl.game_event.jewelcut;
			DrawJewel_num2=-1;
			DrawJewel_num = -1;
			
			if(jewelcut != string.Empty){
				string[] ss = jewelcut.Split(",".ToCharArray() );
				Debug.Log(ss[0]);
				DrawJewel_num = int.Parse(ss[0]);
				if(ss.Length>1){
					DrawJewel_num2 = int.Parse(ss[1]);
				}
			}
			
			for(int i=0;i<5;i++){
				jeweldisp[i]=false;
					
				if(DrawJewel_num==i)continue;
				if(DrawJewel_num2==i){
					DrawJewel_num2=-1;
				}else{
					jeweldisp[i]=true;
				}
				
			}
			
			
	}
	
	/// <summary>
	/// Lays the five jewels out in two rows: indices 0 and 2 in row 0, indices 3, 1 and 4 in row 1,
	/// which is shifted left by half a jewel. Spacing comes from jewel_tex[0]'s size at 0.99 scale,
	/// and hidden jewels are skipped after their position is worked out.
	/// </summary>
	public void JewelDraw(){
	
	float scale = 0.99f;
	int col = 0;
	int line = 0;
	
	
	for(int i=0;i<5;i++){
	
			switch( i ) {
			case 0:
				col = 0;
						line = 0;
						break;
					case 1:
						col = 1;
						line = 1;
						break;
					case 2:
						col = 1;
						line = 0;
						break;
					case 3:
						col = 0;
						line = 1;
						break;
					case 4:
						col = 2;
						line = 1;
						break;
					}
			
			float x = (jewel_tex[0].width*scale+11)*col;
			float y = (jewel_tex[0].height*scale +1)*line ;
			
			if(line==1){
				x-=(jewel_tex[0].width*scale)/2 + 2;
			}
			
		
			if(!jeweldisp[i])continue;
			
				float baseX = 0;
				float baseY = 0;
			
				if(line==1) baseX = -1;
				if(line==1 && col == 0)baseY = -1;
				// Event mode draws the jewels 2.9 lower than normal stages.
				float pposY= 2.9f;
				if (UserDataCtrl.game_event == null ){
					pposY= 0;
				}
				
				GUI.DrawTexture(fixSize( 468+x +baseX, 196 + y+pposY+baseY, jewel_tex[0].width*scale, jewel_tex[0].height*scale ), jewel_tex[i] );
				
			}
			
	}
	
	/// <summary>
	/// Centers the subarea name image, then draws num_stars stars 45.3 apart at about a third of
	/// the texture size.
	/// </summary>
	public void star(){
	int subarea_idx = UserDataCtrl.current_area_no*3+UserDataCtrl.current_subarea_no;
	   GUI.DrawTexture(fixSize((wt-subStagename_tex[subarea_idx].width)/2, 225-15, subStagename_tex[subarea_idx].width, subStagename_tex[subarea_idx].height), subStagename_tex[subarea_idx]);
			for (int i=0; i<3; i++){
				if(num_stars<=i){
					continue;
				}
				GUI.DrawTexture(fixSize(64.5f+(45.3f*i), 225, star_tex[0].width*0.337f, star_tex[0].height*0.337f), star_tex[i]);
			}  	
	}
	public override void draw(float alpha) {
		GUI.color = new Color(1,1,1,alpha);
		
		// Each mode below draws its own banner; the boss banner uses the stage texture's
		// dimensions for its rect.
		GUI.DrawTexture(fixSize( 0, 215, deckselect_bg_tex.width, deckselect_bg_tex.height ), deckselect_bg_tex );
		
		if(UserDataCtrl.isBossStage){
			GUI.DrawTexture(fixSize(wt/2-deckselect_stage_tex.width/2, 231-deckselect_stage_tex.height/2+16, deckselect_stage_tex.width, deckselect_stage_tex.height), deckselect_boss_tex);
			star();
		}else if(UserDataCtrl.game_event != null) { 
			GUI.DrawTexture(fixSize(wt/2-deckselect_event_tex.width/2, 231-deckselect_event_tex.height/2+7, deckselect_event_tex.width, deckselect_event_tex.height), deckselect_event_tex);
			JewelDraw();
		}else {
			GUI.DrawTexture(fixSize(wt/2-deckselect_stage_tex.width/2, 230-deckselect_stage_tex.height/2+16, deckselect_stage_tex.width, deckselect_stage_tex.height), deckselect_stage_tex);
			// The digit drawn is current_stage+1, so stage index 0 shows texture 1; only ten digit
			// textures exist.
			GUI.DrawTexture(fixSize(360, 250, Stage_Num[0].width*0.85f, Stage_Num[0].height*0.85f), Stage_Num[UserDataCtrl.current_stage+1]);
			JewelDraw();
			star();
		}
		
		// grp_rect comes from BodyPage, and drawing inside each group is relative to its rect.
		GUI.BeginGroup(grp_rect[0]);
		
		for ( int i=0; i<5; i++ ) {
			drawUnit(i);
		}
		
		
		GUI.DrawTexture(leader_txt_rec,leader_txt);
		
		GUI.EndGroup();
		
	
			
		GUI.BeginGroup( grp_rect[1] );
		
		drawNumber( 250, 380+move_y, 0.8f, turn,0);
		
	
		
		GUI.DrawTexture(energy_bar_rect,energy_bar);
		if(UserDataCtrl.game_event == null){
			// The total is drawn red, then the color is restored with the page alpha.
			GUI.color = Color.red;
			drawNumber( 410, 450+move_y, 0.8f, en,0 );
			GUI.color = new Color(1,1,1,alpha);
		} else {
			
			drawNumber( 270, 453+move_y, 0.8f, mouse_en,0 );
			drawNumber( 370, 453+move_y, 0.8f, event_en,0 );
			GUI.color = Color.red;
			drawNumber( 463, 453+move_y, 0.9f, en,0 );
			GUI.color = new Color(1,1,1,alpha);
		}
		
		GUI.EndGroup();
		
		
		
		GUI.BeginGroup( grp_rect[2] );
		for ( int i=0; i<7; i++ ) {
			drawItem(i);
		}		
		GUI.EndGroup();	
		
		GUI.BeginGroup( grp_rect[3] );
		// Greys the deck button when the area has no hero; Update ignores its clicks then.
		if(!hasHero) {
			GUI.color = new Color(0.5f,0.5f,0.5f,1.0f);
		}
		deck_btn.draw();
		if(!hasHero) {
			GUI.color = Color.white;
		}
		GUI.EndGroup();
		
		GUI.BeginGroup( grp_rect[4] );
		battle_btn.draw();		
		GUI.EndGroup();
	}

	/// <summary>
	/// Slot 4 is the hero slot when the area has a hero, showing the hero icon or blank_hero;
	/// otherwise it is drawn like the mouse slots.
	/// </summary>
	private void drawUnit(int idx) {
		MouseUnit mu = MouseInventory.getAreaSelectedMouse(idx); 
		int dat_idx = -1;
		if ( mu!=null ) {
			dat_idx = mu.data_idx;
		}
		
		Texture2D t_ico;
		if ( idx == 4 ) {
			if(hasHero) {
				if ( dat_idx >= 0 )
					t_ico = MouseResCtrl.inst.getHeroIcon(dat_idx);
				else 
					t_ico = blank_hero;
			}else {
				if ( dat_idx == -1 ) {
					t_ico = blank_mouse;
				} else {
					t_ico = MouseResCtrl.inst.getMouseIcon(dat_idx);
				}
			}
		} else {
			if ( dat_idx == -1 ) {
				t_ico = blank_mouse;
			} else {
				t_ico = MouseResCtrl.inst.getMouseIcon(dat_idx);
			}
		}
		
		GUI.DrawTexture(udata[idx].ico_rect, t_ico);
		GUI.DrawTexture(udata[idx].lv_turn_rect, lv_turn );
		// Element and level are drawn only for a filled slot; a maxed unit shows the max label
		// instead of digits.
		if ( dat_idx >= 0 ) {
			GUI.DrawTexture(udata[idx].element_rect, MouseResCtrl.inst.getElementIcon(udata[idx].unit_element));
			if(udata[idx].isLevelMax)
			{
				GUI.DrawTexture(fixSize( udata[idx].lv_num_x-5, 325+2+move_y, 43.8f, 17.4f ), max_tex);
			}
			else
			{
				drawNumber( udata[idx].lv_num_x, 325+move_y, 0.6f, udata[idx].lv,0);
			}
		} 
	}
	
	private void drawItem(int idx) {
		GUI.DrawTexture(idata[idx].itm_rect, idata[idx].ico_tex);
		GUI.DrawTexture(idata[idx].itm_count_rect, item_count);
		// Counts use the item_count_x offset chosen in Start by digit count.
		drawNumber(idata[idx].item_count_x, 590+move_y, 0.5f, idata[idx].itm_count,0 );
	}
	
	/// <summary>
	/// Defers the friend-request dialog by 0.5 s through Update.
	/// </summary>
	public void RechargeFB(){
		fbRequestDelay=0.5f;
	}
	
	/// <summary>
	/// When not connected, it logs in first and FBLoginDone reopens the ask dialog after a
	/// successful login.
	/// </summary>
	public void RechargeRequest(){
				
		if(UserDataCtrl.fb_did_connect){
			NativeAPI.FBSendRequest("request_energy");
		} else {
			ServerControl.inst.setFBDelg (this.gameObject, "FBLoginDone");
			NativeAPI.FBLogin();
		}
		
		// Like RechargeNo, it keeps the buttons blocked for 0.5 s before input resumes.
		dialogOffDelay = 0.5f;
	}
	
	public void FBLoginDone(){
		if(UserDataCtrl.fb_did_connect){
			RechargeFB();
		}
	}
	
	public void RechargeNo(){
		dialogOffDelay = 0.5f;
	}

	/// <summary>
	/// Costs 30 cheese and starts the per-frame refill in Update, with isBusy held until energy is
	/// full. With less cheese, the go-to-shop dialog opens 0.4 s later.
	/// </summary>
	public void Recharge(){
	
		int cheese = UserDataCtrl.getCheese();
		if ( cheese >= 30 ) {
			UserDataCtrl.addCheese(-30);
			isRefill = true;
			isBusy = true;
			csound.SeReq(16);
			dialogOffDelay = 1.5f;
			
			UserDataCtrl.LogRefill();
		} else {
			showCheeseDialog=0.4f;
		}
		
	}
	
	/// <summary>
	/// Back from the cheese shop returns to this page.
	/// </summary>
	public void GoToCheeseShop() {
		TitleSceneCtrl.inst.setBackPage(PAGE_INDEX.CHEESE_SHOP, PAGE_INDEX.SETUP);
		TitleSceneCtrl.inst.changePage(PAGE_INDEX.CHEESE_SHOP);
		pageClose = true;
	}
	
	/// <summary>
	/// On non-boss stages, if any selected unit's element jewel is hidden, a dialog offers the deck
	/// page or battle anyway; otherwise the battle starts at once.
	/// </summary>
	public void GotoBattle() {
		if(!pageClose){
			pageClose = true;
			if(!UserDataCtrl.isBossStage && hasBadElement()) {
				CommonDialog com = CommonDialog.CreateDialog(547, 518);
				com.Set2Buttons2(Resources.Load("GUIs/title/buttons/deckselect_popup_bt01") as Texture2D,
						         Resources.Load("GUIs/title/buttons/deckselect_popup_bt02") as Texture2D,
						         3.0f, ("ChangeToDeckPage"),("ChangeToBattlePage"), 240);
				com.deleg = this.gameObject;
				com.SetMessage(Resources.Load("GUIs/title/txt/deckselect_popup_text") as Texture2D, false);
				TitleSceneCtrl.inst.isDialog = true;
			}else {
				ChangeToBattlePage();
			}
		}
	}
	
	private void ChangeToDeckPage() {
		TitleSceneCtrl.inst.isDialog = false;
		SelectMousePage.showOKButton = true;
		TitleSceneCtrl.inst.setBackPage(PAGE_INDEX.SELECT_MOUSE, PAGE_INDEX.SETUP);
		TitleSceneCtrl.inst.changePage(PAGE_INDEX.SELECT_MOUSE);
		deck_btn.isClick = false;
	}
	/// <summary>
	/// Energy is deducted only here, just before the battle starts; isDialog then blocks all
	/// further input.
	/// </summary>
	private void ChangeToBattlePage() {
		TitleSceneCtrl.inst.isDialog = false;
		csound.SeReq(15);
		UserDataCtrl.addEnergy(-totalEN);						
		TitleSceneCtrl.inst.goBattle();
		isDialog=true;
	}
	
	/// <summary>
	/// Checks slots 0-3 and the selected hero; elements outside 0-4 are ignored. With jeweldisp
	/// {true,true,false,true,false}, a mouse of element 2 makes it true.
	/// </summary>
	private bool hasBadElement() {
		bool hasBad = false;
		for ( int i=0; i<4; i++ ) {
			MouseUnit mu = MouseInventory.getAreaSelectedMouse( i );
			if ( mu != null ) {
				int element = mu.getElement();
				if( element >=0 && element < jeweldisp.Length) { 
					if(!jeweldisp[element]){
						hasBad = true;
						break;
					}
				}
			}			
		}
		
		HeroUnit hu = HeroInventory.inst.getSelectedHero();
		if ( hu != null ) {
			int element = hu.getElement();
			if( element >=0 && element < jeweldisp.Length) { 
				if(!jeweldisp[element]){
					hasBad = true;
				}
			}
		}
		
		return hasBad;
	}
}
