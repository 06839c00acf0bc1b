/*
 * Shows an in-game pause overlay. OpenPause or OpenPauseToWeapon sets shared static flags and
 * spawns the menu prefab, whose Start loads the textures and registers the object as inst. Update
 * drives one timer through either a slide-in, after which it sets timeScale to 0, or a slide-out
 * that ends in ClosePause. OnGUI draws a dimmed backdrop and buttons offset by the slide. Resume
 * and closing the weapon shop restart the timer with gamePauseFlag false, while back-to-title goes
 * through a confirmation pop-up into Loading. The music and sound toggles write straight to
 * UserDataCtrl.
 */
using UnityEngine;

public class PauseMenu : SpriteManagerBehaviour {
	private Texture2D Black;
	private Texture2D PauseH;
	private Texture2D ResumeB;
	private Texture2D BackToTitle;
	private Texture2D MusOn;
	private Texture2D MusOff;
	private Texture2D SoundOn;
	private Texture2D SoundOff;
	private Texture2D popUp;
	private Texture2D YesB;
	private Texture2D NoB;
	private Texture2D item_btn_tex;
	
	private Rect ScreenRect;
	
	private float DyX;       //ウインドウが上からスライド
	private float balph;     //背景を黒くするために
	
	public static bool IsGamePause;
	private	AsyncOperation loader;
	
	public static bool isSound = false;
	public static bool isMusic = false;
	
	public static PauseMenu inst;
	
	//打ち消し時にFadeで戻すため
	private static bool gamePauseFlag;
	private bool isPopUp;
	/// <summary>
	/// Progress of the current slide, finished once it passes 1. It is static so OpenPause can
	/// reset it before the menu object exists.
	/// </summary>
	private static float timeval;
	static float timespeed = 2.0f;
	private bool isWeaponShop;
	//すでに宝箱から遷移していた場合の切り替えフラグ
	private static bool autoOpenWeapon;
	
	public Vector2 adjust;
	
	void Start(){
		ScreenRect = new Rect(0, 0, Screen.width, Screen.height);
		
		targetWidth = 400f;
		targetHt = 636f;
		
		StartCoroutine(InitializeAll());
		
		Black = Resources.Load("GUIs/black") as Texture2D;
		PauseH = Resources.Load("GUIs/Pause/Header") as Texture2D;
		ResumeB = Resources.Load("GUIs/Pause/Resume") as Texture2D;
		BackToTitle = Resources.Load("GUIs/Pause/BToTitle") as Texture2D;
		MusOn = Resources.Load("GUIs/Pause/MusOn") as Texture2D;
		MusOff = Resources.Load("GUIs/Pause/MusOff") as Texture2D;
		SoundOn = Resources.Load("GUIs/Pause/SoundOn") as Texture2D;
		SoundOff = Resources.Load("GUIs/Pause/SoundOff") as Texture2D;
		popUp = Resources.Load("GUIs/Pause/PopUp") as Texture2D;
		YesB = Resources.Load("GUIs/Pause/Yes") as Texture2D;
		NoB = Resources.Load("GUIs/Pause/No") as Texture2D;
		
		item_btn_tex = Resources.Load("GUIs/title/buttons/item_btn") as Texture2D;
		
		DyX = -1000;
		
		// Only the first live menu claims inst. ClosePause clears it, so each newly spawned menu
		// re-reads the audio flags.
		if(inst == null){
			inst = this;
			
			//サウンド切り替えは下のフラグで制御してる
			isMusic = UserDataCtrl.bgm_on;
			isSound = UserDataCtrl.sound_on;
		}
		
		isWeaponShop = false;
	}
	
	//Pauseメニュー表示
	public static void OpenPause(){
		// Resetting timeval with gamePauseFlag true makes Update play the slide-in from the start.
		// A menu that is already open is reused rather than duplicated.
		timeval = 0.0f;
		gamePauseFlag = true;
		IsGamePause = true;
		if(inst == null){
			Instantiate(GamePrefabController.Load("Prefabs/PauseMenu"));
		}
	}
	
	//Pauseメニュー表示
	public static void OpenPauseToWeapon(){
		timeval = 0.0f;
		gamePauseFlag = true;
		IsGamePause = true;
		if(inst == null){
			Instantiate(GamePrefabController.Load("Prefabs/PauseMenu"));
		}
		// Read by Update when the slide-in completes, which then opens the weapon shop on top of
		// the paused game.
		autoOpenWeapon = true;
	}
	
	//常に破壊する用に
	public static void ClosePause(){
		// Restores normal time before destroying, so every closing path leaves the game running.
		timeval = 0.0f;
		
		Time.timeScale = 1.0f;
		IsGamePause = false;
		if(inst != null){
			Destroy(inst.gameObject);
		}
		inst = null;
	}
	
	void Update(){
		// Uses the fixed step rather than deltaTime, because timeScale is 0 while paused and the
		// slide-out must still advance. With a fixed step of 0.02 this adds 0.06 per frame, so a
		// slide takes about 17 frames.
		timeval += Time.fixedDeltaTime * 3f;
		if(gamePauseFlag){
			// SmoothStep clamps the timer to 0..1. At 0.5 the window sits at -500 and the backdrop
			// alpha is 0.4.
			DyX = Mathf.SmoothStep(-1000, 0, timeval);
			balph = Mathf.SmoothStep(0, 0.8f, timeval);
			if(timeval > 1.0f){
				// Time freezes only after the slide-in has finished, so the game keeps running
				// under the opening animation.
				Time.timeScale = 0.0f;
				
				//宝箱から画面遷移してた場合はフラグがONになっているのでオープン！
				if(autoOpenWeapon){
					autoOpenWeapon = false;
					//武器屋起動
					GameWeaponShop.Create(gameObject, "ClosedWeaopnShop");
					isWeaponShop = true;
				}
			}
		}else{
			DyX = Mathf.SmoothStep(0.0f, -1000, timeval);
			balph = Mathf.SmoothStep(0.8f, 0, timeval);
			if(timeval > 1.0f){
				//破棄の巻
				ClosePause();
			}
		}
	}
	
	void OnGUI(){
		// While the shop is open the menu draws nothing. The shop hands control back through
		// ClosedWeaopnShop.
		if(isWeaponShop){
			return;
		}
		
		GUI.color = new Color(1, 1, 1, balph);
		GUI.DrawTexture(ScreenRect, Black);
		GUI.color = Color.white;
		GUI.DrawTexture(fixSize(0f, DyX + 77, 387, 39), PauseH);
		
		if(DoPicButton(fixSize (90,DyX + 134, 215, 71), ResumeB)){
			// Time resumes at once, while Update plays the slide-out and then calls ClosePause.
			timeval = 0.0f;
			gamePauseFlag = false;
			Time.timeScale = 1.0f;
			return;
		}
		
		float offsetY = 214;
		
		// On boss stages the item button is hidden and the title button moves up into its slot, at
		// 214 instead of 289.
		if(!UserDataCtrl.isBossStage){
			if(DoPicButton(fixSize (94,DyX + offsetY, 205, 62), item_btn_tex)){
				GameWeaponShop.Create(gameObject, "ClosedWeaopnShop");
				isWeaponShop = true;
			}
			offsetY += 75;
		}
		
		if(DoPicButton(fixSize (90,DyX + offsetY, 215, 67), BackToTitle)){
			isPopUp = true;
		}
		// The confirmation pop-up takes the place of the audio toggles.
		if(isPopUp){
			DoPopUp();
		}else{
			DoAudio();
		}
	}
	
	private void DoPopUp(){
		GUI.DrawTexture(fixSize(5f, DyX + 351, 391, 227), popUp);
		
		if(DoPicButton(fixSize(35f, 460f, 149, 62f), NoB)){
			isPopUp = false;
		}
		
		if(DoPicButton(fixSize (215, 460f, 149, 62f), YesB)){
			Loading();
		}
	}
	
	/// <summary>
	/// This method's name is the string passed to GameWeaponShop.Create in both places, so they
	/// must match. It refreshes the battle UI's item stock and then starts the slide-out, as resume
	/// does.
	/// </summary>
	public void ClosedWeaopnShop(){
		GameWeaponShop.Close();
		
		isWeaponShop = false;
		if(GameCtrl.inst.battleUI != null){
			GameCtrl.inst.battleUI.ResetItemStock();
		}
		
		timeval = 0.0f;
		gamePauseFlag = false;
		Time.timeScale = 1.0f;
	}
	
	private void DoAudio(){
		float offsetY = 380;
		
		// isMusic mirrors UserDataCtrl.bgm_on, and each button flips both so they stay in step.
		if(isMusic){
			if(DoPicButton(fixSize(109f, DyX+offsetY,74f,77f), MusOn)){
				isMusic = false;
				UserDataCtrl.bgm_on = false;
			}
		}else{
			if(DoPicButton(fixSize(109f, DyX+offsetY,74f,77f), MusOff)){
				isMusic = true;
				UserDataCtrl.bgm_on = true;
			}
		}
		
		if(isSound){
			if(DoPicButton(fixSize(217f, DyX+offsetY,74f,77f), SoundOn)){
				isSound = false;
				UserDataCtrl.sound_on = false;
			}
		}else{
			if(DoPicButton(fixSize(217f, DyX+offsetY,74f,77f), SoundOff)){
				isSound = true;
				UserDataCtrl.sound_on = true;
			}
		}
	}
	
	void Loading () {
		Time.timeScale = 1.0f;
		
		// Destroy takes effect at the end of the frame, so the rest of this method still runs.
		ClosePause();
		
		//タイトルからのスタートではないので2にして抜ける
		if(UserDataCtrl.game_event == null){
			PlayerPrefs.SetInt("MAP_EVENT", 2);
		}
		
		ServerControl.DisplayLoading(true);
		Application.LoadLevel ("Title");
	}
	
	/// <summary>
	/// Draws the texture, then an invisible button over the same rect that reports the click.
	/// </summary>
	private bool DoPicButton(Rect rec, Texture tex){
		GUI.DrawTexture(rec, tex);
		if(GUI.Button(rec, GUIContent.none, GUIStyle.none)){
			return true;
		}
		return false;
	}
}
