/*
 * Plays bus_move02 in reverse: Start sets its speed to -1 and jumps to its end, and Update keeps
 * it playing.
 */
using UnityEngine;

public class BusBackward : MonoBehaviour {

	void Start () {
		gameObject.animation["bus_move02"].speed = -1;
		gameObject.animation["bus_move02"].time = gameObject.animation["bus_move02"].length;

	}
	
	void Update () {
		animation.Play("bus_move02");	
	}
}
