/*
 * Routes each native feature request to one of two platform back ends by checking
 * Application.platform on every call: NativeAPIa on Android and NativeAPIi on the iPhone player.
 * Callers use only these static methods and never pick a back end themselves. On any other
 * platform, such as the editor, most calls do nothing, but a few produce a local result: purchases
 * go straight to server_controller, the Facebook link opens in the browser, VerifyBinary returns
 * true and GetXORToken returns its input. On Android, Init has to run first, because the other
 * NativeAPIa calls use the method handles it caches.
 */
using UnityEngine;
using System;

public class NativeAPI {
	/// <summary>
	/// Only the Android back end receives the package name, which it uses to find the Java activity
	/// class; the iPhone Init takes no argument.
	/// </summary>
	public static void Init(string pkgName)
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.Init(pkgName);
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.Init();
		}
	}
	public static void ConfirmExit()
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.ConfirmExit();
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.ConfirmExit();
		}
	}
	public static void DisplayLoading(bool show)
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.DisplayLoading( show );
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.DisplayLoading( show );
		}
	}
	/// <summary>
	/// The label text, the two position strings and the int col are forwarded unchanged; both back
	/// ends take the same four arguments.
	/// </summary>
	public static void DisplayText(string labels, string xposL, string yposL, int col)
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.DisplayText( labels, xposL, yposL, col );
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.DisplayText( labels, xposL, yposL, col );
		}
	}

	/// <summary>
	/// Outside the two mobile platforms there is no store call. The item id is sent at once via
	/// SendMessage to PurchaseCallback on the GameObject named server_controller. If no such object
	/// is in the scene, nothing happens.
	/// </summary>
	public static void PurchaseCheese(string itemid)
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.PurchaseCheese( itemid );
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.PurchaseCheese( itemid );
		}else{
			GameObject go = GameObject.Find("server_controller");
			if( go != null ){
				go.SendMessage("PurchaseCallback",itemid);
			}
		}
	}

	/// <summary>
	/// reqid defaults to -1 and is passed only to the Android back end, because the iPhone
	/// SetNotify has no such parameter.
	/// </summary>
	public static void SetNotify(DateTime dateo, CalendarUnit_X repeatI, string body, string button, int badgeN, string param1, bool clear, int reqid=-1)
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.SetNotify( dateo, repeatI, body, button, badgeN, param1, clear, reqid );
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.SetNotify( dateo, repeatI, body, button, badgeN, param1, clear );
		}else{
		}
	}
	public static void ClearNotify(int reqid)
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.ClearNotify( reqid );
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.ClearNotify( reqid );
		}else{
		}
	}

	public static void SetClipboardText(string text)
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.SetClipboardText( text );
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.SetClipboardText( text );
		}else{
		}
	}

	/// <summary>
	/// Off-device, the profile string is appended to the Facebook site address and opened with
	/// Application.OpenURL. pageid is only passed on to the native back ends.
	/// </summary>
	public static void OpenFacebookLink(string profile, string pageid)
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.OpenFacebookLink( profile, pageid );
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.OpenFacebookLink( profile, pageid );
		}else{
			Application.OpenURL("https://www.facebook.com/"+profile);
		}
	}

	/// <summary>
	/// On any platform other than Android or iPhone this returns true, so editor and desktop runs
	/// always pass.
	/// </summary>
	public static bool VerifyBinary()
	{
		if( Application.platform == RuntimePlatform.Android ){
			return NativeAPIa.VerifyBinary();
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			return NativeAPIi.VerifyBinary();
		}
		return true;
	}

	public static void ShowLeaderboard(string lbid)
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.ShowLeaderboard( lbid );
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.ShowLeaderboard( lbid );
		}else{
		}
	}

	public static void PostScore(string lbid, int score)
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.PostScore( lbid, score );
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.PostScore( lbid, score );
		}else{
		}
	}

	/// <summary>
	/// When neither native back end applies, the token is returned unchanged.
	/// </summary>
	public static string GetXORToken(string token)
	{
		if( Application.platform == RuntimePlatform.Android ){
			return NativeAPIa.GetXORToken( token );
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			return NativeAPIi.GetXORToken( token );
		}
		return token;
	}

	/// <summary>
	/// Returns false off-device. On each mobile platform, the matching back end reports true for
	/// its own platform.
	/// </summary>
	public static bool IsEnabled()
	{
		if( Application.platform == RuntimePlatform.Android ){
			return NativeAPIa.IsEnabled();
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			return NativeAPIi.IsEnabled();
		}
		return false;
	}

	public static string UrlEncode(string s)
	{
		string escaped = WWW.EscapeURL( s );
		return escaped.Replace( "+", "%20" );
	}

	public static void RequestStoreData()
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.RequestStoreData();
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.RequestStoreData();
		}
	}

	/// <summary>
	/// The Android SNSAppPause is empty, so this call has an effect only on iPhone.
	/// </summary>
	public static void SNSAppPause(bool stop)
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.SNSAppPause(stop);
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.SNSAppPause(stop);
		}
	}

	/// <summary>
	/// The Facebook methods from here on forward their arguments unchanged to the current
	/// platform's back end and do nothing on other platforms.
	/// </summary>
	public static void FBLogin()
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.FBLogin();
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.FBLogin();
		}
	}
	public static void FBLogout()
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.FBLogout();
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.FBLogout();
		}
	}
	public static void FBSendScore(int score)
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.FBSendScore(score);
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.FBSendScore(score);
		}
	}
	/// <summary>
	/// On Android this maps to the Java method requestPublishPermissions, and on iPhone to
	/// _xcode_fbGetReqPm.
	/// </summary>
	public static void FBRequestWritePermission()
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.FBRequestWritePermission();
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.FBRequestWritePermission();
		}
	}
	public static void FBRequestScores()
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.FBRequestScores();
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.FBRequestScores();
		}
	}
	public static void FBSendRequest(string req)
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.FBSendRequest(req);
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.FBSendRequest(req);
		}
	}
	/// <summary>
	/// Both strings are passed to the back end in the same order.
	/// </summary>
	public static void FBSendReply(string req,string fid)
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.FBSendReply(req,fid);
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.FBSendReply(req,fid);
		}
	}
	public static void FBGetAppRequests()
	{
		if( Application.platform == RuntimePlatform.Android ){
			NativeAPIa.FBGetAppRequests();
		}else if( Application.platform == RuntimePlatform.IPhonePlayer ){
			NativeAPIi.FBGetAppRequests();
		}
	}
}
