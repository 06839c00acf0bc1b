/*
 * Serializes one record as colon-separated fields, writing type as its integer value.
 */
using UnityEngine;

public class XtraPresentDef
{
	public PRESENT_XTRA type;

	public int count;

	public string datestr;

	public int id;

	public int reason;

	public string MakeString()
	{
		return (int)type + ":" + id + ":" + count + ":" + datestr + ":" + reason;
	}
}
