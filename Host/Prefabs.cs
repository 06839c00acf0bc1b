// The prefab placeholders the start registers: objects the game instantiates and then reads,
// holding just what the code reads. Art is never written.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Prefabs
{
	// What the ShootSkill family fires (getPrefabname): each needs a HeroAttack on its root.
	const string Shots = "Prefabs/Tornado Prefabs/onfire_particle/Windslash fireball dragonfireball poisonball BossPoisonball cucumber " +
		"arrow fastarrow firearrow firecrossbow crossbow AxeAttack CannonBall guitarnotes Kame_egg LaserBlue LaserSmall Panda_Mini " +
		"SpiderBall AlienLaser BazookaBlast BigFireBall Cyborg_Punch FireBreath FireSpiral FoodFX GunShot hammersplit hammersplit2 " +
		"KaraAttack Laser spikes LightBeam Ganesha_LightBall MPGunShot PurpleFlame SambaStars sebastion sebastion2 songwave " +
		"Supersongwave flamewave leaf leafc feather WindMagic";

	public static void Register()
	{
		// Models: clips in the order HeroMouse and RivalCat index them; a root collider tagged as
		// the item raycasts look for; a first child (HeroMouse.cs:743, TutorialCtrl.cs:536).
		Runtime.RegisterPrefab("mouse/", p => Model(p, "Hero", "idle walk attack damage weak dead victory powerup defend01 special".Split(' ')));
		Runtime.RegisterPrefab("cats/", p => Model(p, "Cat", Array.ConvertAll("idle walk attack damage weak dead victory".Split(' '),
			c => "cat_" + Path.GetFileName(p) + "_" + c)));
		Runtime.RegisterPrefab("Prefabs/charge", p =>
		{
			GameObject go = Make(p, typeof(Animation), typeof(FireChargeController));
			go.animation.AddClip(new AnimationClip { name = "Take 001", length = 3f }, "Take 001");
			return go;
		});
		Runtime.RegisterPrefab("Prefabs/PowerRingP", p => Child(Make(p), "ring", typeof(Attacher)).transform.parent.gameObject);
		Runtime.RegisterPrefab("Prefabs/SCharge", p => Make(p, typeof(SCharge)));
		Runtime.RegisterPrefab("Prefabs/special/puzzle/fball", p => Make(p, typeof(PowerUpCtl)));
		foreach (string s in Shots.Split(' '))
		{
			string path = s.Contains("/") ? s : "Prefabs/special/magick/" + s;
			Runtime.RegisterPrefab(path, p => p != path ? null : Set<ProjectileCtl>(Make(p, typeof(ProjectileCtl)), c => c.explode = new GameObject("explode")));
		}
		Runtime.RegisterPrefab("fx/fireballplane", p => Make(p, typeof(MeshRenderer)));
		Runtime.RegisterPrefab("GUIs/Clear", p => Set<EndGame>(Make(p, typeof(SpriteManager), typeof(EndGame)), c => c.IsClear = true));
		Runtime.RegisterPrefab("GUIs/GameOver", p => Make(p, typeof(SpriteManager), typeof(EndGame)));
		Runtime.RegisterPrefab("Prefabs/CongratScreen", p => Child(Make(p), "congrat", typeof(SpriteManager), typeof(ConGrat)).transform.parent.gameObject);
		Runtime.RegisterPrefab("Prefabs/SpiritCircle", p => Make(p, typeof(SpiritCircle)));
		Runtime.RegisterPrefab("Prefabs/PauseMenu", p => Make(p, typeof(PauseMenu)));
		Runtime.RegisterPrefab("Prefabs/UI/mouse_stat", p => Set<MouseStatUI>(Make(p, typeof(SpriteManager), typeof(MouseStatUI)),
			c => c.NTex = new Texture2D(512, 512) { name = p }));
		Runtime.RegisterPrefab("Prefabs/Stories/Story_", Story);
		Runtime.RegisterPrefab("map/prefab/map", p => Map());
		Runtime.RegisterPrefab("map/prefab/subarea/anim", p => Make(p, typeof(BoxCollider)));
		Runtime.RegisterPrefab("map/prefab/subarea/cleared", p => Make(p, typeof(BoxCollider)));
		Runtime.RegisterPrefab("map/prefab/cpaw", p => Make(p, typeof(MeshRenderer)));  // and cpawlock
		// The map's dialog background, whose size lays out its rows (SelectAreaPage.cs:271-277):
		// rows 541 wide (drawFBMsg) inside its width - 70, one event card 432 high (drawEvent) inside
		// its height - 200.
		Resources.sizes["GUIs/ainfo/dbrownbg"] = new Vector2(541 + 70, 432 + 200);
	}

	static GameObject Make(string path, params Type[] types) { return new GameObject(Path.GetFileName(path), types); }

	static GameObject Child(GameObject parent, string name, params Type[] types) { return Child(parent, name, Vector3.zero, types); }
	static GameObject Child(GameObject parent, string name, Vector3 at, params Type[] types)
	{
		GameObject go = new GameObject(name, types);
		go.transform.parent = parent.transform;
		go.transform.localPosition = at;
		return go;
	}

	static GameObject Set<T>(GameObject go, Action<T> set) where T : Component { set(go.GetComponent<T>()); return go; }

	static GameObject Model(string path, string tag, string[] clips)
	{
		GameObject go = Make(path, typeof(BoxCollider), typeof(Animation));
		go.tag = tag;
		go.GetComponent<BoxCollider>().center = new Vector3(0, 3, 0);
		go.GetComponent<BoxCollider>().size = new Vector3(3, 6, 3);
		Child(go, "Bip001");
		foreach (string c in clips) go.animation.AddClip(new AnimationClip { name = c }, c);
		return go;
	}

	// Two pages of one blank panel each: each fades in and idles; a tap then slides the first page
	// away to the second, and on the second ends the story.
	static GameObject Story(string path)
	{
		GameObject go = Make(path, typeof(StoryCtrl));
		for (int i = 0; i < 2; i++)
		{
			StoryPage page = Child(go, "page" + i, typeof(StoryPage)).GetComponent<StoryPage>();
			page.Panels = new Texture2D[] { new Texture2D(576, 576) { name = path + "/" + i } };
			page.DisplayOrders = new int[1];
			page.TransType = new TransitionType[] { TransitionType.Fade };
			page.Alignments = new PanelAlignment[] { PanelAlignment.Wide };
			page.VAlignments = new PanelVertAlignment[] { PanelVertAlignment.Top };
			page.TransitionTimes = new float[] { 0.5f };
			page.IdleTimes = new float[] { 1f };
			page.Audios = new AudioClip[0];
			page.AudioTimers = page.ShakeTimers = page.ShakeDurations = new float[0];
		}
		return go;
	}

	// The world map from the map data: a country per row of data/stage/area, placed so that the map
	// at the country's world position shows it where the first country shows at the start; in it
	// obj/way, obj/mark and the one label collider (MapCtrl.newCountryData), and an active object
	// per sub-area at its data position (MapCtrl.newAreaData).
	static GameObject Map()
	{
		GameObject map = Make("map", typeof(BoxCollider));
		map.GetComponent<BoxCollider>().size = new Vector3(60, 0.1f, 40);
		List<string[]> areas = Rows("data/stage/area");
		Vector3 home = V(areas[0][2]);
		foreach (string[] a in areas)
		{
			Vector3 at = home - V(a[2]);
			at.y = 0;
			GameObject country = Child(map, a[0], at);
			GameObject obj = Child(country, "obj");
			Child(obj, "way");
			GameObject label = Child(Child(Child(obj, "mark"), "cont"), "label_" + a[0], new Vector3(0, 0.3f, 0), typeof(MeshRenderer), typeof(BoxCollider));
			label.GetComponent<BoxCollider>().size = new Vector3(3, 0.1f, 1.5f);
			foreach (string[] s in Rows("data/stage/" + a[0])) Child(country, s[0], V(s[1]));
		}
		return map;
	}

	// The rows of a map table, read as MapCtrl reads them.
	static List<string[]> Rows(string path)
	{
		List<string[]> rows = new List<string[]>();
		StringReader reader = new StringReader((Resources.Load(path) as TextAsset).text);
		string line;
		while ((line = reader.ReadLine()) != null && line.Length > 0)
			if (line[0] != '#') rows.Add(line.Split(','));
		return rows;
	}

	static Vector3 V(string s)
	{
		string[] t = s.Split(':');
		return new Vector3(float.Parse(t[0]), float.Parse(t[1]), float.Parse(t[2]));
	}
}
