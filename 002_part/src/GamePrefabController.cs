/*
 * Caches prefabs loaded from Resources, keyed by path. Init creates the cache and preloads a fixed
 * set of effect prefabs. Load returns the cached object, or loads it and stores the result.
 * Release drops the cache, and Load returns null until Init runs again.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePrefabController
{
    private static Dictionary<string, GameObject> cache;

    public static void Init()
    {
        // A fresh dictionary discards anything cached before, so the preload list is loaded again.
        cache = new Dictionary<string, GameObject>();
		Load ("Prefabs/power/ChargeFX/Charger");
		Load ("Prefabs/ReviveFX");
		Load ("Prefabs/power/TornadoTrail");
		Load ("Prefabs/diemouse");
		Load ("Prefabs/special/magick/cure");
		Load ("Prefabs/SCharge");
		Load ("Prefabs/special/magick/poison");
		Load ("Prefabs/special/item/charmed");
		Load ("Prefabs/CoinFX");
		Load ("Prefabs/diechar");
		Load ("Prefabs/special/item/targetenemy");
		Load ("Prefabs/special/puzzle/rockhit0");
		Load ("Prefabs/CriticalFX");
		Load ("Prefabs/special/magick/arrow");
		Load ("Prefabs/special/magick/songwave");
		Load ("Prefabs/special/magick/firearrow");
		Load ("Prefabs/special/magick/fireball");
		Load ("Prefabs/Tornado");
		Load ("Prefabs/special/magick/poisonball");
		Load ("Prefabs/special/magick/spthunder");
		Load ("Prefabs/special/magick/whisper");
		Load ("Prefabs/special/magick/influence");
    }

    public static void Release()
    {
        cache = null;
    }
    
    public static GameObject Load(string path)
    {
        if (cache == null)
        {
            return null;
        }

        if (cache.ContainsKey(path))
        {
            return cache[path];
        }

        // A failed load is cached as null too, so later calls with a wrong path return null
        // without calling Resources.Load again.
        GameObject obj = Resources.Load(path) as GameObject;
        cache.Add(path, obj);
        return obj;
    }
}
