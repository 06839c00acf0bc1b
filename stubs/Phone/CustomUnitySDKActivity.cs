// Stands in for the app's Java activity on the phone (CustomUnitySDKActivity): its store, purchases,
// notifications, clipboard, Facebook, leaderboard, loading indicator and binary check. The start
// registers one with AndroidJNI.RegisterClass("CustomUnitySDKActivity", ...); NativeAPIa reaches these
// methods by name. Answers go to the game object server_controller on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CustomUnitySDKActivity
{
	// The store's product list; see the comment at its top.
	public string catalogue = Path.Combine(Path.GetDirectoryName(typeof(CustomUnitySDKActivity).Assembly.Location), "store_catalogue.txt");
	// The store answers every purchase unpaid; a test sets this to have the next one paid.
	public bool payNext;

	public bool loading;
	public string clipboard;
	public int exitAsked;
	// Each scheduled notification: { param, title, body, delay in ms, request id }.
	public List<object[]> notifications = new List<object[]>();

	static void Send(string method, string message)
	{
		AndroidJNI.UnitySendMessage("server_controller", method, message);
	}

	public void requestStoreData()
	{
		string data;
		try
		{
			string[] lines = Array.FindAll(File.ReadAllLines(catalogue), l => l.Trim().Length > 0 && !l.StartsWith("#"));
			data = lines[0].Trim();
			for (int i = 1; i < lines.Length; i++) data += ";" + lines[i].Trim();
		}
		catch (Exception e)
		{
			Send("AppCallback", "storeerror:" + e.GetType().Name);
			return;
		}
		Send("AppCallback", "store:" + data);
	}

	public void doPurchase(string sku)
	{
		Send("PurchaseCallback", payNext ? sku : "NG");
		payNext = false;
	}

	public string getXORToken(string token)
	{
		return token;
	}

	public int verifyBinary()
	{
		return 0;
	}

	public void displayLoading(bool show)
	{
		loading = show;
	}

	public void copyToClipboard(string text)
	{
		clipboard = text;
	}

	public void confirmExit()
	{
		exitAsked++;
		Debug.Log("confirmExit");
	}

	public void scheduleLocalNotify(string param, string title, string body, int delayMs, int reqid)
	{
		notifications.Add(new object[] { param, title, body, delayMs, reqid });
	}

	public void cancelLocalNotify(int reqid)
	{
		notifications.RemoveAll(n => (int)n[4] == reqid);
	}

	public void displayTextWithView(string labels, string xpos, string ypos, int col)
	{
		Debug.Log("displayTextWithView " + labels + " " + xpos + " " + ypos + " " + col);
	}

	public void postScore(string lbid, string score)
	{
		Debug.Log("postScore " + lbid + " " + score);
	}

	public void showLeaderboard(string lbid)
	{
		Debug.Log("showLeaderboard " + lbid);
	}

	// Facebook: never signed in, no friends, no requests.
	public void fblogin()
	{
		Send("AppCallback", "fb:login*");
	}

	public void fblogout()
	{
		Debug.Log("fblogout");
	}

	public void fbSendScore(int score)
	{
		Debug.Log("fbSendScore " + score);
	}

	public void fbSendRequest(string req)
	{
		Debug.Log("fbSendRequest " + req);
	}

	public void requestPublishPermissions()
	{
		Debug.Log("requestPublishPermissions");
	}

	public void fbGetAppRequests()
	{
		Send("AppCallback", "fb:appreqdone");
	}

	public void fbRequestScores()
	{
		Send("AppCallback", "fb:scorereqdone");
	}

	public void fbSendReply(string reqid, string fid)
	{
		Send("AppCallback", "fb:replysent");
	}
}
