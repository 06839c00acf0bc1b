/*
 * Holds one message record; MakeString joins reqid, btcnickname, userid and msg_type with '*',
 * leaving out username, the picture and the flags.
 */
using UnityEngine;

public class FBMessageDef
{
	public string reqid;

	public string username;

	public string userid;

	public string btcnickname;

	public int msg_type;

	public Texture2D pic;

	public bool pic_loaded;

	public bool overLimit;

	public bool accept;

	public string MakeString()
	{
		return reqid + "*" + btcnickname + "*" + userid + "*" + msg_type;
	}
}
