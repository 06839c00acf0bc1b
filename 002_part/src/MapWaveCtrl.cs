/*
 * Animates the object at map/worldmap_ocean. Every 0.25 s it steps the main texture through eight
 * loaded frames, and every frame it scrolls both the main and bump texture offsets.
 */
using UnityEngine;

public class MapWaveCtrl : MonoBehaviour {

	private Renderer rdr;
	private Texture[] tex_wave;
	private Texture[] tex_normWave;
	private float wave_timer;
	private int tex_idx;
	private float offsetX;
	private float offsetY;
	public float speedX = 2f;
	public float speedY = 2f;


	// Use this for initialization
	void Start () {
	    GameObject wave = GameObject.Find("map/worldmap_ocean");
	    rdr = wave.GetComponent<Renderer>();
	    tex_wave = new Texture[8];
		tex_normWave = new Texture[8];
		tex_wave[0] = Resources.Load("map/texture/water01") as Texture;
		tex_wave[1] = Resources.Load("map/texture/water02") as Texture;
		tex_wave[2] = Resources.Load("map/texture/water03") as Texture;
		tex_wave[3] = Resources.Load("map/texture/water04") as Texture;
		tex_wave[4] = Resources.Load("map/texture/water05") as Texture;
		tex_wave[5] = Resources.Load("map/texture/water06") as Texture;
		tex_wave[6] = Resources.Load("map/texture/water07") as Texture;
		tex_wave[7] = Resources.Load("map/texture/water08") as Texture;
		// tex_idx starts at 0 and changeWave increments it before use, so water02 is shown first
		// and water01 only after the first wrap.
		changeWave();
	}
	
	// Update is called once per frame
	void Update () {
		wave_timer += Time.deltaTime;
		// Frames change after more than 0.25 s, so all eight frames cycle in just over 2 s.
		if(wave_timer > 0.25f){
			changeWave();
			wave_timer = 0f;
		}
		
		offsetX += (Time.deltaTime * speedX);
		offsetY += (Time.deltaTime * speedY);
		rdr.material.SetTextureOffset ("_MainTex", new Vector2(offsetX, offsetY));
		// Offsets reset to 0 once they leave -1 to 1; at the default speed of 2, that happens
		// about every 0.5 s.
		if(offsetX < -1.0f || offsetX > 1.0f){
			offsetX = 0f;
		}
		if(offsetY < -1.0f || offsetY > 1.0f){
			offsetY = 0f;
		}
		
		rdr.material.SetTextureOffset ("_BumpMap", new Vector2(offsetX, offsetY));
		if(offsetX < -1.0f || offsetX > 1.0f){
			offsetX = 0f;
		}
		if(offsetY < -1.0f || offsetY > 1.0f){
			offsetY = 0f;
		}
	}
	
	private void changeWave(){
		tex_idx++;
		// Wraps to 0 after the last frame, index 7.
		if(tex_idx >= tex_wave.Length){
			tex_idx = 0;
		}
		rdr.material.mainTexture = tex_wave[tex_idx];
	}
}
