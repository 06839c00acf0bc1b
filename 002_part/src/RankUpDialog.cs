/*
 * Shows the rank-up dialog. Init reads the current rank from UserDataCtrl, takes the total energy
 * for that rank and the next, and lays out the brackets and plus sign by their digit counts.
 * process plays a timed sequence: after a second it calls csound.SeReq and shows the new rank,
 * then grows the energy gauge over a second. predraw spins a faded background image only while
 * animateDown and animateUp are both zero. CloseDialog destroys the object, then sends the message
 * stored by SetDelg.
 */
using UnityEngine;

public class RankUpDialog : BaseDialog {

	public int consecutive_days;
    float scaling = 1.21f;
	Texture2D rotation_img;
	Rect rotation_img_rect;
    float angle;
	/// <summary>
	/// DisplayNumber clamps to this and numbersR has this many slots, so a longer number shows only
	/// its lowest four digits.
	/// </summary>
	int MAXDIGITS = 4;
	Texture2D[] numbers;
	Rect[] numbersR;

	Texture2D arrow;
	Texture2D lbracket;
	Texture2D rbracket;
	Texture2D plus;
	Texture2D gauge_ene;

	Rect arrow_rect;
	Rect lbracket_rect;
	Rect rbracket_rect;
	Rect plus_rect;
	Rect gauge_ene_rect;

	float bg_w = 1.0f;
	float bg_h = 1.0f;
	float dlg_ulx = 0.0f;
	float dlg_uly = 0.0f;
	float dlg_lly = 0.0f;
	float dlg_lrx = 0.0f;

	int new_rank = 0;
	int old_energy = 0;
	int new_energy = 0;
	int diff_energy = 0;

	int new_energy_digits = 1;
	int diff_energy_digits = 1;

	int ani_step = 0;
	float ani_time = 0;
	/// <summary>
	/// The gauge width reached at the end of step 1, before division by sdp; at ani_time 0.5 the
	/// width is 193/sdp.
	/// </summary>
	float ene_w = 386.0f;

	GameObject delg;
	string delgf;
	Color fadedcolor = new Color(1f,1f,1f,0.7f);

	public static RankUpDialog inst = null;
	public static RankUpDialog CreateDialog()
	{
		GameObject go = new GameObject("rankup_dlg");
		RankUpDialog rd = go.AddComponent<RankUpDialog>();
		rd.Init();
		return rd;
	}

	void Init()
	{
		targetWidth = 640;
		targetHt = 960;
		base.Init();

		inst = this;

        animateDown = ANIMATE_TIME;

		bonus_bg = Resources.Load("GUIs/RankUp/rankup_battle") as Texture2D;

		arrow = Resources.Load("GUIs/RankUp/arrow") as Texture2D;
		lbracket = Resources.Load("GUIs/RankUp/lbracket") as Texture2D;
		rbracket = Resources.Load("GUIs/RankUp/rbracket") as Texture2D;
		plus = Resources.Load("GUIs/RankUp/plussign") as Texture2D;
		gauge_ene = Resources.Load("GUIs/RankUp/gauge_ene") as Texture2D;

		bg_w = bonus_bg.width * scaling;
		bg_h = bonus_bg.height * scaling;

		dlg_ulx = wt/2f - bg_w / 2f;
		dlg_uly = ht/2f - bg_h / 2f;
		dlg_lly = ht/2f + bg_h / 2f;
		dlg_lrx = wt/2f + bg_w / 2f;

        bonus_bg_rect = fixSize(dlg_ulx, dlg_uly, 
			bg_w, bg_h);

		gauge_ene_rect = fixSize(dlg_ulx + 73, dlg_uly + 327, 
			0, 16);
        arrow_rect = fixSize(dlg_ulx + 180, dlg_uly + 360, 
			arrow.width, arrow.height);

		ok_btn = Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D;
		ok_btn_rect = fixSize(wt/2f - ok_btn.width/2,
            ht / 2f + bg_h/2.0f - ok_btn.height - 50, 
			ok_btn.width, ok_btn.height);

		allscreen = new Rect(0, 1500, Screen.width, Screen.height);

		black_bg = Resources.Load("GUIs/Black") as Texture2D;
		scene_rect = new Rect(0, 0, Screen.width, Screen.height);

		rotation_img = Resources.Load("GUIs/title/img/hero_rotation") as Texture2D;
		numbers = new Texture2D[10];
		for(int i = 0; i < 10; ++i) {
			numbers[i] = Resources.Load("GUIs/title/numbers/"+ i) as Texture2D;
		}
		numbersR = new Rect[MAXDIGITS];
		for(int i = 0; i < MAXDIGITS; ++i) {
			numbersR[i] = new Rect();
		}

		// The dialog shows the rank above the stored one, so old_energy is the total for the rank
		// the player leaves.
		new_rank = UserDataCtrl.player_rank + 1;
		old_energy = UserDataCtrl.GetTotalEnergyAmountByRank(new_rank-1);
		new_energy = UserDataCtrl.GetTotalEnergyAmountByRank(new_rank);
		diff_energy = new_energy - old_energy;

		// Counts decimal digits, e.g. 1250 gives 4; zero or a negative value leaves 0, which is
		// raised to 1.
		int i2 = new_energy;
		new_energy_digits = 0;
		while(i2 > 0) {
			i2 /= 10;
			new_energy_digits++;
		}
		if (new_energy_digits == 0) new_energy_digits = 1;

		// Starts the brackets after the new energy, at 28 units per digit: three digits give
		// dlg_ulx + 298.
		float xshare = dlg_ulx + 155 + 59 + 28*new_energy_digits;
		lbracket_rect = fixSize(xshare + 30, dlg_uly + 360, lbracket.width, lbracket.height);
		plus_rect = fixSize(xshare + 45, dlg_uly + 360, plus.width, plus.height);

		i2 = diff_energy;
		diff_energy_digits = 0;
		while(i2 > 0) {
			i2 /= 10;
			diff_energy_digits++;
		}
		if (diff_energy_digits == 0) diff_energy_digits = 1;

		// The right bracket follows the difference digits, at 22 units each.
		rbracket_rect = fixSize(xshare + 75 + 22*diff_energy_digits, dlg_uly + 360, rbracket.width, rbracket.height);


		UserDataCtrl.RefreshRank = true;
	}

	public void SetDelg(GameObject go, string func)
	{
		delg = go;
		delgf = func;
	}
	void OnDestroy()
	{
		inst = null;
	}

	public override void predraw()
	{
        if ((animateDown == 0.0f) && (animateUp == 0.0f))
        {
            GUI.color = fadedcolor;
            Rect rotationR = fixSize(-380, -420, 1400, 1800);
            // RotateAroundPivot changes GUI.matrix, so the reset that follows keeps later drawing
            // from being rotated.
            GUIUtility.RotateAroundPivot(angle, rotationR.center);
            GUI.DrawTexture(rotationR, rotation_img);
            GUI.matrix = Matrix4x4.identity;
            GUI.color = Color.white;
		}
	}

	public override void draw () 
	{
		if (ani_step >= 1) {
			// DisplayNumber puts the last digit at p and steps left. Shifting one digit left by
			// 22.5 places it near where a two-digit rank would be centred.
			DisplayNumber(new_rank, new Vector2(bg_w/2 - 22.5f*((new_rank > 9)?0:1),219), new Vector2(42,50), Color.yellow);
			GUI.DrawTexture(gauge_ene_rect, gauge_ene);
		}

		GUI.DrawTexture(arrow_rect, arrow);
		DisplayNumber(old_energy, new Vector2(150,364), new Vector2(22,28), Color.white);
		// Leaves out dlg_ulx because DisplayNumber adds it through fixSize. 214 matches the 155 +
		// 59 used in Init.
		float xshare = 214 + 28*new_energy_digits;
		DisplayNumber(diff_energy, new Vector2(xshare + 50 + 22*diff_energy_digits,364), new Vector2(22,28), Color.white);
		DisplayNumber(new_energy, new Vector2(xshare,360), new Vector2(28,35), Color.white);

		GUI.DrawTexture(lbracket_rect, lbracket);
		GUI.DrawTexture(plus_rect, plus);
		GUI.DrawTexture(rbracket_rect, rbracket);

	}

    public override void CloseDialog()
    {
        // Unity's Destroy takes effect at the end of the frame, so the delegate message is still
        // sent here.
        if(inst != null) Destroy(inst.gameObject);
        if(delg != null) {
            delg.SendMessage(delgf);
        }
    }

    public override void process()
    {
        angle += Time.deltaTime * 110.0f;

		switch(ani_step) {
		case 0:
			if(ani_time > 1.0f) {
				ani_step++;
				ani_time = 0;

				csound.SeReq(18);
			}
			break;
		case 1:
			if(ani_time > 1.0f) {
				ani_step++;
				ani_time = 0;
			} else {
				// Grows linearly from 0 to ene_w/sdp over the one-second step.
				gauge_ene_rect.width = ene_w * ani_time/sdp;
			}
			break;
		case 2:
			break;
		}
		// Runs after the switch, so a step that reset ani_time still counts the current frame
		// toward the next step.
		ani_time += Time.deltaTime;

    }

	void DisplayNumber(int number, Vector2 p, Vector2 size, Color col)
	{
		int digits = 0;
		int ts = number;

		while(number > 0) {
			number /= 10;
			digits++;
		}

		if (digits == 0) digits = 1;
		if (digits > MAXDIGITS) digits = MAXDIGITS;

		// Lays the digits out right to left from p. For 305 at width 22, the 5, 0 and 3 sit at
		// p.x, p.x−22 and p.x−44.
		for(int i = 0; i < digits; ++i) {
			numbersR[i] = fixSize(dlg_ulx, dlg_uly, size.x, size.y);
			numbersR[i].x += (p.x)/sdp;
			numbersR[i].y += (p.y)/sdp;
			p.x -= size.x;
		}

		GUI.color = col;
		int ts1 = ts;
		for(int i = 0; i < digits; ++i) {
			GUI.DrawTexture(numbersR[i], numbers[ts1%10]);
			ts1 /= 10;
		}

		GUI.color = Color.white;
	}
}
