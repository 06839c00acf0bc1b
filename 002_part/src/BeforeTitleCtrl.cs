/*
 * Runs the screens shown before the title as a state machine that keeps one page component at a
 * time on this object. changePage starts FADEOUT, which leads to INIT, where the old page is
 * destroyed and the next one is added. LOADING then waits for the page, FADEIN brings it up, and
 * IDLE accepts input. CLOSE fades to black and loads the next scene. The back list gives each page
 * index its Escape target.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeforeTitleCtrl : SpriteManagerBehaviour {
    private BodyPage2 body;
    private Texture2D black_bg;
    public Texture2D[] number_tex;
    private Rect scene_rect;
    private float alpha, scene_alpha = 1f;
    private BF_PAGE_INDEX nextPage;
    public PAGE_STATE state;
    /// <summary>
    /// Indexed by (int)BF_PAGE_INDEX and filled in Start with seven entries, for indexes 0 to 6; a
    /// NONE entry makes Escape ask to quit the app instead of going back.
    /// </summary>
    private List<BF_PAGE_INDEX> back = new List<BF_PAGE_INDEX>();
    private bool fadeDone;
    private bool isBusy;    // 処理中か
    public bool isDialog;
    public soundbank sbank;
    public soundbgm sbgm;
    public static BeforeTitleCtrl inst;
    /// <summary>
    /// Being static, it keeps its value after this object is destroyed; removeOldPage reads it
    /// before initNewPage overwrites it.
    /// </summary>
    static public BF_PAGE_INDEX currentPage= BF_PAGE_INDEX.START;
    private bool pageChanging = false;
    private bool isFirstAppear = true;

//-------------------------------------------------------

	void OnDestroy(){
		// Clears the static instance so nothing reaches a destroyed controller through inst.
		inst = null;
		
		// Clean up any unused assets
        Resources.UnloadUnusedAssets();
    }

    void Start () {
		Application.targetFrameRate = -1;
        ServerControl.curScene = SCENE_TYPE.TOP;
        pageChanging = false;

        if(iPhoneSettings.generation == iPhoneGeneration.iPhone3GS ||
           iPhoneSettings.generation == iPhoneGeneration.iPodTouch4Gen ||
           iPhoneSettings.generation == iPhoneGeneration.iPhone4 ||
		   iPhoneSettings.generation == iPhoneGeneration.iPad1Gen){
            // On the four listed device generations, quality level index 0 is forced and expensive
            // changes are applied.
            QualitySettings.SetQualityLevel(0, true);
        }

		// baseで定義されてる部分
		targetWidth = 640;
		targetHt    = 960;
        
        // The target size is set first because StartCoroutine runs InitializeAll up to its first
        // yield right away.
        base.StartCoroutine(InitializeAll());

        black_bg = Resources.Load ("GUIs/Black") as Texture2D;
        // Twelve textures, loaded from files named 0 to 11.
        number_tex = new Texture2D[12];
        for(int i=0; i < number_tex.Length; i++){
        	number_tex[i] = Resources.Load ("GUIs/title/numbers/" + i) as Texture2D;
        }
        
        scene_rect = base.fixSize(0, 0, wt, ht); // 画面サイズ

        // For example, back[0] is NONE, so the page at index 0 has no back target, and the pages
        // at 1 and 2 go back to START.
        back.Add( BF_PAGE_INDEX.NONE);
        back.Add( BF_PAGE_INDEX.START);
        back.Add( BF_PAGE_INDEX.START);
        back.Add( BF_PAGE_INDEX.ITEM_CODE);
        back.Add( BF_PAGE_INDEX.ITEM_CODE);
        back.Add( BF_PAGE_INDEX.ITEM_CODE);
        back.Add( BF_PAGE_INDEX.INPUT_CODE);

        sbank.LoadClips(22, "title");
        sbgm.Init("bgm05");
        inst = this;
        
        isFirstAppear = true;
        ServerControl.DisplayLoading(false);
        PlayerPrefs.DeleteKey("MAP_EVENT");
    }

    //=======================================

    /**
     * 毎フレーム呼ばれる
     */
    void Update (){
    	csound.Prepare();	// ボイス
   		if(state == PAGE_STATE.IDLE && Input.GetKeyDown(KeyCode.Escape) == true){
   			// When the target is NONE, the exit prompt appears even while the page is busy;
   			// otherwise the page's isBusy blocks going back.
   			if(back[(int)currentPage] != BF_PAGE_INDEX.NONE){
   				if(body == null || !body.isBusy){
   					backPage();
   				}
   			} else {
   				NativeAPI.ConfirmExit();
   			}
   		}
   		
        switch(state){
        case PAGE_STATE.INIT:
        	isBusy = true;
        	// The order matters: removeOldPage picks the component to destroy from currentPage,
        	// and initNewPage then replaces currentPage.
        	removeOldPage();
            initNewPage(); // 初期化
            // body stays null for a page index without a case; that skips LOADING, which reads
            // body.isLoading.
            state = (body == null ? PAGE_STATE.FADEIN : PAGE_STATE.LOADING);
            break;
        case PAGE_STATE.LOADING:
            isBusy = true; // ロード中はクリックできなくする
            if(!body.isLoading){
            	csound.SeReq(13);
                state = PAGE_STATE.FADEIN;
                alpha = 0f;
                // Starting at 0.99 lets the next FADEIN frame reach 1, which also clears the black
                // overlay, so the first page appears almost at once.
                if(isFirstAppear){
                	isFirstAppear = false;
                	alpha = 0.99f;
                }
            }
            break;
        case PAGE_STATE.FADEIN:
            if(alpha < 1f) {
                // At 2 per second, alpha goes from 0 to 1 in 0.5 s, about 30 frames at 60 fps.
                alpha += Time.deltaTime * 2;
                if(alpha >= 1.0f){
                    alpha = 1.0f;
                    // Reaching full alpha clears the black overlay at once, even if its
                    // 1-per-second fade below is unfinished.
                    scene_alpha = 0.0f;
                    fadeDone = true;
                }
            }

			// kuroフェード
			if(scene_alpha > 0.0f) {
				scene_alpha -= Time.deltaTime;
				if(scene_alpha <= 0.0f){
					scene_alpha = 0.0f;
				}
			}
			
			if(body != null){
	            body.fadeIn();
	        }
        	// IDLE needs both this fade and the page's own fade to be done.
        	if(fadeDone) {
        		if(body == null || body.fadeDone){
	            	state = PAGE_STATE.IDLE;
	            	isBusy = false;
			    }
			}
			break;
        case PAGE_STATE.FADEOUT:
            // changePage set alpha to 1, so this takes 0.5 s; fadeDone turning false marks the
            // end.
            if(alpha > 0) {
                alpha -= Time.deltaTime * 2;
                if(alpha <= 0.0f){
                    alpha = 0.0f;
                    fadeDone = false;
                }
            }
			if(body != null){
	            body.fadeOut();
	        }
        	if(!fadeDone) {
        		// Once both fades are out, INIT swaps in nextPage.
        		if(body == null || !body.fadeDone){
	                state = PAGE_STATE.INIT;
			    }
			}
            break;

       	case PAGE_STATE.CLOSE:
       		// The black overlay fades in at 1 per second; the scene load waits until it is fully
       		// opaque.
       		scene_alpha += Time.deltaTime * 1.0f;
       		if(scene_alpha >= 1.0f) {
       			scene_alpha = 1.0f;
       			// pageChanging makes the load happen once; while isDialog is true, the screen
       			// stays black and waits.
       			if(!pageChanging && !isDialog){
       				pageChanging = true;
       				ServerControl.DisplayLoading(true);
                    // With tutorialPhase 0, the player is placed in Japan/Kyoto at stage 0, the
                    // phase moves to 1, and Story loads; any other phase loads Title.
                    if(UserDataCtrl.tutorialPhase == 0){
                        UserDataCtrl.current_area = "Japan";
                        UserDataCtrl.current_area_no = 0;
                        UserDataCtrl.current_subarea_no = 0;
                        UserDataCtrl.current_subarea = "Kyoto";
                        UserDataCtrl.current_stage = 0;
                        PlayerPrefs.SetString("SVAR_gotopage", "game");
                        UserDataCtrl.updateTutorialPhase(1);
                        Application.LoadLevel("Story");
                    } else {
						Application.LoadLevel("Title");
                    }
       			}
			}
			break;
		}
    }

	void OnGUI(){
        if(body != null){
            // The page is drawn first so the black overlay below paints over it.
            body.draw(alpha);
        }

		if(scene_alpha > 0.0f) {
            GUI.color = new Color(1, 1, 1, scene_alpha);
            GUI.DrawTexture (scene_rect, black_bg);
        }
    }

	// ボタン処理
    bool doPicButton (Rect rec, Texture2D tex) {
        GUI.DrawTexture (rec, tex);
        // Because of the short-circuit, GUI.Button is not called outside IDLE, so clicks are
        // ignored while fading or loading; the texture is still drawn.
        return state == PAGE_STATE.IDLE && GUI.Button (rec, GUIContent.none, GUIStyle.none);
    }
	
	public void backPage(){
		// currentPage must be below back.Count (7), or the list indexer throws.
		changePage(back[(int)currentPage]);
	}
	
	// ページ変更
    public void changePage(BF_PAGE_INDEX pidx){
        nextPage = pidx;
        // Setting alpha to 1 makes FADEOUT always start fully visible; sound 0 is requested at
        // once.
        state = PAGE_STATE.FADEOUT;
        alpha = 1;

		csound.SeReq(0);
    }

    // 初期化
    private void initNewPage(){
        // Any index without a case leaves body null, which INIT handles.
        currentPage = nextPage;
        body = null;
        switch(currentPage){
        case BF_PAGE_INDEX.START:
            body = gameObject.AddComponent<StartPage>();
            break;
        case BF_PAGE_INDEX.ITEM_CODE:
            body = gameObject.AddComponent<ItemCodePage>();
            break;
        case BF_PAGE_INDEX.SNS:
            body = gameObject.AddComponent<SNSPage>();
            break;
        case BF_PAGE_INDEX.MY_CODE:
            body = gameObject.AddComponent<MyCodePage>();
            break;
        case BF_PAGE_INDEX.INPUT_CODE:
            body = gameObject.AddComponent<InputCodePage>();
            break;
        case BF_PAGE_INDEX.PRESENT:
            body = gameObject.AddComponent<PresentPage>();
            break;
        case BF_PAGE_INDEX.INPUT_RESULT:
            body = gameObject.AddComponent<InputResultPage>();
            break;
        }
    }

    // 古いページを削除
    private void removeOldPage(){
        switch(currentPage){
        case BF_PAGE_INDEX.START:
            Destroy(gameObject.GetComponent<StartPage>());
            break;
        case BF_PAGE_INDEX.ITEM_CODE:
            Destroy(gameObject.GetComponent<ItemCodePage>());
            break;
        case BF_PAGE_INDEX.SNS:
            Destroy(gameObject.GetComponent<SNSPage>());
            break;
        case BF_PAGE_INDEX.MY_CODE:
            Destroy(gameObject.GetComponent<MyCodePage>());
            break;
        case BF_PAGE_INDEX.INPUT_CODE:
            Destroy(gameObject.GetComponent<InputCodePage>());
            break;
        case BF_PAGE_INDEX.PRESENT:
            Destroy(gameObject.GetComponent<PresentPage>());
            break;
        case BF_PAGE_INDEX.INPUT_RESULT:
            Destroy(gameObject.GetComponent<InputResultPage>());
            break;
        }
    }
    
    //------------------------------

	public void setBackPage(BF_PAGE_INDEX src, BF_PAGE_INDEX dest){
		// Replaces the Escape target of src at runtime; src must be below 7.
		back[(int)src] = dest;
	}

    public float getWT(){
		return wt;
	}
	
	public float getHT(){
		return ht;
	}
}
