/*
 * Draws a card-management screen with Unity's immediate-mode GUI, and the inherited PhaseID picks
 * what OnGUI draws: phase 0 shows the main menu, phase 2 the fusion flow and phase 3 the sales
 * grid. Fusion is a small state machine held in fusionPhase. It goes from picking a base unit,
 * through picking up to five material units, to a timed animation, a result screen and a detail
 * view. Selection lives in the Selected and IsBase flags of the entries in the inherited mouseData
 * list, so sorting moves the flags with their units. MixCount, CurrentMousePage and the popup
 * flags are shared by both flows. Fusion and sales both end by removing the selected entries from
 * mouseData, highest index first, so the indices still to be removed stay valid.
 */
using UnityEngine;
public class CardPage : SlidingPages
{

    /// <summary>
    /// Used as the number of units on one page, laid out as 4 rows of 5; page p starts at list
    /// index 20 * p.
    /// </summary>
    private const int MAX_PAGES = 20;//每頁最多顯示的怪數量
    /// <summary>
    /// Holds the zero-based index of the last page, not a count: 45 units give 2, and the counter
    /// then shows 1/3 to 3/3. Only InitPage sets it.
    /// </summary>
    private int MaxPages = 1;//最大的頁數

    Texture2D Main;
    Texture2D HeaderMain;
    Texture2D BG;
    Texture2D counter;
    Texture2D sort;//Sort按飽鈕
    Texture2D LV;
    /// <summary>
    /// Main menu button images, loaded from MB0 to MB3 in InitPage.
    /// </summary>
    Texture2D[] MBs = new Texture2D[4];
    Texture2D[] FusionHeaders = new Texture2D[5];

    Texture2D arrows;
    Texture2D BaseCfmWin;
    Texture2D MixWin;
    Texture2D MixSelected;
    Texture2D MixCounter;
    Texture2D MixButtons;
    Texture2D Blank;
    Texture2D MixAnimBG;
    Texture2D RESULTWin;

    /// <summary>
    /// Current step of the fusion flow; DrawFusion draws only the branch for this value, and its
    /// buttons move it on.
    /// </summary>
    FUSION_PHASE fusionPhase;
    /// <summary>
    /// Zero-based page shown in the grids; the page buttons clamp it to 0..MaxPages.
    /// </summary>
    int CurrentMousePage = 0;

    /// <summary>
    /// Index in mouseData of the unit made by the last fusion, or -1 when there is none.
    /// </summary>
    int NewMouseID = -1;

    int mouse_count;
	/// <summary>
	/// Number of units picked as materials in fusion or to sell in sales. The base is not counted,
	/// because SetBaseMouse selects it without touching this counter.
	/// </summary>
	int MixCount=0;
    /// <summary>
    /// Seconds; used both as the length of the fusion animation and as the time the result screen
    /// stays before it moves on by itself.
    /// </summary>
    float MixTimeLimit = 15;
    /// <summary>
    /// True while the base confirmation popup is open; while set, grid icons are drawn without
    /// buttons and the page and sort buttons do nothing.
    /// </summary>
    bool basePopUp;

    /// <summary>
    /// True while the sale confirmation window is open; it blocks the grid and bottom buttons in
    /// DrawSales.
    /// </summary>
    bool SalesPopUp = false;
    Texture2D SaleButtons;
    Texture2D SaleCount;
    Texture2D SaleWin;
    /// <summary>
    /// Seconds elapsed in the current MIX_ANIMATION or RESULT step, advanced by Time.deltaTime on
    /// each draw of those steps.
    /// </summary>
    float MixTimer;
    /// <summary>
    /// Start offsets of the material icons around the base during the animation, one per material.
    /// </summary>
    Vector2[] rotatingPoint;
    /// <summary>
    /// Snapshot of GetSelectedMouseID taken on the first animation draw. An empty list means the
    /// animation has not started yet, and it is emptied again once the fusion is applied.
    /// </summary>
    System.Collections.Generic.List<int> SelectedMix = new System.Collections.Generic.List<int>();
    /// <summary>
    /// Offset added to each rotating icon position after dividing it by the inherited sdp.
    /// </summary>
    Vector3 adjustment = new Vector3(550, 1000, 0);
    /// <summary>
    /// Loads every texture from Resources and sets up paging; every draw path reads these textures
    /// and MaxPages.
    /// </summary>
    public override void InitPage()
    {
        Main = Resources.Load("GUIs/CardPage/Main") as Texture2D;
        HeaderMain = Resources.Load("GUIs/CardPage/MainHead") as Texture2D;
        BG = Resources.Load("GUIs/CardPage/BG") as Texture2D;
        for (int i=0;i<MBs.Length;i++)
        {
            MBs[i] = Resources.Load("GUIs/CardPage/MB" +i) as Texture2D;
        }
        counter = Resources.Load("GUIs/CardPage/Counter") as Texture2D;
        sort = Resources.Load("GUIs/CardPage/Sort") as Texture2D;
        LV = Resources.Load("GUIs/CardPage/LV") as Texture2D;
        FusionHeaders[0]= Resources.Load("GUIs/CardPage/Fusion/Head0") as Texture2D;
        FusionHeaders[1]= Resources.Load("GUIs/CardPage/Fusion/Head1") as Texture2D;

        arrows = Resources.Load("GUIs/CardPage/Fusion/Arrows0") as Texture2D;
        BaseCfmWin = Resources.Load("GUIs/CardPage/Fusion/BaseCfmWin") as Texture2D;
        MixWin = Resources.Load("GUIs/CardPage/Fusion/MixWin") as Texture2D;
        MixSelected = Resources.Load("GUIs/CardPage/Fusion/MixSelected") as Texture2D;
        MixCounter = Resources.Load("GUIs/CardPage/Fusion/MixCount") as Texture2D;
        MixButtons = Resources.Load("GUIs/CardPage/Fusion/MixButtons") as Texture2D;
        Blank= Resources.Load("GUIs/CardPage/Fusion/BlankIcon") as Texture2D;
        MixAnimBG = Resources.Load("GUIs/CardPage/Fusion/MixAnimBG") as Texture2D;
        RESULTWin = Resources.Load("GUIs/CardPage/Fusion/RESULTWin") as Texture2D;

        SaleButtons = Resources.Load("GUIs/CardPage/Sales/SaleButtons") as Texture2D;
        SaleCount = Resources.Load("GUIs/CardPage/Sales/SaleCount") as Texture2D;
        SaleWin = Resources.Load("GUIs/CardPage/Sales/SaleWin") as Texture2D;


        mouse_count = MouseInventory.inst.totalUnit() ;
        // Integer division: 19 units give 0 (one page), and 20 to 39 give 1. The count comes from
        // MouseInventory, not mouseData.
        MaxPages = MouseInventory.inst.totalUnit() / MAX_PAGES;
        
    }
    /// <summary>
    /// Draws the menu's four buttons, each shifted by its own mainX entry, then the header with its
    /// back button.
    /// </summary>
    void DrawMain()
    {
        GUI.DrawTexture(fixSize(0, 0, 640, 960), Main);

        if (DoPicButton(fixSize(mainX[1] + 76, 165, 486, 106), MBs[0]))
        {
            ChangePhase(-1);
            TitleCtrl.DoSlide(MENU_IDX.SELECT_MOUSE);
        }
        if (DoPicButton(fixSize(mainX[2] + 76, 288, 486, 106), MBs[1]))
        {
            print("button2");
            ChangePhase(2);
            // fusionPhase is not changed here; INFO2's back button is what resets it to
            // SELECT_BASE.
            CurrentMousePage = 0;
        }
        if (DoPicButton(fixSize(mainX[3] + 76, 411, 486, 106), MBs[2]))
        {
            print("button3");
            ChangePhase(3);
        }
        if (DoPicButton(fixSize(mainX[4] + 76, 534, 486, 106), MBs[3]))
        {
            print("button4");
            ChangePhase(4);
        }

        // Drawn after the menu buttons so the header lies over them.
        GUI.DrawTexture(fixSize(HeaderX, 0, 640, 105), HeaderMain);
        if (DoPicButton(fixSize(HeaderX + 25, 13, 105, 64), BackB))
        {
            ChangePhase(-1);
        }
    }

     /// <summary>
     /// Reads mouseData[ID], changes the Selected flag and assigns the value back to the list; ID
     /// must be a valid index.
     /// </summary>
     void SelectMouse(int ID,bool selected)
    {
        MouseAttribute m = mouseData[ID];
        m.Selected = selected;
        mouseData[ID] = m;
    }
    /// <summary>
    /// Keeps Selected equal to IsBase for the base, so the Selected scans also find it. An ID of
    /// -1, which GetBasedMouseID returns when no base exists, is ignored.
    /// </summary>
    void SetBaseMouse(int ID, bool isBase)
    {
        if (ID != -1)
        {
            MouseAttribute m = mouseData[ID];
            m.IsBase = isBase;
            mouseData[ID] = m;
            SelectMouse(ID, isBase);
        }
    }
    /// <summary>
    /// Returns the lowest index that is both Selected and IsBase, or -1. Callers look it up again
    /// each time instead of storing it, so it stays right after a sort reorders mouseData.
    /// </summary>
    int GetBasedMouseID()
    {
        int ReturnID = -1;
        for (int i = 0; i < mouseData.Count; i++)
        {
            if (mouseData[i].Selected == true)
            {
                if (mouseData[i].IsBase == true)
                {
                    ReturnID = i;
                    break;
                }
            }
        }
        return ReturnID;
    }
    /// <summary>
    /// Puts the base index (or -1) at position 0, then every other selected index in ascending
    /// order: a base at 3 with 1 and 7 selected gives [3, 1, 7]. The removal loops rely on the last
    /// entry being the highest selected non-base index.
    /// </summary>
    System.Collections.Generic.List<int> GetSelectedMouseID()
    {
        //把Base塞到[0]去然後跳着塞不是Base的
        System.Collections.Generic.List<int> ReturnIDs = new System.Collections.Generic.List<int>();
        ReturnIDs.Add(GetBasedMouseID());

        for (int i = 0; i < mouseData.Count; i++)
        {
            if (mouseData[i].Selected == true)
            {
                if (mouseData[i].IsBase == false)
                {

                    ReturnIDs.Add(i);
                }
            }
        }
        return ReturnIDs;

    }
    /// <summary>
    /// Deselects every selected unit except the base and resets MixCount, so the base pick survives
    /// clearing the materials.
    /// </summary>
    void ClearMix()
    {
        print("Reset Selection");
        for (int i = 0; i < mouseData.Count; i++)
        {
            if (mouseData[i].Selected == true)
            {
                if (mouseData[i].IsBase == false)
                {
                    SelectMouse(i, false);
                }
            }
        }
        MixCount = 0;
    }
    /// <summary>
    /// Places one cell of the base grid from its list index: idx 27 gives 27 % 20 = 7, so column 2
    /// and row 1, at x = mainX[1] + 262 and y = 327. A click makes the unit the base and opens the
    /// popup; while the popup is open the grid takes no clicks.
    /// </summary>
    void drawMouseUnit(int idx)
    {
        int col = (idx % MAX_PAGES) % 5;
        int row = (idx % MAX_PAGES) / 5;

        Texture2D pic = mouseData[idx].Icon;
        Texture2D icon = mouseData[idx].ATPic;

        if (!basePopUp)
        {
            if (DoPicButton(fixSize(mainX[row] + (128* col) + 6, 177 + (row * 150), 130, 151),pic))
            {
                print("Select base mouse");
                SetBaseMouse(idx, true);
                basePopUp = true;
            }
        } else
        {
            GUI.DrawTexture(fixSize(mainX[row] + (128 * col) + 6, 177 + (row * 150), 130, 151), pic);
        }
        // Element icon, level bar and level number are drawn over the lower part of the card at
        // fixed offsets.
        GUI.DrawTexture(fixSize(mainX[row] + (128 * col) + 6 + 1, 177 + (row * 150) + 72, 46, 46), icon);
        GUI.DrawTexture(fixSize(mainX[row] + (128 * col) + 6, 177 + (row * 150) + 124, 130, 28), LV);
        DrawLabelWithShadow(fixSize(mainX[row] + (128 * col) + 6 + 79, 177 + (row * 150) + 120, 30, 28), mouseData[idx].LV.ToString());
    }
    /// <summary>
    /// Draws the fusion step chosen by fusionPhase. Each transition calls ChangePhase(2) before
    /// setting the next step.
    /// </summary>
    void DrawFusion()
    {
        switch (fusionPhase)
        {
            case FUSION_PHASE.SELECT_BASE:
                GUI.DrawTexture(fixSize(0, 0, 640, 960), BG);
                GUI.DrawTexture(fixSize(mainX[0] + 380, 99, 246, 56), counter);
                DrawLabelWithShadow(fixSize(mainX[0] + 510, 105, 94, 35), (CurrentMousePage + 1) + "/" + (MaxPages + 1));
                // The loop below draws only the units on the current page.
                int start = 0 + (MAX_PAGES * CurrentMousePage);
                // For page 2, start is 40, so indices 40 to 59 are drawn, fewer if the list ends
                // sooner.
                for(int i = start; i < mouseData.Count && i < start + MAX_PAGES; i++)
                {
                    drawMouseUnit(i);
                }

                GUI.DrawTexture(fixSize(mainX[4] + 209, 773, 220, 67), arrows);
                // Invisible button over the left part of the arrows image. The page moves only
                // when no popup is open, and the clamp keeps it at 0 or above.
                if (GUI.Button(fixSize(mainX[4] + 209, 773, 71, 67), GUIContent.none, GUIStyle.none))
                {
                    print("-page");
                    if (!basePopUp)
                        CurrentMousePage--;
                    if (CurrentMousePage < 0)
                        CurrentMousePage = 0;
                }
                // Right arrow; it is clamped to MaxPages, the last page index.
                if (GUI.Button(fixSize(mainX[4] + 360, 773, 71, 67), GUIContent.none, GUIStyle.none))
                {
                    print("+page");
                    if (!basePopUp)
                        CurrentMousePage++;
                    if (CurrentMousePage > MaxPages)
                        CurrentMousePage = MaxPages;
                }

                // DoPicButton is evaluated first, so the button is still drawn under the popup,
                // but sorting runs only when the popup is closed. Selection flags travel with
                // their entries when the list is reordered.
                if (DoPicButton(fixSize(mainX[4] + 475, 775, 145, 65), sort) && !basePopUp)
                {
                    mouseData.Sort(SlidingPages.CompareByLV);
                    print("Sorting by LV");
                }
                // Drawn after the grid so the dimming from drawBlack covers it; the three
                // invisible buttons sit over parts of the confirm window image.
                if (basePopUp)
                {
                    drawBlack(0.5f);
                    GUI.DrawTexture(fixSize(mainX[0] + 32, 150, 579, 638), BaseCfmWin);
                    DrawInfoBox1(GetBasedMouseID(), new Vector2(mainX[0] + 50, 204));
                    // Confirm keeps the base selected and moves on to the material overview.
                    if (GUI.Button(fixSize(mainX[0] + 166, 450, 307, 92), GUIContent.none, GUIStyle.none))
                    {
                        print("Select Base ID:" + GetBasedMouseID());
                        ChangePhase(2);
                        fusionPhase = FUSION_PHASE.SHOW_MIX;
                    }
                    // basePopUp stays true, so the popup reappears when INFO1's back button
                    // returns here.
                    if (GUI.Button(fixSize(mainX[0] + 178, 556, 280, 80), GUIContent.none, GUIStyle.none))
                    {
                        print("Go info");
                        ChangePhase(2);
                        fusionPhase = FUSION_PHASE.INFO1;
                    }
                    // Cancel closes the popup and clears both flags of the base, so another unit
                    // can be picked.
                    if (GUI.Button(fixSize(mainX[0] + 178, 640, 280, 80), GUIContent.none, GUIStyle.none))
                    {
                        print("back");
                        basePopUp = false;
                        SetBaseMouse(GetBasedMouseID(), false);
                    }

                }
                // Drawn last so the header stays above the dimming. Its back button also drops the
                // base pick before returning to the menu.
                GUI.DrawTexture(fixSize(HeaderX, 0, 640, 105), FusionHeaders[0]);
                if (DoPicButton(fixSize(HeaderX + 25, 13, 105, 64), BackB))
                {
                    ChangePhase(0);
                    basePopUp = false;
                    SetBaseMouse(GetBasedMouseID(), false);
                }

                break;
            // Full detail of the base unit; back returns to SELECT_BASE with the popup still open.
            case FUSION_PHASE.INFO1:
                GUI.DrawTexture(fixSize(0, 0, 640, 960), BG);
                DrawInfoBox2(GetBasedMouseID(), Vector2.zero);
                GUI.DrawTexture(fixSize(HeaderX, 0, 640, 105), FusionHeaders[1]);
                if (DoPicButton(fixSize(HeaderX + 25, 13, 105, 64), BackB))
                {
                    ChangePhase(2);
                    fusionPhase = FUSION_PHASE.SELECT_BASE;
                }
                break;
            case FUSION_PHASE.SHOW_MIX:
                // Clearing the flag here lets the page buttons of SELECT_MIX work when the user
                // comes from this step.
                basePopUp = false;
                GUI.DrawTexture(fixSize(0, 0, 640, 960), BG);
                GUI.DrawTexture(fixSize(mainX[0], 144, 640, 695), MixWin);
                DrawInfoBox1(GetBasedMouseID(), new Vector2(mainX[0] + 50, 204));
                // mids[0] is the base, so slots 1 to 5 show up to five materials, matching the cap
                // of 5 in SELECT_MIX. For example, [3, 1, 7] fills slots 1 and 2 and draws Blank
                // in slots 3 to 5.
                System.Collections.Generic.List<int> mids = GetSelectedMouseID();
                for (int i = 1; i < 6; i++)
                {
                    if (i < mids.Count)
                    {
                        Texture2D tx = mouseData[mids[i]].Icon;
                        int pdx = i;
                        // A click removes that material. The loop stops at once because mids has
                        // just shrunk and later entries have shifted; the rest is drawn on the
                        // next call.
                        if (DoPicButton(fixSize(mainX[0] + 15 + (124 * (pdx - 1)), 553, 120, 140), tx))
                        {
                            print("remove mix");
                            SelectMouse(mids[i], false);
                            MixCount--;
                            mids.Remove(mids[i]);
                            break;
                        }
                        GUI.DrawTexture(fixSize(mainX[0] + 9 + (124 * (pdx - 1)), 621, 44, 44), mouseData[mids[i]].ATPic);
                        GUI.DrawTexture(fixSize(mainX[0] + 9 + (124 * (pdx - 1)), 621 + 48, 120, 30), LV);
                        DrawLabelWithShadow(fixSize(mainX[0] + 70 + (124 * (pdx - 1)), 621 + 44, 30, 30), mouseData[mids[i]].LV.ToString());
                               
                    }
                    else
                    {
                        GUI.DrawTexture(fixSize(mainX[0] + 15 + (124 * (i - 1)), 553, 120, 140), Blank);
                    }
                }
                // Opens the material picker without clearing picks, so existing materials stay
                // selected there.
                if (GUI.Button(fixSize(mainX[0] + 98, 741, 201, 87), GUIContent.none, GUIStyle.none))
                {
                    print("Select Mix");
                    ChangePhase(2);
                    fusionPhase = FUSION_PHASE.SELECT_MIX; ;
                }
                if (GUI.Button(fixSize(mainX[0] + 340, 741, 201, 87), GUIContent.none, GUIStyle.none))
                {
					// Starting the fusion needs at least one material; with none it only logs.
					if(MixCount>=1)
					{
                    print("Go Mix");
                    ChangePhase(2);
                    fusionPhase = FUSION_PHASE.MIX_ANIMATION; ;
					}
					else{
						print("Please select 1 or more mixes");
					}
                }
                GUI.DrawTexture(fixSize(HeaderX, 0, 640, 105), FusionHeaders[0]);
                // Back deselects all materials, the same work as ClearMix, but keeps the base and
                // reopens the confirmation popup in SELECT_BASE.
                if (DoPicButton(fixSize(HeaderX + 25, 13, 105, 64), BackB))
                {
                    ChangePhase(2);
                    fusionPhase = FUSION_PHASE.SELECT_BASE;
                    print("Reset Selection");
                    for (int i = 0; i < mouseData.Count; i++)
                    {
                        if (mouseData[i].Selected == true)
                        {
                            if (mouseData[i].IsBase == false)
                            {
                                SelectMouse(i, false);
                            }
                        }
                    }
					MixCount = 0;
                    basePopUp = true;
                }
                break;
            // Material picker: the current page as a 4 × 5 grid, with the number of picks drawn
            // next to it.
            case FUSION_PHASE.SELECT_MIX:
                GUI.DrawTexture(fixSize(0, 0, 640, 960), BG);
                GUI.DrawTexture(fixSize(mainX[0] + 380, 99, 246, 56), counter);
                DrawLabelWithShadow(fixSize(mainX[0] + 510, 105, 94, 35), (CurrentMousePage + 1) + "/" + (MaxPages + 1));
                GUI.DrawTexture(fixSize(mainX[0] + 4, 93, 278, 98), MixCounter);
                DrawLabelWithShadow(fixSize(mainX[0] + 137, 104, 50, 35), MixCount.ToString());
                
                DrawLabelWithShadow(fixSize(mainX[0] + 152, 138, 70, 30), "????");
                // Reuses the start declared in the SELECT_BASE section, since all sections of one
                // switch share a scope.
                start = 0 + (MAX_PAGES * CurrentMousePage);
                int a = start;
                // Row i is shifted by mainX[i + 1], and a walks the list from the page start. A
                // page holding 7 units fills row 0 and two cells of row 1.
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        if (a < mouseData.Count)
                        {
                            if (DoPicButton(fixSize(mainX[i + 1] + (128 * j) + 6, 177 + (i * 150), 130, 151), mouseData[a].Icon))
                            {
                                // An unselected unit is added while fewer than 5 are picked, and a
                                // selected unit other than the base is removed. Clicking the base
                                // matches neither branch, because it is already selected and
                                // excluded from removal.
                                if (mouseData[a].Selected == false)
                                {
                                    if (MixCount < 5)
                                    {
                                        SelectMouse(a, true);
                                        MixCount++;
                                    }
                                }
                                else if (a != GetBasedMouseID() && MixCount > 0)
                                {
                                    SelectMouse(a, false);
                                    MixCount--;
                                }
                            }
                            GUI.DrawTexture(fixSize(mainX[i + 1] + (128 * j) + 6 + 1, 177 + (i * 150) + 72, 46, 46), mouseData[a].ATPic);
                            if (mouseData[a].Selected == true)
                            {
                                // The overlay also appears on the base, which stays Selected.
                                GUI.DrawTexture(fixSize(mainX[i + 1] + (128 * j) + 6, 177 + (i * 150), 130, 151), MixSelected);
                            }
                            GUI.DrawTexture(fixSize(mainX[i + 1] + (128 * j) + 6, 177 + (i * 150) + 124, 130, 28), LV);
                            DrawLabelWithShadow(fixSize(mainX[i + 1] + (128 * j) + 6 + 79, 177 + (i * 150) + 120, 30, 28), mouseData[a].LV.ToString());
                            a++;
                        }                        
                    }
                }
                // The bottom controls are invisible rectangles over the MixButtons image: previous
                // page, clear, show picks, next page.
                GUI.DrawTexture(fixSize(mainX[4] + 46, 794, 413, 88), MixButtons);
                if (GUI.Button(fixSize(mainX[4] + 46, 797, 66, 78), GUIContent.none, GUIStyle.none))
                {
                    print("-page");
                    if (!basePopUp)
                        CurrentMousePage--;
                    if (CurrentMousePage < 0)
                        CurrentMousePage = 0;

                }
                if (GUI.Button(fixSize(mainX[4] + 123, 797, 126, 84), GUIContent.none, GUIStyle.none))
                {
                    ClearMix();
                }
                // Returns to the overview only when at least one material is picked.
                if (GUI.Button(fixSize(mainX[4] + 263, 792, 126, 84), GUIContent.none, GUIStyle.none))
                {
					if(MixCount>=1)
					{
                    print("Show Mix");
                    ChangePhase(2);
                    fusionPhase = FUSION_PHASE.SHOW_MIX;
                    }
                }
                if (GUI.Button(fixSize(mainX[4] + 397, 802, 66, 78), GUIContent.none, GUIStyle.none))
                {
                    print("+page");
                    if (!basePopUp)
                        CurrentMousePage++;
                    if (CurrentMousePage > MaxPages)
                        CurrentMousePage = MaxPages;
                }
                // This sort has no popup check; basePopUp is already false because SHOW_MIX clears
                // it.
                if (DoPicButton(fixSize(mainX[4] + 475, 775, 145, 65), sort))
                {
                    mouseData.Sort(SlidingPages.CompareByLV);
                    print("Sorting by LV");
                }
                GUI.DrawTexture(fixSize(HeaderX, 0, 640, 105), FusionHeaders[0]);
                // Back returns to the overview but clears every material pick first.
                if (DoPicButton(fixSize(HeaderX + 25, 13, 105, 64), BackB))
                {
                    ChangePhase(2);
                    fusionPhase = FUSION_PHASE.SHOW_MIX;
                    ClearMix();
                }

                break;
            case FUSION_PHASE.MIX_ANIMATION:
                // Runs once per fusion. It takes the snapshot and places one start point per
                // material, 72 degrees apart on a radius of 250, so five materials cover the whole
                // circle; 3 materials sit at 0, 72 and 144 degrees. The array has Count - 1
                // entries because entry 0 of the snapshot is the base.
                if (SelectedMix.Count == 0)
                {        
                    SelectedMix = GetSelectedMouseID();
                    rotatingPoint = new Vector2[SelectedMix.Count - 1];
                    for (int i = 0; i < rotatingPoint.Length; i++)
                    {
                        rotatingPoint[i] = Quaternion.Euler(0,0,72*i) * new Vector3(0,250);
                    }
                    
                }
                MixTimer += Time.deltaTime;
                GUI.DrawTexture(fixSize(0, 0, 640, 960), BG);
                if (MixTimer <= MixTimeLimit)
                {
                    GUI.DrawTexture(fixSize(0, 0, 640, 960), MixAnimBG);

                    // From 3 s on, with MixTimeLimit 15, AllWhite gets (12 - t) / 12 and drawWhite
                    // gets t / 12. At t = 6 both are 0.5; at t = 12 they are 0 and 1.
                    if (MixTimer > 3)
                    {
                        AllWhite((MixTimeLimit - 3 - MixTimer) / (MixTimeLimit - 3));
                    }
                    for (int i = 0; i < rotatingPoint.Length; i++)
                    {
                        // Each start point is turned by MixTimer × 100 degrees, so the icons
                        // circle the base at 100 degrees per second. Snapshot entry i + 1 is used
                        // because entry 0 is the base.
                        Vector3 pos = Quaternion.Euler(0, 0, MixTimer * 100) * rotatingPoint[i] + adjustment / sdp;
                        DrawPulsating(fixSize(pos.x + HeaderX, pos.y, 171, 195), mouseData[SelectedMix[i + 1]].Icon, 0.2f);
                    }
                    // The base picture is drawn after the materials, so it covers them where they
                    // overlap.
                    DrawPulsating(fixSize(mainX[0] + 134, 274, 374, 425), mouseData[GetBasedMouseID()].FullPic, 0.2f);
                    if (MixTimer > 3)
                    {
                        drawWhite(MixTimer / (MixTimeLimit - 3));
                    }
                }
                else
                {
                    // Each pass removes the last entry of a freshly built GetSelectedMouseID list.
                    // That is the highest-index material while any remain, then the base once the
                    // list is just [base]. For base 3 with materials 1 and 7, it removes 7, then
                    // 1, then the base, which has moved to index 2.
                    for (int i = 0; i < SelectedMix.Count; i++)
                    {
                        int id = GetSelectedMouseID()[GetSelectedMouseID().Count-1];
                        mouseData.Remove(mouseData[id]);
                        print("remove:" + id);
                    }
                    print("mouse left:" + mouseData.Count);
                    // Emptying the snapshot lets the next fusion take a new one.
                    SelectedMix = new System.Collections.Generic.List<int>();
                    MixCount = 0;
                    rotatingPoint = new Vector2[0];

                    //Do Record
                    NewMouseID = mouseData.Count;
                    MouseAttribute ms2 = new MouseAttribute();
                    ms2.PicID = 0;
                    ms2.LV = NewMouseID;
                    ms2.HP = 100;
                    ms2.BattlePower = 100;
                    ms2.Cost = 100;
                    ms2.Icon = MouseIcons[ms2.PicID];
                    ms2.FullPic = MouseFull[0];
                    ms2.element = 0;
                    ms2.ATPic = Attributes[ms2.element];
                    ms2.IsBase = false;
                    ms2.GetID = NewMouseID;
                    mouseData.Add(ms2);
                    // Reset so RESULT can reuse the timer for its own timeout.
                    MixTimer = 0;
                    ChangePhase(2);
                    fusionPhase = FUSION_PHASE.RESULT;


                }
                GUI.DrawTexture(fixSize(HeaderX, 0, 640, 105), FusionHeaders[0]);

                break;
            // Shows the new unit and moves to INFO2 after MixTimeLimit seconds or on a click
            // anywhere in ScreenRect. The || short-circuits, so on the draw where time runs out
            // the full-screen button is not processed.
            case FUSION_PHASE.RESULT:
                GUI.DrawTexture(fixSize(0, 0, 640, 960), BG);
                GUI.DrawTexture(fixSize(mainX[0], 190, 640, 526), RESULTWin);
                DrawInfoBox1(NewMouseID, new Vector2(mainX[0] + 50, 254));
                GUI.DrawTexture(fixSize(HeaderX, 0, 640, 105), FusionHeaders[0]);
                MixTimer += Time.deltaTime;
                if (MixTimer >= MixTimeLimit || GUI.Button(ScreenRect, GUIContent.none,GUIStyle.none))
                {
                    ChangePhase(2);
                    fusionPhase = FUSION_PHASE.INFO2;
                }
                break;
            // Back returns to the menu and resets fusionPhase, NewMouseID and MixTimer, so the
            // next fusion starts from SELECT_BASE.
            case FUSION_PHASE.INFO2:
                GUI.DrawTexture(fixSize(0, 0, 640, 960), BG);
                DrawInfoBox2(NewMouseID, Vector2.zero);
                GUI.DrawTexture(fixSize(HeaderX, 0, 640, 105), FusionHeaders[1]);
                if (DoPicButton(fixSize(HeaderX + 25, 13, 105, 64), BackB))
                {
                    ChangePhase(0);
                    fusionPhase = FUSION_PHASE.SELECT_BASE;
                    NewMouseID = -1;
                    MixTimer = 0;
                }
                break;
        }
    }
    /// <summary>
    /// Uses the same paging and selection as SELECT_MIX, but MixCount counts units to sell and is
    /// capped at SlidingPages.cardCount. Confirming opens SaleWin instead of changing step.
    /// </summary>
    void DrawSales()
    {
        GUI.DrawTexture(fixSize(0, 0, 640, 960), BG);
        GUI.DrawTexture(fixSize(mainX[0] + 380, 99, 246, 56), counter);
        DrawLabelWithShadow(fixSize(mainX[0] + 510, 105, 94, 35), (CurrentMousePage + 1) + "/" + (MaxPages + 1));
        GUI.DrawTexture(fixSize(mainX[0] + 4, 93, 278, 98), SaleCount);
        DrawLabelWithShadow(fixSize(mainX[0] + 137, 104, 50, 35), MixCount.ToString());        

        DrawLabelWithShadow(fixSize(mainX[0] + 152, 138, 70, 30), "????");
        int start = 0 + (MAX_PAGES * CurrentMousePage);
        int a = start;
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if (a < mouseData.Count)
                {
                    // While the confirm window is open, icons are drawn without buttons, so the
                    // selection cannot change underneath it.
                    if (!SalesPopUp)
                    {
                        if (DoPicButton(fixSize(mainX[i + 1] + (128 * j) + 6, 177 + (i * 150), 130, 151), mouseData[a].Icon))
                        {
                            if (mouseData[a].Selected == false)
                            {
                                if (MixCount < SlidingPages.cardCount)
                                {
                                    SelectMouse(a, true);
                                    MixCount++;
                                }
                            }
                            else if (a != GetBasedMouseID() && MixCount > 0)
                            {
                                SelectMouse(a, false);
                                MixCount--;
                            }
                        }
                    }
                    else
                    {
                        GUI.DrawTexture(fixSize(mainX[i + 1] + (128 * j) + 6, 177 + (i * 150), 130, 151), mouseData[a].Icon);
                    }
                    GUI.DrawTexture(fixSize(mainX[i + 1] + (128 * j) + 6 + 1, 177 + (i * 150) + 72, 46, 46), mouseData[a].ATPic);
                    if (mouseData[a].Selected == true)
                    {
                        GUI.DrawTexture(fixSize(mainX[i + 1] + (128 * j) + 6, 177 + (i * 150), 130, 151), MixSelected);
                    }
                    GUI.DrawTexture(fixSize(mainX[i + 1] + (128 * j) + 6, 177 + (i * 150) + 124, 130, 28), LV);
                    DrawLabelWithShadow(fixSize(mainX[i + 1] + (128 * j) + 6 + 79, 177 + (i * 150) + 120, 30, 28), mouseData[a].LV.ToString());
                    a++;
                }
            }
        }
        GUI.DrawTexture(fixSize(mainX[4] + 46, 794, 413, 88), SaleButtons);
        // GUI.Button comes first in each test, so the buttons are still drawn while the window is
        // open, but their actions are skipped.
        if (GUI.Button(fixSize(mainX[4] + 46, 797, 66, 78), GUIContent.none, GUIStyle.none) && !SalesPopUp)
        {
            print("-page");
            if (!basePopUp)
                CurrentMousePage--;
            if (CurrentMousePage < 0)
                CurrentMousePage = 0;

        }
        if (GUI.Button(fixSize(mainX[4] + 123, 797, 126, 84), GUIContent.none, GUIStyle.none) && !SalesPopUp)
        {
            ClearMix();
        }
        // Opens the confirm window only when at least one unit is picked.
        if (GUI.Button(fixSize(mainX[4] + 263, 792, 126, 84), GUIContent.none, GUIStyle.none) && !SalesPopUp)
        {
            if (MixCount >= 1)
            {
                SalesPopUp = true;
            }
        }
        if (GUI.Button(fixSize(mainX[4] + 397, 802, 66, 78), GUIContent.none, GUIStyle.none) && !SalesPopUp)
        {
            print("+page");
            if (!basePopUp)
                CurrentMousePage++;
            if (CurrentMousePage > MaxPages)
                CurrentMousePage = MaxPages;
        }
        if (DoPicButton(fixSize(mainX[4] + 475, 775, 145, 65), sort) && !SalesPopUp)
        {
            mouseData.Sort(SlidingPages.CompareByLV);
            print("Sorting by LV");
        }
        if (SalesPopUp)
        {
            drawBlack(0.5f);
            GUI.DrawTexture(fixSize(38, 157, 565, 628), SaleWin);
            DrawLabelWithShadow(fixSize(341, 367, 119, 47), "???");
            // Cancel closes the window and keeps the picks.
            if (GUI.Button(fixSize(104, 607, 193, 75), GUIContent.none, GUIStyle.none))
            {
                SalesPopUp = false; 
            }
            if (GUI.Button(fixSize(338, 607, 193, 75), GUIContent.none, GUIStyle.none))
            {
                print("DO SALE!");
                // Removes MixCount units from the end. With no base set, the list starts with -1
                // and its last entry is the highest selected index: picks 2 and 5 give [-1, 2, 5],
                // so 5 goes first, then 2. The -1 check skips a removal when only that placeholder
                // is left.
                for (int i = 0; i < MixCount; i++)
                {
                    int id = GetSelectedMouseID()[GetSelectedMouseID().Count - 1];
                    print("Sell:" + id);
                    if (id != -1)
                    {
                        mouseData.Remove(mouseData[id]);
                    }
                }
                // Resets MixCount; the flags of the removed units left with them.
                ClearMix();
                SalesPopUp = false;
                ChangePhase(0);
            }
        }

        GUI.DrawTexture(fixSize(HeaderX, 0, 640, 105), FusionHeaders[0]);
        // Back drops all picks and closes the window before returning to the menu.
        if (DoPicButton(fixSize(HeaderX + 25, 13, 105, 64), BackB))
        {
            ChangePhase(0);
            ClearMix();
            SalesPopUp = false;
        }
    }

    /// <summary>
    /// Called by Unity for GUI events; PhaseID picks the screen, and phase 1 or any value without a
    /// case draws nothing here.
    /// </summary>
    void OnGUI()
    {
        switch (PhaseID)
        {
            case 0:
                DrawMain();
                break;
            case 1:
                break;
            case 2:
                DrawFusion();
                break;
            case 3:
                DrawSales();
                break;
        }
        
    }
   
    /// <summary>
    /// Hands navigation back through TitleCtrl, then destroys this object; Unity carries out the
    /// Destroy at the end of the frame, after the calls above.
    /// </summary>
    public override void Destroying()
    {
        print("CardPage! DESTROYED!");
        TitleCtrl.IsNav = -1;
        TitleCtrl.DoSlide(TitleCtrl.ReturnMenuID);

        Destroy(gameObject);
    }

}
