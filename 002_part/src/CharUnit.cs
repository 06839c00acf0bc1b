/*
 * Abstract base whose only state is a data index, -1 until assigned.
 */
using UnityEngine;

public abstract class CharUnit
{	
	public int data_idx = -1;

	protected CharUnit(){}
	
}
