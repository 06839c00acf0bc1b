/*
 * Shows one background sprite stretched over the screen, using a material built from the shader
 * (loaded from Resources when unset) and NTex.
 */
using UnityEngine;

public class MouseStatBG : SpriteManagerBehaviour 
{
    public Shader shader;
    public Texture2D NTex;
   
	Sprite bg;
	
	void Start () {

        targetWidth	= 640;
		Init();

         transform.position = new Vector3(0, 0, 0);
         transform.rotation = new Quaternion(0, 0, 0, 0);

        gameMain = gameObject;
     
         if (shader == null) shader = Resources.Load("shaders/Sprite") as Shader;
         Material myMaterial = new Material(shader);
         myMaterial.SetTexture("_MainTex", NTex);
         
         spriteManager.setMaterial( myMaterial );
         
          bg = makeSprite(0, 0, 340, 512, 0, 0);
         
         // Starting at -4 with width Screen.width+4 keeps the right edge at Screen.width and
         // covers 4 past the left.
         SetSpriteOffset(bg, -4, 0, Screen.width+4, Screen.height);
	}
	
	
}
