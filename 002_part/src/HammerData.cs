using UnityEngine;

/// <summary>
/// ハンマーアイテム
/// </summary>
public class HammerData : ItemData
{
	public HammerData()
	{
	}

	/// <summary>
	/// アイテム使用
	/// </summary>
	public override bool useItem()
	{
		// Finishes on the first call with no effect.
		return true;
	}
}
