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
	
	/// <summary>
	/// Slot counts are fixed: 30 mice, 37 heroes, 94 skills and 5 element icons. Element icons load
	/// eagerly, while the rest load on first request.
	/// </summary>
	public void init(){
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
			elementIcon[i] = Resources.Load("GUIs/MouseData/Elements/E"+i) as Texture2D;
		}
	}
	
	public Texture2D getMouseIcon(int valnorix){
		if(res[valnorix].ico == null){
			string itemname = CharDataCtrl.inst.getMouseData(valnorix).cname;
			Debug.Log("name "+itemname);
			res[valnorix].ico = Resources.Load("GUIs/MouseData/MouseIcons/"+itemname) as Texture2D;
			if(res[valnorix].ico==null){
				// A missing mouse icon falls back to the blank hero icon.
				res[valnorix].ico = Resources.Load("GUIs/title/Icons/blank_hero") as Texture2D;
			}
		}
		return res[valnorix].ico;
	}
	
	public Texture2D getHeroIcon(int valnorix){
		if(hres[valnorix].ico == null){
			string itemname = CharDataCtrl.inst.getHeroData(valnorix).cname;
			hres[valnorix].ico = Resources.Load("GUIs/MouseData/HeroIcons/"+itemname) as Texture2D;
			if(hres[valnorix].ico==null){
				hres[valnorix].ico = Resources.Load("GUIs/title/Icons/blank_hero") as Texture2D;
			}
		}
		return hres[valnorix].ico;
	}
	
	public Texture2D getMouseName(int valnorix){
		// The name is cached and looked up under valnorix%10, so 3, 13 and 23 all share the name of
		// mouse 3.
		int midx=valnorix%10;
		if(res[midx].name == null){
			string itemname = CharDataCtrl.inst.getMouseData(midx).cname;
			res[midx].name = Resources.Load("GUIs/MouseData/MouseName/"+itemname) as Texture2D;
		}
		return res[midx].name;
	}
	
	public Texture2D getHeroName(int valnorix){
		if(hres[valnorix].name == null){
			string itemname = CharDataCtrl.inst.getHeroData(valnorix).cname;
			hres[valnorix].name = Resources.Load("GUIs/MouseData/HeroName/"+itemname) as Texture2D;
			if(hres[valnorix].name == null){
				// Hero names, type names and skill descriptions fall back to the skill-name dummy
				// texture.
				hres[valnorix].name = Resources.Load("GUIs/MouseData/SkillName/dummy") as Texture2D;
			}
		}
		return hres[valnorix].name;
	}

	/// <summary>
	/// Unlike getMouseName, valnorix is used directly here, without the %10 mapping.
	/// </summary>
	public Texture2D getMouseTypeName(int valnorix){
		if(res[valnorix].type_name == null){
			string itemname = CharDataCtrl.inst.getMouseData(valnorix).cname;
			res[valnorix].type_name = Resources.Load("GUIs/MouseData/TypeName/"+itemname) as Texture2D;
			if(res[valnorix].type_name == null){
				res[valnorix].type_name = Resources.Load("GUIs/MouseData/SkillName/dummy") as Texture2D;
			}
		}
		return res[valnorix].type_name;
	}
	
	public Texture2D getElementIcon(int valnorix){
		return elementIcon[valnorix];
	}
	
	//skill

	public Texture2D getSkillName(int skill_valnorix){
	    if(skres[skill_valnorix].name == null){
			// Skill names load by index as "s"+skill_valnorix, so skill_valnorix must be below 94.
			skres[skill_valnorix].name = Resources.Load("GUIs/MouseData/SkillName/s"+skill_valnorix) as Texture2D;
			if(skres[skill_valnorix].name == null){
				skres[skill_valnorix].name = Resources.Load("GUIs/MouseData/SkillName/dummy") as Texture2D;
			}
	    }
	    return skres[skill_valnorix].name;
	}
	
	public Texture2D getSkillDescription(int skill_valnorix){
		// Descriptions are keyed by skill_valnorix%10 and named after that mouse's cname, sharing the
		// skres slots 0 to 9 with getSkillName.
		int midx = skill_valnorix%10;
		if(skres[midx].des == null){
			string itemname = CharDataCtrl.inst.getMouseData(midx).cname;
			skres[midx].des = Resources.Load("GUIs/MouseData/SkillDescription/"+itemname) as Texture2D;
			if(skres[midx].des == null){
				skres[midx].des = Resources.Load("GUIs/MouseData/SkillName/dummy") as Texture2D;
			}
		}
		return skres[midx].des;
	}

	/// <summary>
	/// This overload does not cache, so each call runs Resources.Load again.
	/// </summary>
	public Texture2D getSkillDescription(string mouse_name){
		Texture2D tex = null;
		tex = Resources.Load("GUIs/MouseData/SkillDescription/"+mouse_name) as Texture2D;
			if(tex == null){
				tex = Resources.Load("GUIs/MouseData/SkillName/dummy") as Texture2D;
			}
		return tex;
	}
}
