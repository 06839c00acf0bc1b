/*
 * Test screen for invite-code and announcement server calls. Start waits for ServerControl.Create,
 * and OnGUI starts ServerControl coroutines, passing this gameObject and the name of a method here
 * that takes the result. The three enter-code buttons differ only in the uuidB value set before
 * submitting the typed code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestInvite : MonoBehaviour {
	bool gettingCode = false;
	string invcode = string.Empty;
	string entercode = string.Empty;
	string enternum = string.Empty;
	/// <summary>
	/// Shown in its text field before any invite-number reply arrives.
	/// </summary>
	string invnum = "0";
	IEnumerator Start () {
		yield return StartCoroutine(ServerControl.Create());
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnGUI () {
		// Nothing resets gettingCode, so after one press the button stays replaced by the label.
		if (!gettingCode) {
			if(GUI.Button(new Rect(5, 5, 200, 50), "get code")) {
				gettingCode = true;
				StartCoroutine(ServerControl.GetInviteCode(gameObject, "setInviteCode"));
			}
		}
		else {
			GUI.Label(new Rect(5, 5, 200, 50), "getting code");
		}
		// The return value is discarded, so this box shows the fetched code but edits are lost
		// each frame; the invite-number box below works the same way.
		GUI.TextField(new Rect(5, 60, 200, 50), invcode);
		
		if (GUI.Button(new Rect(5, 200, 100, 50), "enter code(b)")) {
			ServerControl.uuidB = "Q1234B";
			StartCoroutine(ServerControl.EnterInviteCode(entercode, gameObject, "getInviteSendResponse"));
		}
		
		if(GUI.Button(new Rect(110, 200, 100, 50), "enter code(c)")) {
			ServerControl.uuidB = "Q1234C";
			StartCoroutine(ServerControl.EnterInviteCode(entercode, gameObject, "getInviteSendResponse"));
		}
		
		if (GUI.Button(new Rect(220, 200, 100, 50), "enter code(d)")) {
			ServerControl.uuidB = "Q1234D";
			StartCoroutine(ServerControl.EnterInviteCode(entercode, gameObject, "getInviteSendResponse"));
		}
		
		// Both the typed code and the number are read back each frame, so the buttons send
		// whatever is in the fields at that moment.
		entercode = GUI.TextField(new Rect(5, 255, 200, 50), entercode);
		
		enternum = GUI.TextField(new Rect(5, 400, 200, 50), enternum);
		if (GUI.Button(new Rect(5, 460, 300, 50), "invite number")) {
			StartCoroutine(ServerControl.NumberInviteCode(enternum, gameObject, "getInviteNum"));
		}
		GUI.TextField(new Rect(5, 510, 200, 50), invnum);

		if (GUI.Button(new Rect(5, 600, 300, 50), "info check")) {
			StartCoroutine(ServerControl.GetAnnounce(gameObject, "TestAnnounceCallback"));
		}
	}
	
	public void setInviteCode(string icode) {
		invcode = icode;
	}
	
	public void getInviteSendResponse(string resp) {
		Debug.Log("getInviteSendResponse "+resp);
	}
	
	public void getInviteNum(string num) {
		invnum = num;
	}
	
	/// <summary>
	/// Each entry must hold title and contents keys; a missing key makes the indexer throw
	/// KeyNotFoundException.
	/// </summary>
	public void TestAnnounceCallback(List<Dictionary<string, object>> infos) {
		foreach (Dictionary<string, object> info in infos) {
			Debug.Log("INFO: "+info["title"]+"> "+info["contents"]);
		}
	}
}
