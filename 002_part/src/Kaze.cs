/*
 * Flickers the child renderers of a wind effect, and destroys the object once its animation stops.
 * Each AlphaInterval cycle snaps colors back to opaque white, then fades alpha linearly from the
 * fadeStart fraction to the end. With the defaults, the fade runs from 0.175 to 0.25 s, and alpha
 * is 0.5 at 0.2125 s.
 */
using UnityEngine;

public class Kaze : MonoBehaviour {
	public Renderer[] planes;
	double timer = 0;
	public double AlphaInterval = 0.25;
	public double fadeStart = 0.7;

	// Use this for initialization
	void Start () {
		Component[] _planes = GetComponentsInChildren(typeof(Renderer));
		planes = new Renderer[_planes.Length];
		for (int i = 0; i < _planes.Length; i++)
		{
			planes[i] = _planes[i] as Renderer;
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		if (!animation.isPlaying)
		{
			GameObject.Destroy(gameObject);
		}
		
		timer += Time.deltaTime;
		if (timer > AlphaInterval)
		{
			timer = 0;
			for (int i = 0; i < planes.Length; i++)
			{
				// Color.white also resets the RGB channels, not just alpha.
				planes[i].material.color = Color.white;
			}
		}
		else if (timer >= AlphaInterval*fadeStart)
		{
			float alpha=Mathf.Lerp(1,0,(float) ((timer-AlphaInterval*fadeStart)/(AlphaInterval*(1-fadeStart))));
			for (int i = 0; i < planes.Length; i++)
			{
				Color c = planes[i].material.color;
				c.a=alpha;
				planes[i].material.color = c;
			}
		}
	}
}
