/*
 * Shows a 20-day login-bonus calendar, stamps every day up to the player's consecutive login
 * count, and on OK grants that day's reward and swaps the calendar for the reward's icon and text.
 * CreateDialog makes a host GameObject, sets the day count and calls Init, which loads textures
 * and lays out every rect relative to the centred background. Each frame, process advances a state
 * machine that slides seven screen-wide groups horizontally and shrinks the new stamp, while draw
 * renders each group shifted by its slide_x entry. TitleSceneCtrl.isDialog is raised in Init and
 * cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginBonus : BaseDialog {

public static LoginBonus inst = null;
    private const int MAX_DAY = 20;

private const int REWARD_ONION     = 0;
private const int REWARD_BOMB      = 1;
private const int REWARD_REDCOW    = 2;
private const int REWARD_CHEESE30  = 3;
private const int REWARD_EXP10K    = 4;
private const int REWARD_POTION    = 5;
private const int REWARD_CONFUSE   = 6;
private const int REWARD_BATASCO   = 7;
private const int REWARD_TORNADO   = 8;
private const int REWARD_RARE_HERO = 9;
private const int REWARD_TOTAL     = 10;

/// <summary>
/// The order of these values matters, because draw uses "dstate &gt;= STAMP_ANIMATE" to decide when
/// stamps appear, and that check depends on it.
/// </summary>
enum DIALOG_STATE
{
    FIRST_IN,
    STAMP_ANIMATE,
    IDLE,
    FIRST_OUT,
    SECOND_IN,
    SECOND_OUT,
    CLOSE,
};

private const float ICON_SIZE   = 96;
private const float DISABLE_ICON= 0.5f;
private const int   MAX_GROUP   = 7;

private DIALOG_STATE dstate;
private Texture2D header;
private Texture2D loginbonus_date;
private Texture2D loginbonus_num;
private Texture2D stamp_ico;
private Texture2D ok_btn_tex;
private Texture2D item_txt;
private Texture2D loginbonus_text;
private Texture2D[] bonus_tex;

private Rect header_rect;
private Rect loginbonus_date_rect;
private Rect reward_icon_rect;
private Rect item_txt_rect;
private Rect loginbonus_text_rect;

/// <summary>
/// Digits of consecutive_days, least significant first, as produced by calDigit and consumed by
/// drawNumber.
/// </summary>
private List<int> consecutive_days_d;
private List<int>[] day_num;
LoginBonusReward[] item_list; //リワードアイテムリスト

public int consecutive_days;//login period
private   Rect        ori_rect;
private   float       ani_scale;
private   float       alpha;
/// <summary>
/// Horizontal offset of each slide group: 0 header, 1 date and count, 2 to 5 the four calendar rows
/// (later 2 is the reward icon and 3 its text), 6 the OK button. A value of wt means off screen to
/// the right, and 0 means in place.
/// </summary>
private   float[]     slide_x;
/// <summary>
/// Index of the group currently sliding; it is left at its default 0 so FIRST_IN starts with the
/// header.
/// </summary>
private   int         current_grp;
private   bool        gotReward;
 /// <summary>
 /// Init must run after consecutive_days is assigned, since it clamps that value and uses it to
 /// choose the reward text and the stamp to animate.
 /// </summary>
 public static LoginBonus CreateDialog(int days){
     GameObject host = new GameObject("login_bonus");
    LoginBonus bonus = host.AddComponent<LoginBonus>();
    bonus.consecutive_days = days;
    bonus.Init();
    return bonus;
}

    void Init() {

    if( TitleSceneCtrl.inst != null ) TitleSceneCtrl.inst.isDialog = true;
    targetWidth = 640f;
	targetHt = 960f;
	base.Init();
	inst = this;
	animateDown = ANIMATE_TIME;
	
  	bonus_bg    = Resources.Load("GUIs/ainfo/dbrownbg") as Texture2D;
    header     = Resources.Load("GUIs/title/txt/loginbonus_title") as Texture2D;
    loginbonus_date     = Resources.Load("GUIs/title/backgrounds/loginbonus_date") as Texture2D;
    loginbonus_num    = Resources.Load("GUIs/title/backgrounds/loginbonus_num") as Texture2D;
    stamp_ico    = Resources.Load("GUIs/title/icons/loginbonus_stamp") as Texture2D;
    loginbonus_text = Resources.Load("GUIs/title/txt/loginbonus_text") as Texture2D;
    bonus_tex  = new Texture2D[REWARD_TOTAL];
    bonus_tex [REWARD_ONION]    = ItemResCtrl.inst.getWeaponIcon(0);
    bonus_tex [REWARD_BOMB]     = ItemResCtrl.inst.getWeaponIcon(5);
  	bonus_tex [REWARD_REDCOW]   = ItemResCtrl.inst.getWeaponIcon(3);
  	bonus_tex [REWARD_CHEESE30] = ItemResCtrl.inst.getCheeseIcon(1);
  	bonus_tex [REWARD_EXP10K]   = ItemResCtrl.inst.getIcon(0);
  	bonus_tex [REWARD_POTION]   = ItemResCtrl.inst.getWeaponIcon(1);
    bonus_tex [REWARD_CONFUSE]  = ItemResCtrl.inst.getWeaponIcon(6);
    bonus_tex [REWARD_BATASCO]  = ItemResCtrl.inst.getWeaponIcon(2);
    bonus_tex [REWARD_TORNADO]  = ItemResCtrl.inst.getWeaponIcon(4);
  	bonus_tex [REWARD_RARE_HERO]= Resources.Load("GUIs/title/icons/rarelab_ticket") as Texture2D;
   	float baseX = wt/2-bonus_bg.width/2;
   	float baseY = ht/2-bonus_bg.height/2;
	float baseBY= ht/2+bonus_bg.height/2;
    float baseBX= wt/2+bonus_bg.width/2;
  	bonus_bg_rect   = fixSize (baseX, baseY, bonus_bg.width, bonus_bg.height);
  	float x = baseX + (bonus_bg.width - header.width) * 0.5f;
  	float y = baseY + 40;
 	header_rect   = fixSize (x, y, header.width, header.height);
 	
    x = baseX + (bonus_bg.width - loginbonus_date.width) * 0.5f;
    y = baseY + header.height + 80;
    loginbonus_date_rect   = fixSize (x, y, loginbonus_date.width, loginbonus_date.height);

    x = baseX + (bonus_bg.width - 150) * 0.5f;
    y+= 60;
 	reward_icon_rect= fixSize (x, y+20, 150, 150);

    ok_btn_tex    = Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D;
    ok_btn_rect   = fixSize (wt/2-ok_btn_tex.width/2, ht/2+bonus_bg.height/2-ok_btn_tex.height/2f, ok_btn_tex.width, ok_btn_tex.height);
    allscreen = new Rect (0, 1500, Screen.width, Screen.height);


    black_bg = Resources.Load ("GUIs/Black") as Texture2D;
    scene_rect  = new Rect (0, 0, Screen.width, Screen.height);	    
    // Any count outside 1..20 is reset to day 1, so 0 or 25 both show day 1; later lookups at
    // consecutive_days-1 rely on this range.
    if(this.consecutive_days <= 0 || this.consecutive_days > MAX_DAY)
        this.consecutive_days = 1;
    consecutive_days_d = calDigit(this.consecutive_days);
    item_list = new LoginBonusReward[MAX_DAY];
    // Reward index for each day, where day 1 is ri[0]; for example, day 20 gives 9
    // (REWARD_RARE_HERO).
    int[] ri  = new int[]{0,1,2,0,3,0,4,5,2,6 ,0,5,7,8,3,2,4,2,1,9};
  	float iw  = bonus_bg.width - 480;
  	float baseIconY = y;
  	for (int i = 0;i < MAX_DAY;i++) {
        item_list[i] = new LoginBonusReward();
  	    item_list[i].ridx      = ri[i];
  	    // Five columns with spacing ICON_SIZE + iw*0.1, where iw is the background width minus
  	    // 480; a 600-wide background gives iw 120 and columns at baseX+36, +144, +252, and so on.
  	    x = baseX + iw*0.3f + (i%5) * (ICON_SIZE + iw*0.1f);
  	    // i/5 picks one of four rows spaced 116 apart, the same rows draw groups into slide groups
  	    // 2 to 5.
  	    y = baseIconY + (i/5) * 116;
  	    item_list[i].icon_rect = fixSize(x, y, ICON_SIZE, ICON_SIZE);
  	    item_list[i].num_rect  = fixSize(x-4, y-4, 42, 42);
  	    item_list[i].stamp_rect= fixSize(x-2, y+10, ICON_SIZE, 80);
  	  
  	  item_list[i].day_num = calDigit(i+1);
    }
    item_txt = getItemText(item_list[this.consecutive_days-1].ridx);
    x = baseX + (bonus_bg.width  - item_txt.width) * 0.5f;
    y = baseIconY + 220;
    item_txt_rect = fixSize(x, y, item_txt.width, item_txt.height);

    x = baseX + (bonus_bg.width  - loginbonus_text.width) * 0.5f;
    y = y + item_txt.height + 10;
    loginbonus_text_rect = fixSize(x, y, loginbonus_text.width, loginbonus_text.height);

    //アニメーション
    ori_rect      = item_list[this.consecutive_days-1].stamp_rect;
  	ani_scale     = 3f;
    //左右スライド
    slide_x = new float[MAX_GROUP];
    for(int i = 0; i < MAX_GROUP; i++)
        slide_x[i] = wt;
}




void OnDestroy() {
    if( TitleSceneCtrl.inst != null ) TitleSceneCtrl.inst.isDialog = false;
    inst = null;
}

public override void process()
{
    switch( dstate ){
    case DIALOG_STATE.FIRST_IN:
        {
            // In FIRST_IN, groups 0 through 6 slide in one at a time at 4800 per second while
            // alpha fades in at 1 per second. Once the last group lands, current_grp is set to 2
            // so FIRST_OUT begins with the first calendar row.
            slide_x[current_grp] -= Time.deltaTime * 4800f;
            if(slide_x[current_grp] <= 0f){
                slide_x[current_grp] = 0f;
                current_grp++;
                if(current_grp == MAX_GROUP){
                    current_grp = 2;
                    alpha = 1f;
                    dstate = DIALOG_STATE.STAMP_ANIMATE;
                }
            }
            if(alpha < 1f){
                alpha += Time.deltaTime;
                if(alpha > 1f)
                    alpha = 1f;
            }
        }
        break;
    case DIALOG_STATE.STAMP_ANIMATE:
        {
            // The scale falls from 3 to 1 at 10 per second, so the stamp settles in about 0.2 s.
            ani_scale -= Time.deltaTime*10f;
            if( ani_scale <= 1f ){
                item_list[consecutive_days-1].stamp_rect       = ori_rect;
                ani_scale = 1f;
                dstate = DIALOG_STATE.IDLE;
                csound.SeReq( csound.SE_COINS_NOT_ENOUGH );
            }else{
                // Scaling is centred on ori_rect: at scale 3 a 96-wide rect becomes 288 wide, with
                // x shifted by (96-288)/2 = -96.
                float width = ori_rect.width * ani_scale;
                float height = ori_rect.height * ani_scale;
                float x = ori_rect.x + (ori_rect.width-width)*0.5f;
                float y = ori_rect.y + (ori_rect.height-height)*0.5f;
                item_list[consecutive_days-1].stamp_rect       = new Rect( x, y, width, height );
            }
        }
        break;
    case DIALOG_STATE.FIRST_OUT:
        {
            // In FIRST_OUT, calendar groups 2 through 5 slide out at 6400 per second and stop at
            // group 6, so the OK button group is never moved. Groups 2 and 3 stay at wt, ready for
            // SECOND_IN to slide in the reward icon and text.
            slide_x[current_grp] += Time.deltaTime * 6400f;
            if(slide_x[current_grp] >= wt){
                slide_x[current_grp] = wt;
                current_grp++;
                if(current_grp == MAX_GROUP-1){
                    current_grp = 2;
                    alpha = 0f;
                    // This switches to the base-class ok_btn with its rect raised by 60, and sets
                    // gotReward so draw stops rendering the calendar and its button.
                    ok_btn = ok_btn_tex;
                    ok_btn_rect.y -= 60;
                    gotReward = true;
                    dstate = DIALOG_STATE.SECOND_IN;
                }
            }
            if(alpha > 0f){
                alpha -= Time.deltaTime*2f;
                if(alpha < 0f)
                    alpha = 0f;
            }
        }
        break;
    case DIALOG_STATE.SECOND_IN:
        {
            // In SECOND_IN, only groups 2 and 3 slide in, ending at current_grp 4, while alpha
            // fades in at 3 per second.
            slide_x[current_grp] -= Time.deltaTime * 4800f;
            if(slide_x[current_grp] <= 0f){
                slide_x[current_grp] = 0f;
                current_grp++;
                if(current_grp == 4){
                    current_grp = 0;
                    alpha = 1f;
                    dstate = DIALOG_STATE.IDLE;
                }
            }
            if(alpha < 1f){
                alpha += Time.deltaTime*3f;
                if(alpha > 1f)
                    alpha = 1f;
            }
        }
        break;
    }
}

public override void draw() {
    GUI.BeginGroup(fixSize(slide_x[0], 0, wt, ht));
    GUI.DrawTexture (header_rect, header);
    GUI.EndGroup();
    GUI.BeginGroup(fixSize(slide_x[1], 0, wt, ht));
    GUI.DrawTexture (loginbonus_date_rect, loginbonus_date);
    // drawNumber draws from x leftward, starting with the units digit, so a two-digit count (10 or
    // more) is moved 28 to the right to fit the date plate.
    float x = loginbonus_date_rect.x*sdp + 130;
    float y = loginbonus_date_rect.y*sdp - 30;
    if(consecutive_days >= REWARD_TOTAL){
        x += 28;
    }
    drawNumber(x, y, 1.5f, consecutive_days_d);
    GUI.EndGroup();

    // alpha applies to everything drawn after this line, so the header and date stay fully opaque.
    GUI.color = new Color(1f, 1f, 1f, alpha);
    if(gotReward){
        GUI.BeginGroup(fixSize(slide_x[2], 0, wt, ht));
        GUI.DrawTexture (reward_icon_rect, bonus_tex[item_list[consecutive_days-1].ridx]);
        GUI.EndGroup();
        GUI.BeginGroup(fixSize(slide_x[3], 0, wt, ht));
        GUI.DrawTexture (item_txt_rect, item_txt);
        GUI.DrawTexture (loginbonus_text_rect, loginbonus_text);
        GUI.EndGroup();
    }else{
        for(int i=0;i < 20;i++){
        int gidx = i/5;
        GUI.BeginGroup(fixSize(slide_x[gidx+2], 0, wt, ht));
        // A day is dimmed and stamped once it is on or before consecutive_days and the dialog has
        // reached STAMP_ANIMATE or any later state.
        if(consecutive_days-1 >= i && dstate >= DIALOG_STATE.STAMP_ANIMATE){
            GUI.color = new Color(DISABLE_ICON, DISABLE_ICON, DISABLE_ICON, alpha);
        }
        GUI.DrawTexture (item_list[i].icon_rect,  bonus_tex[item_list[i].ridx]);
        GUI.DrawTexture(item_list[i].num_rect, loginbonus_num);
        x = item_list[i].num_rect.x*sdp + 14;
        y = item_list[i].num_rect.y*sdp + 12;
        // Days 10 to 20 have two digits and are moved 6 to the right, for the same reason the date
        // count is shifted above.
        if(i >= 9)  x+=6;
        drawNumber(x, y, 0.5f, item_list[i].day_num);
        if(consecutive_days-1 >= i && dstate >= DIALOG_STATE.STAMP_ANIMATE){
            GUI.color = new Color(1f, 1f, 1f, alpha);
            GUI.DrawTexture (item_list[i].stamp_rect, stamp_ico);
        }
        GUI.EndGroup();
        }
        GUI.BeginGroup(fixSize(slide_x[MAX_GROUP-1], 0, wt, ht));
        if( doPicButton(ok_btn_rect, ok_btn_tex)==true ){
            // The press is only acted on in IDLE, so a click during the slide-in or stamp
            // animation grants nothing, and the state change to FIRST_OUT blocks any second grant.
            if(dstate == DIALOG_STATE.IDLE){
                addReward(item_list[consecutive_days-1].ridx);
                dstate = DIALOG_STATE.FIRST_OUT;
            }
        }
        GUI.EndGroup();
    }
    GUI.color = Color.white;
}

public override void CloseDialog() {
    if( inst!=null) Destroy (inst.gameObject);
    // The server is notified after the host object is scheduled for destruction; OnDestroy then
    // clears the scene's dialog flag.
    ServerControl.LoginBonusFinished();
}

/// <summary>
/// The digits come out least significant first, so 15 gives [5, 1] and 0 gives [0], because the
/// do-while always runs at least once.
/// </summary>
private List<int> calDigit(int n) {
    List<int> r = new List<int>();
    int num = n;
    do {
        r.Add(num%10);
        num /= 10;
    }while(num != 0);
    return r;
}


/// <summary>
/// Maps a reward index to a present type and id; the type defaults to WEAPON, and an unmatched
/// index falls through as WEAPON id 0. CHEESE30, EXP10K and RARE_HERO map to CHEESE with ids 0, 1
/// and 2, and every grant has a quantity of 1.
/// </summary>
private void addReward(int idx) {
    PRESENT_XTRA type = PRESENT_XTRA.WEAPON;
    int id = 0;
    switch(idx){
        case REWARD_ONION:   id = 0;     break;
        case REWARD_BOMB:    id = 5;     break;
        case REWARD_REDCOW:  id = 3;     break;
        case REWARD_CHEESE30:type = PRESENT_XTRA.CHEESE;     id = 0;     break;
        case REWARD_EXP10K:  type = PRESENT_XTRA.CHEESE;	  id = 1;     break;
        case REWARD_POTION:  id = 1;     break;
        case REWARD_CONFUSE: id = 6;     break;
        case REWARD_RARE_HERO: type = PRESENT_XTRA.CHEESE; id = 2;     break;
        case REWARD_BATASCO: id = 2;     break;
        case REWARD_TORNADO: id = 4;     break;
    }
    UserDataCtrl.AddExtraPresent(type,
                                 id,
                                 1,
                                 37);
}

void drawNumber(float x, float y, float scale, List<int> digit, int tex_type = 0) {
  Texture2D tex;
  // A tex_type of 0 selects number_tex; any other value selects number_tex1.
  Texture2D[] ntex = (tex_type == 0)?TitleResCtrl.inst.number_tex : TitleResCtrl.inst.number_tex1;

 	// Each digit is drawn at x, and x then moves left by the next digit's scaled width, so the
 	// list (units first) is laid out right to left.
 	for (int i = 0;i<digit.Count;i++) {
 		tex = ntex[digit[i]];
 		float dx = tex.width * scale;
 		float dy = tex.height * scale;
 		GUI.DrawTexture(fixSize(x, y, dx, dy), tex);
    if(i+1 < digit.Count)
        x -= ntex[digit[i+1]].width * scale;
 	}
}

// アイテム名用テキスト描画
private Texture2D getItemText(int idx) {
    // Each reward index selects a text texture under GUIs/title/txt/login_bonus, loaded through
    // Resources.
    string filename = string.Empty;
    switch(idx){
        case REWARD_ONION:
            filename = "Onion";
            break;
        case REWARD_BOMB:
            filename = "MouseBomb";
            break;
        case REWARD_REDCOW:
            filename = "RedCow";
            break;
        case REWARD_CHEESE30:
            filename = "Cheese30";
            break;
        case REWARD_EXP10K:
            filename = "Exp10k";
            break;
        case REWARD_POTION:
            filename = "Potion";
            break;
        case REWARD_CONFUSE:
            filename = "Confuse";
            break;
        case REWARD_RARE_HERO:
            filename = "superlab_ticket";
            break;
        case REWARD_BATASCO:
            filename = "RopeCutter";
            break;
        case REWARD_TORNADO:
            filename = "Tornado";
            break;
        }
        return Resources.Load("GUIs/title/txt/login_bonus/" + filename) as Texture2D;
}

}
