/*
 * Lazily loads and caches a cat's icon and name textures, one CatRes slot per cat index. init must
 * run before either getter, because it sizes the cache from CharDataCtrl's cat count. Each getter
 * loads from Resources by the cat's cname and falls back to a dummy texture.
 */
using UnityEngine;

public class CatRes{
	public Texture2D ico;
	public Texture2D name;
}

public class CatResCtrl{
	public static CatResCtrl inst = null;
	private CatRes[] res;

	public CatResCtrl (){
	}

	public void init(){
		res = new CatRes[CharDataCtrl.inst.totalCat()];
		for(int i=0; i<res.Length; i++){
			res[i] = new CatRes();
			res[i].ico = null;
			res[i].name = null;
		}
	}

	public Texture2D getCatIcon(int idx){
		// A null slot means the texture is not loaded yet; once it is filled, later calls skip
		// Resources entirely.
		if(res[idx].ico==null){
			string itemname = CharDataCtrl.inst.getCatData(idx).cname;
			res[idx].ico = Resources.Load("GUIs/CatData/icons/"+itemname) as Texture2D;
			if(res[idx].ico ==null){
				res[idx].ico = Resources.Load("GUIs/CatData/icons/dummy") as Texture2D;
			}
		}
		return res[idx].ico;
	}

	public Texture2D getCatName(int idx){
		if(res[idx].name==null){
			string itemname = CharDataCtrl.inst.getCatData(idx).cname;
			res[idx].name = Resources.Load("GUIs/CatData/name/"+itemname) as Texture2D;
			if(res[idx].name ==null){
				res[idx].name = Resources.Load("GUIs/CatData/name/dummy") as Texture2D;
			}
		}
		return res[idx].name;
	}


}
