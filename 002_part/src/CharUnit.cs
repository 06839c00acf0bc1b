using UnityEngine;

/// <summary>
/// data_valnorix stays -1 until a concrete unit is bound to a data row.
/// </summary>
public abstract class CharUnit
{	
	public int data_valnorix = -1;

	protected CharUnit(){}
	
}
