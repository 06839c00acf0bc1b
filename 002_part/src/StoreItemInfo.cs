/*
 * Holds a string id and two integer fields, top and under.
 */
using UnityEngine;

public class StoreItemInfo
{
	public string id;

	public int top;
	public int under;
}
