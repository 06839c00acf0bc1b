/*
 * Bridges game calls to native functions linked into the iPhone app. Each extern is declared with
 * DllImport("__Internal"), so its symbol is resolved from the app's own executable rather than
 * from a separate library. Each public method forwards its arguments unchanged when IsEnabled
 * reports the iPhone player, and otherwise does nothing or returns a neutral value. Unlike the
 * Android back end, this one keeps no state and needs no handles set up before use.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class NativeAPIi : MonoBehaviour {
	[DllImport("__Internal")]
	private static extern void _xcode_Init();
	[DllImport("__Internal")]
	private static extern void _xcode_DisplayLoading(bool show);
	[DllImport("__Internal")]
	private static extern void _xcode_DisplayText(string labels, string xposL, string yposL, int col);
	[DllImport("__Internal")]
	private static extern void _xcode_purchaseCheese(string itemid);
	[DllImport("__Internal")]
	private static extern string _xcode_getxortoken(string token);
	[DllImport("__Internal")]
	private static extern void _xcode_setclipboard(string txt);
	[DllImport("__Internal")]
	private static extern void _xcode_openfb(string profile, string pageid);
	[DllImport("__Internal")]
	private static extern void _xcode_showleaderboard(string lbid);
	[DllImport("__Internal")]
	private static extern void _xcode_postscore(string lbid, int score);
	[DllImport("__Internal")]
	private static extern void _xcode_requeststoredata();
	[DllImport("__Internal")]
	private static extern void _xcode_snspause(bool stop);
	[DllImport("__Internal")]
	private static extern void _xcode_fblogin();
	[DllImport("__Internal")]
	private static extern void _xcode_fblogout();
	[DllImport("__Internal")]
	private static extern void _xcode_fbGetReqPm();
	[DllImport("__Internal")]
	private static extern void _xcode_fbSendScore(int score);
	[DllImport("__Internal")]
	private static extern void _xcode_fbRequestScores();
	[DllImport("__Internal")]
	private static extern void _xcode_fbSendRequest(string req);
	[DllImport("__Internal")]
	private static extern void _xcode_fbSendReply(string req,string fid);
	[DllImport("__Internal")]
	private static extern void _xcode_fbGetAppRequests();

	/// <summary>
	/// Unlike the Android Init, no package name is passed.
	/// </summary>
	public static void Init()
	{
		if( IsEnabled() ){
			_xcode_Init();
		}
	}

	public static void DisplayLoading(bool show)
	{
		if( IsEnabled() ){
			_xcode_DisplayLoading(show);
		}
	}

	public static void DisplayText(string labels, string xposL, string yposL, int col)
	{
		if( IsEnabled() ){
			_xcode_DisplayText(labels,xposL,yposL,col);
		}
	}

	public static void PurchaseCheese(string itemid)
	{
		if( IsEnabled() ){
			_xcode_purchaseCheese(itemid);
		}
	}

	/// <summary>
	/// Returns the native result on iPhone and the unchanged token on other platforms.
	/// </summary>
	public static string GetXORToken(string token)
	{
		if( IsEnabled() ){
			return _xcode_getxortoken(token);
		}
		return token;
	}

	public static void SetClipboardText(string text)
	{
		if( IsEnabled() ){
			_xcode_setclipboard(text);
		}
	}

	/// <summary>
	/// Unlike on Android, both profile and pageid reach native code here.
	/// </summary>
	public static void OpenFacebookLink(string profile, string pageid)
	{
		if( IsEnabled() ){
			_xcode_openfb(profile,pageid);
		}
	}

	/// <summary>
	/// No native check is made here, so the result is always true.
	/// </summary>
	public static bool VerifyBinary()
	{
		return true;
	}

	public static void ShowLeaderboard(string lbid)
	{
		if( IsEnabled() ){
			_xcode_showleaderboard(lbid);
		}
	}

	/// <summary>
	/// The score is passed as a native int, whereas the Android back end converts it to text.
	/// </summary>
	public static void PostScore(string lbid, int score)
	{
		if( IsEnabled() ){
			_xcode_postscore(lbid, score);
		}
	}

	/// <summary>
	/// This SetNotify has no reqid parameter. Of its arguments only clear is read, and when set it
	/// calls ClearNotify with -1.
	/// </summary>
	public static void SetNotify(DateTime dateo, CalendarUnit_X repeatI, string body, string button, int badgeN, string param1, bool clear)
	{
		if (clear) {
			ClearNotify(-1);
		}
	}

	public static void ClearNotify(int reqid)
	{
	}

	public static void ConfirmExit()
	{
		if( IsEnabled() ){
	    
		}
	}

	public static void RequestStoreData()
	{
		if( IsEnabled() ){
			_xcode_requeststoredata();
		}
	}

	public static bool IsEnabled()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			return true;
		}
		return false;
	}

	/// <summary>
	/// This is the only back end in which SNSAppPause reaches native code.
	/// </summary>
	public static void SNSAppPause(bool stop)
	{
		if( IsEnabled() ){
			_xcode_snspause(stop);
		}
	}
	public static void FBLogin()
	{
		if( IsEnabled() ){
			_xcode_fblogin();
		}
	}

	public static void FBLogout()
	{
		if( IsEnabled() ){
			_xcode_fblogout();
		}
	}
	/// <summary>
	/// The public name maps to the native function _xcode_fbGetReqPm.
	/// </summary>
	public static void FBRequestWritePermission()
	{
		if( IsEnabled() ){
			_xcode_fbGetReqPm();
		}
	}


	public static void FBSendScore(int score)
	{
		if( IsEnabled() ){
			_xcode_fbSendScore(score);
		}
	}
	public static void FBRequestScores()
	{
		if( IsEnabled() ){
			_xcode_fbRequestScores();
		}
	}

	public static void FBSendRequest(string req)
	{
		if( IsEnabled() ){
			_xcode_fbSendRequest(req);
		}
	}
	/// <summary>
	/// req and fid are passed to native code in the same order.
	/// </summary>
	public static void FBSendReply(string req,string fid)
	{
		if( IsEnabled() ){
			_xcode_fbSendReply(req,fid);
		}
	}

	public static void FBGetAppRequests()
	{
		if( IsEnabled() ){
			_xcode_fbGetAppRequests();
		}
	}
}
