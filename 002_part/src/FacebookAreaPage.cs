/*
 * Builds and animates one user's marker on the map: a flat photo plane with a frame plane parented
 * to it. The frame texture holds two animation frames side by side, and AnimateFrame switches
 * between them. Init must run before AnimateFrame, since Init creates the frame through PrameInit.
 * Location splits a stage index into the country, area and stage that FacebookManager reads back
 * through the properties.
 */
using UnityEngine;


public class FacebookAreaPage : MonoBehaviour
{
    public string fb_user_id = string.Empty;
    public string fb_user_name = string.Empty;
    private GameObject Player_Frame;
    private GameObject Player_Photo;
    
	private int Country_num;
	private int Area_num;
	private int Stage_num;            
	public int number ;
	public int number2 ;
    
    private Texture Frame;      // player icon texture holder
    
    protected const int ANIFRAMES = 2;
	protected const float ANIFRAMETIME = 0.1f;
    protected float ani_time;
	protected int ani_frame;


	public GameObject CreateObject(Texture tex, float scale=1f)
    {
        // A primitive plane squashed to 0.0001 in y, with its collider off and an unlit cutout
        // shader, serves as a flat textured sprite.
        GameObject obj4frame = GameObject.CreatePrimitive(PrimitiveType.Plane);
        obj4frame.collider.enabled = false;
        obj4frame.transform.position = Vector3.zero;
		obj4frame.transform.localScale = new Vector3(scale, 0.0001f, scale);
        obj4frame.renderer.material.mainTexture = tex;
        obj4frame.renderer.material.mainTextureScale = Vector2.one;
        obj4frame.renderer.material.mainTextureOffset = Vector2.zero;
        obj4frame.renderer.material.shader = Shader.Find("Unlit/Transparent Cutout");

        return obj4frame;
    }
    
    public void Init(Texture tex, Vector3 pos, int target, float scale = 1f)
    {
        if (tex == null) {
			// Without a texture, a default photo is used.
			tex = Resources.Load("GUIs/title/stage/photo") as Texture;
        }
        // The plane is created once; later calls change only position, rotation and scale, and tex
        // is not applied to an existing plane.
        if (Player_Photo == null)
        {
            Player_Photo = CreateObject(tex, scale);
            Player_Photo.name = "photo";
        }
        Player_Photo.transform.position = pos;
		// The four quaternion components are given directly, not as Euler angles.
		Player_Photo.transform.rotation = new Quaternion( 0f, 180f, 0f, 0f );
		Player_Photo.transform.localScale = new Vector3( scale, 0.0001f, scale );

        PrameInit(Player_Photo, tex, target);
    }

    public void UpdateTexture(Texture tex)
    {
        if (Player_Photo == null)
        {
            Player_Photo = CreateObject(tex);
            Player_Photo.name = "Frame";
       }
       else {
            Player_Photo.renderer.sharedMaterial.mainTexture = tex;
       }
        
    }
    
    public void AnimateFrame()
    {
        ani_time -= Time.deltaTime;
        // Every 0.1 s the frame's texture offset flips between 0 and 0.5; with mainTextureScale x
        // at 0.5, this shows the left or the right half.
        if (ani_time <= 0.0f)
        {
            float xx = Player_Frame.gameObject.renderer.material.mainTextureOffset.x;
            xx = (xx == 0f) ? 0.5f : 0f;
            Player_Frame.gameObject.renderer.material.mainTextureOffset = new Vector2(xx, 0f);
            ani_time = ANIFRAMETIME;
        }        
    }
    
    public void PrameInit(GameObject obj, Texture tex, int target)
    {
        if (Player_Frame == null)
        {
                
            // target 0 loads the player's own frame texture and any other value loads the friend
            // frame; the frame object is made only once.
            switch(target)//위에서 0 아래에서 1 
            {
                case 0:
                    Frame = Resources.Load("GUIs/title/stage/fb_me") as Texture;
                    break;
                default:
                    Frame = Resources.Load("GUIs/title/stage/fb_fri") as Texture;
                    break;
            }

            Player_Frame = CreateObject(Frame);
			Player_Frame.gameObject.renderer.material.mainTextureScale = new Vector2( 0.5f, 1f );
            Player_Frame.name = "photo";
        }
        Player_Frame.transform.parent = obj.transform;
		Player_Frame.transform.localPosition = new Vector3( -0.04f, -450, ANIFRAMETIME );
		Player_Frame.transform.localEulerAngles = new Vector3( 0, 0, 0 );
		Player_Frame.transform.localScale = new Vector3( 2.1f, 0.0001f, 2.1f );
    }
    
    public GameObject GetFrame()
    {
        return Player_Photo;
    }
    
    public void Location(int stage_ix)
    {
        // 36 stages per country, 12 per area, 3 areas per country: stage_ix 50 gives country 1,
        // area 1, stage 2.
        Country_num = stage_ix / 36;
		Area_num = ( stage_ix / 12 ) % 3;
        Stage_num = stage_ix % 12;
    }
    
    public int Shift_no_Area
    {
        get { return number; }
        set { number = value; }
    }
	
	public int Shift_no_SubArea
	{
		get { return number2; }
        set { number2 = value; }
	}
    
	public int GetAREA
	{
		get { return Country_num; }
		set { Country_num = value; }
		
	}
	public int GetSUBAREA
	{
		get { return Area_num; }
		set { Area_num = value; }
	}
	
	public int GetSTAGE
	{
		get { return Stage_num; }
		set { Stage_num = value; }
	}
}
