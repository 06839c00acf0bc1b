// The start's scene builders: Unity would load each scene from its file; here each builder
// creates the scene's root objects with the game's own components and sets the fields that the
// scene sets. Stage.Start also runs the server and phone stand-ins and registers the prefab
// placeholders (Prefabs.cs).
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Stage
{
	public static GameServer server;
	public CustomUnitySDKActivity phone;

	// A fresh engine with this game's scenes, prefabs and stand-ins; prefs is the save file or null.
	public static Stage Start(string prefs)
	{
		Runtime.Reset();
		Resources.root = FindResources();
		if (server == null)
		{
			server = GameServer.Start(0);
			// WWW's HttpClient reads the proxy once, before its first request.
			Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + server.Port);
		}
		if (prefs != null) PlayerPrefs.LoadFrom(prefs);
		else { PlayerPrefs.file = null; PlayerPrefs.DeleteAll(); }
		Stage stage = new Stage();
		stage.phone = new CustomUnitySDKActivity();
		AndroidJNI.RegisterClass("CustomUnitySDKActivity", stage.phone);
		Runtime.RegisterScene("before_title", BeforeTitle);
		Runtime.RegisterScene("Title", Title);
		Runtime.RegisterScene("Story", Story);
		Runtime.RegisterScene("game", () => Game(false));
		Runtime.RegisterScene("boss", () => Game(true));
		Prefabs.Register();
		return stage;
	}

	// The run ends as the phone closes the app: the objects hear OnApplicationQuit (unless the game
	// quit itself and heard it then), then the save is written.
	public void Stop()
	{
		if (!Runtime.quitRequested) foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject))) go.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
		PlayerPrefs.Save();
	}

	// The game's Resources folder: above the program, or beside the start's own source.
	static string FindResources([CallerFilePath] string source = "")
	{
		foreach (string start in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(source) })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Resources", "data"))) return Path.Combine(d.FullName, "Resources");
		return "Resources";
	}

	static GameObject Camera3D()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		return cam;
	}

	// The sound bank with its effect channels, and the music player.
	static void Sound(out soundbank bank, out soundbgm bgm)
	{
		GameObject b = new GameObject("soundbank");
		for (int i = 0; i < 4; i++)
		{
			GameObject ch = new GameObject("se" + i);
			ch.AddComponent<AudioSource>();
			ch.transform.parent = b.transform;
		}
		bank = b.AddComponent<soundbank>();
		GameObject m = new GameObject("soundbgm");
		m.AddComponent<AudioSource>();
		bgm = m.AddComponent<soundbgm>();
	}

	// A screen object: its SpriteManager beside the game's SpriteManagerBehaviour.
	static T Screen2D<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<SpriteManager>();
		return go.AddComponent<T>();
	}

	static void BeforeTitle()
	{
		Camera3D();
		soundbank bank; soundbgm bgm;
		Sound(out bank, out bgm);
		BeforeTitleCtrl ctrl = Screen2D<BeforeTitleCtrl>("BeforeTitleCtrl");
		ctrl.sbank = bank;
		ctrl.sbgm = bgm;
	}

	static void Title()
	{
		// Above the map: a zoomed country lies about 10 units up (MapCtrl sizes footprints by it).
		Camera3D().transform.position = new Vector3(0, 20, 0);
		soundbank bank; soundbgm bgm;
		Sound(out bank, out bgm);
		GameObject go = new GameObject("TitleSceneCtrl");
		go.AddComponent<SpriteManager>();
		go.AddComponent<MapCtrl>();
		go.AddComponent<FacebookManager>();
		TitleSceneCtrl ctrl = go.AddComponent<TitleSceneCtrl>();
		ctrl.sbank = bank;
		ctrl.sbgm = bgm;
	}

	static void Story()
	{
		Camera3D();
		soundbank bank; soundbgm bgm;
		Sound(out bank, out bgm);
		StoryManager ctrl = Screen2D<StoryManager>("StoryManager");
		ctrl.sbank = bank;
		ctrl.sbgm = bgm;
	}

	static Texture2D Tex(string name, int w, int h) { return new Texture2D(w, h) { name = name }; }

	static void Game(bool boss)
	{
		GameObject cam = Camera3D();
		soundbank bank; soundbgm bgm;
		Sound(out bank, out bgm);
		// The parent of the 2D sprites lies in the main camera's view, as far in front of it as
		// makes half the screen's height (guiTOP, 15 units at 32 pixels a unit) fill half the view.
		GameObject control = new GameObject("control");
		control.transform.parent = cam.transform;
		control.transform.localPosition = new Vector3(0, 0, Screen.height / 2f / 32f / Mathf.Tan(cam.GetComponent<Camera>().fieldOfView / 2f * Mathf.Deg2Rad));
		GameObject go = new GameObject("GameCtrl");
		if (boss) go.AddComponent<BossSceneCtrl>();
		GameCtrl ctrl = go.AddComponent<GameCtrl>();
		ctrl.sbank = bank;
		ctrl.sbgm = bgm;
		ctrl.board = Screen2D<BoardControl>("board");
		ctrl.board.BoardTex = Tex("board", 512, 512);
		ctrl.jewelctl = Screen2D<JewelControl>("jewel");
		ctrl.jewelctl.JewelTex = Tex("jewel", 512, 512);
		ctrl.beffect = Screen2D<EffectControl>("effect");
		ctrl.beffect.BoardTex = Tex("effect", 512, 512);
		ctrl.effbelow = Screen2D<EffectControlBelow>("effect_below");
		ctrl.effbelow.BoardTex = Tex("effect_below", 512, 512);
		ctrl.number = Screen2D<NumberCtl>("number");
		ctrl.number.NTex = Tex("number", 512, 512);
		ctrl.puzzle = Screen2D<PuzzleGUICtrl>("puzzle");
		ctrl.battleUI = Screen2D<BattleUI>("battleUI");
		ctrl.statusUI = Screen2D<StatusUI>("statusUI");
		DamageNOCtrl damage = Screen2D<DamageNOCtrl>("damage");
		damage.NTex = Tex("damage_numbers", 512, 512);
	}
}
