/*
 * Adds the amount set by initAmount to the user's coins, finishing in one call.
 */
using UnityEngine;

public class AddCoinData : ItemData
{
	
	private int amount = 0;
	
	public AddCoinData ()
	{
	}
	
	public void initAmount(int n)
	{
		amount = n;
	}
	
	public override bool useItem ()
	{
		UserDataCtrl.addCoins (amount);
		
		return true;
	}
}
