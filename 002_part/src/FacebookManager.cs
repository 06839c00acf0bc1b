/*
 * Collects friends' stage positions as map and stage markers and places them. AddFBIcon decodes a
 * stage index and counts how many earlier calls shared its country, area and stage to get sideways
 * offsets. It keeps one FacebookAreaPage and one FacebookStagePage per user id, added together so
 * index i in map_icons and stage_icons refers to the same user. UpdateMapPositions moves the map
 * markers for the country or the area view, and MoveStart followed by repeated ProcStageSelect
 * calls moves the first stage marker while friends' markers step aside. InitFBManager must run
 * first, since it creates the lists and sets inst.
 */
using UnityEngine;
using System.Collections.Generic;


public class FacebookManager : MonoBehaviour
{
	//국가중심 pos
	public Vector3[] StopPoint;
	//각 국가 안의 스테이지 3단계
	public Vector3[] SubStopPoint;
	
	//친구리스트 (이용자)
	public List<FacebookAreaPage> map_icons;
	//친구리스트 (스테이지)
	public List<FacebookStagePage> stage_icons;
	
	//친구들의 겹치는 수 (국가)
	private int ShiftFacebook_no_Area;
	//친구들의 겹치는 수 (지역)
	private int ShiftFacebook_no_SubArea;
	//친구들의 겹치는 수 (스테이지)
	private int ShiftFacebook_no_Stage;
	//프레임리스트?
	private int Frame ;
	//리스트 중복 제거
	private int ShiftNum;
	
	/// <summary>
	/// Each AddFBIcon call appends one entry to all three lists in the same order, so index i in
	/// each describes the same earlier call.
	/// </summary>
	public List<int> SeachCountryBox = new List<int>();
	public List<int> SeachSubAreaBox = new List<int>();
	public List<int> SeachStageBox = new List<int>();
	
	//다른이용자 상세정보 팝업에서 아이콘터치 할때 그 이용자의 스테이지로 이동시켜주는 변수
	public static FacebookManager inst = null;
	private void onDestroy()
	{
		inst = null;
	}
	
	//페이스북 매니저 초기화
    public void InitFBManager()
    {
        map_icons = new List<FacebookAreaPage>();
        stage_icons = new List<FacebookStagePage>();

        inst = this;
	}
	
	/// <summary>
	/// A linear search that returns the first icon with that user id, or -1.
	/// </summary>
	public int IconIndexByID(string fb_id) {
		for (int i = 0; i < map_icons.Count; ++i) {
			FacebookAreaPage icon = map_icons[i];
			if (icon.fb_user_id.Equals(fb_id))
				return i;
		}
		return -1;
	}

    public void AddFBIcon(int stage_ix, string fb_id, string fb_name)
    {
		//겹치는지 확인
		//국가가 겹치는지 확인
		if( SeachCountryBox.Count > 0 )
		{
			// The counters are fields and are never reset here, so each call that matches any
			// earlier entry adds one, whichever location matched: three calls into country 0 give
			// area offsets 0, 1 and 2.
			for( int i = 0; i < SeachCountryBox.Count; i ++ )
			{
				if( C_Location(stage_ix) == SeachCountryBox[i] )//겹칠때
				{
					ShiftFacebook_no_Area += 1;
					break;
				}
			}
		}
		SeachCountryBox.Add(C_Location(stage_ix));
		//서브지역이 겹치는지 확인
		if( SeachSubAreaBox.Count > 0 )
		{
			for( int i = 0; i < SeachSubAreaBox.Count; i ++ )
			{
				if( (S_Location(stage_ix) == SeachSubAreaBox[i]) && (C_Location(stage_ix) == SeachCountryBox[i]) )//겹칠때
				{
					ShiftFacebook_no_SubArea += 1;
					break;
				}
			}
		}
		SeachSubAreaBox.Add(S_Location(stage_ix));
		//스테이지가 겹치는지 확인
		if( SeachStageBox.Count > 0 )
		{
			for( int i = 0; i < SeachStageBox.Count; i ++ )
			{
				if( (St_Location(stage_ix) == SeachStageBox[i]) && (S_Location(stage_ix) == SeachSubAreaBox[i]) && (C_Location(stage_ix) == SeachCountryBox[i]) )//겹칠때
				{
					ShiftFacebook_no_Stage += 1;
					break;
				}
			}
		}
		SeachStageBox.Add(St_Location(stage_ix));
		
		//겹칠수는 최대 3개 까지
		if( ShiftFacebook_no_Area > 2 )
		{
			ShiftFacebook_no_Area = 2;
		}
		if( ShiftFacebook_no_SubArea > 2 )
		{
			ShiftFacebook_no_SubArea = 2;
		}
		if( ShiftFacebook_no_Stage > 2 )
		{
			ShiftFacebook_no_Stage = 2;
		}

		// pre-created map icon with same user id
	
		int ix = IconIndexByID(fb_id);
	
		FacebookAreaPage fb_icon;
		FacebookStagePage fb_stage;
		
		// A new user gets both markers appended together; a known user keeps its markers and
		// earlier offsets, and is only moved to the new stage.
		if (ix == -1) {
			fb_icon = new FacebookAreaPage();
			fb_icon.fb_user_id = fb_id;
			fb_icon.Shift_no_Area = ShiftFacebook_no_Area;
			fb_icon.Shift_no_SubArea = ShiftFacebook_no_SubArea;
			map_icons.Add(fb_icon);
			
			fb_stage = new FacebookStagePage();
			fb_stage.fb_user_id = fb_id;
			fb_stage.Shift_no = ShiftFacebook_no_Stage;
			stage_icons.Add(fb_stage);
		}
		else {
			fb_icon = map_icons[ix];
			fb_stage = stage_icons[ix];
		}
		
        fb_icon.Location(stage_ix);
        
		// Frame is passed as target and grows on every call, repeats included, so only the first
		// call gets 0 and the player's own frame texture. The x offset is 2.5 per overlap.
		fb_icon.Init(null, StopPoint[fb_icon.GetAREA] + new Vector3( 2.5f, 0f, 0f ) * ShiftFacebook_no_Area, Frame , 1.5f );
        fb_icon.fb_user_name = fb_name;
        fb_stage.Init(stage_ix, Frame,null );
        fb_stage.fb_user_name = fb_name;

		Frame ++;
    }
    
	
	//시작
	public void MoveStart()
    {
		if( stage_icons.Count == 0 )
			return;
		
		// The first stage marker is the one that moves, and ProcStageSelect acts only while its
		// MoveStart is set.
		FacebookStagePage debug = stage_icons[0];
		
		debug.MoveStart = true;
	}
	
	//스테이지 아이콘 그림
	public void StageDraw(Vector2 ScrollPos)
	{
		foreach(FacebookStagePage icon in stage_icons)
        {
            icon.Draw(ScrollPos);
        }
	}
	
	//아이콘 한개씩 이동
	public bool ProcStageSelect(int idxs,int stage_count)
	{
		if( stage_icons.Count == 0 )
			return false;

		FacebookStagePage debug = stage_icons[0];
		
		if( debug.MoveStart )
		{
		for(int i1 = 1; i1 < stage_icons.Count; i1 ++ )
		{
			if( idxs == stage_icons[i1].GetStageNum() && ShiftNum < 2 )
			{
				stage_icons[i1].ShiftFlag_fir[0] = true;
				ShiftNum ++;
			}

			if( stage_icons[i1].ShiftFlag_fir[0] )
			{
				//친구들 스테이지 비키기
				stage_icons[i1].Go_fir();
			}
		}
		
		for(int i2 = 1; i2 < stage_icons.Count; i2 ++ )
		{
			if( (idxs-1) == stage_icons[i2].GetStageNum() && ShiftNum < 2 )
			{
				stage_icons[i2].ShiftFlag_fir[1] = true;
				ShiftNum ++;
			}

			if( stage_icons[i2].ShiftFlag_fir[1] )
			{
				//친구들 스테이지 제자리로 돌리기
				stage_icons[i2].Reset_fir();
			}
		}
		

		if( debug.Moveto(idxs) )
        {
			ShiftNum = 0;
			debug.checkAutoScroll = false;
			debug.MoveStart = false;
            return true;
        }
		}
		return false;
	}

	//위치값 설정
    public void UpdateMapPositions(MAP_STATE current_state, ref Vector3 MapScrollOffset)//카메라?(스크롤 포즈)
    {
        foreach (FacebookAreaPage icon in map_icons)//친구들의 국가중심위치중 친구찍은만큼돌려서 각각
        {
            if (current_state == MAP_STATE.COUNTRY)
            {
				//국가 중심
                icon.GetFrame().transform.position = StopPoint[icon.GetAREA] +
                                                                new Vector3( 2.5f, 0f, 0f ) * icon.Shift_no_Area - MapScrollOffset;
				icon.GetFrame().transform.localScale = Vec3Scale(1.5f);

                icon.GetFrame().SetActiveRecursively(true);
            }
            else
            {
				//각국가 스테이지 3개
				int sub_slot = icon.GetAREA * 3 + icon.GetSUBAREA;
				
				if( sub_slot < SubStopPoint.Length )
				{
                icon.GetFrame().transform.position = SubStopPoint[sub_slot] + 
                                                                new Vector3( 1.3f, 0f, 0f ) * icon.Shift_no_SubArea - MapScrollOffset;
				icon.GetFrame().transform.localScale = Vec3Scale(0.7f);

				// Markers of other countries are not hidden here; HideMapIcons hides all markers.
				if( icon.GetAREA == MapCtrl.inst.getCountryData().country_no )
                	icon.GetFrame().SetActiveRecursively(true);
				}
            }
        }
    }
	
    public void HideMapIcons()
    {
        foreach (FacebookAreaPage icon in map_icons)
        {
            icon.GetFrame().SetActiveRecursively(false);
        }
    }
    
	//내 페이스북 정보 그림
    public FacebookAreaPage GetPlayerIcon()
    {
        // The first icon added is treated as the player's own.
        if (map_icons.Count > 0)
            return map_icons[0];
        return null;
    }

	public Vector3 Vec3Scale(float scl)
    {//스케일
        return new Vector3(scl, 0.0001f, scl);
    }
    
	//받아온 국가의 번호를 다시 찾는부분?
	public int C_Location(int stage_ix)
    {
        return stage_ix / 36;
    }
    public int S_Location(int stage_ix)
    {
        return ( stage_ix / 12 ) % 3;
    }
    public int St_Location(int stage_ix)
    {
        return stage_ix % 12;
    }
}
