/*
 * Shows five item icon slots in a row at the bottom of the screen while GameUICtl reports the item
 * menu as open. Update watches that shared flag and acts only on changes: when the menu opens it
 * sets icons for items in stock, and when the menu closes it hides them. checkUIButton opens
 * ItemDialogCtrl for the first stocked slot that contains the touch. hideSlot lets the dialog
 * remove an icon whose count has reached zero.
 */
using UnityEngine;

public class ItemIconCtrl : SpriteManagerBehaviour {
	public static ItemIconCtrl inst;
	public Shader	shader;							// some shader
	public Texture2D	NTex;					//image file for numbers and other sprites
	
	private ItemIconData[] ItemIcons;
	
	private bool isHide = false;
	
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
		
		ItemIcons = new ItemIconData[5];
		for (int i=0; i<ItemIcons.Length; i++)
		{
			ItemIcons[i].sp = makeSprite(0,0, 48,48, 0,0);
			// Slots are 32 units apart and 28 wide; with wt 400 they start at x 178, 210, 242, 274
			// and 306.
			float xpos = wt*0.5f-22 + 32 * i;
			SetSpriteOffset(ItemIcons[i].sp, xpos, ht-36, 28/sdp, 28/sdp); //left
			HideSprite(ItemIcons[i].sp);
			// As in ItemDialogCtrl, the rect stores the right and bottom edges in its width and
			// height fields.
			ItemIcons[i].rect = new Rect(xpos, ht-36, xpos+28, ht-36+28);
		}

		inst = this;
	}
	
	// Update is called once per frame
	void Update () {
		if (GameUICtl.itemMenuOpen)
		{
			// Runs once when the menu opens: the icons of the items in stock are shown.
			if (!isHide)
			{
				for (int i=0; i<ItemIcons.Length; i++)
				{
					ItemProp itm = ItemInventory.inst.getItemProp((WEAPON_INDEX)i);
					if (itm.count > 0)
					{
						setItemNumber(ItemIcons[i].sp, 0, i);
					}
				}
				isHide = true;
			}
		}
		else
		{
			// Hiding runs once when the flag falls, and only for slots whose item count is above
			// zero.
			if (isHide)
			{
				for (int i=0; i<ItemIcons.Length; i++)
				{
					ItemProp itm = ItemInventory.inst.getItemProp((WEAPON_INDEX)i);
					if (itm.count > 0)
					{
						HideSprite(ItemIcons[i].sp);
					}
				}
				isHide = false;
			}
		}
	}
	
	bool hitTest(Rect r, Vector2 touch)
	{
		return touch.x >= r.x && touch.x <= r.width && touch.y >= r.y && touch.y <= r.height;
	}
	
	public void checkUIButton(Vector2 touch)
	{
		if (!GameUICtl.itemMenuOpen) return;
		for (int i=0; i<ItemIcons.Length; i++)
		{
			ItemProp itm = ItemInventory.inst.getItemProp((WEAPON_INDEX)i);
			if (itm.count > 0 && hitTest(ItemIcons[i].rect, touch))
			{
				ItemDialogCtrl.inst.init(i);
				ItemDialogCtrl.inst.draw();
				// Only the first matching stocked slot opens the dialog.
				break;
			}
		}
	}
	
	private void setItemNumber(Sprite sprite, int item_type, int item_idx)
	{
		// Atlas cells are 48 pixels square, with column item_idx and row item_type + 1; index 2 of
		// type 0 maps to pixel (96, 48).
		sprite.RePositionUVs(spriteManager.PixelCoordToUVCoord(item_idx*48, item_type*48+48), spriteManager.PixelSpaceToUVSpace(48, 48));
		spriteManager.UpdateUV(sprite);
	}
	
	public void hideSlot(int idx)
	{
		HideSprite(ItemIcons[idx].sp);
	}
}
