/*
 * Sets a 400-wide target, initialises the sprite base and finds the control object; Proc does
 * nothing.
 */
using UnityEngine;

public class BattleGUICtrl : SpriteManagerBehaviour {

	void Start () {

			
	}
	
	int flashCtr = 0;
	float seDelay = 0;
	public void Initialize(string _stage) {
		targetWidth = 400;
		base.Init();
		gameMain = GameObject.Find ("control");

	}
	
	public void Proc()
	{
	}
}
