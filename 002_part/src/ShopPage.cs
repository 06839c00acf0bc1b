/*
 * Shows a shop menu with three panels, each with a background and an open button that switches the
 * title scene to the cheese, item or weapon shop. Start loads the textures and places the buttons.
 * Update runs each button, acts on its click, then passes touch or mouse input to all three
 * through doTouchSelect. draw renders each panel inside its own group. In tutorial phase 8 only
 * the weapon button changes page.
 */
using UnityEngine;
using LitJson;



public class ShopPage : BodyPage
{
	AniButton cheese_btn;
	AniButton item_btn;
	AniButton weapon_btn;

	Texture2D open_shop_btn;
	Texture2D cheese_shop_bg;
	Texture2D item_shop_bg;
	Texture2D weapon_shop_bg;
	
	public ShopPage()
	{
	}
	
	void Start()
	{
		init();
		
		open_shop_btn = Resources.Load("GUIs/title/buttons/open_shop_btn") as Texture2D;
		
		cheese_shop_bg = Resources.Load("GUIs/title/backgrounds/cheese_shop_bg_googlplay") as Texture2D;
		item_shop_bg = Resources.Load("GUIs/title/backgrounds/item_shop_bg") as Texture2D;
		weapon_shop_bg = Resources.Load("GUIs/title/backgrounds/weapon_shop_bg") as Texture2D;
		
		cheese_btn = new AniButton();
		item_btn = new AniButton();
		weapon_btn = new AniButton();
		
		// All three buttons share one texture and size and differ only in vertical position.
		cheese_btn.init(open_shop_btn,new Rect(415f,235f,181f,75f),sdp);
		item_btn.init(open_shop_btn,new Rect(415f,468f,181f,75f),sdp);
		weapon_btn.init(open_shop_btn,new Rect(415f,724f,181f,75f),sdp);

		isLoading = false;

		
	}

	
	void Update()
	{
		cheese_btn.process();
		item_btn.process();
		weapon_btn.process();
		
		// isClick is cleared after handling so a click acts once; in tutorial phase 8 the click is
		// consumed without a page change.
		if(cheese_btn.isClick)
		{
			// 튜토리얼 
			if(UserDataCtrl.tutorialPhase != 8)
			{
				TitleSceneCtrl.inst.changePage(PAGE_INDEX.CHEESE_SHOP);
			}
			cheese_btn.isClick = false;
		}
		
		if(item_btn.isClick)
		{
			// 튜토리얼 
			if(UserDataCtrl.tutorialPhase != 8)
			{
				
				TitleSceneCtrl.inst.changePage(PAGE_INDEX.ITEM_SHOP);
			}
			item_btn.isClick = false;
		}
		
		if(weapon_btn.isClick)
		{
			// Records SHOP as the page to return to from the weapon shop before switching to it.
			TitleSceneCtrl.inst.setBackPage(PAGE_INDEX.WEAPON_SHOP,PAGE_INDEX.SHOP);
			TitleSceneCtrl.inst.changePage(PAGE_INDEX.WEAPON_SHOP);
			weapon_btn.isClick = false;
			//튜토리얼 
			if(UserDataCtrl.tutorialPhase == 8)
			{
				// Runs after the page change, on each weapon click while the phase is still 8.
				TutorialCtrl.OnWorkDone(0);
			}
		}
		
		// Touch 
		if (Application.platform == RuntimePlatform.Android
		    || Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			// ANDROID, IPHONE 
			int tcnt = Input.touchCount;  
			if(tcnt > 0)
			{
				for (int i = 0; i < tcnt ; i++) 
				{
					Touch touch = Input.GetTouch (i);
					Vector2 t_point = touch.position;
					doTouchSelect(t_point,touch.phase);
				}
			}
			
		}
		else
		{
			// EDITOR, WEB 
			bool touchDown = Input.GetMouseButtonDown(0);
			// Mouse input is mapped to touch phases: release gives Ended, the press frame gives
			// Began, holding gives Moved.
			if(Input.GetMouseButtonUp(0))
			{
				// EDITOR  MOUSE UP
				Vector2 point = (Vector2)Input.mousePosition;
				doTouchSelect(point,TouchPhase.Ended);
			}
			else if(Input.GetMouseButton(0))
			{
				// EDITOR MOUSE HOLD
				Vector2 point = (Vector2)Input.mousePosition;
				doTouchSelect(point,touchDown?TouchPhase.Began:TouchPhase.Moved);
			}

		}

		
		
	}

	void doTouchSelect(Vector2 touch, TouchPhase phase)
	{
		cheese_btn.doTouchSelect(touch,phase);
		item_btn.doTouchSelect(touch,phase);
		weapon_btn.doTouchSelect(touch,phase);
		
	}
	

	void OnDestroy()
	{
	}
	
	public override void draw(float alpha) 
	{		



		// Setting the alpha here fades all three panels and their buttons together.
		GUI.color = new Color(1f,1f,1f,alpha);

		GUI.BeginGroup(grp_rect[1]);

		GUI.DrawTexture(fixSize(14f,100f,612f,237f),cheese_shop_bg);
		cheese_btn.draw();

		GUI.EndGroup();


		GUI.BeginGroup(grp_rect[3]);
		
		GUI.DrawTexture(fixSize(14f,337f,616f,233f),item_shop_bg);
		item_btn.draw();
		
		GUI.EndGroup();


		GUI.BeginGroup(grp_rect[4]);
		
		
		GUI.DrawTexture(fixSize(14f,570f,625f,256f),weapon_shop_bg);
		weapon_btn.draw();
		
		GUI.EndGroup();
		
		
	}
	
}
