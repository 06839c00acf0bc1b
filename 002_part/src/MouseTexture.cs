/*
 * Lazily loads textures for mice, heroes and skills and caches them in fixed-size slot arrays, so
 * each asset is read from Resources at most once while its load succeeds. init must run first: it
 * allocates every slot and eagerly loads the five element icons. Most getters look up the entry's
 * cname through CharDataCtrl and build a Resources path from it. Several substitute a blank or
 * dummy texture when the load returns null.
 */
using UnityEngine;


public class MouseRes{
	public Texture2D ico;
	public Texture2D name;
	public Texture2D type_name;
}

public class SkillRes{
	public Texture2D name;
	public Texture2D des;
}

public class MouseResCtrl{
	public static MouseResCtrl inst = null;
	private MouseRes[] res;
	private Texture2D[] elementIcon;
	private MouseRes[] hres;
	private SkillRes[] skres;
	
	public MouseResCtrl (){
	}
	
	public void init(){
		// Valid indexes are 0-29 for mice, 0-36 for heroes and 0-93 for skills; anything outside
		// these ranges throws IndexOutOfRangeException.
		res = new MouseRes[30];
		hres = new MouseRes[37];
		skres = new SkillRes[94];
		for(int i=0; i<res.Length; i++){
			res[i] = new MouseRes();
			res[i].ico = null;
			res[i].name = null;
			res[i].type_name = null;
		}
		for(int i=0; i<hres.Length; i++){
			hres[i] = new MouseRes();
			hres[i].ico = null;
			hres[i].name = null;
		}
		for(int i=0; i<skres.Length; i++){
			skres[i] = new SkillRes();
			skres[i].name = null;
			skres[i].des = null;
		}
		elementIcon = new Texture2D[5];
		for(int i=0; i<elementIcon.Length; i++){
			// Paths run from E0 to E4, so getElementIcon accepts 0-4.
			elementIcon[i] = Resources.Load("GUIs/MouseData/Elements/E"+i) as Texture2D;
		}
	}
	
	public Texture2D getMouseIcon(int idx){
		if(res[idx].ico == null){
			string itemname = CharDataCtrl.inst.getMouseData(idx).cname;
			Debug.Log("name "+itemname);
			res[idx].ico = Resources.Load("GUIs/MouseData/MouseIcons/"+itemname) as Texture2D;
			if(res[idx].ico==null){
				res[idx].ico = Resources.Load("GUIs/title/Icons/blank_hero") as Texture2D;
			}
		}
		return res[idx].ico;
	}
	
	public Texture2D getHeroIcon(int idx){
		if(hres[idx].ico == null){
			string itemname = CharDataCtrl.inst.getHeroData(idx).cname;
			hres[idx].ico = Resources.Load("GUIs/MouseData/HeroIcons/"+itemname) as Texture2D;
			if(hres[idx].ico==null){
				hres[idx].ico = Resources.Load("GUIs/title/Icons/blank_hero") as Texture2D;
			}
		}
		return hres[idx].ico;
	}
	
	public Texture2D getMouseName(int idx){
		// Only the last digit selects the slot: idx 13 and idx 3 both read res[3] and mouse data
		// 3. There is no fallback, so a failed load leaves the slot null and is tried again on the
		// next call.
		int midx=idx%10;
		if(res[midx].name == null){
			string itemname = CharDataCtrl.inst.getMouseData(midx).cname;
			res[midx].name = Resources.Load("GUIs/MouseData/MouseName/"+itemname) as Texture2D;
		}
		return res[midx].name;
	}
	
	public Texture2D getHeroName(int idx){
		if(hres[idx].name == null){
			string itemname = CharDataCtrl.inst.getHeroData(idx).cname;
			hres[idx].name = Resources.Load("GUIs/MouseData/HeroName/"+itemname) as Texture2D;
			if(hres[idx].name == null){
				hres[idx].name = Resources.Load("GUIs/MouseData/SkillName/dummy") as Texture2D;
			}
		}
		return hres[idx].name;
	}

	public Texture2D getMouseTypeName(int idx){
		if(res[idx].type_name == null){
			string itemname = CharDataCtrl.inst.getMouseData(idx).cname;
			res[idx].type_name = Resources.Load("GUIs/MouseData/TypeName/"+itemname) as Texture2D;
			if(res[idx].type_name == null){
				res[idx].type_name = Resources.Load("GUIs/MouseData/SkillName/dummy") as Texture2D;
			}
		}
		return res[idx].type_name;
	}
	
	public Texture2D getElementIcon(int idx){
		return elementIcon[idx];
	}
	
	//skill

	public Texture2D getSkillName(int skill_idx){
	    // The asset name comes from the index itself; for example, skill 7 loads SkillName/s7.
	    if(skres[skill_idx].name == null){
			skres[skill_idx].name = Resources.Load("GUIs/MouseData/SkillName/s"+skill_idx) as Texture2D;
			if(skres[skill_idx].name == null){
				skres[skill_idx].name = Resources.Load("GUIs/MouseData/SkillName/dummy") as Texture2D;
			}
	    }
	    return skres[skill_idx].name;
	}
	
	public Texture2D getSkillDescription(int skill_idx){
		// The index wraps to its last digit as in getMouseName, and the path uses that digit's
		// mouse cname: skill 25 reads skres[5].des from mouse 5's SkillDescription.
		int midx = skill_idx%10;
		if(skres[midx].des == null){
			string itemname = CharDataCtrl.inst.getMouseData(midx).cname;
			skres[midx].des = Resources.Load("GUIs/MouseData/SkillDescription/"+itemname) as Texture2D;
			if(skres[midx].des == null){
				skres[midx].des = Resources.Load("GUIs/MouseData/SkillName/dummy") as Texture2D;
			}
		}
		return skres[midx].des;
	}

	public Texture2D getSkillDescription(string mouse_name){
		// Not cached: every call goes to Resources again.
		Texture2D tex = null;
		tex = Resources.Load("GUIs/MouseData/SkillDescription/"+mouse_name) as Texture2D;
			if(tex == null){
				tex = Resources.Load("GUIs/MouseData/SkillName/dummy") as Texture2D;
			}
		return tex;
	}
}
