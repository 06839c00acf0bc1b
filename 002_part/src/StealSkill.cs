/*
 * Makes a charge attack whose hit steals an item instead of dealing attack damage. It rolls an
 * item, spawns its pickup effect above the target, raises the battle UI stock and the inventory by
 * one each, plays the steal sound and deals 0.5 damage. Criticals are off, and there is a single
 * hit unless a subclass raises comboN after this initTarget.
 */
using UnityEngine;

public class StealSkill : ChargeAttackSkill
{
	public override void initTarget(CharBase _attacker, CharBase _target)
	{
		base.initTarget( _attacker, _target );
		isCrit = false;
		comboN = 1;
	}
	
	protected override void executeHit()
	{
		if( comboix >= comboN || hitExectued[comboix] )
			return;

		hitExectued[comboix] = true;
		// Each later hit spawns its effect 1.2 higher: 2.5, 3.7 and 4.9 for indices 0 to 2.
		float itemHeight = 2.5f + comboix * 1.2f;
		float itemDepth = 1.5f;
		comboix++;

		ITEM_NAME dropItem = ITEM_NAME.UNKNOWN;
		// The roll is 0 to 99, giving these bands: 96-99 BOMB (4%), 91-95 CHARM (5%), 76-90 CUTTER
		// (15%), 46-75 HEAL (30%), 36-45 KAMIKAZE (10%), 21-35 ONION (15%) and 0-20 POTION (21%).
		// The last branch catches every remaining roll, so UNKNOWN never stays.
		int drop = Random.Range( 0, 100 );
		if( drop > 95 ) {//爆弾
			dropItem = ITEM_NAME.BOMB;
			Object.Instantiate(  GamePrefabController.Load( "Prefabs/special/steal/ItemStealBomb" ), 
								 target.gobj.transform.position + Vector3.up*itemHeight - Vector3.forward*itemDepth, Quaternion.Euler( 0, 0, 0 ) );
		}
		else if( drop > 90 ) {//お守り
			dropItem = ITEM_NAME.CHARM;
			Object.Instantiate(  GamePrefabController.Load( "Prefabs/special/steal/ItemStealCharm" ), 
								 target.gobj.transform.position + Vector3.up*itemHeight - Vector3.forward*itemDepth, Quaternion.Euler( 0, 0, 0 ) );
		}
		else if( drop > 75 ) {//カッター
			dropItem = ITEM_NAME.CUTTER;
			Object.Instantiate(  GamePrefabController.Load( "Prefabs/special/steal/ItemStealCutter" ), 
								 target.gobj.transform.position + Vector3.up*itemHeight - Vector3.forward*itemDepth, Quaternion.Euler( 0, 0, 0 ) );
		}
		else if( drop > 45 ) {//赤牛
			dropItem = ITEM_NAME.HEAL;
			Object.Instantiate(  GamePrefabController.Load( "Prefabs/special/steal/ItemStealRedcow" ), 
								 target.gobj.transform.position + Vector3.up*itemHeight - Vector3.forward*itemDepth, Quaternion.Euler( 0, 0, 0 ) );
		}
		else if( drop > 35 ) {//竜巻
			dropItem = ITEM_NAME.KAMIKAZE;
			Object.Instantiate(  GamePrefabController.Load( "Prefabs/special/steal/ItemStealTornado" ), 
								 target.gobj.transform.position + Vector3.up*itemHeight - Vector3.forward*itemDepth, Quaternion.Euler( 0, 0, 0 ) );
		}
		else if( drop > 20 ) {
			dropItem = ITEM_NAME.ONION;
			Object.Instantiate(  GamePrefabController.Load( "Prefabs/special/steal/ItemStealOnion" ), 
								 target.gobj.transform.position + Vector3.up*itemHeight - Vector3.forward*itemDepth, Quaternion.Euler( 0, 0, 0 ) );
		}
		else if( drop >= 0 ){//薬草
			dropItem = ITEM_NAME.POTION;
			Object.Instantiate(  GamePrefabController.Load( "Prefabs/special/steal/ItemStealPotion" ), 
								 target.gobj.transform.position + Vector3.up*itemHeight - Vector3.forward*itemDepth, Quaternion.Euler( 0, 0, 0 ) );
		}

		// Stock and inventory both go up on every hit, so a three-hit steal adds three items.
		GameCtrl.inst.battleUI.setItemStock( dropItem, GameCtrl.inst.battleUI.getItemStock(dropItem)+1 );
		csound.SeReq( csound.SE_STEAL );
		target.AddDamage( 0.5f, DAMAGE_TYPE.HIT_CAT );
		ItemInventory.inst.addItem( BattleUI.GetWeaponIndex(dropItem), 1);
	}
}
