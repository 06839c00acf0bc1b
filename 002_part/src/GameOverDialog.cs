/*
 * Shows the game-over panel, which eases into place and offers a paid continue or quitting to the
 * title scene. FixedUpdate eases adjust.y, and Processing lays out the sprites and hit rects from
 * it each frame and reads presses, while isDialog and isCheeseShop keep a second dialog or shop
 * from opening. Continuing costs 30 cheese; with too little, the player is sent to GameCheeseShop,
 * and both its close button and the callback registered with ServerControl call BuyCheeseDone for
 * another check.
 */
using UnityEngine;



public class GameOverDialog : SlidingSpriteGUI {
    public static GameOverDialog inst;
    private Sprite Header;
    private Sprite Body;
    /// <summary>
    /// y starts at 960, the same value Resuming eases back to before the object removes itself.
    /// </summary>
    private Vector2 adjust = new Vector2 (-20, 960);
    private bool Resuming;
    private GameTips gtips;
    private Rect noButton;
    private Rect okButton;
    private int cheese;
    private Sprite test;
    private float scaling = 0.7f;
    private bool isCheeseShop = false;
    private bool isDialog = false;

    void Start() {
        targetWidth = 400;
        // Sprite setup runs only for the first instance, which becomes inst.
        if (inst == null) {
            InitSlide2("GUIs/EndGame/GameOverSprite", "shaders/SpriteOv8");
            inst = this; 
        }
        Header = makeSprite(0,-960,512,170,0,0);
        Body = makeSprite(0,-960,512,342,0,170);
        transform.parent = null;
		ServerControl.SetPurchaseDelegate (gameObject, "BuyCheeseDone");
        cheese = UserDataCtrl.getCheese();
        isDialog = false;
        
    }

    public float getWT() {
        return wt;
    }
    public float getHT() {
        return ht;
    }
    void Update() {
        Proc();
    }

    /// <summary>
    /// Moves 10% of the remaining gap each fixed step; once within 10 units of ht-500 the tips are
    /// created, once only since gtips is then non-null, and never while the shop is open.
    /// </summary>
    void FixedUpdate() {
        if (!Resuming) {
            adjust.y = Mathf.Lerp (adjust.y, ht-500, 0.1f);
            
            if (adjust.y<ht-490 && gtips==null && !isCheeseShop) {
                gtips = GameTips.CreateTips(700);
            }
        } else {
            adjust.y = Mathf.Lerp (adjust.y, 960, 0.1f);
        }        
    }


    protected override void Processing() {
        SetSpriteOffset(Header, adjust.x+64*scaling+SlideX[0],adjust.y+442*scaling,512*scaling/sdp,170*scaling/sdp);
        SetSpriteOffset(Body, adjust.x+64*scaling+SlideX[1],adjust.y+100*scaling,512*scaling/sdp,342*scaling/sdp);
        noButton = new Rect(adjust.x+SlideX[1]+155*scaling,adjust.y+180*scaling,159*scaling,69*scaling);
        okButton = new Rect(adjust.x+SlideX[1]+338*scaling,adjust.y+180*scaling,159*scaling,69*scaling);
        int l = 0, cheeseX=cheese;
        if (cheeseX>0) 
            while (cheeseX>0) {
                cheeseX/=10;
                l++;
            } 
        else l = 1;
        if (!isDialog) {
			// DoButton is true on each frame the mouse is held inside the rect, so isDialog is set
			// at once to stop a held press from opening more dialogs.
			if (DoButton(noButton.x, noButton.y, noButton.width, noButton.height) && !isCheeseShop) { 
				isDialog = true;
                CommonDialog c = CommonDialog.CreateDialog(547, 518);
                c.Set2Buttons(Resources.Load("GUIs/title/buttons/continue_btn") as Texture2D, Resources.Load("GUIs/title/buttons/lose_btn") as Texture2D, 10, "DontQuit", "DoQuit");
                c.deleg = gameObject;
                c.SetMessage(Resources.Load("GUIs/title/txt/really_quit") as Texture2D, false);                   
			}
			if (DoButton(okButton.x, okButton.y, okButton.width, okButton.height) && !isCheeseShop && !Resuming) {
                int cheese = UserDataCtrl.getCheese();
				// Paying 30 cheese sets Resuming, which eases the panel away and blocks this
				// branch from charging again.
				if (cheese>=30) {
                    UserDataCtrl.addCheese(-30);
                    Resuming = true;
                    SpiritCircle.inst.Revive();
                } else {
                    isDialog = true;
                    CommonDialog c = CommonDialog.CreateDialog(547, 518);
                    c.Set1Button(Resources.Load("GUIs/title/buttons/ok_btn") as Texture2D, "GoToCheeseShop");
                    c.deleg = gameObject;
                    c.SetMessage(Resources.Load("GUIs/title/txt/go_to_cheese_gameover") as Texture2D, false);
					c.DisplayNumber(UserDataCtrl.getCheese (), new Vector2(425, 230), new Vector2(20,30));                    
                }                 
			}
        }
        if  (Resuming && adjust.y>959) Destroy(gameObject);
    }

    /// <summary>
    /// Scales Input.mousePosition, whose origin is the screen's bottom-left, by sdp into design
    /// units and tests it against the rect; it checks that button 0 is held, not that it was just
    /// clicked.
    /// </summary>
    public bool DoButton(float offX, float offY, float sizeX, float sizeY) {
        bool isPressed = false;
        if (Input.GetMouseButton (0) 
            && Input.mousePosition.x * sdp >= (offX) && Input.mousePosition.x * sdp <= (offX) + sizeX
            && Input.mousePosition.y*sdp >= offY && Input.mousePosition.y*sdp <= offY+sizeY) {
            isPressed = true;
        }
        return isPressed;
    }

	public void GoToCheeseShop()
	{
        Destroy(gtips);
        gtips = null;
        // The shop's close button also sends BuyCheeseDone, so leaving the shop reruns the
        // 30-cheese check; isDialog stays set until then.
        GameCheeseShop.Create (gameObject, "BuyCheeseDone");
        isCheeseShop = true;        
	}


    void OnDestroy() {
        if (gtips!=null) Destroy(gtips.gameObject);
    }

    public void DoQuit()
    {
        PlayerPrefs.SetInt("MAP_EVENT", 2);
        ServerControl.DisplayLoading(true);
        Application.LoadLevel("title");
    }

    public void DontQuit()
    {
        isDialog = false;
    }

    /// <summary>
    /// Closes the shop and clears both flags, then spends 30 cheese and resumes if the balance now
    /// allows; otherwise the panel takes presses again.
    /// </summary>
    public void BuyCheeseDone(string s)
    {
        isCheeseShop = false;
        isDialog = false;
        GameCheeseShop.Close();
        int cheese = UserDataCtrl.getCheese();
        if (cheese >= 30)
        {
            UserDataCtrl.addCheese(-30);
            Resuming = true;
            SpiritCircle.inst.Revive();
        }
    }
}
