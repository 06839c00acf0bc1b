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

	/// <summary>
	/// One cache slot is created per cat reported by CharDataCtrl. It must run before any getter,
	/// and valnorix must be below totalCat().
	/// </summary>
	public void init(){
		res = new CatRes[CharDataCtrl.inst.totalCat()];
		for(int i=0; i<res.Length; i++){
			res[i] = new CatRes();
			res[i].ico = null;
			res[i].name = null;
		}
	}

	public Texture2D getCatIcon(int valnorix){
		// Textures load lazily on first request. A missing asset falls back to "dummy", so after
		// the first call the value returned is not null as long as dummy exists.
		if(res[valnorix].ico==null){
			string itemname = CharDataCtrl.inst.getCatData(valnorix).cname;
			res[valnorix].ico = Resources.Load("GUIs/CatData/icons/"+itemname) as Texture2D;
			if(res[valnorix].ico ==null){
				res[valnorix].ico = Resources.Load("GUIs/CatData/icons/dummy") as Texture2D;
			}
		}
		return res[valnorix].ico;
	}

	public Texture2D getCatName(int valnorix){
		if(res[valnorix].name==null){
			string itemname = CharDataCtrl.inst.getCatData(valnorix).cname;
			res[valnorix].name = Resources.Load("GUIs/CatData/name/"+itemname) as Texture2D;
			if(res[valnorix].name ==null){
				res[valnorix].name = Resources.Load("GUIs/CatData/name/dummy") as Texture2D;
			}
		}
		return res[valnorix].name;
	}


}
