/*
 * Shows one full-screen background sprite: Start builds the material from the shader and NTex,
 * then setSize creates the sprite and stretches it from x -4 to Screen.width.
 */
using UnityEngine;

public class SGachaBG : SpriteManagerBehaviour 
{
    public Shader shader;
    public Texture2D NTex;
    
	public static MouseStatUI inst = null;

	public float dw = 642;
	public float dh = 300;
	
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
		 bg = makeSprite(0, 0, 340, 512, 0, 0);
         // The size comes from the Screen dimensions, not from the w and h arguments or the dw and
         // dh fields.
         SetSpriteOffset(bg, -4, 0, Screen.width+4, Screen.height);
	}
}
