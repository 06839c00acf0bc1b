/*
 * Lazily loads and caches the icon, name and description textures for items, cheeses and weapons,
 * keeping each kind in its own ItemRes array. init must run first to allocate the slots. Each
 * getter takes the entry's name from ItemDataCtrl and loads it from a folder chosen by kind and
 * texture type. None of these getters substitutes a fallback, so a missing asset returns null and
 * the load is tried again on the next call.
 */
using UnityEngine;

/// <summary>
/// One cache slot per entry; a null field means the texture is not loaded yet.
/// </summary>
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

	public void init(){
		// Valid indexes are 0-5 for items, 0-8 for cheeses and 0-6 for weapons; other values throw
		// IndexOutOfRangeException.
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
	public Texture2D getIcon(int idx){
		if(res[idx].ico == null){
			// The same name lookup serves the icon, name and description folders, so all three
			// textures for one item share a file name.
			string itemname = ItemDataCtrl.inst.getItemName(idx);
			res[idx].ico = Resources.Load("GUIs/ItemData/ItemIcon/"+itemname) as Texture2D;
		}
		return res[idx].ico;
	}
	
	public Texture2D getName(int idx){
		if(res[idx].name == null){
			string itemname = ItemDataCtrl.inst.getItemName(idx);
			res[idx].name = Resources.Load("GUIs/ItemData/ItemName/"+itemname) as Texture2D;
		}
		return res[idx].name;
	}
	
	public Texture2D getDescription(int idx){
		if(res[idx].des == null){
			string itemname = ItemDataCtrl.inst.getItemName(idx);
			res[idx].des = Resources.Load("GUIs/ItemData/ItemDescription/"+itemname) as Texture2D;
		}
		return res[idx].des;
	}

	/////cheese
	public Texture2D getCheeseIcon(int idx){
		if(cres[idx].ico == null){
			string itemname = ItemDataCtrl.inst.getCheeseName(idx);
			cres[idx].ico = Resources.Load("GUIs/ItemData/CheeseIcon/"+itemname) as Texture2D;
		}
		return cres[idx].ico;
	}
	
	public Texture2D getCheeseName(int idx){
		if(cres[idx].name == null){
			string itemname = ItemDataCtrl.inst.getCheeseName(idx);
			cres[idx].name = Resources.Load("GUIs/ItemData/CheeseName/"+itemname) as Texture2D;
		}
		return cres[idx].name;
	}
	
	public Texture2D getCheeseDescription(int idx){
		if(cres[idx].des == null){
			string itemname = ItemDataCtrl.inst.getCheeseName(idx);
			// On Android the asset name gains a "gp" suffix, so cheese x loads
			// CheeseDescription/xgp there and CheeseDescription/x on other platforms. The cache is
			// keyed only by index, which works because the platform does not change during a run.
			if(Application.platform == RuntimePlatform.Android)
                itemname += "gp";
			cres[idx].des = Resources.Load("GUIs/ItemData/CheeseDescription/"+itemname) as Texture2D;
		}
		return cres[idx].des;
	}

	/////wepon
	public Texture2D getWeaponName(int idx){
		if(wres[idx].name == null){
			string itemname = ItemDataCtrl.inst.getWeaponName(idx);
			wres[idx].name = Resources.Load("GUIs/ItemData/WeaponName/"+itemname) as Texture2D;
		}
		return wres[idx].name;
	}
	
	public Texture2D getWeaponDescription(int idx){
		if(wres[idx].des == null){
			string itemname = ItemDataCtrl.inst.getWeaponName(idx);
			wres[idx].des = Resources.Load("GUIs/ItemData/WeaponDescription/"+itemname) as Texture2D;
		}
		return wres[idx].des;
	}

	public Texture2D getWeaponIcon(int idx){
		if(wres[idx].ico==null){
			string itemname = ItemDataCtrl.inst.getWeaponName(idx);
			wres[idx].ico = Resources.Load("GUIs/ItemData/WeaponIcon/"+itemname) as Texture2D;
		}
		return wres[idx].ico;
	}



}
