/// <summary>
/// Holds the shared state of an icon placed on a stage map. It splits a flat stage index into
/// country, area and stage numbers, and builds a table of on-map positions with per-country
/// overrides. It also loads a two-frame icon, one pair for target 0 and another for any other
/// target, plus a photo. Subclasses supply Draw and read the protected fields, so Init must run
/// first because it fills Point, Frame and photo. Map and user state are read through MapCtrl,
/// UserDataCtrl and TitleSceneCtrl.
/// </summary>
public abstract class FacebookPage
{
	protected const int ANIFRAMES = 2;
	
	protected const float ANIFRAMETIME = 0.1f;
	
	private const int PLAYER = 0;
	
	protected UnityEngine.Texture2D[] Frame;
	
	protected UnityEngine.Texture2D photo;
	
	protected UnityEngine.Vector2[] Point;
	
	protected int Country_num;
	
	protected int Area_num;
	
	protected int Stage_num;
	
	protected int lastclearStage_num;
	
	protected float ani_time;
	
	protected int ani_frame;
	
	public abstract void Draw(UnityEngine.Vector2 ScrollPos);
	
	protected FacebookPage()
	{
	}
	
	public virtual void Init(int lastclearstageIdx, int target, UnityEngine.Texture2D photo)
	{
		this.lastclearStage_num = lastclearstageIdx;
		// Location must run before the table below, because the Country_num it sets selects the
		// per-country overrides.
		this.Location(this.lastclearStage_num);
		// Only indices 0 to 9 are assigned here, so entries 10 and 11 keep the default zero
		// vector.
		this.Point = new UnityEngine.Vector2[12];
		this.Point[0] = this.Position(90f, 300f);
		this.Point[1] = this.Position(350f, 300f);
		this.Point[2] = this.Position(350f, 510f);
		this.Point[3] = this.Position(90f, 510f);
		this.Point[4] = this.Position(90f, 720f);
		this.Point[5] = this.Position(350f, 720f);
		this.Point[6] = this.Position(350f, 930f);
		this.Point[7] = this.Position(90f, 930f);
		this.Point[8] = this.Position(220f, 1140f);
		this.Point[9] = this.Position(130f, 1370f);
		if (this.Country_num == 0) {
			this.Point[2] = this.Position(200f, 530f);
			this.Point[3] = this.Position(150f, 770f);
		}
		if (this.Country_num == 1) {
			this.Point[6] = this.Position(150f, 970f);
		}
		this.Frame = new UnityEngine.Texture2D[2];
		switch (target) {
		case 0:
			{
				this.Frame[0] = (UnityEngine.Resources.Load("GUIs/title/stage/fbicon_me_01") as UnityEngine.Texture2D);
				this.Frame[1] = (UnityEngine.Resources.Load("GUIs/title/stage/fbicon_me_02") as UnityEngine.Texture2D);
				break;
			}
		default:
			{
				this.Frame[0] = (UnityEngine.Resources.Load("GUIs/title/stage/fbicon_fri_01") as UnityEngine.Texture2D);
				this.Frame[1] = (UnityEngine.Resources.Load("GUIs/title/stage/fbicon_fri_02") as UnityEngine.Texture2D);
				break;
			}
		}
		// A null photo falls back to a bundled default texture loaded by path.
		if (photo == null) {
			photo = (UnityEngine.Resources.Load("GUIs/title/stage/photo") as UnityEngine.Texture2D);
		}
		this.photo = photo;
	}
	
	public void UpdateTexture(UnityEngine.Texture2D tex)
	{
		this.photo = tex;
	}
	
	public void Location(int stage_ix)
	{
		// The split assumes 36 stages per country, 12 per area and 3 areas per country; e.g. index
		// 50 gives country 1, area 4 % 3 = 1 and stage 2.
		this.Country_num = stage_ix / 36;
		this.Area_num = stage_ix / 12 % 3;
		this.Stage_num = stage_ix % 12;
	}
	
	public int GetLookArea()
	{
		return MapCtrl.inst.getCountryData().country_no;
	}
	
	public int GetLookSubArea()
	{
		return MapCtrl.inst.getCurrentAreaData().area_no;
	}
	
	public int GetStageCount()
	{
		return UserDataCtrl.current_stage_max;
	}
	
	public UnityEngine.Vector2 Position(float x, float y)
	{
		return new UnityEngine.Vector2(x, y);
	}
	
	public UnityEngine.Rect fixSize(float x, float y, float w, float h)
	{
		return TitleSceneCtrl.inst.fixSize(x, y, w, h);
	}
}
