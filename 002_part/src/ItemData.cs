using UnityEngine;

/// <summary>
/// アイテムデータ
/// </summary>
public class ItemData
{
	public string				name;				/// アイテム名
	public string				description;		/// 説明
	public ITEM_TYPE			type;				/// タイプ
	public HeroMouse			m_target;			/// ターゲット
	public RivalCat				c_target;			/// ターゲット
	/// <summary>
	/// Per-use state machine step for subclasses; 0 means ready to start.
	/// </summary>
	public int					item_state;			/// アイテムステート
	public float				item_timer;			/// タイマー
	public int					cost;				/// 値段

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name='_name'>
	/// _name.
	/// </param>
	public void init(string _name, string _des, ITEM_TYPE _type)
	{
		name = _name;
		description = _des;
		type = _type;
	}

	/// <summary>
	/// アイテム使用
	/// </summary>
	public virtual bool useItem()
	{
		return true;
	}

	/// <summary>
	/// Overridable hook; the base does nothing.
	/// </summary>
	public virtual void Clean()
	{}
}
