/*
 * Watches the rival cat standing at this object's position and, while it is charmed, clears the
 * charm and grants a charm item each time the CONFUSE item count drops. LateUpdate binds the cat
 * through doEnable once the first child renderer is shown, then compares the current CONFUSE count
 * with the count saved at the end of the previous frame.
 */
using UnityEngine;

public class AntiCharm : MonoBehaviour {
	
	private RivalCat character;
	private int charmcount ;
	private Renderer[] renders;
	private bool isInit;
	
	private void doEnable(){
		Debug.Log("doEnable");
		charmcount = ItemInventory.inst.getItemCount(WEAPON_INDEX.CONFUSE);
		RivalCat[] targets = RivalCtl.inst.GetCloseRivals(GameCtrl.inst.heroctl.heroZ(), GameCtrl.RIVAL_ATTACK_DIST);
		for(int i=0;i< targets.Length;i++){
			// Unity's Vector3 equality allows only a tiny difference, so the rival must stand
			// almost exactly on this object.
			if(targets[i].gobj.transform.position == gameObject.transform.position){
				character = targets[i];
				Debug.Log("char set");
				break;
			}
		}	
	}
	
	void Awake(){
		renders = gameObject.GetComponentsInChildren<Renderer>();
		isInit = false;
	}
	
	void LateUpdate(){
		if(renders!=null && renders[0].enabled &&  character == null){
			doEnable();		
		}
		if(character == null)
			return;
		int curCharmCount = ItemInventory.inst.getItemCount(WEAPON_INDEX.CONFUSE);
		Debug.Log("curCharmCount "+ curCharmCount + " " + charmcount);
		if (character.badstatus == (int)BAD_STATUS.CHARM) {
			if (character.getCharType() == CHAR_TYPE.CAT) {
				character.Clean ();
				character.SetMoveTo (0);
				character.DoStand ();
				// A lower count than last frame means a CONFUSE item was used; for example, 3
				// saved and 2 now grants one charm.
				if(curCharmCount < charmcount){
					ITEM_NAME itemName = ITEM_NAME.CHARM;
					float upOffset = 2.5f;
					float backOffset = 1.5f;
					Instantiate (
					(GameObject)GamePrefabController.Load ("Prefabs/special/steal/ItemStealCharm"),
					gameObject.transform.position + Vector3.up * upOffset - Vector3.forward * backOffset,
					Quaternion.Euler (0, 0, 0));
					GameCtrl.inst.battleUI.setItemStock (itemName, GameCtrl.inst.battleUI.getItemStock (itemName) + 1);
					csound.SeReq (19);
					ItemInventory.inst.addItem(BattleUI.GetWeaponIndex(itemName), 1);
				}
			}
		}
		// Saving the count every frame means each drop is rewarded only once.
		charmcount = ItemInventory.inst.getItemCount(WEAPON_INDEX.CONFUSE);
	}
}
