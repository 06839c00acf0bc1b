/*
 * Each frame, turns the object to match the main camera's rotation, pulses its scale with a sine
 * wave, and adds a twist around its forward axis.
 */
using UnityEngine;

public class BillboadFlasher : MonoBehaviour {

    float elapsed = 0f;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        transform.rotation = Camera.main.transform.rotation;

        elapsed += Time.deltaTime * 20;

        // Scale swings between 0 and 0.4; because elapsed grows by 20 per second, one full pulse
        // takes about 0.31 seconds (2π/20).
        float size = 0.2f + Mathf.Sin(elapsed) * 0.2f;
        transform.localScale = new Vector3(size, size, size);
        transform.RotateAround(transform.forward, 10);
	}
}
