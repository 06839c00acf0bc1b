/*
 * A mouse unit whose data and attributes come from the hero table, plus a stack amount.
 */
using UnityEngine;

public class HeroUnit : MouseUnit
{
	public int amount;
	public override void update()
	{
		mdata = CharDataCtrl.inst.getHeroData(data_idx);
		matb = (MouseATB)mdata.cATB[level];
	}
	public int getCost()
	{
		return matb.cost;	
	}
	public int getAmount()
	{
		return amount;	
	}
	public void setAmount(int n)
	{
		amount = n;
	}
	public void addAmount(int n)
	{
		amount += n;
	}
}
