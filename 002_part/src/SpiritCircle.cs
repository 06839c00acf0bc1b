using UnityEngine;

/// <summary>
/// Game-over circle that EndGame spawns on a loss. It brings up the GameOverDialog on a child of its
/// own (the dialog unparents itself); a paid revive sets the battle going again and the circle goes.
/// </summary>
public class SpiritCircle : MonoBehaviour {
	public static SpiritCircle inst;

	void Start() {
		inst = this;
		GameObject go = new GameObject("game_over");
		go.transform.parent = transform;
		go.AddComponent<SpriteManager>();
		go.AddComponent<GameOverDialog>();
	}

	public void Revive() {
		GameCtrl.inst.StartContinue();
		Destroy(gameObject);
	}
}
