/*
 * Downloads platform-specific asset bundles and writes them to a local cache file once their bytes
 * load as a bundle. It later loads bundles from those cache files into a shared table and pulls
 * out a GameObject or a named object. The coroutines report back only through static fields:
 * isConnectionError for CacheRemoteAsset, and instGameObject or instObject for the two loaders.
 * Callers yield on a coroutine and then read the field. Loaded bundles stay in the table, keyed by
 * cache URL, until ClearAssets unloads them.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class AssetBunTool {	

	/// <summary>
	/// Reset at the start of each CacheRemoteAsset and set on a download error or when the bytes do
	/// not load as a bundle.
	/// </summary>
	public static bool isConnectionError = false;
	/// <summary>
	/// Cleared to null at the start of each call, so read it as soon as the coroutine finishes.
	/// </summary>
	public static GameObject instGameObject;
	public static Object instObject;
	/// <summary>
	/// A null bundle is stored too, so a failed load for that key is not retried until ClearAssets.
	/// </summary>
	private static Hashtable assets = new Hashtable();
 
	 public static IEnumerator CacheRemoteAsset (string url, string cachefile) {		
		 
		 isConnectionError = false;
		GameObject go = null;
    	Debug.Log("Validating : " + cachefile);
		
 		// The "@" in the URL becomes the platform folder, with droid used off-device, so
 		// bundles/@/hero.unity3d on iPhone becomes bundles/ios/hero.unity3d.
 		string repl = "droid";
		if(Application.platform == RuntimePlatform.Android) {
			repl = "droid";	
		}else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			repl = "ios";	
		}		
		url = url.Replace("@", repl);
		
		Debug.Log("Downloading : " + url);	
		WWW download = new WWW (url);
		yield return download;
	  	if(download.error != null) {			
			Debug.Log("download error:: " + download.error);
			isConnectionError = true;
		  	yield break;
	  	}
		
		AssetBundle  assetBundle = download.assetBundle;
		if(assetBundle != null) {
			// The cache file is written only when the bytes loaded as a bundle.
			FileStream cache = new FileStream(cachefile, FileMode.Create);
			cache.Write(download.bytes, 0, download.bytes.Length);
			cache.Close();
			Debug.Log("Cache saved.");
			
			// The bundle was loaded only to validate the bytes; the loaders read it again from
			// disk.
			assetBundle.Unload(true);
		}else {
			isConnectionError = true;
		}
	}
	 
	// Clear All Assets
	public static void ClearAssets() {
		foreach(Object go in assets.Values) {
			AssetBundle assetBundle = go as AssetBundle;
			if(assetBundle != null) {
				assetBundle.Unload(true);
			}
		}
		assets.Clear();
	}
	
	
	public static IEnumerator SetCachedAsset(string cachefile, string name) {
		AssetBundle  assetBundle;	
		
		if(assets.Contains(cachefile)) {
			assetBundle = assets[cachefile] as AssetBundle;			
		}else {  			
	  		WWW download = new WWW (cachefile);
	  		yield return download;
			assetBundle = download.assetBundle;
			assets.Add(cachefile, assetBundle);
		}
		
		instGameObject = null;
		if(assetBundle != null) { 			
			if(name == null || name.Length == 0) { 					
				instGameObject = assetBundle.mainAsset as GameObject;
			}else {
				// Transform.Find checks children and paths first, then findDeep recurses
				// depth-first and returns the first match.
				Transform tf = findDeep((assetBundle.mainAsset as GameObject).transform, name);
				if(tf) {
					instGameObject = tf.gameObject;
				}
			}
  		}
	}
	
	
	static Transform findDeep(Transform tf, string name) {
		Transform result = tf.Find(name);
		if(result != null) {
			return result;
		}
		foreach(Transform ht in tf) {
			result = findDeep(ht, name);
			if(result != null) {
				return result;
			}
		}
		return null;
	}
	
	public static IEnumerator SetCachedObject(string cachefile, string name) { 
		AssetBundle  assetBundle;	
			
		instObject = null;		
		if(assets.Contains(cachefile)) {
			assetBundle = assets[cachefile] as AssetBundle;			
		}else {  			
	  		WWW download = new WWW (cachefile);
			yield return download;
			if (download.error != null) {
				Debug.Log("bundle err: " + download.error);
				assetBundle = null;
				yield break;
			}
		  
			assetBundle = download.assetBundle;
			assets.Add(cachefile, assetBundle);
		}
		
		try {
			// An empty name loads nothing and leaves instObject null.
			if(assetBundle != null && name != null && name.Length > 0) { 			
				instObject = assetBundle.Load(name);
				if(instObject == null) {
					Debug.Log("object " + name + " is null");
				}
			}		
		}catch(System.Exception ex)	{
			Debug.Log("asset bundle ex " + ex.Message);
			// Drops the first seven characters of the URL to get the file path, then deletes the
			// cache file.
			File.Delete(cachefile.Substring(7));	
		}
	}
	
	public static string GetDocumentsPath() {
		string res = Application.dataPath + "/StreamingAssets";
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			// Android keeps bundles in persistentDataPath, and other platforms use
			// StreamingAssets.
			res = Application.temporaryCachePath;
    	}else if(Application.platform == RuntimePlatform.Android) {
			res = Application.persistentDataPath;
		}		
		
		return res;		

	}
	
	
}
