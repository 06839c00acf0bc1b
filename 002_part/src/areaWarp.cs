/*
 * World-map data: AREA_INDEX names the regions, with TOTAL as their count. AreaData holds one
 * area's position, lock state, star requirement and scene objects. CountryData groups a country's
 * areas with its spot colliders and marker objects.
 */
using UnityEngine;

public enum AREA_INDEX
{
    JAPAN,
    CHINA,
    KOREA,
    USA,
    CENTRAL_AMERICA,
    MAYA,
    INCA,
    COMINGSOON,
    TOTAL
}							
public struct AreaData{
	public string name;
	public Vector3 pos;
	public int area_no;
	public int stageCount;
	public bool isLock;
	public int star_req;
	public GameObject gobj;
	public GameObject lock_obj;
	public GameObject ani_obj;
	
	public GameObject[] footprints;
}
public struct CountryData
{
    public string name;
    public Vector3 pos;
    public Vector3 default_pos;
    public int country_no;
    public System.Collections.Generic.List<Collider> spot_col;
    public System.Collections.Generic.List<AreaData> area_data;
    public bool isLock;
    public GameObject lock_obj;
    public GameObject road_obj;
    public GameObject mark_obj;
}
