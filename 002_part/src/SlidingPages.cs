/*
 * Base for paged GUI screens whose columns slide in from the right and whose header slides in from
 * the left. Start loads the shared textures and the static card list once, then calls the subclass
 * InitPage. Update eases the positions toward 0, or while fading out toward far offscreen. When
 * the last column arrives, it either calls Destroying after Remove or switches PhaseID to
 * NextPhase after ChangePhase. Update also runs a bouncing timer that DrawPulsating uses.
 */
using UnityEngine;

public abstract class SlidingPages: SpriteManagerBehaviour {
	public float HeaderX;
	/// <summary>
	/// One offset per column. DrawInfoBox2 uses index 0 for the picture and index 1 for the stat
	/// box, so the two slide separately.
	/// </summary>
	public float[] mainX;
	public bool removing;
	public bool isFadingOut;
	public int PhaseID;
	public int NextPhase;
	public Rect ScreenRect;
	public double Timer;
	public Texture2D black;
	public Texture2D white;
	public Texture2D BackB;
	public Texture2D infoBox;
	public Texture2D infoBox2;
	public Texture2D infoBox2BG;
	
	public static int cardCount=25;
	/// <summary>
	/// Static caches shared by every page. LoadImages fills them once and does not reload them
	/// while they are non-null.
	/// </summary>
	public static Texture2D[] MouseIcons;
	public static Texture2D[] MouseFull;
	public static Texture2D[] Attributes;
	
	private GUIStyle style1;
	private GUIStyle style2;

	private double pulsateTimer;
	private float pulsateMul=1f;

	/// <summary>
	/// Shared by all pages and indexed by the ID given to DrawInfoBox1 and DrawInfoBox2.
	/// </summary>
	public static System.Collections.Generic.List<MouseAttribute> mouseData=new System.Collections.Generic.List<MouseAttribute>();
	
	void Start(){
		Timer=0;
		mainX = new float[5];
		for(int i=0;i<mainX.Length;i++){
			// Column i starts (i+1) screen widths to the right, so later columns travel further
			// and arrive last.
			mainX[i] = targetWidth * (i+1) / sdp;
		}
		
		LoadImages();
		// Must run after LoadImages, since each card takes its pictures from the loaded arrays.
		if(mouseData.Count==0){
			MouseCollectionSetup();	
		}
		
		HeaderX = -targetWidth / sdp;
		targetWidth = 640f;
		targetHt = 960f;
		StartCoroutine(InitializeAll());
		
		black = Resources.Load("GUIs/Black") as Texture2D;
		white = Resources.Load("GUIs/White") as Texture2D;
		ScreenRect = new Rect(0, 0, Screen.width, Screen.height);
		BackB = Resources.Load("GUIs/stage/back") as Texture2D;
		infoBox = Resources.Load("GUIs/CardPage/infoBox") as Texture2D;
		infoBox2 = Resources.Load("GUIs/CardPage/infoBox2") as Texture2D;
		infoBox2BG = Resources.Load("GUIs/CardPage/infoBox2BG") as Texture2D;
		style1 = new GUIStyle();
		style1.fontStyle = FontStyle.Bold;
		style1.normal.textColor = Color.yellow;
		style1.alignment = TextAnchor.MiddleRight;
		style1.fontSize =10;
		style2 = new GUIStyle();
		style2.fontStyle = FontStyle.Bold;
		style2.normal.textColor = Color.black;
		style2.alignment = TextAnchor.MiddleRight;
		style2.fontSize =10;
		
		InitPage();
	}
	
	private void LoadImages(){
		// Only MouseIcons is checked, so all three arrays are loaded together on first use.
		if(MouseIcons==null){
			Object[] imagess = Resources.LoadAll("GUIs/MouseData/MouseIcons",typeof(Texture2D));
			MouseIcons = new Texture2D[imagess.Length];
			for(int i=0;i<MouseIcons.Length;i++){
				MouseIcons[i] = imagess[i] as Texture2D;
			}
			
			imagess = Resources.LoadAll("GUIs/MouseData/MouseFull",typeof(Texture2D));
			MouseFull = new Texture2D[imagess.Length];
			for(int i=0;i<MouseFull.Length;i++){
				MouseFull[i] = imagess[i] as Texture2D;
			}
			
			imagess = Resources.LoadAll("GUIs/MouseData/Attributes",typeof(Texture2D));
			Attributes = new Texture2D[imagess.Length];
			for(int i=0;i<Attributes.Length;i++){
				Attributes[i] = imagess[i] as Texture2D;
			}
		}
	}
	
	/// <summary>
	/// Builds cardCount entries whose LV and GetID equal their index, with every picture and
	/// attribute taken from slot 0. It therefore needs at least one texture in each folder.
	/// </summary>
	private void MouseCollectionSetup(){
		for(int i=0;i<cardCount;i++){
		MouseAttribute md=new MouseAttribute();
		md.PicID = 0;
		md.LV =i;
		md.HP =0;
		md.BattlePower =0;
		md.Cost =0;
			md.Icon=MouseIcons[md.PicID];
		md.FullPic=MouseFull[0];
		md.element = 0;
		md.ATPic=Attributes[md.element ];
			md.IsBase=false;
			md.GetID=i;
			mouseData.Add(md);
		}
	}
	
	void Update(){
		
		
		if(!isFadingOut){
			for(int i=0;i<mainX.Length;i++){
				// Moving 10% of the remaining distance per frame gives an ease-out: 640 becomes
				// 576, then 518.4, and so on.
				mainX[i] = Mathf.Lerp(mainX[i], 0, 0.1f);
			}
			HeaderX = Mathf.Lerp(HeaderX,0, 0.1f);
		}else{
			for(int i=0;i<mainX.Length;i++){
				// Earlier columns leave faster: the rate is 0.5 for column 0, falling to 0.1 for
				// column 4.
				mainX[i] = Mathf.Lerp(mainX[i], 
                    (targetWidth * 6) * (i+1) / sdp,
                    0.1f * (mainX.Length-i));
			}
			HeaderX = Mathf.Lerp(HeaderX, (-targetWidth * 6) / sdp,0.1f);
			// The fade ends when the last column is within 1 of its target. With targetWidth 640
			// and sdp 1 that target is 19200, so 19199 or more ends it.
			if(mainX[mainX.Length-1] >= ((targetWidth *6)*mainX.Length/sdp)-1){
				if(removing){
					Destroying();
				}else{
					// After the switch the fade flag is off, so Update eases every column back
					// toward 0 for the new phase.
					isFadingOut = false;
					PhaseID=NextPhase;
				}
				
			}
		}
		
		//ゆらゆらモード
		if(pulsateTimer>0.3){
			pulsateMul = -Time.deltaTime;
		}
		if(pulsateTimer<0){
			pulsateMul = Time.deltaTime;
		}
		pulsateTimer += pulsateMul;
	}

	public abstract void InitPage();
	public abstract void Destroying();
	
	public void Remove(){
		// Setting removing makes Update call Destroying when the slide-out finishes.
		isFadingOut = true;
			removing = true;
	}
	
	public bool DoPicButton(Rect rec, Texture tex){
		GUI.DrawTexture(rec, tex);
		if(GUI.Button(rec, GUIContent.none, GUIStyle.none)){
			return true;	
		}
		return false;
	}
	public void ChangePhase(int newPhase){
		isFadingOut = true;
		// -1 means leave the screen entirely rather than switch to another phase.
		if(newPhase != -1){
			NextPhase = newPhase;
		}else{
			Remove();
		}
	}
	
	public void drawBlack(float alpha){
		Color c = Color.black;
		c.a = alpha;
		GUI.color = c;
		GUI.DrawTexture(ScreenRect, black);
		GUI.color = Color.white;	
	}
	
	public void drawWhite(float alpha){
		Color c = Color.white;
		c.a = alpha;
		GUI.color = c;
		GUI.DrawTexture(ScreenRect, white);
		GUI.color = Color.white;	
	}
	
	/// <summary>
	/// Unlike drawWhite and drawBlack, these leave GUI.color tinted, so later draws in the same
	/// pass stay tinted until the caller resets it.
	/// </summary>
	public void AllWhite(float alpha){
		Color c = Color.white;
		c.a = alpha;
		GUI.color = c;
		GUI.DrawTexture(ScreenRect, white);
	}
	public void AllBlack(float alpha){
		Color c = Color.black;
		c.a = alpha;
		GUI.color = c;
		GUI.DrawTexture(ScreenRect, black);
	}
	
	public void DrawPulsating(Rect rec, Texture2D tex, float increaseSize){
		// The scale grows from 1 to 1 + increaseSize as the timer goes from 0 to 0.3, for example
		// 1.05 at the peak with 0.05. The second call applies the inverse around the same pivot to
		// restore the GUI matrix.
		GUIUtility.ScaleAroundPivot(new Vector2(1f+(float)pulsateTimer/0.3f * increaseSize,1f+(float)pulsateTimer/0.3f * increaseSize),rec.center);
		GUI.DrawTexture(rec, tex);
		GUIUtility.ScaleAroundPivot(new Vector2(1f/(1f+(float)pulsateTimer/0.3f * increaseSize),1f/(1f+(float)pulsateTimer/0.3f * increaseSize)),rec.center);
	}
	
	public void DrawLabelWithShadow(Rect rec, string txt){
		// Draws the black copy 2 target pixels down and to the right first, so the yellow text
		// sits on top of it.
		GUI.Label(new Rect(rec.x + 2/sdp, rec.y + 2/sdp, rec.width, rec.height), txt, style2);
		GUI.Label(rec, txt, style1);
	}
	
	public void DrawWithRotation(Rect rec, Texture2D tex,float rotation){
		// Rotating back afterwards keeps the rotation from affecting later GUI draws.
		GUIUtility.RotateAroundPivot(rotation,rec.center);
		GUI.DrawTexture(rec, tex);
		GUIUtility.RotateAroundPivot(-rotation,rec.center);
	}
	
	public void DrawInfoBox1(int ID,Vector2 pos){
		DrawPulsating(fixSize(pos.x, pos.y, 210, 240), mouseData[ID].Icon, 0.05f);
		DrawPulsating(fixSize(pos.x+2, pos.y+135, 52,52), mouseData[ID].ATPic, 0.05f);
		GUI.DrawTexture(fixSize( pos.x+194,pos.y-8,318,245),infoBox);
		DrawLabelWithShadow(fixSize(pos.x + 245,pos.y + 83,49,31),mouseData[ID].LV.ToString());
		DrawLabelWithShadow(fixSize(pos.x + 339,pos.y + 80,75, 34),mouseData[ID].HP.ToString());
		DrawLabelWithShadow(fixSize(pos.x + 276,pos.y + 119,61, 34),mouseData[ID].BattlePower.ToString());
		DrawLabelWithShadow(fixSize(pos.x + 446,pos.y + 119,34, 34),mouseData[ID].Cost.ToString());
		DrawLabelWithShadow(fixSize(pos.x + 320,pos.y + 162,34,34),"??");
		DrawLabelWithShadow(fixSize(pos.x + 446,pos.y + 162,34,34),"??");
		
	}
	
	public void DrawInfoBox2(int ID, Vector2 pos){
		GUI.DrawTexture(fixSize(pos.x,pos.y,640,960),infoBox2BG);
		DrawPulsating(fixSize(pos.x + mainX[0]+155,pos.y+171,336,354), mouseData[ID].FullPic, 0.1f);
		GUI.DrawTexture(fixSize(pos.x+mainX[1]+56,pos.y+528,525,321),infoBox2);
		GUI.DrawTexture(fixSize(pos.x+mainX[1]+445,pos.y+564,85,85),mouseData[ID].ATPic);
		DrawLabelWithShadow(fixSize(pos.x+mainX[1]+183,pos.y+653,30,38),mouseData[ID].LV.ToString());
		DrawLabelWithShadow(fixSize(pos.x+mainX[1]+304,pos.y+653,60,39),mouseData[ID].HP.ToString());
		DrawLabelWithShadow(fixSize(pos.x+mainX[1]+231,pos.y+706,49,39),mouseData[ID].BattlePower.ToString());
		DrawLabelWithShadow(fixSize(pos.x+mainX[1]+427,pos.y+704,53,40),mouseData[ID].Cost.ToString());
		DrawLabelWithShadow(fixSize(pos.x+mainX[1]+254,pos.y+752,42,39),"??");
		DrawLabelWithShadow(fixSize(pos.x+mainX[1]+423,pos.y+755,42,38),"??");
	}
	
	public static int CompareByLV(MouseAttribute x, MouseAttribute y){
		// Compares y to x, so sorting with this orders cards by descending LV.
		return y.LV.CompareTo(x.LV);
	}
}
