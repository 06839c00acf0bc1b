using UnityEngine;

/// <summary>
/// Shows the large image of the selected item inside the dialog.
/// </summary>
public class ItemImageCtrl : SpriteManagerBehaviour {
	
	public static ItemImageCtrl inst;
	public Shader	shader;							// some shader
	public Texture2D	NTex;					//image file for numbers and other sprites
	
	private Sprite	ItemImage;
	
	// Use this for initialization
	void Start () {
		targetWidth = 400;
		base.Init();// initialize sprite sizes
		
		gameMain = GameObject.Find("control");
		if (this.shader == null)
			this.shader = Resources.Load("shaders/Sprite") as Shader;

		inst = this;
	}
	
	public void init(int type, int idx)

	{
		// Type and index are joined with no separator. For example, type 1 and index 3 load
		// "item_img13".
		string img_path = "GUIs/item_icon/item_img" + type + idx;
		NTex = Resources.Load(img_path) as Texture2D;
		Material m = new Material(this.shader);
		m.SetTexture("_MainTex", this.NTex);
		this.spriteManager.setMaterial(m);
		
		// The previous image sprite is hidden before a new one is made, so only one shows.
		if (ItemImage != null)
			HideSprite(ItemImage);
		
		ItemImage = makeSprite(0,0, 108,108, 0,0);
		SetSpriteOffset(ItemImage, wt*0.5f-108, ht-442+158, 216/sdp, 216/sdp); //left
	}
	
	/// <summary>
	/// Requires init first, or ItemImage is null.
	/// </summary>
	public void draw()
	{
		this.renderer.enabled = true;

		spriteManager.UpdateUV(ItemImage);
	}

	// Update is called once per frame
	void Update () {
	}
}
