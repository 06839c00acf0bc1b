/// <summary>
/// Extends MousePageData with one extra texture and its drawing rectangle.
/// </summary>
public class HeroPageData : MousePageData
{
	public UnityEngine.Texture2D mo_tex;
	
	public UnityEngine.Rect mo_rect;

	public HeroPageData()
	{
	}
}
