/*
 * Bridges game calls to a Java activity on Android through JNI. Init finds the class
 * CustomUnitySDKActivity inside the given package and reads its static mUnityGameActivity
 * instance. It then caches a method ID for each Java method and keeps a global reference to the
 * activity in unityApp. Most other methods pack their arguments into a jvalue array and invoke a
 * cached method ID on that activity, so they depend on Init having completed. The calls are
 * guarded by IsEnabled, which is true only on Android. When it is false, PurchaseCheese logs the
 * item and sends it to server_controller instead.
 */
using UnityEngine;
using System;

public class NativeAPIa : MonoBehaviour {
	/// <summary>
	/// A global JNI reference to the activity instance, used as the target object of every call
	/// below. It keeps its default zero value if Init returns early.
	/// </summary>
	static IntPtr unityApp;
	/// <summary>
	/// The method ID fields are filled in by Init and stay zero until it has run; each ID belongs
	/// to the class that Init found.
	/// </summary>
	private static IntPtr ptr_displayLoading;
	private static IntPtr ptr_confirmExit;
	private static IntPtr ptr_scheduleLocalNotify;
	private static IntPtr ptr_cancelLocalNotify;
	private static IntPtr ptr_doPurchase;
	private static IntPtr ptr_requestStoreData;
	private static IntPtr ptr_getXORToken;
	private static IntPtr ptr_copyToClipboard;
	private static IntPtr ptr_verifyBinary;
	private static IntPtr ptr_postScore;
	private static IntPtr ptr_showLeaderboard;
	private static IntPtr ptr_fblogin;
	private static IntPtr ptr_fblogout;
	private static IntPtr ptr_fbSendScore;
	private static IntPtr ptr_fbRequestScores;
	private static IntPtr ptr_requestPublishPermissions;
	private static IntPtr ptr_fbSendRequest;
	private static IntPtr ptr_fbGetAppRequests;
	private static IntPtr ptr_fbSendReply;
	private static IntPtr ptr_displayTextWithView;

	public static void Init(string pkgName)
	{
		if (!IsEnabled())
		{
			return;
		}
		// JNI FindClass takes a slash-separated name, so pkgName must already use '/' between its
		// segments. If the class is not found, the pointer is zero and Init stops, leaving every
		// handle unset.
		IntPtr cls = AndroidJNI.FindClass(pkgName+"/CustomUnitySDKActivity");
		if (IntPtr.Zero.Equals(cls))
		{
			return;
		}
		// The signature is built as L<package>/CustomUnitySDKActivity; so the static field must be
		// typed as the activity class itself.
		IntPtr fieldID = AndroidJNI.GetStaticFieldID(cls, "mUnityGameActivity", "L"+pkgName+"/CustomUnitySDKActivity;");
		IntPtr activity = AndroidJNI.GetStaticObjectField(cls, fieldID);
		ptr_displayLoading = AndroidJNI.GetMethodID(cls, "displayLoading", "(Z)V");
		ptr_confirmExit = AndroidJNI.GetMethodID(cls, "confirmExit", "()V");
		ptr_scheduleLocalNotify = AndroidJNI.GetMethodID(cls, "scheduleLocalNotify", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;II)V");
		ptr_cancelLocalNotify = AndroidJNI.GetMethodID(cls, "cancelLocalNotify", "(I)V");
		ptr_doPurchase = AndroidJNI.GetMethodID(cls, "doPurchase", "(Ljava/lang/String;)V");
		ptr_requestStoreData = AndroidJNI.GetMethodID(cls, "requestStoreData", "()V");
		ptr_getXORToken = AndroidJNI.GetMethodID(cls, "getXORToken", "(Ljava/lang/String;)Ljava/lang/String;");
		// verifyBinary is declared to return an int, which VerifyBinary reads back with
		// CallIntMethod.
		ptr_verifyBinary = AndroidJNI.GetMethodID(cls, "verifyBinary", "()I");
		ptr_copyToClipboard = AndroidJNI.GetMethodID(cls, "copyToClipboard", "(Ljava/lang/String;)V");
		ptr_postScore = AndroidJNI.GetMethodID(cls, "postScore", "(Ljava/lang/String;Ljava/lang/String;)V");
		ptr_showLeaderboard = AndroidJNI.GetMethodID(cls, "showLeaderboard", "(Ljava/lang/String;)V");
		ptr_fblogin = AndroidJNI.GetMethodID(cls, "fblogin", "()V");
		ptr_fblogout = AndroidJNI.GetMethodID(cls, "fblogout", "()V");
		ptr_fbSendScore = AndroidJNI.GetMethodID(cls, "fbSendScore", "(I)V");
		ptr_fbRequestScores = AndroidJNI.GetMethodID(cls, "fbRequestScores", "()V");
		ptr_fbSendRequest = AndroidJNI.GetMethodID(cls, "fbSendRequest", "(Ljava/lang/String;)V");
		ptr_requestPublishPermissions = AndroidJNI.GetMethodID(cls,"requestPublishPermissions","()V");
		ptr_fbGetAppRequests = AndroidJNI.GetMethodID(cls,"fbGetAppRequests","()V");
		ptr_fbSendReply = AndroidJNI.GetMethodID(cls,"fbSendReply","(Ljava/lang/String;Ljava/lang/String;)V");
		ptr_displayTextWithView = AndroidJNI.GetMethodID(cls, "displayTextWithView", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;I)V");

		// A global reference is taken so that the activity can be used in later calls, not only
		// inside Init.
		unityApp = AndroidJNI.NewGlobalRef(activity);
	}
	
	public static void DisplayLoading(bool show)
	{
		if( IsEnabled() ){
			// The array size is written as parameter count plus one. For example, new jvalue[3 +
			// 1] in DisplayText gives the four slots that displayTextWithView takes.
			jvalue[] args = new jvalue[0 + 1];
			args[0].z = show;
			
			// CallObjectMethod is used here and below even for Java methods declared as void.
			AndroidJNI.CallObjectMethod(unityApp, ptr_displayLoading ,args);
		}
	}
	
	public static void DisplayText(string labels, string xposL, string yposL, int col)
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[3 + 1];
			args[0].l = AndroidJNI.NewStringUTF(labels);
			args[1].l = AndroidJNI.NewStringUTF(xposL);
			args[2].l = AndroidJNI.NewStringUTF(yposL);
			args[3].i = col;
			
			AndroidJNI.CallObjectMethod(unityApp, ptr_displayTextWithView ,args);
		}
	}
	
	public static void ConfirmExit()
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			args[0].z = true;
			
			AndroidJNI.CallObjectMethod(unityApp, ptr_confirmExit ,args);
		}
	}

	public static void PurchaseCheese(string itemid)
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			args[0].l = AndroidJNI.NewStringUTF(itemid);
			AndroidJNI.CallObjectMethod(unityApp, ptr_doPurchase ,args);
		}else{
			// Off Android, the item is logged and then sent to PurchaseCallback on
			// server_controller, if that object exists.
			Debug.Log("PurchaseCheese : "+itemid);
			GameObject go = GameObject.Find("server_controller");
			if( go != null ){
				go.SendMessage("PurchaseCallback",itemid);
			}
		}
	}

	public static bool VerifyBinary()
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			args[0].z = true;
			// The result is true only when the Java side returns exactly the one int constant
			// compared here; any other value gives false. Off Android, the check is skipped and
			// true is returned.
			int result = AndroidJNI.CallIntMethod(unityApp, ptr_verifyBinary ,args);
			return (result == -548907852);
		}
		return true;
	}

	public static void ShowLeaderboard(string lbid)
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			// lbid is already a string, so ToString returns it; a null lbid throws
			// NullReferenceException here.
			args[0].l = AndroidJNI.NewStringUTF(lbid.ToString());
			AndroidJNI.CallObjectMethod(unityApp, ptr_showLeaderboard ,args);
		}
	}

	public static void PostScore(string lbid, int score)
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[1 + 1];
			args[0].l = AndroidJNI.NewStringUTF(lbid.ToString());
			// The score is sent as decimal text because the postScore signature takes two strings;
			// for example, 1500 becomes "1500".
			args[1].l = AndroidJNI.NewStringUTF(score.ToString());
			AndroidJNI.CallObjectMethod(unityApp, ptr_postScore ,args);
		}
	}

	public static void SetNotify(DateTime dateo, CalendarUnit_X repeatI, string body, string button, int badgeN, string param1, bool clear, int reqid=-1)
	{
		if( IsEnabled() ){
			// The delay is the distance from the current local time in milliseconds; a date 90
			// seconds ahead gives 90000. A past date gives a negative value. An int holds only
			// about 24.8 days of milliseconds, so longer delays do not fit the cast below.
			TimeSpan timeSpan = dateo - DateTime.Now;
			double msec = timeSpan.TotalMilliseconds;
			Debug.Log ("TotalMilliseconds "+(int)msec);
			
			// The five slots match the three strings and two ints of scheduleLocalNotify: param1,
			// body, body again, the delay and reqid. repeatI, button, badgeN and clear are not
			// sent.
			jvalue[] args = new jvalue[4 + 1];
			args[0].l = AndroidJNI.NewStringUTF(param1);
			args[1].l = AndroidJNI.NewStringUTF(body);
			args[2].l = AndroidJNI.NewStringUTF(body);
			args[3].i = (int)msec;
			args[4].i = reqid;
			AndroidJNI.CallObjectMethod(unityApp, ptr_scheduleLocalNotify ,args);
		}
	}
	public static void ClearNotify(int reqid)
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			// reqid fills the single int parameter of cancelLocalNotify.
			args[0].i = reqid;
			AndroidJNI.CallObjectMethod(unityApp, ptr_cancelLocalNotify ,args);
		}
	}

	public static void SetClipboardText(string text)
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			args[0].l = AndroidJNI.NewStringUTF(text);
			AndroidJNI.CallObjectMethod(unityApp, ptr_copyToClipboard ,args);
		}
	}

	public static void OpenFacebookLink(string profile, string pageid)
	{
		// This call is not guarded by IsEnabled and ignores pageid, so the profile opens in the
		// browser on every platform.
		Application.OpenURL("https://www.facebook.com/"+profile);
	}

	public static string GetXORToken(string token)
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			args[0].l = AndroidJNI.NewStringUTF(token);
			// The Java method returns a string reference. GetStringUTFChars converts it to a
			// managed string that replaces the input, while off Android the input is returned
			// unchanged.
			IntPtr result = AndroidJNI.CallObjectMethod(unityApp, ptr_getXORToken ,args);
			token = AndroidJNI.GetStringUTFChars(result);
		}
		return token;
	}
	public static void RequestStoreData()
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			args[0].z = true;
			AndroidJNI.CallObjectMethod(unityApp, ptr_requestStoreData ,args);
		}
	}

	/// <summary>
	/// The other methods check this before any JNI use, so off-device calls never touch a handle
	/// that Init left unset.
	/// </summary>
	public static bool IsEnabled()
	{
		if( Application.platform == RuntimePlatform.Android ){
			return true;
		}
		return false;
	}

	/// <summary>
	/// There is no Android behavior, and the argument is ignored.
	/// </summary>
	public static void SNSAppPause(bool stop)
	{
	}

	public static void FBLogin()
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			args[0].z = true;
			AndroidJNI.CallObjectMethod(unityApp, ptr_fblogin ,args);
		}
	}
	public static void FBLogout()
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			args[0].z = true;
			AndroidJNI.CallObjectMethod(unityApp, ptr_fblogout ,args);
		}
	}
	public static void FBSendScore(int score)
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			// score fills the single int parameter of fbSendScore.
			args[0].i = score;
			AndroidJNI.CallObjectMethod(unityApp, ptr_fbSendScore ,args);
		}
	}
	public static void FBRequestWritePermission()
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			args[0].z = true;
			// This uses the handle that Init bound to the Java method requestPublishPermissions.
			AndroidJNI.CallObjectMethod(unityApp, ptr_requestPublishPermissions ,args);
		}
	}
	public static void FBRequestScores()
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			args[0].z = true;
			AndroidJNI.CallObjectMethod(unityApp, ptr_fbRequestScores ,args);
		}
	}
	public static void FBSendRequest(string req)
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			args[0].l = AndroidJNI.NewStringUTF(req);
			AndroidJNI.CallObjectMethod(unityApp, ptr_fbSendRequest ,args);
		}
	}
	public static void FBSendReply(string req,string fid)
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[1 + 1];
			args[0].l = AndroidJNI.NewStringUTF(req);
			// req and fid fill the two string parameters of fbSendReply, in that order.
			args[1].l = AndroidJNI.NewStringUTF(fid);
			AndroidJNI.CallObjectMethod(unityApp, ptr_fbSendReply ,args);
		}
	}
	public static void FBGetAppRequests()
	{
		if( IsEnabled() ){
			jvalue[] args = new jvalue[0 + 1];
			args[0].z = true;
			AndroidJNI.CallObjectMethod(unityApp, ptr_fbGetAppRequests ,args);
		}
	}
}
