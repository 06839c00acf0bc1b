/*
 * Builds item sprites from one texture atlas. Initialize runs its setup only while no instance is
 * registered. It loads the shader and atlas into a material for spriteManager and allocates the
 * Icons and Infos arrays with itemCount entries, so itemCount must be set before it runs. The Make
 * methods create and cache a sprite per item ID, and the Get methods return the cached sprite, or
 * null before the matching Make call.
 */
using UnityEngine;

public class ItemGUICtrl : SpriteManagerBehaviour
{
	Texture2D GUITex;
	public static ItemGUICtrl inst;
	
	Shader shader;

	public Sprite[] Icons;
	public Sprite[] Infos;

	public int itemCount = 3;
	// Use this for initialization
	public void Initialize()
	{
		if(inst==null)
		{
			targetWidth = 400;
			this.Init();

			gameMain = GameObject.Find("control");
			if( gameMain == null)
			{
				// With no object named "control", the component must have a parent, or this line
				// throws.
				gameMain = this.transform.parent.gameObject;
			}
			
			if(shader==null)shader=Resources.Load("shaders/SpriteOv5") as Shader;
			Material _mater=new Material(shader);

			GUITex=Resources.Load("GUIs/Items/itemTextures") as Texture2D;

			_mater.SetTexture("_MainTex",GUITex);
			spriteManager.setMaterial(_mater);

			Icons=new Sprite[itemCount];
			Infos=new Sprite[itemCount];

			inst=this;
		}
	}
	
	public Sprite MakeItemSprite ( int itemID)
	{
		// Cells step 76 apart, so item 2 uses 3+152 = 155. An itemID at or above itemCount throws.
		return Icons[itemID]=base.makeSprite(-1000,0,76,76,415,3+76*itemID);
	}
		
	public Sprite GetItemSprite ( int itemID)
	{
		return Icons[itemID];
	}
	
	public Sprite GetItemTab ( int itemID)
	{
		return Infos[itemID];
	}
	
		
	public Sprite MakeItemTab ( int itemID)
	{
		// Tabs step 96 apart, so item 1 starts at 96.
		return Infos[itemID]=base.makeSprite(-1000,0,412,96,0,0+96*itemID);
	}
	
	public void HideItemSprite(Sprite spi)
	{
		base.HideSprite(spi);
	}
	public void SetItemSpriteOffset(Sprite spi,float offX,float offY,float sizeX,float sizeY)
	{
		base.SetSpriteOffset(spi,offX,offY,sizeX,sizeY);
	}
}
