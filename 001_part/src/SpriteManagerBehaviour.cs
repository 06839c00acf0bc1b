/*
 * Lays out GUI sprites through the SpriteManager on the same object, scaling positions and sizes
 * given in a 480-pixel-wide design space to the real screen. Init sets sdp and must run before
 * makeSprite, SetSpriteOffset or ReDrawSprite, which all divide by it; makeSprite also needs
 * gameMain assigned afterwards, because Init clears it. Clean and Refresh replace the
 * SpriteManager component over several frames, and Refresh then reruns the overridable
 * InitializeAll. The static menu animation fields are shared by every instance and are advanced
 * each frame by MenuAnimateOpen.
 */
using UnityEngine;
using System.Collections;

public partial class SpriteManagerBehaviour : MonoBehaviour {
  public int test_smb;

  public int currentH;
  public int currentW;

  //SDP (scale device pixel)
  protected SpriteManager spriteManager;
  protected GameObject gameMain;
  protected Material matl;
  protected float targetWidth = 480;
  protected float targetHt = 800;
  public float sdp = 1;
  protected float wt= Screen.width;
  protected float ht= Screen.height;
  protected bool isActive = true;


  //animation for menu
  protected static bool menu_animate_open = false;
  protected static int menu_animate_ix = -1;
  protected static float menu_animate_t = 0.000f;
  protected static bool menu_animate_finished = false;
  protected static Vector2 anim_c = Vector2.zero;
  protected static Vector2 anim_s = Vector2.one;


  protected static int arrow_anim_ix = -1;
  protected static float arrow_anim_t = 0.000f;

  
  protected void Init(){
    spriteManager = GetComponent<SpriteManager>();
    wt = Screen.width;
    ht = Screen.height;

    // A 960-pixel-wide screen gives sdp = 0.5, so a 1600-pixel height becomes 800 design units.
    sdp = targetWidth / wt;
    currentW = (int)wt;
    currentH = (int)ht;

    ht *= sdp;
    wt *= sdp;

    gameMain = null;
    
  }
  
  
  protected Sprite makeSprite(float offX, float offY, float sizeW, float sizeH, float uvX = 0, float uvY = 0){ 
    if (gameMain == null){
      Debug.Log("please set your parent game object");
      return null;
    }

    // The texture region keeps its unscaled pixel size; only the on-screen size is divided by sdp.
    float uvw = sizeW;
    float uvh = sizeH;

    sizeW /=sdp;
    sizeH /=sdp;

    // The UV origin passed is the region's row uvY+uvh, not uvY.
    Sprite obj_sprite = spriteManager.AddSprite(gameMain, sizeW / 32f,sizeH/32.000f,(int)uvX, (int)(uvY+uvh), (int)uvw, (int)uvh, false);

    Vector3 temp_pos = new Vector3();

    offX /= sdp;
    offY /= sdp;


    temp_pos.x = offX;
    temp_pos.y = offY;
    temp_pos.z = 0f;

    // The offset names the sprite's corner; adding half the size moves it to the centre before the
    // PXRATIO and guiTOP/guiRIGHT conversion.
    temp_pos.x += sizeW / 2f;
    temp_pos.y += sizeH / 2f;

    temp_pos.x *= spriteManager.PXRATIO;
    temp_pos.y *= spriteManager.PXRATIO;

    temp_pos.y -= spriteManager.guiTOP;
    temp_pos.x -= spriteManager.guiRIGHT;

    obj_sprite.offset = temp_pos;
    obj_sprite.SetSizeXY(sizeW / 32f,sizeH/32.000f);


    return obj_sprite;
  }



  
  /// <summary>
  /// Offsets are divided by sdp here but sizes are used as given, so callers pass sizes that are
  /// already scaled.
  /// </summary>
  protected void SetSpriteOffset(Sprite sprite,float offX, float offY, float sizeW, float sizeH){

    offX/=sdp;
    offY/=sdp;

    sprite.offset.x = offX;
    sprite.offset.y = offY;
    sprite.offset.z = 0f;
    sprite.offset.x += sizeW / 2f;
    sprite.offset.y += sizeH / 2f;

    sprite.offset.x *= spriteManager.PXRATIO;
    sprite.offset.y *= spriteManager.PXRATIO;

    sprite.offset.y -= spriteManager.guiTOP;
    sprite.offset.x -= spriteManager.guiRIGHT;
    sprite.SetSizeXY(sizeW / 32f, sizeH / 32f);
  } 

  
  /// <summary>
  /// The sprite stays allocated; its UVs are shrunk to one texel at the texture origin.
  /// </summary>
  protected void HideSprite(Sprite sp){
    sp.RePositionUVs(spriteManager.PixelCoordToUVCoord(0,0), spriteManager.PixelSpaceToUVSpace(1,1));
    spriteManager.UpdateUV(sp);
  }



  public void ReDrawSprite(Sprite sp, float dispx, float dispy, float dispw, float disph, float UVx, float UVy, float UVw, float UVh){
    if (sp == null){
      return;
    }
    sp.RePositionUVs(spriteManager.PixelCoordToUVCoord((int)UVx,(int)(UVy+UVh)), spriteManager.PixelSpaceToUVSpace((int)UVw,(int)UVh));
    spriteManager.UpdateUV(sp);

    // Sizes are divided here because SetSpriteOffset does not scale them.
    SetSpriteOffset(sp, dispx, dispy, (dispw / sdp), (disph/sdp));
  }
  

  /// <summary>
  /// Converts texture px value to spriteManager px value
  /// </summary>

  public Rect fixSize(float x, float y, float w, float h) {
    return new Rect(x/sdp, y/sdp, w/sdp, h/sdp);
  }


  public IEnumerator Clean(){
    // kill reset sprite & prepare new sprite
    spriteManager.Kill();
    // Each yield lets the previous step take effect in a later frame before the component is
    // destroyed and recreated with matl.
    yield return true;
    Destroy(spriteManager);
    yield return true;
    spriteManager = gameObject.AddComponent("SpriteManager") as SpriteManager;
    spriteManager.setMaterial(matl);
  }

  public IEnumerator Refresh(){
    // kill reset sprite & prepare new sprite
    isActive = false;
    spriteManager.Kill();
    yield return true;
    Destroy(spriteManager);
    yield return true;
    spriteManager = gameObject.AddComponent("SpriteManager") as SpriteManager;
    spriteManager.setMaterial(matl);
    yield return true;
    
    yield return StartCoroutine(InitializeAll());
    isActive = true;
  }

  public virtual IEnumerator InitializeAll(){
    Init();


    yield return true;
  }


  protected void MenuAnimateStart(int i){
    menu_animate_ix = i;
    menu_animate_t = 0f;
    menu_animate_finished = false;
  }
  
  
  protected void MenuAnimateOpen(ref Rect r, ref Texture2D tex, float lowscale, float opentime){
    // Scales over the whole window from 0 to opentime.
    MenuAnimateOpen(ref r, ref tex, lowscale, opentime, 0f, opentime);
  }

  protected void MenuAnimateOpen(ref Rect r, ref Texture2D tex, float lowscale, float opentime, float start, float end){
    menu_animate_t += Time.deltaTime;
    anim_c = r.center;
    // With lowscale 0.5, start 0, end 0.2 and t = 0.1, the fraction is 0.5 and the scale is 0.75.
    anim_s = Vector2.one * Mathf.Lerp(lowscale, 1f, Mathf.Clamp01((menu_animate_t - start) / (end - start)));
    menu_animate_finished = menu_animate_t >= end;
  }

}
