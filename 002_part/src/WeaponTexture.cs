using UnityEngine;

public class ItemRes{
	public Texture2D ico;
	public Texture2D full;
	public Texture2D name;
	public Texture2D des;
}

public class ItemResCtrl{
	public static ItemResCtrl inst = null;
	private ItemRes[] res;	//item
	private ItemRes[] cres;	//チーズ
	private ItemRes[] wres;	//武器


	public ItemResCtrl (){
	}

	/// <summary>
	/// Fixed sizes: 6 items, 9 cheeses, 7 weapons. A larger valnorix throws an IndexOutOfRangeException.
	/// </summary>
	public void init(){
		res = new ItemRes[6];
		cres = new ItemRes[9];
		wres = new ItemRes[7];
		for(int i=0; i<res.Length; i++){
			res[i] = new ItemRes();
			res[i].ico = null;
			res[i].full = null;
			res[i].name = null;
			res[i].des = null;
		}
		for(int i=0; i<cres.Length; i++){
			cres[i] = new ItemRes();
			cres[i].ico = null;
			cres[i].full = null;
			cres[i].name = null;
			cres[i].des = null;
		}
		for(int i=0; i<wres.Length; i++){
			wres[i] = new ItemRes();
			wres[i].ico = null;
			wres[i].full = null;
			wres[i].name = null;
			wres[i].des = null;
		}
	}

	/////item
	public Texture2D getIcon(int valnorix){
		// Unlike the cat and mouse loaders, these have no dummy fallback. A missing asset stays
		// null and Resources.Load is retried on every call.
		if(res[valnorix].ico == null){
			string itemname = ItemDataCtrl.inst.getItemName(valnorix);
			res[valnorix].ico = Resources.Load("GUIs/ItemData/ItemIcon/"+itemname) as Texture2D;
		}
		return res[valnorix].ico;
	}
	
	public Texture2D getName(int valnorix){
		if(res[valnorix].name == null){
			string itemname = ItemDataCtrl.inst.getItemName(valnorix);
			res[valnorix].name = Resources.Load("GUIs/ItemData/ItemName/"+itemname) as Texture2D;
		}
		return res[valnorix].name;
	}
	
	public Texture2D getDescription(int valnorix){
		if(res[valnorix].des == null){
			string itemname = ItemDataCtrl.inst.getItemName(valnorix);
			res[valnorix].des = Resources.Load("GUIs/ItemData/ItemDescription/"+itemname) as Texture2D;
		}
		return res[valnorix].des;
	}

	/////cheese
	public Texture2D getCheeseIcon(int valnorix){
		if(cres[valnorix].ico == null){
			string itemname = ItemDataCtrl.inst.getCheeseName(valnorix);
			cres[valnorix].ico = Resources.Load("GUIs/ItemData/CheeseIcon/"+itemname) as Texture2D;
		}
		return cres[valnorix].ico;
	}
	
	public Texture2D getCheeseName(int valnorix){
		if(cres[valnorix].name == null){
			string itemname = ItemDataCtrl.inst.getCheeseName(valnorix);
			cres[valnorix].name = Resources.Load("GUIs/ItemData/CheeseName/"+itemname) as Texture2D;
		}
		return cres[valnorix].name;
	}
	
	public Texture2D getCheeseDescription(int valnorix){
		if(cres[valnorix].des == null){
			string itemname = ItemDataCtrl.inst.getCheeseName(valnorix);
			// Android loads a separate description texture whose name carries the suffix "gp".
			// Both variants must exist in Resources for their platform.
			if(Application.platform == RuntimePlatform.Android)
                itemname += "gp";
			cres[valnorix].des = Resources.Load("GUIs/ItemData/CheeseDescription/"+itemname) as Texture2D;
		}
		return cres[valnorix].des;
	}

	/////wepon
	public Texture2D getWeaponName(int valnorix){
		if(wres[valnorix].name == null){
			string itemname = ItemDataCtrl.inst.getWeaponName(valnorix);
			wres[valnorix].name = Resources.Load("GUIs/ItemData/WeaponName/"+itemname) as Texture2D;
		}
		return wres[valnorix].name;
	}
	
	public Texture2D getWeaponDescription(int valnorix){
		if(wres[valnorix].des == null){
			string itemname = ItemDataCtrl.inst.getWeaponName(valnorix);
			wres[valnorix].des = Resources.Load("GUIs/ItemData/WeaponDescription/"+itemname) as Texture2D;
		}
		return wres[valnorix].des;
	}

	public Texture2D getWeaponIcon(int valnorix){
		if(wres[valnorix].ico==null){
			string itemname = ItemDataCtrl.inst.getWeaponName(valnorix);
			wres[valnorix].ico = Resources.Load("GUIs/ItemData/WeaponIcon/"+itemname) as Texture2D;
		}
		return wres[valnorix].ico;
	}



}
