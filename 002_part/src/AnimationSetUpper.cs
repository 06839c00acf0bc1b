/*
 * Gives a cat a random animation set. One variant number from 1 to 3 selects the walk, attack,
 * damaged, weak, dead and victory clips, which are added alongside the shared idle clip, and the
 * model is then posed at the first frame of idle.
 */
using UnityEngine;
public class AnimationSetUpper : MonoBehaviour {	
	int Numbering;
	void Start(){
			// The integer Range excludes 4. For example, 2 loads anim/cat/cat_walk02 and registers
			// it under that same name.
			Numbering = Random.Range (1, 4);
			gameObject.animation.AddClip(Resources.Load("anim/cat/cat_LEE-MAN_idle" )as AnimationClip, "cat_LEE-MAN_idle");
			gameObject.animation.AddClip(Resources.Load("anim/cat/cat_walk0" + Numbering )as AnimationClip, "cat_walk0"+ Numbering );
			gameObject.animation.AddClip(Resources.Load("anim/cat/cat_attack0" + Numbering )as AnimationClip, "cat_attack0" + Numbering );
			gameObject.animation.AddClip(Resources.Load("anim/cat/cat_damaged0" + Numbering )as AnimationClip, "cat_damaged0" + Numbering);
			gameObject.animation.AddClip(Resources.Load("anim/cat/cat_weak0" + Numbering )as AnimationClip, "cat_weak0" + Numbering );		
			gameObject.animation.AddClip(Resources.Load("anim/cat/cat_dead0" + Numbering )as AnimationClip, "cat_dead0" + Numbering);	
			gameObject.animation.AddClip(Resources.Load("anim/cat/cat_victory0" + Numbering )as AnimationClip, "cat_victory0" + Numbering);	
			gameObject.SampleAnimation(Resources.Load("anim/cat/cat_LEE-MAN_idle") as AnimationClip, 0.0f);
	}
}
