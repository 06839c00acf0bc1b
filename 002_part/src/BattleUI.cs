/*
 * Runs the battle item bar, a row of item icons that slides in from the right edge, scrolls
 * sideways under a finger and lets the player pick an item and then tap a target to use it.
 * Initialize must run first: it builds the sprites, reads stock counts from ItemInventory, lays
 * out the icons and publishes the instance through inst. Each frame, Processing advances the
 * open/close slide, the scroll snap and the icon grow/shrink animation, then polls any item effect
 * in progress. handleTouch makes the state changes that Processing animates. item_scroll_x is the
 * shared offset added to every icon's rect when it is drawn or hit-tested, and stock counts use
 * number slots 14 plus the item index.
 */
using UnityEngine;


public class BattleUI : SlidingSpriteGUI
{
	/// <summary>
	/// Initialize sets this to 8, so itemdef and every loop over it use 8 slots.
	/// </summary>
	int ITEM_TYPE_MAX_N = 10;
	/// <summary>
	/// Number of slots visible at once; the scroll range covers the remaining ITEM_TYPE_MAX_N minus
	/// this many slots.
	/// </summary>
	int ITEM_SHOW_MAX_N = 5;

	public static BattleUI inst;

	GameObject[] rTarg;


	Sprite ItemButtonOpen;
	Sprite ItemButtonClose;
	Sprite LScrollArrow;
	Sprite RScrollArrow;

	/// <summary>
	/// Offset added to every icon's x when it is drawn or hit-tested. 0 shows the right-hand slots
	/// and item_scroll_x_max the left-hand ones, while values near item_scroll_add push the row off
	/// screen to the right when the bar is closed.
	/// </summary>
	float item_scroll_x;
	float item_scroll_x_max;
	float item_scroll_min_x;
	float item_min_x;


	float item_scroll_add;
	float item_slide_startx;
	float sliding_x;
	/// <summary>
	/// Scroll position, a multiple of ITEM_BUT_SIZE, that the snap animation moves toward.
	/// </summary>
	float item_set_tick;

	Rect ItemButtonOpenR;
	Rect ItemButtonCloseR;
	float item_button_close_cur_x;


	ItemControl[] itemdef;

	public Sprite itemdrag;
	Vector2 itemdragP = Vector2.zero;
	public DRAG_STATE drag_state;
	float drag_start;
	float drag_start_x;
	/// <summary>
	/// Index of the item picked for use, or -1 when none is picked.
	/// </summary>
	int drag_ix = -1;

	public bool ItemsOpen;
	float ANIM_TIME = 0.2f;
	/// <summary>
	/// Seconds left in the open/close slide; 0 means no slide is running, and ToggleItemMenu only
	/// acts then.
	/// </summary>
	float ItemAnimT;

	/// <summary>
	/// +1 while the picked icon grows and -1 while it shrinks back; ItemDragTdist counts the
	/// seconds left of that DRAG_ANIM_TIME animation.
	/// </summary>
	float ItemDragTspd;
	float ItemDragTacc = 0.5f;
	float ItemDragTdist;
	float ItemDragTtrav;
	float DRAG_ANIM_TIME = 0.15f;


	float ITEM_BUT_SIZE = 60;
	float ItemUI_Y;
	float ITEM_ICON_SIZE = 60;

	GameObject targprefab;
	/// <summary>
	/// Shared HeroMouse that GetDragTarget returns when the target is the ground or a rock rather
	/// than a character; for rocks its index carries the chosen rock's posix.
	/// </summary>
	CharBase dummy;
	Color disableColor = new Color (0.5f, 0.5f, 0.5f, 1);
	/// <summary>
	/// Item effect in progress. Processing calls useItem on it each frame until that returns true,
	/// and IsReady blocks touches while it is set.
	/// </summary>
	ItemData activeItem;
	/// <summary>
	/// Character chosen by the last release tap; ActivateItem reads it.
	/// </summary>
	CharBase curDragTarg;
	/// <summary>
	/// Builds every sprite, either hidden or in place, fills the eight item slots and computes the
	/// layout from the screen width wt and height ht. Slot 7 is a shop entry: it opens the pause
	/// menu instead of being used.
	/// </summary>
	public void Initialize()
	{
		InitSlide("GUIs/Battle/game_item03", "shaders/SpriteOv5");

		ITEM_TYPE_MAX_N = 8;

		ItemButtonOpen = makeSprite(0,0,2, 2);
		ItemButtonClose = makeSprite(0,0,2, 2);

		itemdrag = makeSprite(0,0,2, 2);

		itemdef = new ItemControl[ITEM_TYPE_MAX_N];
		for(int i=0; i<ITEM_TYPE_MAX_N; i++) {
			itemdef[i] = new ItemControl();
			itemdef[i].sprite = makeSprite(0,0,2, 2);
			itemdef[i].circle = makeSprite(0,0,2, 2);
			HideSprite(itemdef[i].sprite);
		}

		targprefab = Resources.Load("Prefabs/special/item/target") as GameObject;


		dummy = new HeroMouse();


		
		LScrollArrow = makeSprite(0,0,2, 2);
		RScrollArrow = makeSprite(0,0,2, 2);

		Color c = new Color(1, 1, 1, 0.55f);

		LScrollArrow.SetColor(c);
		RScrollArrow.SetColor(c);



		HideSprite(itemdrag);
		HideSprite(ItemButtonClose);

		HideSprite(LScrollArrow);
		HideSprite(RScrollArrow);

		// On boss stages the bar is never shown: the open button stays hidden, and ToggleItemMenu
		// and ReRenderItems return at once.
		if (UserDataCtrl.isBossStage) HideSprite(ItemButtonOpen);

		ItemProp ip;

		ip = ItemInventory.inst.getItemProp(WEAPON_INDEX.CONFUSE);		// チャーム
		itemdef[0].target_type = TARGET_TYPE.RIVAL;
		itemdef[0].stock = ip.getCount();
		itemdef[0].uvll = new Vector2(12, 0);
		itemdef[0].name = ITEM_NAME.CHARM;

		ip = ItemInventory.inst.getItemProp(WEAPON_INDEX.MOUSE_BOMB);	// BOMB
		itemdef[1].target_type = TARGET_TYPE.GROUND;
		itemdef[1].stock = ip.getCount();
		itemdef[1].uvll = new Vector2(112, 0);
		itemdef[1].name = ITEM_NAME.BOMB;

		ip = ItemInventory.inst.getItemProp(WEAPON_INDEX.TORNADO);	// トルネード（カミカゼ）
		itemdef[2].target_type = TARGET_TYPE.RIVAL;
		itemdef[2].stock = ip.getCount();
		itemdef[2].uvll = new Vector2(312, 0);
		itemdef[2].name = ITEM_NAME.KAMIKAZE;

		ip = ItemInventory.inst.getItemProp(WEAPON_INDEX.RED_COW);	// HEAL
		itemdef[3].target_type = TARGET_TYPE.HERO;
		itemdef[3].stock = ip.getCount();
		itemdef[3].uvll = new Vector2(212, 0);
		itemdef[3].name = ITEM_NAME.HEAL;

		ip = ItemInventory.inst.getItemProp(WEAPON_INDEX.ROPE_CUTTER);	// 剪定バサミ
		itemdef[4].target_type = TARGET_TYPE.HERO;
		itemdef[4].stock = ip.getCount();
		itemdef[4].uvll = new Vector2(212, 109);
		itemdef[4].name = ITEM_NAME.CUTTER;

		ip = ItemInventory.inst.getItemProp(WEAPON_INDEX.POTION);	// HPポーション
		itemdef[5].target_type = TARGET_TYPE.HERO;
		itemdef[5].stock = ip.getCount();
		itemdef[5].uvll = new Vector2(412, 0);
		itemdef[5].name = ITEM_NAME.POTION;

		ip = ItemInventory.inst.getItemProp(WEAPON_INDEX.ONION);	// ONION
		itemdef[6].target_type = TARGET_TYPE.ROCK;
		itemdef[6].stock = ip.getCount();
		itemdef[6].uvll = new Vector2(312, 109);			// （玉ねぎ）
		itemdef[6].name = ITEM_NAME.ONION;

		// Slot 7 has no inventory count; ResetItemStock leaves it at 1, so it never draws as
		// disabled.
		itemdef[7].target_type = TARGET_TYPE.BUY;
		itemdef[7].stock = 1;
		itemdef[7].uvll = new Vector2(412, 109);
		itemdef[7].name = ITEM_NAME.UNKNOWN;

		// With ITEM_BUT_SIZE at 60, the open button is 43.2 wide (nsiz) and 60 tall, and
		// firstItemX is the right edge minus that width plus 10.
		float bsiz = ITEM_BUT_SIZE;
		float nsiz = bsiz * 0.72f;
		float firstItemX = wt - nsiz + 10;


		if (UserDataCtrl.isBossStage) ItemUI_Y = GameCtrl.inst.board.board_t_ht + 5;
		else ItemUI_Y = ht-bsiz-8;

		ITEM_ICON_SIZE = ITEM_BUT_SIZE * 0.85f;

		ItemButtonOpenR = new Rect(firstItemX, ItemUI_Y, nsiz, bsiz);
		// The close button sits left of the visible slots, at firstItemX minus four slot widths,
		// minus the button width, minus 28.
		item_button_close_cur_x = firstItemX - bsiz*4 - nsiz - 28;
		ItemButtonCloseR = new Rect(item_button_close_cur_x, ItemUI_Y, nsiz, bsiz);
		

		// Slot i sits (7 - i) slot widths left of firstItemX - 22, so slot 7 is rightmost and slot
		// 0 is 420 further left; only item_scroll_x moves them.
		for(int i=0; i<ITEM_TYPE_MAX_N; i++) {
			itemdef[i].rect = new Rect(firstItemX - bsiz*(ITEM_TYPE_MAX_N-1-i) - 22, ItemUI_Y + 8, ITEM_ICON_SIZE, ITEM_ICON_SIZE);
		}

		// Left edge of the visible strip: touches left of it are ignored, and the left arrow is
		// drawn there.
		item_min_x = firstItemX - bsiz * (ITEM_SHOW_MAX_N-1) - 30;

		// (8 - 5) * 60 = 180 is the furthest scroll. item_scroll_add works out to nsiz - 10 + 150
		// = 183.2 whatever wt is, and it is the distance the row slides on open and close.
		item_scroll_x_max = item_scroll_x = (ITEM_TYPE_MAX_N-ITEM_SHOW_MAX_N) * bsiz;
		item_scroll_min_x = firstItemX - bsiz * (ITEM_TYPE_MAX_N-ITEM_SHOW_MAX_N-1) - 30;
		item_scroll_add = wt - item_scroll_min_x;
		
		// Starts with the row pushed off to the right, so the first opening slides it in to 183.2
		// - 183.2 = 0.
		item_scroll_x = item_scroll_add;
		sliding_x = 0;

		if (!UserDataCtrl.isBossStage)
		ReDrawSprite(ItemButtonOpen,
		             ItemButtonOpenR.x, ItemButtonOpenR.y,
		             ItemButtonOpenR.width, ItemButtonOpenR.height,
		             5, 105, 90, 125);

		ItemsOpen = false;



		inst = this;
	}

	/// <summary>
	/// Re-reads the counts for the seven inventory-backed slots from ItemInventory and redraws them
	/// if the bar is open; slot 7 is not touched.
	/// </summary>
	public void ResetItemStock()
	{
		ItemProp ip;

		ip = ItemInventory.inst.getItemProp(WEAPON_INDEX.RED_COW);
		itemdef[3].stock = ip.getCount();	// HEAL
		ip = ItemInventory.inst.getItemProp(WEAPON_INDEX.CONFUSE);
		itemdef[0].stock = ip.getCount();
		ip = ItemInventory.inst.getItemProp(WEAPON_INDEX.MOUSE_BOMB);	// BOMB
		itemdef[1].stock = ip.getCount();
		ip = ItemInventory.inst.getItemProp(WEAPON_INDEX.ONION);
		itemdef[6].stock = ip.getCount();							// （玉ねぎ）
		ip = ItemInventory.inst.getItemProp(WEAPON_INDEX.POTION);	// HPポーション
		itemdef[5].stock = ip.getCount();
		ip = ItemInventory.inst.getItemProp(WEAPON_INDEX.TORNADO);
		itemdef[2].stock = ip.getCount();
		ip = ItemInventory.inst.getItemProp(WEAPON_INDEX.ROPE_CUTTER);
		itemdef[4].stock = ip.getCount();
		

		if (ItemsOpen) ReRenderItems();
	}
	/// <summary>
	/// Per-frame work in a fixed order: arrows, then the open/close slide, then either the scroll
	/// snap or the icon animation, and last the active item effect. The snap branches return early,
	/// so the active item is not polled on frames spent snapping.
	/// </summary>
	protected override void Processing() {
		RenderArrows();
		if (ItemAnimT > 0) {
			ItemAnimT -= Time.deltaTime;
			// ItemsOpen still being false means this slide is opening; the flag flips only when
			// the slide ends.
			if (!ItemsOpen) {
				if (ItemAnimT <= 0) {
					HideSprite(ItemButtonOpen);
					ReDrawSprite(ItemButtonClose,
					             ItemButtonCloseR.x, ItemButtonCloseR.y,
					             ItemButtonCloseR.width, ItemButtonCloseR.height,
					             112, 105, 90, 125);
					item_button_close_cur_x = ItemButtonCloseR.x;
					item_scroll_x = item_slide_startx - item_scroll_add;
					ReRenderItems();
					ItemsOpen = true;
					ItemAnimT = 0;



				} else {

					// The open button moves linearly from its own x to the close button's x, while
					// the row moves left from item_slide_startx by item_scroll_add. At ItemAnimT
					// 0.1 both have covered half their distance.
					float d = ItemButtonOpenR.x - ItemButtonCloseR.x;
					item_button_close_cur_x = ItemButtonOpenR.x - (d * (ANIM_TIME - ItemAnimT) / ANIM_TIME);
					ReDrawSprite(ItemButtonOpen,
					             item_button_close_cur_x, ItemButtonOpenR.y,
					             ItemButtonOpenR.width, ItemButtonOpenR.height,
					             5, 105, 90, 125);
					item_scroll_x = item_slide_startx - item_scroll_add * ( (ANIM_TIME - ItemAnimT) / ANIM_TIME );
					ReRenderItems();

				}
			} else {
				
				// Closing has finished: every icon and target marker is hidden, full colour is
				// restored for the next opening, and any half-finished pick is dropped so the bar
				// reopens idle.
				if (ItemAnimT <= 0) {
					item_scroll_x = item_slide_startx + item_scroll_add;
					HideSprite(ItemButtonClose);
					ReDrawSprite(ItemButtonOpen,
					             ItemButtonOpenR.x, ItemButtonOpenR.y,
					             ItemButtonOpenR.width, ItemButtonOpenR.height,
					             5, 105, 90, 125);
					ItemsOpen = false;
					for(int i=0; i<ITEM_TYPE_MAX_N; i++) 
					{
						HideSprite(itemdef[i].sprite);
						if (itemdef[i].name != ITEM_NAME.UNKNOWN) HideSprite(itemdef[i].circle);
					}
					ClearTargets();
					
					Color c = new Color(1,1,1,1);
					for(int i=0; i<itemdef.Length; i++) {
						itemdef[i].sprite.SetColor(c);
						if (itemdef[i].name != ITEM_NAME.UNKNOWN) {
							itemdef[i].circle.SetColor(c);
							GameCtrl.inst.number.ColorNumer(14 + i, c);
							GameCtrl.inst.number.Hide(14 + i);
						}
					}


					drag_ix = -1;
					ItemAnimT = 0;
					drag_state = DRAG_STATE.NONE;
					curDragTarg = null;
				} else {
					// Reverse of the opening slide: the close button travels back toward the open
					// button's x while the row slides right by item_scroll_add.
					float d = ItemButtonOpenR.x - ItemButtonCloseR.x;
					item_button_close_cur_x = ItemButtonCloseR.x + (d * (ANIM_TIME - ItemAnimT) / ANIM_TIME);
					ReDrawSprite(ItemButtonClose,
					             item_button_close_cur_x, ItemButtonCloseR.y,
					             ItemButtonCloseR.width, ItemButtonCloseR.height,
					             112, 105, 90, 125);
					item_scroll_x = item_slide_startx + item_scroll_add * ( (ANIM_TIME - ItemAnimT) / ANIM_TIME );
					ReRenderItems();

				}
			}
		}

		// Picks the multiple of ITEM_BUT_SIZE in 0..420 that is nearest to item_scroll_x. For
		// example, 95 snaps to 120 (25 away) rather than 60 (35 away); a tie keeps the lower value
		// because the test is strict.
		if (drag_state == DRAG_STATE.STARTSNAP) {
			float minval = float.MaxValue;
			float os;
			float i = 0;
			float maxPos = ITEM_BUT_SIZE * ITEM_TYPE_MAX_N;
			int mix = -1;
			int ix = 0;

			while(i < maxPos) {
				os = Mathf.Abs(i - item_scroll_x);
				if (os < minval) {
					minval = os;
					mix = ix;
					item_set_tick = i;
				}
				i += ITEM_BUT_SIZE;
				ix++;
			}
			drag_state = DRAG_STATE.SNAPPING;
			return;
		} else if (drag_state == DRAG_STATE.SNAPPING) {
			// Moves toward the snap point at 150 units per second and lands on it exactly once the
			// next step would overshoot, which also returns drag_state to NONE.
			float d = item_set_tick - item_scroll_x;
			float od = d > 0 ? Time.deltaTime * 150 : -Time.deltaTime * 150;
			if (Mathf.Abs(od) > Mathf.Abs(d)) {
				item_scroll_x = item_set_tick;
				drag_state = DRAG_STATE.NONE;
			} else {
				item_scroll_x += od;
			}
			ReRenderItems();
			return;
		} else if (ItemDragTdist > 0) {
			if (drag_ix < 0) {
				ItemDragTdist = 0;
				return;
			}
			ItemDragTdist -= Time.deltaTime;
			if (ItemDragTdist < 0) ItemDragTdist = 0;
			// When growing, the scale runs from 1 to 1.15; when shrinking, it runs from 1.15 back
			// to 1, since the expression reduces to 1 + ItemDragTdist.
			if (ItemDragTspd == 1) {
				ScaleIcon(ref itemdef[drag_ix], 1 + (DRAG_ANIM_TIME - ItemDragTdist));
			} else {
				ScaleIcon(ref itemdef[drag_ix], 1 + DRAG_ANIM_TIME - (DRAG_ANIM_TIME - ItemDragTdist));
			}
			if (ItemDragTdist == 0 && ItemDragTspd == -1) {
				// The shrink has finished. drag_ix is cleared first, so the loop below restores
				// every slot and greys those with no stock.
				EndDrag();
				Color c = new Color(1,1,1,1);
				for(int i=0; i<ITEM_TYPE_MAX_N; i++) {
					if (i != drag_ix) {
						if (itemdef[i].stock == 0) itemdef[i].sprite.SetColor(disableColor);
						else itemdef[i].sprite.SetColor(c);
						itemdef[i].circle.SetColor(c);
						GameCtrl.inst.number.ColorNumer(14 + i, c);
					}
				}
			} else {
				// Other icons fade to alpha 0.55 while the pick grows (1 - 0.15 * 3) and return to
				// 1 while it shrinks; empty slots keep their grey.
				Color c = new Color(1,1,1, (ItemDragTspd > 0) ? 1 - (DRAG_ANIM_TIME - ItemDragTdist) * 3 : 1-ItemDragTdist * 3);
				for(int i=0; i<ITEM_TYPE_MAX_N; i++) {
					if (i != drag_ix) {
						if (itemdef[i].stock == 0) itemdef[i].sprite.SetColor(new Color(0.5f, 0.5f, 0.5f, c.a));
						else itemdef[i].sprite.SetColor(c);
						itemdef[i].circle.SetColor(c);
						GameCtrl.inst.number.ColorNumer(14 + i, c);
					}
				}
			}
		}
		// useItem returning true means the effect is over; until then IsReady is false and
		// handleTouch swallows input.
		if (activeItem != null) {
			if (activeItem.useItem()) {
				activeItem.Clean();
				activeItem = null;
			}
		}
	}
	/// <summary>
	/// Starts the open or close slide from the current scroll; with closeOnly set, it can only
	/// close. It is ignored on boss stages and while a slide is running. The tutorial step 0 hook
	/// fires for any call made while the bar is closed, even a closeOnly call that starts no slide.
	/// </summary>
	public void ToggleItemMenu(bool closeOnly)
	{
		if (UserDataCtrl.isBossStage) return;
		if (ItemAnimT > 0) return;

		if (!ItemsOpen) TutorialCtrl.OnWorkDone(0);

		// Both slide directions are measured from this value, so the scroll position survives a
		// close: a row left at 120 closes to 303.2 and reopens to 120.
		item_slide_startx = item_scroll_x;
		if (!closeOnly || ItemsOpen) {
			ItemAnimT = ANIM_TIME;
			GameCtrl.inst.statusUI.togglingItemMenu(ItemsOpen);
			csound.SeReq(ItemsOpen ? 23 : 22);
		}
	}
	/// <summary>
	/// Redraws the icon at fac times ITEM_ICON_SIZE (51) around the same centre; at 1.15 it is
	/// 58.65 wide and shifted up-left by 3.825. Sizes are divided by sdp before being passed on.
	/// </summary>
	public void ScaleIcon(ref ItemControl jp, float fac)
	{
		float bs = ITEM_ICON_SIZE * fac;
		float os = bs/2 - ITEM_ICON_SIZE / 2;
		SetSpriteOffset(jp.sprite, jp.rect.x - os + item_scroll_x, jp.rect.y - os, bs / sdp, bs / sdp);
	}
	/// <summary>
	/// Draws each slot at its rect shifted by item_scroll_x, but only while its left edge is right
	/// of the close button's current right edge. Slots further left are hidden along with their
	/// circle and count, which clips the row as it slides under the close button.
	/// </summary>
	void ReRenderItems()
	{
		if (UserDataCtrl.isBossStage) return;

		for(int i=0; i<ITEM_TYPE_MAX_N; i++) {
			if (itemdef[i].rect.x + item_scroll_x > item_button_close_cur_x + ItemButtonCloseR.width) {
				ReDrawSprite(itemdef[i].sprite,
		             itemdef[i].rect.x + item_scroll_x, itemdef[i].rect.y,
					 itemdef[i].rect.width, itemdef[i].rect.height,
						 itemdef[i].uvll.x, itemdef[i].uvll.y,
						 96,96);
				// Empty slots are drawn grey, and slot 7 gets no circle or count.
				if (itemdef[i].stock == 0) itemdef[i].sprite.SetColor(disableColor);
				else itemdef[i].sprite.SetColor(Color.white);

				if (itemdef[i].name != ITEM_NAME.UNKNOWN) {
					// Counts of 10 or more use different size arguments and start 2 units further
					// left.
					if (itemdef[i].stock >= 10)
					GameCtrl.inst.number.RenderNumber0(14 + i, itemdef[i].stock, 2, 13, 8, new Vector2(itemdef[i].rect.x - 10 + item_scroll_x, itemdef[i].rect.y+34), 0, true );
					else
					GameCtrl.inst.number.RenderNumber0(14 + i, itemdef[i].stock, 2, 14, 10, new Vector2(itemdef[i].rect.x - 8 + item_scroll_x, itemdef[i].rect.y+34), 0, true );
					ReDrawSprite(itemdef[i].circle,
					             itemdef[i].rect.x - 4 + item_scroll_x, itemdef[i].rect.y + 28, 30, 30,
					             36, 439, 54, 54);
				}
			} else {
				HideSprite(itemdef[i].sprite);
				if (itemdef[i].name != ITEM_NAME.UNKNOWN) {
					HideSprite(itemdef[i].circle);
					GameCtrl.inst.number.Hide(14+i);
				}
			}
		}
	}

	/// <summary>
	/// Records that the arrows were drawn, so they are hidden once rather than every frame.
	/// </summary>
	bool arrowsShowing;
	/// <summary>
	/// Arrows show only while the bar is open, idle and not sliding. The right arrow hides at
	/// scroll 0 and the left one at item_scroll_x_max. tim_fac is the fraction of the current
	/// second times 5, so the arrows drift outward by 0 to 5 units and jump back each second.
	/// </summary>
	void RenderArrows()
	{
		if (ItemsOpen && drag_state == DRAG_STATE.NONE && ItemAnimT == 0) {
			arrowsShowing = true;
			bool showr = item_scroll_x == 0;
			bool showl = item_scroll_x == item_scroll_x_max;
			float tim_fac = (Time.timeSinceLevelLoad - (int)Time.timeSinceLevelLoad) * 10f / 2f;

			if (showr) HideSprite(RScrollArrow);
			else
				ReDrawSprite(RScrollArrow, 
				             wt - 20f - 5f + tim_fac, ht - ITEM_BUT_SIZE + 10,
								20, 30,
								 165, 443,
								 30, 45);

			if (showl) HideSprite(LScrollArrow);
			else
				ReDrawSprite(LScrollArrow, 
				             item_min_x + 5f - tim_fac, ht - ITEM_BUT_SIZE + 10,
								20, 30,
								 112, 443,
								 30, 45);
		} else if (arrowsShowing) {
			HideSprite(RScrollArrow);
			HideSprite(LScrollArrow);
			arrowsShowing = false;
		}
	}

	/// <summary>
	/// A release within this distance of the press counts as a tap.
	/// </summary>
	const float drag_dist = 10;
	Vector2 dragStartPos = Vector2.zero;
	/// <summary>
	/// A press held longer than this turns into a scroll on the next move, even without travel.
	/// </summary>
	const float drag_timeout = 0.4f;		// これ以下は単なるタップ
	/// <summary>
	/// Returns true when the bar has consumed the touch: always while an item effect runs, and on
	/// release while an item is picked or when the close button is tapped.
	/// </summary>
	public bool handleTouch(Vector3 scaledTouch, TouchPhase phase)
	{
		if (!IsReady()) return true;
		

		bool takenTouch = false;

		bool toggleWhenPause = (GameCtrl.inst.puzzle.isPuzzleOpen && activeItem == null
		                        && GameCtrl.inst.gameMode == GameMode.JEWEL_TIME);



		switch(phase) {
		case TouchPhase.Began:
			if (ItemsOpen) {
				dragStartPos = scaledTouch;
				drag_start = 0;
				// Only a press on the bottom strip, right of item_min_x, arms scrolling;
				// drag_start of 0 means it is not armed.
				if (drag_state == DRAG_STATE.NONE && scaledTouch.y > ht - ITEM_BUT_SIZE &&
					scaledTouch.x > item_min_x) {
				    drag_start = Time.timeSinceLevelLoad;
					drag_start_x = scaledTouch.x;
				}
			}
			break;

		case TouchPhase.Moved:
			if (ItemsOpen) {
				float tt = Time.timeSinceLevelLoad - drag_start;
				// The inner if belongs to this one: scrolling starts once the armed press is older
				// than 0.4 s or has moved more than 10 units, and never during tutorial phase 11.
				if (tt > drag_timeout || Vector2.Distance(dragStartPos, scaledTouch) > drag_dist)
				if (drag_state == DRAG_STATE.NONE &&
				    drag_start != 0 && UserDataCtrl.tutorialPhase != 11) {
					drag_state = DRAG_STATE.SCROLLING;
				} 
				if (drag_state == DRAG_STATE.SCROLLING) {
					// Each move adds the finger's x change times sdp, clamped to 0..180; with sdp
					// 1, a 20-unit move to the right shifts the row 20 to the right.
					float f = (scaledTouch.x - drag_start_x) * sdp;
					item_scroll_x += f;
					if (item_scroll_x < 0) item_scroll_x = 0;
					if (item_scroll_x > item_scroll_x_max) item_scroll_x = item_scroll_x_max;
					ReRenderItems();
					drag_start_x = scaledTouch.x;
				}
			}
			break;

		case TouchPhase.Ended:

			bool isTap = Vector2.Distance(dragStartPos, scaledTouch) < drag_dist;

			if (!ItemsOpen) {
				if (ItemButtonOpenR.Contains(scaledTouch)) { 		// itemメニュー開く
					ToggleItemMenu(false);
			}
			} else {
				// Releasing a scroll hands over to the snap in Processing.
				if (drag_state == DRAG_STATE.SCROLLING) {
					drag_state = DRAG_STATE.STARTSNAP;
					drag_start = 0;
				} else if (drag_state == DRAG_STATE.NONE
				           && scaledTouch.x > item_min_x
				           ) {
					if (isTap) {
						// In tutorial phase 11 only slot 6 can be picked; the step 1 hook fires
						// for each slot examined.
						for(int i=0; i<ITEM_TYPE_MAX_N; i++) {
							if (UserDataCtrl.tutorialPhase == 11 && i != 6) continue;
							TutorialCtrl.OnWorkDone(1);
							Rect r = new Rect(itemdef[i].rect);
							r.x += item_scroll_x;
							if (r.Contains(scaledTouch)) {

								// The shop slot opens the pause menu. A stocked item becomes the
								// pick, grows and shows target markers, while an empty slot only
								// plays a sound.
								if (itemdef[i].target_type == TARGET_TYPE.BUY) {
									PauseMenu.OpenPauseToWeapon();
									csound.SeReq(32);
								} else if (itemdef[i].stock > 0) {
									InitItemDrag(i);
									SetTargets(drag_ix);
									csound.SeReq(3);
								} else csound.SeReq(31);
								break;
							} 
						}
					}
				
					
				} else if (drag_state == DRAG_STATE.DRAGGING) {
					// While an item is picked, a tap near a marked target uses it, and a tap on
					// the picked icon itself cancels the pick except in tutorial phase 11; any
					// other release keeps the pick.
					bool ret = false;

					if (isTap) {
						curDragTarg = GetDragTarget(scaledTouch);
					} else {
						curDragTarg = null;
					}

					if (curDragTarg != null)
						ret = ActivateItem();

					Rect r = new Rect(itemdef[drag_ix].rect);
					r.x += item_scroll_x;
					if (r.Contains(scaledTouch) && UserDataCtrl.tutorialPhase != 11) ret = true;
					// The item was used or cancelled, so the shrink starts and the markers are
					// removed.
					if (ret) {
						ItemDragTdist = DRAG_ANIM_TIME;
						ItemDragTspd = -1;
						drag_state = DRAG_STATE.NONE;
						ClearTargets();
						curDragTarg = null;
					}


					takenTouch = true;
				}
				// Tutorial phase 11 keeps the bar open, but the tap is still consumed.
				if (isTap && ItemButtonCloseR.Contains(scaledTouch)) {
					if (UserDataCtrl.tutorialPhase != 11) ToggleItemMenu(false);
					takenTouch = true;
				}
			}
			break;
		}
		return takenTouch;
	}
	/// <summary>
	/// Applies the picked item to curDragTarg, returns true if it took effect and then always asks
	/// to close the bar. Strength comes from heroclass = leader level + classNo * 10. At level 2,
	/// class 1 this is 12, which gives bomb initDamage arguments of 44 and 75 and tornado arguments
	/// of 91 and 156.
	/// </summary>
	bool ActivateItem()
	{
		bool ret = false;
		int old_ix = drag_ix;
		int heroclass = GameCtrl.inst.heroctl.GetLeader().level + GameCtrl.inst.heroctl.GetLeader().classNo*10;;

		// Ground items start an effect that Processing drives through activeItem; in this switch
		// only BOMB does anything.
		if (itemdef[drag_ix].target_type == TARGET_TYPE.GROUND || itemdef[drag_ix].target_type == TARGET_TYPE.BOARD)
		{
			switch(itemdef[drag_ix].name) {
			default:
				break;
			case ITEM_NAME.BOMB:
				MeteorData md;
				md = new MeteorData();				// ボム
				md.init("meteor", "xxx", ITEM_TYPE.METEOR);

				md.initDamage(5+3*(heroclass+1), 10+5*(heroclass+1));
				md.bombpos = new Vector3(0, 0, GameCtrl.inst.heroctl.heroZ() + 12);
				activeItem = md;

				ret = true;
				break;
			}
		} else if (itemdef[drag_ix].target_type == TARGET_TYPE.ROCK) {
			// Rock items look for the soft rock whose posix GetDragTarget stored in dummy.index
			// and explode it.
			JewelPiece[] jps = GameCtrl.inst.jewelctl.GetSoftRocks();
			if (jps != null)
				for(int i=0; i<jps.Length; i++) {
					if (jps[i].posix == curDragTarg.index) {
						TutorialCtrl.OnWorkDone(2);
						GameCtrl.inst.jewelctl.ExplodeRock(ref jps[i]);
						ret = true;
						break;
					}
				}
		} else {
			// For character items, KAMIKAZE starts a tornado effect on the rival; any other name
			// is passed to the target's DoItem as its int value, and DoItem decides success.
			switch(itemdef[drag_ix].name) {
			case ITEM_NAME.KAMIKAZE:
				TornadoData td;
				td = new TornadoData();				// トルネード
				td.init("tornado", "xxx", ITEM_TYPE.METEOR);
				td.initDamage(7*(heroclass+1), 12*(heroclass+1));
				td.tpos = curDragTarg.gobj.transform.position;
				td.AddTarget((RivalCat)curDragTarg);

				activeItem = td;
				ret = true;

				break;
			default:
				if (curDragTarg.DoItem(((int)itemdef[drag_ix].name))) ret = true;
				break;
			}
		}
		// On success one stock is spent both here and in ItemInventory, the count is redrawn and
		// the usage counter grows.
		if (ret) {
			itemdef[old_ix].stock--;
			ItemInventory.inst.useItem(GetWeaponIndex(itemdef[old_ix].name));

			GameCtrl.inst.number.RenderNumber0(14 + old_ix, itemdef[old_ix].stock, 2, 14, 12, new Vector2(itemdef[old_ix].rect.x + item_scroll_x - 8, itemdef[old_ix].rect.y+34), 0, false );
			GameCtrl.inst.config.itemused++;
		}
		// Closes the bar whether or not the item worked; this does nothing if a slide is already
		// running.
		ToggleItemMenu(true);

		return ret;
	}
	/// <summary>
	/// Maps a slot name to its inventory index; names without a case, such as UNKNOWN, fall back to
	/// MOUSE_BOMB.
	/// </summary>
	static public WEAPON_INDEX GetWeaponIndex(ITEM_NAME iname)
	{
		switch(iname) {
		case ITEM_NAME.BOMB:		return WEAPON_INDEX.MOUSE_BOMB;
		case ITEM_NAME.CHARM:		return WEAPON_INDEX.CONFUSE;
		case ITEM_NAME.CUTTER:		return WEAPON_INDEX.ROPE_CUTTER;
		case ITEM_NAME.HEAL:		return WEAPON_INDEX.RED_COW;
		case ITEM_NAME.KAMIKAZE:	return WEAPON_INDEX.TORNADO;
		case ITEM_NAME.ONION:		return WEAPON_INDEX.ONION;
		case ITEM_NAME.POTION:		return WEAPON_INDEX.POTION;
		}
		return WEAPON_INDEX.MOUSE_BOMB;
	}
	void EndDrag()
	{
		drag_ix = -1;
	}
	bool targetsSet;
	/// <summary>
	/// Destroys every target marker and hides the weapon description; with no markers it only hides
	/// the description.
	/// </summary>
	void ClearTargets()
	{
		targetsSet = false;
		if (rTarg != null) {
			for(int i=0; i<rTarg.Length; i++) {
				Destroy(rTarg[i]);
			}
			rTarg = null;
		}
		GameCtrl.inst.puzzle.HideWeaponDesc();
	}
	/// <summary>
	/// Spawns a marker prefab over each valid target of the item's type: live rivals within
	/// RIVAL_ATTACK_DIST of the hero, ready living heroes, one ground point at the hero's z plus 5,
	/// or every soft rock. rTarg is sized to the candidate list, so skipped entries stay null.
	/// </summary>
	void SetTargets(int i)
	{
		targetsSet = true;
		switch(itemdef[i].target_type) {
		case TARGET_TYPE.RIVAL:
			RivalCat[] rc = GameCtrl.inst.rivalctl.GetCloseRivals(GameCtrl.inst.heroctl.heroZ(), GameCtrl.RIVAL_ATTACK_DIST);
			rTarg = new GameObject[rc.Length];
			for(int l=0; l<rc.Length; l++) {
				if (rc[l] != null && rc[l].GetState() != RIVAL_STATE.DEAD) {
					Vector3 rp = rc[l].gobj.transform.position + Vector3.up*1.4f - Vector3.forward * 1.3f;
					rTarg[l] = Instantiate(targprefab, rp, Quaternion.identity) as GameObject;
				}
			}
			break;

		case TARGET_TYPE.HERO:
			HeroMouse[] rr = GameCtrl.inst.heroctl.GetAllTargets();
			rTarg = new GameObject[rr.Length];
			for(int l=0; l<rr.Length; l++) {
				if (rr[l] != null && rr[l].IsReady() && rr[l].cond != MOUSE_COND.DEAD) {
					Vector3 rp = rr[l].gobj.transform.position + Vector3.up*1.0f  - Vector3.forward * 1.0f;
					rTarg[l] = Instantiate(targprefab, rp, Quaternion.identity) as GameObject;
				}
			}
			break;

		case TARGET_TYPE.GROUND:
			rTarg = new GameObject[1];
			Vector3 pp = new Vector3(0, 1f, GameCtrl.inst.heroctl.heroZ() + 5);
			rTarg[0] = Instantiate(targprefab, pp, Quaternion.identity) as GameObject;
			break;
		case TARGET_TYPE.ROCK:
			JewelPiece[] jps = GameCtrl.inst.jewelctl.GetSoftRocks();
			if (jps != null) {
				rTarg = new GameObject[jps.Length];
				for(int l=0; l<jps.Length; l++) {
					Vector3 rp = GameCtrl.inst.jewelctl.get3DPos(jps[l].sprite);
					rTarg[l] = Instantiate(targprefab, rp, Quaternion.identity) as GameObject;
				}
			}
			break;

		}
	}
	public void EndUI() 
	{
	}
	/// <summary>
	/// Projects each candidate's point to screen space, scales it by sdp and returns the first one
	/// within 30 units of the release. Ground and rock hits return the shared dummy, and for rocks
	/// its index is set to the rock's posix. Null means nothing was hit.
	/// </summary>
	CharBase GetDragTarget(Vector2 releasePos)
	{
		float dist = 30;
		switch(itemdef[drag_ix].target_type) {
		case TARGET_TYPE.RIVAL:
			RivalCat[] rc = GameCtrl.inst.rivalctl.GetCloseRivals(GameCtrl.inst.heroctl.heroZ(), GameCtrl.RIVAL_ATTACK_DIST);
			for(int l=0; l<rc.Length; l++) {
				if (rc[l] != null && rc[l].GetState() != RIVAL_STATE.DEAD) {
					Vector3 rp = rc[l].gobj.transform.position + Vector3.up*1.2f;
					rp = Camera.main.WorldToScreenPoint(rp); rp*=sdp;
					if (Vector2.Distance(releasePos, new Vector2(rp.x, rp.y)) < dist) return rc[l];
				}
			}
			break;
			
		case TARGET_TYPE.HERO:
			HeroMouse[] rr = GameCtrl.inst.heroctl.GetAllTargets();
			for(int l=0; l<rr.Length; l++) {
				if (rr[l] != null && rr[l].IsReady() && rr[l].cond != MOUSE_COND.DEAD) {
					Vector3 rp = rr[l].gobj.transform.position + Vector3.up*1.0f;
					rp = Camera.main.WorldToScreenPoint(rp); rp*=sdp;
					Debug.Log("TAP : " + Vector2.Distance(releasePos, new Vector2(rp.x, rp.y)));
					if (Vector2.Distance(releasePos, new Vector2(rp.x, rp.y)) < dist) return rr[l];
				}
			}
			break;
			
		case TARGET_TYPE.GROUND:
			Vector3 pp = new Vector3(0, 1f, GameCtrl.inst.heroctl.heroZ() + 5);
			pp = Camera.main.WorldToScreenPoint(pp); pp*=sdp;
			if (Vector2.Distance(releasePos, new Vector2(pp.x, pp.y)) < dist) return dummy;
			break;
		case TARGET_TYPE.ROCK:
			JewelPiece[] jps = GameCtrl.inst.jewelctl.GetSoftRocks();
			if (jps != null) {
				for(int l=0; l<jps.Length; l++) {
					Vector3 rp = GameCtrl.inst.jewelctl.get3DPos(jps[l].sprite);
					rp = Camera.main.WorldToScreenPoint(rp); rp*=sdp;
					if (Vector2.Distance(releasePos, new Vector2(rp.x, rp.y)) < dist) {
						dummy.index = jps[l].posix;
						return dummy;
					}
				}
			}
			break;
			
		}
		return null;
	}
	/// <summary>
	/// Makes slot i the pick, starts its grow animation (ItemDragTspd +1 over DRAG_ANIM_TIME) and
	/// shows the item's description.
	/// </summary>
	void InitItemDrag(int i)
	{
		drag_state = DRAG_STATE.DRAGGING;
		drag_ix = i;
		targetsSet = false;

		ItemDragTdist = DRAG_ANIM_TIME;
		ItemDragTspd = 1;

		GameCtrl.inst.puzzle.ShowWeaponDesc(itemdef[drag_ix].name);
	}

	/// <summary>
	/// False while an item effect runs; handleTouch then consumes touches.
	/// </summary>
	public bool IsReady ()
	{
		return (activeItem == null);
	}

	/// <summary>
	/// Returns the stock of the first slot with that name, or 0 when no slot has it.
	/// </summary>
	public int getItemStock(ITEM_NAME nm)
	{
		for(int i=0; i<ITEM_TYPE_MAX_N; i++) {
			if (itemdef[i].name == nm) return itemdef[i].stock;
		}
		return 0;
	}

	/// <summary>
	/// Sets the stock of every slot with that name and tints it white or grey to match; counts are
	/// redrawn only while the bar is open.
	/// </summary>
	public void setItemStock(ITEM_NAME nm, int s) {
		for(int i=0; i<ITEM_TYPE_MAX_N; i++) {
			if (itemdef[i].name == nm) {
				itemdef[i].stock = s;
				if (s > 0) itemdef[i].sprite.SetColor(new Color(1,1,1,1));
				else itemdef[i].sprite.SetColor(disableColor);
			}
		}
		if (ItemsOpen) ReRenderItems();
	}
}
