/*
 * Adds the amount set by initAmount to the user's cheese and returns true at once.
 */
using UnityEngine;

public class CheeseData : ItemData
{

	private int amount = 0;

	public CheeseData ()
	{
	}

	public void initAmount(int n)
	{
		amount = n;
	}

	public override bool useItem ()
	{
		UserDataCtrl.addCheese (amount);
		return true;
	}
}
