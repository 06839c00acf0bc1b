/*
 * Base for sprite-drawn GUI windows. A subclass calls InitSlide or InitSlide2, which hands the
 * sprite manager a material built from a shader and the window texture. The subclass then calls
 * Proc each frame, which runs its Processing and eases the six SlideX offsets toward 0. DoSlide or
 * DoAfterSlide throws every offset offscreen in a single step and starts the queued coroutine if
 * there is one. The offsets then ease back in on later frames.
 */
using UnityEngine;
using System.Collections;

public abstract class SlidingSpriteGUI : SpriteManagerBehaviour {
	/// <summary>
	/// Index 0 is the header offset, which goes to the left. Indices 1 to 5 go to the right.
	/// </summary>
	protected float[] SlideX = new float[6];
	
	private Texture2D GUITex; //ウィンドウのテクスチャ
	private Shader shader;  // マテリアル設定時に使うシェーダ
	private bool isFadingOut =false;
	protected float pulsateMul;
	private float pulsateTimer=0;
	public void InitSlide(string GUITexPath, string shaderPath){
		targetWidth 	= 400f;
		targetHt 		= 640f;
		Init();
		gameMain = GameObject.Find("control");
		// スプライト作成時に利用するシェーダへのパス
		if(shader == null){
			shader = Resources.Load(shaderPath) as Shader;
		}
		Material material = new Material(shader);
		GUITex = Resources.Load(GUITexPath) as Texture2D;
		material.SetTexture("_MainTex", GUITex);
		spriteManager.setMaterial(material);
		
	}
	/// <summary>
	/// Same as InitSlide, but it keeps the current target size and also starts InitializeAll.
	/// </summary>
	public void InitSlide2(string GUITexPath,string shaderPath){
		StartCoroutine(InitializeAll());
		Init();
		gameMain = GameObject.Find("control");
		// スプライト作成時に利用するシェーダへのパス
		if(shader == null){
			shader = Resources.Load(shaderPath) as Shader;
		}
		Material material = new Material(shader);
		GUITex = Resources.Load(GUITexPath) as Texture2D;
		material.SetTexture("_MainTex", GUITex);
		spriteManager.setMaterial(material);
	}
	
	
	protected abstract void Processing();
	System.Collections.IEnumerator DoFunc;
	public void DoAfterSlide(System.Collections.IEnumerator func){
		isFadingOut = true;
		DoFunc = func;
	}
	
	public void DoSlide(){
		isFadingOut = true;
	}
	
	public void Proc(){
		Processing();
		SlidingOperation();
	}
	
	private void SlidingOperation(){
		if(!isFadingOut){
			for(int i=1;i<SlideX.Length;i++){
				SlideX[i] = Mathf.Lerp(SlideX[i], 0, 0.1f);
			}
			SlideX[0] = Mathf.Lerp(SlideX[0],0, 0.1f);
		}else{
			for(int i=1;i<SlideX.Length;i++){
				// Example with targetWidth 400 and sdp 1: index 1 jumps to 4800 and index 5 to
				// 14400.
				SlideX[i] = targetWidth * 6 * (i+1) / sdp;
			}
			SlideX[0] = (-targetWidth * 6) / sdp;
			isFadingOut = false;
			if(DoFunc!=null){
				StartCoroutine(DoFunc);
			}
		}
		
		//ゆらゆらモード
		if(pulsateTimer>0.3){
			pulsateMul = -Time.deltaTime;
		}
		if(pulsateTimer<0){
			pulsateMul = Time.deltaTime;
		}
		pulsateTimer += pulsateMul;
	}
	
	public bool DoSpriteButton(Sprite spi, float offX, float offY, float sizeX, float sizeY){
		bool pushed = false;
		
		SetSpriteOffset(spi, offX, offY, sizeX, sizeY);
		
		// True on every frame the button is held inside the rect. mousePosition times sdp converts
		// screen pixels to target units, and its y is measured from the bottom.
		if(Input.GetMouseButton(0) &&
			Input.mousePosition.x* sdp >= offX && 
			Input.mousePosition.x* sdp <= offX + sizeX  &&
			Input.mousePosition.y* sdp >= offY &&
			Input.mousePosition.y* sdp <= offY + sizeY){
			pushed = true;
		}
		return pushed;
	}
	
	public bool TapSpriteButton(Sprite spi, float offX, float offY, float sizeX, float sizeY){
		bool pushed = false;
		
		SetSpriteOffset(spi, offX, offY, sizeX, sizeY);
		
		// GetMouseButtonDown makes this true only on the frame the press starts.
		if(Input.GetMouseButtonDown(0) &&
			Input.mousePosition.x* sdp >= offX && 
			Input.mousePosition.x* sdp <= offX + sizeX  &&
			Input.mousePosition.y* sdp >= offY &&
			Input.mousePosition.y* sdp <= offY + sizeY){
			pushed = true;
		}
		return pushed;
	}

	public bool ContainsTouch(Vector2 touch, float x, float y, float w, float h){
		// Points on the edges count as inside.
		if(touch.x<x || touch.x>x+w||touch.y<y||touch.y>y+h){
			return false;
		}
		return true;
	}
	
}
