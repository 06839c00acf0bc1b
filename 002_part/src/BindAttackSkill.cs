/*
 * Strikes one target through the base attack flow, but deals damage only on the last combo hit and
 * then may bind the target. The bind chance is 30 percent, or 50 percent when the attacker is a
 * mouse.
 */
using UnityEngine;

public class BindAttackSkill : NormalAttackSkill
{
	protected override void executeHit()
	{
		if( comboix >= comboN || hitExectued[comboix] )
			return;

		hitExectued[comboix] = true;
		float ap = attack_power;
		
		if( isCrit ) {
			ap *= 3;
			Object.Instantiate( GamePrefabController.Load("Prefabs/CriticalFX"), target.gobj.transform.position + new Vector3(0, 1.2f, -1.2f), Quaternion.identity );
			csound.SeReq(GetCriticalSE());
		}else if( comboix + 1 == comboN && comboN > 1 ){
			Object.Instantiate( GamePrefabController.Load("Prefabs/special/explode/hitcombo"), target.gobj.transform.position + new Vector3(0, 1.2f, -1.2f), Quaternion.identity );
			csound.SeReq(GetCriticalSE());
		}else{
			Object.Instantiate( GamePrefabController.Load(getExplodeString()), target.gobj.transform.position + new Vector3(0, 1.2f, -1.2f), Quaternion.identity );
			csound.SeReq(GetSE());
		}

		float bindProb=30f;
		if(attacker.getCharType()==CHAR_TYPE.MOUSE){
			bindProb=50f;
		}

		comboix++;
		// Earlier hits only play effects and sounds. With comboN 3, nothing is dealt until the
		// third call, and then the whole ap lands at once without being divided by comboN (tripled
		// on a crit).
		if( comboix == comboN ) {
			target.AddDamage( ap, DAMAGE_TYPE.HIT_CAT );
			if( Random.Range(0, 100) < bindProb )
				target.bind();
		}
	}
}
