/*
 * A ThunderShootSkill with a 1.2 second effect delay. Its electric attacker effect appears 0.87
 * units up and 0.3 units toward -Z from the attacker.
 */
using UnityEngine;

public class MinotaurThunder : ThunderShootSkill {

	public MinotaurThunder():base(){}

	public override float GetPrefabDelay()
	{
		return 1.2f;
	}

	public override string getAttackerEffect()
	{
		return "Prefabs/special/magick/electric";
	}
	public override Vector3 getAttackerOffset()
	{
		return new Vector3(-0f,0.8700967f,-0.3f); 
	}
}
