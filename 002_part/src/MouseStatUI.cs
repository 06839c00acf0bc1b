/*
 * Shows one sliding panel sprite: Start builds the material from the shader and NTex, setSize
 * creates the sprite, and setSlide moves it sideways.
 */
using UnityEngine;

public class MouseStatUI : SpriteManagerBehaviour 
{
    public Shader shader;
    public Texture2D NTex;
    
	public static MouseStatUI inst = null;

	public float dw = 541;
	public float dh = 547;
	
	Sprite bg;
	
	void Start () 
	{

        targetWidth	= 640;
		Init();

         transform.position = new Vector3(0, 0, 0);
         transform.rotation = new Quaternion(0, 0, 0, 0);

        gameMain = gameObject;
     
         if (shader == null) shader = Resources.Load("shaders/Sprite") as Shader;
         Material myMaterial = new Material(shader);
         myMaterial.SetTexture("_MainTex", NTex);
         
         spriteManager.setMaterial( myMaterial );
        
        setSize(dw, dh);
	}
	
	public void setSize(float w, float h)
	{
		 // Each call makes a new sprite, and its size comes from the dw and dh fields.
		 bg = makeSprite(0, 0, 506, 512, 0, 0);
         SetSpriteOffset(bg, 650, ht - dh - 148, dw/sdp, dh/sdp);
	}
	
	public void setSlide(float _slide_x)
	{
         transform.position = new Vector3(0, 0, 0);
         transform.rotation = new Quaternion(0, 0, 0, 0);
		 // setSize must run first so that bg exists; a slide of 640 puts the sprite at x 650,
		 // where setSize places it.
		 SetSpriteOffset(bg, 10 + _slide_x, ht - dh - 148, dw/sdp, dh/sdp);
	}
	
	
}
