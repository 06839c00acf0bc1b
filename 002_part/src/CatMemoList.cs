/*
 * Shows one background sprite: Start builds a material from the shader, loaded from Resources when
 * unset, and NTex, then creates the sprite and places it.
 */
using UnityEngine;

public class CatMemoList : SpriteManagerBehaviour 
{
    public Shader shader;
    public Texture2D NTex;
   
	int total_cat = 0;
	Sprite bg;
	
	void Start () {

        targetWidth	= 640;
		Init();

         transform.position = Vector3.zero;
         transform.rotation = Quaternion.identity;

        gameMain = GameObject.Find("sprite_obj");
     
         if (shader == null) shader = Resources.Load("shaders/Sprite") as Shader;
         Material myMaterial = new Material(shader);
         myMaterial.SetTexture("_MainTex", NTex);
         
         spriteManager.setMaterial( myMaterial );

         bg = makeSprite(0, 0, 483, 512, 0, 0);
         // Centres a 546-by-578 area and adds 40 to the y offset; with wt of 640 the x offset is
         // 47.
         SetSpriteOffset(bg, (wt - 546) * 0.5f, (ht - 578) * 0.5f + 40, 546/sdp, 578/sdp);
	}
	
	
}
