/*
 * Colors and scales a two-part ring from Progression, a 0..1 value set from outside or looped by
 * Test. The inner tint goes from yellow to red with alpha from 0.3 to 1. The outer ring copies the
 * inner alpha, and the inner ring's uniform scale follows Progression within 0.1..0.9.
 */
using UnityEngine;

public class PlayerRingCtrl : MonoBehaviour {

	public GameObject inner;
	public GameObject outer;
	public float Progression;
	public bool Test;
	private Color innerColor;
	private Color outerColor;
	private Vector3 innerScale;

	// Use this for initialization
	void Start () {
		inner = transform.FindChild("PlayerRing_Inner").gameObject;
		outer = transform.FindChild("PlayerRing_Outer").gameObject;
		// This shader tints through _TintColor, the property Update writes.
		outer.renderer.material.shader = Shader.Find ("Particles/Alpha Blended");
		inner.renderer.material.shader = Shader.Find ("Particles/Alpha Blended");
	}
	
	// Update is called once per frame
	void Update () {
		if(Test){
			Progression += Time.deltaTime;
			if(Progression>1){
				Progression=0;
			}
		}
		innerColor = Color.Lerp(Color.yellow, Color.red, Progression);
		innerColor.a = 0.3f + Progression * 0.7f;
		inner.renderer.material.SetColor("_TintColor",innerColor);
		
		outerColor = outer.renderer.material.GetColor("_TintColor");
		outerColor.a = innerColor.a;
		outer.renderer.material.SetColor("_TintColor",outerColor);
		
		innerScale = inner.transform.localScale;
		// Example: Progression 0.5 gives alpha 0.65 and a uniform scale of 0.5.
		innerScale.x = Mathf.Clamp(Progression,0.1f,0.9f);
		innerScale.y = innerScale.x;
		innerScale.z = innerScale.x;
		inner.transform.localScale = innerScale;
	}
}
