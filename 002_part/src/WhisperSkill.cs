/*
 * An EffectSkill that binds the main target and every extra target. The radar effect appears 2.5
 * units up and 1.5 units toward -Z from each target, 0.7 seconds after the whisper effect spawns
 * at the attacker. The result lands 2.5 seconds after the radar effect.
 */
using UnityEngine;

public class WhisperSkill : EffectSkill {
	public WhisperSkill():base(){}
	public override float getEffectTime()
	{
		return 2.5f;
	}
	protected override float GetYUp()
	{
		return 2.5f;
	}
	
	protected override float GetZForward()
	{
		return 1.5f;
	}

	public override string getEffectName()
	{
		return "Prefabs/special/magick/radarshake";
	}

	public override string getAttackerEffect()
	{
		return "Prefabs/special/magick/whisper";
	}

	public override float GetPrefabDelay()
	{
		return 0.7f;
	}

	public override int getSE()
	{
		return 65;
	}

	public override void execResult()
	{
		target.bind();
		if( numTargets >1){
			for( int ix=0; ix<numTargets-1; ix++){
				otherTargets[ix].bind();
			}
		}
	}


}
