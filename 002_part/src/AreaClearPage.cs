/*
 * Shows the stage-clear screen: Start credits the stage-clear cheese once, loads the textures and
 * lays out every rect, then Update walks a START, OPEN_DOOR, DROP_FRUIT, END state machine in
 * which numFruit cheese pieces fall, bounce once and come to rest above a basket. draw reads the
 * same fruit arrays and counters that Update writes, and the number beside the label rises as each
 * piece first lands. Input is gathered every frame but reaches the close button only in END, and
 * its click goes back a page through TitleSceneCtrl.
 */
using System;
using UnityEngine;


public class AreaClearPage : BodyPage {
	private const float MESSAGE_DLG_WIDTH	= 547f;
	private const float MESSAGE_DLG_HEIGHT = 518f;
	float right_smoke_timer = 0.5f;
	float page_scale = 1f;
	float ani_time = 0.2f;
	float obj_scale = 1f;

	private enum PAGE_STATE {
		START,
		OPEN_DOOR,
		DROP_FRUIT,
		END,
	}
	private PAGE_STATE pstate;
	int hero_idx;
	float ani_timer;
	float angle;

	Texture2D base_bg;
	Texture2D hero_rotation_img;
	Texture2D miball;
	Texture2D mishadow;
	Texture2D miko;
	Texture2D basket;
	Texture2D getlabel;
	Texture2D shinkalabel;

	Texture2D message_dlg_bg;
	Texture2D[] numT;
	Texture2D first_clear;
	
	Rect dialogR;
	Rect fclearR;
	Rect shinkaR;
	Rect getR;
	Rect basketR;
	Rect koR;

	Rect[] numR;

	AniButton close_page_btn;
	
	public int numFruit = 5;
	Rect[] fruitShad;
	Rect[] fruitRect;
	float[] fruitY;
	float[] fruitRot;
	float[] fruitSpd;
	/// <summary>
	/// Per piece phase count: even values fall, odd values rise, and BOUND_MAX + 1 means the piece
	/// is at rest.
	/// </summary>
	int[] fruitDone;
	float[] fruitMin;
	float dropTime;
	/// <summary>
	/// fruitIx counts pieces at rest and ends the drop when it reaches numFruit; fruitShowIx counts
	/// first landings and is the number drawn.
	/// </summary>
	int fruitIx;
	int fruitShowIx;
	/// <summary>
	/// Landing line for the first fall, set in Start to ht - 330; F_MAX caps the falling speed per
	/// frame and F_ACC is added to the speed each frame.
	/// </summary>
	float F_MIN;
	float F_MAX = 20.0f;
	float F_ACC = 0.5f;
	/// <summary>
	/// With 2, each piece falls, bounces once and falls again before resting.
	/// </summary>
	int BOUND_MAX = 2;

	private void Start() {
		init();

		base_bg = Resources.Load( "GUIs/clear/clear_BG" ) as Texture2D;

		miko = Resources.Load( "GUIs/event/ko" ) as Texture2D;
		miball = Resources.Load( "GUIs/clear/cheese" ) as Texture2D;

		getlabel = Resources.Load( "GUIs/event/get" ) as Texture2D;
		shinkalabel = Resources.Load( "GUIs/clear/text_cheese" ) as Texture2D;

		message_dlg_bg = Resources.Load( "GUIs/title/backgrounds/buy_item_dialog_bg" ) as Texture2D;
		first_clear = Resources.Load( "GUIs/clear/text_clear" ) as Texture2D;
		basket = Resources.Load( "GUIs/clear/box" ) as Texture2D;

		numT = new Texture2D[10];
		for (int i =0; i < 10; i++)
			numT[i] = Resources.Load( "GUIs/title/numbers/" + i ) as Texture2D;

		numR = new Rect[2];

		isBusy = true;
		float dialog_w = 492.3f;
		float dialog_h = 310.80002f;

		dialogR = fixSize(wt/2f - dialog_w*0.5f, ht*0.5f - dialog_h*0.5f - 100f, dialog_w, dialog_h);

		float fclear_w = dialog_w;
		// Height keeps the texture's aspect ratio at the dialog width.
		float fclear_h = fclear_h = fclear_w * (float)first_clear.height/first_clear.width;
		fclearR = fixSize(wt/2f - fclear_w*0.5f, 110f, fclear_w, fclear_h);

		float basket_w = dialog_w;
		float basket_h = basket_h = fclear_w * (float)basket.height/basket.width;
		basketR = fixSize(wt/2f - basket_w*0.5f, ht - 350f, basket_w, basket_h);

		dialog_w = shinkalabel.width * 1.25f;
		dialog_h = shinkalabel.height * 1.25f;
		shinkaR = fixSize(wt/2f - dialog_w*0.5f, ht*0.5f - dialog_h*0.5f - 190f, dialog_w, dialog_h);

		dialog_w = getlabel.width * 1.25f;
		dialog_h = getlabel.height * 1.25f;
		getR = fixSize(wt/2f - dialog_w*0.5f + 100f, ht*0.5f - dialog_h*0.5f -100f, dialog_w, dialog_h);

		dialog_w = numT[0].width * 1.5f;
		dialog_h = numT[0].height * 1.5f;

		// The two digits sit three and two digit widths left of centre and koR one width left, so
		// they read as one two-digit count.
		numR[0] = fixSize(wt/2f - dialog_w*3f, ht*0.5f - dialog_h*0.5f -100f, dialog_w, dialog_h );
		numR[1] = fixSize(wt/2f - dialog_w*2f, ht*0.5f - dialog_h*0.5f -100f, dialog_w, dialog_h );
		koR = fixSize(wt/2f - dialog_w*1f, ht*0.5f - dialog_h*0.5f -100f, dialog_w, dialog_h );

		close_page_btn = new AniButton();

		// The button's y uses dialog_h, which at this point holds the scaled digit height.
		close_page_btn.init( TitleResCtrl.inst.ok_btn, 
		                    new Rect((wt-181)*0.5f, ht*0.5f - dialog_h*0.5f-20f, 181f, 73f), sdp );
		
		isLoading = false;
		F_MIN = ht - 330f;
		// add the cheese
		UserDataCtrl.addCheese(UserDataCtrl.stageClearCheese);
		return;
	}


	private void Update() {
		ani_timer += Time.deltaTime;
		angle += Time.deltaTime*110f;
		switch ( pstate ) {
		case PAGE_STATE.START:
				// The fruit arrays are built only on leaving START, so draw may touch them only
				// from OPEN_DOOR on.
				if ( ani_timer > ani_time ){
					pstate = PAGE_STATE.OPEN_DOOR;
					ani_timer = 0f;
					fruitRect = new Rect[numFruit];
					fruitShad = new Rect[numFruit];
					fruitY = new float[numFruit];
					fruitRot = new float[numFruit];
					fruitSpd = new float[numFruit];
					fruitDone = new int[numFruit];
					fruitMin = new float[numFruit];
					float fr = 70f;
					float seg = wt/numFruit;
					float segm = seg - fr;
					float shadW = 380f;
					// Drop columns are random within a 380-wide band centred on the screen and
					// shifted left by a third of the 70 piece size.
					float ax = wt*0.5f - shadW*0.5f - fr*1.0f/3f;
					float fx = UnityEngine.Random.Range(ax, ax + shadW);
					for ( int i = 0; i < numFruit ; ++i){
						// Each piece starts above the top edge: with wt of 640 and five pieces,
						// seg is 128, segm 58 and the start y -128.
						fruitY[i] = -(fr+segm);
						fruitRot[i] = 0f;
						fruitSpd[i] = 0f;
						fruitDone[i] = 0;
						fruitRect[i] = fixSize(fx, fruitY[i], fr, fr);
						fruitShad[i] = fixSize(fx, ht-300f, fr, fr);
						// Integer Random.Range excludes its max, so piece 0 rests at F_MIN plus 0
						// to 4 and piece 4 at F_MIN minus 8 to plus 4, giving an uneven pile.
						fruitMin[i] = F_MIN+UnityEngine.Random.Range(-i*2, 5);
						fx = UnityEngine.Random.Range(ax, ax + shadW);
					}
				}
				break;
		case PAGE_STATE.OPEN_DOOR:
				if ( ani_timer >= 0.2f ){
					ani_timer = 0f;
					pstate = PAGE_STATE.DROP_FRUIT;
					dropTime = 0f;
				}
				break;
		case PAGE_STATE.DROP_FRUIT:
				// END is reached only after every piece has hit its final floor.
				if ( fruitIx >= numFruit ) {
					pstate = PAGE_STATE.END;
				} else {
					dropTime += Time.deltaTime;
					for ( int i = 0; i < numFruit; ++i ){
						// Pieces are released 0.1 s apart: piece 3 starts once dropTime passes 0.3
						// s.
						if ( dropTime < i*0.1f ) 
							continue;

						if ( fruitDone[i] > BOUND_MAX ) continue;
						// The first fall lands on F_MIN; the fall after the bounce lands on the
						// piece's own fruitMin.
						float floor = fruitDone[i] < BOUND_MAX ? F_MIN : fruitMin[i];
						if ( fruitDone[i]%2 == 0 ){
							if ( fruitY[i] >= floor ) {
								if ( fruitDone[i] < BOUND_MAX ) {
									fruitDone[i]++;
									fruitY[i] = floor;
									fruitRect[i].y = fruitY[i]/sdp;
									// The bounce keeps 40 percent of the speed: a landing speed of
									// 20 becomes -8, which F_ACC brings back to zero in 16 frames.
									fruitSpd[i] = -fruitSpd[i]*0.4f;
									if ( fruitDone[i] == 1 ) 
										fruitShowIx++;
								} else {
									fruitDone[i] = BOUND_MAX + 1;
									fruitY[i] = floor;
									fruitRect[i].y = fruitY[i]/sdp;
									fruitIx++;
								}
							} else {
								fruitRot[i] += UnityEngine.Random.Range(1, 4);
								if ( fruitSpd[i] < F_MAX )
									fruitSpd[i] += F_ACC;
								// Speed is per frame, not scaled by deltaTime, so the drop's
								// duration follows the frame rate.
								fruitY[i] += fruitSpd[i];
								fruitRect[i].y = fruitY[i]/sdp;
							}
						} else {
							// The rise ends once F_ACC has brought the speed back to zero or
							// above, which starts the next falling phase.
							if ( fruitSpd[i] >= 0 ) {
								fruitDone[i]++;
							} else {
								fruitRot[i] += UnityEngine.Random.Range(3, 7);
								fruitSpd[i] += F_ACC;
								fruitY[i] += fruitSpd[i];
								fruitRect[i].y = fruitY[i]/sdp;
							}
						}
					}
				}
				break;
		case PAGE_STATE.END:
				close_page_btn.process(0f);
				if ( close_page_btn.isClick ){
					TitleSceneCtrl.inst.backPage();
					close_page_btn.isClick = false;
				}
				break;
		}	
		// Mobile builds forward every touch; elsewhere the left mouse button becomes Began, Moved
		// and Ended phases, so doTouchSelect sees one input model.
		if ( Application.platform == RuntimePlatform.IPhonePlayer ||
		    Application.platform == RuntimePlatform.Android ) {
			int tcnt = Input.touchCount;
			if ( tcnt > 0 ) {
				foreach (Touch tch in Input.touches) {
					Vector2 pos = tch.position;
					doTouchSelect(pos, tch.phase);
				}
			}
		} else {
			bool is_down = Input.GetMouseButtonDown(0);
			if ( Input.GetMouseButtonUp(0) ){
				Vector2 pos = Input.mousePosition;
				doTouchSelect(pos, TouchPhase.Ended);
			} else if ( Input.GetMouseButton(0) ){
				Vector2 pos = Input.mousePosition;
				doTouchSelect(pos, is_down ? TouchPhase.Began : TouchPhase.Moved );
			}
		}
	}

	void doTouchSelect( Vector2 touch, TouchPhase phase ) {
		if ( pstate == PAGE_STATE.END ){
			close_page_btn.doTouchSelect( touch, phase );
		}
	}

	private void OnDestroy() {

	}

	
	public override void draw( float alpha ) {
		GUI.color = Color.white;
		// The background is drawn opaque; everything after it fades with alpha.
		GUI.DrawTexture(fixSize(0f,0f, wt, ht-100f), base_bg);
		
		GUI.color = new Color(1, 1, 1, alpha );

		GUI.DrawTexture( fclearR, first_clear);
		GUI.DrawTexture( dialogR , message_dlg_bg );
		
		GUI.DrawTexture( shinkaR, shinkalabel );
		GUI.DrawTexture( getR, getlabel );
		GUI.DrawTexture( koR, miko );

		// Two-digit display: 5 draws 0 then 5, and 123 shows only 23.
		GUI.DrawTexture( numR[0], numT[(fruitShowIx/10)%10]);
		GUI.DrawTexture( numR[1], numT[fruitShowIx%10]);

		if ( pstate == PAGE_STATE.END ){
			close_page_btn.draw();
		}

		// Relies on enum order, so OPEN_DOOR, DROP_FRUIT and END all draw the pieces.
		if ( pstate >= PAGE_STATE.OPEN_DOOR ) {
			for ( int i = 0; i < numFruit; ++i ) {
				GUIUtility.RotateAroundPivot( fruitRot[i], fruitRect[i].center);
				GUI.DrawTexture( fruitRect[i], miball );
				// RotateAroundPivot multiplies into GUI.matrix, so it is reset after each piece to
				// keep rotations from stacking.
				GUI.matrix = Matrix4x4.identity;
			}
		}

		// Drawn last so the basket covers the resting pieces.
		GUI.DrawTexture( basketR, basket);
	}
}
