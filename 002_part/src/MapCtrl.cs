/*
 * Builds a 3D world map from text data in InitMap: country and sub-area records, their lock
 * markers and paw-print trails. Update then drives the map through an event-state machine:
 * dragging and flinging while idle, a timed pan toward a target position, and a stepped unlock
 * animation. Touch or mouse input goes through doTouchSelect, which raycasts to start a drag,
 * enter a country, or open a sub-area's stage page. The stop-point arrays passed to
 * FacebookManager come from the same country and sub-area objects, and MoveTo and SubMoveTo walk
 * the player icon between those points frame by frame. The static cdata, adata and index fields
 * carry the current selection between calls and to other classes.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class MapCtrl : MonoBehaviour
{
	/// <summary>
	/// Index into cdata.area_data; set by a sub-area touch and read by goStageState.
	/// </summary>
	public static int current_area_idx=0;
	/// <summary>
	/// Country last entered or targeted. goSubAreaState, SetNextGoWorld and zoomProcess assign it,
	/// and goWorld and goStageState read it, so one of the assigning calls must run before those
	/// two.
	/// </summary>
	public static CountryData cdata;
	public static AreaData adata;

	public Transform tf_map;

	/// <summary>
	/// moveMap clamps the map's world x to the range from min_x to max_x. For example, a move that
	/// leaves x at 15 is translated by -1 back to 14.
	/// </summary>
	private const float min_x = -18.0f;
	private const float max_x = 14.0f;
	private const float min_z = -12.0f;
	private const float max_z = 12.0f;

	/// <summary>
	/// Pan duration in seconds. zoom_speed is the offset divided by this value, so a 10-unit gap is
	/// crossed at 20 units per second and ends as zoom_timer reaches 0.5.
	/// </summary>
	private const float zoom_time = 0.5f;
	private const float zoom_out_y = -20.0f;
	private const float zoom_in_y = 0.0f;

	/// <summary>
	/// Adds up across frames during a pan and goes back to 0 only when the pan finishes.
	/// </summary>
	private float zoom_timer = 0;
    /// <summary>
    /// Seconds since the drag began; on release it turns the summed drag distance into a velocity,
    /// and while coasting it limits the coast to 0.5 s.
    /// </summary>
    private float map_move_timer = 0;
    /// <summary>
    /// Adds up only on Moved phases; a release with 0.2 s or less of Moved time starts a fling.
    /// </summary>
    private float hold_timer = 0;
    /// <summary>
    /// Screen-pixel positions. Update divides their difference by TitleSceneCtrl.inst.sdp before
    /// moving the map.
    /// </summary>
    private Vector3 touch_pos = new Vector3();
    private Vector3 last_pos = new Vector3();
    private Vector3 zoom_speed = new Vector3();
    private Vector3 target_pos = new Vector3();
    /// <summary>
    /// While dragging, holds the total x moved so far; on a quick release it becomes a velocity,
    /// and map_acc then reduces it each frame.
    /// </summary>
    private Vector2 map_speed = new Vector2();
    private Vector2 map_acc = new Vector2();
	private MAP_EVENT_STATE event_state = MAP_EVENT_STATE.IDLE;
	private float map_size_x = 0.0f;
	private float map_size_z = 0.0f;
	/// <summary>
	/// 1 while the map coasts after a fling, 0 otherwise.
	/// </summary>
	private int move_state = 0;

    private bool isHold = false;


	/// <summary>
	/// Index 0 is the map's own collider, added in InitMap before initArea. newCountryData then
	/// appends label colliders in country order.
	/// </summary>
	private List<Collider> col_list;

	private List<CountryData> country_list;

	/// <summary>
	/// One world position per country, in file order, taken while the map sits at MapStartPosition.
	/// </summary>
	private List<Vector3> StopPointList;
	/// <summary>
	/// Local position of each sub-area, in load order across all countries.
	/// </summary>
	private List<Vector3> SubStopPointList;
	/// <summary>
	/// How far the map has scrolled from MapSavePos; FacebookManager uses it to keep icons in place
	/// over the map.
	/// </summary>
	private Vector3 MapScrollOffset;
	private Vector3 MapSavePos;
	public MAP_STATE current_state = MAP_STATE.WORLD;
	public static int current_country_idx = 0;
	public static MapCtrl inst;
	
	/// <summary>
	/// Name of the sub-area loaded just before, so newAreaData can lock a sub-area until the
	/// previous one is cleared.
	/// </summary>
	private string temp_area_name = "";
	/// <summary>
	/// Prefabs loaded once in InitMap and instantiated for each country or sub-area. They must be
	/// loaded before initArea runs.
	/// </summary>
	private GameObject area_lock;
	private GameObject subarea_lock;
	private GameObject subarea_anim;
	private GameObject subarea_animc;
	public GameObject mouse_bg = null;
	private GameObject catpaw;
	private GameObject catpawlock;



	private Vector3 MapStartPosition = new Vector3(-6.430426f, -20.0f, -7.0f);

	/// <summary>
	/// Set by the first save in MoveTo or SubMoveTo. Only InitMap clears it, so at most one such
	/// save happens per InitMap.
	/// </summary>
	private bool SaveDone = false;
	/// <summary>
	/// The order of steps matters here. Prefabs and the map collider must exist before initArea,
	/// and initArea must fill both stop-point lists before the arrays are sized from them.
	/// </summary>
	public void InitMap()
	{


		GetComponent<FacebookManager>().InitFBManager();
		
		// The instance is renamed "map" so that GameObject.Find("map") and the "map/"+name paths
		// in newCountryData resolve.
		GameObject go = Instantiate(Resources.Load("map/prefab/map") as GameObject) as GameObject;
		go.name = "map";
		
		area_lock = Resources.Load("map/prefab/lock") as GameObject;
		subarea_lock = Resources.Load("map/prefab/subarea/lock") as GameObject;
		subarea_anim = Resources.Load("map/prefab/subarea/anim") as GameObject;
		subarea_animc = Resources.Load("map/prefab/subarea/cleared") as GameObject;
		catpaw = Resources.Load("map/prefab/cpaw") as GameObject;
		catpawlock = Resources.Load("map/prefab/cpawlock") as GameObject;

		mouse_bg = Instantiate(Resources.Load("Prefabs/UI/mouse_bg")) as GameObject;
		mouse_bg.SetActiveRecursively(false);

		
		tf_map = go.transform;
		tf_map.position = MapStartPosition;
		
		tf_map.localScale = new Vector3(1.0f,0.7f,1.0f);
		
		
		Camera.mainCamera.transform.localEulerAngles = new Vector3(80.0f,0,0);	
		
		col_list = new List<Collider>();
		
		col_list.Add(GameObject.Find("map").GetComponent<Collider>());

		StopPointList = new List<Vector3>();
		SubStopPointList = new List<Vector3>();
		// Fills country_list, col_list, StopPointList and SubStopPointList.
		initArea ();

		FacebookManager.inst.StopPoint = new Vector3[StopPointList.Count];
		FacebookManager.inst.SubStopPoint = new Vector3[SubStopPointList.Count];

		for(int i=0;i<StopPointList.Count;i++)
		{
			// Each country point is raised by 2 and shifted by -1.5 in x and z. For example,
			// (3,0,5) becomes (1.5,2,3.5).
			FacebookManager.inst.StopPoint[i] = (StopPointList[i]+ Vector3.up * 2f + new Vector3(-1.5f,0,-1.5f));
		}

		// Fixed tweaks by index; at least five countries must be loaded or this indexing throws.
		FacebookManager.inst.StopPoint[1]+= new Vector3(-1.5f,0,0);
		FacebookManager.inst.StopPoint[4]+= new Vector3(0,0,1f);
	
		for(int i=0;i<SubStopPointList.Count;i++)
		{
			// The integer division i/3 assigns three sub-areas to each country: indices 0 to 2 use
			// country 0 and 3 to 5 use country 1. For example, country point (1.5,2,3.5) and local
			// (0.5,0,0.2) give (3.5,1,4.6). SubMoveTo relies on the same cnum*3+num layout.
			FacebookManager.inst.SubStopPoint[i] = FacebookManager.inst.StopPoint[i/3] - SubStopPointList[i] + new Vector3(2.5f,-1,1.3f);
		}
		



		// Per-index adjustments; at least eleven sub-areas must be loaded.
		FacebookManager.inst.SubStopPoint[3] += new Vector3 (1,0,-0.7f);
		FacebookManager.inst.SubStopPoint[4] += new Vector3 (0,0,-0.7f);
		FacebookManager.inst.SubStopPoint[5] += new Vector3 (0,0,-0.7f);
		FacebookManager.inst.SubStopPoint[8] += new Vector3 (-1,0,-0.7f);
		FacebookManager.inst.SubStopPoint[10] += new Vector3 (-1.2f,0,2f);


		


		inst = this;
		// Reference position; every later scroll offset is measured from here, the same placement
		// the stop points were computed at.
		MapSavePos = tf_map.transform.position;

		FacebookManager.inst.AddFBIcon(UserDataCtrl.loadUserStage(),UserDataCtrl.fb_login_id,UserDataCtrl.nickname);	





		// icon_mask is created only here, so AddMask, ClearMask or PushMask before InitMap would
		// throw.
		icon_mask = new List<Rect>();
		ClickBack = true;
		SaveDone = false;
		CountStars();
	}

	private bool fbMoveInit = false;
	private bool fbMoveDone = false;

	/// <summary>
	/// Screen rectangles with a top-left origin. In WORLD state, a touch that begins inside any of
	/// them is ignored.
	/// </summary>
	private List<Rect> icon_mask;
	public void AddMask(Rect r)
	{
		icon_mask.Add(r);
	}

	public void ClearMask()
	{
		icon_mask.Clear();
	}

	/// <summary>
	/// Removes the most recently added rectangle; throws on an empty list.
	/// </summary>
	public void PushMask()
	{
		icon_mask.RemoveAt(icon_mask.Count-1);
	}

	// Update is called once per frame
	void Update ()
	{
        // Cancels any drag while the title scene blocks map movement, so the drag does not resume
        // later.
        if (TitleSceneCtrl.inst == null || !TitleSceneCtrl.inst.canMoveMap())
        {
            isHold = false;
            return;
        }
		
		// Only IDLE falls through to the input handling below; every other state returns, so
		// touches are ignored during a pan, an unlock or a change.
		switch (event_state) 
		{
		    case MAP_EVENT_STATE.INIT:
			    return;
		    case MAP_EVENT_STATE.ZOOMING:
			    zoomProcess();
			    return;
		    case MAP_EVENT_STATE.UNLOCKING:
			    unlockProc();
			    return;
		    case MAP_EVENT_STATE.ZOOM_DONE:
			    return;

		    case MAP_EVENT_STATE.IDLE:
			    if (current_state == MAP_STATE.WORLD)
			    {
                    // Coasting. The speed drops by map_acc each frame and x moves by half the
                    // speed. For example, a release speed of 4 gives acc 8, so the speed is 2
                    // after 0.25 s, and the coast stops at 0.5 s.
                    if (move_state == 1)
                    {
                        map_move_timer += Time.deltaTime;

                        map_speed.x -= map_acc.x * Time.deltaTime;
                        map_speed.y -= map_acc.y * Time.deltaTime;
                        Vector3 m = new Vector3(0, 0, 0);
                        m.x = map_speed.x * Time.deltaTime * 0.5f;
                        moveMap(m);
                        if (map_move_timer >= 0.5f)
                        {
                            move_state = 0;
                        }
                    }
                    else if (isHold)
                    {
                        Vector3 m = new Vector3(0, 0, 0);
                        // Pixel motion since the last frame, divided by sdp; only the x part
                        // reaches the map.
                        float movex = (touch_pos.x - last_pos.x) / TitleSceneCtrl.inst.sdp;
                        float movez = (touch_pos.y - last_pos.y) / TitleSceneCtrl.inst.sdp;

                        map_move_timer += Time.deltaTime;

                        m.x = movex * Time.deltaTime * 2;
                        // Adds this frame's displacement to the running total that the release
                        // divides by drag time.
                        map_speed.x += m.x;
                        map_speed.y += m.z;
                        moveMap(m);

                        // Only motion after this frame is counted next time.
                        last_pos = touch_pos;
                    }
			    }
                break;
		    case MAP_EVENT_STATE.CHANGE:
			    return;
		}


		// On devices, every touch is handled each frame. On other platforms the left mouse button
		// stands in: down gives Began, held gives Moved, up gives Ended. GetMouseButton is also
		// true on the down frame, so isDown tells Began apart.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			// タッチでの処理
			
			int touch_cnt = Input.touchCount;
			if (touch_cnt > 0)
			{
				for (int i = 0; i < touch_cnt; i++)
				{
					Touch t = Input.GetTouch(i);
					Vector2 touch = t.position;
					doTouchSelect(touch,t.phase);
				}
			}
		}
		else
		{
            bool isDown = Input.GetMouseButtonDown(0);
			if (Input.GetMouseButtonUp(0))
			{
				Vector2 touch = Input.mousePosition;
				doTouchSelect(touch,TouchPhase.Ended);
			}
			else if(Input.GetMouseButton(0))
			{
				Vector2 touch = Input.mousePosition;
				doTouchSelect(touch,isDown?TouchPhase.Began:TouchPhase.Moved);
			}
		}

		// Recomputed every idle frame; icon positions are pushed only while the area-select page
		// is shown.
		MapScrollOffset = MapSavePos - tf_map.transform.position;
		if (TitleSceneCtrl.currentPage == PAGE_INDEX.SELECT_AREA)
		{
			FacebookManager.inst.UpdateMapPositions(current_state,ref MapScrollOffset);
		}
	}

	public bool ClickBack = true;


	public float turn_time = 0.0f;
	/// <summary>
	/// Call once per frame until it returns true. It returns true at once if the icon is already at
	/// or past country cnum, and true again on the frame it arrives. On arrival it raises the
	/// icon's area by one, resets the sub-area and rebuilds the first stage icon from area*36.
	/// </summary>
	public bool MoveTo(int cnum)
	{
		FacebookAreaPage fAP = FacebookManager.inst.GetPlayerIcon();

		if(cnum<=fAP.GetAREA)
		{
			return true;
		}

		if(SaveDone==false)
		{
			// For example, with GetAREA 1 the value saved is 2*12*3 = 72.
			UserDataCtrl.SaveUserStage((fAP.GetAREA+1) * 12 * 3);
			SaveDone = true;
		}

		
		// Stop points were computed at MapSavePos; subtracting the scroll offset moves the target
		// to where the map sits now.
		Vector3 ArrivalPos = FacebookManager.inst.StopPoint[cnum]-(MapSavePos - tf_map.transform.position);
	
		Vector3 StartPos = fAP.GetFrame().transform.position;

		fAP.GetFrame().SetActiveRecursively(true);

		if(fAP.GetFrame().transform.position!=ArrivalPos)
		{
			fAP.GetFrame().transform.position = MoveAnimatiom(StartPos,ArrivalPos,0.7f,true);
			fAP.AnimateFrame();
		
			// The check uses the position from before this frame's step. Within 0.1 in x and z the
			// icon snaps to the target, because the step only ever covers a fraction of the gap.
			if(Mathf.Abs(ArrivalPos.x - StartPos.x)<0.1f && Mathf.Abs(ArrivalPos.z - StartPos.z)<0.1f)
			{
				fAP.GetFrame().transform.position = ArrivalPos;
				fAP.GetAREA=fAP.GetAREA+1;
				fAP.GetSUBAREA=0;
				FacebookManager.inst.stage_icons[0].Init(fAP.GetAREA*3*12,0,null);
				return true;
			}

		}

		return false;
	}

	/// <summary>
	/// Same per-frame contract as MoveTo, within a country. Positions are compared as
	/// country*36+subarea: a target of (1,2) gives 38 against an icon at (1,1), 37, so the icon
	/// moves. A num of 0 returns true at once because the first sub-area needs no walk.
	/// </summary>
	public bool SubMoveTo(int cnum,int num)
	{
		FacebookAreaPage fAP = FacebookManager.inst.GetPlayerIcon();

		if(cnum*3*12+num <= fAP.GetAREA*3*12+fAP.GetSUBAREA || num==0)
		{
			return true;
		}
		
		
		if(SaveDone==false)
		{
			// For example, area 1 and sub-area 1 save 36 + 2*12 = 60.
			UserDataCtrl.SaveUserStage((fAP.GetAREA*12*3) + (fAP.GetSUBAREA+1)*12);
			SaveDone = true;
		}

		
		Vector3 ArrivalPos = FacebookManager.inst.SubStopPoint[cnum*3+num]-(MapSavePos - tf_map.transform.position);
		
		Vector3 StartPos = fAP.GetFrame().transform.position;
		
		if(fAP.GetFrame().transform.position!=ArrivalPos)
		{
			fAP.AnimateFrame();
			
			fAP.GetFrame().transform.position = MoveAnimatiom(StartPos,ArrivalPos,0.5f,true);

			if(Mathf.Abs(ArrivalPos.x - StartPos.x)<0.1f && Mathf.Abs(ArrivalPos.z - StartPos.z)<0.1f)
			{
				fAP.GetFrame().transform.position = ArrivalPos;
				fAP.GetSUBAREA=fAP.GetSUBAREA+1;
				FacebookManager.inst.stage_icons[0].Init(fAP.GetAREA*3*12 + fAP.GetSUBAREA*12,0,null);
				return true;
			}

		}
		
		return false;
	}


	/// <summary>
	/// Moves StartPos by a fraction deltaTime/time of the remaining gap, so the steps shrink as the
	/// icon nears the target. For example, from x 0 toward 7 with time 0.7 and deltaTime 0.1, x
	/// becomes 1. With turnMove, z also gets a cosine wobble of 0.05 driven by turn_time, which
	/// this file only ever increases.
	/// </summary>
	public Vector3 MoveAnimatiom(Vector3 StartPos,Vector3 ArrivalPos,float time,bool turnMove)
	{
		if(turnMove==false)
			StartPos = (((ArrivalPos - StartPos)/time)*Time.deltaTime) + StartPos;
		else
		{
			turn_time+=Time.deltaTime;


			StartPos.x = (((ArrivalPos.x - StartPos.x)/time)*Time.deltaTime) + StartPos.x;
			StartPos.z = (((ArrivalPos.z - StartPos.z)/time)*Time.deltaTime) + StartPos.z + Mathf.Cos(turn_time *10)*0.05f;
		}

		return StartPos;

	}


	private void doTouchSelect(Vector2 touch,TouchPhase phase)
	{
		switch (phase)
		{
		    case TouchPhase.Began:
			if (current_state == MAP_STATE.WORLD)
			{
			    Vector2 mtouch = touch;
			    // Flips y to the top-left origin used by the mask rectangles.
			    mtouch.y = Screen.height - mtouch.y;
                foreach (Rect r in icon_mask)
                {
                    if (r.Contains(mtouch))
                    {
                      
                        return;
                    }
                }
			}

			// タッチ座標からRayを飛ばしてぶつかったコライダを調べる
					
			Ray ray = Camera.main.ScreenPointToRay(touch);			
			// Only colliders within 100 units of the camera can be picked.
			RaycastHit raycastHit = new RaycastHit();		
			if (Physics.Raycast(ray, out raycastHit, 100))
			{
				if (current_state == MAP_STATE.WORLD)
				{
					// ワールドマップ状態の処理
					if (raycastHit.collider.name == "map")
					{
                        // Starting a drag resets both timers and the speed, which also ends any
                        // fling still coasting.
                        isHold = true;
						touch_pos = touch;
						last_pos = touch_pos;
						map_move_timer = 0;
						move_state = 0; 
						map_speed = Vector2.zero;
					}
									
                    else
                    {
                        for (int i = 0; i < country_list.Count; i++)
                        {
                        	// Labels are matched by name, "label_" plus the country name. A locked
                        	// country, or index 7, is ignored, but the touch is still used up.
                        	if (raycastHit.collider.name == "label_" + country_list[i].name)
                        	{
                                if (!country_list[i].isLock && i != 7)
								{
									current_country_idx=i;
									goSubAreaState(false);
								}
								return;
							}
						}
					}
				}
				else if (current_state == MAP_STATE.COUNTRY)
				{
					// 国の拡大マップ状態の時の処理
					CountryData currentcountry = country_list[current_country_idx];
					for (int i = 0; i < currentcountry.area_data.Count; i++)
					{
						// Matches the "sub_" names that newAreaData gives each ani_obj.
						if (raycastHit.collider.name == "sub_" + currentcountry.area_data[i].name) 
						{
							if (!currentcountry.area_data[i].isLock)
							{
								current_area_idx=i;
								goStageState(false);
							}
							return;
						}
					}
				}
			}
			break;
		    case TouchPhase.Moved:
			if (isHold == true)
			{
				hold_timer += Time.deltaTime;
				touch_pos = touch;				
			}
			break;
		    case TouchPhase.Ended:
			if (isHold == true)
			{
                // Only a short drag flings. For example, 1.2 units in 0.3 s gives speed 4, and
                // dividing by 0.5 gives acc 8, so the coast ends in 0.5 s.
                if (hold_timer <= 0.2f)
                {
                    map_speed.x = map_speed.x / map_move_timer;
                    map_speed.y = map_speed.y / map_move_timer;
                    map_acc.x = map_speed.x / 0.5f;
                    map_acc.y = map_speed.y / 0.5f;
                    move_state = 1;
                }

                hold_timer = 0;
                map_move_timer = 0;
				isHold = false;
			}
			break;
		}
	}

	/// <summary>
	/// Only x is clamped; z is free. The correction is done with Translate, in the same space as
	/// the move.
	/// </summary>
	private void moveMap(Vector3 m)
	{
		tf_map.Translate(m);

		if (tf_map.position.x > max_x)
		{
			tf_map.Translate(max_x - tf_map.position.x, 0, 0);
		}
		else if (tf_map.position.x < min_x)
		{
			tf_map.Translate(min_x - tf_map.position.x, 0, 0);
		}
	}


	private void setStage(AreaData adata)
	{
		TitleSceneCtrl.inst.changePage(PAGE_INDEX.SELECT_STAGE);
	}

	/// <summary>
	/// An index out of range falls back to the first country; an empty list throws.
	/// </summary>
	public CountryData getCountryData(int idx)
	{
		if (idx >= 0 && idx < country_list.Count)
		{
			return country_list[idx];
		}
		return country_list[0];
	}

	/// <summary>
	/// Reads lines of the form name, x:y:z position, x:y:z default position. Reading stops at the
	/// first empty line, and lines starting with '#' are skipped. Each country then loads its own
	/// file, data/stage/&lt;name&gt;.
	/// </summary>
	private void initArea()
	{
		country_list = new List<CountryData>();
		TextAsset ta = Resources.Load("data/stage/area") as TextAsset;
		StringReader reader = new StringReader(ta.text);
		string line;
		int country_no = 0;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length <= 0) break;
			if (line[0] == '#') {	// コメント行
				continue;
			}
			string[] buf = line.Split(",".ToCharArray());
			string[] tmp = buf[1].Split(":".ToCharArray());
			Vector3 pos;
			pos.x = float.Parse(tmp[0]);
			pos.y = float.Parse(tmp[1]);
			pos.z = float.Parse(tmp[2]);
			tmp = buf[2].Split(":".ToCharArray());
			Vector3 default_pos;
			default_pos.x = float.Parse(tmp[0]);
			default_pos.y = float.Parse(tmp[1]);
			default_pos.z = float.Parse(tmp[2]);
			country_list.Add( newCountryData(buf[0], pos, default_pos, country_no) );
            // The updated record is stored back into country_list so that the list entry carries
            // area_data.
            CountryData temp = country_list[ country_no];
            temp.area_data = initSubArea(buf[0], pos.y, country_no);
            country_list[country_no] = temp;
			country_no++;
		}

	}

	/// <summary>
	/// Reads lines of the form name, x:y:z, stage count, star requirement, with the same blank-line
	/// and '#' rules. Each sub-area's world position becomes prevPos for the next, and that is how
	/// each paw trail links to the sub-area before it.
	/// </summary>
	private List<AreaData> initSubArea(string pname, float ypos, int Country_no)
	{
		List<AreaData> ret = new List<AreaData>();
		TextAsset ta = Resources.Load("data/stage/" + pname) as TextAsset;
		StringReader reader = new StringReader(ta.text);
		string line;
		int area_no = 0;
		Vector3 prevPos = Vector3.zero;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length <= 0) break;
			if (line[0] == '#') {	// コメント行
				continue;
			}
			string[] buf = line.Split(",".ToCharArray());
			string[] tmp = buf[1].Split(":".ToCharArray());
			Vector3 pos;
			pos.x = float.Parse(tmp[0]);
			pos.y = float.Parse(tmp[1]);
			pos.z = float.Parse(tmp[2]);

			AreaData adata = newAreaData(buf[0],pos,Country_no, area_no, int.Parse(buf[2]), int.Parse(buf[3]), ypos, prevPos);
			ret.Add(adata);
			prevPos = adata.gobj.transform.position;
			area_no++;
		}
		return ret;
	}

	private CountryData newCountryData(string name, Vector3 pos, Vector3 dpos, int country_no)
	{
		GameObject country_obj = GameObject.Find("map/" + name);

		CountryData cdata = new CountryData();
		cdata.name = name;
		cdata.pos = pos;
		cdata.default_pos = dpos;
		cdata.country_no = country_no;
		cdata.spot_col = new List<Collider>();
		// Label colliders go into col_list and stay enabled for WORLD touches. All other child
		// colliders are disabled and kept in spot_col for COUNTRY view.
		Collider[] col = GameObject.Find("map/" + name).GetComponentsInChildren<Collider>();
		foreach (Collider c in col)
		{
			if (c.name.IndexOf("label_") == 0)
			{
				col_list.Add(c);
				continue;
			}
			c.enabled = false;
			cdata.spot_col.Add(c);
		}

		StopPointList.Add(country_obj.transform.position);

		cdata.lock_obj = Instantiate(area_lock, Vector3.zero, Quaternion.identity) as GameObject;
		cdata.lock_obj.transform.parent = country_obj.transform;
		cdata.lock_obj.transform.localPosition = new Vector3(0, 0.3f, 0);
		cdata.lock_obj.transform.localEulerAngles = new Vector3(90.0f, 180.0f, 0);
		cdata.lock_obj.transform.localScale = new Vector3(0.0018f, 0.0018f, 0.0018f);
		cdata.road_obj = country_obj.transform.Find("obj/way").gameObject;
		cdata.mark_obj = country_obj.transform.Find("obj/mark").gameObject;

		// The first country is always unlocked; any other stays locked while the previous
		// country's stat is NOT_CLEAR.
		cdata.isLock = (country_no == 0) ? false : (UserDataCtrl.getAreaStat(country_no - 1) == STAGE_STAT.NOT_CLEAR);

		cdata.lock_obj.SetActiveRecursively(cdata.isLock);
		cdata.road_obj.SetActiveRecursively(!cdata.isLock);
		cdata.mark_obj.SetActiveRecursively(!cdata.isLock);


		// A country that is unlocked and cleared itself, other than index 7, gets the cleared
		// label material.
		if (cdata.isLock == false && UserDataCtrl.getAreaStat(country_no) != STAGE_STAT.NOT_CLEAR && country_no != 7)
		{
			Transform tlabel = cdata.mark_obj.transform.Find("cont/label_" + name);
			if (tlabel != null)
			{
				tlabel.gameObject.renderer.sharedMaterial = Resources.Load("map/model/Materials/maplabel_clear") as Material;
			}
		}

		// Enables col_list[country_no + 1]. This matches the country's own label only if each
		// earlier country added exactly one label collider.
		if (country_no + 1 < col_list.Count)
		{
			col_list[country_no + 1].enabled = !cdata.isLock;
		}

		return cdata;
	}

	// プレイヤーの進行状態にしたがって看板を切り替え
	private void ResetWorldMarks()
	{
		foreach (CountryData c in country_list)
		{
			c.lock_obj.SetActiveRecursively(c.isLock);
			c.mark_obj.SetActiveRecursively(!c.isLock);
			c.road_obj.SetActiveRecursively(!c.isLock);
		}
	}

	private AreaData newAreaData(string name, Vector3 pos,int country_no, int area_no, int stage_count, int star_req, float ypos, Vector3 prevPos)
	{
		AreaData adata = new AreaData();
		adata.name = name;
		adata.pos = pos;
		adata.area_no = area_no;
		adata.stageCount = stage_count;
		adata.star_req = star_req;
		// The first sub-area of each country is always unlocked. Any other one is locked until the
		// sub-area named in temp_area_name is cleared.
		adata.isLock = (area_no == 0) ? false : (UserDataCtrl.getSubAreaStat(temp_area_name) == STAGE_STAT.NOT_CLEAR);
		bool areaClear = (UserDataCtrl.getSubAreaStat(name) != STAGE_STAT.NOT_CLEAR);

		adata.gobj = GameObject.Find(name);
		SubStopPointList.Add(adata.gobj.transform.localPosition);
		if (adata.gobj != null)
		{
			adata.lock_obj = Instantiate(subarea_lock, Vector3.zero, Quaternion.identity) as GameObject;
            adata.ani_obj = Instantiate(areaClear ? subarea_animc: subarea_anim, Vector3.zero, Quaternion.identity) as GameObject;

            // Sub-areas whose country y is below 9 get prints twice as large and half as many.
            float footprintScale = ypos >= 9 ? 1 : 2;

			adata.ani_obj.name = "sub_" + adata.gobj.name;
			adata.lock_obj.transform.parent = adata.gobj.transform;
			adata.lock_obj.transform.localPosition = new Vector3(0, 0.3f, 0);
			adata.lock_obj.transform.localEulerAngles = new Vector3(90.0f, 180.0f, 0);
			adata.lock_obj.transform.localScale = new Vector3(0.0020f, 0.0020f, 1f);
			adata.ani_obj.transform.parent = adata.gobj.transform;
			adata.ani_obj.transform.localPosition = new Vector3(0, 0.3f, 0);
			adata.ani_obj.transform.localEulerAngles = new Vector3(90.0f, 180.0f, 0);
			adata.ani_obj.transform.localScale = new Vector3(footprintScale, footprintScale, footprintScale);

			if (area_no > 0)
			{
				Vector3 d = prevPos - adata.gobj.transform.position;
				float dist = d.magnitude;
				d.Normalize();
				// For example, distance 2.4 at scale 2 gives round(7.2)=7, then 7/2 truncated to 3
				// prints, 0.8 apart. Placed from this sub-area toward prevPos at (i+1)*unit, the
				// last print lands on the previous sub-area.
				int footPtCount = (int)(Mathf.Round(dist * 3f)/footprintScale);
				float unit = dist / footPtCount;
				adata.footprints = new GameObject[footPtCount];
				// hps is perpendicular to d in the ground plane, so even and odd prints alternate
				// sides by 0.08*scale.
				Vector3 hps = new Vector3(-d.z, 0, d.x);
				float ang = Vector3.Angle(Vector3.forward, d);
				if (d.x < 0)
				{
					ang = -ang;
				}
				// Signed yaw from forward, converted to radians because the two-argument
				// RotateAround overload takes radians. A random ±0.2 is added to each print.
				ang *= Mathf.Deg2Rad;

				for (int i = 0; i < footPtCount; i++)
				{
					int od = (i % 2 == 0) ? 1 : -1;
					adata.footprints[i] = Instantiate(adata.isLock ? catpawlock : catpaw) as GameObject;
					// Placed while parented to the map, then moved under the sub-area so hiding
					// the sub-area hides its trail.
					adata.footprints[i].transform.parent = tf_map;
					adata.footprints[i].transform.position = adata.gobj.transform.position + (i+1) * unit * d + Vector3.up * 0.1f + od * hps * 0.08f * footprintScale;
					adata.footprints[i].transform.localScale = new Vector3(0.0002f * footprintScale, 0.0002f * footprintScale, 0.0002f * footprintScale);
					adata.footprints[i].transform.localEulerAngles = new Vector3(270, 0, 0);
					adata.footprints[i].transform.RotateAround(Vector3.up, ang + UnityEngine.Random.Range(-0.2f, 0.2f));
					adata.footprints[i].transform.parent = adata.gobj.transform;

				}
			}

            // Sub-areas start hidden; goSubAreaState shows the ones of the entered country.
            adata.gobj.SetActiveRecursively(false);
		}
        temp_area_name = name;
		return adata;
	}

	/// <summary>
	/// Shows cix as locked and pans to its default position in NEXT_COUNTRY state. zoomProcess then
	/// walks the icon and unlocks current_country_idx + 1, so the lock shown here is cleared only
	/// when cix equals that index.
	/// </summary>
	public void SetNextGoWorld(int cix)
	{
		cdata = country_list[cix];
		target_pos = cdata.default_pos;
		zoom_speed = (cdata.default_pos - tf_map.position) / zoom_time;
		event_state = MAP_EVENT_STATE.ZOOMING;
		current_state = MAP_STATE.NEXT_COUNTRY;
		
		cdata.isLock = true;
		cdata.lock_obj.SetActiveRecursively(cdata.isLock);
		cdata.road_obj.SetActiveRecursively(!cdata.isLock);
		cdata.mark_obj.SetActiveRecursively(!cdata.isLock);

        country_list[cix] = cdata;
        

		csound.SeReq(0);

		fbMoveDone = false;
		fbMoveInit = false;
	}

	/// <summary>
	/// Switches back to world view: label and map colliders on, the current country's spot
	/// colliders off, marks reset and sub-areas hidden. It then pans to the country's default
	/// position.
	/// </summary>
	public void goWorld()
	{
		current_state = MAP_STATE.WORLD;

		foreach (Collider col in col_list) {
			col.enabled = true;
		}
		foreach (Collider col in cdata.spot_col) {
			col.enabled = false;
		}

		ResetWorldMarks();

		foreach (AreaData adata in cdata.area_data)
		{	
			adata.gobj.SetActiveRecursively(false);
        }
        
		target_pos = cdata.default_pos;
		zoom_speed = (cdata.default_pos - tf_map.position) / zoom_time;

		event_state = MAP_EVENT_STATE.ZOOMING;

		csound.SeReq(0);
	}
	
	public void SetCurrentCountryArea(int country, int subarea)
	{
		current_country_idx = country;
		current_area_idx = subarea;
	}
	
	/// <summary>
	/// Copies the chosen sub-area into UserDataCtrl before changing page. Country 0, sub-area 1
	/// triggers a one-time event, recorded through WriteSubAreaEvent, that loads the Story scene.
	/// </summary>
	public void goStageState(bool noEffect = false)
	{
		adata = cdata.area_data[current_area_idx];
		UserDataCtrl.current_subarea = adata.name;
		UserDataCtrl.current_subarea_no = adata.area_no;
		UserDataCtrl.current_area_no = cdata.country_no;
		UserDataCtrl.current_stage_max = adata.stageCount;
		UserDataCtrl.current_stage = 0;

		if (current_country_idx == 0 && current_area_idx == 1)
		{
			if (UserDataCtrl.ReadSubAreaEvent(1) == 0)
			{
				MouseInventory.inst.addNewMouse(MOUSE_DATA.KNIGHT);
				MouseInventory.inst.selectMouse(3);
				UserDataCtrl.WriteSubAreaEvent(1, 1);
				PlayerPrefs.SetInt("MAP_EVENT", 2);
				PlayerPrefs.SetString("SVAR_gotopage","Title");
				NativeAPI.DisplayLoading(true);
				Application.LoadLevel("Story");
			}
		}

		if (!noEffect)
		{
			Instantiate(Resources.Load("Prefabs/special/title/selectstage"), adata.ani_obj.transform.position, Quaternion.identity);
		}

		TitleSceneCtrl.inst.changePage(PAGE_INDEX.SELECT_STAGE);
	}


	/// <summary>
	/// Enters COUNTRY view: world colliders off and spot colliders on, each sub-area shown with
	/// either its lock or its animation, all country marks hidden. Then it jumps to or pans toward
	/// cdata.pos. Country 5 first triggers a one-time Story event.
	/// </summary>
	public void goSubAreaState(bool noAnim = false)
	{
		if (current_country_idx == 5 )
		{
			if (UserDataCtrl.ReadSubAreaEvent(2) == 0)
			{
				UserDataCtrl.current_area_no = 5;
				UserDataCtrl.current_subarea_no = 0;
				UserDataCtrl.current_stage = 0;
				UserDataCtrl.WriteSubAreaEvent(2, 1);
				PlayerPrefs.SetInt("MAP_EVENT", 8);
				PlayerPrefs.SetString("SVAR_gotopage","Title");
				NativeAPI.DisplayLoading(true);
				Application.LoadLevel("Story");
			}
		}
		
        cdata = country_list[current_country_idx];
        UserDataCtrl.current_area = cdata.name;
        current_state = MAP_STATE.COUNTRY;
        
        TitleSceneCtrl.inst.currentSubAreaTex = Resources.Load("GUIs/title/headers/select_" + cdata.name.ToLower() + "_stage") as Texture2D;
        
        foreach (Collider col in col_list)
        {
			col.enabled = false;
		}

		foreach (Collider col in cdata.spot_col)
		{
			col.enabled = true;
		}
		foreach (AreaData adata in cdata.area_data)
		{
			adata.gobj.SetActiveRecursively(true);
			adata.lock_obj.SetActiveRecursively(adata.isLock);
			adata.ani_obj.SetActiveRecursively(!(adata.isLock));
		}

		foreach (CountryData cc in country_list)
		{
			cc.lock_obj.SetActiveRecursively(false);
			cc.mark_obj.SetActiveRecursively(false);
			cc.road_obj.SetActiveRecursively(false);
		}

		if (noAnim)
        {
            tf_map.transform.position = cdata.pos;
        }
        else
        {
            target_pos = cdata.pos;
            zoom_speed = (cdata.pos - tf_map.position) / zoom_time;
            event_state = MAP_EVENT_STATE.ZOOMING;
        }

        csound.SeReq(0);
    }


	/// <summary>
	/// Puts the sub-area back into its locked look and gives every print the locked material. It
	/// then records which sub-area to animate and enters UNLOCKING, so unlockProc runs each frame.
	/// </summary>
	public void SetSubstageUnlock(int c, int sa)
	{
		CountryData cc = country_list[c];
		AreaData aa = cc.area_data[sa];
		aa.lock_obj.SetActiveRecursively(true);
		aa.ani_obj.SetActiveRecursively(false);
		Material lockedPaw = Resources.Load("map/model/Materials/catpawlock") as Material;
		unlockPaw = Resources.Load("map/model/Materials/catpaw") as Material;
		for (int i = 0; i < aa.footprints.Length; i++)
		{
			aa.footprints[i].renderer.material = lockedPaw;
		}

		unlockCountry = c;
		unlockSubarea = sa;
		unlockTime = 0;
		unlockStep = 0;
		event_state = MAP_EVENT_STATE.UNLOCKING;

		MapScrollOffset = MapSavePos - tf_map.transform.position;
		FacebookManager.inst.UpdateMapPositions(current_state, ref MapScrollOffset);

		fbMoveDone = false;
	}

	private int unlockCountry;
	private int unlockSubarea;
	private float unlockTime;
	private int unlockStep;
	private Material unlockPaw;
	
	private void unlockProc()
	{
		// Runs at three steps per second. The condition unlockTime > unlockStep reveals at most
		// one print per frame, starting from the print nearest the previous sub-area. For example,
		// 4 prints finish about 1 s in.
		unlockTime += Time.deltaTime * 3;

		CountryData cc = country_list[unlockCountry];
		AreaData aa = cc.area_data[unlockSubarea];
		int ct = aa.footprints.Length;

		// ここで、FBロケーションの更新処理記述、ロケーションが動くまでClickBack(ここはTitleSceneCtrlのクリックバックと別物)とかで制限をかける。
		if (SubMoveTo(unlockCountry,unlockSubarea))
		{
			ClickBack = true;
			fbMoveDone = true;
		}
		else
		{
			ClickBack = false;
		}
       

		if (unlockTime > unlockStep && unlockStep < ct)
		{
			aa.footprints[ct - unlockStep - 1].renderer.material = unlockPaw;
			unlockStep++;
		}

		// Ends only when every print is revealed and the icon has arrived, whichever comes last.
		if (unlockStep >= ct && fbMoveDone == true)
		{
			aa.lock_obj.SetActiveRecursively(false);
			aa.ani_obj.SetActiveRecursively(true);
			csound.SeReq(4);
			event_state = MAP_EVENT_STATE.IDLE;
		}
	}

	/// <summary>
	/// Moves the map linearly until zoom_timer reaches zoom_time, then snaps to target_pos. In
	/// NEXT_COUNTRY, the state stays ZOOMING and the timer is not reset, so this branch repeats
	/// each frame. The first frame resets marks, later frames call MoveTo, and arrival unlocks the
	/// next country and returns to WORLD.
	/// </summary>
	private void zoomProcess()
	{
		zoom_timer += Time.deltaTime;
		
		if (zoom_timer >= zoom_time)
		{
			tf_map.position = target_pos;
			
			if (current_state == MAP_STATE.AREA)
			{
				TitleSceneCtrl.inst.changePage(PAGE_INDEX.SELECT_STAGE);
			}
			if (current_state == MAP_STATE.NEXT_COUNTRY)
			{		
				if (!fbMoveInit)
				{
					fbMoveInit = true;
					MapScrollOffset = MapSavePos - tf_map.transform.position;
					FacebookManager.inst.UpdateMapPositions(MAP_STATE.WORLD,ref MapScrollOffset);

					ResetWorldMarks();

					foreach (AreaData adata in country_list[current_country_idx].area_data)
					{	
						adata.gobj.SetActiveRecursively(false);
					}
				}
				else if (MoveTo(current_country_idx + 1))
				{
					fbMoveDone = true;
				}

				if (fbMoveDone)
				{
					current_state = MAP_STATE.WORLD;
					csound.SeReq(4);

					zoom_timer = 0;

					int cnext = current_country_idx + 1;
					cdata = country_list[cnext];
					cdata.isLock = false;
					cdata.lock_obj.SetActiveRecursively(cdata.isLock);
					cdata.road_obj.SetActiveRecursively(!cdata.isLock);
					cdata.mark_obj.SetActiveRecursively(!cdata.isLock);
					
					country_list[cnext] = cdata;

					foreach (Collider col in col_list)
					{
						col.enabled = true;
					}
					foreach (Collider col in cdata.spot_col)
					{
						col.enabled = false;
					}

					ResetWorldMarks();

					TitleSceneCtrl.inst.StartTutorial();

					event_state = MAP_EVENT_STATE.IDLE;
				}
			}
			else
			{

				zoom_timer = 0;
				event_state = MAP_EVENT_STATE.IDLE;
			}
		}
		else
		{
			FacebookManager.inst.HideMapIcons();
			tf_map.Translate(zoom_speed * Time.deltaTime);
		}
		
	}
	
	public string getCurrentAreaName()
	{
		return country_list[current_country_idx].area_data[current_area_idx].name;
	}

	public AreaData getCurrentAreaData()
	{
		return country_list[current_country_idx].area_data[current_area_idx];
	}
	
	public CountryData getCountryData()
	{
		return country_list[current_country_idx];
	}
	
	private Vector3 Vec2ToVec3(Vector2 v)
	{
		return new Vector3(v.x, v.y, 0);
	}

    /// <summary>
    /// Marks every country, sub-area and stage as three stars, then reloads Title so InitMap
    /// rebuilds from the saved state. Stage keys are the sub-area name with the stage index
    /// appended.
    /// </summary>
    public void unlockAllStage()
    {
        foreach (CountryData cc in country_list)
        {
            UserDataCtrl.saveAreaStat(cc.country_no, STAGE_STAT.THREE_STAR);
            foreach (AreaData aa in cc.area_data)
            {
                UserDataCtrl.saveSubAreaStat(aa.name, STAGE_STAT.THREE_STAR);
                for (int j = 0; j < aa.stageCount; j++)
                {
                    UserDataCtrl.saveStageStat(aa.name + j, STAGE_STAT.THREE_STAR);
                }
            }
        }
        Application.LoadLevel("Title");
    }

	/// <summary>
	/// The area stat uses i, while the sub-areas come from the current country. LastClearedStage
	/// becomes (i+1)*36; for example, i=2 gives 108.
	/// </summary>
	public void unlockcountry(int i)
	{		
		UserDataCtrl.saveAreaStat(i, STAGE_STAT.THREE_STAR);
		foreach (AreaData aa in getCountryData().area_data)
		{
			UserDataCtrl.saveSubAreaStat(aa.name, STAGE_STAT.THREE_STAR);
			for (int j = 0; j < aa.stageCount; j++)
			{
				UserDataCtrl.saveStageStat(aa.name + j, STAGE_STAT.THREE_STAR);

				int GlobalStageNumber = (i+1) * 12 * 3;
				
				PlayerPrefs.SetInt ("LastClearedStage", GlobalStageNumber);
				
			}
		}
        Application.LoadLevel("Title");
	}

	public void unlockstage (int i)
	{			
		UserDataCtrl.saveStageStat(getCurrentAreaData().name + i, STAGE_STAT.THREE_STAR);

		// For example, country 1, sub-area 2, stage 5 gives 36 + 24 + 5 = 65.
		int GlobalStageNumber = getCountryData().country_no * 12 * 3 + getCurrentAreaData().area_no * 12 + i;

		PlayerPrefs.SetInt ("LastClearedStage", GlobalStageNumber);
        Application.LoadLevel("Title");
    }

	public void lockstage ()
	{

		int n = getCurrentAreaData().stageCount;
		for (int i = 0; i < n; i++)
		{
			UserDataCtrl.saveStageStat(getCurrentAreaData().name + i, STAGE_STAT.NOT_CLEAR);
		}
		Application.LoadLevel("Title");
	}

	/// <summary>
	/// Casts each stage's STAGE_STAT to int and adds it up, so the total depends on the enum's
	/// numeric values. When RefreshRank is set, rank and max energy are recomputed and energy
	/// refilled once before the flag clears.
	/// </summary>
	public void CountStars()
	{
		int starCount = 0;

		foreach (CountryData cc in country_list)
		{			
			foreach (AreaData aa in cc.area_data)
			{
				for (int j = 0; j < aa.stageCount; j++)
				{
					STAGE_STAT stageStar = UserDataCtrl.getStageStat(aa.name, j);
					starCount += ((int)stageStar);
				}
			}
		}
		UserDataCtrl.total_stars = starCount;


		if (UserDataCtrl.RefreshRank == true)
		{
			UserDataCtrl.player_rank = UserDataCtrl.CalculateRank(starCount);
			UserDataCtrl.MAX_ENERGY = UserDataCtrl.GetTotalEnergyAmount();
			UserDataCtrl.addEnergy(UserDataCtrl.MAX_ENERGY);
			UserDataCtrl.RefreshRank = false;
		}

		NativeAPI.PostScore("en1", starCount);
	}

	/// <summary>
	/// Resets every stat to NOT_CLEAR and LastClearedStage to 0, then reloads Title.
	/// </summary>
	public void lockAllStage()
	{
		foreach (CountryData cc in country_list)
		{
			UserDataCtrl.saveAreaStat(cc.country_no, STAGE_STAT.NOT_CLEAR);
			foreach (AreaData aa in cc.area_data)
			{
				UserDataCtrl.saveSubAreaStat(aa.name, STAGE_STAT.NOT_CLEAR);
				for (int j = 0; j < aa.stageCount; j++)
				{
					UserDataCtrl.saveStageStat(aa.name + j, STAGE_STAT.NOT_CLEAR);
					PlayerPrefs.SetInt("LastClearedStage",0);
				}
			}
		}
		Application.LoadLevel("Title");
	}
}
