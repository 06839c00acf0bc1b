/*
 * A WhisperSkill that shows the heart effect and, instead of binding, charms the main target and
 * every extra target.
 */
using UnityEngine;

public class WhisperCharmSkill : WhisperSkill {
	public WhisperCharmSkill():base(){}
	public override int getSE()
	{
		return 50;
	}

	public override string getEffectName()
	{
		return "Prefabs/special/magick/heartshake";
	}

	public override void execResult()
	{
		target.charm();
		if( numTargets >1){
			for( int ix=0; ix<numTargets-1; ix++){
				otherTargets[ix].charm();
			}
		}
	}
}
