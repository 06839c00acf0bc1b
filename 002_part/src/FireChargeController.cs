/*
 * Drives a charge effect from an animation clip. Awake finds the Animation component on this
 * object or its nearest ancestor and caches its "Take 001" state. Charge plays that clip from a
 * fixed time at Speed, and StopCharge stops it. Each LateUpdate turns every child toward the main
 * camera and sets its _TintColor alpha from the clip time: zero while sleeping, then a ramp up,
 * then a fade toward the clip's end. Update forces identity rotation and a scale of 3 every frame.
 */
using UnityEngine;

public class FireChargeController : MonoBehaviour {
	private Vector3 offset=new Vector3(0,0,0);
	private GameObject Animator;
	private Camera Cam;
	private bool IsBillboarded;
	private float timer;
	private bool isAlphaFX;
	private GameObject[] GOs;
	private float fadeEvery = 5.0f;
	private float particleSleep = 1.0f;
	private float wakingUpTime=0.3f;
	private float ATimeOffset;
	
	public bool test=false;
	public float Speed = 2.5f;
	private int one = 1;
		
	private AnimationState take01;
	void Awake () 
	{
		Cam = Camera.main;
		isAlphaFX = true;
		IsBillboarded = true;
		Component[] Transforms = gameObject.GetComponentsInChildren(typeof(Transform));
		GOs = new GameObject[Transforms.Length];

		// Index 0 of GetComponentsInChildren is this object's own Transform. Slot 0 is therefore
		// left empty, and both loops start at 1 so they touch only children.
		for(int i=1; i< Transforms.Length; i++)
		{
			GOs[i] = Transforms[i].gameObject;
		}
		if(animation==null)
		{
			Animator =gameObject;
			// Walks up the parents until one has an Animation component; such a component must
			// exist on this object or one of its ancestors.
			while (Animator.animation==null)
			{
				Animator = Animator.transform.parent.gameObject;
			}
		}else
		{
			Animator =gameObject;
		}
		take01=Animator.animation["Take 001"];
		// fadeEvery becomes the clip length; LateUpdate uses it as the time at which alpha reaches
		// zero.
		fadeEvery = take01.length;
	}
	
	public void Charge(){
		take01.time=1.4f;		// do not move this !!!!!!!!!!!!!!! << when it has play, it ALWAYS seek to the first key
		take01.speed=Speed;
		Animator.animation.Play("Take 001");
		test=false;
	}
	public void StopCharge(){
		Animator.animation.Stop ();
	}
	void Update () {
		gameObject.transform.localRotation=Quaternion.identity;
		gameObject.transform.rotation=Quaternion.identity;		// i don't know why i needed this lineto make model stop facing camera! 
		gameObject.transform.localScale=new Vector3(3,3,3);
	}
	
	void LateUpdate () {
		if(Animator.animation.isPlaying)	// I think this may cause a problem
		{
			// Alpha example with the defaults (sleep 1, wake 0.3) and a 5 s clip: time 0.5 gives
			// 0, time 1.15 gives 0.5, and time 1.3 gives (5-1.3)/5 = 0.74. Alpha then falls
			// linearly to 0 at time 5. Charge starts at 1.4, so playback begins in this fading
			// branch.
			if (take01.time >= particleSleep+wakingUpTime) {
				ATimeOffset = ((fadeEvery-take01.time) / fadeEvery) *1;
			}
			else if (take01.time < particleSleep ) {
				ATimeOffset = 0.0f;
			}else  {
				ATimeOffset = ((take01.time-particleSleep) / wakingUpTime) * 1;
			}
		}
		
		// When the clip is not playing, ATimeOffset keeps its last value, and the children are
		// still billboarded and tinted with it.
		for(int i=1; i< GOs.Length; i++){
			
			GOs[i].transform.LookAt (Cam.transform.position,Cam.transform.up);
			GOs[i].transform.Rotate(offset,90);
			Color C = GOs[i].renderer.material.GetColor("_TintColor");
			C.a = ATimeOffset;
			GOs[i].renderer.material.SetColor("_TintColor",C);
		}
	}
	
}
