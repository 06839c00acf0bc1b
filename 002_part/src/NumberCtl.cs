/*
 * Draws on-screen numbers as rows of digit sprites cut from one texture, with one slot per ID
 * constant below. RenderNumber0 sets up a slot, creates its sprites on first use and draws the
 * value. Render lays the digits out from right to left. AddCountTo sets a target that Proc then
 * steps toward on each frame, redrawing as it goes. Initialize must run first, since it builds the
 * material and the slot array and sets inst.
 */
using UnityEngine;

public class NumberCtl : SpriteManagerBehaviour {
	public static NumberCtl inst = null;
	
	public const int NUMBER0_EXP_POINT		= 0;
	public const int NUMBER0_TREASURE 		= 1;
	public const int NUMBER0_COMBO0			= 2;
	public const int NUMBER0_COMBO1			= 3;
	public const int NUMBER0_COMBO2			= 4;
	public const int NUMBER0_COMBO3			= 5;
	public const int NUMBER0_COMBO4			= 6;
	public const int NUMBER0_JEWELPOW0		= 7;
	public const int NUMBER0_JEWELPOW1		= 8;
	public const int NUMBER0_JEWELPOW2		= 9;
	public const int NUMBER0_JEWELPOW3		= 10;
	public const int NUMBER0_JEWELPOW4		= 11;
	public const int NUMBER0_JEWELPOW5		= 12;
	public const int NUMBER0_TURN			= 13;
	public const int NUMBER0_ITEMN0			= 14;
	public const int NUMBER0_ITEMN1			= 15;
	public const int NUMBER0_ITEMN2			= 16;
	public const int NUMBER0_ITEMN3			= 17;
	public const int NUMBER0_ITEMN4			= 18;
	public const int NUMBER0_ITEMN5			= 19;
	public const int NUMBER0_ITEMN6			= 20;
	public const int NUMBER0_ITEMN7			= 21;
	public const int NUMBER0_ITEMN8			= 22;
	public const int NUMBER0_RIVTN0			= 23;
	public const int NUMBER0_RIVTN1			= 24;
	public const int NUMBER0_RIVTN2			= 25;
	public const int NUMBER0_RIVTN3			= 26;
	public const int NUMBER0_RIVTN4			= 27;
	public const int NUMBER0_RIVTN5			= 28;
	public const int NUMBER0_RIVTN6			= 29;
	public const int NUMBER0_RIVTN7			= 30;
	public const int NUMBER0_BOSSTSEC		= 31;
	public const int NUMBER0_BOSSMSEC		= 32;
	public const int NUMBER0_MYCHEESE		= 33;
	public const int NUMBER0_COMBOTURN		= 34;
	public const int NUMBER0_EVENT_REMAIN	= 35;
	/// <summary>
	/// Slot count; it sizes num0, and every ID above must stay below it.
	/// </summary>
	public const int MAX_NUMBERS			= 36;
	
	public Shader shader;
	public Texture2D NTex;
	
	NumDef[]		num0;
	
	/// <summary>
	/// Equals 50/30, the height-to-width ratio of one 30×50 glyph cell, so a digit of width size is
	/// drawn size × 1.667 tall.
	/// </summary>
	float YASP = 100/60.0f;
	
	bool hasCounter;
	
	/// <summary>
	/// One timer shared by all slots, so the counting sound is requested at most once every 0.3
	/// seconds, however many numbers are counting.
	/// </summary>
	float countSeDelay;

	public void Initialize(string _stage){
		targetWidth = 400.0f;
		
 		base.Init();
		
		gameMain = GameObject.Find("control");
		
		shader = Resources.Load("shaders/SpriteOv9") as Shader;
		
		Material mat = new Material(shader);
		
		mat.SetTexture("_MainTex", NTex);
		spriteManager.setMaterial(mat);
		
		
		num0 = new NumDef[MAX_NUMBERS];
		for(int k = 0; k < MAX_NUMBERS; k++){
			num0[k].sprite = null;
			num0[k].countN = 0;
			num0[k].countNinc = 0;
			// A sentinel unlikely to match a real value, so the first RenderNumber0 call is not
			// skipped by its unchanged-value check.
			num0[k].currentN = -9999;
			num0[k].pos = Vector2.zero;
			num0[k].scale = Vector2.one;
			num0[k].row = 0;
		}
		hasCounter = false;
		
		inst = this;
	}
	
	public void Proc () {
		bool counting = false;
		if(hasCounter){
			for(int i = 0; i < MAX_NUMBERS; i++){
				// Slots with no step value set by AddCountTo are never animated.
				if(num0[i].countNinc == 0)
					continue;
				
				if(num0[i].countN != num0[i].currentN){
					// The step is applied once per frame, not scaled by time. For example, with
					// currentN 0, countN 25 and inc 10, the frames show 10, 20, then 25 after the
					// clamp below.
					num0[i].currentN += num0[i].countNinc;
					
					countSeDelay -= Time.deltaTime;
					if(countSeDelay <= 0.0f){
						countSeDelay = 0.3f;
						csound.SeReq(36);
					}
					
			        if(num0[i].currentN >= num0[i].countN)
						num0[i].currentN = num0[i].countN;
					
					Render(i, num0[i].currentN, num0[i].row);
					
					counting = true;
				}
			}
		
			// The flag clears once no slot moved during this frame, which stops the scan until
			// AddCountTo is called again.
			hasCounter = counting;
		}
	}
	
	public void ScalePositionNumber(int id, int num, Vector2 pos, float size, Color c) {
		Vector2 p = pos;
		
		// Shifts the anchor right by (size − xspacing)/2, the same way RenderNumber0 does, so
		// repositioning keeps the layout consistent.
		float xs = size / 2 - num0[id].xspacing / 2;
		p.x += xs;
		
		num0[id].pos = p;
		
		num0[id].col = c;
		num0[id].size = size;
		num0[id].currentN = num;
		
		for(int i = 0; i < num0[id].maxdig; i++){
			num0[id].sprite[i].SetColor(c);
		}
		// Passing maxdig 0 makes Render fall back to the slot's stored digit count; the sprites
		// must already exist from RenderNumber0.
		Render(id, num0[id].currentN, num0[id].row, 0, false);
	}
	
	public void AddCountTo(int id, int inc, int addn){
		// Raises only the target and the step; currentN is left alone, so the next Proc animates
		// from the displayed value.
		num0[id].countN += addn;
		num0[id].countNinc = inc;
		hasCounter = true;
	}
	
	public void Hide(int id){
		for(int i = 0; i < num0[id].maxdig; i++){
			HideSprite(num0[id].sprite[i]);
			num0[id].currentN--;
		}
	}

	public void ColorNumer(int id, Color col){
		for(int i = 0; i < num0[id].maxdig; i++){
			num0[id].sprite[i].SetColor(col);
		}
	}

	public void RenderNumber0(int id, int n, int maxdig, float size, float xspacing, Vector2 pos, int row = 0, bool force = false, bool pad = false){
		// Redrawing is skipped when the value is unchanged unless force is set. Drawing also
		// resets countN to n, so any pending count target is dropped.
		if(num0[id].currentN == n && !force)
			return;
		
		num0[id].id = id;
		num0[id].currentN = n;
		num0[id].countN = n;
		num0[id].xspacing = xspacing;
		num0[id].size = size;
		num0[id].maxdig = maxdig;
		num0[id].col = Color.white;
		num0[id].row = row;
		
		Vector2 p = pos;
		
		float xs = size / 2 - xspacing / 2;
		p.x += xs;
		
		num0[id].pos = p;
		
		// The sprite array is created once, sized by maxdig from the first call for this slot.
		if(num0[id].sprite == null){
			num0[id].sprite = new Sprite[maxdig];
			for(int i = 0; i < maxdig; i++){
				num0[id].sprite[i] = makeSprite(0,0,30,50, 0,0);
			}	
		}
		
		Render(id, n, row, maxdig, pad);
	}
	
	void Render(int id, int n, int row, int maxdig = 0, bool pad = false){
		Vector2 p = num0[id].pos;
		
		int i;
		// Zero is drawn as a single glyph one spacing right of the anchor, and every other digit
		// sprite is hidden.
		if(n == 0 && !pad) {
			p.x += num0[id].xspacing;
			SetScoreNumber(num0[id].sprite[0], 0, 0, row);
		SetSpriteOffset(num0[id].sprite[0], p.x, p.y, num0[id].size/sdp, num0[id].size*YASP/sdp);

			for(i = 1; i < num0[id].maxdig; i++) {
				HideSprite(num0[id].sprite[i]);
			}
			return;
		}
		
		if(maxdig == 0)
			maxdig = num0[id].maxdig;

		int dig = 0;
		int d = n;
		if(pad)
			d = (int)Mathf.Pow(10, (maxdig - 1) );

		while(d > 0){
			// This loop counts decimal digits and pushes the rightmost position out one spacing per
			// digit.
			d /= 10;
			dig++;
			p.x += num0[id].xspacing;
		}
		
		// A value with more digits than maxdig keeps only its lowest maxdig digits.
		if(dig >= maxdig){
			dig = maxdig;
		}

		d = n;
		
		for(i = 0; i < dig; i++){
			SetScoreNumber(num0[id].sprite[i], i, d % 10, row);
			// The ones digit sits rightmost. For example, n = 305, xspacing 10 and pos.x 0 give
			// p.x 30, with 5 at 30, 0 at 20 and 3 at 10.
			SetSpriteOffset(num0[id].sprite[i], p.x - num0[id].xspacing * i, p.y, num0[id].size/sdp, num0[id].size*YASP/sdp);
			d /= 10;
		}
		
		for(i = dig; i < num0[id].maxdig; i++){
			HideSprite(num0[id].sprite[i]);
		}
	}
	
		
	
	void SetScoreNumber(Sprite sprite, int place, int digit, int row) {
		// Glyphs are 30 pixels wide in the texture; each row is 50 pixels tall, and
		// row 0 starts at y 50.
		sprite.RePositionUVs(
			spriteManager.PixelCoordToUVCoord(digit * 30 , row * 50 + 50),
			spriteManager.PixelSpaceToUVSpace(30, 50)
		);
		spriteManager.UpdateUV(sprite);
	}
	
	public void hidePowerNumber(int lane){
		// Lanes 0 to 5 map onto NUMBER0_JEWELPOW0 to NUMBER0_JEWELPOW5 (IDs 7 to 12).
		int id = 7 + lane;
		for(int i = 0; i < num0[id].maxdig; i++){
			HideSprite(num0[id].sprite[i]);
		}
	}
}
