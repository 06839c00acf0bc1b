/*
 * Places one sprite from the shared sprite manager onto its GameObject, using the pixel rectangle,
 * size, offset and color set on the component.
 */
using UnityEngine;

public class CharSprite :  MonoBehaviour {
	
	public int uvX = 0;
	public int uvY = 0;
	public int uvW = 0;
	public int uvH = 0;
	
	public Vector3 offset = Vector3.zero;
	public Color color = Color.white;
	
	public float sizeW = 0;
	public float sizeH = 0;
	
	protected Sprite sprite;
	/// <summary>
	/// The first Start looks up the manager, and every later CharSprite reuses it.
	/// </summary>
	protected static SpriteManager spriteManager = null;
	
	// Use this for initialization
	void Start () {
		if(spriteManager == null) {
			spriteManager = (SpriteManager)FindObjectOfType(typeof(SpriteManager));
		}
		Display();
	}
	
	public void Display() {
		sprite = spriteManager.AddSprite(gameObject, uvW / 32f, uvH / 32f, uvX, (uvY + uvH), uvW, uvH, false);
		sprite.SetColor(color);
						
		// The offset moves to the rectangle's centre before scaling, so a 64×32 rect at zero
		// offset gives (32,16). It is changed in place.
		offset.x += uvW / 2f;
		offset.y += uvH / 2f;
		offset.x *= spriteManager.PXRATIO;
		offset.y *= spriteManager.PXRATIO;
		offset.y -= spriteManager.guiTOP;
		offset.x -= spriteManager.guiRIGHT;
		sprite.offset = offset;
 		sprite.SetSizeXY(sizeW / 32f, sizeH / 32f);
	}
	
	public void Cleanup() {
		spriteManager.RemoveSprite(sprite);
		sprite = null;
		Destroy(gameObject);
	}
 
	public Color SpriteColor {
		// Applied at once if displayed, otherwise at Display.
		set {
			color = value;
			if(sprite != null) {
				sprite.SetColor(color);
			}
		}
	}
}
