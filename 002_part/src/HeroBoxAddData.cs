/*
 * Using the item calls UserDataCtrl.upgradeHeroBox once and reports completion immediately.
 */
using UnityEngine;

public class HeroBoxAddData : ItemData
{

	private int amount = 0;

	public HeroBoxAddData ()
	{
	}

	public void initAmount(int n)
	{
		amount = n;
	}

	public override bool useItem ()
	{
		UserDataCtrl.upgradeHeroBox ();
		return true;
	}
}
