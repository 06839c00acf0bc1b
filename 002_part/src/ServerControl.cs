using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MiniJSON;

public class ServerControl : MonoBehaviour
{
	public const int VERSION_MAJOR = 2;
	public const int VERSION_MINOR = 1;
	public const int VERSION_BUILD = 0;
	public const string appPageUri = "https://play.google.com/store/apps/details?id=jp.co.mimerio.android.btc.en";
	private const string evt_data_url = "http://dl.game-server.example/event_data/";
	
	private const string serverbase = "http://api.game-server.example";
	private const string servername = serverbase + "/api/";
	private const string ifc_uri_version = "version";


	private const string TIMESTAMP = "?t=20130725";
	
	private const string ifc_uri_invitecode = "invite/init";
	private const string ifc_uri_invitenum = "invite/number";
	private const string ifc_uri_inviteenter = "invite/code";
	
	private const string ifc_uri_event = "event";
	private const string ifc_uri_event_remain = "event/remains";
	private const string ifc_uri_event_clear = "event/clear";
	private const string ifc_uri_supportenter = "item/code";
	private const string ifc_uri_push = "push";
	private const string ifc_uri_setnickname = "people/entry";

	private const string ifc_uri_logcredit = "log/credit";
	private const string ifc_uri_logaccess = "log/access";
	private const string ifc_uri_logevent = "log/event";
	private const string ifc_uri_info = "info";

	// 接続リトライ用
	public static SCENE_TYPE curScene;
	public static float retryServerRequest = 0.0f;
	public static int retryRequestTries = 0;
#if UNITY_EDITOR
	public static bool SERVER_ENABLED = true;
#else
	public static bool SERVER_ENABLED = true;
#endif
	public static int retryRequestType = 1;

	public static ServerControl inst;
	private GameObject gobj;
	
	// trick next action.
	public static bool isDialog = false;
	public static bool isConnecting = false;
	public static bool hasRewards = false;
	public static bool isDataLoaded = false;
	public static bool waitPauseForTitle = false;
	public static string uuid = string.Empty;
	public static string lastnumberdate = string.Empty;
	
	public static string uuidA = "Q1234A";
	public static string uuidB = "Q1234B";
	private static string AUTHTOKEN = "201300510";
	private static string JSONAUTH = string.Empty;
	
	public static Dictionary<string, TextAsset> dyn_pms = null;
	
	private int timtick;
	private float timr;
	
	private GameObject facebookDelg;
	private string facebookDelgFunction = string.Empty;
	
	private GameObject purchaseDelegate;
	private string purcahseCallback;
	public int p_item_id = -1;
	public int p_credit;
	public int p_status;
	public int p_buy_type;
	private static string transaction_id = string.Empty;
	
	//TAPJOY
	private static string TJ_APPID = "YOUR_TAPJOY_ANDROID_APP_ID";
	private static string TJ_SECRET = "YOUR_TAPJOY_ANDROID_SECRET_KEY";
	private bool tapJoyInit;
	public static string tapPointsLabel = string.Empty;
	
	// バージョン数
	public static bool versionIsLeast = true;
	public static bool versionIsBest = true;
	
	void OnApplicationQuit()
	{
		OnApplicationPause(true);
	}
	
	void OnApplicationPause(bool pause)
	{
		StartCoroutine(onEnumPause(pause));
	}

	public IEnumerator onEnumPause(bool pause){
		if( pause )
		{
			UserDataCtrl.saveLastOnline();
			
			// show notification!
			if( UserDataCtrl.notice_on )
			{			
				int eminremain = UserDataCtrl.getEnergeyFillMinutes();
				
				// healing
				if( eminremain > 10 )
				{
					NativeAPI.SetNotify(DateTime.Now.AddMinutes(eminremain), CalendarUnit_X.Nothing ,LangSupport.lang_strings[18], "Play",1,null,true,1);
				}
				
				// comeback
				NativeAPI.SetNotify(DateTime.Now.AddDays(7), CalendarUnit_X.Nothing ,LangSupport.lang_strings[21], "Play",1,null,false,2);
			}

			yield return StartCoroutine(sendUserStats(0,1,this.gameObject,"OnUserLogin"));
			
		}else{
			if(curScene != SCENE_TYPE.GAME)
			{
				isDataLoaded = false;
				yield return StartCoroutine(InitGameData());
				
				if( UserDataCtrl.fb_connected && !UserDataCtrl.fb_did_connect )
				{
					FacebookLogin();
				}
			}else{
				waitPauseForTitle = true;
			}
			yield return new WaitForSeconds(1.0f);
			InitTapjoy();
			if( tapJoyInit )
			{
				TapjoyPlugin.GetTapPoints();
			}
		}

		NativeAPI.SNSAppPause(pause);
	}
	
	public void FacebookLogin()
	{
		NativeAPI.FBLogin();
		UserDataCtrl.fb_did_connect = true;
	}
	public void FacebookLogout()
	{
		NativeAPI.FBLogout();
		UserDataCtrl.fb_did_connect = false;
		UserDataCtrl.fb_login_id = string.Empty;
		UserDataCtrl.fb_connected = false;
	}
	
	public void OpenNicknameEnter()
	{
		if( UserDataCtrl.nickname == string.Empty )
		{
			isDialog = true;
			NicknameDialog nd = NicknameDialog.CreateDialog();
		}else{
			OpenLoginBonus();
		}
	}
	
	public void NicknameEnterFinished()
	{
		isDialog = false;
		OpenLoginBonus();
	}
	
	public void OpenLoginBonus()
	{
		if( UserDataCtrl.canDoLoginBonus )
		{
			UserDataCtrl.canDoLoginBonus = false;
			isDialog = true;
			LoginBonus.CreateDialog(UserDataCtrl.login_bonus_days);
		}
	}
	
	public static void LoginBonusFinished()
	{
		isDialog = false;
		// title start tutorial.
		if( TitleSceneCtrl.inst != null )
		{
			TitleSceneCtrl.inst.StartTutorial();
		}
	}

	// アップデート確認
	public void VersionCheckDone()
	{
		if (!versionIsLeast)
		{ // must-newer
			// show popup
			if (!isDialog)
			{
				isDialog = true;
				CommonDialog cd = CommonDialog.CreateDialog(547,518);
				cd.Set1Button((Resources.Load("GUIs/before_title/buttons/update_btn")) as Texture2D, "DoUpdate");
				cd.deleg = this.gameObject;
				cd.NoDestroyButton = 2;
				cd.SetMessage((Resources.Load("GUIs/before_title/txt/found_new_version_msg")) as Texture2D, false);
			}
			
		} else if (!versionIsBest) { // can newer
			// show popup
			if (!isDialog)
			{
				isDialog = true;
				CommonDialog cd = CommonDialog.CreateDialog(547,518);
				cd.Set2Buttons((Resources.Load("GUIs/title/buttons/cancel_btn")) as Texture2D,(Resources.Load("GUIs/title/buttons/ok_btn")) as Texture2D, 30.0f, "CancelUpdate" ,"DoUpdate");
				cd.deleg = this.gameObject;
				cd.NoDestroyButton = 3;
				cd.SetMessage((Resources.Load("GUIs/before_title/txt/found_new_version_msg")) as Texture2D, false);
			}
		}else{
			// no update 
			isDialog = false;
		}
	}
	
	public void DoUpdate()
	{
		Application.OpenURL(appPageUri);
		DisplayLoading(false);
	}
	
	public void CancelUpdate()
	{
		CommonDialog.CloseDialog();
		DisplayLoading(false);
		isDialog = false;
	}

	private IEnumerator InitGameData()
	{
		UserDataCtrl.SetDayChange();
		
		yield return StartCoroutine(LoadServerParameterData());
		
		UserDataCtrl.initAllData();
		
		NativeAPI.ClearNotify(1);

		if( UserDataCtrl.dayHasChanged )
		{ // once a day
			if( TitleSceneCtrl.inst != null )
			{
				DisplayLoading(true);
			}
			UserDataCtrl.refreshHeroMotivation();
			UserDataCtrl.fbReqeusted = string.Empty;
			retryRequestTries = 0;
			UserDataCtrl.dayHasChanged = false;
			yield return StartCoroutine(sendUserStats(0,1,this.gameObject,"OnUserLogin"));
			yield return StartCoroutine(VersionCheck("VersionCheckDone",this.gameObject));
			if( TitleSceneCtrl.inst != null )
			{
				DisplayLoading(false);
				TitleSceneCtrl.inst.RefreshTitlePage();
			}
		}
		isDataLoaded = true;
	}
	
	public static TextAsset GetServerTextAsset(string taname,string respath)
	{
		// server first
		if(dyn_pms != null && dyn_pms.ContainsKey(taname))
		{
			return dyn_pms[taname];
		}
		
		// last option
		return (Resources.Load(respath)) as TextAsset;
	}
	
	private IEnumerator LoadServerParameterData()
	{
		Debug.Log("LoadServerParameterData "+UserDataCtrl.dayHasChanged);
		// イベントがない問題を解消
		if(UserDataCtrl.game_event == null && UserDataCtrl.dayHasChanged)
		{
			string lfile = ("@/data"+2+"_"+1+"_"+0+".unity3d");
			string tstmp = "?e="+DateTime.Now.Year.ToString("0000")+DateTime.Now.Month.ToString("00")+DateTime.Now.Day.ToString("00") +DateTime.Now.Hour.ToString("00") ;
			AssetBunTool.ClearAssets();
			yield return StartCoroutine(AssetBunTool.CacheRemoteAsset(evt_data_url+lfile+tstmp,GetCacheFileName(0,0)));
			if(AssetBunTool.isConnectionError)
			{
				// fall back
				yield return StartCoroutine(AssetBunTool.CacheRemoteAsset(evt_data_url+"@/data_none.unity3d"+tstmp,GetCacheFileName(0,0)));
			}
		}
		
		// block load created_dict_. plz update...
		string[] charfiles = new string[]{
			"cats",
			"mouses",
			"Fighter","Knight","Thief","Archer",
			"Cook","Monk","Hakase","Borg","Bard","Musica",
			"Macho","SilverKnight","Glay","Elf",
			"Chef","Tokii","Jones","Cyborg","Bassman","Dancer",
			"heroes",
			"Fox","Fox_blue","Fox_gold","Fox_9tail",
			"Kappa","Kappa_blue","Kappa_gold",
			"Tanuki","Tanuki_blue","Tanuki_gold",
			"Shibadog","Shibadog_red","Shibadog_gold",
			"Poseidon","Poseidon_red","Poseidon_gold",
			
			"premium_gacha_table",
			"gacha_table",
		};
		
		dyn_pms = new Dictionary<string, TextAsset>();
		
		foreach(string csn in charfiles)
		{
			yield return StartCoroutine(GetEventObject(0,0,csn));
			if(AssetBunTool.instObject != null)
			{
				Debug.Log("add "+csn);
				dyn_pms.Add(csn,AssetBunTool.instObject as TextAsset);
			}else{
				// not working
				break;
			}
		}
	}

	private static void MakeUUID()
	{
		uuid = PlayerPrefs.GetString("SNSUUID",string.Empty);
		if(uuid.Trim().Length == 0)
		{
			uuid = SystemInfo.deviceUniqueIdentifier;
			PlayerPrefs.SetString("SNSUUID", uuid);
		}
		
		AUTHTOKEN = DateTime.Now.Year+string.Empty+DateTime.Now.Month.ToString("00")+DateTime.Now.Day.ToString("00");
		AUTHTOKEN = NativeAPI.GetXORToken(AUTHTOKEN);
		JSONAUTH = "\"auth\":\""+AUTHTOKEN+"\"";
	}

	void Start() {
		isDialog = false;
		versionIsLeast = versionIsBest = true;
		waitPauseForTitle = false;
		
		hasRewards = Application.platform == RuntimePlatform.Android ;
		retryServerRequest = 0.0f;
		gobj = this.gameObject;
		GameObject.DontDestroyOnLoad(gobj);
		MakeUUID();
		
		lastnumberdate = PlayerPrefs.GetString("SNSNUMDATE",string.Empty);
		if(lastnumberdate.Length == 0)
		{
			lastnumberdate = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);	
			PlayerPrefs.SetString("SNSNUMDATE", lastnumberdate);
		}
	}
	
	static public IEnumerator Create() {
		if (inst == null) {

			InitNative();

			MakeUUID();
			
			GameObject gameobj = new GameObject("server_controller");
			inst = gameobj.AddComponent<ServerControl>();
			
			yield return inst.StartCoroutine(inst.onEnumPause(false));
		}
	}

	void Awake()
	{
		timtick = 0;
		timr = 0.0f;
	}
	
	void OnDestroy()
	{
		inst = null;
	}

	// Update is called once per frame
	void Update ()
	{
		timr += Time.deltaTime;

		if(timr > timtick)
		{
			UserDataCtrl.energyTick();
			timtick++;
		}
	}

	//
	// calls
	//	
	static public IEnumerator GetEvents(GameObject go,string f)
	{
		yield return inst.StartCoroutine(inst.getEvents(go,f));
	}

	static public IEnumerator GetEventRemains(int evtid,GameObject go,string f)
	{
		yield return inst.StartCoroutine(inst.getEventRemains(evtid,go,f));
	}
	
	static public IEnumerator GetEventClear(int evtid,GameObject go,string f)
	{
		yield return inst.StartCoroutine(inst.getEventClear(evtid,go,f));
	}

	static public IEnumerator GetAnnounce(GameObject go,string f)
	{
		yield return inst.StartCoroutine(inst.getAnnounce(go,f));
	}
	
	static public IEnumerator GetInviteCode(GameObject go,string f)
	{
		yield return inst.StartCoroutine(inst.getInviteCode(go,f));
	}
	
	
	static public IEnumerator EnterInviteCode(string cd,GameObject go,string f)
	{
		yield return inst.StartCoroutine(inst.enterInviteCode(cd,go,f));
	}
	
	static public IEnumerator EnterSupportCode(string cd,GameObject go,string f)
	{
		yield return inst.StartCoroutine(inst.enterSupportCode(cd,go,f));
	}

	static public IEnumerator SendNickname(string nickname,string invite,GameObject go,string f)
	{
		yield return inst.StartCoroutine(inst.sendNickname(nickname,invite,go,f));
	}
	
	static public IEnumerator NumberInviteCode(string cd,GameObject go,string f)
	{
		yield return inst.StartCoroutine(inst.numberInviteCode(cd,go,f));
	}
	
	static public IEnumerator SendBuyStats(int item_id,int count,int credit,int buy_type,int status,GameObject go,string f)
	{
		if(inst != null)
		{
			inst.p_buy_type = buy_type;
			inst.p_item_id = item_id;
			inst.p_credit = credit;
			inst.p_status = status;
			yield return inst.StartCoroutine(inst.sendBuyStats(item_id,count, credit, buy_type, status,go,f));
		}
	}

	static public IEnumerator SendEventStats(int evtid,GameObject go,string f)
	{
		yield return inst.StartCoroutine(inst.sendEventStats(evtid,go,f));
	}
	
	static public IEnumerator SendUserStats(int stype,int val,GameObject go,string f)
	{
		yield return inst.StartCoroutine(inst.sendUserStats(stype,val,go,f));
	}

	public static void FinishGetInvitePrsents()
	{
		lastnumberdate = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);
		PlayerPrefs.SetString("SNSNUMDATE", lastnumberdate);
	}
	
	public static IEnumerator VersionCheck(string cd,GameObject go)
	{
		yield return inst.StartCoroutine(inst.versionCheck(go, cd));
	}

	// buy stat
	public IEnumerator sendBuyStats(int item_id,int count, int credit, int buy_type, int status,GameObject delg,string delfunc){
		
		if(!SERVER_ENABLED){
			yield break;
		}
		
		int pht = -1;
		if(Application.platform == RuntimePlatform.Android){
			pht = 1;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			pht = 0;
		}
		
		string senddate = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);

		isConnecting = true;
		string postjson = "{ "
			+JSONAUTH+" ,\""+"uuid"+"\":\""+uuid
			+"\" ,\""+"phone_type"+"\":\""+pht
			+"\" ,\""+"item_id"+"\":\""+item_id
			+"\" ,\""+"item_count"+"\":\""+count
			+"\" ,\""+"item_credit"+"\":\""+credit
			+"\" ,\""+"credit_type"+"\":\""+buy_type
			+"\" ,\""+"status"+"\":\""+status
			+"\" ,\""+"date"+"\":\""+senddate
			+"\"}" ;
		
		
		string url = servername+ifc_uri_logcredit;

		byte[] pdata = Encoding.UTF8.GetBytes(postjson);
		WWW www = new WWW (url,pdata);
		yield return www;
		
		string code_stat = "1";
		string bcode = string.Empty;
		
		if (www.error != null) {
			Debug.Log(www.error);
			if(delg != null){
				delg.SendMessage(delfunc,"NG");
			}
		} else {
			
			Dictionary<string,object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
			foreach(string key in dict.Keys)
			{
				switch(key)
				{
				case "result":
					if(delg != null){
						delg.SendMessage(delfunc,dict[key].ToString().ToUpper());
					}
					break;
				case "code":
					bcode = dict[key].ToString();
					break;
				case "code_status":
					code_stat = dict[key].ToString();
					Debug.Log("purchase Code status "+code_stat);
					break;
				}
			}
			
			// if no error record to device.
			if(code_stat.Equals("1"))
			{
				UserDataCtrl.SavePurchase(bcode,item_id);
			}
		}
		
		isConnecting = false;
	}

	
	public void OnUserLogin(string resp)
	{
		if(!resp.Equals("OK"))
		{
			retryServerRequest = 0.0f;
		}else{
			retryServerRequest = 0.0f;
		}
	}

	// event use stat
	public IEnumerator sendEventStats(int evtid,GameObject delg,string delfunc){
		
		if(!SERVER_ENABLED){
			delg.SendMessage(delfunc,"OK");
			yield break;
		}
		
		int pht = -1;
		if(Application.platform == RuntimePlatform.Android){
			pht = 1;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			pht = 0;
		}
		
		string senddate = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);
		
		isConnecting = true;
		string postjson = "{"+JSONAUTH
			+" ,\""+"uuid"+"\":\""+uuid
			+"\" ,\""+"phone_type"+"\":\""+pht
			+"\" ,\""+"joined_at"+"\":\""+senddate
			+"\" ,\""+"event_id"+"\":\""+evtid+"\" }";
		
		
		string url = servername+ifc_uri_logevent;
		
		byte[] pdata = Encoding.UTF8.GetBytes(postjson);
		WWW www = new WWW (url,pdata);
		yield return www;
		
		if (www.error != null) {
			Debug.Log(www.error);
			if(delg != null){
				delg.SendMessage(delfunc,"NG");
			}
		} else {
			if(delg != null){
				delg.SendMessage(delfunc,"OK");
			}
		}
		
		isConnecting = false;
	}

	// access log
	public IEnumerator sendUserStats(int stype,int val,GameObject delg,string delfunc)
	{
		if(!SERVER_ENABLED){
			delg.SendMessage(delfunc,"OK");
			yield break;
		}
		
		int pht = -1;
		if(Application.platform == RuntimePlatform.Android){
			pht = 1;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			pht = 0;
		}

		string senddate = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);
		
		isConnecting = true;
		string postjson = "{"+JSONAUTH
			+" ,\""+"uuid"+"\":\""+uuid
			+"\" ,\""+"phone_type"+"\":\""+pht
			+"\" ,\""+"date"+"\":\""+senddate
			+"\" ,\""+"user_data"+"\":\""+UserDataCtrl.GetUserDataString()
			+"\" ,\""+"data_version"+"\":"+UserDataCtrl.GetUserDataVersion()
			+" }";

		string url = servername+ifc_uri_logaccess;

		byte[] pdata = Encoding.UTF8.GetBytes(postjson);
		WWW www = new WWW (url,pdata);
		yield return www;
		
		if (www.error != null) {
			Debug.Log(www.error);
			if (delg != null)
			{
				delg.SendMessage(delfunc,"NG");
			}
		} else {
			Dictionary<string,object> dict = Json.Deserialize(www.text) as Dictionary<string,object>;
			foreach(string key in dict.Keys)
			{
				switch(key)
				{
				case "result":
					if (delg != null)
					{
						delg.SendMessage(delfunc,dict[key].ToString().ToUpper());
					}
					break;
				}
			}
		}
		
		isConnecting = false;
	
	}

	// 起動時に呼ばれる　アップデートだったら更新メッセージ表示をする
	public IEnumerator versionCheck(GameObject delg, string delfunc){
		
		if(!SERVER_ENABLED){
			versionIsLeast = versionIsBest = true;
			
			hasRewards = Application.platform == RuntimePlatform.Android ;
			delg.SendMessage(delfunc);
			yield break;
		}
		
		isConnecting = true;
		string postjson = "{"+JSONAUTH+" ,\""+"uuid"+"\":\""+uuid+"\"}" ;
		
		byte[] pdata = Encoding.UTF8.GetBytes(postjson);
		string url = servername+ifc_uri_version;
		WWW www = new WWW (url,pdata);
		yield return www;
		
		if (www.error != null) {
			Debug.Log(www.error);
			versionIsLeast = versionIsBest = true;
		} else {
			uint bestversion = 0;
			uint leastversion = 0;
			uint rewf = 0;
			uint invflag = 0;
			
			Dictionary<string,object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
			foreach(string key in dict.Keys)
			{
				switch(key)
				{
				case "m_major":
					leastversion = leastversion + 100000*uint.Parse(dict[key] as string);
					break;
				case "m_minor":
					leastversion = leastversion + 10000*uint.Parse(dict[key] as string);
					break;
				case "m_build":
					leastversion = leastversion + uint.Parse(dict[key] as string);
					break;
				case "l_major":
					bestversion = bestversion + 100000*uint.Parse(dict[key] as string);
					break;
				case "l_minor":
					bestversion = bestversion + 10000*uint.Parse(dict[key] as string);
					break;
				case "l_build":
					bestversion = bestversion + uint.Parse(dict[key] as string);
					break;
				case "reward_flag":
					rewf = uint.Parse(dict[key] as string);
					break;
				case "invite_flag":
					invflag = uint.Parse(dict[key] as string);
					break;
				}
			}
			
			uint myversion = VERSION_MAJOR*100000 + VERSION_MINOR*10000 + VERSION_BUILD;
			
			versionIsLeast = (myversion>=leastversion);
			versionIsBest = (myversion>=bestversion);

			hasRewards = (rewf==1) || (Application.platform == RuntimePlatform.Android );
			UserDataCtrl.hasInviteCode = (invflag==1) || (Application.platform != RuntimePlatform.IPhonePlayer );
			if(myversion>bestversion && Application.platform == RuntimePlatform.IPhonePlayer )
			{
				UserDataCtrl.hasInviteCode = false;
			}
		}
		
		delg.SendMessage(delfunc);
		isConnecting = false;
	}
	
	public IEnumerator getEventFruitRemain(GameObject delg, string delfunc)
	{
		if(!SERVER_ENABLED){
			yield break;
		}
	}
	
	
	public IEnumerator getEvents(GameObject delg,string delfunc){
		
		if(!SERVER_ENABLED && delg != null){
			List<Dictionary<string,object>> infoall = new List<Dictionary<string,object>>();
			
			Dictionary<string,object> dct = new Dictionary<string, object>();
			dct.Add("event_id","1");
			dct.Add("event_title","first event");
			dct.Add("event_to","2013-04-22 14:22:22");
			dct.Add("event_from","2013-02-22 14:22:22");
			dct.Add("event_desc","event desc..");
			
			dct.Add("easy","1");
			dct.Add("normal","1");
			dct.Add("hard","1");
			
			dct.Add("first_arrival","0");
			dct.Add("remains","0");
			
			dct.Add("easy_expwin0","50");
			dct.Add("normal_expwin0","100");
			dct.Add("hard_expwin0","500");
			dct.Add("easy_expwin1","10");
			dct.Add("normal_expwin1","50");
			dct.Add("hard_expwin1","100");
			dct.Add("easy_explose","5");
			dct.Add("normal_explose","10");
			dct.Add("hard_explose","20");
			
			dct.Add("easy_rank","1");
			dct.Add("normal_rank","2");
			dct.Add("hard_rank","3");
			dct.Add("easy_rank_limit","1");
			dct.Add("normal_rank_limit","2");
			dct.Add("hard_rank_limit","3");
			
			dct.Add("easy_getchar",string.Empty);
			dct.Add("normal_getchar",string.Empty);
			dct.Add("hard_getchar",string.Empty);
			
			dct.Add("easy_getfruitn","1");
			dct.Add("normal_getfruitn","2");
			dct.Add("hard_getfruitn","3");
			dct.Add("easy_try_energy","5");
			dct.Add("normal_try_energy","10");
			dct.Add("hard_try_energy","20");
			
			dct.Add("item_id",string.Empty+9);
			dct.Add("delete_jewels",string.Empty);
			
			dct.Add("easy_file_url","http://dev.game-server.example/event_data/evt_1.unity3d");
			dct.Add("normal_file_url","http://dev.game-server.example/event_data/evt_1.unity3d");
			dct.Add("hard_file_url","http://dev.game-server.example/event_data/evt_1.unity3d");
			infoall.Add(dct);

			delg.SendMessage(delfunc,infoall);
			yield break;
		}
		
		//
		string postjson = "{"+JSONAUTH+" ,\""+"uuid"+"\":\""+uuid+"\"}" ;
		byte[] pdata = Encoding.UTF8.GetBytes(postjson);

		isConnecting = true;
		string url = servername+ifc_uri_event;
		
		WWW www = new WWW (url,pdata);
		yield return www;
		
		if (www.error != null) {
			Debug.Log(www.error);
			if(delg != null){
				delg.SendMessage(delfunc, null);
			}
		} else {
			Dictionary<string,object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
			if(dict.ContainsKey(ifc_uri_event))
			{
				List<Dictionary<string,object>> infoall = new List<Dictionary<string,object>>();
				List<object> announc = (List<object>)dict[ifc_uri_event];
				foreach(object infdict in announc)
				{
					Dictionary<string, object> dct = infdict as Dictionary<string, object>;
					infoall.Add(dct);
				}
				
				if(delg != null){
					delg.SendMessage(delfunc,infoall);
				}
			}
		}
	}
	
	public IEnumerator getEventRemains(int evtid,GameObject delg,string delfunc){
		
		if(!SERVER_ENABLED){
			if(delg != null){
				delg.SendMessage(delfunc,"0");
			}
		}
		
		int pht = -1;
		if(Application.platform == RuntimePlatform.Android){
			pht = 1;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			pht = 0;
		}
		
		string postjson = "{ "+JSONAUTH+" ,\""+"uuid"+"\":\""+uuid
			+"\" ,\""+"phone_type"+"\":\""+pht
			+"\" ,\""+"event_id"+"\":\""+evtid+"\" }";
		byte[] pdata = Encoding.UTF8.GetBytes(postjson);
		
		isConnecting = true;
		string url = servername+ifc_uri_event_remain;
		
		WWW www = new WWW (url,pdata);
		yield return www;
		
		if (www.error != null) {
			Debug.Log(www.error);
			if(delg != null){
				delg.SendMessage(delfunc,"-1");
			}
		} else {
			Dictionary<string,object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
			foreach(string key in dict.Keys)
			{
				switch(key)
				{
				case "event_id":
					break;
				case "remains":
					if(delg != null){
						delg.SendMessage(delfunc,dict[key]);
					}
					break;
				}
			}
		}
	}
	
	public IEnumerator getEventClear(int evtid,GameObject delg,string delfunc){
		
		if(!SERVER_ENABLED){
			if(delg != null){
				delg.SendMessage(delfunc,"0");
			}
		}
		
		
		int pht = -1;
		if(Application.platform == RuntimePlatform.Android){
			pht = 1;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			pht = 0;
		}
		
		string postjson = "{ "+JSONAUTH+" ,\""+"uuid"+"\":\""+uuid
			+"\" ,\""+"phone_type"+"\":\""+pht
			+"\" ,\""+"event_id"+"\":\""+evtid+"\" }";
		byte[] pdata = Encoding.UTF8.GetBytes(postjson);
		
		isConnecting = true;
		string url = servername+ifc_uri_event_clear;
		
		WWW www = new WWW (url,pdata);
		yield return www;
		
		if (www.error != null) {
			Debug.Log(www.error);
			if(delg != null){
				delg.SendMessage(delfunc,"-1");
			}
		} else {
			Dictionary<string,object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
			foreach(string key in dict.Keys)
			{
				switch(key)
				{
				case "event_id":
					break;
				case "first_reward":
					if(delg != null){
						delg.SendMessage(delfunc,dict[key].ToString());
					}
					break;
				}
			}
		}
	}

	public IEnumerator getAnnounce(GameObject delg,string delfunc){

		if(!SERVER_ENABLED && delg != null){
			List<Dictionary<string,object>> infoall = new List<Dictionary<string,object>>();
			
			Dictionary<string, object> dct = new Dictionary<string, object>();
			dct.Add("info_id","1");
			dct.Add("new","1");
			dct.Add("date","2013-02-22 14:22:22");
			dct.Add("title","free bakudan!");
			dct.Add("contents","here is a free bakudan gift.");
			dct.Add("item_id","1");
			dct.Add("item_count","1");
			
			Dictionary<string, object> dct2 = new Dictionary<string, object>();
			dct2.Add("info_id","2");
			dct2.Add("new","1");
			dct2.Add("date","2013-02-21 14:22:22");
			dct2.Add("title","service open!");
			dct2.Add("contents","Beat the cat opened today.. yay.");
			dct2.Add("item_id","0");
			dct2.Add("item_count","0");
			
			infoall.Add(dct2);
			infoall.Add(dct);
			
			delg.SendMessage(delfunc,infoall);
			yield break;
		}
		
		string postjson = "{"+JSONAUTH+" ,\""+"uuid"+"\":\""+uuid+"\"}" ;
		byte[] pdata = Encoding.UTF8.GetBytes(postjson);
		
		isConnecting = true;
		string url = servername+ifc_uri_info;
		
		WWW www = new WWW (url,pdata);
		yield return www;
		
		if (www.error != null) {
			Debug.Log(www.error);
			if(delg != null){
				delg.SendMessage(delfunc, new List<Dictionary<string,object>>());
			}
		} else {
			Dictionary<string,object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
			if(dict.ContainsKey(ifc_uri_info))
			{
				List<Dictionary<string,object>> infoall = new List<Dictionary<string,object>>();
				List<object> announc = (List<object>)dict[ifc_uri_info];
				foreach(object infdict in announc)
				{
					Dictionary<string, object> dct = infdict as Dictionary<string, object>;
					infoall.Add(dct);
				}
				
				if(delg != null){
					delg.SendMessage(delfunc,infoall);
				}
			}
		}
	}

	public IEnumerator enterSupportCode(string code,GameObject delg,string delfunc)
	{
		if(!SERVER_ENABLED){
			if(delg != null){
				delg.SendMessage(delfunc,"-1:0");
			}
			yield break;
		}
		
		DisplayLoading(true);
		int pht = -1;
		if(Application.platform == RuntimePlatform.Android){
			pht = 1;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			pht = 0;
		}
		
		isConnecting = true;
		string postjson = "{"+JSONAUTH+" ,\""+"uuid"+"\":\""+uuid+"\" ,\""+"code"+"\":\""+code
			+"\" ,\""+"phone_type"+"\":\""+pht+"\"}" ;
		
		string url = servername+ifc_uri_supportenter;
		byte[] pdata = Encoding.UTF8.GetBytes(postjson);
		WWW www = new WWW (url,pdata);
		yield return www;
		
		if (www.error != null) {
			Debug.Log(www.error);
			if(delg != null){
				delg.SendMessage(delfunc,"-1:0");
			}
		} else {
			
			Debug.Log("enterSupportCode: "+www.text);
			
			string item_id = "-1";
			string item_count = "1";
			string status = "0";
			
			Dictionary<string,object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
			if(dict != null && dict.Keys.Count>0)
			{
				foreach(string key in dict.Keys)
				{
					switch(key)
					{
					case "item_id":
						item_id = dict[key].ToString();
						break;
					case "item_count":
						item_count = dict[key].ToString();
						break;
					case "status":
						status = dict[key].ToString();
						break;
					}
				}
			}
			
			if(status.Equals("1"))
			{
				delg.SendMessage(delfunc,item_id+":"+item_count);
			}else{
				delg.SendMessage(delfunc,"-1:0");
			}
			
		}
		isConnecting = false;
		DisplayLoading(false);
	}
	
	public IEnumerator enterInviteCode(string code,GameObject delg,string delfunc){
		
		if(!SERVER_ENABLED && delg != null){
			delg.SendMessage(delfunc,"OK");
		}
		
		isConnecting = true;
		string postjson = "{"+JSONAUTH+" ,\""+"uuid"+"\":\""+uuid
					+"\" ,\""+"invite_code"+"\":\""+code+"\"}" ;
			
		string url = servername+ifc_uri_inviteenter;
		byte[] pdata = Encoding.UTF8.GetBytes(postjson);
		WWW www = new WWW (url,pdata);
		yield return www;
		
		if (www.error != null) {
			Debug.Log(www.error);
			if(delg != null){
				delg.SendMessage(delfunc,"NG");
			}
		} else {
			Dictionary<string,object> dict = Json.Deserialize(www.text) as Dictionary<string, object>;
			foreach(string key in dict.Keys)
			{
				switch(key)
				{
				case "res_code":
					if(delg != null){
						delg.SendMessage(delfunc,dict[key].ToString().ToUpper());
					}
					break;
				case "error_message":
					if(delg != null){
						delg.SendMessage(delfunc,dict[key].ToString().ToUpper());
					}
					break;
				}
			}
		}
		isConnecting = false;
	}
	
	public IEnumerator numberInviteCode(string code,GameObject delg,string delfunc){
		
		isConnecting = true;
		string postjson = "{"+JSONAUTH+" ,\""+"uuid"+"\":\""+uuid
			+"\" ,\""+"invite_code"+"\":\""+code
			+"\",\""+"date"+"\":\""+lastnumberdate+"\"}";
		
		string url = servername+ifc_uri_invitenum;
		byte[] pdata = Encoding.UTF8.GetBytes(postjson);
		WWW www = new WWW (url,pdata);
		yield return www;
		
		if (www.error != null) {
			Debug.Log(www.error);
			if(delg != null){
				delg.SendMessage(delfunc,"0");
			}
		} else {
			Dictionary<string,object> dict = Json.Deserialize(www.text) as Dictionary<string,object>;
			if(dict != null)
			{
				foreach(string key in dict.Keys)
				{
					switch(key)
					{
					case "invite_count":
						if(delg != null){
							string numstr = dict[key].ToString();
							int inum = int.Parse(numstr);
							delg.SendMessage(delfunc,dict[key].ToString());
						}
						break;
					case "list":
						List<object> lobj = dict[key] as List<object>;
						if(lobj != null)
						{
							foreach(object idstr in lobj)
							{
								Dictionary<string,object> listobj = idstr as Dictionary<string,object>;
							}
						}
						break;
					}
				}
			}
		}
		isConnecting = false;
	}
	
	private IEnumerator sendNickname(string nname,string invite,GameObject delg,string delfunc)
	{
		if(!SERVER_ENABLED && delg != null){
			delg.SendMessage(delfunc,"0:ng");
		}
		
		isConnecting = true;
		int pht = -1;
		if(Application.platform == RuntimePlatform.Android){
			pht = 1;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			pht = 0;
		}
		
		string postjson = "{ "+JSONAUTH+" ,\""+"uuid"+"\":\""+uuid
			+"\" ,\""+"phone_type"+"\":\""+pht
			+"\" ,\""+"nickname"+"\":\""+nname
			+"\" ,\""+"invite_code"+"\":\""+invite+"\" }";
		
		string url = servername+ifc_uri_setnickname;
		byte[] pdata = Encoding.UTF8.GetBytes(postjson);
		WWW www = new WWW (url,pdata);
		yield return www;
		
		if (www.error != null) {
			Debug.Log(www.error);
			if(delg != null){
				delg.SendMessage(delfunc,"0:ng");
			}
		} else{
			string nres = "0";
			string ires = "ng";
			Dictionary<string,object> dict = Json.Deserialize(www.text) as Dictionary<string,object>;
			if(dict != null)
			{
				foreach(string key in dict.Keys)
				{
					switch(key)
					{
					case "res_code":
						ires = dict[key].ToString().ToLower();
						break;
					case "result":
						nres = dict[key].ToString();
						break;
					}
				}
			}
			
			if(delg != null){
				delg.SendMessage(delfunc,nres+":"+ires);
			}
			
		}
		isConnecting = false;
	}
	
	private IEnumerator sendDeviceToken(string deviceToken)
	{
		int pht = -1;
		if(Application.platform == RuntimePlatform.Android){
			pht = 1;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			pht = 0;
		}
		
		isConnecting = true;
		string postjson = "{ "+JSONAUTH+" ,\""+"uuid"+"\":\""+uuid
			+"\" ,\""+"phone_type"+"\":\""+pht
			+"\" ,\""+"device_token"+"\":\""+deviceToken+"\" }";
		
		byte[] pdata = Encoding.UTF8.GetBytes(postjson);
		string url = servername+ifc_uri_push;
		WWW www = new WWW (url,pdata);
		yield return www;
		
		if (www.error != null) {
			Debug.Log(www.error);
		} else{
			
			Dictionary<string,object> dict = Json.Deserialize(www.text) as Dictionary<string,object>;
			foreach(string key in dict.Keys)
			{
				switch(key)
				{
				case "result":
					break;
				}
			}
		}
		isConnecting = false;
	}


	
	// 招待コードの取得
	public IEnumerator getInviteCode(GameObject delg,string delfunc){
		
		if(!SERVER_ENABLED){
			if(delg != null){
				delg.SendMessage(delfunc,"DEBUGCODE");
			}
			yield break;
		}
		
		isConnecting = true;
		string postjson = "{"+JSONAUTH+" ,\""+"uuid"+"\":\""+uuid+"\"}" ;
		string url = servername+ifc_uri_invitecode;
		byte[] pdata = Encoding.UTF8.GetBytes(postjson);
		WWW www = new WWW (url,pdata);
		yield return www;
		
		if (www.error != null) {
			Debug.Log(www.error);
			if(delg != null){
				delg.SendMessage(delfunc,"ERROR!");
			}
		} else {
			Dictionary<string,object> dict = Json.Deserialize(www.text) as Dictionary<string,object>;
			foreach(string key in dict.Keys)
			{
				switch(key)
				{
				case "invite_code":
					PlayerPrefs.SetString("SNSMYCODE", dict[key].ToString());
					if(delg != null){
						delg.SendMessage(delfunc,dict[key]);
					}
					break;
				}
			}
		}
		isConnecting = false;
	}
	
	// アイテム購入


	public static void PurchaseCheese(string itemid)
	{
		NativeAPI.PurchaseCheese(itemid);
	}
	
	public static void InitNative()
	{
		NativeAPI.Init("jp/co/mimerio/android/btc/en");
	}

	public static void TestPurchaseCheese(string itemid)
	{
		transaction_id = itemid;
		inst.PurchaseCallback(itemid);
	}
	
	public void AppCallback(string msg)
	{
		string[] vals = msg.Split(":".ToCharArray(),System.StringSplitOptions.RemoveEmptyEntries);
		if(vals.Length >= 2)
		{
			switch(vals[0])
			{
			case "devicetoken":
				StartCoroutine(sendDeviceToken(vals[1]));
				break;
			case "fb":
				if(inst != null)
				{
					inst.facebookCallback(vals[1]);
				}
				break;
			case "store":
				if(purchaseDelegate != null)
				{
					purchaseDelegate.SendMessage("StoreDataLoaded",vals[1]);
				}
				break;
			case "storeerror":
				if(purchaseDelegate != null)
				{
					purchaseDelegate.SendMessage("StoreDataError",vals[1]);
				}
				break;
			}
		}
	}
	
	//
	// FACEBOOK
	//
	
	public void setFBDelg(GameObject go,string delg){
		facebookDelg = go;
		facebookDelgFunction = delg;
	}
	
	public void HandleFBMessages(){

		// プレゼント送る
		for(int i=UserDataCtrl.fbMessages.Count-1;i>=0;i--){
			if( UserDataCtrl.fbMessages[i].overLimit )
			{
				UserDataCtrl.RemFBMessage(UserDataCtrl.fbMessages[i].reqid);
			}
			else if( UserDataCtrl.fbMessages[i].accept )
			{
				string reqid = UserDataCtrl.fbMessages[i].reqid;
				string userid = UserDataCtrl.fbMessages[i].userid;
				
				int msg_type = UserDataCtrl.fbMessages[i].msg_type;
				
				UserDataCtrl.RemFBMessage(reqid);
				
				switch(msg_type)
				{
				case 0: // need you.
					NativeAPI.FBSendReply(reqid,userid);
					return;
				case 1: // energy
					UserDataCtrl.AddExtraPresent(PRESENT_XTRA.SERVER,24,10,44);
					break;
				}
			}
		}
		
		if(facebookDelg != null)
		{
			facebookDelg.SendMessage(facebookDelgFunction);
		}
		facebookDelg = null;
		facebookDelgFunction = string.Empty;
	}
	
	public void facebookCallback(string order)
	{
		string[] vals = order.Split("*".ToCharArray());
		switch(vals[0])
		{
		case "login":
			if(vals.Length > 1)
			{
				string fbcode = vals[1].ToString().Trim();
				if(fbcode.Length > 0)
				{
					// Facebook login IDを保存
					UserDataCtrl.fb_login_id = fbcode;
					UserDataCtrl.fb_connected = true;
					UserDataCtrl.fb_did_connect = true;
				}
			}
			break;
		case "lboard":
			if(vals.Length == 4){
				Debug.Log("got lb : "+vals[1]+" "+vals[3]);
				string fbID = vals[1];
				string fbName = vals[2];
				string fbstage = vals[3];
				
				if(UserDataCtrl.fb_login_id.Equals(fbID))
				{ // MINEだったら
					Debug.Log("stage : "+fbstage);
				}else if(FacebookManager.inst != null)
				{
					int i_fbstage = -1;
					if(int.TryParse(fbstage,out i_fbstage))
					{
						FacebookManager.inst.AddFBIcon(i_fbstage,fbID,fbName);
					}
				}
			}
			
			break;
		case "writepmset":
			UserDataCtrl.fbWritePm = true;
			break;
		case "please": // need you - send
			if(vals.Length > 3)
			{
				string rqdids = UserDataCtrl.fbReqeusted; // たまに来ているFACEBOOK REQUEST（上限管理用)
				
				bool addnew = true;
				string[] rqdarray = null;
				if(rqdids.Length > 0){
					rqdarray = rqdids.Split(",".ToCharArray());
				}
				
				FBMessageDef msgdef = new FBMessageDef();
				msgdef.reqid = vals[1];
				msgdef.btcnickname = vals[2];
				msgdef.userid = vals[3];
				msgdef.msg_type = 0;
				// need you
				//  既にきたusr
				if(rqdarray != null){
					for(int i=0;i<rqdarray.Length;i++)
					{
						if(rqdarray[i].Equals(msgdef.userid))
						{
							msgdef.overLimit = true;
							addnew = false;
							break;
						}
					}
				}
				
				UserDataCtrl.AddFBMessage(msgdef);
				if(addnew)
				{
					if(rqdids.Length == 0)
					{
						rqdids = msgdef.userid;
					}else{
						rqdids = rqdids + ","+msgdef.userid;
					}
					UserDataCtrl.fbReqeusted = rqdids;
				}
			}
			break;
		case "energy":  // energy 送られた
			if(vals.Length > 3)
			{
				UserDataCtrl.AddFBMessage(new FBMessageDef(){reqid=vals[1],btcnickname=vals[2],userid=vals[3],msg_type=1});
			}
			break;
		case "replysent":
			HandleFBMessages();
			break;
		case "appreqdone":  // finish app request
			NativeAPI.FBRequestScores();
			break;
		case "scorereqdone": // finish request
			if(FacebookManager.inst != null){
				
				FacebookManager.inst.StartCoroutine(UserDataCtrl.loadFBPictures(FacebookManager.inst));
			}
			break;
		}
		
		if(facebookDelg != null)
		{
			facebookDelg.SendMessage(facebookDelgFunction);
		}
		facebookDelg = null;
		facebookDelgFunction = string.Empty;
	}
	
	//
	// Purchase - i have no choice. google security.
	// delegate for game callback
	
	public static void SetPurchaseDelegate(GameObject pd,string f)
	{
		if(inst != null)
		{
			inst.setPurchaseDelegate(pd,f);
		}
	}
	
	public void setPurchaseDelegate(GameObject pd,string f)
	{
		purchaseDelegate = pd;
		purcahseCallback = f;
	}
	
	public void PurchaseCallback(string trans)
	{
		retryRequestTries = 0;
		
		p_item_id = -1; // important
		p_credit = 0;
		p_status = 0;
		p_buy_type = 1;
		
		if(!trans.Equals("NG")){
			switch(trans){
			case "mimerio.btc.en.cheese_pack_1":
				UserDataCtrl.addCheese(30);
				p_item_id = 13;
				if (Application.platform == RuntimePlatform.Android) {
					p_credit = 100;
				} else {
					p_credit = 85;
				}
				break;
			case "mimerio.btc.en.cheese_pack_2": 
				UserDataCtrl.addCheese(90);
				p_item_id = 14;
				p_credit = 250;
				break;
			case "mimerio.btc.en.cheese_pack_3": 
				UserDataCtrl.addCheese(200);
				p_item_id = 15;
				p_credit = 500;
				break;
			case "mimerio.btc.en.cheese_pack_4": 
				UserDataCtrl.addCheese(400);
				p_item_id = 16;
				p_credit = 900;
				break;
			case "mimerio.btc.en.cheese_pack_5": 
				UserDataCtrl.addCheese(900);
				p_item_id = 17;
				p_credit = 2000;
				break;
			case "mimerio.btc.en.cheese_pack_6": 
				UserDataCtrl.addCheese(1400);
				p_item_id = 18;
				p_credit = 3000;
				break;
			case "mimerio.btc.en.cheese_pack_7": 
				UserDataCtrl.addCheese(2400);
				p_item_id = 22;
				if (Application.platform == RuntimePlatform.Android) {
					p_credit = 5000;
				} else {
					p_credit = 4800;
				}
				break;
			default:
				break;
			}
			if(purchaseDelegate != null && p_item_id != -1)
			{
				p_status = 1;
				purchaseDelegate.SendMessage (purcahseCallback,"CHEESE");
			}
		}

		if( p_item_id != -1)
		{
			p_status = 1;
			StartCoroutine(sendBuyStats(p_item_id,1,p_credit,p_buy_type,p_status,this.gameObject,"OnPurchaseLog"));
		}
		else
		{
			p_status = 0;
			StartCoroutine(sendBuyStats(p_item_id,1,p_credit,p_buy_type,p_status,this.gameObject,"OnPurchaseLog"));
		}
	}
	
	public void OnPurchaseLog(string result){
		retryServerRequest = 0.0f;
	}
	
	public static string GetCacheFileName(int evtno, int diff)
	{
		string fpath = AssetBunTool.GetDocumentsPath();
		return fpath+"/evt_"+evtno+"_"+diff+".unity3d";
	}
	
	public static string GetCacheFileNameUrl( int i, int diff)
	{
		return "file://"+GetCacheFileName(i,diff);
	}
	
	public static bool HasEventAsset(int evt, int diff, int filesize)
	{
		string furl = GetCacheFileNameUrl(evt,diff);
		bool target = File.Exists(furl);
		if(!target)
		{
			// ios 
			target = File.Exists(furl.Replace("file://",string.Empty));
			if(target)
			{
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
					FileStream fst = File.OpenRead (furl.Replace ("file://", string.Empty));
					long flen = fst.Length;
					fst.Close();
					if (flen != filesize) {
						target = false;
						// but OK - retry download and save.
						try {
							File.Delete (furl.Replace ("file://", string.Empty));
						} catch (System.Exception e) {
						}
					}
				}
			}
		}
		
		return target;
	}
	
	public static bool downloadEventOK = false;
	public static IEnumerator DownloadEvent(GameEvent gevent)
	{
		downloadEventOK = false;
		
		if(HasEventAsset(gevent.id, gevent.level, gevent.filesize))
		{
			downloadEventOK = true;
			yield break;
		}
		
		yield return inst.StartCoroutine(AssetBunTool.CacheRemoteAsset(gevent.url+TIMESTAMP,GetCacheFileName(gevent.id,gevent.level)));
		
		if( HasEventAsset(gevent.id, gevent.level, gevent.filesize))
		{
			downloadEventOK = true;
		}
	}
	
	public static void DisplayLoading(bool enable){
		NativeAPI.DisplayLoading(enable);
	}
	
	public static void CloseEvent()
	{
		GameEvent.erase();
		AssetBunTool.ClearAssets();
		
		inst.StartCoroutine(inst.LoadServerParameterData());
	}
	
	public static DateTime DateFromString(string str)
	{
		DateTime itemdate = DateTime.ParseExact(str, "yyyy-MM-dd HH:mm:ss", null);
		return itemdate;
	}
	
	// Event Object
	public static IEnumerator GetEventObject(int evt, int diff, string name)
	{
		yield return inst.StartCoroutine(AssetBunTool.SetCachedObject(GetCacheFileNameUrl(evt,diff),name));
	}
	
	
	/// tap joy
		public static void OpenRewards()
		{
			if(SERVER_ENABLED && inst != null && inst.tapJoyInit)
			{
				TapjoyPlugin.ShowOffers();
			}
		}
	
		private int AndroidMajorVersion()
		{
			int majorversion = 4;
			string[] infos = SystemInfo.operatingSystem.Split(" ".ToCharArray());
			if(infos.Length > 2){
				string[] vers = infos[2].Split(".".ToCharArray());
				if(vers.Length > 0){
					int.TryParse(vers[0], out majorversion);
				}
			}
			return majorversion;
		}
	
		private void InitTapjoy() 
		{
	        if (tapJoyInit)
			{
				return;
	        }
			// create a game object for our Tapjoy manager
			GameObject tapjoyApi = new GameObject ("tapjoy_api");
			tapjoyApi.AddComponent<TapjoyPlugin> ();
			
			if (Application.platform == RuntimePlatform.Android) 
			{
				AndroidJNI.AttachCurrentThread ();
			}
			
			// Available Tapjoy debug options to view logs in Logcat
			TapjoyPlugin.EnableLogging (true);
			
			// add connection delegates - don't forget to remove
			// these when leaving the scene!
			AddTapjoyEvents ();
			
			// connects to Tapjoy
			if (Application.platform == RuntimePlatform.Android) 
			{
				TapjoyPlugin.RequestTapjoyConnect (TJ_APPID, TJ_SECRET);
			} 
			else if (Application.platform == RuntimePlatform.IPhonePlayer) 
			{
				TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_IOS_APP_ID","YOUR_TAPJOY_IOS_SECRET_KEY");
			}
			tapJoyInit = true;
		}
	
	    void AddTapjoyEvents()
		{
			// connect delegates
	        TapjoyPlugin.connectCallSucceeded += HandleTapjoyConnectSuccess;
	        TapjoyPlugin.connectCallFailed += HandleTapjoyConnectFailed;
	
			// currency delegates
			TapjoyPlugin.getTapPointsSucceeded += HandleGetTapPointsSucceeded;
			TapjoyPlugin.getTapPointsFailed += HandleGetTapPointsFailed;
	
			TapjoyPlugin.spendTapPointsSucceeded += HandleSpendTapPointsSucceeded;
			TapjoyPlugin.spendTapPointsFailed += HandleSpendTapPointsFailed;
	
			TapjoyPlugin.awardTapPointsSucceeded += HandleAwardTapPointsSucceeded;
			TapjoyPlugin.awardTapPointsFailed += HandleAwardTapPointsFailed;
			
			TapjoyPlugin.tapPointsEarned += HandleTapPointsEarned;
	
			// view delegates
			TapjoyPlugin.viewOpened += HandleViewOpened;
			TapjoyPlugin.viewClosed += HandleViewClosed;
		}
	
		public void HandleTapjoyConnectSuccess() 
		{
	    	print ("HandleTapjoyConnectSuccess");
		}
	
		public void HandleTapjoyConnectFailed() 
		{
	    	print ("HandleTapjoyConnectFailed");
		}
	
	    private void HandleGetTapPointsSucceeded(int points) 
		{
			print ("HandleGetTapPointsSucceeded: " + points);
	    	tapPointsLabel = "Total TapPoints: " + TapjoyPlugin.QueryTapPoints();
			
			// Set currency amount
			UserDataCtrl.addCheese(points);
			
			// spend tap points 
		    TapjoyPlugin.SpendTapPoints(points);
		}
	
	    public void HandleGetTapPointsFailed() 
		{
			print ("HandleGetTapPointsFailed");
	    }
	
	    public void HandleSpendTapPointsSucceeded(int points) 
		{
			print ("HandleSpendTapPointsSucceeded: " + points);
	    	tapPointsLabel = "Total TapPoints: " + TapjoyPlugin.QueryTapPoints();
	    }
	
	    public void HandleSpendTapPointsFailed() 
		{
			print ("HandleSpendTapPointsFailed");
	    }
	
	    public void HandleAwardTapPointsSucceeded() 
		{
			print ("HandleAwardTapPointsSucceeded");
	    	tapPointsLabel = "Total TapPoints: " + TapjoyPlugin.QueryTapPoints();
	    }
	
	    public void HandleAwardTapPointsFailed() 
		{
			print ("HandleAwardTapPointsFailed");
	    }
	
	    public void HandleTapPointsEarned(int points) 
		{
			print ("CurrencyEarned: " + points);
			tapPointsLabel = "Currency Earned: " + points;
			
			// display earned currency popup
			TapjoyPlugin.ShowDefaultEarnedCurrencyAlert();
		}
	
		public void HandleViewOpened(TapjoyViewType viewType)
		{
			print ("HandleViewOpened of view type " + viewType.ToString());
		}
	
	    public void HandleViewClosed(TapjoyViewType viewType) 
		{
			print ("HandleViewClosed of view type " + viewType.ToString());
	    }
}
