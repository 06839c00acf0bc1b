/*
 * Adds the amount set by initAmount to the user's experience, finishing immediately.
 */
using UnityEngine;

public class AddExpData : ItemData
{

	private int amount = 0;

	public AddExpData ()
	{
	}

	public void initAmount(int n)
	{
		amount = n;
	}

	public override bool useItem ()
	{
		UserDataCtrl.addExp (amount);
		return true;
	}
}
