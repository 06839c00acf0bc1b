/*
 * Provides one shared full-screen flash. Initialize runs once, stores the instance in inst and
 * builds a hidden sprite from the Speed texture. DoCritical then toggles that sprite's visibility
 * every frame for 2 seconds and hides it again at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CriticalUI : SpriteManagerBehaviour
{
	private Texture2D GUITex;
	public static CriticalUI inst; //-- クリティカルなUIシングルトン
	Shader shader;
	Sprite Speed;

	public void Initialize () {
        // Later instances skip setup, so only the first one becomes inst.
        if (inst == null) {
		targetWidth = 400.0f;
		
		base.Init();

		gameMain = GameObject.Find("control");
		if (gameMain == null) {
			gameMain = transform.parent.gameObject;
		}
		
		if( shader == null ){
			shader = Resources.Load("shaders/Sprite") as Shader;
		}
		Material mat = new Material(shader);
		
		GUITex = Resources.Load("GUIs/Battle/Speed") as Texture2D;
		mat.SetTexture("_MainTex", GUITex);
		spriteManager.setMaterial(mat);
		
		MakeSpeed();

        inst = this;
        }
	}
	
	public void MakeSpeed(){
		Speed = makeSprite(0, 0, 512, 784, 0, 0);
		SetSpriteOffset(Speed, 0, 0, targetWidth/sdp, targetHt/sdp);
		Speed.hidden = true;
	}
	
	public void DoCritical(){
		StartCoroutine(DoforSecs(2, "BlinkSpeed", null, "EndBlink"));
	}
	void EndBlink(){
		Speed.hidden = true;
	}
	IEnumerator BlinkSpeed(){
		while( true ){
			Speed.hidden = !Speed.hidden;
			yield return null;
		}
	}
	
	IEnumerator DoforSecs(float secs, string func, object val, string func2){
        // The coroutine is started and stopped by name, which lets StopCoroutine end the endless
        // blink loop after secs seconds. func2 is then invoked by message.
        StartCoroutine(func, val);
        
        yield return new WaitForSeconds(secs);
        
        StopCoroutine(func);
        if( func2 != null ){
			gameObject.SendMessage(func2);
		}
        
		yield break;
    }
}
