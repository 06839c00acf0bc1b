/*
 * Runs the title scene's menus as a state machine keyed by the static MenuID. Every transition
 * goes through DoSlide, which starts a fade-out. Update then calls Sliding each frame; when the
 * fade-out ends, Sliding either starts an async scene load or calls MenuOperations to swap page
 * components and load icons, and then MenuSetUp to start a fade-in. OnGUI picks the mDialog row
 * for MenuID, which sets the background, header and back button, then draws that menu's content at
 * the HeaderX/MissionX positions animated by Sliding, plus a bottom nav bar. Static fields such as
 * MenuID, isSliding and the mission arrays outlive this component instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// One row of the menu table. backMenu is where the back button slides to, and NONE hides the
/// button. bg_idx and hd_idx index ResTitleCtrl.inst.bg and header, and -1 means nothing is drawn.
/// </summary>
public struct MenuDialog
{
    public MENU_IDX backMenu;
    public int bg_idx;
    public int hd_idx;
}

//<summary>
//이 타이틀 스크립트는 메인메뉴, 스테이지 선택, 많은 메뉴를 보여줍니다.
//</summary>
public class TitleCtrl : SpriteManagerBehaviour
{

	//이 바디를 선언
	BodyPage body;

	public Texture2D[] MissionIcons;
	public static STAGE_STAT[] MissionIsCleared;
    /// <summary>
    /// Indexed per stage in drawStageSelectMenu, so it must have at least MissionIcons.Length
    /// entries.
    /// </summary>
    public static bool[] MissionIsLocked;
    public Texture2D[] LockB;
    //내장 이미지
    Texture2D[] Cards;
    Texture2D[] Items;
    public int[] ItemAmount;
    /// <summary>
    /// Sized to Cards in initTitle, so a card id indexes Cards, CardHP and CardVal alike.
    /// </summary>
    public int[] CardHP, CardVal;
    /// <summary>
    /// -1 marks an empty slot. Any other value is an id into Items and ItemAmount.
    /// </summary>
    public int[] ItemID = new int[5] { -1, -1, -1, -1, -1 };
    /// <summary>
    /// Five slots, matching the five select_list entries. -1 means empty, and other values index
    /// Cards.
    /// </summary>
    public int[] CardID = new int[5] { -1, -1, -1, -1, -1 };
    Texture2D BossB;
    Texture2D frameXC;
	Texture2D arrowL;
	Texture2D arrowR;
    Texture2D CardBar;
    Texture2D ItemBar;
    Texture2D BuyB;
    Texture2D ChangeB;

	float mapMTP;
	/// <summary>
	/// Vertical scale of at most 1.0 that compresses lower rows on screens wider than 2:3. For
	/// example, 768x1024 gives 1.333/1.5 ≈ 0.889, while 1080x1920 gives 1.0.
	/// </summary>
	float addedHeight;

	Vector2[] CatFPos = new Vector2[1] { new Vector2(450f, 235f) };
	Texture2D[] CatF;
    /// <summary>
    /// Map drag offset, kept strictly between -460 and 20 by the touch handler in OnGUI.
    /// </summary>
    float MapX = -190;
	float MapY = 140f;
	/// <summary>
	/// Per-stage x positions animated by Sliding. MissionX[0] also anchors the setup screen
	/// horizontally.
	/// </summary>
	float[] MissionX = new float[0];
	Rect ScreenRect;

	Rect HRect;
	Rect PNameRect;
	Rect TechRect;
	Rect YuukiRect;
	Rect EnRect;
	Rect EnTxtRect;
	Rect EXPRect;
	Rect EnBRect;
	GUIStyle style1, style2, style3, style4;
	Rect BossRect;

	/// <summary>
	/// Sets how many icons MenuOperations loads into MissionIcons and LockB.
	/// </summary>
	public static int AreaStageCount;	//각 지역에 있는 미션의 수 반환

	int EXPRectMaxWd = 182;
	int EnRectMaxWd = 182;

	float HeaderX;

	Texture2D black, LoadBox, fill, load, loadB;
	float btimer;
	int bidx;
	string current_area_name = string.Empty;

	Rect NavRect0;
	Rect NavRect1;
	Rect NavRect2;
	Rect NavRect3;
	Rect NavRect4;
	Texture2D pingTex;
	Texture2D[] battleTex;
    /// <summary>
    /// Active nav tab: 3 is gacha, 4 is the card page. Values below 3 mean a normal menu is shown,
    /// and only then is MenuID saved into ReturnMenuID.
    /// </summary>
    public static int IsNav = -1;

    GachaPage gacha;
    CardPage cardPage;
    bool isBoss = false;

	/// <summary>
	/// GUI scale and offset, eased in OnGUI toward a 2x zoom on ZoomPos for menus up to SETUP.
	/// </summary>
	Vector3 GUIS = new Vector3(1f, 1f, 1f);
	Vector3 GUIP = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Indexed by (int)MenuID, so row order must follow the MENU_IDX values.
	/// </summary>
	private List<MenuDialog> mDialog = new List<MenuDialog>();

	public float SlideTime = 0.5f;
	/// <summary>
	/// True while the current menu leaves and false while the next one enters.
	/// </summary>
	private static bool isFadeOut;
	/// <summary>
	/// While true, DoSlide ignores new requests, so the first request of a slide wins.
	/// </summary>
	public static bool isSliding;
	public float Timer;

	private AsyncOperation NextSceneLoader;
	private float ActualSlideTime;
	private Vector2 ZoomPos = new Vector2(0f, 0f);

	public static MENU_IDX ReturnMenuID;
	private static string NextSceneName;
	 public static MENU_IDX MenuID;
	/// <summary>
	/// Target menu that MenuOperations applies at the end of a fade-out.
	/// </summary>
	private static MENU_IDX nextMenuID;

	public int SelectedCardSlot = -1;
	public int SelectedItemSlot = -1;
	List<SelectMouseAtr> select_list = new List<SelectMouseAtr>();
	

	private void Awake()
	{
		// Awake runs before Start, so user data is ready before initTitle reads any inventories.
		UserDataCtrl.initTitle();
	}

	void Start()
	{
        style1 = new GUIStyle();
        style1.fontStyle = FontStyle.Bold;
        style1.normal.textColor = Color.white;
		style1.alignment = TextAnchor.MiddleLeft;

        style2 = new GUIStyle();
        style2.fontStyle = FontStyle.Bold;
        style2.normal.textColor = Color.green;
		style2.alignment = TextAnchor.MiddleRight;

		style3 = new GUIStyle();
		style3.fontStyle = FontStyle.Bold;
		style3.normal.textColor = Color.yellow;
		style3.alignment = TextAnchor.MiddleRight;

		// Black style used as a drop shadow: labels are drawn with it 2 units offset, and then
		// drawn again with style1 on top.
		style4 = new GUIStyle();
		style4.fontStyle = FontStyle.Bold;
		style4.normal.textColor = Color.black;
		style4.alignment = TextAnchor.MiddleLeft;

		initTitle();

		// Starting on stage select goes through a full fade-out, so MenuOperations runs and loads
		// the stage icons. Any other menu only gets the fade-in.
		if (MenuID == MENU_IDX.SELECT_STAGE)
		{
			DoSlide(MENU_IDX.SELECT_STAGE);
		}
		else
		{
			MenuSetUp();
		}
    }

    /// <summary>
    /// Sizes MissionX to the icon count and starts a fade-in. Timer 0 with isFadeOut false makes
    /// Sliding reset positions off screen on its next frame.
    /// </summary>
    public void MenuSetUp()
    {
        if (MissionX.Length != MissionIcons.Length)
        {
            MissionX = new float[MissionIcons.Length];
            for (int i = 0; i < MissionX.Length; i++)
            {
                // Placeholder positions. For example, i=4 gives 10+2000*1=2010. Sliding overwrites
                // them on its first frame.
                MissionX[i] = 10 + 2000 * (i % 3);
            }
        }
        isSliding = true;
		isFadeOut = false;
		Timer = 0f;
	}

	void initRes()
	{
		// Created once and reused by later title loads, since inst is static.
		if (ResTitleCtrl.inst == null)
		{
			ResTitleCtrl.inst = new ResTitleCtrl();
			ResTitleCtrl.inst.init();
		}
	}

    private void initMenuDialog()
    {
        // Row n is used when (int)MenuID is n. Rows 5 and 6 draw no background, header or back
        // button.
        mDialog.Add(new MenuDialog { backMenu = MENU_IDX.NONE,bg_idx= -1, hd_idx=0 });
        mDialog.Add(new MenuDialog { backMenu = MENU_IDX.SELECT_COUNTRY, bg_idx= 0, hd_idx=1 });
        mDialog.Add(new MenuDialog { backMenu = MENU_IDX.SELECT_STAGE, bg_idx=0, hd_idx=2 });
        mDialog.Add(new MenuDialog { backMenu = MENU_IDX.SETUP, bg_idx=0, hd_idx=3 });
        mDialog.Add(new MenuDialog { backMenu = MENU_IDX.SELECT_HERO, bg_idx=0, hd_idx=3 });
        mDialog.Add(new MenuDialog { backMenu = MENU_IDX.NONE, bg_idx=-1, hd_idx=-1 });
        mDialog.Add(new MenuDialog { backMenu = MENU_IDX.NONE, bg_idx=-1, hd_idx=-1 });
    }

    void initTitle()
	{
        // Layout is authored for 640x960. fixSize and the addedHeight math both scale from these
        // values.
        targetWidth = 640.0f;
		targetHt = 960f;

		StartCoroutine (InitializeAll ());

		initRes();
        initMenuDialog();

		ScreenRect = new Rect(0, 0, Screen.width, Screen.height);

		mapMTP = Screen.height / targetHt;
		// Compares screen aspect (height/width) with the 1.5 of the 640x960 layout.
		if(((float)Screen.height/(float)Screen.width) < (targetHt/targetWidth))
		{
			addedHeight = ((float)Screen.height/(float)Screen.width)/(targetHt/targetWidth);
		}
		else
		{
			addedHeight = 1.0f;
		}

		// 1x1 texture stretched over the screen and tinted through GUI.color for the loading
		// overlay.
		black = new Texture2D(1, 1);
		black.SetPixel(1, 1, Color.black);
		load = Resources.Load("GUIs/Loader/Loading") as Texture2D;
		loadB = Resources.Load("GUIs/Loader/Back") as Texture2D;
		fill = Resources.Load("GUIs/Loader/Fill") as Texture2D;
		LoadBox = Resources.Load("GUIs/Loader/Box") as Texture2D;
		HRect = fixSize(HeaderX, 0f, 640f, 90f);

		BossB = Resources.Load("GUIs/stage/stage-boss") as Texture2D;
		frameXC = Resources.Load("GUIs/area/frameX") as Texture2D;
		arrowL = Resources.Load("GUIs/area/left-cursor") as Texture2D;
		arrowR = Resources.Load("GUIs/area/right-cursor") as Texture2D;
		// LoadAll returns plain objects, so each one is cast to Texture2D.
		object[] list = Resources.LoadAll("GUIs/area/CatF", typeof(Texture2D));
		CatF = new Texture2D[list.Length];
		for(int i=0; i<CatF.Length; i++)
		{
			CatF[i] = list[i] as Texture2D;
		}
		BossB = Resources.Load("GUIs/stage/stage-boss") as Texture2D;


        // CardHP and CardVal are sized alongside Cards, so a single card id serves all three.
        list = Resources.LoadAll("GUIs/card/Cards", typeof(Texture2D));
        Cards = new Texture2D[list.Length];
        CardHP = new int[Cards.Length];
        CardVal = new int[Cards.Length];
        for(int i=0; i<Cards.Length; i++)
        {
            Cards[i] = list[i] as Texture2D;
        }


        list = Resources.LoadAll("GUIs/card/Items", typeof(Texture2D));
        Items = new Texture2D[list.Length];
        ItemAmount = new int[Items.Length];
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i] = list[i] as Texture2D;
        }
        CardBar = Resources.Load("GUIs/card/title-01") as Texture2D;
        ItemBar= Resources.Load("GUIs/card/title-02") as Texture2D;
        ChangeB = Resources.Load("GUIs/card/change") as Texture2D;
        BuyB = Resources.Load("GUIs/card/buy") as Texture2D;

        battleTex = new Texture2D[2];
        battleTex[0] = Resources.Load("GUIs/card/battle0") as Texture2D;
        battleTex[1] = Resources.Load("GUIs/card/battle1") as Texture2D;

        pingTex = Resources.Load("GUIs/card/ping") as Texture2D;

        // Five 128-wide slots span the 640 width. OnGUI replaces y with Screen.height minus the
        // height to pin them to the bottom.
        NavRect0 = fixSize(0f, 850f, 128f, 120f);
        NavRect1 = fixSize(128f, 850f, 128f, 120f);
        NavRect2 = fixSize(256f, 850f, 128f, 120f);
        NavRect3 = fixSize(384f, 850f, 128f, 120f);
        NavRect4 = fixSize(512f, 850f, 128f, 120f);
    }

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (MenuID == MENU_IDX.SELECT_COUNTRY)
			{
				Application.Quit();
			}
			else
			{
				// Going back uses the next lower MENU_IDX value, except that setup returns to hero selection.
				DoSlide(MenuID == MENU_IDX.SETUP ? MENU_IDX.SELECT_HERO : MenuID - 1);
			}
		}

		// Sliding returns whether the slide continues, and that value is written back into the
		// static flag.
		if (isSliding)
		{
			isSliding = Sliding(isFadeOut);
		}
	}

	/// <summary>
	/// Each frame lerps positions from their current values with t = Timer/ActualSlideTime. The
	/// phase ends at SlideTime, so t only reaches 0.5, but because each step starts from the last
	/// position the values still converge. At the end of a fade-in, MenuSetUp resets Timer to 0,
	/// and its isSliding=true is overwritten by the false returned here. At the end of a fade-out,
	/// it either starts a scene load and stops, or switches menus and returns true to continue into
	/// the fade-in.
	/// </summary>
	private bool Sliding(bool FadeOut)
	{
		if (Timer == 0 && !FadeOut)
		{
			for(int i = 0; i < MissionX.Length; i++)
			{
				MissionX[i] = 500*(i+1);
			}
			HeaderX = -500;
		}

		Timer += Time.deltaTime;

		if (FadeOut)
		{
			// Both phases use twice SlideTime as the lerp divisor.
			ActualSlideTime = SlideTime * 2;
		}
		else
		{
			ActualSlideTime = SlideTime * 2;
		}
		if (Timer > SlideTime)
		{
			if (!FadeOut)
			{
				MenuSetUp();
			}
			else if (NextSceneName != null)
			{
				NextSceneLoader = Application.LoadLevelAsync(NextSceneName);
			}
			else
			{
				MenuOperations();
				MenuSetUp();
				return true;
			}

			return false;
		}
		else
		{
			if (FadeOut)
			{
				// Fade-out targets: the header goes to twice its width off the left, and stages go
				// past the right edge staggered by column (i%3 = 0, 1, 2 adds 300, 600, 900).
				HeaderX = Mathf.Lerp(HeaderX, -HRect.width*2, Timer / ActualSlideTime);
				for(int i = 0; i < MissionX.Length; i++)
				{
					MissionX[i] = Mathf.Lerp(MissionX[i], ScreenRect.width + 300*((i%3)+1), Timer / ActualSlideTime);
				}
			}
			else
			{
				HeaderX = Mathf.Lerp(HeaderX, 2, Timer / ActualSlideTime);
				for(int i = 0; i < MissionX.Length; i++)
				{
					// Fade-in targets are three columns at x 30, 230 and 430 for i%3 = 0, 1, 2.
					MissionX[i] = Mathf.Lerp(MissionX[i], 30 + 200 * (i%3), Timer / ActualSlideTime);
				}
			}

			return true;
		}
        
	}

	private void removePages()
	{
		// Calls Remove on every SlidingPages object found in the scene.
		UnityEngine.Object[] Menus = GameObject.FindObjectsOfType(typeof(SlidingPages));

		for (int i = 0; i < Menus.Length; i++)
		{
			(Menus[i] as SlidingPages).Remove();
		}
    }

    /// <summary>
    /// Switches on the leaving MenuID, so it must run before MenuID is replaced. It destroys the
    /// page component added by MenuOperations.
    /// </summary>
    private void removeOldPage(){
        switch (MenuID) {
            case MENU_IDX.SELECT_HERO :
                Destroy (gameObject.GetComponent<SelectHeroPage> ());
                body = null;
                break;
            case MENU_IDX.SELECT_MOUSE :
                Destroy (gameObject.GetComponent<SelectMousePage> ());
                body = null;
                break;
        }
    }

	private void MenuOperations()
	{
        removeOldPage();
        MenuID = nextMenuID;

        // Relies on MENU_IDX order: menus ordered before GACHA_PAGE clear all sliding pages.
        if (MenuID < MENU_IDX.GACHA_PAGE)
        {
            removePages();//페이지 단순 리셋
        }
        
        switch (MenuID)
		{
            case MENU_IDX.SELECT_COUNTRY :
            case MENU_IDX.SELECT_STAGE :
                // Both folders must hold at least AreaStageCount textures, since the loops read
                // list[i] up to that count.
                object[] list = Resources.LoadAll("GUIs/stage/Open", typeof(Texture2D));
                MissionIcons = new Texture2D[AreaStageCount];

                for (int i = 0; i < MissionIcons.Length; i++)
                {
                    MissionIcons[i] = list[i] as Texture2D;
                }
                list = Resources.LoadAll("GUIs/stage/Locked", typeof(Texture2D));
                LockB = new Texture2D[AreaStageCount];

                for (int i = 0; i < LockB.Length; i++)
                {
                    LockB[i] = list[i] as Texture2D;
                }
                if (MenuID == MENU_IDX.SELECT_STAGE)
                {
                    string area_name = MapCtrl.inst.getCurrentAreaName();
                    if (current_area_name != area_name)
                    {
                        current_area_name = area_name;
                    }
                }
                break;
			case MENU_IDX.SELECT_HERO :
                
                // body is drawn each OnGUI frame until removeOldPage destroys this component.
                body = gameObject.AddComponent<SelectHeroPage>();
                break;
            case MENU_IDX.SELECT_MOUSE:

                body = gameObject.AddComponent<SelectMousePage>();
                break;
			case MENU_IDX.SETUP:
                SelectedCardSlot = -1;
                SelectedItemSlot = -1;
                // Rebuilds five placeholder slots ("??", level "0"). The first getSelectCount
                // slots get the selected mice, and slot 4 gets the hero. getSelectCount must not
                // exceed 5.
                select_list.Clear();
                for (int i = 0; i < 5; ++i)//select_list clear
                {
                    SelectMouseAtr atr = new SelectMouseAtr();
                    atr.mIco = null;
                    atr.mElement = null;
                    atr.level = "0";
                    atr.name = "??";
                    select_list.Add(atr);
                }
                for (int i = 0; i < MouseInventory.inst.getSelectCount(); ++i)
                {

                    SelectMouseAtr atr = select_list[i];
                    MouseUnit mUnit = MouseInventory.inst.getSelectedMouse(i);
                    MouseData mData = MouseInventory.inst.getSelectedMouseData(i);
                    atr.mIco = MouseResCtrl.inst.getMouseIcon(mUnit.data_idx);
                    atr.mElement = MouseResCtrl.inst.getElementIcon(mData.element);
                    atr.name = mData.cname;
                    // Stored levels are zero-based, so level 0 shows as "1".
                    atr.level = (mUnit.level+1).ToString();
                    select_list[i] = atr;
                }
                if (HeroInventory.inst.getSelectedHeroIndex() >= 0)
                {
                    SelectMouseAtr atr = select_list[4];
                    HeroUnit hUnit = HeroInventory.inst.getSelectedHero();
                    HeroData heroData = HeroInventory.inst.getSelectedHeroData();
                    atr.mIco = MouseResCtrl.inst.getHeroIcon(hUnit.data_idx);
                    atr.mElement = MouseResCtrl.inst.getElementIcon(heroData.element);
                    atr.name = heroData.cname;
                    atr.level = (hUnit.level + 1).ToString();
                    select_list[4] = atr;
                }
                break;
            case MENU_IDX.GACHA_PAGE:
                // Gacha and card pages are prefab instances rather than components on this object.
                GameObject temp = Instantiate(Resources.Load("Prefabs/Gacha")) as GameObject;
                gacha = temp.GetComponent(typeof(GachaPage)) as GachaPage;
                break;
            case MENU_IDX.CARD_PAGE:
                GameObject temp2 = Instantiate(Resources.Load("Prefabs/CardPage")) as GameObject;
                cardPage = temp2.GetComponent(typeof(CardPage)) as CardPage;
                break;
            default:
				break;
		}
	}

	void OnGUI()
	{
		MenuDialog dialog = mDialog[(int)MenuID];
		if(dialog.bg_idx!=-1)
		{
			// Background alpha is a fixed 0.6. During fade-out it is scaled by Timer/SlideTime:
			// Timer 0.25 with SlideTime 0.5 gives 0.3.
			float alpha = 0.6f * ( isFadeOut ? Timer / SlideTime : 1.0f);
			GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			GUI.DrawTexture(ScreenRect, getBG((int)MenuID));
		}
		if (MenuID <= MENU_IDX.SETUP)
		{
			if (MenuID != MENU_IDX.SELECT_COUNTRY)
			{
				// Timer is the lerp t, so the zoom moves only while a slide runs. At Timer 0 it
				// stays put.
				GUIS = Vector3.Lerp(GUIS, new Vector3(2f, 2f, 1f), Timer);
				GUIP = Vector3.Lerp(GUIP, new Vector3(-ZoomPos.x, -ZoomPos.y, 0f), Timer);
			}
			else
			{
				GUIS = Vector3.Lerp(GUIS, new Vector3(1f, 1f, 1f), Timer);
				GUIP = Vector3.Lerp(GUIP, Vector3.zero, Timer);
			}
		}

		// Only drawing done before the identity reset below gets this zoom.
		GUI.matrix *= Matrix4x4.TRS(GUIP, Quaternion.identity, GUIS);

		// A 769-unit-tall band centred vertically, converted to screen units through sdp.
		Rect MapRect = new Rect(0, Screen.height / 2 - 769f / sdp / 2f, targetWidth / sdp, 769f / sdp);

        
		if (MenuID == MENU_IDX.SELECT_COUNTRY)
		{

			if (Timer != 0)
			{
				if (!isFadeOut)
				{
					GUI.color = new Color(1f, 1f, 1f, Timer / SlideTime);
				}
				else
				{
					GUI.color = new Color(1f, 1f, 1f,
						1f * (SlideTime - Timer) / SlideTime);
				}
			}
			GUI.color = new Color(1f, 1f, 1f, 1f);

			if (Input.touchCount > 0)
			{
				GUI.DrawTexture(new Rect(70f / sdp, Screen.height / 2 - 86f / sdp, 46f / sdp, 86f / sdp), arrowL);
				GUI.DrawTexture(new Rect(530f / sdp, Screen.height / 2 - 86f / sdp, 46f / sdp, 86f / sdp), arrowR);

				// Drag moves MapX by half the touch delta, and undoes the move if it reaches -460
				// or 20. For example, MapX 15 with delta +12 gives 21, which is reverted to 15.
				if (MapRect.Contains(Input.touches[0].position))
				{
					MapX += Input.touches[0].deltaPosition.x / 2;

					if (MapX <= -460 || MapX >= 20)
						MapX -= Input.touches[0].deltaPosition.x / 2;
				}
			}
		}
		
		GUI.matrix = Matrix4x4.identity;

		if (isFadeOut)
		{
			// Mathf.Lerp clamps t, so alpha hits 0 halfway through the fade-out (Timer 0.25 of
			// SlideTime 0.5) and stays there.
			GUI.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, -1f, Timer / SlideTime));
		}
		else if (Timer != 0)
		{
			GUI.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, Timer / SlideTime));
		}
		else
		{
			GUI.color = new Color(1f, 1f, 1f, 1f);
		}
        if(dialog.hd_idx!=-1)
        {
            GUI.DrawTexture(fixSize(HeaderX, 0, 640, 103), ResTitleCtrl.inst.header_bg);
            Texture2D hd_Tex = getHeader((int)MenuID);
            // Centres the title on the header. For example, HeaderX 2 and width 300 give x =
            // (2+670-300)*0.5 = 186.
            GUI.DrawTexture(fixSize((HeaderX + 670 - hd_Tex.width) * 0.5f, 18, hd_Tex.width, hd_Tex.height), getHeader((int)MenuID));
        }
        if (dialog.backMenu != MENU_IDX.NONE && DoPicButton(fixSize(HeaderX + 25f, 13, 105, 64), ResTitleCtrl.inst.back_btn))
        {
            DoSlide(dialog.backMenu);
        }

        switch (MenuID)
        {
            case MENU_IDX.SELECT_COUNTRY:
                // Reuses the back-button rect to return from a country view to the world map.
                if(MapCtrl.inst.current_state==MAP_STATE.COUNTRY &&
                    DoPicButton(fixSize(HeaderX + 25f, 13, 105, 64), ResTitleCtrl.inst.back_btn))
                {
                    MapCtrl.inst.goWorld();
                }
                break;
            case MENU_IDX.SELECT_STAGE:
				drawStageSelectMenu();
                break;
            case MENU_IDX.SETUP:

                // The whole setup screen uses MissionX[0] as its x anchor, so it slides with the
                // first stage and needs MissionX to be non-empty.
                GUI.DrawTexture(fixSize(MissionX[0] - 30, 105, 640, 40), CardBar);
                
                for (int i = 0; i < CardID.Length; i++)
                {
					if (CardID[i] != -1)
					{
                         // Slot i sits 125 units to the right of slot i-1, so the five slots span
                         // about 625 units.
                         if (DoPicButton(fixSize(MissionX[0] + 125 * i - 20, 145, 121, 121), Cards[CardID[i]]))
                        {
                            SelectedCardSlot = i;
					    }
                        string str =select_list[i].name+"\nLV: "+select_list[i].level;
                        GUI.Label(fixSize(MissionX[0] + 125 * i + 2, 242, 121, 121), str ,style4);
                        GUI.Label(fixSize(MissionX[0] + 125 * i, 240, 121, 121), str, style1);
					}
                    if (select_list[i].mIco != null)
                    {
                        GUI.DrawTexture(fixSize(MissionX[0] + 125 * i - 25, 140, 130, 151), select_list[i].mIco);
                        GUI.DrawTexture(fixSize(MissionX[0] + 125 * i - 25, 220, 48, 48), select_list[i].mElement);
                    }
                }

                if (DoPicButton(fixSize(MissionX[0] + 410, 340, 187, 77), ChangeB))
                {
                    DoSlide(MENU_IDX.SELECT_MOUSE);
                }

                GUI.DrawTexture(fixSize(MissionX[0] - 30, 415 * addedHeight, 640, 40), ItemBar);

                for (int i = 0; i < ItemID.Length; i++)
                {
					if (ItemID[i] != -1)
					{
						if (DoPicButton(fixSize(MissionX[0] + 125 * i - 20, 455 * addedHeight, 121, 121), Items[ItemID[i]]))
						{
                            SelectedItemSlot = i;
					    }
                        // ItemAmount is indexed by item id, not by slot.
                        string ItemAmt = "x" + ItemAmount[ItemID[i]].ToString();
						GUI.Label(fixSize(MissionX[0] + 125 * i + 32, 532 * addedHeight, 121, 121), ItemAmt, style4);
						GUI.Label(fixSize(MissionX[0] + 125 * i + 30, 530 * addedHeight, 121, 121), ItemAmt, style1);
					}
                }

                if (DoPicButton(fixSize(MissionX[0] + 410, 530 * addedHeight + 85, 187, 77), BuyB))
                {
				}

				// Every 0.5 s bidx flips. This swaps the battle texture, lifts the button by 10
				// units, and shows the ping arrows when bidx is 1.
				btimer += Time.deltaTime;
				if(btimer >=0.5f)
				{
					bidx = bidx==1?0:1;
					btimer = 0;
				}

                if (DoPicButton(fixSize(MissionX[0] - 5, 720 * addedHeight - 10 * bidx, 602, 114), battleTex[bidx]))
                {
                    // With no mice selected, battle goes to mouse select instead. Otherwise the
                    // scene name comes from isBoss, which is set when a stage is picked.
                    if(MouseInventory.inst.getSelectCount() > 0)
                    {
                        print(NextSceneName);
                        DoSlide(isBoss ? "boss" : "game");
                    }
                    else
                    {
                        DoSlide(MENU_IDX.SELECT_MOUSE);
                    }
				}
                
                if (bidx == 1)
				{
					GUI.DrawTexture(fixSize(0, 700, 96, 96), pingTex);
					// A negative texcoord width mirrors the ping horizontally for the right side.
					GUI.DrawTextureWithTexCoords(fixSize(560, 700, 96, 96), pingTex, new Rect(0, 0, -1, 1));
				}

                break;
            case MENU_IDX.GACHA_PAGE:
                break;
        }

        if (body != null)
        {
            body.draw(1.0f);
        }

		GUI.color = Color.white;
		if (DoPicButton(new Rect(NavRect0.x, Screen.height - NavRect0.height, NavRect0.width, NavRect0.height), ResTitleCtrl.inst.battle_bm_btn))
		{

		}
		if (DoPicButton(new Rect(NavRect1.x, Screen.height - NavRect1.height, NavRect1.width, NavRect1.height), ResTitleCtrl.inst.mouse_bm_btn))
		{
            // Pressing the active tab again does nothing. ReturnMenuID is saved only when leaving
            // a normal menu, so switching between the gacha and card tabs keeps the original
            // return target.
            if(IsNav!=4)
            {
                removePages();//페이지 단순 리셋
                if (IsNav<3)
                    ReturnMenuID = MenuID;
                DoSlide(MENU_IDX.CARD_PAGE);
            }
            IsNav = 4;
        }
		if (DoPicButton(new Rect(NavRect2.x, Screen.height - NavRect2.height, NavRect2.width, NavRect2.height), ResTitleCtrl.inst.shop_bm_btn))
		{

		}
		if (DoPicButton(new Rect(NavRect3.x, Screen.height - NavRect3.height, NavRect3.width, NavRect3.height), ResTitleCtrl.inst.gacha_bm_btn))
		{
            if(IsNav!=3)
            {
                removePages();//페이지 단순 리셋
                if (IsNav < 3)
                    ReturnMenuID = MenuID;
                DoSlide(MENU_IDX.GACHA_PAGE);
            }
            IsNav = 3;
        }
		if (DoPicButton(new Rect(NavRect4.x, Screen.height - NavRect4.height, NavRect4.width, NavRect4.height), ResTitleCtrl.inst.setting_bm_btn))
		{

        }
		if(NextSceneLoader!=null)
		{
			// The black overlay darkens and the bar fills with load progress: a progress of 0.5
			// draws a 247-unit fill.
			GUI.color = new Color(0f, 0f, 0f, NextSceneLoader.progress);
			GUI.DrawTexture(ScreenRect, black);
			GUI.color = Color.white;
			GUI.DrawTexture(fixSize(43, 370, 542, 158), LoadBox);
			GUI.DrawTexture(fixSize(166, 382, 316, 50), load);
			GUI.DrawTexture(fixSize(70, 444, 494, 51), loadB);
			GUI.DrawTexture(fixSize(70, 444, NextSceneLoader.progress * 494, 51), fill);
			GUI.Label(ScreenRect, "LOADING..." +(int)(NextSceneLoader.progress*100) + "%");
			print(NextSceneLoader.progress + "/" + Time.realtimeSinceStartup);
		}
	}


	void drawStageSelectMenu()
	{
		// Skips drawing until MissionX has been resized to the icon count.
		if (MissionIcons.Length != MissionX.Length)
			return;

		for (int i = 0; i < MissionIcons.Length; i++)
		{
			int Ysp = 120;
            int Yp;
			// Rows of three stages. For example, with addedHeight 0.889, i=4 lands at
			// y=(int)(120+160.02)=280.
			if (i <= 2)
			{
				Yp = Ysp;
			}
			else if (i <= 5)
			{
                Yp = (int) (Ysp + 180 * addedHeight);
            }
            else if (i <= 8)
            {
                Yp = (int)(Ysp + 360 * addedHeight);
            }
            else
            {
                Yp = (int)(Ysp + 540 * addedHeight);
            }
			Texture2D bg_img;
			// The last stage is the boss slot: when unlocked, it shows BossB instead of its own
			// icon.
			if(i != MissionIcons.Length - 1)
			{
				if (MissionIsLocked[i])
					bg_img = LockB[i];
				else
					bg_img = MissionIcons[i];
			}
			else
			{
                if (MissionIsLocked[i])
                    bg_img = LockB[i];
                else
                    bg_img = BossB;
			}
			if (DoPicButton(new Rect(MissionX[i] / sdp, Yp / sdp, 182 / sdp, 151 / sdp), bg_img))
			{
                if (!MissionIsLocked[i])
                {
                    DoSlide(MENU_IDX.SELECT_HERO);

                    // The boss choice is made by texture identity and later picks the "boss"
                    // scene.
                    if (bg_img == BossB)
                    {
                        isBoss = true;
                    }
                    else
                    {
                        isBoss = false;
                    }
                }

			}
            if (DoPicButton(fixSize(HeaderX + 25f, 13, 105, 64), ResTitleCtrl.inst.back_btn))
            {
                DoSlide(MENU_IDX.SELECT_COUNTRY);
            }
		}
	}

	/// <summary>
	/// Starts a fade-out that ends in an async load of nextSceneName. It is ignored while a slide
	/// is running.
	/// </summary>
	private void DoSlide(string nextSceneName)
	{
		if (!isSliding)
		{
			isFadeOut = true;
			isSliding = true;
			NextSceneName = nextSceneName;
		}
	}

	/// <summary>
	/// Static, so other scripts can request a menu change. Clearing NextSceneName makes Sliding
	/// switch menus instead of loading a scene.
	/// </summary>
	public static void DoSlide(MENU_IDX menuID)
	{
		if (!isSliding)
		{
			isFadeOut = true;
			isSliding = true;
			nextMenuID = menuID;
			NextSceneName = null;
		}
	}

	/// <summary>
	/// On the first frame of a slide (Timer 0), nothing is drawn, but the invisible GUI.Button
	/// still reports clicks.
	/// </summary>
	private bool DoPicButton(Rect rec, Texture tex)
	{
		if (isSliding)
		{
			if (Timer != 0)
			{
				GUI.DrawTexture(rec, tex);
			}
		}
		else
		{
			GUI.DrawTexture(rec, tex);
		}
		if (GUI.Button(rec, GUIContent.none, GUIStyle.none))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Returns true when no stage is still NOT_CLEAR, which includes an empty array.
	/// </summary>
	private bool CheckAllMissionsClear()
	{
		for (int i = 0; i < MissionIsCleared.Length; i++)
		{
			if (MissionIsCleared[i] == STAGE_STAT.NOT_CLEAR)
				return false;
		}

		return true;
	}

	private Texture2D getHeader(int idx)
	{
		// Callers check hd_idx != -1 first, since -1 would index outside the header array.
		int hd_index = mDialog[idx].hd_idx;
        return ResTitleCtrl.inst.header[hd_index];
	}

	private Texture2D getBG(int idx)
	{
		// Callers check bg_idx != -1 before drawing the background.
		int bg_index = mDialog[idx].bg_idx;
        return ResTitleCtrl.inst.bg[bg_index];
	}
}
