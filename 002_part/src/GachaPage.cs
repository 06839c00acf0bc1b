/*
 * Runs a gacha screen drawn with immediate-mode GUI: page phase 0 picks a single or multiple draw,
 * and page phases 1 and 2 each step GachaPhase through hole selection, a timed reveal and a result
 * screen. OnGUI redraws everything from shared state (SelectedHole, BGX, SilY, Timer,
 * isConFirmWin), so a button press only changes that state and the next pass draws the new step.
 * resetHoles must run whenever a draw type is chosen, because the reveal timeline counts from the
 * Timer it zeroes.
 */
using UnityEngine;

public class GachaPage : SlidingPages {
    private Texture2D TypeWin, TypeSin, TypeMul;
    private Texture2D BG,ArrowL,ArrowR,Hole,sillouets;
    private Texture2D Cheese, Cake, OK, ConfirmWin;
    private Texture2D Eyes, Tada, SilBig, Get, GetMouse1, OK2, MulEyes, MulSils, MousePack, Wink;
    private Texture2D[] Header;
    /// <summary>
    /// Scroll targets for the three holes, 640 apart so hole i is centred when BGX equals BGXs[i];
    /// SelectedHole indexes this and stays within 0 to 2 because the arrows are offered only inside
    /// that range.
    /// </summary>
    private float[] BGXs;
    /// <summary>
    /// BGX is the current horizontal scroll, eased toward BGXs[SelectedHole]; SilY is the
    /// silhouette's vertical position, starting at 960, the full design height, and rising toward
    /// 159.
    /// </summary>
    private float BGX,SilY;
    private int SelectedHole = 1;
    private bool isConFirmWin = false;
    /// <summary>
    /// 0 is hole selection, 1 the timed reveal and 2 the result screen; it only counts upward, and
    /// resetHoles is what returns it to 0.
    /// </summary>
    private int GachaPhase = 0;
    /// <summary>
    /// Per-eye placement for the multiple draw, filled when that draw is confirmed; the reveal step
    /// of page phase 2 reads them, so it relies on that confirm having run first.
    /// </summary>
    private Vector2[] ranPos;
    private float[] ranRot;
    private float[] ranScale;
    private int mulEyesCount = 12;

    /// <summary>
    /// Loads each texture once, then calls resetHoles; BGX starts at 640, the middle hole, matching
    /// the SelectedHole of 1 that resetHoles sets.
    /// </summary>
    public override void InitPage () {
        Header = new Texture2D[3];
        print("GACHA!");
        Header[0] = Resources.Load("GUIs/Gacha/Header") as Texture2D;
        Header[1] = Resources.Load("GUIs/Gacha/Header1") as Texture2D;
        Header[2] = Resources.Load("GUIs/Gacha/Header2") as Texture2D;
        TypeWin = Resources.Load("GUIs/Gacha/TypeWin") as Texture2D;
        TypeSin = Resources.Load("GUIs/Gacha/TypeSin") as Texture2D;
        TypeMul = Resources.Load("GUIs/Gacha/TypeMul") as Texture2D;
        BGXs = new float[]{ 0, 640, 640*2 };
        sillouets = Resources.Load("GUIs/Gacha/Silouetts") as Texture2D;
        BGX = 640;
        SilY = 960;
        BG = Resources.Load("GUIs/Gacha/BG") as Texture2D;
        ArrowL = Resources.Load("GUIs/Gacha/ArrowL") as Texture2D;
        ArrowR = Resources.Load("GUIs/Gacha/ArrowR") as Texture2D;
        Hole = Resources.Load("GUIs/Gacha/Hole") as Texture2D;
        Cheese = Resources.Load("GUIs/Gacha/cheese") as Texture2D;
        Cake = Resources.Load("GUIs/Gacha/cake") as Texture2D;
        OK = Resources.Load("GUIs/Gacha/OK") as Texture2D;
        ConfirmWin = Resources.Load("GUIs/Gacha/ConfirmWin") as Texture2D;
        Eyes = Resources.Load("GUIs/Gacha/Eyes") as Texture2D;
        MulEyes = Resources.Load("GUIs/Gacha/MulEyes") as Texture2D;
        Tada = Resources.Load("GUIs/Gacha/Tada") as Texture2D;
        SilBig = Resources.Load("GUIs/Gacha/SilBig") as Texture2D;
        MulSils = Resources.Load("GUIs/Gacha/MulSil") as Texture2D;
        Get = Resources.Load("GUIs/Gacha/Get") as Texture2D;
        GetMouse1 = Resources.Load("GUIs/Gacha/Get_Mouse1") as Texture2D;
        MousePack = Resources.Load("GUIs/Gacha/MousePack") as Texture2D;
        OK2 = Resources.Load("GUIs/Gacha/OK2") as Texture2D;
        Wink = Resources.Load("GUIs/Gacha/Wink") as Texture2D;
        resetHoles();
    }

    public override void Destroying() {
        print("GACHA! DESTROYED!");
        TitleCtrl.IsNav = -1;        
        TitleCtrl.DoSlide(TitleCtrl.ReturnMenuID); 
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Returns the draw flow to its start: middle hole, silhouette at 960, selection step, confirm
    /// window closed and Timer at zero so the reveal timeline starts fresh.
    /// </summary>
    private void resetHoles() {
        SelectedHole = 1;
        SilY = 960;
        GachaPhase = 0;
        isConFirmWin = false;
        Timer = 0;
    }

    /// <summary>
    /// Later draw calls cover earlier ones, so backgrounds come first and the header and back
    /// button are drawn after each phase's content to stay on top.
    /// </summary>
    private void OnGUI(){
        switch (PhaseID) {
            case 0:
                GUI.DrawTexture(fixSize(mainX[0]+101, 337, 419, 398), TypeWin);
                if (DoPicButton(fixSize(mainX[0]+167, 456, 277, 79), TypeSin)) { // Single
                    ChangePhase(1);
                    resetHoles();
                }
                if (DoPicButton(fixSize(mainX[0]+167, 576, 277, 79), TypeMul)) { // Multiple
                    ChangePhase(2);
                    resetHoles();
                }
                GUI.DrawTexture(fixSize(HeaderX,0,640,90), Header[PhaseID]);
                if (DoPicButton(fixSize(HeaderX+25,13,105,64),BackB)) {
                    ChangePhase(-1);
                } 
                break;
            case 1:
                switch (GachaPhase) {
                    case 0: // Selection
                            // Each pass closes a Time.deltaTime share of the remaining gap: from
                            // 960 toward 159 with deltaTime 0.02 the first step moves about 16
                            // units, and later steps shrink with the gap.
                            SilY = Mathf.Lerp (SilY, 159, Time.deltaTime);
                            BGX = Mathf.Lerp (BGX, BGXs[SelectedHole], Time.deltaTime*3);
                            GUI.DrawTexture (fixSize (mainX [0] - BGX + 84, 102, 496, 452), Hole);
                            GUI.DrawTexture (fixSize (mainX [0] - BGX + 710, 120, 496, 452), Hole);
                            GUI.DrawTexture (fixSize (mainX [0] - BGX + 1354, 116, 496, 452), Hole);
                            // The x uses the target BGXs value, not the easing BGX, and since
                            // BGXs[i] is 640*i the terms cancel: for hole 2 it is -1280 + 83 +
                            // 1280 = 83, so the silhouette holds still while the holes scroll.
                            GUI.DrawTexture (fixSize (mainX [0] - BGXs[SelectedHole] + 83 + 640*SelectedHole, SilY, 475, 401), sillouets);
                            // Drawn after the holes and silhouette, so this 1920-wide strip of
                            // three 640-wide pages overlays them.
                            GUI.DrawTexture(fixSize(mainX[0]-BGX,0,1920,960), BG);
                            if (SelectedHole>0 && DoPicButton(fixSize(mainX[0]+8,429,71,104), ArrowL)) {
                                SelectedHole--;
                                // Putting SilY back to 960 makes the silhouette rise again for the
                                // newly chosen hole.
                                SilY = 960;
                            } 
                            if (SelectedHole<2 && DoPicButton(fixSize(mainX[0]+559,429,71,104), ArrowR)) {
                                SelectedHole++;
                                SilY = 960;
                            } 
                            DrawPulsating(fixSize(mainX[0]+64,435,511,385), Cheese, 0.2f);
                            if (!isConFirmWin) {
                                if (DoPicButton(fixSize(mainX[0]+190,795,315,106), OK)) {
                                    isConFirmWin = true;
                                }
                            } else {
                                GUI.color = Color.black;
                                GUI.DrawTexture(ScreenRect,black);
                                GUI.color = Color.white;
                                GUI.DrawTexture(fixSize(85,278,473,349),ConfirmWin);
                                // Invisible buttons laid over the ConfirmWin art: the left one
                                // closes the window, the right one closes it and starts the
                                // reveal.
                                if (GUI.Button(fixSize(138,483,169,63),GUIContent.none)) {
                                    isConFirmWin = false;
                                }
                                if (GUI.Button(fixSize(331,483,169,63),GUIContent.none)) {
                                    isConFirmWin = false;
                                    GachaPhase++;
                                }
                            }             
                        break;
                    case 1: // Generating
                            // Timeline in seconds: eyes grow from 0.5 to 5, the result art flashes
                            // from 5 to 9, white fades in from 8.5, and past 9 the step moves to
                            // the result screen.
                            Timer+=Time.deltaTime;
                            GUI.DrawTexture (fixSize (84, 102, 496, 452), Hole);
                            GUI.DrawTexture(fixSize(mainX[0]-BGX,0,1920,960), BG);
                            if (Timer>0.5 && Timer<=5) {
                                // Progress maps 0.5 to 5 seconds onto 0 to 1; at 2.75 seconds it
                                // is 2.25/4.5 = 0.5, the point where DrawEyes switches branches.
                                DrawEyes(new Vector2(178,265), 1, 0, (float)((Timer-0.5)/4.5));
                            } else if (Timer>5 && Timer<=9) {
                                if (Timer>5 && Timer<5.5 || Timer>6 && Timer<7 || Timer>7.5 && Timer<=9) {
                                    GUI.DrawTexture(ScreenRect, Tada);
                                    GUI.DrawTexture(ScreenRect, SilBig);
                                }
                            } else if (Timer>9) {
                                GachaPhase++;
                            }
                            GUI.DrawTexture(fixSize(64,435,511,385), Cheese);
                            // White overlay opacity is (Timer-8.5)/0.5, so 0.5 at 8.75 seconds and
                            // full at 9, when GachaPhase moves on.
                            if (Timer>8.5) {
                                Color c = new Color(1,1,1,(float)(Timer-8.5)/0.5f);
                                GUI.color = c;
                                GUI.DrawTexture(ScreenRect,white);
                                GUI.color = Color.white;
                            }
                        break;
                    case 2: // Get
                            GUI.DrawTexture (ScreenRect, Get);
                            GUI.DrawTexture (ScreenRect, GetMouse1);
                            if (DoPicButton(fixSize(193,760,214,85),OK2)) {
                                Remove();
                            }
                        break;
                }
                // Back returns to page phase 0 from any step without calling resetHoles; the reset
                // happens when a draw type is picked again.
                GUI.DrawTexture(fixSize(HeaderX,0,640,90), Header[PhaseID]);
                if (DoPicButton(fixSize(HeaderX+25,13,105,64),BackB)) {
                    ChangePhase(0);
                }
                break;
            case 2:
                switch (GachaPhase) {
                    case 0: // Selection
                            SilY = Mathf.Lerp (SilY, 159, Time.deltaTime);
                            BGX = Mathf.Lerp (BGX, BGXs[SelectedHole], Time.deltaTime*3);
                            GUI.DrawTexture (fixSize (mainX [0] - BGX + 84, 102, 496, 452), Hole);
                            GUI.DrawTexture (fixSize (mainX [0] - BGX + 710, 120, 496, 452), Hole);
                            GUI.DrawTexture (fixSize (mainX [0] - BGX + 1354, 116, 496, 452), Hole);
                            GUI.DrawTexture (fixSize (mainX [0] - BGXs[SelectedHole] + 83 + 640*SelectedHole, SilY, 475, 401), sillouets);
                            GUI.DrawTexture(fixSize(mainX[0]-BGX,0,1920,960), BG);
                            if (SelectedHole>0 && DoPicButton(fixSize(mainX[0]+8,429,71,104), ArrowL)) {
                                SelectedHole--;
                                SilY = 960;
                            } 
                            if (SelectedHole<2 && DoPicButton(fixSize(mainX[0]+559,429,71,104), ArrowR)) {
                                SelectedHole++;
                                SilY = 960;
                            } 
                            DrawPulsating(fixSize(mainX[0]+19,337,585,495), Cake, -0.2f);
                            if (!isConFirmWin) {
                                if (DoPicButton(fixSize(mainX[0]+190,795,315,106), OK)) {
                                    isConFirmWin = true;
                                }
                            } else {
                                GUI.color = Color.black;
                                GUI.DrawTexture(ScreenRect,black);
                                GUI.color = Color.white;
                                GUI.DrawTexture(fixSize(85,278,473,349),ConfirmWin);
                                if (GUI.Button(fixSize(138,483,169,63),GUIContent.none)) {
                                    isConFirmWin = false;
                                }
                                if (GUI.Button(fixSize(331,483,169,63),GUIContent.none)) {
                                    isConFirmWin = false;
                                    GachaPhase++;
                                    // Placements are rolled anew on each confirm of a multiple
                                    // draw.
                                    ranPos = new Vector2[mulEyesCount];
                                    ranRot = new float[mulEyesCount];
                                    ranScale = new float[mulEyesCount];
                                    for (int i=0; i<mulEyesCount; i++) {
                                        // The integer overloads of Random.Range exclude the upper
                                        // bound, so x is 186 to 411, y 200 to 379 and the angle
                                        // -45 to 224 degrees; the float scale includes both ends,
                                        // 0.1 to 0.5.
                                        ranPos[i] = new Vector2(Random.Range(186,412),Random.Range(200,380));
                                        ranRot[i] = Random.Range(-45,225);
                                        ranScale[i] = Random.Range(0.1f,0.5f);
                                    }
                                }
                            }             
                        break;
                    case 1: // Generating
                            Timer+=Time.deltaTime;
                            GUI.DrawTexture (fixSize (84, 102, 496, 452), Hole);
                            GUI.DrawTexture(fixSize(mainX[0]-BGX,0,1920,960), BG);
                        if (Timer>0.5 && Timer<=5) {
                            // Stored angles are in degrees; they are converted to radians here and
                            // DrawEyes turns them back into degrees with Rad2Deg before rotating.
                            for (int i=0; i<mulEyesCount; i++) DrawEyes(ranPos[i], ranScale[i], Mathf.PI/180*ranRot[i], (float)((Timer-0.5)/4.5)); }
                       else if (Timer>5 && Timer<=10) {
                            // Same flashing as the single draw, but the last window runs from 8 to
                            // 10 and the step advances after 10 seconds instead of 9.
                            if (Timer>5 && Timer<5.5 || Timer>6 && Timer<7 || Timer>8 && Timer <=10) {
                                    GUI.DrawTexture(ScreenRect, Tada);
                                    GUI.DrawTexture(ScreenRect, MulSils);
                                }
                            } else if (Timer>10) {
                                GachaPhase++;
                            }
                            GUI.DrawTexture(fixSize(19,337,585,495), Cake);
                            if (Timer>9.5) {
                                // White fades in over the last half second, as in a single
                                // draw: full at 10, just as GachaPhase advances.
                                Color c = new Color(1,1,1,(float)(Timer-9.5)/0.5f);
                                GUI.color = c;
                                GUI.DrawTexture(ScreenRect,white);
                                GUI.color = Color.white;
                            }
                            break;
                    case 2: // Get
                            GUI.DrawTexture (ScreenRect, Get);
                            GUI.DrawTexture (ScreenRect, MousePack);
                            if (DoPicButton(fixSize(193,760,214,85),OK2)) {
                                Remove();
                            }
                            break;
                }
                GUI.DrawTexture(fixSize(HeaderX,0,640,90), Header[PhaseID]);
                if (DoPicButton(fixSize(HeaderX+25,13,105,64),BackB)) {
                    ChangePhase(0);
                }
                break;
        }
    }
    

    /// <summary>
    /// Draws one pair of eyes rotated around its own centre; up to progress 0.5 it grows them by
    /// scaling the GUI matrix, after that it draws them unscaled together with Wink. Each matrix
    /// change is undone in reverse order so later GUI draws are unaffected.
    /// </summary>
    private void DrawEyes (Vector2 pos, float scale, float rotation, float progress) {
        Rect r = fixSize(pos.x, pos.y, 289 * scale, 128 * scale);
        GUIUtility.RotateAroundPivot (rotation * Mathf.Rad2Deg, r.center);
        if (progress <= 0.5f) {
            // s rises with progress: with scale 1, progress 0.25 gives s = 0.5 and progress 0.5
            // gives 1, meeting the unscaled drawing of the other branch. Both callers pass
            // progress above 0 and scale above 0, so 1/s stays finite.
            float s = progress*2*scale;
            GUIUtility.ScaleAroundPivot(new Vector2(s,s),r.center);
            DrawPulsating (r,Eyes,0.3f);
            GUIUtility.ScaleAroundPivot (new Vector2(1/s,1/s), r.center);
        } else {
            DrawPulsating (fixSize(pos.x, pos.y, 289 * scale, 128 * scale),Eyes,0.3f);
            DrawWithRotation (fixSize(pos.x-92, pos.y-60, 134 * scale, 128 * scale),Wink,Time.frameCount);
        }
        GUIUtility.RotateAroundPivot(-rotation * Mathf.Rad2Deg, r.center);
    }



}
