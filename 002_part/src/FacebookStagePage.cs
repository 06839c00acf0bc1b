/// <summary>
/// Animates one icon along the stage path of the area the map is showing. Init places it at the
/// point of its last cleared stage, shifted sideways by Shift_no steps of 60. Go_fir and Reset_fir
/// ease it 60 to the right or left. Moveto walks it toward a later stage on each call and saves
/// progress on arrival. Draw renders the icon frame with the photo inset, but only while the map
/// shows this icon's country and area.
/// </summary>
public class FacebookStagePage : FacebookPage
{
	private float addTime;
	
	private bool MoveSt;
	
	private int lastclearStage;
	
	private UnityEngine.Vector2 Destination_Pos = UnityEngine.Vector2.zero;
	
	private float MovetoTime = 40f;
	
	public UnityEngine.Vector2 Start_Pos = UnityEngine.Vector2.zero;
	
	public string fb_user_id = string.Empty;
	
	public string fb_user_name = string.Empty;
	
	public bool[] ShiftFlag_fir = new bool[2];
	
	public bool checkAutoScroll = false;
	
	public int shiftnum = 0;
	
	public UnityEngine.Vector2[] Destination_Pos_fir;
	
	private UnityEngine.Vector2 differencePos;
	
	private float addtime_fir = 0f;
	
	private float turn_time = 0f;
	
	private float fbresize = 0.7f;
	
	public FacebookStagePage()
	{
	}
	
	public override void Init(int lastclearstageIdx, int idx, UnityEngine.Texture2D photo)
	{
		base.Init(lastclearstageIdx, idx, photo);
		this.ShiftFlag_fir[0] = false;
		this.ShiftFlag_fir[1] = false;
		this.checkAutoScroll = false;
		this.lastclearStage = lastclearstageIdx;
		this.turn_time = 0f;
		this.MoveSt = false;
		this.addtime_fir = 0f;
		this.differencePos = new UnityEngine.Vector2(60f, 0f);
		// Point has 12 entries, so any stage number above 11 is clamped to the last slot.
		if (this.Stage_num > this.Point.Length - 1) {
			this.Stage_num = this.Point.Length - 1;
		}
		// Shift_no is read here, so it has to be set before Init for the sideways offset to apply.
		this.Start_Pos = this.Point[this.Stage_num] + this.differencePos * (float)this.Shift_no;
		this.Destination_Pos_fir = new UnityEngine.Vector2[2];
		this.Destination_Pos_fir[0] = this.Start_Pos + this.differencePos;
		this.Destination_Pos_fir[1] = this.Start_Pos - this.differencePos;
	}
	
	public void MoveTo_fir(ref UnityEngine.Vector2 startPos, UnityEngine.Vector2 diffPos)
	{
		this.addtime_fir += UnityEngine.Time.deltaTime;
		// Each call covers addtime_fir/10 of the remaining gap, and addtime_fir keeps growing, so
		// the steps get larger; one 1/60 s frame moves about 0.1 px of a 60 px gap.
		startPos = (diffPos - startPos) / 10f * this.addtime_fir + startPos;
		// Coming within 2 px on both axes snaps to the target and resets the timer and both shift
		// flags, which Go_fir and Reset_fir share.
		if (UnityEngine.Mathf.Abs(diffPos.x - startPos.x) < 2f && UnityEngine.Mathf.Abs(diffPos.y - startPos.y) < 2f) {
			startPos = diffPos;
			this.addtime_fir = 0f;
			this.ShiftFlag_fir[0] = false;
			this.ShiftFlag_fir[1] = false;
		}
	}
	
	public void Go_fir()
	{
		this.MoveTo_fir(ref this.Start_Pos, this.Destination_Pos_fir[0]);
	}
	
	public void Reset_fir()
	{
		this.MoveTo_fir(ref this.Start_Pos, this.Destination_Pos_fir[1]);
	}
	
	public bool Moveto(int target_stage)
	{
		if (target_stage == this.Stage_num) {
			if (target_stage == 0 || target_stage == this.GetStageCount() - 1) {
				return true;
			}
		}
		// Only a forward move is animated, and only while Country_num and Area_num match
		// UserDataCtrl's current_area_no and current_subarea_no; every other case reports true.
		if (this.Country_num != UserDataCtrl.current_area_no) {
			return true;
		}
		if (this.Area_num != UserDataCtrl.current_subarea_no) {
			return true;
		}
		if (target_stage <= this.Stage_num) {
			return true;
		}
		// When the map shows another area, or target_stage is past GetStageCount() - 1, nothing
		// moves and false is returned.
		if (this.GetLookArea() == this.Country_num && this.GetLookSubArea() == this.Area_num && target_stage <= this.GetStageCount() - 1) {
			this.Destination_Pos = this.Point[target_stage];
			if (this.Destination_Pos != this.Start_Pos) {
				this.addTime += UnityEngine.Time.deltaTime;
				// ani_time counts down, and every 0.1 s the frame index flips between 0 and 1.
				this.ani_time -= UnityEngine.Time.deltaTime;
				if (this.ani_time <= 0f) {
					this.ani_frame = (this.ani_frame + 1) % 2;
					this.ani_time = 0.1f;
				}
				if (UnityEngine.Mathf.Abs(this.Destination_Pos.x - this.Start_Pos.x) < 2f && UnityEngine.Mathf.Abs(this.Destination_Pos.y - this.Start_Pos.y) < 2f) {
					this.Start_Pos = this.Destination_Pos;
					this.addTime = 0f;
					this.turn_time = 0f;
					// On arrival the stage after the last cleared one is saved and a sound effect
					// is requested, once, because later calls find Destination_Pos equal to
					// Start_Pos and return true.
					UserDataCtrl.SaveUserStage(this.lastclearStage + 1);
					csound.SeReq(11);
					return true;
				}
			} else {
				return true;
			}
			this.turn_time += UnityEngine.Time.deltaTime;
			// Each call covers addTime/40 of the remaining gap, so with addTime at 1 s that is
			// 2.5%. The y step also adds a cosine bob of up to 1.5 px at turn_time*10.
			this.Start_Pos.x = (this.Destination_Pos.x - this.Start_Pos.x) / this.MovetoTime * this.addTime + this.Start_Pos.x;
			this.Start_Pos.y = (this.Destination_Pos.y - this.Start_Pos.y) / this.MovetoTime * this.addTime + this.Start_Pos.y + UnityEngine.Mathf.Cos(this.turn_time * 10f) * 1.5f;
		}
		return false;
	}
	
	public override void Draw(UnityEngine.Vector2 ScrollPos)
	{
		if (this.GetLookArea() == this.Country_num && this.GetLookSubArea() == this.Area_num) {
			// Both frames are sized from Frame[0] at 0.9*0.7 = 0.63 of its size, so a 100 px frame
			// draws 63 px wide.
			UnityEngine.GUI.DrawTexture(this.fixSize(this.Start_Pos.x + ScrollPos.x, this.Start_Pos.y + ScrollPos.y, (float)this.Frame[0].width * 0.9f * this.fbresize, (float)this.Frame[0].height * 0.9f * this.fbresize), this.Frame[this.ani_frame]);
			if (this.photo != null) {
				// The photo is offset by width*0.1575 and height*0.147 and sized at 0.7*0.62*0.7 =
				// 0.3038; for a 100 px frame that is a 15.75 px offset and a 30.38 px photo.
				UnityEngine.GUI.DrawTexture(this.fixSize(this.Start_Pos.x + ScrollPos.x + (float)this.Frame[0].width * 0.45f * this.fbresize / 2f, this.Start_Pos.y + ScrollPos.y + (float)this.Frame[0].height * 0.42f * this.fbresize / 2f, (float)this.Frame[0].width * 0.7f * 0.62f * this.fbresize, (float)this.Frame[0].height * 0.7f * 0.62f * this.fbresize), this.photo);
			}
		}
	}
	
	public bool MoveStart {
		get {
			return this.MoveSt;
		}
		set {
			this.MoveSt = value;
		}
	}
	
	public int Shift_no {
		get {
			return this.shiftnum;
		}
		set {
			this.shiftnum = value;
		}
	}
	
	public int GetStageNum()
	{
		return this.Stage_num;
	}
}
