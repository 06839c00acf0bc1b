/*
 * Adds the amount set by initAmount to the user's seeds and returns true at once.
 */
using UnityEngine;

public class EvoCapsuleData : ItemData
{
	
	private int amount = 0;
	
	public EvoCapsuleData ()
	{
	}
	
	public void initAmount(int n)
	{
		amount = n;
	}
	
	public override bool useItem ()
	{
		UserDataCtrl.addSeed (amount);
		
		return true;
	}
}
