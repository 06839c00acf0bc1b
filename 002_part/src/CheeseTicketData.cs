/*
 * Grants 100 to 3000 cheese in steps of ten, since integer Random.Range never returns 301, and
 * finishes in one call.
 */
using UnityEngine;

public class CheeseTicketData : ItemData
{

	const int MIN_CHEESE = 10;
	const int MAX_CHEESE = 301;

	public CheeseTicketData()
	{
	}

	public override bool useItem()
	{
		int rndnum = Random.Range(MIN_CHEESE, MAX_CHEESE);

		int cheese = rndnum * MIN_CHEESE;
		UserDataCtrl.addCheese (cheese);
		return true;
	}
}
