using UnityEngine;

/// <summary>
/// Spins about the Y axis at 80 degrees per second, independent of frame rate.
/// </summary>
public class ShiningBG : MonoBehaviour 
{
	// Update is called once per frame
	void Update () 
	{
		transform.Rotate(0, Time.deltaTime * 80, 0);
	}
	
}
