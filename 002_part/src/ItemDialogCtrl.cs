/*
 * Shows a modal item dialog whose visibility is its renderer's enabled flag. ItemIconCtrl selects
 * an item with init and then calls draw, which shows this dialog and the item image and marks
 * GameCtrl's dialog as open. checkUIButton then tests touches against the use and cancel
 * rectangles. Use consumes the selected item through ItemInventory and hides its icon slot once
 * none are left, while cancel only closes the dialog.
 */
using UnityEngine;

public class ItemDialogCtrl : SpriteManagerBehaviour {
	public static ItemDialogCtrl inst = null;
	public Shader	shader;							// some shader
	public Texture2D	NTex;					//image file for numbers and other sprites

	private Sprite	ItemDialog;
	
	private Rect itm_name_rect;
	private Rect itm_des_rect;
	private Rect use_button_rect;
	private Rect cancel_button_rect;

	private int selected_item;

	// Use this for initialization
	void Start () {
		targetWidth = 400;
		base.Init();// initialize sprite sizes
		
		gameMain = GameObject.Find("control");
		if (this.shader == null)
			this.shader = Resources.Load("shaders/Sprite") as Shader;
		Material m = new Material(this.shader);
		m.SetTexture("_MainTex", this.NTex);
		this.spriteManager.setMaterial(m);

		ItemDialog = makeSprite(0,0, 128,196, 0,0);
		SetSpriteOffset(ItemDialog, wt*0.5f-128, ht-442, 256/sdp, 392/sdp); //left
		renderer.enabled = false;

		// pre-cache rect for text
		itm_name_rect = new Rect((wt*0.5f-110)/sdp, (ht*0.5f-35)/sdp, 240/sdp, 32/sdp);
		itm_des_rect = new Rect((wt*0.5f-110)/sdp, (ht*0.5f-10)/sdp, 240/sdp, 128/sdp);
		
		// use button rect
		float left = wt*0.5f-128+16;
		float top = ht-442+24;
		float right = left+110;
		float bottom = top+48;
		// The rect's width and height fields hold the right and bottom edges, which is how hitTest
		// reads them; with wt 400, use spans x 88 to 198, and cancel below spans x 204 to 314.
		use_button_rect = new Rect(left, top, right, bottom);

		left = wt*0.5f-128+132;
		right = left+110;
		cancel_button_rect = new Rect(left, top, right, bottom);

		inst = this;
	}
	
	void OnGUI()
	{
		if (renderer.enabled)
		{
		}
	}
	
	bool hitTest(Rect r, Vector2 touch)
	{
		// Edges are inclusive, and the third and fourth values are compared as the right and
		// bottom coordinates.
		return touch.x >= r.x && touch.x <= r.width && touch.y >= r.y && touch.y <= r.height;
	}
	
	public void checkUIButton(Vector2 touch)
	{
		// Touches are ignored while the dialog is hidden, so the button areas are inactive outside
		// draw.
		if (!this.renderer.enabled) return;
		if (hitTest(use_button_rect, touch))
		{
			// hide dialog
			this.renderer.enabled = false;
			ItemImageCtrl.inst.renderer.enabled = false;
			GameCtrl.inst.isDialogOpen = false;
			
			ItemInventory.inst.useItem((WEAPON_INDEX)selected_item);
			
			
			ItemProp itm = ItemInventory.inst.getItemProp((WEAPON_INDEX)selected_item);
			// The count is read after useItem, so the slot is hidden as soon as the last item is
			// used.
			if (itm.count <= 0)
			{
				ItemIconCtrl.inst.hideSlot(selected_item);
			}
		}
		else if (hitTest(cancel_button_rect, touch))
		{
			// hide dialog
			this.renderer.enabled = false;
			ItemImageCtrl.inst.renderer.enabled = false;
			GameCtrl.inst.isDialogOpen = false;
		}
	}
	
	public void init(int idx)
	{
		// init must come before draw, because checkUIButton acts on whatever index was stored
		// last.
		selected_item = idx;
	}
	
	public void draw()
	{
		this.renderer.enabled = true;

		ItemImageCtrl.inst.draw();

		GameCtrl.inst.isDialogOpen = true;
	}
}
